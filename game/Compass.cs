/*
 * Each frame sets the arrow's z rotation to the player's y rotation minus 180. When
 * showCoordinates is on, it also writes the player's position to lable with one decimal place.
 */
using UnityEngine;

public class Compass : MonoBehaviour {
	
	public Transform compasArrowTransform;
	public Transform player;
	public bool showCoordinates;
	public UILabel lable;
	
	// Update is called once per frame
	void Update () 
	{
		var angle = player.transform.eulerAngles.y-180;
		Vector3 angles = new Vector3(0, 0, angle);
		
		compasArrowTransform.transform.eulerAngles = angles;
		
		if(showCoordinates) 
		{
			string x, y, z;
			x = player.transform.position.x.ToString("F1");
			y = player.transform.position.y.ToString("F1");
			z = player.transform.position.z.ToString("F1");
			// NGUI color tags show the axis letters and the values in different colors.
			lable.text = 
				"[00FF00]X:[FF0000] "+x+
				"\n[00FF00]Y:[FF0000] "+y+
				"\n[00FF00]Z:[FF0000] "+z;
		}
	}


}
