/*
 * Places the equipped block, storing the clicked face as its data byte and keeping its light. A
 * placed bed notifies the player, and the quest controller hears of every placement.
 */
using UnityEngine;
using Blocksters.Terrain;
using Blocksters.MathLib;
using Blocksters.Terrain.chunk;

public class OrientedPlacer : Placer
{
	public OrientedPlacer()
	{
	}
	
	protected override void PlaceBlock(IWorld world, Vector3i placePos, GameObject player){
        var block = TakeEquippedBlock();
        int selFace = this.selectedFace;
        // Top and bottom faces become South, so stored orientations are always horizontal.
        if(selFace == BlockFace.Top || selFace == BlockFace.Bottom ) {
            selFace = BlockFace.South;
        }
        block = new Block(block.type, (byte)selFace, block.light);
        world[placePos.X, placePos.Y, placePos.Z] = block;
        if(block.type == BlockTypes.Bed) {
            player.SendMessage("OnBedPlaced", new Vector3(placePos.X, placePos.Y, placePos.Z));
        }
        questEventsController.SendMessage("Placed", block, SendMessageOptions.DontRequireReceiver);
    }
}
