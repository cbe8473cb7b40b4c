/*
 * Drains the player's mana while the CharacterMotor is flying and forces a landing when mana runs
 * out. Flight is switched by an OnFly(bool) message, which refuses to start with no mana, and the
 * checkbox and tint widgets mirror the flying state.
 */
using UnityEngine;

[RequireComponent (typeof(CharacterMotor))]
[RequireComponent (typeof(PlayerMana))]

public class FlyController : MonoBehaviour {

	public float manaConsumingSpeed;
	
	public UICheckbox flyingIndicator;
	public UIWidget flyingColor;
	
	private CharacterMotor motor;
	private PlayerMana playerMana;
	
	void Start() {
		
		motor = GetComponent<CharacterMotor>();
		playerMana = GetComponent<PlayerMana>();
		
	}
	
	void Update() {
		
		if (motor.flying.flying) {
			// The drain is per second. For example, a manaConsumingSpeed of 5 at 0.02 s per frame
			// costs 0.1 mana per frame.
			playerMana.AddjustCurrentMana(-Time.deltaTime*manaConsumingSpeed);
		}
		
		// This runs after the drain so that the frame that empties the mana also ends the flight
		// and resets the indicator.
		if (playerMana.curMana <= 0 && motor.flying.flying) {
			motor.flying.flying = false;
			flyingIndicator.isChecked = false;
			flyingColor.color = Color.white;
		}
		
	}
	
	private void StartFlying() {
		
		if (playerMana.curMana > 0) {
			motor.flying.flying = true;
			// The checkbox is set only when it is not already checked, so it is not assigned again
			// when it already shows the right state.
			if (!flyingIndicator.isChecked)
				flyingIndicator.isChecked = true;
			flyingColor.color = Color.red;
		}
		else {
			// Refused: the checkbox that asked is cleared again.
			flyingIndicator.isChecked = false;
		}
	}
	
	private void StopFlying() {
		
		motor.flying.flying = false;
		flyingColor.color = Color.white;
		
	}
	
	private void OnFly(bool v) {

		if (v) {
			StartFlying();
		}
		else {
			StopFlying();
		}
	}
	
}
