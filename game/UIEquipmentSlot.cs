/*
 * Binds a slot widget to one equipment position: it reads the item from equipment and writes
 * through equipment.Replace. It also keeps the count-change subscription on whatever item fills
 * that position. Replace and the ItemEquipped handler both unsubscribe the previous item and
 * subscribe the new one, with observing tracking the last. Start registers OnItemEquipped and
 * paints the initial state, so equip events reach the slot only after it has run. Clicking selects
 * this slot as the shared target for taps from other slots, and those taps then toggle equipping.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvBaseItem.Slot slot;

	InvGameItem observing = null;

    protected override InvGameItem observedItem
    {
        get
        {
            return (equipment != null) ? equipment.GetItem(slot) : null;
        }
    }

    /// <summary>
    /// Swaps item into the equipment position and returns the previous occupant so the caller can
    /// place it elsewhere. Without equipment it hands item straight back, which callers read as a
    /// refused drop.
    /// </summary>
    public override InvGameItem Replace(InvGameItem item)
    {
        if (equipment != null)
        {
            Debug.Log("equipping item " + item);
            InvGameItem rep = equipment.Replace(slot, item);
            observing = item;
            Subscribe (item);
            UnSubscribe (rep);
            return rep;
        }
         
        return item;
    }

    /// <summary>
    /// A tapped item is equipped, or unequipped if it is already equipped.
    /// </summary>

    protected override void ItemTapped (InvGameItem item)
    {
        // A null tap clears this position; otherwise the item is equipped or unequipped depending
        // on whether equipment already holds it.
        if (item == null)
        {
            equipment.Replace(slot, null);
        }
        else if (equipment.HasEquipped(item))
        {
            equipment.Unequip(item);
        }
        else
        {
            equipment.Equip(item);
        }
    }

    /// <summary>
	/// On double-click, remove the item from the slot.
	/// </summary>

	public virtual void OnDoubleClick ()
	{
		if (observedItem != null)
		{
			Replace(null);
			if (settings.enableSound) NGUITools.PlaySound(grabSound);
			UpdateCursor();
		}
	}

	/// <summary>
	/// Swap the dragged item with the item in this equipment slot.
	/// </summary>

	public override void OnDrop (GameObject go)
	{

      Debug.Log("dropped game object " + go.name);

		// Get the slot on the object that was dropped onto
		UIItemSlot slot = go.GetComponent<UIItemSlot>();

        if (mDraggedItem != null){
            slot.Replace(mDraggedItem);
        }

		// Is there an item being dragged?
		InvGameItem replaced = Replace(mDraggedItem);

		// If the item can't be replaced, then replace it with an error
		if (mDraggedItem == replaced)
		{
			NGUITools.PlaySound(errorSound);
		}
		else
		{
			NGUITools.PlaySound(placeSound);
		}
			
		// No longer dragging anything
		mDraggedItem = null;
		UpdateCursor();
	}

	/// <summary>
	/// Single-click makes this the selected equipment slot.
	/// </summary>

	public override void OnClick ()
	{
		// Remembers the previous selection so both slots repaint and the green highlight moves
		// from the old slot to this one.
		UIItemSlot oldEquipSlot = equipSlot;

		equipSlot = this;

		UpdateItem();

		if (oldEquipSlot != null) oldEquipSlot.UpdateItem();
	}

	public override void OnDrag (Vector2 delta) {}

    public void OnItemEquipped(InvBaseItem.Slot slot, InvGameItem item)
    {
        // Equipment raises this for every position, and only events for this slot's position move
        // the subscription.
        if (slot == this.slot)
        {
            UnSubscribe(observing); 
            
            UpdateItem ();

            observing = item;

            Subscribe(item);
        }
    }

    public override void Start()
    {
        base.Start ();
        equipment.ItemEquipped += OnItemEquipped;
        UpdateItem();
    }

    void OnDestroy()
    {
        if (equipment != null)
            equipment.ItemEquipped -= OnItemEquipped;
    }

    void LoadItems()
    {

        string prefix = gameObject.name;

        InvGameItem existing = observedItem;

        // Saved values are keyed by the object name alone. Count defaults to 1 and data to 0 when
        // nothing was stored.
        string itemName = PlayerPrefs.GetString(prefix + "_name_");

        int count = PlayerPrefs.GetInt(prefix + "_count_", 1);
        int dataField = PlayerPrefs.GetInt(prefix + "_data_", 0);

        // Only accept valid items
        if (itemName != null && InvDatabase.FindByName(itemName) != null)
        {
            InvBaseItem baseItem = InvDatabase.FindByName(itemName);
            existing = new InvGameItem(InvDatabase.FindItemID(baseItem));
            existing.count = count;
            existing.data = (byte) dataField;
            Replace(existing);
        }

        UpdateItem ();
    }
}
