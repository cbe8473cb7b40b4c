/*
 * Runs a crafting grid and the bag beside it. The output slot builds a recipe from the grid's
 * items whenever the grid storage reports a change, and it shows the product of the matching
 * recipe. Clicking the output slot consumes the grid ingredients and collects the product into the
 * bag, but only when the product fits. Crafting slots take one unit from a tapped bag item per tap
 * and stack only identical items. The bag storage maps number keys 5 to 7 onto its first three
 * child slots, while two helper components equip listed or random items with random quality and
 * level.
 */
using System.Collections.Generic;
using UnityEngine;

[UnityEngine.AddComponentMenu("NGUI/Examples/Crafting Output Slot")]
public class CraftingOutputSlot : UIItemSlot {
	//Show debugging messages on the Unity console
	public bool debug;

	/// <summary>
	/// Item that's inside this slot.
	/// </summary>

	public InvGameItem item;
	public UIItemStorage craftSlots;


	public RecipeManager recipeManager;
	public InventoryCollector inventoryCollector;

	/// <summary>
	/// Lays the flat storage list out row by row, so with maxColumns of 3, list index 4 lands at
	/// [1,1]. The list must hold at least maxRows times maxColumns entries. Stacks with a count of
	/// zero or less become null, so spent slots match as empty cells.
	/// </summary>
	private InvGameItem[,] GetItemArray()
	{
		InvGameItem[,] result = new InvGameItem[craftSlots.maxRows,craftSlots.maxColumns];
		//Convert the items into a multi-dimension array
		List<InvGameItem> items = craftSlots.items;

		int itemIndex = 0;
		for (int rowIndex = 0; rowIndex < craftSlots.maxRows; rowIndex++) {
			for (int columnIndex = 0; columnIndex < craftSlots.maxColumns; columnIndex++) {
				//We always use the craftSlot, because we don't care about the item in the output slot.
				result [rowIndex,columnIndex] = items[itemIndex++];
                if (result[rowIndex, columnIndex] != null && result[rowIndex, columnIndex].count <= 0) {
                    result[rowIndex, columnIndex] = null;
                }
			}
		}
		return result;
	}


	/// <summary>
	/// Called when the item is picked up or dropped.
	/// </summary>
	
	public override void OnClick ()
    {
		// The grid is read again on each click, so the recipe consumed is the one matching the
		// grid now, not the one last drawn.
		InvGameItem[,] itemArray = GetItemArray ();
		Recipe recipe = new Recipe (itemArray);
		if (debug)
			Debug.Log ("The input recipe is " + recipe.ToString());
        Recipe refRecipe = recipeManager.search(recipe);
        if (refRecipe == null) {
			return;
		}
		InvGameItem refResult = refRecipe.result;
		// The product is collected only if it stacks onto an existing bag entry or an empty bag
		// slot remains. Otherwise Consume is not called and the grid is left as it was.
		if (this.inventoryCollector.CanGroup (refResult.name, refResult.data, refResult.count)) {
            refRecipe.Consume (recipe);
            this.inventoryCollector.Collect (refResult.name, refResult.data, refResult.count);
		}else if(this.inventoryCollector.EmptyCount() > 0){
            refRecipe.Consume(recipe);
            this.inventoryCollector.Collect (refResult.name, refResult.data, refResult.count);
		}
	}

	//Searching for the recipe whose pattern match input pattern
	private Recipe getRecipe()
    {
		InvGameItem[,] itemArray = GetItemArray ();
		Recipe recipeIput = new Recipe (itemArray);
		if (debug) {
			Debug.Log (recipeIput.ToString());
		}
		return recipeManager.search (recipeIput);
	}
   
    //Drag items in the output slot is not allowed.
    public override void OnDrag(Vector2 delta) { }

    /// <summary>
    /// Recomputed on every read rather than cached, so the shown product follows the current grid,
    /// and a grid with no match shows an empty slot.
    /// </summary>
    protected override InvGameItem observedItem { get {
            Recipe recipe = getRecipe();
			if (debug)
				Debug.Log("Matched recipe " + (recipe == null ? "null" : recipe.name));
            return recipe == null ? null : recipe.result;
		} }

	/// <summary>
	/// Returns the offered item unchanged and stores nothing, so items cannot be placed into the
	/// output slot.
	/// </summary>
	public override InvGameItem Replace (InvGameItem item)
    {
        return item;
	}

	public override void OnDrop (GameObject go) {}
	public override void Start()
    {
		base.Start ();
		// This subscription is what makes each grid change refresh the displayed product through
		// OnTableChanged.
		craftSlots.OnStorageChange += OnTableChanged;
		UpdateItem ();
	}

	public void OnTableChanged(InvGameItem item)
    {
		if (debug)
			Debug.Log("Item changed " + (item == null ? string.Empty : item.baseItem.name));
		UpdateItem ();
	}

	/// <summary>
	/// OnEnable runs before Start on first activation and again each time the object is enabled, so
	/// the display is refreshed here as well.
	/// </summary>
	public void OnEnable()
    {
		UpdateItem ();
	}
}

