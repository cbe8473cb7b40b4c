/*
 * Base behaviour for the in-world block cursor. Each frame, Update ticks the placement cooldown
 * and then calls the subclass's SelectBlock and ClickBlock. To aim, subclasses pass a ray to
 * HitBlocks, which moves this object onto the first solid voxel within reach and shows its
 * renderer. To act, they call BreakBlock, UnbreakBlock, PlaceBlock or DoMagic. The selected voxel,
 * the hit face, the break timing and the placerate cooldown are shared state between these calls.
 */
using UnityEngine;
using Blocksters.Terrain;
using Blocksters.Terrain.chunk;
using Blocksters.MathLib;

public abstract class BlockSelector : MonoBehaviour {
	public InvEquipment equipment;
	public TerrainLoader terrain;
	public Transform playerCamera;
	public int reach = 10;
	public bool magicMode = false;
	public float breakrate = 0.5f;
	public float placerate = 0.5f;
	public float magicCooldown = 2.0f;
	public GameObject[] magicEffects;
	public AudioClip[] sounds;
	public Material selectorMaterial;
	
	protected Vector3i selected { get; set; }
	protected int face { get; set; }
	double breakstart;
	protected bool breaking;
	bool broken;
	double magicstart;

	/// <summary>
	/// The voxel next to the selected one across the hit face, which is where PlaceBlock puts a
	/// block; BlockFace.normal is indexed by face.
	/// </summary>
	protected Vector3i selectedTop {
		get {
			return selected + BlockFace.normal[face];
		}
	}
	
	/// <summary>
	/// The value is clamped to 0..1 and written into every channel of the selector material's
	/// _BreakLevel colour.
	/// </summary>
	protected void SetBreakLevel(float percent) {
		percent = Mathf.Clamp(percent, 0.0f, 1.0f);
		selectorMaterial.SetColor("_BreakLevel", new Color(percent, percent, percent, percent));
	}

	/// <summary>
	/// Any exception raised while reading the weapon slot or resolving its name yields
	/// BlockTypes.None, which the subclasses treat as empty-handed and use to choose breaking over
	/// placing.
	/// </summary>
	protected BlockType EquippedBlockType() {
		try {
			string itemName = equipment.GetItem(InvBaseItem.Slot.Weapon).baseItem.name;
			Debug.Log("block equipped is " + itemName);
			return BlockTypes.GetByName(itemName);
		} catch(System.Exception) {
			return BlockTypes.None;
		}
	}
	
	protected void BreakBlock() {
		if(magicMode == false) {
			float time = Time.time;
			if(breaking == false) {
				breakstart = time;
				breaking = true;
			}

			// Progress is elapsed seconds divided by breakrate. For example, with breakrate 0.5,
			// holding for 0.25 s gives 0.5, and the block is removed once the level passes 1.0.
			float level = (float)((time - breakstart) / (breakrate));
			SetBreakLevel(level);
			if (level < 1.0f) {
				broken = false;
			}
			// The broken flag limits removal to once per hold. breaking is not cleared here, so
			// the level keeps rising until UnbreakBlock or a new selection in HitBlocks resets it.
			if (level > 1.0f && !broken) {
				IWorld world = terrain.world;
				Vector3i pos = selected;				
				Debug.Log(string.Format("Destroy block ({0},{1},{2})", pos.X, pos.Y, pos.Z));
				broken = true;
				GameObject.FindWithTag("Player").SendMessage("AddjustCurrentExperience", 20);
				audio.clip = sounds[0];
				audio.Play();
				Block newBlock = new Block(BlockTypes.None);
				world[pos.X, pos.Y, pos.Z] = newBlock;
			}
		}
	}
	
	protected void UnbreakBlock() {
		SetBreakLevel(0);
		breaking = false;
	}
	
	protected void PlaceBlock() {
		if(magicMode == false) {
			// placerate doubles as a cooldown: Update counts it down to exactly 0, and a
			// successful placement sets it back to 0.5 s.
			if(placerate == 0) {
				Vector3i pos = selectedTop;
				IWorld world = terrain.world;
				
				GameObject player = GameObject.FindWithTag("Player");
				CharacterController cc = (CharacterController)GameObject.FindWithTag("Player").collider;
				Vector3 playerPos = player.transform.position;
				Vector3d capsulePos = new Vector3d(playerPos.x, playerPos.y, playerPos.z);
				Capsule capsule = new Capsule(capsulePos, cc.height, cc.radius);
				Debug.Log("Capsule center is " + capsulePos + " place pos is " + pos + " closest pos is " + capsule.ClosestPointInVoxel(pos));
				Vector3d push;
				float depth;
				// An overlapping block is still placed if the push is mostly upward and the cell
				// above the player's position is not solid; in that case the player is sent
				// DoAutojump. Any other overlap cancels the placement.
				if (capsule.CollidesVoxel(pos, out push, out depth)) {
					Debug.Log("Cannot place block, it overlaps player");
					if (push.Y > 0.1) {
						if (world[Mathf.FloorToInt(playerPos.x),Mathf.FloorToInt(playerPos.y)+1,Mathf.FloorToInt(playerPos.z)].IsSolid) {
							return;
						}
						player.SendMessage("DoAutojump");
					} else {
						return;
					}
				}

				player.SendMessage("AddjustCurrentExperience", 20);
				audio.clip = sounds[1];
				audio.Play();
				BlockType type = EquippedBlockType();
				Block newBlock = new Block(type);
				world[pos.X, pos.Y, pos.Z] = newBlock;
				placerate = 0.5f;
			}
		}
	}
	
	protected void DoMagic() {
		float time = Time.time;
		// magicstart starts at 0, so even the first cast waits until Time.time exceeds
		// magicCooldown. The effect spawns 0.5 above this object, which HitBlocks keeps at the
		// selected block's centre.
		if(time - magicstart > magicCooldown) {
			Instantiate(magicEffects[0], new Vector3(transform.position.x,transform.position.y + 0.5f, transform.position.z), transform.rotation);
			magicstart = time;
		}
	}
	
	protected void HitBlocks(Vector3 pos, Vector3 dir) {
		IWorld world = terrain.world;
		foreach(RayTracer.Hit hit in RayTracer.trace(pos, dir)) {
			// Distance is measured to the voxel centre and compared squared, so reach 10 allows a
			// squared distance of up to 100.
			double dx = hit.x + 0.5 - pos.x;
			double dy = hit.y + 0.5 - pos.y;
			double dz = hit.z + 0.5 - pos.z;
			double dist = dx * dx + dy * dy + dz * dz;
			if (dist > reach * reach) {
				renderer.enabled = false;
				break;
			}
			if (world[hit.x, hit.y, hit.z].type.solid) {
				// Hitting the already visible selection again keeps the break progress. A
				// different voxel resets progress and moves the cursor to that voxel's centre.
				if (selected.X == hit.x && selected.Y == hit.y && selected.Z == hit.z) {
					if (renderer.enabled)
						break;
				}
				
				breaking = false;
				SetBreakLevel(0);
				
				selected = new Vector3i(hit.x, hit.y, hit.z);
				face = hit.face;
				transform.position = new Vector3(hit.x+0.5f, hit.y+0.5f, hit.z+0.5f);
				renderer.enabled = true;
				break;
			}
		}
	}
	
	protected abstract void SelectBlock();
	
	protected abstract void ClickBlock();
	
	void Update() {
		// The countdown is clamped at zero so that PlaceBlock's exact-zero test can fire.
		placerate -= Time.deltaTime;
		if (placerate <= 0)
			placerate = 0;
		SelectBlock();
		ClickBlock();
	}
}
