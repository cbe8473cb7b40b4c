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
		Color color = this.joybackButton.color;
		color.a = 0.3f;
		this.joybackButton.color = color;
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
				Color color = this.joybackButton.color;
				color.a = 0.5f;
				this.joybackButton.color = color;
			}
			// There is no hit test here, so lifting any finger anywhere on the screen resets the
			// button's alpha.
			if (finger.phase == TouchPhase.Ended) {
				Color color = this.joybackButton.color;
				color.a = 0.3f;
				this.joybackButton.color = color;
			}
		}
	}
	
	public virtual void Main ()
	{
	}
	
}
