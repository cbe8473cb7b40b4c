/*
 * Resets the assigned draggable panel's position when clicked.
 */
using UnityEngine;

public class QuestResetScroll : MonoBehaviour
{
	public UIDraggablePanel dragPanel;

	void OnClick () 
	{
        dragPanel.ResetPosition();
	}
}
