/*
 * Uses the item in the equipment's weapon slot as a potion: its mp and hp values are sent as
 * messages to the object tagged "Player". It restores mana and health only where that stat is
 * below its maximum and the item's value is positive. The item is consumed from the inventory only
 * if at least one stat was restored. OnEnable and OnDisable show and hide the use button.
 */
using UnityEngine;

public class EatTool : MonoBehaviour {
    public InventoryCollector inventoryCollector;
    public InvEquipment equipment;
    public GameObject useButton;

    //use potion
    private void eat()
    {
        InvGameItem weaponItem = equipment.GetItem(InvBaseItem.Slot.Weapon);
        InvBaseItem potionItem = weaponItem.baseItem;

        GameObject player = GameObject.FindGameObjectWithTag("Player");
        PlayerHealth playerHealth = player.GetComponent<PlayerHealth>();
        PlayerMana playerMana = player.GetComponent<PlayerMana>();

        // Both stats are checked separately. A potion with mp and hp at full health but low mana
        // restores only mana and is still consumed; at full mana and health nothing is consumed.
        bool success = false;
        
        //mana potion
        if (playerMana.curMana < playerMana.maxMana && potionItem.mp > 0)
        {
            player.SendMessage("AddjustCurrentMana", potionItem.mp);
            success = true;
        }

        if (playerHealth.curHealth < playerHealth.maxHealth&& potionItem.hp > 0)
        {
            player.SendMessage("AddjustCurrentHealth", potionItem.hp);
            success = true;
        }

        if (success)
        {
            inventoryCollector.Consume();
        }
    }

	void OnEnable () 
	{
	    useButton.SetActiveRecursively(true);	
	}
	
	void OnDisable () 
	{
	    if (useButton != null)
        {
            useButton.SetActiveRecursively(false);
        }	
	}
}
