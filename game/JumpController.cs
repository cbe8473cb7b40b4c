/*
 * Relays an NGUI on-screen button press to the player's jump input and keeps the pressed state for
 * FPSInputController to read.
 */
using UnityEngine;

public class JumpController : MonoBehaviour {
	
	public CharacterMotor motor;
	
	public bool pressed;
	
	private void OnPress( bool pressed ) {
		
		motor.inputJump = pressed;
		
		// FPSInputController combines this flag with the Jump button every frame.
		this.pressed = pressed;
	}
}
