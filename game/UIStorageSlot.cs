/*
 * Connects a slot widget to one index of a UIItemStorage, assigned by Init when the storage builds
 * its grid. Replace writes through the storage, moves the count-change subscription from the old
 * item to the new one and repaints at once, so the slot shows current contents.
 */
using UnityEngine;

/// <summary>
/// Implement an item slot connected to Item Storage.
/// </summary>
[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
    public UIItemStorage storage;
    public int slot;

	/// <summary>
	/// Observed item is an item from the storage using the stored slot number.
	/// </summary>

	protected override InvGameItem observedItem { get{ 
		return (storage != null) ? storage.GetItem(slot) : null; 
	} }

	/// <summary>
	/// Put the item into the storage slot and return the item it held.
	/// </summary>

	public override InvGameItem Replace (InvGameItem item)
	{
		if (storage != null)
		{
			InvGameItem rep = storage.Replace(slot, item); 
            Subscribe (item);
            UnSubscribe (rep);

            UpdateItem();
			return rep;
		}
        else return item; 
	}

	/// <summary>
	/// Set the storage parameter to the storage that holds the slot the item is saved in.
	/// </summary>

	public void Init (UIItemStorage storage, int slot)
	{
        this.storage = storage;
        this.slot = slot;
        // Subscribes to whatever the index already holds, so loaded stacks repaint when their
        // counts change.
        Subscribe (observedItem);

		UpdateItem();
	}
}
