/*
 * Mirrors NGUI press events into a public flag that other scripts can poll.
 */
using UnityEngine;

public class CrossController : MonoBehaviour {
	public bool pressed;

	private void OnPress(bool pressed){
		this.pressed = pressed;
	}
}
