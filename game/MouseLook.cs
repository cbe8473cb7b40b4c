/*
 * Feeds raw mouse axes into the shared look logic each Update, but only while the cursor is
 * locked.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Look")]
public class MouseLook : InputLook
{
	protected override Vector2 GetDelta(out bool update, out float deltaTime) {
		
		// With the cursor unlocked, it reports no update, so the smoother resets and the view
		// stays still.
		if (!Screen.lockCursor) {
			update = false;
			deltaTime = 0;
			return Vector2.zero;
		}
		
		update = true;
		deltaTime = Time.deltaTime;
		return new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
	}
	
	public void Update () {
		UpdateInput();
	}
}
