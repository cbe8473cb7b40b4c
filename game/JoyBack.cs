/*
 * Sets up and highlights an on-screen touch button. It starts at 30% opacity, rises to 50% when a
 * touch begins on it, and falls back when any touch ends.
 */
using UnityEngine;

[System.Serializable]
public class JoyBack : MonoBehaviour
{
	public GUITexture joybackButton;
	
	public virtual void Start ()
	{
		float alph = 0.3f;
		Color color = this.joybackButton.color;
		float newAlpha = alph;
		color.a = newAlpha;
		Color newColor = color;
		this.joybackButton.color = newColor;
		// The negative offsets move the square, a quarter of the screen height per side, left of
		// and below the texture's anchor; for example, a height of 800 gives offsets -133 and -100
		// and sides of 200.
		this.joybackButton.pixelInset = new Rect(-Screen.height / 6, -Screen.height / 8, Screen.height / 4, Screen.height / 4);
	}
	
	public virtual void Update ()
	{
		int i = Input.touchCount;
		for (int j = 0; j < i; j++) {
			Touch finger = Input.GetTouch(j);
			if (finger.phase == TouchPhase.Began && this.joybackButton.HitTest(finger.position)) {
				float alph = 0.5f;
				Color color = this.joybackButton.color;
				float pressedAlpha = alph;
				color.a = pressedAlpha;
				Color pressedColor = color;
				this.joybackButton.color = pressedColor;
			}
			// There is no hit test here, so lifting any finger anywhere on the screen resets the
			// button's alpha.
			if (finger.phase == TouchPhase.Ended) {
				float alph = 0.3f;
				Color color = this.joybackButton.color;
				float releasedAlpha = alph;
				color.a = releasedAlpha;
				Color releasedColor = color;
				this.joybackButton.color = releasedColor;
			}
		}
	}
	
	public virtual void Main ()
	{
	}
	
}
