/*
 * Adds the same press highlight to an assigned GUI texture without changing its size or position:
 * 0.3 alpha at rest, 0.5 while pressed.
 */
using UnityEngine;

[System.Serializable]
public class JoystickEffect : MonoBehaviour
{
	public GUITexture gui;
	
	public virtual void Start ()
	{
		float alph = 0.3f;
		Color color = this.gui.color;
		float newAlpha = alph;
		color.a = newAlpha;
		Color newColor = color;
		this.gui.color = newColor;
	}
	
	public virtual void Update ()
	{
		int i = Input.touchCount;
		for (int j = 0; j < i; j++) {
			Touch finger = Input.GetTouch(j);
			// Only touches that begin inside the texture count; a finger that slides onto it does
			// not.
			if (finger.phase == TouchPhase.Began && this.gui.HitTest(finger.position)) {
				float alph = 0.5f;
				Color color = this.gui.color;
				float pressedAlpha = alph;
				color.a = pressedAlpha;
				Color pressedColor = color;
				this.gui.color = pressedColor;
			}
			// Any touch that ends restores the resting alpha, even one that began elsewhere.
			if (finger.phase == TouchPhase.Ended) {
				float alph = 0.3f;
				Color color = this.gui.color;
				float releasedAlpha = alph;
				color.a = releasedAlpha;
				Color releasedColor = color;
				this.gui.color = releasedColor;
			}
		}
	}
	
	public virtual void Main ()
	{
	}
	
}
