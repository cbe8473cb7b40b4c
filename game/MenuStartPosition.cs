/*
 * Moves the player to one randomly chosen start position on start.
 */
using UnityEngine;

public class MenuStartPosition : MonoBehaviour {
	public Transform player;
	public Vector3[] startPosition;

	void Start () {
		// The integer Random.Range excludes its upper bound, so every index is valid, but an empty
		// array throws.
		player.position = startPosition[Random.Range(0, startPosition.Length)];
	}
}
