/*
 * Lets a held tool empty scoopable blocks when the player presses and holds on the game area.
 * SelectBlockMobile, ClickBlockPC and Dragged messages record or drop the current touch, and
 * Update runs UpdateSelection every frame. Once the hold lasts activateTime, a ray goes from the
 * player camera through the touch point into HitBlocks, which moves and shows the selector on a
 * scoopable block. BreakBlock then fills the selector's break level until the block becomes empty
 * and is collected. Whether the selector renderer is enabled is the shared "a block is selected"
 * state.
 */
using System;
using UnityEngine;
using Blocksters.MathLib;
using Blocksters.Terrain;
using Blocksters.Terrain.chunk;

// This script, attached to the tool in charge of manually breaking a given block in the world
public class Bucket : MonoBehaviour
{
public int reach = 10; // Reach of the tool, as a number of blocks
/// <summary>
/// Seconds of holding for one full break. With 0.5, a hold of 0.25s gives percentage 0.5, and the
/// block goes once percentage passes 1.
/// </summary>
public float breakrate = 0.5f;
/// <summary>
/// Delay before a press starts casting rays. UnbreakBlock also resets selectorTimer to this value.
/// </summary>
public float activateTime = 0.3f;
public TerrainLoader terrain;
public Transform playerCamera;
public bool canConsume = false;
public Material selectorMaterial;

protected Vector3i selected {get; set;} // The block selected in the world

private double breakstart = 0;
protected bool breaking = false;
private bool broken = false;
public GameObject handTool;
private GameSettings settings;
public GameObject particleEffect;


public InventoryCollector inventoryCollector;

/// <summary>
/// Counts down from activateTime while the press stays on the game area. It is pinned at 0 once
/// reached, which tells Dragged that the hold has begun.
/// </summary>
private float selectorTimer = 0.3f;
public float percentage = 0;
private GameObject lootObj;

public Camera camera;
UICamera.MouseOrTouch touch;
    
    void OnEnable(){
        settings = GameObject.Find("InventoryScript").GetComponent<GameSettings>();
        if(handTool != null){
            handTool.SetActiveRecursively(true);
        }
        UnbreakBlock();
    }

    void OnDisable(){
        if(handTool != null){
            handTool.SetActiveRecursively(false);
        }
    }

    // Sets the break level in the selector material
    protected void SetBreakLevel(float percent) {
        percent = Mathf.Clamp(percent, 0, 1);
        selectorMaterial.SetColor("_BreakLevel", new Color(percent, percent, percent, percent));
    }
    
    // Increases the break level as the tool is being used. When done, breaks the given block
    protected void BreakBlock() {
        float time = Time.time;
        if (!breaking) {
            breakstart = time;
            breaking = true;
        }
        
        percentage = (float) ((time - breakstart) / breakrate);
        
        SetBreakLevel(percentage);
        
        if(percentage < 1f)
        {
            broken=false;
        }
        
        // A percentage of exactly 1 neither clears nor sets broken. Once set, broken stops a
        // second break while the same hold keeps the elapsed time past breakrate.
        if (percentage > 1 && !broken) {
            // Send the tool to destroy the given block
            var world = terrain.world;
            var sel = selected;
            Debug.Log(System.String.Format("Destroy block ({0},{1},{2})", sel.X, sel.Y, sel.Z));
            broken = true;
            GameObject player = GameObject.FindWithTag("Player");
            player.SendMessage("AddjustCurrentExperience", 1);
            if(settings.enableSound){
                audio.Play();
            }
            if(canConsume){
                inventoryCollector.Consume();
            }
            var emptyblock = new Block(BlockTypes.None);
            
            // The old block is read before it is overwritten, so its type and data still feed the
            // particles and the inventory.
            var block = world[sel.X, sel.Y, sel.Z];
            world[sel.X, sel.Y, sel.Z] = emptyblock;
            percentage = 0f;
            if(settings.enableDigParticles){
                GameObject effect = (GameObject)Instantiate(particleEffect, new Vector3(selected.X, selected.Y, selected.Z), transform.rotation);
                effect.BroadcastMessage("SelectBlock", block);
            }
            // Only blocks whose type name matches a collectable inventory item are added, one unit
            // each.
            InvBaseItem item = InvDatabase.FindByName(block.type.name);
            if (item != null && item.collectable) {
                inventoryCollector.Collect(block.type.name, block.data, 1);
            }
        }
    }