[UnityEngine.AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
    public int[] itemIDs;

    void Start ()
    {
        if (itemIDs != null && itemIDs.Length > 0)
        {
            var equipment = GetComponent<InvEquipment>();
            if (equipment == null) equipment = gameObject.AddComponent<InvEquipment>();

            // Integer Random.Range excludes its upper bound, so qualities 0 to 11 are drawn.
            var qualityCount = 12; // Alnevik: this is hard coded here for now

            for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
            {
                var id = itemIDs[i];
                var itemData = InvDatabase.FindByID(id);

                if (itemData != null)
                {
                    var item = new InvGameItem(id, itemData);
                    item.quality = (InvGameItem.Quality) UnityEngine.Random.Range(0, qualityCount);
                    item.itemLevel = NGUITools.RandomRange(itemData.minItemLevel, itemData.maxItemLevel);
                    equipment.Equip(item);
                }
                else UnityEngine.Debug.LogWarning("Can't resolve the item ID of " + id);
            }
        }

        // Removes only this component once the items are equipped; the InvEquipment found or added
        // above stays on the object.
        Destroy(this);
    }
}

[UnityEngine.AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// Items are drawn only from the first database in InvDatabase.list.
		var validItemList = InvDatabase.list[0].items;
		if (validItemList.Count == 0) return;

		// Pick a random quality
		var randomQualityCount = 12; // Alnevik: let's keep it hard coded for now

		// Pick a random item
		var index = UnityEngine.Random.Range(0, validItemList.Count);
		var itemData = validItemList[index];
		var item = new InvGameItem(index, itemData);
        item.quality = (InvGameItem.Quality)UnityEngine.Random.Range(0, randomQualityCount);
        item.itemLevel = NGUITools.RandomRange(itemData.minItemLevel, itemData.maxItemLevel);
        equipment.Equip(item);
	}
}

[UnityEngine.AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class RightHandPanelSlot : UIEquipmentSlot
{
	override public void Start ()
	{
		base.Start();
		// equipSlot is static, as UICraftingSlot's use of UIItemSlot.equipSlot shows, so whichever
		// slot assigns it last becomes the shared equip target.
		equipSlot = this; // Alnevik: we always can equip the item if it's moved to this slot.
		fallbackEquipSlot = this;
	}
}

public class UIBagSlotStorage : UIItemStorage {
	
	private void ClickItem( int index )
	{
		Debug.Log ("Pressing quick slot " + index);

		// Quick slots are addressed by child order under this transform, so key 5 reaches child 0,
		// key 6 reaches child 1 and key 7 reaches child 2.
		GameObject slot = transform.GetChild( index ).gameObject;
		if ( slot != null )
		{
			slot.SendMessage( "OnClick" ) ;
		}
	}
	void Update() 
	{
		// GetKeyUp is true only in the frame a key is released, so holding a key clicks the slot
		// once; the keypad and top-row digits behave the same.
		if ( Input.GetKeyUp( KeyCode.Keypad5 )
			 || Input.GetKeyUp( KeyCode.Alpha5 ))
		{
			ClickItem( 0 ) ;
		}
		if ( Input.GetKeyUp( KeyCode.Keypad6 )
			 || Input.GetKeyUp( KeyCode.Alpha6 ))
		{
			ClickItem( 1 ) ;
		}
		if ( Input.GetKeyUp( KeyCode.Keypad7 )
			 || Input.GetKeyUp( KeyCode.Alpha7 ))
		{
			ClickItem( 2 );
		}

	}
}

[UnityEngine.AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UICraftingSlot : UIStorageSlot
{
	// Alnevik: I am hardcoding this for now, it would be extracted to GUI later
	public GameObject[] craftOutputSlots;

	// Alnevik: get our custom behaviour something like swap the item from the bag slot to a crafting slot
	protected override void ItemTapped(InvGameItem item) {
		// Each tap moves exactly one unit. An empty crafting slot gets a new stack of one with the
		// same data, and a slot holding the same item and data gains one. A slot holding anything
		// else is left as it is. For example, tapping a bag stack of 3 onto an empty slot leaves 2
		// in the bag and 1 here.
		if (item != null && item.count > 0) {
			InvGameItem replaced = this.observedItem;
			if (replaced == null) {
				InvGameItem newItem = new InvGameItem (item.baseItemID);
				newItem.data = item.data;
				newItem.count = 1;
				Replace (newItem);
				item.count--;
			} else if (replaced.baseItemID == item.baseItemID && item.data == replaced.data) {
				replaced.count++;
				item.count--;
			}
		}
	}
	// Alnevik: get our custom hehaviour something like swap two items between a bag slot and a crafting slot
	protected override void ItemDragged(InvGameItem item) {}

	public override void OnClick()
	{
		// Makes this crafting slot the shared equip target before the base click runs, so the tap
		// handling moves items into it. The previous target is refreshed so that it redraws under
		// the new setting.
		UIItemSlot preSlot = UIItemSlot.equipSlot;
		UIItemSlot.equipSlot = this; // whatever you will perform a click or swap
		UpdateItem (); // temporarily set the slot as the default equipment slot to better the logic for the generic function, such as ItemTapped(InvGameItem item) declared in UIItemSlot class
		if (preSlot != null) preSlot.UpdateItem (); // as the attribute UIItemSlot.fallbackEquipSlot or the default equipment slot is a flyweight, we need to set it back. We must call UpdateItem agagin so that we can update the backup slot.

		base.OnClick();
	}
	public override void Start ()
	{
		base.Start ();
		UpdateItem();
	}
}
