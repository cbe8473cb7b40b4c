/*
 * Rotates a compass arrow every frame to follow the player's heading. The player's yaw minus 180
 * becomes the arrow's z angle, so a player facing 90 degrees gives -90, which Unity stores as 270.
 */
using UnityEngine;

[System.Serializable]
public class CompassGUI : MonoBehaviour
{
	public Transform compasArrowTransform;
	public Transform player;
	
	public virtual void Update ()
	{
		float rotation = player.transform.eulerAngles.y - 180;
		Vector3 arrowAngles = compasArrowTransform.transform.eulerAngles;
		arrowAngles.z = rotation;
		compasArrowTransform.transform.eulerAngles = arrowAngles;
	}
	
	public virtual void Main ()
	{
	}
	
}
