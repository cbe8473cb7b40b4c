/*
 * Moves a character through voxel terrain using a shape-specific collider that each subclass
 * supplies. Move asks the collider to clip the step against the world. When the collider reports
 * an overlapping hit, the handler pushes the character out along the hit normal and drops the
 * clipped move for that call. Movement goes through an enabled CharacterController if one is
 * attached; otherwise the transform is set directly.
 */
using Blocksters.MathLib;
using Blocksters.Terrain.chunk;
using System.Linq;
using Blocksters.Terrain;
using Blocksters.Terrain.collider;
using UnityEngine;

public abstract class TerrainCharacterController : MonoBehaviour {

	[HideInInspector]
	public Vector3 velocity;
    [HideInInspector]
	public CollisionFlags collisionFlags;
	protected Transform tr;
	
	/// <summary>
	/// Half extents of the shape; the default describes a body 0.8 wide and 1.8 tall.
	/// </summary>
	public Vector3 eRadius = new Vector3 (0.4f, 0.9f, 0.4f);
	public float pushBackSpeed = 0.5f;
	public float skin = 0.01f;
	public bool useFixedUpdate;
	public bool debug;
	public bool isGrounded;

	protected IWorld world;
	protected CharacterController controller;
	protected TerrainCollider collider;
	
	protected abstract TerrainCollider getCollider();
	
	public virtual void Start() {
		tr = transform;
		
		TerrainLoader terrain = GameObject.FindGameObjectWithTag ("Terrain").GetComponent<TerrainLoader>();
		// Start needs an object tagged Terrain that carries a TerrainLoader, or it throws.
		world = terrain.getWorld();
        collider = getCollider();
		collider.OnCollide += OnCollisionHandler;
        controller = GetComponent<CharacterController>();
	}
    
	private bool overlapped;
	private void OnCollisionHandler(TerrainColliderHit hit)
	{
	    if (debug) 
	    	Debug.Log(string.Format("overlapping {0}, velocity {1}, position {2}, voxel ({3},{4},{5})", hit.overlap, hit.velocity.ToString("R7"), hit.sphereCenter.ToString("R7"), hit.x, hit.y, hit.z));
	    
	    if(hit.overlap)
	    {
	    	overlapped = true;
	    	float time = Time.deltaTime;
	    	
	    	if (useFixedUpdate) time = Time.fixedDeltaTime;
	    	
	    	// With pushBackSpeed 0.5 and a frame of 0.02 seconds, the character moves 0.01 units
	    	// along the normal for each overlapping hit.
	    	var pushBack = hit.normal * pushBackSpeed * time;
	    	
	    	if(controller && controller.enabled)
	    	{
	    		controller.Move(pushBack);
	    	}
	    	else
	    		tr.position += pushBack;
	    	
	    }        
	   SendMessage("OnTerrainColliderHit", hit, SendMessageOptions.DontRequireReceiver);
	}
	
	public CollisionFlags Move(Vector3 deltaMove)
	{
		// Reset before ClipMove and read after it, so only a hit reported during ClipMove can
		// cancel the move.
		overlapped = false;
		
	    if (debug)
	    	Debug.Log(string.Format("from {0} to {1} delta {2}", tr.position.ToString("F7"), (deltaMove + tr.position).ToString("F7"), deltaMove.ToString("F7")));
	    
	    collider.debug = debug;
	    
	    var finalPos = collider.ClipMove(tr.position, deltaMove + tr.position, out collisionFlags);
	    
	    if (debug)
	    	Debug.Log(string.Format("Overlapped {0}, final pos {1}", overlapped, finalPos.ToString("F7")));
	    
	    if (!overlapped) 
	    {
		    if(controller && controller.enabled)
		    	controller.Move(finalPos - tr.position);
		    else
		    	tr.position = finalPos;
	    }
	    
	    if (debug) Debug.Log("Ending position " + tr.position.ToString("F7"));
	    
	    return collisionFlags;
	}
}
