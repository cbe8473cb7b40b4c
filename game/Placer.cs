/*
 * Places the equipped inventory block against the face of the block the player taps or clicks.
 * ClickBlockPC or SelectBlockMobile sets the shared forMe flag on a press. ClickedBlock then casts
 * a ray from the camera through the touch point, but only for a short tap that was flagged this
 * way. HitBlocks walks that ray, moves this object's selector renderer onto the cell in front of
 * the first diggable block within reach, and stores that cell in selected. PlaceBlock then turns
 * away cells the player's capsule is stuck in, consumes one item and writes the block into the
 * world.
 */
using UnityEngine;
using System;
using Blocksters.MathLib;
using Blocksters.Terrain;
using Blocksters.Terrain.chunk;
using i18n;


public class Placer : MonoBehaviour 
{
	public InventoryCollector collector;
	public InvEquipment equipment;
	public TerrainLoader terrain;
	public Transform playerCamera;
	public GameObject handTool;
	public Material selectorMaterial;
	GameSettings settings;
	public GameObject questEventsController;
	public MouseLook mouse;
	/// <summary>
	/// Set by a press and cleared in OnEnable and after every ClickedBlock, so a release only
	/// places when a press reached this script first.
	/// </summary>
	bool forMe;
	public Camera camera;
	public int reach = 10;
	public float placerate = 0.5f;
	public float touchClickThreshold = 40f;

	protected Vector3i selected {get;set;} 
	protected int selectedFace {get; set;}

	void OnEnable()
	{
		string blockName = equipment.GetItem(InvBaseItem.Slot.Weapon).baseItem.name;
		settings = GameObject.Find("InventoryScript").GetComponent<GameSettings>();
		Debug.Log("Placer was enabled for block *"+blockName+"*");
		if(handTool!=null) { 
			handTool.SetActiveRecursively(true);
			handTool.BroadcastMessage("SelectBlock", BlockTypes.GetByName(blockName), SendMessageOptions.DontRequireReceiver);
		}
		selectorMaterial.SetColor("_BreakLevel", new Color(0,0,0,0));
		forMe = false;
	}
	
	void OnDisable()
	{
		if(handTool!=null) { 
			handTool.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Any exception while reading or consuming the equipped item yields a BlockTypes.None block
	/// instead of propagating.
	/// </summary>
	protected Block TakeEquippedBlock () 
	{
		try {
			InvGameItem selectedItem = collector.equiped();
			string itemName = selectedItem.baseItem.name;
			byte itemData = selectedItem.data;
			collector.Consume();
			Debug.Log("block equipped is "+itemName);
			return new Block(BlockTypes.GetByName(itemName), itemData);
		} catch(Exception) {
			return new Block(BlockTypes.None);
		}
    }
    
    /// <summary>
    /// Virtual so a subclass can change what is written. This version writes the block, moves the
    /// respawn point through OnBedPlaced for beds and reports the placement to the quest
    /// controller.
    /// </summary>
    protected virtual void PlaceBlock(IWorld world, Vector3i placePos, GameObject player) {
        Block block = TakeEquippedBlock();
        world[placePos.X, placePos.Y, placePos.Z] = block;
        if(block.type == BlockTypes.Bed) {
			player.SendMessage("OnBedPlaced", new Vector3(placePos.X, placePos.Y, placePos.Z));
		}
		questEventsController.SendMessage("Placed", block, SendMessageOptions.DontRequireReceiver);
    }

	protected void PlaceBlock() 
	{	 
		Vector3i placePos = selected;
		IWorld world = terrain.world;
		GameObject player = GameObject.FindWithTag("Player");
		CharacterController controller = (CharacterController)(player.collider);
		Vector3 feetPosition = player.transform.position;
		Vector3d pos = new Vector3d(feetPosition.x, feetPosition.y, feetPosition.z);
		Capsule playerCapsule = new Capsule(pos, controller.height, controller.radius);
		Vector3d push;
		float depth;
		// Placement is refused only when the capsule overlaps the target cell with push.Y above
		// 0.1 and the block at the rounded-up feet height plus one is solid. For example, feet at
		// y 5.2 check the block at y 7.
		if(playerCapsule.CollidesVoxel(placePos, out push, out depth) && push.Y > 0.1 && 
			world[Mathf.FloorToInt(feetPosition.x), Mathf.CeilToInt(feetPosition.y+1), Mathf.FloorToInt(feetPosition.z)].IsSolid)
		{
			return;
		}

		// Experience, animation and sound happen before the item is taken, so they still fire if
		// TakeEquippedBlock falls back to None.
		player.SendMessage("AddjustCurrentExperience", 1);
		GameObject placer = GameObject.FindWithTag("Placer");
		if(placer != null) placer.SendMessage("PlaceAnim", SendMessageOptions.DontRequireReceiver);

		if(settings.enableSound) audio.Play();

		PlaceBlock (world, placePos, player);
	}
	
	protected void HitBlocks(Vector3 pos, Vector3 dir) 
	{
		IWorld world = terrain.world;
		// Cells arrive in order along the ray, so the first diggable one within reach wins.
		foreach(RayTracer.Hit hit in RayTracer.trace(pos, dir)) {
			double xd = hit.x+0.5-pos.x;
			double yd = hit.y+0.5-pos.y;
			double zd = hit.z+0.5-pos.z;
			double d = xd*xd + yd*yd + zd*zd;
			// Distance is measured to the cell center and compared squared. With reach 10, any
			// squared distance above 100 hides the selector and stops.
			if(d> reach*reach) {
				renderer.enabled = false;
				return;			              
			}
			if(world[hit.x, hit.y, hit.z].type.diggable) 
			{
				// The selection is the neighbour across the hit face, the cell a new block would
				// occupy.
				Vector3i face = BlockFace.normal[hit.face];
				Vector3i realselected = new Vector3i(hit.x+face.X, hit.y+face.Y, hit.z+face.Z);
				// An unchanged, already visible selection returns early, leaving selectedFace and
				// the transform as they are.
				if(selected.X == realselected.X && selected.Y == realselected.Y 
					&& selected.Z == realselected.Z && renderer.enabled) {
					return;
				}
				selected = realselected;
				selectedFace = hit.prevFace;
				renderer.enabled = true;
				transform.position = new Vector3(selected.X+0.5f, selected.Y+0.5f, selected.Z+0.5f);
				return;
			}
		}
	}

	private void SelectBlockMobile(bool pressed)
	{
		forMe = forMe || pressed;
	}

	void ClickBlockPC(bool pressed) 
	{
		SelectBlockMobile(pressed);
	}

	void ClickedBlock()
	{		  
		UICamera.MouseOrTouch touch = UICamera.currentTouch;
		Debug.Log(String.Format("Clicked to place, for me? {0}", forMe));
   		// Presses held longer than 0.2 seconds, or not flagged by a press here, are ignored.
   		if(Time.time - touch.startTime > 0.2 || !forMe) {
			forMe = false;
			return;
		}

		Vector3 from = camera.transform.position;		
		// Point on the near plane under the touch. Subtracting the camera position gives the ray
		// direction.
		Vector3 to = camera.ScreenToWorldPoint(new Vector3(touch.pos.x, touch.pos.y, camera.nearClipPlane));				
		var dir = to - from;
		HitBlocks(from, dir);	
		// renderer.enabled serves as the has-target flag left by HitBlocks.
		if(renderer.enabled) 
		{
			PlaceBlock();	
		}
		forMe = false;		
	}

}
