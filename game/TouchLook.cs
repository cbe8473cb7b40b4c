/*
 * Feeds touch drags into the shared look logic after the other updates each frame. Only touches
 * that NGUI is tracking as pressed on its fall-through target count, so drags that start on UI
 * widgets do not turn the camera. The first touch that qualifies supplies the delta, scaled for
 * screen DPI.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Touch Look")]
public class TouchLook : InputLook
{
	protected override Vector2 GetDelta(out bool update, out float deltaTime) {
		
	    // If there is at least one touch
		for (int i=0; i<Input.touchCount; ++i) {
			
			Touch touch = Input.GetTouch(i);
			
			UICamera.MouseOrTouch touchData = UICamera.TryGetTouch(touch.fingerId);
			if (touchData == null)
				continue;
			
			// This check needed if touch click too long or you will get notouch NGUI event on touch lost
			if (touchData.pressed == null)
				continue;

			// A touch pressed on any object other than the fall-through target belongs to a UI
			// control and is skipped.
			if (touchData.pressed != UICamera.fallThrough)
				continue;
			
				
			// Set sensitivity for different DPI
			float sensitivity = 160;
			if (Screen.dpi > 0) {
				sensitivity = Screen.dpi;
			}
			// The delta is normalized to a 160-DPI screen. At 320 DPI, scale is 0.5. When the DPI
			// is unknown and reported as 0, scale stays at 1.
			float scale = 160/sensitivity;
			
				if (touch.phase == TouchPhase.Moved) {
					update = true;
					deltaTime = Time.deltaTime;
					return touchData.delta*scale;
				}
				else if (touch.phase == TouchPhase.Stationary) {
					// A resting finger still counts as active input, so the smoother is not reset
					// while the finger holds still.
					update = true;
					deltaTime = Time.deltaTime;
					return Vector2.zero;
				}
				
		}
		
		// Touches in other phases, such as Began or Ended, fall through to this, and so does
		// having no touches at all.
		deltaTime = 0;
		update = false;
		return Vector2.zero;
	}

	public void LateUpdate () {
		UpdateInput();
	}
	
	public void OnEnable () {
		if (!Input.multiTouchEnabled) {
			// Without multi-touch support the component switches itself off.
			enabled = false;
		}
	}
	
}
