/*
 * Stand-in for NGUI's inventory example: InvDatabase, a list of item kinds (InvBaseItem) on a
 * scene object. Every enabled database is in the static list, in the order they were enabled,
 * and the lookups search them in that order. An item ID is (databaseID << 16) | the item's
 * position in that database's items list, so the first item of database 0 has ID 0; InvBaseItem.id
 * is that position, written by the database when it is enabled and on every lookup.
 */
using System.Collections.Generic;
using UnityEngine;

public class InvDatabase : MonoBehaviour
{
    static readonly List<InvDatabase> databases = new List<InvDatabase>();

    /// <summary>This database's number, the upper 16 bits of its items' IDs.</summary>
    public int databaseID;

    public List<InvBaseItem> items = new List<InvBaseItem>();

    /// <summary>The enabled databases, in the order they were enabled.</summary>
    public static List<InvDatabase> list
    {
        get
        {
            databases.RemoveAll(db => db == null);
            return databases;
        }
    }

    void OnEnable()
    {
        if (!databases.Contains(this))
            databases.Add(this);
        if (items != null)
            for (int i = 0; i < items.Count; i++)
                if (items[i] != null)
                    items[i].id = i;
    }

    void OnDisable()
    {
        databases.Remove(this);
    }

    /// <summary>The item kind with this item ID, or null.</summary>
    public static InvBaseItem FindByID(int id)
    {
        if (id < 0)
            return null;
        int dbID = id >> 16;
        int index = id & 0xFFFF;
        foreach (InvDatabase db in list)
        {
            if (db.databaseID != dbID || db.items == null)
                continue;
            if (index < db.items.Count && db.items[index] != null)
            {
                db.items[index].id = index;
                return db.items[index];
            }
        }
        return null;
    }

    /// <summary>The first item kind with exactly this name, or null for an unknown, null or empty name.</summary>
    public static InvBaseItem FindByName(string name)
    {
        if (string.IsNullOrEmpty(name))
            return null;
        foreach (InvDatabase db in list)
        {
            if (db.items == null)
                continue;
            for (int i = 0; i < db.items.Count; i++)
            {
                InvBaseItem item = db.items[i];
                if (item != null && item.name == name)
                {
                    item.id = i;
                    return item;
                }
            }
        }
        return null;
    }

    /// <summary>The item ID of this item kind (the instance in a database), or -1 if no database holds it.</summary>
    public static int FindItemID(InvBaseItem item)
    {
        if (item == null)
            return -1;
        foreach (InvDatabase db in list)
        {
            if (db.items == null)
                continue;
            int index = db.items.IndexOf(item);
            if (index >= 0)
            {
                item.id = index;
                return (db.databaseID << 16) | index;
            }
        }
        return -1;
    }
}
