/*
 * Stand-in for NGUI's inventory example: InvGameItem, a stack of one kind of item (an
 * InvBaseItem) as the inventory, equipment and recipes hold it: the kind's item ID, the game's
 * data byte, the count, a quality and a level. name is exactly the base item's name, because
 * crafting and translation go by it. Every change of count raises OnCountChange. Quality and
 * level change only the colour and the tooltip, not the stats.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class InvGameItem
{
    /// <summary>Qualities from worst to best; the game draws one of the 12 at random.</summary>
    public enum Quality
    {
        Ruined,
        Poor,
        Worn,
        Common,
        Fine,
        Good,
        Sturdy,
        Superior,
        Rare,
        Epic,
        Mythic,
        Legendary
    }

    [SerializeField] int mBaseItemID;
    [SerializeField] InvBaseItem mBaseItem;
    [SerializeField] int mCount = 1;

    /// <summary>The game's extra value for the item, such as a block's data.</summary>
    public byte data;
    public Quality quality = Quality.Common;
    public int itemLevel = 1;

    /// <summary>Raised with this item after every change of count.</summary>
    [field: NonSerialized]
    public event Action<InvGameItem> OnCountChange;

    // For Instantiate, which copies an item held in a script's field through this.
    InvGameItem()
    {
    }

    /// <summary>An item of the kind with this item ID in InvDatabase.</summary>
    public InvGameItem(int id)
    {
        mBaseItemID = id;
    }

    /// <summary>An item of the given kind, whose item ID is id.</summary>
    public InvGameItem(int id, InvBaseItem baseItem)
    {
        mBaseItemID = id;
        mBaseItem = baseItem;
    }

    public int baseItemID
    {
        get { return mBaseItemID; }
    }

    /// <summary>The item's kind, looked up in InvDatabase by the ID until found; null if unknown.</summary>
    public InvBaseItem baseItem
    {
        get
        {
            if (mBaseItem == null)
                mBaseItem = InvDatabase.FindByID(mBaseItemID);
            return mBaseItem;
        }
    }

    /// <summary>The base item's name, or null for an unknown kind.</summary>
    public string name
    {
        get
        {
            InvBaseItem item = baseItem;
            return item != null ? item.name : null;
        }
    }

    public int count
    {
        get { return mCount; }
        set
        {
            if (mCount == value)
                return;
            mCount = value;
            Action<InvGameItem> handler = OnCountChange;
            if (handler != null)
                handler(this);
        }
    }

    /// <summary>The quality's colour, from dark red for Ruined through white for Common to gold.</summary>
    public Color color
    {
        get
        {
            switch (quality)
            {
                case Quality.Ruined: return new Color(0.5f, 0.2f, 0.2f);
                case Quality.Poor: return new Color(0.6f, 0.6f, 0.6f);
                case Quality.Worn: return new Color(0.8f, 0.8f, 0.8f);
                case Quality.Common: return Color.white;
                case Quality.Fine: return new Color(0.7f, 1f, 0.7f);
                case Quality.Good: return new Color(0.4f, 1f, 0.4f);
                case Quality.Sturdy: return new Color(0.4f, 0.8f, 1f);
                case Quality.Superior: return new Color(0.3f, 0.5f, 1f);
                case Quality.Rare: return new Color(0.6f, 0.4f, 1f);
                case Quality.Epic: return new Color(0.8f, 0.3f, 1f);
                case Quality.Mythic: return new Color(1f, 0.5f, 0.1f);
                case Quality.Legendary: return new Color(1f, 0.85f, 0.2f);
                default: return Color.white;
            }
        }
    }

    /// <summary>
    /// The stats the item gives: copies of the base item's stats, those with the same identifier
    /// and modifier summed into one, in the order they first appear. Empty for an unknown kind.
    /// </summary>
    public List<InvStat> CalculateStats()
    {
        var result = new List<InvStat>();
        InvBaseItem item = baseItem;
        if (item == null || item.stats == null)
            return result;
        foreach (InvStat stat in item.stats)
        {
            if (stat == null)
                continue;
            InvStat same = result.Find(s => s.id == stat.id && s.modifier == stat.modifier);
            if (same != null)
                same.amount += stat.amount;
            else
                result.Add(new InvStat { id = stat.id, modifier = stat.modifier, amount = stat.amount });
        }
        return result;
    }
}
