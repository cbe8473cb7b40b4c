/*
 * Animates the torch. The flame clip plays on layer 1, above the walk and idle clips on layer -1.
 * Each frame the torch cross-fades to walk while moving on the ground and to idle otherwise, and
 * the flame keeps running.
 */
using UnityEngine;

public class TorchAnimation : MonoBehaviour {
	
	public string walkAnimationName;
	public string idleAnimationName;
	public string flameAnimationName;
	public CharacterMotor motor;
	
	
	
	// Use this for initialization
	void Start () {
		
		
		animation.wrapMode = WrapMode.PingPong;
		animation[idleAnimationName].wrapMode = WrapMode.Loop;
		
		animation[walkAnimationName].layer = -1;
		animation[idleAnimationName].layer = -1;
		animation[flameAnimationName].layer = 1;
		
		animation.Stop();
		animation.Play(flameAnimationName);
		
		
	}
	
	// Update is called once per frame
	void Update () {
		
        if (motor.inputMoveDirection.sqrMagnitude > 0.1 && motor.grounded){
			animation.CrossFade(walkAnimationName, 0.3f);
        }
		
        else
        {         
			animation.CrossFade(idleAnimationName, 0.3f);
        }
	}
}
