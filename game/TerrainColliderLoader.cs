/*
 * Keeps a 4 by 6 by 4 window of pooled box colliders on the block grid around the player. Each
 * collider is enabled only where its block is solid and gets that block's physic material. Slots
 * are indexed relative to basex, basey and basez. When the player leaves this trigger,
 * adjustToPlayer moves the base and shift moves surviving colliders to their new indices,
 * returning the rest to freecolliders. loadColliders then fills empty slots from the pool, and a
 * chunk load overlapping the window refreshes every slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Blocksters.Terrain.chunk;

// Script used to optimize collider number (each colliders which are solid produce
// slowdowns due to raycasting and AABB). It loads colliders for area around player
// and disables colliders for distant blocks.
[RequireComponent(typeof(BoxCollider))]
public class TerrainColliderLoader : MonoBehaviour 
{		
	// colliders scheme width (x-axis)
	private const int MAXX = 4;
	// colliders scheme height (y-axis)
	private const int MAXY = 6;
	// colliders scheme depth (z-axis)
	private const int MAXZ = 4;
	public Transform player;	
	public TerrainLoader terrain;
	public PhysicMaterial[] materials;
	/// <summary>
	/// shift swaps this array with newcolliders, so the spare array is reused rather than
	/// reallocated.
	/// </summary>
	[HideInInspector]private GameObject[,,] colliders;
	[HideInInspector]private GameObject[,,] newcolliders;
	[HideInInspector]public BoxCollider loaderCollider;
	private int basex = 0;
	private int basey = 0;
	private int basez = 0;
	private bool loaded;
	/// <summary>
	/// Colliders are created only in Start; afterwards they only move between this pool and the
	/// colliders array.
	/// </summary>
	[HideInInspector]private Queue<GameObject> freecolliders = new Queue<GameObject>(MAXX*MAXY*MAXZ);
	
	void Start () 
	{
		loaderCollider = (BoxCollider)collider;
		Debug.Log("Starting TerrainColliderLoader");
		colliders = new GameObject[MAXX,MAXY,MAXZ];
		newcolliders = new GameObject[MAXX,MAXY,MAXZ];
		terrain.chunkLoaded += OnChunkLoaded;
		for(int x=0; x<MAXX; x++) {
			for(int y=0; y<MAXY; y++) {
				for(int z=0; z<MAXZ; z++) {
				    var newCollider = new GameObject();
					newCollider.AddComponent("BoxCollider");
					newCollider.transform.parent = transform;
					// This position is overwritten when loadColliders takes the collider from the
					// pool.
					newCollider.transform.position = new Vector3(x-MAXX/2, y-MAXY/2, z-MAXZ/2);
					var boxCollider = ((BoxCollider)newCollider.collider);
					boxCollider.enabled = false;
					boxCollider.size = new Vector3(1f, 1, 1);
					// A center of 0.5 makes the box fill the unit cell whose corner is the
					// object's position.
					boxCollider.center = new Vector3(0.5f, 0.5f, 0.5f);
					freecolliders.Enqueue(newCollider);
				}
			} 
		}	
		adjustToPlayer();
	}

	/// <summary>
	/// A collider at old index x moves to x minus sx. For example, moving the base by +1 on x puts
	/// slot 1 at 0 and frees the colliders at x 0. Freed colliders are disabled before pooling.
	/// </summary>
	private void shift(int sx, int sy, int sz)
	{
		for(int x=0; x<MAXX; x++) {
			for(int y=0; y<MAXY; y++) {
				for(int z=0; z<MAXZ; z++) {
					var dx = x-sx;
					var dy = y-sy;
					var dz = z-sz;
					var collider = colliders[x,y,z];
					if(dx >= 0 && dx < MAXX
						&& dy >= 0 && dy < MAXY
						&& dz >= 0 && dz < MAXZ)
					{
						newcolliders[dx,dy,dz] = collider;
					}
					else if(collider!=null) 
					{						
						collider.collider.enabled = false;
						freecolliders.Enqueue(collider);
					}
					// Emptying the old array leaves it ready to act as newcolliders on the next
					// shift.
					colliders[x,y,z] = null;
				}
			}
		}
		var save = colliders;
		colliders = newcolliders;
		newcolliders = save;
	}
	
	private void loadColliders(bool reload)
	{
		var world = terrain.getWorld();
		for(int x=0;x<MAXX;x++)
		{
			for(int y=0;y<MAXY;y++)
			{
				for(int z=0;z<MAXZ;z++)
				{					
					var collider = colliders[x,y,z];
					bool isNew = collider == null;
					if(isNew)
					{					
						// Slots emptied by shift are filled from the pool. A pooled collider must
						// be disabled, which Start and shift both keep.
						collider = freecolliders.Dequeue();
						if(collider.collider.enabled)
							throw new System.Exception("Free collider should not be enabled");
						collider.transform.position = new Vector3(x+basex,y+basey,z+basez);
						colliders[x,y,z] = collider;
					}
					// Without reload, only newly placed slots read the world. A reload refreshes
					// solidity and material for all slots.
					if(reload || isNew) 
					{
						var block = world[x+basex, y+basey, z+basez]; 
						var solid = world[x+basex, y+basey, z+basez].type.solid;
						if(collider.collider.enabled != solid) 
						{
							collider.collider.enabled = solid;
						}
						// physicalMaterial indexes materials, so it must be below
						// materials.Length.
						collider.collider.material = materials[block.type.physicalMaterial];
					}
				}
			}
		}
	}

	private void adjustToPlayer()
	{
		// Rounding and subtracting half the window keeps the player near its center. For example,
		// x 10.6 rounds to 11, giving basex 9 and columns 9 to 12.
		int playerx = Mathf.RoundToInt(player.position.x);
		int playery = Mathf.RoundToInt(player.position.y);
		int playerz = Mathf.RoundToInt(player.position.z);
		var newbasex = playerx-MAXX/2;
		var newbasey = playery-MAXY/2;
		var newbasez = playerz-MAXZ/2;
		if(loaded && newbasex == basex && newbasey == basey && newbasez == basez) return;
		loaded = true;
		shift(newbasex-basex, newbasey-basey, newbasez-basez);
		basex = newbasex;
		basey = newbasey;
		basez = newbasez;
		loadColliders(false);	
		// Moving the trigger box to the player means the next exit calls adjustToPlayer again.
		loaderCollider.center = new Vector3(playerx, playery, playerz);
	}
  
	private void OnChunkLoaded(int cx, int cy, int cz)
	{
		// The chunk is a Chunk.Size cube centered half that past cx, cy and cz. Any overlap with
		// the collider window reloads all slots.
		var window = new Bounds(new Vector3(basex+MAXX/2, basey+MAXY/2, basez+MAXZ/2), 
		                    new Vector3(MAXX, MAXY, MAXZ));
		var chunk = new Bounds(new Vector3(cx+Chunk.Size/2, cy+Chunk.Size/2, cz+Chunk.Size/2), new Vector3(Chunk.Size,Chunk.Size,Chunk.Size));
		if(window.Intersects(chunk))
			loadColliders(true);
	}
	
	void OnTriggerExit(Collider other)
	{
		// Only the player's own exit recenters the window.
		if(player.gameObject == other.gameObject)		  
			adjustToPlayer();
	}
}
