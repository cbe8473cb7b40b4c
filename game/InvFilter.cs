/*
 * Hides a GUI texture at start by zeroing its alpha, and sizes it to a sixth of the screen width
 * by 1/2.4 of the height, e.g. 320 by 450 at 1920x1080.
 */
using UnityEngine;

[System.Serializable]
public class InvFilter : MonoBehaviour
{
	public GUITexture invFilter;
	
	public virtual void Start ()
	{
		Color color = this.invFilter.color;
		color.a = 0;
		this.invFilter.color = color;
		this.invFilter.pixelInset = new Rect(0, 0, Screen.width / 6, Screen.height / 2.4f);
	}
	
	public virtual void Main ()
	{
	}
	
}
