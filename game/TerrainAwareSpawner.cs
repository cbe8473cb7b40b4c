/*
 * Keeps the player's position across sessions and decides where to respawn. A bed position saved
 * under spawn.pos is used when present; otherwise the player goes to a clear column over the
 * generated terrain. Start restores position, the key the save also writes, and respawns only when
 * that load throws. The position is saved back on disable and destroy.
 */
using UnityEngine;
using Blocksters.MathLib;

// ensures that the character isn't touching the ground and doesn't fall off based on ground proximity or
// not
public class TerrainAwareSpawner : MonoBehaviour 
{
	public TerrainLoader terrain;
	public int spawnOffset;
	public PlayerStateSave state;
	private Vector3? spawnPosition;
	
	void OnBedPlaced(Vector3 position)
	{
		spawnPosition = position;
		// Saved at once so the bed survives a restart; Start reads it back.
		terrain.world.persistence.Save("spawn.pos", spawnPosition.Value);
	}

	void OnBedRemoved()
	{
		spawnPosition = null;
		terrain.world.persistence.Delete("spawn.pos");
	}

	void Respawn()
	{
		// Without a bed, scans up from the generated height at the default x and z until two stacked
		// blocks are both non-solid. For example, height 12 with blocks 12 and 13 solid gives y 14.
		// The player is then placed spawnOffset above that, at the default x and z.
		if(!spawnPosition.HasValue) {
			var generator = terrain.generator;
			int x = Mathf.FloorToInt(state.defPosition.x), z = Mathf.FloorToInt(state.defPosition.z);
			int y = generator.GetTerrainHeight(x, z);
			var block0 = generator.get(x, y, z);
			y++;
			var block1 = generator.get(x, y, z);
			while(block0.IsSolid || block1.IsSolid) {
				y++;
				block0 = block1;
				block1 = generator.get(x, y, z);
			}
			transform.position = new Vector3(state.defPosition.x, y-1+spawnOffset, state.defPosition.z);
		} else {
			// Adding 0.5 centers the player in the bed's cell.
			var x = spawnPosition.Value.x+0.5f;
			var y = spawnPosition.Value.y+0.5f;
			var z = spawnPosition.Value.z+0.5f;
			transform.position = new Vector3(x, y, z);
		}
		// The floored cell of the final position is passed to FollowPlayer for either branch.
		terrain.world.FollowPlayer(new Vector3i(Mathf.FloorToInt(transform.position.x), 
		               Mathf.FloorToInt(transform.position.y), Mathf.FloorToInt(transform.position.z)));
	}

	// Use this for initialization
	void Start () 
	{
		try {
			spawnPosition = terrain.world.persistence.Load("spawn.pos");			
		} catch(System.Exception) {
			spawnPosition = null;
		}
		try {
			Vector3 last = terrain.world.persistence.Load("position");
			transform.position = last;
		} catch (System.Exception) {
			Respawn();
		}
	}
	
	void OnDisable() 
	{
		if(terrain != null && terrain.world != null)
			terrain.world.persistence.Save("position", transform.position);
	}

	void OnDestroy()
	{
		terrain.world.persistence.Save("position", transform.position);
	}	
}
