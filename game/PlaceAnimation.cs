/*
 * Drives the tool's animations. Each frame it cross-fades to a random dig clip while
 * digger.percentage exceeds 0.01, and otherwise to the idle clip, whose layer Start sets to -1.
 * PlaceAnim cross-fades to a random place clip.
 */
using UnityEngine;




public class PlaceAnimation : MonoBehaviour {

 	public string[] placeAnimationName;
	public string[] digAnimationName;
	public string idleAnimationName;
	public Digger digger;

	
	// Use this for initialization
	void Start () {
		
		animation[idleAnimationName].layer = -1;
	}
	
	void PlaceAnim()
	{
		animation.CrossFade(placeAnimationName[Random.Range(0,placeAnimationName.Length)], 0.1f);
	}
	
	// Update is called once per frame
	void Update () {
	
		if(digger.percentage > 0.01f)
		{
			animation.CrossFade(digAnimationName[Random.Range(0,digAnimationName.Length)], 0.1f);
		}
		else
		{
			animation.CrossFade(idleAnimationName, 0.3f);
		}
	}
}
