/*
 * Provides the shared look logic for mouse, touch and other input sources. A subclass supplies one
 * frame's delta through GetDelta and calls UpdateInput from its own update callback. UpdateInput
 * smooths the delta and then, depending on the axes mode, applies yaw, clamped pitch or pitch with
 * a roll tilt to this transform. Held tools can also be swayed against the motion. Start must run
 * first so the tools' rest position is captured before any sway is applied.
 */
using UnityEngine;

public abstract class InputLook : MonoBehaviour
{
	public enum RotationAxes { MouseXAndY, MouseX, MouseY }
	public RotationAxes axes = RotationAxes.MouseXAndY;
	
	public bool turning;
	
	public float minimumX = -360F;
	public float maximumX = 360F;
	public float minimumY = -60F;
	public float maximumY = 60F;
	/// <summary>
	/// Pitch is kept in its own accumulator instead of being read back from the Euler angles, so
	/// the clamp works on a continuous value. Each component has its own copy.
	/// </summary>
	float rotationY = 0F;
	
	public float cameraAmount = 15;
	public float cameraMaxAmount = 20;
	public float cameraSmooth = 3;
	
	public float handToolAmount = 0.1f;
	public float handToolMaxAmount = 0.5f;
	public float toolSmooth = 3f;
	
	public bool tiltEffect;
	public bool toolsEffect;
	
	public MouseSmoother2 smoother = new MouseSmoother2();
	
	public Transform handTools;
	
	Vector3 defoult;

	/// <summary>
	/// A subclass returns the look delta for this frame and sets update to false when there is no
	/// active input. In that case the smoother is reset.
	/// </summary>
	protected abstract Vector2 GetDelta(out bool update, out float deltaTime);
	
	public void UpdateInput() {
		
		bool update;
		float deltaTime;
		
		Vector2 delta = GetDelta(out update, out deltaTime);
		
		if (!update) {
			// Resetting the smoother drops any past motion it holds, so looking does not carry on
			// after input stops.
			smoother.Reset();
			turning = false;
		}
		else {
			delta = smoother.UpdateMouseLook(delta, deltaTime);
			turning = true;
		}
		
		if (axes == RotationAxes.MouseXAndY)
		{
			// Yaw is added to the current local angle. Pitch is negated because a positive
			// vertical delta should tilt the view up.
			float rotationX = transform.localEulerAngles.y + delta.x;
			
			rotationY += delta.y;
			// For example, with the default limits of -60 to 60, a pitch of 55 plus a delta of 10
			// is held at 60.
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);

			transform.localEulerAngles = new Vector3(-rotationY, rotationX, transform.localEulerAngles.z);
		}
		else if (axes == RotationAxes.MouseX)
		{
			transform.Rotate(0, delta.x, 0);
		}
		else
		{
			rotationY += delta.y;
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
			
			// The roll target leans against the horizontal motion. With the defaults, a delta.x of
			// 2 gives -30, which is clamped to -20 degrees.
			float rotationZ = Mathf.Clamp (-delta.x*cameraAmount, -cameraMaxAmount, cameraMaxAmount);
			
			Quaternion BegRotationZ = Quaternion.Euler(new Vector3(0, 0, rotationZ ));
			Quaternion CurRotation = Quaternion.Euler(new Vector3(0, 0, transform.localEulerAngles.z ));
			
			// The current roll moves only part of the way toward the target each frame, at a rate
			// set by cameraSmooth, so the tilt eases in.
			Quaternion LenRotationZ = Quaternion.Lerp(CurRotation, BegRotationZ, Time.deltaTime * cameraSmooth);
			
			// The yaw is taken unchanged from the current local angle, so this mode changes only
			// pitch and roll.
			Quaternion tiltRotation = Quaternion.Euler (-rotationY, transform.localEulerAngles.y, 0 ) * LenRotationZ;
			
			Quaternion EndRotationZ = Quaternion.Euler(new Vector3(0, 0, 0));
			
			// Without tilt, the roll eases back to zero at the same rate.
			Quaternion LenRotationZero = Quaternion.Slerp(CurRotation, EndRotationZ, Time.deltaTime * cameraSmooth);
			
			Quaternion zeroRotation = Quaternion.Euler (-rotationY, transform.localEulerAngles.y, 0 ) * LenRotationZero;
		
			if (tiltEffect) {
				transform.localRotation = tiltRotation;
			}
			else {
				transform.localRotation = zeroRotation;
			}
			
		}
			
		if (toolsEffect && handTools != null) {
			
			Vector3 curPos = Vector3.zero;
			
			// The tools are pushed opposite to the look motion. For example, a delta.x of 2 with
			// an amount of 0.1 gives -0.2, clamped to ±0.5.
			curPos.x = Mathf.Clamp(-delta.x*handToolAmount, - handToolMaxAmount, handToolMaxAmount);
			curPos.y = Mathf.Clamp(-delta.y*handToolAmount, - handToolMaxAmount, handToolMaxAmount);
			
			// The offset is measured from the rest position that Start captured under the same
			// condition, and the tools glide toward it instead of jumping.
			handTools.transform.localPosition = Vector3.Lerp(handTools.transform.localPosition, defoult + curPos, Time.fixedDeltaTime * toolSmooth);

		}

	}
	
	public void Start () {
		
		if (toolsEffect && handTools != null) {
			defoult = handTools.transform.localPosition;
		}
		
		// Make the rigid body not change rotation
		if (rigidbody)
			rigidbody.freezeRotation = true;
	}
	
}
