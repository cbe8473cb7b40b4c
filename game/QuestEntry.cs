/*
 * Fills a quest list entry with the quest's localized title and its current step's summary.
 */
using UnityEngine;

public class QuestEntry : MonoBehaviour
{
	public UILabel title;
	public UILabel description;
	
	void Start () 
	{
	}
	
	public void ShowQuest(Quest quest)
	{
		title.text = quest.GetTitle();
		Step step = quest.step;
		
        description.text = step.summary();
	}
}