    // Resets the tool to a sane state
    protected void UnbreakBlock() {
        SetBreakLevel(0F);
        breaking = false;
        percentage = 0;
        renderer.enabled = false;
        selectorTimer = activateTime;
    }
    
    protected void HitBlocks(Vector3 pos, Vector3 dir) {
        // Trace to see if any of the selectable blocks in the world hit it
        var world = terrain.world;
        foreach (var hit in RayTracer.trace(pos, dir)){
            // Means we should be able to select this block
            double dx = hit.x + 0.5 - pos.x;
            double dy = hit.y + 0.5 - pos.y;
            double dz = hit.z + 0.5 - pos.z;
            double dist = dx * dx + dy * dy + dz * dz;
            // Compares the squared distance from the eye to the block centre with reach squared.
            // With reach 10, a centre offset of 6, 8, 0 gives 100 and still passes.
            if (dist > reach * reach) {
                renderer.enabled = false;
                return;
            }

            Block block = world[hit.x, hit.y, hit.z];
            BlockType type = block.type;
            // A diggable block in the ray's path ends the trace and hides the selector, so the
            // bucket cannot reach past it. Blocks that are neither diggable nor scoopable are
            // skipped.
            if (type.diggable) {
                renderer.enabled = false;
                return;
            }
            if(type.scoopable){
                // Hitting the block already shown returns early, so breakstart and the progress
                // are kept. A different block restarts the break from zero.
                if (selected.X == hit.x && selected.Y == hit.y && selected.Z == hit.z && renderer.enabled) {
                    return;
                }
                breaking = false;
                SetBreakLevel(0F);
                selected = new Vector3i(hit.x, hit.y, hit.z);
                transform.position = new Vector3(hit.x + 0.5F, hit.y + 0.5f, hit.z + 0.5F);
                renderer.enabled = true;
                return;
            }
        }
    }
    
    void SelectBlockMobile(bool pressed){
        // A press is recorded unless a touch that is still pressed is already held. A release
        // resets the tool only if it belongs to the recorded touch or that touch has ended.
        if(pressed && (touch == null || touch.pressed != null)){
            Debug.Log("Recording touch");
            touch = UICamera.currentTouch;
        } else if(!pressed && (touch == UICamera.currentTouch || touch == null || touch.pressed == null)) {
            UnbreakBlock();
            touch = null;
        }
    }
    
    void ClickBlockPC(bool pressed){
        this.SelectBlockMobile(pressed);
    }
    
    void Dragged(){
        // A drag step whose squared delta exceeds 2 cancels the selection, but only while the hold
        // timer is still running.
        if((touch == UICamera.currentTouch) && touch.delta.sqrMagnitude > 2f && selectorTimer !=0f){
            selectorTimer = activateTime;
            UnbreakBlock();
        }
    }
    
    protected void UpdateSelection () {
        // A recorded touch whose pressed object is null has ended, so the selection is dropped.
        if(touch != null && touch.pressed == null) {
            this.UnbreakBlock();
            touch = null;
        }
        if(touch != null && touch.current == UICamera.fallThrough){
            selectorTimer -= Time.deltaTime;
            if(selectorTimer <= 0f) {
                selectorTimer = 0f;
                Vector3 pos = playerCamera.position;
                // The ray starts at playerCamera but aims through the touch point projected onto
                // the near plane of camera.
                Vector3 screenToWorldPointPosition = camera.ScreenToWorldPoint(new Vector3(touch.pos.x, touch.pos.y, camera.nearClipPlane));
                Vector3 dir = screenToWorldPointPosition - pos;
                HitBlocks(pos, dir);
                if(renderer.enabled)
                {
                    BreakBlock();
                }
            }
        }
    }
    
    void Update () {
        UpdateSelection();
    }
}
