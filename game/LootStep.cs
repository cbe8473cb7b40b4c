/*
 * Checks the shared inventory for required item counts, hints progress as items arrive, and on
 * Complete removes the required items unless consume is off. No counts are kept here; every check
 * reads the inventory again.
 */
using UnityEngine;
using System.Text;

[AddComponentMenu("Quest/Loot Step")]
public class LootStep : Step {
	[System.Serializable]public class RequiredLoot {
		public string loot;
		public int data;
		public int total;
	}

	public bool autoTransition = false;
    public RequiredLoot[] requiredLoot = new RequiredLoot[0];
    public bool consume = true;

	public override bool IsCompleted() {
		foreach (var loot in requiredLoot) {
			if (inventory.Count(loot.loot, (byte)loot.data) < loot.total)
				return false;
		}
		return true;
	}
    
    public override string summary() {
        StringBuilder builder = new StringBuilder();
		foreach (var loot in requiredLoot) {
			var count = inventory.Count(loot.loot, (byte)loot.data);
            // The shown count is capped at the total, so holding 7 of 5 shows 5/5.
            if (count > loot.total)
                count = loot.total;

			if (count < loot.total)
                builder.AppendFormat("Collect {0}: [FF0000]{1}/{2}[-]\n", loot.loot, count, loot.total);
            else 
                builder.AppendFormat("Collect {0}: [00FF00]{1}/{2}[-]\n", loot.loot, count, loot.total);
        }
        
        return builder.ToString();
    }

	public void OnItemCollected(InvGameItem loot) {
		Debug.Log("Collecting to inventory " + inventory + " loot " + loot );
		// The count already includes the new item; hints stop once it passes the total, so the 6th
		// of 5 gives none.
		int newCount = inventory.Count(loot.baseItem.name, loot.data);
		foreach(var requiredLoot in this.requiredLoot) {
			if (requiredLoot.loot == loot.baseItem.name && 
                requiredLoot.data == loot.data &&
                newCount <= requiredLoot.total) {
                string status = string.Format("{0}: {1}/{2}", loot.name, newCount, requiredLoot.total);
				Hint(status);
            }
		}
		if (autoTransition && IsCompleted()) {
            // With autoTransition, meeting all requirements opens the quest dialog through the
            // object tagged Quests.
            GameObject.FindWithTag("Quests").SendMessage("OnQuestButton");
		}
	}
    
    // Consumes the loot
    public override bool Complete() {
    	// Nothing is removed unless every requirement is met, so a failed Complete leaves the
    	// inventory unchanged.
    	if (!IsCompleted())
    		return false;
    			
        if (!consume)
            return true;
            
        foreach (var loot in requiredLoot) {
            inventory.Remove(loot.loot, (byte)loot.data, loot.total);
        }
        
        return true;
    }
}
