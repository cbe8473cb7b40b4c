/*
 * Makes a widget blink between two colors once per second for as long as this component is
 * enabled.
 */
using UnityEngine;
using System.Collections;

public class Attention : MonoBehaviour {
	
	public UIWidget button;
	
	public Color normalColor;
	public Color attentionColor;
	
	private void OnEnable() {
		StartCoroutine("StartAttention");
	}
	
	private void OnDisable() {
		StopAllCoroutines();
		// The normal color is restored so the widget does not stay in the attention color if it
		// was disabled mid-blink.
		button.color = normalColor;
	}
	
	private IEnumerator StartAttention() {
		// The loop runs until OnDisable stops the coroutine.
		while (true) {
			button.color = normalColor;
			yield return new WaitForSeconds(1.0f);
			button.color = attentionColor;
			yield return new WaitForSeconds(1.0f);	
		}
	}
	
}
