/*
 * Shared behaviour for slot widgets; subclasses supply observedItem and Replace against their own
 * backing store. Drag state lives in static fields, so only one item travels at a time across all
 * slots. OnDrag takes the item out through Replace(null), OnDrop merges it into a matching stack
 * or swaps it in and hands the displaced item to the slot named by the drop, and cancelling puts
 * it back. OnPress and OnClick together split stacks, while the static equipSlot marks the
 * selected slot that receives tapped items. UpdateItem repaints label, icon, highlight and count,
 * and runs again whenever a subscribed item's count changes.
 */
using UnityEngine;
using i18n;

/// <summary>
/// Base class for all UI components that represent item slots.
/// Contains functionality common to both InventorySlots and EquipSlots.
/// </summary>

[RequireComponent(typeof(UIWidget))]
public abstract class UIItemSlot : MonoBehaviour
{
	public UISprite icon;
	public UIWidget background;
	public UILabel label;
	public UILabel countLabel;

    /// <summary>
    /// The selected target slot for taps, which UpdateItem tints green. fallbackEquipSlot takes
    /// over when the selected slot is disabled.
    /// </summary>
    public static UIItemSlot equipSlot = null;
    public static UIItemSlot fallbackEquipSlot = null;

	public AudioClip grabSound;
	public AudioClip placeSound;
	public AudioClip errorSound;

    public MOBManagement mobList;

	/// <summary>
	/// Static so a drag started in one slot is visible to the slot it is dropped on. mTouchedItem
	/// and dragTouch remember which item a pointer pressed and which pointer that was.
	/// </summary>
	protected static InvGameItem mDraggedItem;
	protected static InvGameItem mTouchedItem = null;
	protected static UICamera.MouseOrTouch dragTouch = null;

    public InvEquipment equipment;
    public GameSettings settings;

	/// <summary>
	/// Observed item should return the item tied to the slot.
	/// </summary>

	abstract protected InvGameItem observedItem
	{
        get;
	}

    /// <summary>
	/// Replace the dragged item with the slot's own item, and return the slot's item to where the dragged came from.
	/// </summary>
	public abstract InvGameItem Replace (InvGameItem item);

	/// <summary>
	/// Holds the label's original text so an empty slot can show it again.
	/// </summary>
	string mText = "";

    public void OnDisable()
    {
        if (equipSlot == this)
        {
            equipSlot = fallbackEquipSlot;
        }
    }

	/// <summary>
	/// Show a tooltip listing out the item's stats.
	/// </summary>

	void OnTooltip (bool show)
	{
		InvGameItem item = show ? observedItem : null;

		if (item != null)
		{
			InvBaseItem bi = item.baseItem;

			if (bi != null)
			{
				// Builds NGUI colour markup: the name in the item's colour, then grey level and
				// slot, then one line per non-zero stat. Negatives are red and positives green
				// with a plus sign, so a percent modifier of 5 reads "+5%" followed by the stat
				// id.
				string tip = "[" + NGUITools.EncodeColor(item.color) + "]" + item.name + "[-]\n";

				tip += "[AFAFAF]Level " + item.itemLevel + " " + bi.slot;

				var stats = item.CalculateStats();

				for (int i = 0, imax = stats.Count; i < imax; ++i)
				{
					InvStat stat = stats[i];
					if (stat.amount == 0) continue;

					if (stat.amount < 0) tip += "\n[FF0000]" + stat.amount;
					else tip += "\n[00FF00]+" + stat.amount;

					if (stat.modifier == InvStat.Modifier.Percent) tip += "%";

					tip += " " + stat.id;
                    tip += "[-]";
				}

				if(!string.IsNullOrEmpty(bi.description))
					tip += "\n[FF9900]" + bi.description;
				
                UITooltip.ShowText(tip);
				return;
			}
		}
		// Reached when hiding or when there is nothing to describe, and clears any shown tooltip.
		UITooltip.ShowText(null);
	}

	/// <summary>
	/// Called on the selected slot when an item is clicked.
	/// Default functionality is to replace the item stored in this slot with the new one.
	/// </summary>

	virtual protected void ItemTapped (InvGameItem item)
	{
		Replace(item);
	}

    /// <summary>
	/// Item is being dragged out of the slot.
	/// </summary>

	virtual protected void ItemDragged (InvGameItem item) {}

	/// <summary>
	/// Locate the game settings.
	/// </summary>

	virtual public void Start ()
	{
        settings = GameObject.Find("InventoryScript").GetComponent<GameSettings>();
	}

    /// <summary>
    /// Used by the slots when they receive an OnDrop event.
    /// </summary>

    static public InvGameItem GetDraggedItem ()
    {
        return mDraggedItem;
    }

