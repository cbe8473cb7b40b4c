/*
 * Moves a character through the terrain as an axis-aligned box whose half-sizes are eRadius, and
 * draws that box in the editor.
 */
using UnityEngine;
using Blocksters.MathLib;
using Blocksters.Terrain.chunk;
using Blocksters.Terrain.collider;

public class AABBCharacterController : TerrainCharacterController
{
    protected override TerrainCollider getCollider()
    {
        return new AABBTerrainCollider(new AABB(-eRadius, eRadius), world);
    }
    void OnDrawGizmos()
    {
        Gizmos.DrawWireCube (transform.position, eRadius * 2f);
    }
}
