/*
 * Deactivates its object and all children whenever it starts or is enabled, so the object never
 * stays visible.
 */
using UnityEngine;

public class IfFull : MonoBehaviour {

	void Start () {
		gameObject.SetActiveRecursively(false);
	}
	
	void OnEnable(){
		Start();
	}
}