    void OnPress (bool pressed)
	{
		InvGameItem item = observedItem;

		// Only the first press on an occupied slot is recorded, and releasing that same pointer
		// clears it, so a click from another pointer in between can act on the held stack.
		if (pressed && mTouchedItem == null && item != null)
		{
			dragTouch = UICamera.currentTouch;
			mTouchedItem = item;
		}

		if (!pressed && dragTouch == UICamera.currentTouch)
		{
			dragTouch = null;
			mTouchedItem = null;
		}
	}

    /// <summary>
	/// Single-click passes the item to the selected equipment slot.
	/// </summary>

	virtual public void OnClick ()
	{   

        UICamera.MouseOrTouch touch = UICamera.currentTouch;

        // A click from a different pointer than the one holding a stack of two or more moves half
        // of that stack instead of selecting anything.
        if (mTouchedItem != null && dragTouch != null && dragTouch != touch && mTouchedItem.count > 1)
        {
            InvGameItem item = observedItem;
            // Split half of the touched stack into an empty slot.
            if (item == null)
            {
                // Integer division rounds the split down: a stack of 5 leaves 3 in place and puts
                // 2 here. The new item copies baseItemID and data so it stacks with the source.
                InvGameItem newItem = new InvGameItem(mTouchedItem.baseItemID);
                newItem.data = mTouchedItem.data;
				newItem.count = mTouchedItem.count / 2;
                mTouchedItem.count -= newItem.count;
                Replace (newItem);
            }
            // Can only transfer between the same item type. Otherwise it's a replace operation.
            else if (item.baseItemID == mTouchedItem.baseItemID && item.data == mTouchedItem.data)
            {
                // Merging into a matching stack rounds down the same way. Stacks of other kinds
                // are left untouched, and the return below swallows the click either way.
                int transfer = mTouchedItem.count / 2;
                item.count += transfer;
                mTouchedItem.count -= transfer;
            }
            return;
        }
        else if (mDraggedItem != null)
        {
            // A click while carrying an item acts as a drop onto this slot, with no slot to
            // receive a displaced item, which is carried on instead.
            OnDrop(null);
        }

        Debug.Log("Clicked with item " + observedItem);

        if (equipSlot != null)
        {
            // Taps go to the selected slot rather than this one, so its ItemTapped decides what
            // the item does.
            equipSlot.ItemTapped (observedItem);  
            if ( settings.enableSound) NGUITools.PlaySound(placeSound);
        }
    }

    public void DropOnDesktop()
    {
        // Throws away the carried item and clears all drag state; an equipped item is unequipped
        // so it leaves the equipment too.
        if (equipment.HasEquipped (mDraggedItem))
        {
            equipment.Unequip(mDraggedItem);
        }
        mDraggedItem = null;
        mTouchedItem = null;
        dragTouch = null;
        UpdateCursor();
    }

    /// <summary>
	/// Cancel dragging if the item was dropped somewhere it didn't belong.
	/// </summary>

	void OnCancelDrag ()
	{
        Debug.Log("Cancel drag ");
		if (mDraggedItem != null)
		{
			// Puts the carried item back into this slot through Replace.
			Replace(mDraggedItem);
		}
		mDraggedItem = null;
		mTouchedItem = mDraggedItem;
		dragTouch = null;
		UpdateCursor();
	}

    void OnDropOther(GameObject other)
    {
        this.OnCancelDrag();
    }

	/// <summary>
	/// Start dragging the slot's item.
	/// </summary>

	virtual public void OnDrag (Vector2 delta)
	{
		InvGameItem item = observedItem;

        if (item != null){
            if (equipSlot != null) equipSlot.ItemDragged(item);

        if ( settings.enableSound) NGUITools.PlaySound(placeSound);
        }



		if (mDraggedItem == null && item != null)
		{
			// Replace(null) empties the slot and returns what it held, which becomes the carried
			// item shown as the cursor.
			mDraggedItem = Replace(null);
			mTouchedItem = mDraggedItem;
			dragTouch = UICamera.currentTouch;

			if ( settings.enableSound) NGUITools.PlaySound(grabSound);
			UpdateCursor();
		}
	}

	/// <summary>
	/// Drop the dragged item onto this item slot.
	/// </summary>

