/*
 * On each terrain hit, a downward speed beyond 28 (for example -30) is passed to the health fall
 * check, while -20 is ignored.
 */
using UnityEngine;
using Blocksters.Terrain.collider;

public class FallCheck : MonoBehaviour {
	public CharacterMotor motor;
	public PlayerHealth health;
	private float maxFall;

	void OnTerrainColliderHit(TerrainColliderHit hit){
		if(motor.movement.velocity.y < -28){
			maxFall = motor.movement.velocity.y;
			health.FallCheck(maxFall);
		}
	}
}
