/*
 * Places a square jump button near the right edge and highlights it on touch: 0.3 alpha at rest,
 * 0.5 when a touch begins over it.
 */
using UnityEngine;

[System.Serializable]
public class JumpButton : MonoBehaviour
{
	public GUITexture jumpButton;
	
	public virtual void Start ()
	{
		// The x offset starts a tenth of the width from the right and each side is a sixth of the
		// height; at 1920x1080 that gives x 1728 and sides of 180.
		this.jumpButton.pixelInset = new Rect(Screen.width - Screen.width / 10, 0, Screen.height / 6, Screen.height / 6);
		Color color = this.jumpButton.color;
		color.a = 0.3f;
		this.jumpButton.color = color;
	}
	
	public virtual void Update ()
	{
		int i = Input.touchCount;
		// Each active touch is checked; a touch that begins outside the button is ignored, but any
		// ending touch resets the alpha.
		for (int j = 0; j < i; j++) {
			Touch finger = Input.GetTouch(j);
			if (finger.phase == TouchPhase.Began && this.jumpButton.HitTest(finger.position)) {
				Color color = this.jumpButton.color;
				color.a = 0.5f;
				this.jumpButton.color = color;
			}
			if (finger.phase == TouchPhase.Ended) {
				Color color = this.jumpButton.color;
				color.a = 0.3f;
				this.jumpButton.color = color;
			}
		}
	}
	
	public virtual void Main ()
	{
	}
	
}
