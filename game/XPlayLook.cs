/*
 * Runs the shared look logic on the fixed timestep. Its GetDelta always reports no input, so each
 * call only resets the smoother and clears the turning flag, and the view eases as that logic
 * allows.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Touch Look")]
public class XPlayLook : InputLook
{
	protected override Vector2 GetDelta(out bool update, out float deltaTime) {
		deltaTime = 0;
		update = false;
		
		return Vector2.zero;
	}

	public void FixedUpdate () {
		UpdateInput();
	}
}
