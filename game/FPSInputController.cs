/*
 * Turns keyboard or stick axes into movement for whichever body the player controls: walking on
 * foot, or steering a boat or a car. The boat and car are chosen by whether their objects are
 * active, and each has its own CharacterMotor. Each frame the raw input is shaped into a direction
 * vector. The vehicle is then turned, and the direction is rotated into the camera's or the
 * vehicle's frame before it is handed to the matching motor. Jump comes from either the Jump
 * button or the on-screen JumpController.
 */
using UnityEngine;

[AddComponentMenu("Character/FPS Input Controller")]
[RequireComponent(typeof(CharacterMotor))]

public class FPSInputController : MonoBehaviour
{
	private CharacterMotor motor;
	private CharacterMotor boatMotor;
	private CharacterMotor carMotor;

	public Car carTool;
	public GameObject boatObj;
	public GameObject carObj;

	public float boatRotationSpeed = 50;
	public float carRotationSpeed = 50;

	public Camera playerCamera;
	
	private Vector3 directionVector;
	private Vector3 rotationVector;
	
	public JumpController jumpButton;

	void Awake ()
	{
		motor = GetComponent<CharacterMotor>();
		// Both vehicle objects must be assigned, because their motors are fetched here and read
		// every frame.
		boatMotor = boatObj.GetComponent<CharacterMotor>();
		carMotor = carObj.GetComponent<CharacterMotor>();

		if (playerCamera == null)
		{
			playerCamera = Camera.mainCamera;
		}
		
		// Locking the cursor here is what lets MouseLook produce deltas, since it ignores the
		// mouse while the cursor is unlocked.
		Screen.lockCursor = true;
	}
	
	void Update () 
	{
		// On foot is the case where neither vehicle is active. The boat is tested before the car,
		// so if both are active the boat wins and the car input is ignored.
		if (!boatObj.active && !carObj.active) { 
			directionVector = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
		}
		else if (boatObj.active) {
			directionVector = new Vector3(0, 0, Input.GetAxis("Vertical"));
			// In a vehicle the horizontal axis steers instead of strafing. The value is in degrees
			// per second until it is scaled by deltaTime below.
			rotationVector.y = Input.GetAxis("Horizontal") * boatRotationSpeed;

		}
		else if (carObj.active) {
			directionVector = new Vector3(0, 0, Input.GetAxis("Vertical"));
			rotationVector.y = Input.GetAxis("Horizontal") * carRotationSpeed;
		}

		
		if (directionVector != Vector3.zero)
		{
			// Get the length of the directon vector and then normalize it
			// Dividing by the length is cheaper than normalizing when we already have the length anyway

			float directionLength = directionVector.magnitude;
			// For example, an input of (0, 0, 0.5) normalizes to (0, 0, 1), keeps length 0.5,
			// squares to 0.25 and ends as (0, 0, 0.25). A diagonal of (1, 0, 1) has length 1.414,
			// is capped to 1 and ends as (0.707, 0, 0.707).
			directionVector = directionVector / directionLength;
			
			// Make sure the length is no bigger than 1
			directionLength = Mathf.Min(1, directionLength);
			
			// Make the input vector more sensitive towards the extremes and less sensitive in the middle
			// This makes it easier to control slow speeds when using analog sticks
			directionLength = directionLength * directionLength;
			
			// Multiply the normalized direction vector by the modified length
			directionVector = directionVector * directionLength;
		}

		// The boat turns only while its motor reports swimming, so it cannot be spun while on
		// land.
		if (rotationVector != Vector3.zero && boatObj.active && boatMotor.swimming.swimming) {
			rotationVector *= Time.deltaTime;
			boatObj.transform.Rotate(0, rotationVector.y, 0);
		}
		else if (rotationVector != Vector3.zero && directionVector != Vector3.zero && carObj.active && carTool.canDrive && !carMotor.swimming.swimming) {
			rotationVector *= Time.deltaTime;
			carObj.transform.Rotate(0, rotationVector.y, 0);
		}
		else {
			// On foot, or when a vehicle may not turn, the rotation is cleared so no stale yaw is
			// applied.
			rotationVector = Vector3.zero;	
		}
		
		// Rotate input vector into camera's coordinate space	

		if (directionVector != Vector3.zero) {
			if (!boatObj.active && !carObj.active) {
				motor.inputMoveDirection = playerCamera.transform.rotation * directionVector;
			}
			else if (boatObj.active && boatMotor.swimming.swimming) {
				// Vehicle movement uses the vehicle's own facing, so forward input drives along
				// the heading set by the rotation above.
				boatMotor.inputMoveDirection = boatObj.transform.rotation * directionVector;
			}
			else if (carObj.active && carTool.canDrive && !carMotor.swimming.swimming) {
				carMotor.inputMoveDirection = carObj.transform.rotation * directionVector;
			}	
			else {
				// A vehicle that cannot move right now, such as a boat on land or a car in water,
				// has all three motors zeroed so none of them drifts.
				directionVector = Vector3.zero;
				carMotor.inputMoveDirection = directionVector;
				boatMotor.inputMoveDirection = directionVector;
				motor.inputMoveDirection = directionVector;
			}
		}
		else {
			directionVector = Vector3.zero;
			// With no input the vehicles stop; on foot TouchControl sets the player's motor.
			boatMotor.inputMoveDirection = directionVector;
			carMotor.inputMoveDirection = directionVector;
		}

		// Input Jump
		motor.inputJump = Input.GetButton("Jump") || jumpButton.pressed;
		
	}
}
