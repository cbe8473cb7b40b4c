/*
 * Unloads each listed asset from memory once, when the object starts.
 */
using UnityEngine;

public class Cleanup : MonoBehaviour {
	
	public Object[] assets;
	
	// Use this for initialization
	void Start () {
	
		foreach (Object asset in assets) {
			Resources.UnloadAsset(asset);
		}
	}
	
}
