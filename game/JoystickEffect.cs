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
		Color color = this.gui.color;
		color.a = 0.3f;
		this.gui.color = color;
	}
	
	public virtual void Update ()
	{
		int i = Input.touchCount;
		for (int j = 0; j < i; j++) {
			Touch finger = Input.GetTouch(j);
			// Only touches that begin inside the texture count; a finger that slides onto it does
			// not.
			if (finger.phase == TouchPhase.Began && this.gui.HitTest(finger.position)) {
				Color color = this.gui.color;
				color.a = 0.5f;
				this.gui.color = color;
			}
			// Any touch that ends restores the resting alpha, even one that began elsewhere.
			if (finger.phase == TouchPhase.Ended) {
				Color color = this.gui.color;
				color.a = 0.3f;
				this.gui.color = color;
			}
		}
	}
	
	public virtual void Main ()
	{
	}
	
}
