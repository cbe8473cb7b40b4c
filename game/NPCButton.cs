/*
 * Shows a quest button on a character while any of its named quests is available. When the
 * character is clicked from close enough, the first available quest goes to the quest manager.
 * Start resolves the names to Quest objects once, and a coroutine then rechecks availability every
 * second.
 */
using UnityEngine;
using System.Collections;

public class NPCButton : MonoBehaviour
{
	public UIWidget button;

	QuestManager questManager;
	public string[] questNames;
	public Quest[] quests;
	
	public float clickDistance = 5;

	void Start()
	{
		// Fetch the reference to the quest manager.
		if (questManager == null)
		{
			// Needs an object tagged Quests that carries a QuestManager; without one, Start
			// throws.
			questManager = GameObject.FindWithTag("Quests").GetComponent<QuestManager>();
		}

		quests = new Quest[questNames.Length];
		for(int i = 0; i < questNames.Length; ++i) 
		{
			quests[i] = questManager[questNames[i]];
		}
		StartCoroutine(UpdateQuestButton());
	}

    IEnumerator UpdateQuestButton()
    {
        // Periodically check whether there are quests available for this npc
        while (true)
        {
            bool anyAvailable = false;
            foreach (Quest quest in quests)
            {
                if (quest.IsAvailable())
                {
                    anyAvailable = true;
                    break;
                }
            }
            button.gameObject.active = anyAvailable;

            yield return new WaitForSeconds(1);
        }
    }

	void OnClick()
	{
		// Comparing squared distances avoids a square root: with clickDistance 5, clicks beyond a
		// squared distance of 25 are ignored.
		float distanceSqr = (Camera.mainCamera.transform.position - transform.position).sqrMagnitude;
		if(distanceSqr > clickDistance*clickDistance)
		{
			return; //Do not show quest when too far away
		}

		GameObject hand = GameObject.FindGameObjectWithTag("Sword");
		if (hand != null && hand.active)
		{
			//Do not show quest when RMB is down
			return;
		}

		foreach(Quest quest in quests)
		{
			if(quest.IsAvailable())
			{
                Debug.Log("Showing quest");
				// Only the first available quest, in questNames order, is sent.
				questManager.SendMessage("OnNPCQuest",quest);
                break;
			}
		}
	}
}
