/*
 * Owns the scene's voxel world. At start it picks a seed and a persistence, builds a
 * PriorityWorld, and subscribes to the world's chunk loaded and dropped events. Those events may
 * arrive off the main thread, so each handler does only the immediate work and hands GameObject
 * changes to FGWorker. Chunk GameObjects are tracked in chunkMap by chunk origin and recycled
 * through the chunksGO stack. A coroutine and a trigger exit keep the world centred on the player.
 */
using UnityEngine;
using Blocksters.Terrain;
using Blocksters.Terrain.chunk;
using Blocksters.Terrain.generator;
using Blocksters.Terrain.renderer;
using Blocksters.MathLib;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(FGWorker))]
public class TerrainLoader : MonoBehaviour {
	public string Seed;
	public ChunkLoader chunkPrefab;
	public Transform player;

	public IWorld world;
	public IChunkGenerator generator;

	[HideInInspector]
	private FGWorker fgworker;
    public IWorldPersistence persistence;
    public static IWorldPersistence GlobalPersistence = null;
	
	public delegate void ChunkLoaded(int cx, int cy, int cz);
	public event ChunkLoaded chunkLoaded;

	private bool _Exploring;

	public int horDistance = 60;
	public int verDistance = 60;
	
	private Stack<ChunkLoader> chunksGO = new Stack<ChunkLoader>();
	private Dictionary<Vector3i, ChunkLoader> chunkMap = new Dictionary<Vector3i, ChunkLoader>(new Vector3iEqualityComparer());
	private IChunkRenderer ChunkRenderer = new ChunkRendererRLE3();

	/// <summary>
	/// Setting the field alone has no effect until SetVisibleRadius passes it to the world.
	/// </summary>
	public void ApplyHorDistance(int horDist)
	{
		this.horDistance = horDist;
		this.SetVisibleRadius();
	}

	public void ApplyVerDistance(int verDist)
	{
		this.verDistance = verDist;
		this.SetVisibleRadius();
	}

	// When radii are changed, call this function to make it effective
	public void SetVisibleRadius()
	{
		if (world != null) {
			// The second vector is the first plus 16 on each axis, so 60 becomes 76; Start builds
			// the same pair.
			world.SetVisibleRadii(
				new Vector3i(horDistance, verDistance, horDistance),
				new Vector3i(horDistance+16, verDistance+16, horDistance+16));
		}
	}
	
	public void OnChunkDropped(Chunk chunk) {
		Vector3i key = chunk.Origin;
		// This runs on the main thread through FGWorker. The chunk's GameObject, if it has one, is
		// deactivated, cleared, returned to the pool and unmapped.
		fgworker.submit(() => {
			ChunkLoader chunkGO;
			chunkMap.TryGetValue(key, out chunkGO);
			if (chunkGO != null) {
				GameObject go = chunkGO.gameObject;
				go.active = false;
				go.name = "Chunk";
				chunkGO.Clear();
				chunksGO.Push(chunkGO);
				chunkMap.Remove(key);
			}
			// Send message to mob manager so that monsters could be removed if too far
			GameObject mobmanager = GameObject.FindGameObjectWithTag("MOBManager");
			// The mob manager is notified even when the chunk had no GameObject.
			if (mobmanager != null)
				mobmanager.BroadcastMessage("OnChunkDropped", chunk, SendMessageOptions.DontRequireReceiver);
		});
	}

	public void OnChunkLoaded(Chunk chunk) {
		Vector3i key = chunk.Origin;
		string chunkName = "Chunk " + key;
		// This call needs to happen immediately in the load thread, otherwise
		// the meshes get messed up. Need to double check the rendering code for
		// something more thread safe.
		MeshParams chunkMesh = ChunkRenderer.Render(chunk);
		// The rendered mesh and the key are captured here; only the GameObject work is deferred.
		fgworker.submit(() => {
			ChunkLoader chunkGO;

			chunkMap.TryGetValue(key, out chunkGO);

			// A null mesh marks a chunk with nothing to draw, so any GameObject it had goes back
			// to the pool.
			if (chunkMesh == null && chunkGO != null) {
				// empty chunk with a gameobject, reuse it if we can:
				GameObject go = chunkGO.gameObject;
				go.active = false;
				go.name = "Chunk";
				chunkGO.Clear();
				chunksGO.Push(chunkGO);
				chunkMap.Remove(key);
			} else {
				// An already mapped GameObject is reloaded in place. Otherwise one is popped from
				// the pool, or a new one is instantiated under this transform.
				if (chunkGO != null) {
				} else if (chunksGO.Count > 0) {
					chunkGO = chunksGO.Pop();
					chunkGO.gameObject.name = chunkName;
				} else {
					chunkGO = (ChunkLoader)Instantiate(chunkPrefab);
					chunkGO.gameObject.name = chunkName;
					chunkGO.transform.parent = transform;
				}

				chunkGO.gameObject.active = true;
				chunkGO.Load(key.X, key.Y, key.Z, chunk, chunkMesh);
				// The indexer assignment overwrites the existing entry rather than throwing on a
				// duplicate key.
				chunkMap[key] = chunkGO;
			}
			// chunkLoaded is raised for empty chunks as well as drawn ones.
			if (chunkLoaded != null) {
				chunkLoaded(key.X, key.Y, key.Z);
			}
		});
	}
	
