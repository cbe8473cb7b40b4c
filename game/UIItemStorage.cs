/*
 * Holds a fixed number of item slots in a list padded with nulls, builds a grid of slot widgets
 * from a template, and saves the contents to PlayerPrefs. Start loads saved data first and clears
 * all slots when nothing valid was stored. It then announces a change and creates one
 * UIStorageSlot per index. Replace is the single write path: it raises OnStorageChange and moves
 * the count-change subscription, so later count edits raise it too. Saving runs on disable and
 * destroy, but only after a load, and exploring mode keeps a separate set of keys.
 */
using UnityEngine;
using Blocksters.Terrain;
using System.Collections.Generic;

/// <summary>
/// ItemStorage is a component that holds a limited number of inventory items
/// and saves them between sessions.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Item Storage")]
public class UIItemStorage : MonoBehaviour
{
	// Template used to create slots
	public GameObject       template;
	public UIWidget         background;
    public InvEquipment     equipment;

	// Delegate function: void OnStorageChange (InvGameItem item)
	public delegate void OnStorageChangeDelegate (InvGameItem item);

    /// <summary>
    /// Number of slots; the grid below stops after this many even when rows times columns is
    /// larger.
    /// </summary>
    public int              maxItemCount = 8;
    public int              maxRows = 4;
    public int              maxColumns = 4;
    public int              spacing = 128;
    public int              padding = 10;

    /// <summary>
    /// Set by LoadInventory. Save does nothing before then, so a disable before Start can't
    /// overwrite stored contents with empty slots.
    /// </summary>
    private bool            loaded;

    private List<InvGameItem> mItems = new List<InvGameItem>();

    public event OnStorageChangeDelegate OnStorageChange;

    bool exploringMode 
    {
        get { 
            // True when the object tagged Terrain reports exploring. It picks the save key prefix,
            // so it must read the same when saving and loading for the data to match.
            GameObject terrain = GameObject.FindGameObjectWithTag("Terrain");
            if (terrain != null){
                return terrain.GetComponent<TerrainLoader>().Exploring;
            }
            return false;
        }
    }


	/// <summary>
	/// List of all items in the inventory.
	/// </summary>

	public List<InvGameItem> items
	{
		get
		{
            // Pads with nulls so every index below maxItemCount exists; reading this property is
            // what grows the list.
            while (mItems.Count < maxItemCount )
            {
                mItems.Add (null);
            }

			return mItems;
		}
	}

	/// <summary>
	/// Returns item at the specified slot. Returns null if the slot is empty.
	/// </summary>

	public InvGameItem GetItem (int slot)
	{
        // Reading items pads the list first, so mItems can be indexed for slots below
        // maxItemCount; higher slots read as empty.
        return slot < items.Count ? mItems[slot] : null;
	}

	/// <summary>
	/// Replace the item in the specified slot with a new one.
	/// </summary>

	public InvGameItem Replace (int slot, InvGameItem item)
	{
		// Automatically replace items with a count of zero with null
		if (item != null && item.count == 0) item = null;

        // A slot at or beyond maxItemCount stores nothing and hands item straight back, which slot
        // widgets treat as a refused drop.
        if ( slot < maxItemCount ) { 
            InvGameItem prev = items[slot];
            mItems[slot] = item;
            // Listeners get the new item, or null when the slot was cleared.
            if (OnStorageChange != null) OnStorageChange(item);

            // Remove events from old item
            if ( prev != null ){
                prev.OnCountChange -= OnItemCountChanged;
            }
                
            if (item != null ){
                item.OnCountChange += OnItemCountChanged; 
            } 

            return prev;
        } else {
            return item;
        }
	}

    private void OnItemCountChanged(InvGameItem item){
        if (OnStorageChange != null) OnStorageChange(item);
    }
	/// <summary>
	/// Helper function that empties every slot of the inventory.
	/// </summary>

	void InitInventory()
	{
        List<InvGameItem> items = this.items;
		for (int i = 0; i < items.Count; ++i) items[i] = null;
    }

    void OnDisable(){
        Save ();
    }

    void OnDestroy()
    {
        Save();
    }

