/*
 * Deactivates its object and children on enable, and Start repeats the same step.
 */
using UnityEngine;

public class IfIAP : MonoBehaviour {

	void OnEnable () {
		gameObject.SetActiveRecursively(false);
	}

	void Start(){
		this.OnEnable();
	}
}
