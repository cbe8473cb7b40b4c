/*
 * Holds the player's item storages and equipment. It answers stack and slot queries, adds
 * collected items, and removes or consumes them. Items are matched by base item name plus data
 * byte. Collect first adds to an existing stack with that name and data, and otherwise puts a new
 * item from InvDatabase into the first null slot. On success it refreshes the UI and sends
 * OnItemCollected to the object tagged Quests. Every change ends in UpdateStorage, which
 * broadcasts UpdateItem so slot widgets redraw. Which storages it refreshes depends on whether the
 * inventory window is active.
 */
using System;
using UnityEngine;
using Blocksters.Terrain.chunk;

public class InventoryCollector : MonoBehaviour {
    public UIItemStorage[] storage;
    public UIItemSlot equipSlot;
    public UIItemStorage chestSlot;
    public GameObject[] playerPanelSlots;
    public GameObject[] craftTables;
    public InvEquipment equipment;
    public GameObject inventory;

    /// <summary>
    /// Returns true as soon as any stack in any storage has the same name and data. The count
    /// argument does not affect the result.
    /// </summary>
    public bool CanGroup(string name, byte data, int count) {
        foreach (UIItemStorage store in storage) {
            foreach (InvGameItem item in store.items) {
                if (item != null && item.baseItem != null && item.baseItem.name == name && item.data == data) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Counts both null slots and items without a base item as empty. AddToEmpty, however, fills
    /// only null slots.
    /// </summary>
    public int EmptyCount() {
        int count = 0;
        foreach (UIItemStorage store in storage) {
            foreach (InvGameItem item in store.items) {
                if (item == null || item.baseItem == null) {
                    count++;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Sums the stack counts for this name and data across all storages, so stacks of 3 and 5 give
    /// 8.
    /// </summary>
    public int Count(string name, byte data) {
        int count = 0;
        foreach (UIItemStorage store in storage) {
            foreach (InvGameItem item in store.items) {
                if (item != null && item.baseItem != null && item.baseItem.name == name && item.data == data) {
                    count += item.count;
                }
            }
        }
        return count;
    }

    public void UpdateStorage() {
        // Storages 0 and 2 and the equip slot are always refreshed. Storage 1, the player panel
        // slots, the craft tables and the chest are refreshed only while the inventory object is
        // active.
        storage[0].BroadcastMessage("UpdateItem", SendMessageOptions.DontRequireReceiver);
        storage[2].BroadcastMessage("UpdateItem", SendMessageOptions.DontRequireReceiver);

        if(inventory.active){
            storage[1].BroadcastMessage("UpdateItem", SendMessageOptions.DontRequireReceiver);
            foreach (GameObject slot in playerPanelSlots) {
                slot.BroadcastMessage("UpdateItem", SendMessageOptions.DontRequireReceiver);
            }
            foreach (GameObject slot in craftTables) {
                slot.BroadcastMessage("UpdateItem", SendMessageOptions.DontRequireReceiver);
            }
            chestSlot.BroadcastMessage("UpdateItem", SendMessageOptions.DontRequireReceiver);
        }
        equipSlot.BroadcastMessage("UpdateItem", SendMessageOptions.DontRequireReceiver);
    }

    public InvGameItem equiped() {
        return equipment.GetItem(InvBaseItem.Slot.Weapon);
    }

    /// <summary>
    /// Removes one from the weapon-slot stack when that item is collectable and not named "Boat". A
    /// stack reaching 0 is left in place, and any exception, such as from a null baseItem, is
    /// caught and ignored.
    /// </summary>
    public void Consume() {
        try {
            InvGameItem item = equipment.GetItem(InvBaseItem.Slot.Weapon);
            if (item != null && item.baseItem.collectable && item.baseItem.name != "Boat") {
                item.count--;
                UpdateStorage();
            }
        } catch (Exception e) {
        }
    }

    /// <summary>
    /// Works the same way for the left-hand slot, with no exception for "Boat".
    /// </summary>
    public void ConsumeLeftHand() {
        try {
            InvGameItem item = equipment.GetItem(InvBaseItem.Slot.LeftHand);
            if (item != null && item.baseItem.collectable) {
                item.count--;
                UpdateStorage();
            }
        } catch (Exception e) {
        }
    }

    /// <summary>
    /// Takes items from matching stacks in storage order until the requested count is covered. For
    /// example, removing 7 from stacks of 5 and 4 sets the first to 0 and the second to 2. Emptied
    /// stacks stay in their slots with count 0. If the stacks hold less than requested, all of them
    /// are zeroed and the method simply returns.
    /// </summary>
    public void Remove(string name, byte data, int count) {
        foreach (UIItemStorage store in storage) {
            // A copy, as the repaint of an emptied stack clears its slot in the list.
            foreach (InvGameItem item in store.items.ToArray()) {
                if (item != null && item.baseItem != null && item.baseItem.name == name && item.data == data) {
                    if (item.count >= count) {
                        item.count -= count;
                        UpdateStorage();
                        return;
                    }
                    count -= item.count;
                    item.count = 0;
                    UpdateStorage();
                }
            }
        }
    }

    /// <summary>
    /// Passes the block type's name and the block's data byte on to Collect.
    /// </summary>
    public bool CollectBlock(Block block, int count) {
        return Collect(block.type.name, block.data, count);
    }

    public bool Collect(string name, byte data, int count) {
        InvGameItem newItem;
        Debug.Log("Collected block: " + name + " Data: " + data);
        
        // An existing stack is preferred, including a stack left at count 0 by Remove or Consume,
        // so it is refilled rather than a new slot being used.
        if (AddToExisting(name, data, count, out newItem)) {
            UpdateStorage();

            /** Pokes Quests ai that I have been collected**/
            GameObject.FindGameObjectWithTag("Quests").SendMessage("OnItemCollected", newItem);

            return true;
        }

        if (AddToEmpty(name, data, count, out newItem)) {
            UpdateStorage();
            GameObject.FindGameObjectWithTag("Quests").SendMessage("OnItemCollected", newItem);
            return true;

        }
        // Returns false when there is no matching stack and no null slot, or when the name is
        // unknown to InvDatabase. Loot scripts then leave the item on the ground.
        return false;
    }

    /// <summary>
    /// Adds the whole count to the first matching stack. No upper stack size is checked here.
    /// </summary>
    private bool AddToExisting(string name, byte data, int count, out InvGameItem invItem) {
        foreach (UIItemStorage store in storage) {
            foreach (InvGameItem item in store.items) {
                if (item != null && item.baseItem != null && item.baseItem.name == name && item.data == data) {
                    item.count += count;
                    invItem = item;
                    return true;
                }
            }
        }
        invItem = null;
        return false;
    }

    private bool AddToEmpty(string name, byte data, int count, out InvGameItem newItem) {
        // The name must be in InvDatabase, because the new item is created from its item ID.
        InvBaseItem baseItem = InvDatabase.FindByName(name);
        if (baseItem == null) {
            Debug.LogError("Tried to collect block " + name + " but it was not in item database");
            newItem = null;
            return false;
        }
        foreach (UIItemStorage store in storage) {
            // index follows the slot position within this storage, so Replace puts the new item
            // exactly where the first null slot was found.
            int index = 0;
            foreach (InvGameItem item in store.items) {
                if (item == null) {
                    newItem = new InvGameItem(InvDatabase.FindItemID(baseItem));
                    newItem.data = data;
                    newItem.count = count;
                    store.Replace(index, newItem);

                    return true;

                }
                index++;
            }
        }

        newItem = null;
        return false;

    }
}
