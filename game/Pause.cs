/*
 * Message handlers: PauseGame turns off the TouchControl on the same object, and ResumeGame turns
 * it back on.
 */
using UnityEngine;

public class Pause : MonoBehaviour
{
	
	void PauseGame()
	{
		TouchControl mainControl = gameObject.GetComponent<TouchControl>();
		mainControl.enabled = false;
	}

	void ResumeGame()
	{	
		TouchControl mainControl = gameObject.GetComponent<TouchControl>();
		mainControl.enabled = true;
	}
}
