/*
 * Sizes an assigned GUI texture to a square with sides of 40% of the screen height, e.g. 432 at
 * 1080.
 */
using UnityEngine;

[System.Serializable]
public class MouseBack : MonoBehaviour
{
	public GUITexture mouseBack;
	
	public virtual void Start ()
	{
		this.mouseBack.pixelInset = new Rect(0, 0, Screen.height / 2.5f, Screen.height / 2.5f);
	}
	
	public virtual void Main ()
	{
	}
	
}
