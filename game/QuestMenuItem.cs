/*
 * On click, resets the NPC scroll panel and sends this entry's action to the object tagged Quests.
 */
using UnityEngine;

public class QuestMenuItem : MonoBehaviour {
	public Step.Action action;

	void OnClick ()
	{
		GameObject.FindWithTag("NPCScrollPanel").SendMessage("ResetPosition");
        GameObject.FindGameObjectWithTag("Quests").SendMessage("OnAction", action);
	}
}
