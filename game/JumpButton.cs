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
		float alph = 0.3f;
		Color color = this.jumpButton.color;
		float newAlpha = alph;
		color.a = newAlpha;
		Color newColor = color;
		this.jumpButton.color = newColor;
	}
	
	public virtual void Update ()
	{
		int i = Input.touchCount;
		// Each active touch is checked; a touch that begins outside the button is ignored, but any
		// ending touch resets the alpha.
		for (int j = 0; j < i; j++) {
			Touch finger = Input.GetTouch(j);
			if (finger.phase == TouchPhase.Began && this.jumpButton.HitTest(finger.position)) {
				float alph = 0.5f;
				Color color = this.jumpButton.color;
				float pressedAlpha = alph;
				color.a = pressedAlpha;
				Color pressedColor = color;
				this.jumpButton.color = pressedColor;
			}
			if (finger.phase == TouchPhase.Ended) {
				float alph = 0.3f;
				Color color = this.jumpButton.color;
				float releasedAlpha = alph;
				color.a = releasedAlpha;
				Color releasedColor = color;
				this.jumpButton.color = releasedColor;
			}
		}
	}
	
	public virtual void Main ()
	{
	}
	
}
