/*
 * Stand-in for NGUI's inventory example: InvEquipment, the items a character has equipped, one
 * per InvBaseItem.Slot, on the character's object. A slot takes only items whose base item names
 * that slot; Replace hands a refused item straight back. While an item is equipped, its base
 * item's attachment prefab hangs at every InvAttachmentPoint of its slot among this object's
 * children (inactive ones included); emptying the slot removes it. Every change of a slot raises
 * ItemEquipped with the slot and the new item (null when emptied), after the change is made.
 * ApplyStats adds the equipped items' stats to a base value.
 */
using System;
using UnityEngine;

public class InvEquipment : MonoBehaviour
{
    /// <summary>The equipped items, indexed by InvBaseItem.Slot.</summary>
    public InvGameItem[] equipped;

    /// <summary>Raised after every change of a slot, with the slot and its new item or null.</summary>
    public event Action<InvBaseItem.Slot, InvGameItem> ItemEquipped;

    InvGameItem[] Slots()
    {
        int size = 0;
        foreach (int value in Enum.GetValues(typeof(InvBaseItem.Slot)))
            size = Math.Max(size, value + 1);
        if (equipped == null)
            equipped = new InvGameItem[size];
        else if (equipped.Length < size)
            Array.Resize(ref equipped, size);
        return equipped;
    }

    /// <summary>The item in the slot, or null.</summary>
    public InvGameItem GetItem(InvBaseItem.Slot slot)
    {
        InvGameItem[] items = Slots();
        int i = (int)slot;
        return slot != InvBaseItem.Slot.None && i >= 0 && i < items.Length ? items[i] : null;
    }

    /// <summary>
    /// Puts item (or nothing, for null) into the slot and returns the item it held. An item whose
    /// base item is unknown or belongs to another slot is refused: it is returned and nothing
    /// changes.
    /// </summary>
    public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
    {
        if (slot == InvBaseItem.Slot.None)
            return item;
        if (item != null && (item.baseItem == null || item.baseItem.slot != slot))
            return item;
        InvGameItem[] items = Slots();
        int i = (int)slot;
        InvGameItem previous = items[i];
        if (previous == item)
            return previous;
        items[i] = item;
        Attach(slot, item != null ? item.baseItem.attachment : null);
        Action<InvBaseItem.Slot, InvGameItem> handler = ItemEquipped;
        if (handler != null)
            handler(slot, item);
        return previous;
    }

    /// <summary>Equips the item in its base item's slot and returns the item it displaced.</summary>
    public InvGameItem Equip(InvGameItem item)
    {
        if (item == null || item.baseItem == null)
            return item;
        return Replace(item.baseItem.slot, item);
    }

    /// <summary>Empties the slot holding this item; false if it was not equipped.</summary>
    public bool Unequip(InvGameItem item)
    {
        if (item == null)
            return false;
        InvGameItem[] items = Slots();
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] == item)
            {
                Replace((InvBaseItem.Slot)i, null);
                return true;
            }
        }
        return false;
    }

    public bool HasEquipped(InvGameItem item)
    {
        if (item == null)
            return false;
        foreach (InvGameItem equippedItem in Slots())
            if (equippedItem == item)
                return true;
        return false;
    }

    /// <summary>
    /// baseValue changed by the equipped items' stats of this identifier: plus every Added amount,
    /// plus baseValue times every Percent amount / 100. With nothing equipped, baseValue.
    /// </summary>
    public float ApplyStats(InvStat.Identifier id, float baseValue)
    {
        float added = 0f;
        float percent = 0f;
        foreach (InvGameItem item in Slots())
        {
            if (item == null)
                continue;
            foreach (InvStat stat in item.CalculateStats())
            {
                if (stat.id != id)
                    continue;
                if (stat.modifier == InvStat.Modifier.Percent)
                    percent += stat.amount;
                else
                    added += stat.amount;
            }
        }
        return baseValue + added + baseValue * percent / 100f;
    }

    void Attach(InvBaseItem.Slot slot, GameObject prefab)
    {
        foreach (InvAttachmentPoint point in GetComponentsInChildren<InvAttachmentPoint>(true))
            if (point.slot == slot)
                point.Attach(prefab);
    }
}
