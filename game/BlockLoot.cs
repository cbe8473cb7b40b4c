/*
 * Floating block loot that, when the player's trigger touches it, offers its block and count to
 * the InventoryCollector, and only if they are accepted tells the quest events (Collected) and
 * flies toward the player. Once accepted,
 * Update disables the ItemMotor each frame and moves the object toward the player. When it is
 * close enough it plays the loot sound if sound is enabled and sends DestroyLoot up the hierarchy.
 * Start must have found the Settings and Inventory objects by tag before any trigger arrives.
 * SelectBlock must have set lootBlock, otherwise CollectBlock receives null.
 */
using UnityEngine;
using System;
using Blocksters.Terrain.renderer;
using Blocksters.Terrain.chunk;

public class BlockLoot : MonoBehaviour
{
    public GameObject lootSoundSource;

    public Transform player;
    public float minDistance;
    public float speed;

    private Block lootBlock;
    public GameObject questEventsController;
    public String tagLoot;
    public StatsCollector stats;
    private GameSettings settings;
    public UILabel countLable;
    private int count = 1;

    private InventoryCollector collector;

    private BoxCollider collider;

	// Use this for initialization
	void Start () {
        settings = GameObject.FindGameObjectWithTag("Settings").GetComponent<GameSettings>();
        collector = GameObject.FindGameObjectWithTag("Inventory").GetComponent<InventoryCollector>();
        collider = gameObject.GetComponent<BoxCollider>();
        // The collider becomes a cube with side stats.colliderSize, so the pickup reach is set
        // globally; stats is public and must be assigned in the inspector.
        collider.size = new Vector3(stats.colliderSize, stats.colliderSize, stats.colliderSize);
	}

    public void SelectBlock(Block block) {
        lootBlock = block;
    }

    public void SelectBlock(Block block, int count) {
        Debug.Log("creating loot " + block.type.name + " data" + block.data);
        Debug.Log("this object is " + GetInstanceID());

        lootBlock = block;
        this.count = count;
        // A count of 1 or less shows no number, and anything larger shows the number, for example
        // 5 shows "5".
        if (this.count <= 1) {
            countLable.text = string.Empty;
        }
        if (this.count > 1) {
            countLable.text = string.Empty+this.count;
        }
    }

    private bool flyToPlayer;

    void OnTriggerEnter(Collider hit) {
        // The flyToPlayer guard keeps a second trigger entry from adding the same loot to the
        // inventory twice.
        if (hit.transform.tag == "Player" && !flyToPlayer) {
            // When the inventory has no matching stack and no empty slot, CollectBlock returns
            // false and the loot stays where it is, so it can be tried again on the next entry.
            if (collector.CollectBlock(lootBlock, count)) {
                flyToPlayer = true;
                questEventsController.SendMessage("Collected", lootBlock, SendMessageOptions.DontRequireReceiver);
            }
        }
    }


    // Update is called once per frame
	void Update () {
        if (flyToPlayer) {
            ItemMotor motor = gameObject.GetComponent<ItemMotor>();
            motor.enabled = false;

            Transform lootItem = transform;
            Vector3 distanceVector = player.position - lootItem.position;
            // minDistance is compared with the squared distance, so a minDistance of 4 ends the
            // flight within 2 units.
            if (distanceVector.sqrMagnitude < minDistance) {
                if (settings.enableSound) {
                    lootSoundSource.audio.Play();
                }
                gameObject.SendMessageUpwards("DestroyLoot");
            } else {
                // The item moves speed units per second straight toward the player's current
                // position, following the player as they move.
                lootItem.position = lootItem.position + distanceVector.normalized * speed * Time.deltaTime;
            }
        }

	}
}
