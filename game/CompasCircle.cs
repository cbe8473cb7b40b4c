/*
 * Draws a circle compass in the top right corner while showMode is on (GUISettingsPC's graphics
 * panel toggles it through its Show Compass checkbox): the back, then the arrow turned about the
 * compass's centre against the player's heading, so that it keeps pointing north.
 */
using UnityEngine;

[System.Serializable]
public class CompasCircle : MonoBehaviour
{
	public Texture2D compasBack;
	public Texture2D compasArrow;
	public Transform player;
	public bool showMode = true;
	private Vector2 compasPosition;
	private Vector2 compasSize;
	private Vector2 rotationPivot;
	
	public virtual void OnGUI ()
	{
		if (!showMode) {
			return;
		}
		// A quarter of the screen's height across, in the top right corner.
		compasSize = new Vector2(Screen.height / 4, Screen.height / 4);
		compasPosition = new Vector2(Screen.width - compasSize.x, 0);
		rotationPivot = compasPosition + compasSize / 2;
		Rect rect = new Rect(compasPosition.x, compasPosition.y, compasSize.x, compasSize.y);
		GUI.DrawTexture(rect, compasBack);
		Matrix4x4 matrix = GUI.matrix;
		GUIUtility.RotateAroundPivot(-player.eulerAngles.y, rotationPivot);
		GUI.DrawTexture(rect, compasArrow);
		GUI.matrix = matrix;
	}
	
	public virtual void Main ()
	{
	}
	
}