    void Save(){
        if (!loaded){ return; } 

        // Start by saving the names of all the items in the storage
        List<InvGameItem> items = this.items;

        string prefix = gameObject.name;

        if (exploringMode) {
            prefix += "_explore"; 
        }

        // Marks that this prefix has saved storage.
        PlayerPrefs.SetInt (prefix + "_storage", 1 );

		// Four keys per index: name, count, data and an equipped flag, e.g. "Bag_count_0" for slot
		// 0 of an object named Bag. Empty slots save count 0, which LoadInventory skips.
		for (int i = 0; i < items.Count; ++i) {
			InvGameItem item = items[i];

            PlayerPrefs.SetString(prefix + "_name_" + i, 
                (item == null) ? string.Empty : item.baseItem.name);
            PlayerPrefs.SetInt(prefix + "_count_" + i, 
                (item == null) ? 0 : item.count );
            PlayerPrefs.SetInt(prefix + "_data_" + i, 
                (item == null) ? 0 : item.data );

            bool equipped = item != null && equipment != null && equipment.HasEquipped(item);
            int i_equipped = equipped ? 1 : 0;
            if (equipped){
                Debug.Log ("saving this as true, " + prefix + "_eq_" + i + " with a " + i_equipped );
            }
            PlayerPrefs.SetInt(prefix + "_eq_" + i,
                i_equipped);
		}

        PlayerPrefs.Save();
    }

    bool LoadInventory()
    {
        List<InvGameItem> items = this.items;

        string prefix = gameObject.name;

        if ( exploringMode ) {
            prefix += "_explore";
        }

        Debug.Log ("Loading storage " + prefix );

        bool hadItems = false;
        // Load each item
		for (int i = 0; i < items.Count; ++i) {

            string itemName = PlayerPrefs.GetString(prefix+"_name_" + i);

            // Count defaults to 1 when no value was stored; data and the equipped flag default to
            // 0.
            int count = PlayerPrefs.GetInt(prefix + "_count_" + i, 1);
            int dataField = PlayerPrefs.GetInt(prefix + "_data_" + i, 0);
            int equipped = PlayerPrefs.GetInt(prefix + "_eq_" + i, 0);

            // Only accept valid items
            if (itemName != null && InvDatabase.FindByName(itemName) != null && count > 0 )
            {
                InvBaseItem baseItem = InvDatabase.FindByName(itemName);
                items[i] = new InvGameItem(InvDatabase.FindItemID(baseItem));
                items[i].count = count;
                items[i].data = (byte) dataField;

                hadItems = hadItems || count > 0;

                // Items saved as equipped are equipped again on load, so equipment must be
                // assigned whenever a flag is set.
                if (equipped > 0)
                {
                    Debug.Log("Equiping ");
                    equipment.Equip(items[i]);
                }

            } else {
                // Unknown names and non-positive counts, including slots saved empty, load as
                // empty slots.
                items[i] = null;
            }

		}

        // Allows Save from now on.
        loaded = true;

        return hadItems;
    }

	/// <summary>
	/// Create all items when the scene loads.
	/// </summary>

	void Start ()
	{
        // Loaded from the saved player preferences
        if ( !LoadInventory() ) {
		    InitInventory();
        }

		// Null tells listeners to refresh the whole storage after loading.
		if (OnStorageChange != null) OnStorageChange(null);

        // Create all the storage slots
        if ( template != null )
        {
                
            int itemCount = 0;
            Bounds storageBounds = new Bounds();
            // Automatically generate columns + rows
            for ( int rowNum=0; rowNum<maxRows; rowNum++ ) {
                for ( int colNum=0; colNum<maxColumns; colNum++ ){

                    GameObject child = NGUITools.AddChild(gameObject, template);

                    Transform t = child.transform;
                    // Slot centres sit half a cell in from the padded corner, running right and
                    // down. With padding 10 and spacing 128, slot (0,0) is at (74, -74) and the
                    // next column at (202, -74).
                    t.localPosition = new Vector3(padding + (colNum + 0.5f) * spacing, -padding - (rowNum + 0.5f ) * spacing, 0f);
                    UIStorageSlot slot = child.GetComponent<UIStorageSlot>();

                    if (slot != null) {
                        slot.Init(this, itemCount);
                    }
                    // Bounds start as a zero box at the origin and grow to each cell's far corner
                    // plus a second padding. For 8 slots in 4 columns the last corner is (532,
                    // -276), giving a background scale of 532 by 276.
                    storageBounds.Encapsulate(new Vector3(padding*2+(colNum+1)*spacing, -padding*2-(rowNum+1)*spacing, 0f ));
                    // Stops at maxItemCount and scales the background before leaving, because the
                    // scaling after the loops would be skipped.
                    if ( (++itemCount) >= maxItemCount )
                    {
                        if (background != null)
                            background.transform.localScale = storageBounds.size;
                        return;
                    }
                }
            }
            if (background != null)
                background.transform.localScale = storageBounds.size;
        }
	}
}
