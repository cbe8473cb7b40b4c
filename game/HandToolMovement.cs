/*
 * Bobs the held tool around initialLocalPos each frame. A sideways sine and a vertical sine at
 * twice its rate trace a figure-eight. The rate is idleSpeed when standing, walkSpeed when moving
 * on the ground or swimming, and castSpeed while the magic attack animates, which also thrusts the
 * tool forward on Z.
 */
using UnityEngine;

public class HandToolMovement : MonoBehaviour {
	
	public Vector3 initialLocalPos;
	private Transform t;
	public Vector2 movementDistance = new Vector2(0.2f, 0.3f);
	
	//z Movement
	public float zThrowDistance = 0.15f;
	private float percentage;
	

	public CharacterMotor motor;
	public MagicAttack magic;
	
	public float idleSpeed = 1f;
	public float walkSpeed = 5f;
	public float castSpeed = 5f;
	private float bobSpeed;
	private bool isAttack;
	private float newZ;
	

	
	void Awake()
	{
		t = base.transform;
	}
	
	
	// Update is called once per frame
	void Update () {
		
		// Fixed at 1, so every blend below yields the full bobbed value and initialLocalPos alone
		// contributes nothing.
		percentage = 1;
		
		// && binds tighter than ||, so swimming picks walkSpeed even during an attack. isAttack
		// still holds last frame's value here.
		if(!isAttack && motor.inputMoveDirection.sqrMagnitude>0.1 && motor.grounded || motor.swimming.swimming)
		{
			bobSpeed = walkSpeed;
		} 
		else if (!isAttack)
		{
			bobSpeed = idleSpeed;
		}
		
		if(magic != null)
		{
			if(magic.animate)
			{
				bobSpeed = castSpeed;
				isAttack = true;
			}
			else
			{
				isAttack = false;
			}
		}
		
		//Xpos
		float newX = initialLocalPos.x + movementDistance.x * Mathf.Sin (Time.time * bobSpeed + Mathf.PI/2) ;
		float finalXpos = initialLocalPos.x * (1-percentage) + newX * (percentage);
		
		//Ypos
		float newY = initialLocalPos.y + movementDistance.y * Mathf.Sin (Time.time * 2 * bobSpeed);
		float finalYpos = initialLocalPos.y * (1-percentage) + newY * (percentage);
		
		//Zpos
		if(isAttack)
		{
			float targetZ = initialLocalPos.z + zThrowDistance * Mathf.Sin (Time.time * 2 * bobSpeed);
			newZ = initialLocalPos.z * (1-percentage) + targetZ * (percentage);
		}
		else
		{
			newZ = initialLocalPos.z;
		}
		
		
		//Rendu pour this
		t.localPosition = new Vector3(finalXpos, finalYpos, newZ); 

	}
}
