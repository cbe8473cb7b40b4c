/*
 * Moves a dropped item with simple physics each frame. Gravity is added to velocity, or
 * waterGravity when the block at the item's position is liquid. The velocity is then clamped to
 * maxVelocity and applied through AABBCharacterController.Move. Velocity is then recomputed from
 * the distance actually travelled, so any motion blocked by terrain is lost. In liquid, speed
 * above maxWaterSpeed is damped. On the ground, horizontal friction applies and slow motion stops.
 * The grounded flag is read by LootHowering, and the loot scripts disable this component once the
 * item flies to the player.
 */
using UnityEngine;
using Blocksters.Terrain.chunk;


[RequireComponent(typeof(AABBCharacterController))]
[AddComponentMenu("Physics/Item Motor")]

public class ItemMotor : MonoBehaviour {

    public TerrainLoader terrainLoader;

    public float gravity = 9.8f;
    public float waterGravity = -0.3f;
    public Vector3 velocity = Vector3.zero;
    public float friction = 0.1f;
    public float maxWaterSpeed = 1f;
    public float waterFriction = 0.3f;
    public bool grounded;
    public float maxVelocity = 10f;

    Transform tr;
    AABBCharacterController controller;

  

   
    // Use this for initialization
    void Start () {
        tr = transform;

        controller = GetComponent<AABBCharacterController>();

        if (terrainLoader == null)
        {
          GameObject terrainLoaderGO = GameObject.FindGameObjectWithTag("Terrain");
          terrainLoader = terrainLoaderGO.GetComponent<TerrainLoader>();
        }
    }
	
	// Update is called once per frame
	void Update () {

        // The block is looked up at the floored position, so (2.7, -0.2, 5.0) checks block (2, -1,
        // 5).
        bool inWater = terrainLoader.world[Mathf.FloorToInt(tr.position.x), Mathf.FloorToInt(tr.position.y), Mathf.FloorToInt(tr.position.z)].IsLiquid;

        // waterGravity defaults to a negative value, so subtracting it below makes a liquid push
        // the item upward at 0.3 units/s².
        float appliedGravity = inWater ? waterGravity : gravity;

        velocity -= Vector3.up * appliedGravity * Time.deltaTime;

        // Keeps the direction but limits the speed, so a speed of 12 is cut to 10 with the default
        // maxVelocity.
        if (velocity.sqrMagnitude > maxVelocity * maxVelocity)
        {
            velocity = velocity.normalized * maxVelocity;
        }

        Vector3 oldPosition = tr.position;
        CollisionFlags collisionFlags = controller.Move(velocity * Time.deltaTime);
        Vector3 newPosition = tr.position;

        // Deriving velocity from the actual displacement means that landing on a block removes the
        // downward speed without further checks.
        velocity = (newPosition - oldPosition) / Time.deltaTime;

        if (inWater)
        {
            grounded = false;
            float sqrMaxWaterSpeed = maxWaterSpeed * maxWaterSpeed;
            // This is a difference of squared speeds. At a speed of 2 with maxWaterSpeed 1 it is
            // 4-1=3, so the damping is velocity×3×0.3, which removes 0.9 of the velocity per
            // second.
            float extraSpeed = velocity.sqrMagnitude - sqrMaxWaterSpeed;
            if (extraSpeed > 0)
            {
                Vector3 deacceleration = -velocity * extraSpeed * waterFriction;
                velocity += deacceleration * Time.deltaTime;
            }
        }
        else
        {
            if ((collisionFlags & CollisionFlags.Below) != 0)
            {
                grounded = true;
                // Friction acts only horizontally and only while the controller reports a
                // collision below.
                Vector3 deacceleration = new Vector3(-velocity.x, 0f, -velocity.z) * friction;
                velocity += deacceleration * Time.deltaTime;
                // Any speed under 1 unit/s, vertical included, is zeroed so the item comes to rest
                // instead of creeping.
                if (velocity.sqrMagnitude < 1f)
                {
                    velocity = Vector3.zero;
                }
            }
            else
            {
                grounded = false;
            }
        }
	}

}