	private IEnumerator FollowPlayer() {
		Vector3i lastPosition = new Vector3i(0, 0, 0);
		bool firstTime = true;
		while(true) {
			int posx = Mathf.RoundToInt(player.position.x);
			int posy = Mathf.RoundToInt(player.position.y);
			int posz = Mathf.RoundToInt(player.position.z);
			Vector3i newPosition = new Vector3i(posx, posy, posz);
			// The world re-centres on the first pass or after a move of more than 8 units, checked
			// every 2 s. For example, a move from (0,0,0) to (5,0,7) gives 25 + 49 = 74, which is
			// over 64.
			if ((lastPosition - newPosition).LengthSquared() > 64 || firstTime) {
				world.FollowPlayer(newPosition);
				lastPosition = newPosition;
			}
			firstTime = false;
			yield return new WaitForSeconds(2);
		}
	}

	/// <summary>
	/// When the player leaves this trigger, the world re-centres at once instead of waiting for the
	/// coroutine.
	/// </summary>
	void OnTriggerExit(Collider other) {
		if (player.gameObject == other.gameObject) {
			int posx = Mathf.RoundToInt(player.position.x);
			int posy = Mathf.RoundToInt(player.position.y);
			int posz = Mathf.RoundToInt(player.position.z);
			world.FollowPlayer(new Vector3i(posx, posy, posz));
		}
	}
	
	/// <summary>
	/// Returns true if a solid voxel whose centre lies no farther from start than end does sits
	/// along the ray. For example, start (0,0,0) and end (3,0,0) give a squared limit of 9.
	/// </summary>
	public bool RayCastForSolid(Vector3 start, Vector3 end) {
		Vector3 dir = end - start;
		float distsqr = dir.sqrMagnitude;
		foreach(RayTracer.Hit hit in RayTracer.trace(start, dir)) {
			double dx = hit.x + 0.5 - start.x;
			double dy = hit.y + 0.5 - start.y;
			double dz = hit.z + 0.5 - start.z;

			double hitDistSqr = dx * dx + dy * dy + dz * dz;

			if (hitDistSqr > distsqr) {
				return false;
			}

			if (world[hit.x, hit.y, hit.z].IsSolid) {
				return true;
			}
		}
		return false;
	}

	public bool Exploring {
		get { return _Exploring; }
	}
	
	// Use this for initialization
	void Start () {
		fgworker = GetComponent<FGWorker>();
		// Seed precedence is the Seed field first, then GlobalPersistence.seed, then "Menu".
		string seedString = "Menu";
		if (Seed != null && Seed != string.Empty) {
			seedString = Seed;
		} else {
			if (GlobalPersistence != null) {
				seedString = GlobalPersistence.seed;
			}
		}
		Debug.Log("Seed is " + seedString);
		generator = new ChunkGenerator(seedString);
		// An explicit Seed always gets fresh in-memory persistence, even when GlobalPersistence is
		// set.
		if (Seed != null && Seed != string.Empty) {
			persistence = new MemoryWorldPersistence(Seed);
		} else if (GlobalPersistence != null) {
			persistence = GlobalPersistence;
		} else {
			persistence = new MemoryWorldPersistence(seedString);
		}
		_Exploring = false;

		// Only the exact stored string "Exploring" turns exploring on; any exception while loading
		// also leaves it off.
		try {
			string mode = persistence.LoadString("mode");
			_Exploring = mode == "Exploring" ? true : false;
		} catch (System.Exception) {
			_Exploring = false;
		}
		
		world = new PriorityWorld(
			generator,
			new Vector3i(horDistance, verDistance, horDistance),
			new Vector3i(horDistance+16, verDistance+16, horDistance+16),
			persistence);

		// The handlers are attached after construction and feed OnChunkLoaded and OnChunkDropped
		// above.
		world.ChunkLoadedEvent += OnChunkLoaded;
		world.ChunkDroppedEvent += OnChunkDropped;
		StartCoroutine(FollowPlayer());
	}

	public void Save() {
		world.Save();
	}

	public IWorld getWorld() {
		return world;
	}

	/// <summary>
	/// The world is stopped both when the component is disabled and when it is destroyed.
	/// </summary>
	void OnDestroy() {
		world.Stop();
	}

	void OnDisable() {
		world.Stop();
	}
}
