/*
 * Keeps the tutorial quest index and an attention flag in PlayerPrefs and enables one quest object
 * at a time. QuestComplete awards experience, hides the current quest, shows a timed message, sets
 * attention and moves to the next index; NextQuest clears attention and activates the quest at
 * that index.
 */
using UnityEngine;
using System.Collections;

public class QuestsController : MonoBehaviour {
	public int curQuest;
	public GameObject[] quests;
	public GameObject completeText;
	public UILabel hints;
	public TouchControl control;

	public UIWidget questButton;
	public GameObject questButtonObj;
	public Color normalColor;
	public Color attentionColor;
	public GameObject completeQuestEffect;
	public Transform player;
	public bool attention;

	void Start () 
	{
		curQuest = PlayerPrefs.GetInt("Current Quest", 0);
        attention = PlayerPrefs.GetInt("Attantion", 0) == 1;
		
		// Index 0 always opens the quest panel; a later index resumes only when attention is
		// clear, otherwise the quest button stays disabled until NextQuest.
		if(curQuest == 0)
		{
			quests[0].SetActiveRecursively(true);			
			questButton.enabled = true;
			questButtonObj.collider.enabled = true;
			
			GameObject.FindWithTag("Settings").SendMessage("ShowQuestPanel");
			
			BroadcastMessage("HintUpdate");
		}
		else if(!attention)
		{
			quests[curQuest].SetActiveRecursively(true);
			questButton.enabled = true;
			questButtonObj.collider.enabled = true;
			
			BroadcastMessage("HintUpdate");
		}
		else
		{
            questButton.enabled = false;
			questButtonObj.collider.enabled = false;
		}
	}
	
	public void NextQuest()
	{
		attention = false;
		PlayerPrefs.SetInt("Attantion", attention ? 1 : 0);
		questButton.enabled = true;
		questButtonObj.collider.enabled = true;
		
		quests[curQuest].SetActiveRecursively(true);
		
		BroadcastMessage("HintUpdate");
	}
	
	public void QuestComplete()
	{
		hints.text = string.Empty;
		
		// The reward grows with the index, so completing quest 3 gives 15 experience.
		GameObject.FindWithTag("Player").SendMessage("AddjustCurrentExperience", curQuest * 5);
		
		quests[curQuest].SetActiveRecursively(false);
		
		StartCoroutine(QuestCompleteLable());
		
		attention = true;
		PlayerPrefs.SetInt("Attantion", attention ? 1 : 0);
		
		GameObject.FindWithTag("MOBManager").BroadcastMessage("StartAttention", SendMessageOptions.DontRequireReceiver);
		
		questButton.enabled = false;
		questButtonObj.collider.enabled = false;
		
		Instantiate(completeQuestEffect, new Vector3(player.transform.position.x, 
			player.transform.position.y, player.transform.position.z),
			transform.rotation);
		
		// The coroutine set its label before its first yield, so completing quest 3 shows Quest 3
		// Completed... before this increment.
		curQuest++;
		PlayerPrefs.SetInt("Current Quest", curQuest);
	}
	
	IEnumerator QuestCompleteLable()
	{
		UILabel lable = completeText.GetComponent<UILabel>();
		lable.text = "Quest " + curQuest + " Completed...";
		
		yield return new WaitForSeconds(3.0f);
		
		lable.text = string.Empty;
		
		GameObject.FindWithTag("Player").SendMessage("SaveCharacterData");
	}
}
