/*
 * Moves a character through the terrain as an ellipsoid with semi-axes eRadius, and draws it in
 * the editor as a unit sphere scaled by those axes.
 */
using Blocksters.MathLib;
using Blocksters.Terrain.chunk;
using Blocksters.Terrain.collider;
using UnityEngine;

public class EllipseCharacterController : TerrainCharacterController
{
    protected override TerrainCollider getCollider()
    {
        return new EllipseTerrainCollider(eRadius, world);
    }
    void OnDrawGizmos()
    {
        Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, eRadius);
        Gizmos.DrawWireSphere(Vector3.zero, 1f);
    }
}
