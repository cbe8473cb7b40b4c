/*
 * Plain record of one trail point: its position, an up direction, and a time value.
 */
using UnityEngine;

class TronTrailSection {
	public Vector3 point;
	public Vector3 upDir;
	public float time;
	
	public TronTrailSection() {}
	
	/// <summary>
	/// upDir is not set here and keeps its default zero vector.
	/// </summary>
	public TronTrailSection(Vector3 point, float time) {
		this.point = point;
		this.time = time;
	}
}
