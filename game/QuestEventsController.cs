/*
 * Runs a fixed tutorial chain keyed by QuestsController.curQuest: quest 1 ends on any collected
 * block, 2 after 50 placed blocks, 3 after 20 bark blocks, 4 after 3 kills. Counters live in
 * PlayerPrefs, and each event saves them before refreshing the hint. While the controller's
 * attention flag is set, events and hints are ignored.
 */
using UnityEngine;
using Blocksters.Terrain.chunk;

public class QuestEventsController : MonoBehaviour {
	public UILabel hints;
	public QuestsController quest;
	public Block collected;
	public string tagCollected;
	public Block placed;
	public string tagPlaced;
	public string hitMobName;
	public string killedMobName;
	
	private int placedCount;
	private int collectedCount;
	private int hitCount;
	private int killCount;
	
	public void HintUpdate()
	{
		// Counts are reread here, so an event's increment must be saved before this call or it
		// would be replaced by the old stored value.
		GetCounts();
		
		if(!quest.attention)
		{
			if(quest.curQuest == 1)
				hints.text = "Dig and collect any block around";
			
			if(quest.curQuest == 2)
				hints.text = "Placed blocks: "+ placedCount + " / 50";
			
			if(quest.curQuest == 3)
				hints.text = "Collected Wood: "+ collectedCount + " / 20";
			
			if(quest.curQuest == 4)
				hints.text = "Killed Mobs: "+ killCount +" / 3";
		
		}
	}
	
	public void Collected(Block block)
	{
		collected = block;
		tagCollected = block.type.name;
		
		if(!quest.attention)
		{
			if(quest.curQuest == 1)
				quest.QuestComplete();
			
			if(quest.curQuest == 3)
			{
				// Only these three block type names count toward the wood target.
				if(tagCollected == "Bark" || tagCollected == "Birch Bark" || tagCollected == "Palm Bark")
				{
					collectedCount++;
					
					SaveCounts();
					
					HintUpdate();
					
					if(collectedCount >= 20)
					{
						
						// Stored counts are deleted before completion so the next quest reads zero
						// on its next reload.
						ClearCounts();
						quest.QuestComplete();
					}
				}
			}
		}
	}
	
	public void Placed(Block block)
	{
		placed = block;
		tagPlaced = block.type.name;
		
		if(!quest.attention)
		{
			if(quest.curQuest == 2)
			{
				placedCount++;
				
				SaveCounts();
				
				HintUpdate();
				
				if(placedCount >= 50)
				{
					ClearCounts();
					quest.QuestComplete();
				}
			}
		}
	}
	
	public void GetHit(string name)
	{
		hitMobName = name;
	}
	
	public void GetKilled(string name)
	{
		killedMobName = name;
		
		if(!quest.attention)
		{
			if(quest.curQuest == 4)
			{
				killCount++;
				
				SaveCounts();
				
				HintUpdate();
				
				if(killCount >= 3)
				{
					ClearCounts();
					quest.QuestComplete();
				}
			}
		}
	}
	
	public void SaveCounts()
	{
		PlayerPrefs.SetInt("Collected Count", collectedCount);
		PlayerPrefs.SetInt("Placed Count", placedCount);
		PlayerPrefs.SetInt("Kill Count", killCount);
		PlayerPrefs.SetInt("Hit Count", hitCount);
	}
	
	public void ClearCounts()
	{
		PlayerPrefs.DeleteKey("Collected Count");
		PlayerPrefs.DeleteKey("Placed Count");
		PlayerPrefs.DeleteKey("Kill Count");
		PlayerPrefs.DeleteKey("Hit Count");
	}
	
	public void GetCounts()
	{
		collectedCount = PlayerPrefs.GetInt("Collected Count", 0);
		placedCount = PlayerPrefs.GetInt("Placed Count", 0);
		killCount = PlayerPrefs.GetInt("Kill Count", 0);
		hitCount = PlayerPrefs.GetInt("Hit Count", 0);
	}
}
