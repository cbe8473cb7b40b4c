/*
 * Hides a GUI texture at start by zeroing its alpha, and sizes it to width/2.9 by height/2.1,
 * about 662 by 514 at 1920x1080.
 */
using UnityEngine;

[System.Serializable]
public class RayFilter : MonoBehaviour
{
	public GUITexture rayFilter;
	
	public virtual void Start ()
	{
		Color color = this.rayFilter.color;
		color.a = 0;
		this.rayFilter.color = color;
		this.rayFilter.pixelInset = new Rect(0, 0, Screen.width / 2.9f, Screen.height / 2.1f);
	}
	
	public virtual void Main ()
	{
	}
	
}
