/*
 * Mouse and keyboard controls for the block cursor: the ray follows the camera's forward direction
 * every frame. Fire1 breaks or places depending on the equipped item, and Fire2 places.
 */
using UnityEngine;
using Blocksters.Terrain;
using Blocksters.Terrain.chunk;

public class BlockSelectorPC : BlockSelector {
	
	protected override void SelectBlock() {
		
		Vector3 pos = playerCamera.position;
        HitBlocks(pos, playerCamera.forward);
		
	}
	
	protected override void ClickBlock() {
		if(Input.GetButton ("Fire1") && renderer.enabled == true) {
			
			if(magicMode == false) {
				if(EquippedBlockType() == BlockTypes.None)
					BreakBlock();
				else
					PlaceBlock();
			}
			
			if(magicMode == true)
				DoMagic();
			
			return;
		} else if(breaking) {
			UnbreakBlock();
		} else if(Input.GetButton("Fire2") && renderer.enabled == true) {
			
			PlaceBlock();

			return;
		}
	}
	
	/// <summary>
	/// The component stays enabled only on the listed desktop, web and editor platforms.
	/// </summary>
	void Start() {
		if(Application.platform == RuntimePlatform.WindowsPlayer
			|| Application.platform == RuntimePlatform.OSXPlayer
			|| Application.platform == RuntimePlatform.OSXWebPlayer
          || Application.platform == RuntimePlatform.WindowsEditor
		||Application.platform == RuntimePlatform.FlashPlayer
		||Application.platform == RuntimePlatform.OSXEditor
		||Application.platform == RuntimePlatform.WindowsWebPlayer
		||Application.platform == RuntimePlatform.LinuxPlayer
		||Application.platform == RuntimePlatform.NaCl) {
			return;
		}
		else
			enabled = false;
	}
}
