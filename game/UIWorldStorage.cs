/*
 * Builds a vertical list of world slots from WorldManager. Refresh destroys the previous slots and
 * sorts the worlds. It then instantiates template for each world, positions it, sends it
 * ShowWorld, and sizes the background to cover all the slots.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Lists the stored worlds, one slot per world.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Item Storage")]
public class UIWorldStorage : MonoBehaviour
{
	public WorldManager worldManager;
    // Will be copied for each world slot
    public GameObject template;
    public float spacing = 1.2f;
    public int padding = 10;
    public UIWidget background;
    /// <summary>
    /// Holds the slots that Refresh created, so ClearList can destroy them.
    /// </summary>
    private List<GameObject> slots = new List<GameObject>();

	// Destroy all children
	public void ClearList ()
	{
        foreach(GameObject slot in slots)
        {
            Destroy(slot);
        }
        slots.Clear();
	}
    public void Start()
    {
        Refresh();
    }
	// Populate the list
	public void Refresh ()
	{
        ClearList();
        List<WorldManager.WorldDescription> worlds = worldManager.List();

        worlds.Sort(delegate(WorldManager.WorldDescription w1, WorldManager.WorldDescription w2)
        {
            // Provisioned worlds come first (true compares above false and the order is reversed),
            // then the most recently accessed.
            int v = w2.provisioned.CompareTo(w1.provisioned);
            if (v == 0)
            {
                v = w2.lastAccessTime.CompareTo(w1.lastAccessTime);
            }
            return v;
        });

        if (template != null)
        {
            Transform myParent = transform;
            Bounds bounds = new Bounds();
            for (int i = 0; i < worlds.Count; ++i)
            {
                GameObject slot = Instantiate(template) as GameObject;
                slots.Add(slot);
                Transform myTrans = slot.transform;
                myTrans.parent = myParent;
                // Spread the slots below the first one
                myTrans.localPosition = new Vector3(padding + 0.5f * spacing, -padding - (i + 0.5f) * spacing, 0.0f);
                myTrans.localRotation = Quaternion.identity;
                myTrans.localScale = Vector3.one;
                slot.SendMessage("ShowWorld", worlds[i]); 
                // The bounds start at the origin with zero size, so after three worlds the size is
                // (21.2, 23.6, 0); with no worlds it stays zero.
                bounds.Encapsulate(new Vector3(padding * 2 + spacing, - padding * 2 - (i + 1) * spacing, 0f));
            }

            // Update menu background's size to encompass everything
            if (background != null)
            {
                background.transform.localScale = bounds.size;
            }
        }
		
	}
}
