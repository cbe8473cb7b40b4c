/*
 * A named loot item. In Start it finds the inventory, settings, stats, sound source and player by
 * tag, and starts a timer that destroys it after timeBeforeDestroy seconds. GetCollected, which
 * LootCollect sends when the player touches it, offers count items of lootName with data 0 to the
 * inventory. If they are accepted, Update disables the ItemMotor and moves the item toward the
 * player until it is in range, then plays the loot sound if enabled and destroys the item.
 */
using UnityEngine;
using System.Collections;

public class Loot : MonoBehaviour {
    public string lootName;

    private Transform player;
    private GameObject lootSoundSource;
    public float minDistance;
    public float speed;
    public BoxCollider collider;
    private GameSettings settings;
    private StatsCollector stats;
    public UILabel countLabel;
    private InventoryCollector inventory;
    public float timeBeforeDestroy = 60f;

    private bool flyToPlayer;
    public int count = 1;

    // Use this for initialization
    void Start () {
        GameObject inventoryGO = GameObject.FindGameObjectWithTag("Inventory");
        Debug.Log("Inventory object I got is  " + inventoryGO);
        inventory = inventoryGO.GetComponent<InventoryCollector>();
        StartCoroutine(Kill());
        
        stats = GameObject.FindWithTag("Settings").GetComponent<StatsCollector>();
        // collider is a public field and must be assigned in the inspector. The pickup cube takes
        // its size from the shared StatsCollector.
        collider.size = new Vector3(stats.colliderSize, stats.colliderSize, stats.colliderSize);
        settings = GameObject.FindWithTag("Settings").GetComponent<GameSettings>();
        lootSoundSource = GameObject.FindWithTag("LootSounds");
        player = GameObject.FindWithTag("Player").GetComponent<Transform>();
    }

    /// <summary>
    /// SetCount is private, so it can be set from outside only through Unity messages. A count of 1
    /// or less hides the label.
    /// </summary>
    void SetCount(int count)
    {
        this.count = count;
        if (count <= 1)
        {
            countLabel.text = string.Empty;
        }
        else
        {
            countLabel.text = count.ToString();
        }
    }

    /// <summary>
    /// The timer runs whether or not the loot has been picked up, so uncollected loot is gone after
    /// 60 seconds by default.
    /// </summary>
    private IEnumerator Kill() {
        yield return new WaitForSeconds(timeBeforeDestroy);
        Destroy(gameObject);
    }

    public void GetCollected() {
        // The flyToPlayer check comes first, so repeated GetCollected messages never add the items
        // twice. The data byte is always 0 for this kind of loot.
        if (!flyToPlayer && inventory.Collect(lootName, 0, count)) {
            flyToPlayer = true;
        }
       
    }

    void Update() {
        if (flyToPlayer) {
            ItemMotor motor = gameObject.GetComponent<ItemMotor>();
            motor.enabled = false;

            Transform lootItem = transform;
            Vector3 distanceVector = player.position - lootItem.position;
            // minDistance is compared with the squared distance, so a value of 1 means within 1
            // unit and a value of 4 means within 2 units.
            if (distanceVector.sqrMagnitude < minDistance) {
                if(settings.enableSound){
                    lootSoundSource.audio.Play();
                }
                Destroy(gameObject);
            } else {
                // Moves speed units per second toward the player's current position.
                lootItem.position = lootItem.position + distanceVector.normalized * speed * Time.deltaTime;
            }
        }
    }
}
