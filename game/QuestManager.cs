/*
 * Loads the active quests from PlayerPrefs, forwards kill and item events to them, and runs the
 * NPC dialog, whose buttons and menu entries arrive as Step.Action values in OnAction. The quest
 * field is the quest whose dialog is open, and actions apply to it. Start finds the settings
 * object and loads the quests, then waits one second before calling BeginStep on each active
 * quest's step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class QuestManager : MonoBehaviour
{
	public UILabel hints;
	public TouchControl control;

	public UIWidget questButton;
	public GameObject questButtonObj;
	public GameObject completeQuestEffect;
	public Transform player;
	public Attention attention;
	public GameObject inventory;

	public UILabel QuestTitle;
	public UILabel QuestContent;

	public UIQuestsStorage questList;
	public QuestMenu questMenu;

	public List<Quest> activeQuests = new List<Quest>();
	public Quest quest;
	public GameObject ActionButton1;
	public GameObject ActionButton2;
	
	private Dictionary<string, Quest> questIndex = new Dictionary<string, Quest>();

	List<Quest> LoadActiveQuests()
	{
		// On a first run nothing is saved, so the first inspector-listed quest opens as an NPC
		// dialog and the inspector list is kept; activeQuests must hold at least one quest here.
		if (!PlayerPrefs.HasKey("Active Quests"))
		{
			Quest quest = activeQuests[0];
			OnNPCQuest(quest);
			return activeQuests;
		}

		List<Quest> loadedQuests = new List<Quest>();
		string questNames = PlayerPrefs.GetString("Active Quests");
		Debug.Log("Quest names " + questNames);
		// The saved value joins paths relative to this object with commas, e.g.
		// Village/Q1,Village/Q2; paths that no longer resolve are dropped.
		foreach (var questName in questNames.Split(new char[] { ','}))
		{
			Transform child = transform.Find(questName);
			if (child != null)
			{
				Quest quest = child.GetComponent<Quest>();
				loadedQuests.Add(quest);
			}
		}
		return loadedQuests;
	}

	void IndexQuests()
	{
		GameObject[] quests = GameObject.FindGameObjectsWithTag("quest");
		foreach (var quest in quests)
		{
			// Dictionary.Add throws on a repeated key, so tagged quest objects need unique names.
			questIndex.Add(quest.name, quest.GetComponent<Quest>());
		}
	}

	string GetQuestPath(Quest quest)
	{
    	StringBuilder name = new StringBuilder();
        Transform t = quest.transform;
        
    	for (bool first = true; t != this.transform; t = t.parent) {
            if (!first) {
        		name.Insert(0, "/");
    		}
            name.Insert(0, t.gameObject.name);

			first = false;
	    }
                
        return name.ToString();
	}

	void SaveActiveQuests()
	{
		string[] paths = new string[activeQuests.Count];
		for (int i = 0; i < activeQuests.Count; i++)
		{
			paths[i] = GetQuestPath(activeQuests[i]);
		}

		string path = string.Join(",", paths);
		Debug.Log("Saving quest names " + path);
		PlayerPrefs.SetString("Active Quests", path);
	}

	public void GetKilled(string name)
	{
		foreach (var quest in activeQuests)
			quest.OnKilled(name);
	}

	public void OnItemCollected(InvGameItem item)
	{
        Debug.Log("Item collected, updating quests " + item.name);
		foreach (var quest in activeQuests) {
			quest.OnItemCollected(item);
		}
	}

	public void OnStepCompleted(Step step)
	{
		attention.enabled = true;
	}

	public void OnAction(Step.Action action)
	{
		switch (action.action)
		{
			case Step.ActionType.Accept:
				// Accepting registers the quest once, advances to the chosen step, saves the list
				// and redraws the dialog on the new step.
				if (!activeQuests.Contains(quest))
					activeQuests.Add(quest);
				quest.Next(action.next);
				SaveActiveQuests();
				OnNPCQuest(quest);
				break;
			case Step.ActionType.Close:
		        inventory.SendMessage("GameMode");
				// Close sets the next step directly, without calling Complete on the current one.
				quest.step = action.next;
				quest.Save();
				break;
			case Step.ActionType.Complete:
				// The quest leaves the active list only when Complete succeeded, so a reward step
				// with a full inventory keeps it active.
				if (quest.Complete(action.next)) {
					activeQuests.Remove(quest);
					SaveActiveQuests();
				}
		        inventory.SendMessage("GameMode");
				break;
			case Step.ActionType.Next:
				quest.Next(action.next);
				OnNPCQuest(quest);
				break;
		}	
	}
	
	public void OnQuestAction1()
	{
		// Indexes the current step's buttons in the same order OnNPCQuest labels them.
		Step.Action action = quest.step.buttons[0];
		OnAction(action);
	}
	
	public void OnQuestAction2()
	{
		Step.Action action = quest.step.buttons[1];
		OnAction(action);
	}

    public void OnStepUpdate(string stepUpdate)
    {
        hints.text = stepUpdate;

        // Restarting the coroutine gives each new hint a full five seconds before it clears.
        StopCoroutine("FadeHint");
        StartCoroutine("FadeHint");
    }

    IEnumerator<WaitForSeconds> FadeHint()
    {
        yield return new WaitForSeconds(5);

        hints.text = string.Empty;
    }
    
    public void OnStepInstruction(string stepUpdate)
    {
        hints.text = stepUpdate;
    }

	public void OnNPCQuest(Quest quest)
	{
		this.quest = quest;
		// A step already met, such as enough loot held, is skipped to its completeStep before the
		// dialog is drawn.
		if (quest.step.IsCompleted() && quest.step.completeStep != null) {
			quest.Next(quest.step.completeStep);
		}

		QuestTitle.text = quest.GetTitle();
		QuestContent.text = quest.step.GetStory();

        inventory.SendMessage("ShowQuestPanelNPC");

		Step.Action action1 = null;
		Step.Action action2 = null;
		// The first button becomes action1 and each later one overwrites action2, so with three
		// buttons the third is shown second.
		foreach (var action in quest.step.buttons)
		{
			if (action1 == null)
				action1 = action;
			else
				action2 = action;
		}
		
		ActionButton1.SetActiveRecursively(action1 != null);
		if (action1 != null) {
			UILabel label = ActionButton1.GetComponentInChildren<UILabel>();
			string localized = i18n.T.ResourceManager.GetString(action1.text);
			if (localized == null) {
				Debug.LogWarning(string.Format("{0} has no translation", action1.text));
				localized = action1.text;
			}
			
			label.text = localized;
		}
		
		ActionButton2.SetActiveRecursively(action2 != null);
		if (action2 != null) {
			UILabel label = ActionButton2.GetComponentInChildren<UILabel>();
			string localized = i18n.T.ResourceManager.GetString(action2.text);
			if (localized == null) {
				Debug.LogWarning(string.Format("{0} has no translation", action2.text));
				localized = action2.text;
			}
			
			label.text = localized;
		}
		
		questMenu.ShowMenu(quest.step.menu);
	}

	public void OnQuestButton()
	{
		// No need to show any Attention sprite etc
		attention.enabled = false;

		// A non-NPC active quest opens its dialog directly; only when there is none is the quest
		// list shown.
		foreach (var quest in activeQuests) {
			if (!quest.NPC) {
				OnNPCQuest(quest);
				return;
			}
		}
		
		inventory.SendMessage("ShowQuestPanel");
        questList.ReloadQuests();
		attention.enabled = false;
	}

	public Quest this[string key] {
		get {
            if (questIndex.ContainsKey(key)) {
            	return questIndex[key];
            }

			Debug.Log(string.Format("Quest {0} not found", key));
			return null;
		}
	}

    IEnumerator Start()
    {
		inventory = GameObject.FindWithTag("Settings");
		activeQuests = LoadActiveQuests();
		IndexQuests();

        yield return new WaitForSeconds(1.0f);

        foreach (Quest quest in activeQuests) {
        	quest.step.BeginStep();
	    }
    }
}
