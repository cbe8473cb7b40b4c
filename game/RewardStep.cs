/*
 * On Complete, gives loot and experience if the inventory has room, otherwise hints and refuses.
 */
using UnityEngine;

[AddComponentMenu("Quest/Reward Step")]
public class RewardStep : Step {
	[System.Serializable]public class RequiredLoot {
		public string loot;
		public int data;
		public int total;
	}

	public int rewardExp;
    public RequiredLoot[] rewardLoot = new RequiredLoot[0];

	bool HasSpace() {
		// Each reward that can't join an existing stack needs an empty slot, so 2 empty slots and
		// 3 such rewards leaves -1 and Complete refuses.
		int slots = inventory.EmptyCount();
		foreach (var loot in rewardLoot) {
			if (!inventory.CanGroup(loot.loot, (byte)loot.data, loot.total)) {
				slots--;
			}
		}
		
		return slots >= 0; 
	}

	// Rewards with loot
	public override bool Complete() {
		if (!HasSpace()) {
			Hint("[FF0000]Not enough space in inventory[-]");
			return false;
		}
		
		foreach (var loot in rewardLoot) {
			inventory.Collect(loot.loot, (byte)loot.data, loot.total);
		}
		
		
		GameObject.FindGameObjectWithTag("Player").SendMessage("AddjustCurrentExperience", rewardExp);

		return true;
	}
}
