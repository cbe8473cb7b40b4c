using System;
using UnityEngine;
using Blocksters.MathLib;
using Blocksters.Terrain;
using Blocksters.Terrain.chunk;

// This script, attached to the tool in charge of manually placing a given block in the world
public class BucketPlacer : MonoBehaviour
{
public int reach = 10; // Reach of the tool, as a number of blocks
public float placerate = 0.5f;
public InventoryCollector collector;
public InvEquipment equipment;
public TerrainLoader terrain;
public Transform playerCamera;
public GameObject handTool;
public Material selectorMaterial;
private GameSettings settings;
public GameObject questEventsController;
public string blocktype;
public string lootname;
public float touchClickThreshold = 40f;
protected Vector3i selected {get; set;} // The block selected in the world
private bool forMe = false;
public Camera camera;

void OnEnable(){
    string item = equipment.GetItem(InvBaseItem.Slot.Weapon).baseItem.name;
    settings = GameObject.Find("InventoryScript").GetComponent<GameSettings>();
    Debug.Log("Bucket placer was enabled for block *" + item + "*");
    handTool.SetActiveRecursively(true);
    selectorMaterial.SetColor("_BreakLevel", new Color(0, 0, 0, 0));
    forMe = false;
}

void OnDisable(){
    if(handTool != null){
        handTool.SetActiveRecursively(false);
    }
}

// Takes the block currently held in the tool
protected Block TakeEquippedBlock() {
    try{
        InvGameItem equiped = collector.equiped();
        string itemName = equiped.baseItem.name;
        byte data = equiped.data;
        collector.Consume();
        Debug.Log("block equipped is " + itemName);
        return new Block(BlockTypes.GetByName(itemName), data);
    }catch (Exception){
        return new Block(BlockTypes.None);
    }
}

// Sends the tool to place a block in the world
protected void PlaceBlock() {
    var sel = selected;
    var world = terrain.world;
    
    GameObject player = GameObject.FindWithTag("Player");
    CharacterController controller = player.collider as CharacterController;
    Vector3 playerPos = player.transform.position;
    Vector3d position = new Vector3d(playerPos.x, playerPos.y, playerPos.z);
    
    
    // Create a capsule of the character contact limits. This is used for the premilinary checking to see if 
    // can place the block in this place.
    Capsule capsule = new Capsule(position, controller.height, controller.radius);
    Vector3d push;
    float depth;
    // Is we are inside, we should be able to place a block. The second clause in the if is because the player center
    // is higher than the body, and could be inside a voxel even if the body we are blocking is below.
    if (capsule.CollidesVoxel(sel, out push, out depth) && push.Y > 0.1) {
        // If there is a block in our head, we can't blocking
        if(world[Mathf.FloorToInt(playerPos.x), Mathf.CeilToInt(playerPos.y + 1), Mathf.FloorToInt(playerPos.z)].IsSolid) {
            return;
        }
    }
    player.SendMessage("AddjustCurrentExperience", 1);
    if(settings.enableSound){
        audio.Play();
    }
    
    collector.Consume();
    var block = new Block(BlockTypes.GetByName(blocktype));
    world[sel.X, sel.Y, sel.Z] = block;
    collector.Collect(lootname, 0, 1);
    questEventsController.SendMessage("Placed", block, SendMessageOptions.DontRequireReceiver);
}

// For when the tool is inside the world, see where it hits and goes with it
protected void HitBlocks(Vector3 pos, Vector3 dir) {
    // Trace to see if any of the selectable blocks in the world hit it
    var world = terrain.world;
    foreach (var hit in RayTracer.trace(pos, dir)){
        // Means we should be able to select this block
        double dx = hit.x + 0.5 - pos.x;
        double dy = hit.y + 0.5 - pos.y;
        double dz = hit.z + 0.5 - pos.z;
        double dist = dx * dx + dy * dy + dz * dz;
        if (dist > reach * reach) {
            renderer.enabled = false;
            return;
        }
        var block = world[hit.x, hit.y, hit.z];
        if (!block.type.diggable && !block.type.scoopable) {
           continue;
        }

        var normal = BlockFace.normal[hit.face];
        var newLocation = new Vector3i(hit.x + normal.X, hit.y + normal.Y, hit.z + normal.Z);
        if (selected.X == newLocation.X && selected.Y == newLocation.Y && selected.Z == newLocation.Z && renderer.enabled) {
                return;
        }
        selected = newLocation;
        transform.position = new Vector3(
            selected.X + 0.5F, 
            selected.Y + 0.5F,
            selected.Z + 0.5F
        );
        renderer.enabled = true;
        return;
    }
}
    
void SelectBlockMobile(bool pressed){
    forMe = forMe || pressed;
}

void ClickBlockPC(bool pressed){
    this.SelectBlockMobile(pressed);
}

void ClickedBlock()
{
    UICamera.MouseOrTouch touch = UICamera.currentTouch;
    Debug.Log(String.Format("Clicked to place, for me? {0}", forMe));
    if((Time.time - touch.startTime > 0.2 || !forMe))
    {
        return;
    }
    Vector3 position = camera.transform.position;
    Vector3 screenToWorldPointPosition = camera.ScreenToWorldPoint(new Vector3(touch.pos.x, touch.pos.y, camera.nearClipPlane));
    Vector3 heading = screenToWorldPointPosition - position;

    HitBlocks(position, heading);
    if(renderer.enabled)
    {
        PlaceBlock();
    }
    forMe = false;
}
}
