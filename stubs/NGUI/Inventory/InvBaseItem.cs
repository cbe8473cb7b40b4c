/*
 * Stand-in for NGUI's inventory example: InvBaseItem, one kind of item as an InvDatabase lists
 * it, with the fields the game adds (collectable, spawner, loot, hp and mp). Items of the kind
 * are InvGameItems. id is the item's position in its database's items list; the database writes
 * it, so the database content need not set it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class InvBaseItem
{
    /// <summary>The equipment position an item of this kind goes to; None: not equippable.</summary>
    public enum Slot
    {
        None,
        Weapon,
        LeftHand
    }

    public int id;
    public string name;
    public string description;
    public Slot slot = Slot.None;
    public UIAtlas iconAtlas;
    public string iconName;
    public int minItemLevel = 1;
    public int maxItemLevel = 1;

    /// <summary>The prefab InvEquipment attaches at the InvAttachmentPoint of slot while equipped.</summary>
    public GameObject attachment;

    /// <summary>The stats an item of this kind gives while equipped.</summary>
    public List<InvStat> stats = new List<InvStat>();

    /// <summary>The item can be picked up, dropped and used up (placed, eaten).</summary>
    public bool collectable;

    /// <summary>The item spawns a creature: its data byte indexes the creature list.</summary>
    public bool spawner;

    /// <summary>The prefab dropped into the world for this item, or null to drop it as a block.</summary>
    public GameObject loot;

    /// <summary>Health and mana restored when the item is eaten or drunk.</summary>
    public float hp;
    public float mp;
}
