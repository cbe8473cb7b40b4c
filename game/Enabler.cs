/*
 * Keeps another object's active state in step with this one's; only the disable path tolerates a
 * missing target.
 */
using UnityEngine;

public class Enabler : MonoBehaviour {
	public GameObject enableWith;
	
	void OnEnable (){
		enableWith.SetActiveRecursively(true);
	}
	
	void OnDisable (){
		if(enableWith != null){
			enableWith.SetActiveRecursively(false);
		}
	}
}
