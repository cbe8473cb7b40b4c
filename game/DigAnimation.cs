/*
 * Crossfades to a randomly chosen dig clip while the digger reports progress above 1%, and
 * otherwise fades back to idle.
 */
using UnityEngine;

public class DigAnimation : MonoBehaviour {
	public string[] digAnimationName;
	public string idleAnimationName;
	public Digger digger;

	// Use this for initialization
	void Start () {
		// Idle is placed below the dig clips' layer so dig crossfades take priority over it.
		animation[idleAnimationName].layer = -1;
	}
	
	// Update is called once per frame
	void Update () {
		if(digger.percentage > 0.01f){
			animation.CrossFade(digAnimationName[Random.Range(0, digAnimationName.Length)], .1f);
		} else {
			animation.CrossFade(idleAnimationName, .3f);
		}
	}
}
