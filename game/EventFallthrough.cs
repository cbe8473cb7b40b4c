/*
 * Receives UI input that lands on no widget and rebroadcasts it to this object and its children as
 * tool messages. Items dropped onto it from an inventory slot are spawned as loot in front of the
 * player.
 */
using System;
using UnityEngine;
using Blocksters.Terrain;
using Blocksters.Terrain.chunk;
using Blocksters.Terrain.renderer;

public class EventFallthrough : MonoBehaviour
{
    public GameObject lootObj;
    public Transform player;
    
    public EventFallthrough(){
    }
    
    void Start () {
        // Registering as fall-through makes presses, clicks and drags that hit no other widget
        // arrive here.
        UICamera.fallThrough = gameObject;
        if (player == null)
        {
            player = GameObject.FindGameObjectWithTag("Player").transform;
        }
    }
    
    public void OnClick () {
        // BroadcastMessage reaches this object and its children, so each enabled tool script
        // handles the input. Scripts without a matching method are ignored.
        BroadcastMessage("ClickedBlock", SendMessageOptions.DontRequireReceiver);
    }
    
    public void OnDrag () {
        BroadcastMessage("Dragged", SendMessageOptions.DontRequireReceiver);
    }
    
    public void OnPress (bool pressed) {
        // Every press locks the cursor.
        Screen.lockCursor = true;
        try{
            // The message name depends on multi-touch support, but the tools route both names to
            // the same handling.
            if(Input.multiTouchEnabled){
                BroadcastMessage("SelectBlockMobile", pressed, SendMessageOptions.DontRequireReceiver);
            }else{
                BroadcastMessage("ClickBlockPC", pressed, SendMessageOptions.DontRequireReceiver);
            }
        } catch(Exception e){
            // Exceptions thrown by receivers are logged against this object instead of leaving
            // OnPress.
            Debug.LogError(e, gameObject);
        }
    }
    
    // When a user drags a item from the inventory and drops it on the game area, transform the item into loot that
    // the player can use to put on other blocks.
    private void OnDrop(GameObject go) {
        // Only drops coming from an inventory slot with a collectable item are handled, and the
        // slot gives up the item first.
        if(go.tag == "InventorySlot") {
            UIItemSlot usi = go.GetComponent<UIItemSlot>();
            InvGameItem tempItem = UIItemSlot.GetDraggedItem();
            if(tempItem != null && tempItem.baseItem.collectable){
                usi.DropOnDesktop();
                if ( tempItem.baseItem.loot != null) {                
                    // The loot spawns two units in front of the player and receives the whole
                    // stack count.
                    GameObject loot = (GameObject) Instantiate(tempItem.baseItem.loot, player.position + player.forward * 2f, player.rotation);
                    loot.BroadcastMessage("SetCount", tempItem.count);
                }else{
                    // No loot prefad in this item type. Generate a block so the player can put it back.
                    GameObject loot = (GameObject) Instantiate(lootObj, player.position + player.forward * 2f, player.rotation);
                    Block block = new Block(BlockTypes.GetByName(tempItem.baseItem.name), tempItem.data);
                    Debug.Log("block obtained " + block.type.name);
                    loot.BroadcastMessage("SelectBlock", block);
                    BlockLoot blockLoot = loot.GetComponentInChildren<BlockLoot>();
                    Debug.Log("Obtained loot script " + blockLoot + " with count " + tempItem.count);
                    // The block is passed both by broadcast and directly to the BlockLoot child,
                    // and only the direct call carries the count.
                    blockLoot.SelectBlock(block, tempItem .count);
                }
            }
        }
        
    }
}