	virtual public void OnDrop (GameObject go)
	{
		if (mDraggedItem == null) return;		
		InvGameItem item = observedItem;

		// Stacks merge only when both base item and data match. The carried stack's count drops to
		// 0 and it is released, so nothing is left to swap.
		if (item != null && item.baseItemID == mDraggedItem.baseItemID && item.data == mDraggedItem.data)
		{
			item.count += mDraggedItem.count;
			mDraggedItem.count = 0;
			
            mDraggedItem = null;
            mTouchedItem = mDraggedItem;
            dragTouch = null;
            UpdateCursor();

            return;
		}

        // Otherwise the items swap: the previous occupant goes to the slot on go, if there is one,
        // so the two slots exchange items.
        InvGameItem replaced = Replace(mDraggedItem);

        if (go != null)
        {
            UIItemSlot slot = go.GetComponent<UIItemSlot>();

            if (slot != null) {
                slot.Replace (replaced);
            }
        }


		// If the item can't be replaced, then replace it with an error
		if (settings.enableSound && mDraggedItem == replaced)
		{
			// Replace handing back the carried item itself means the slot refused it.
			NGUITools.PlaySound(errorSound);
		}
		else if (settings.enableSound && replaced != null)
		{
			// A non-null return is a displaced item now moved out; a null return is a plain
			// placement.
			NGUITools.PlaySound(grabSound);
		}
		else if (settings.enableSound) {
            NGUITools.PlaySound(placeSound);
        }

		// No longer dragging anything, unless a click (with no slot on go) swapped out an item: that
		// item, or the refused one, is carried on
		mDraggedItem = go == null ? replaced : null;
		mTouchedItem = mDraggedItem;
		dragTouch = null;
		UpdateCursor();
	}

	/// <summary>
	/// Update the mouse's cursor and show whatever item is being dragged.
	/// </summary>

	protected void UpdateCursor ()
	{
		// The cursor shows the carried item's icon, and is cleared when nothing is carried or the
		// item has no base item.
		if (mDraggedItem != null && mDraggedItem.baseItem != null)
		{ 
			UICursor.Set(mDraggedItem.baseItem.iconAtlas, mDraggedItem.baseItem.iconName);
		}
		else
        {
            UICursor.Clear();
        }
	}

    /// <summary>
	/// Subscribe to the specified item's OnCountChange event.
	/// </summary>

	protected void Subscribe (InvGameItem item)
	{
        if (item != null ){
            // Count changes on the item trigger UpdateItem, so the count label and the removal of
            // an emptied stack follow the item without polling.
            item.OnCountChange += this.OnItemCountChange;
        }
	}

	/// <summary>
	/// Unsubscribe from the specified item's OnCountChange event.
	/// </summary>

	protected void UnSubscribe (InvGameItem item)
	{
        if (item != null ) {
            item.OnCountChange -= this.OnItemCountChange;
        }
	}

	/// <summary>
	/// Should update any content bound to the item. For example the icon.
	/// </summary>
    private void OnItemCountChange(InvGameItem item){
        UpdateItem();
    }


    private string getItemName(InvGameItem item){

        if (item == null ){
            return null;
        }

        // Item names are used as translation keys; a missing translation falls back to the raw
        // name with a warning.
        string translation = T.ResourceManager.GetString(item.name);

        if (translation == null ){
            Debug.LogWarning("No translation for item " + item.name );
            translation = item.name;
        }

        // For spawner items the translation is a format string whose placeholder receives the
        // resource of the mob that data indexes.
        if (item.baseItem.spawner){
            return string.Format(translation, 
                mobList.mobs[item.data].resource ); 
        } else {
            return translation;
        }

    }

	public void UpdateItem ()
	{
		InvGameItem item = observedItem;
        // An emptied stack is removed from the slot. The widgets are not refreshed here, but
        // storage slots repaint from inside their Replace.
        if (item != null && item.count == 0)
        {
            Replace(null);
            item = null;
            return;
        }

		InvBaseItem baseItem = (item != null) ? item.baseItem : null;
		
		if (label != null)
		{
            // A null item has no name, so the label falls back to the text saved on first use.
            string itemName = getItemName(item);
			// Save the initial label value
			if (string.IsNullOrEmpty(mText)) mText = label.text;

			// Print out the item's name
			label.text = itemName ?? mText;
		}

		if (icon != null)
		{
			// The icon is hidden when the slot is empty or the item has no atlas.
			if (baseItem == null || baseItem.iconAtlas == null)
			{
				icon.enabled = false;
			}
			else
			{
				icon.atlas = baseItem.iconAtlas;
				icon.spriteName = baseItem.iconName;
                icon.enabled = true;
			}
		}

        if (equipSlot == this)
        {
            background.color = Color.green;
        }
        else
        {
            background.color = Color.white;
        }


		// The count shows only for stacks of two or more.
		if (item != null && item.count > 1)
		{
			countLabel.text = item.count + "";
			countLabel.enabled = true;
		}
		else
		{
			countLabel.enabled = false;
		}
	}
}
