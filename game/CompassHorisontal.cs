/*
 * Draws a horizontal compass strip across the top of the screen that scrolls with the main
 * camera's yaw.
 */
using UnityEngine;

[System.Serializable]
public class CompassHorisontal : MonoBehaviour
{
	public Texture2D compTex;
	public float camAngle;
	private float texWidth;
	private float texHeight;
	
	public virtual void Start ()
	{
		// The strip width scales with 360 over the horizontal field of view, about the vertical one
		// times the aspect, e.g. 60 degrees at 1920 wide with a 16:9 aspect gives 6 / 1.78 x 1920,
		// about 6480 pixels; the height keeps the texture's proportions.
		this.texWidth = (360 / Camera.main.fieldOfView) / Camera.main.aspect * Screen.width;
		this.texHeight = this.compTex.height * this.texWidth / this.compTex.width;
	}
	
	public virtual void OnGUI ()
	{
		this.camAngle = Camera.main.transform.eulerAngles.y;
		// Yaw is remapped to -180..180 so the strip shifts either way from centre; the copy drawn
		// one width to the left fills the gap when x moves right.
		if (!(this.camAngle <= 180)) {
			this.camAngle -= 360;
		}
		float x = Screen.width / 2 - (this.camAngle / 360) * this.texWidth;
		GUI.DrawTexture(new Rect(x - this.texWidth, 0, this.texWidth, this.texHeight), this.compTex);
		GUI.DrawTexture(new Rect(x, 0, this.texWidth, this.texHeight), this.compTex);
	}
	
	public virtual void Main ()
	{
	}
}
