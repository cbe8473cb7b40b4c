/*
 * Fires configured actions when the player taps a block. A short, flagged tap casts a camera ray,
 * and the first diggable block within reach is matched by type name and data against blockAction.
 * Each matching entry then sends its message, with the block, to its target. As in the placer, a
 * press sets forMe and every ClickedBlock clears it.
 */
using UnityEngine;
using System;
using Blocksters.MathLib;
using Blocksters.Terrain;
using Blocksters.Terrain.chunk;
using i18n;

public class Use : MonoBehaviour 
{
	public TerrainLoader terrain;
	public Camera camera;
	public int reach = 10;
	public BlockAction[] blockAction;
	public bool forMe;

	private void SelectBlockMobile(bool pressed)
	{
		forMe = forMe || pressed;
	}

	void ClickBlockPC(bool pressed) 
	{
		SelectBlockMobile(pressed);
	}

	void OnEnable()
	{
		forMe = false;
	}
	
	void ClickedBlock()
	{
		UICamera.MouseOrTouch touch = UICamera.currentTouch;
   		if(Time.time - touch.startTime > 0.2 || !forMe) {
			forMe = false;
			return;
		}

		Vector3 from = camera.transform.position;		
		Vector3 to = camera.ScreenToWorldPoint(new Vector3(touch.pos.x, touch.pos.y, camera.nearClipPlane));				
		var dir = to - from;

		HitBlocks(from, dir);
		forMe = false;		
	}

	protected void HitBlocks(Vector3 pos, Vector3 dir) 
	{
		IWorld world = terrain.world;
		foreach(RayTracer.Hit hit in RayTracer.trace(pos, dir)) {
			double xd = hit.x+0.5-pos.x;
			double yd = hit.y+0.5-pos.y;
			double zd = hit.z+0.5-pos.z;
			double d = xd*xd + yd*yd + zd*zd;
			if(d> reach*reach) {	
				return;			              
			}
			if(world[hit.x, hit.y, hit.z].type.diggable) {
				Block block = world[hit.x, hit.y, hit.z];
				string name = block.type.name;
				foreach(BlockAction action in blockAction)
				{
					// Every matching entry fires, not only the first.
					if(action.name == name && block.data == action.data)
					{
						Debug.Log("Using block "+name);
						action.target.SendMessage(action.message, block, SendMessageOptions.DontRequireReceiver);
					}
				}
				// The ray stops at the first diggable block even when no entry matched it.
				return;
			}
		}
	}

	/// <summary>
	/// Inspector-editable rule mapping a block type name and data value to a message and receiver.
	/// </summary>
	[Serializable]
	public class BlockAction 
	{
		public string name;
		public int data;
		public GameObject target;
		public string message;
	}
}
