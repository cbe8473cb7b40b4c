/*
 * Deactivates this object and its children when the device lacks multitouch, checked on Start and
 * on every enable.
 */
using UnityEngine;

public class IfMultitouch : MonoBehaviour {



    // Use this for initialization
    void Start () {
		if (!Input.multiTouchEnabled){
			gameObject.SetActiveRecursively(false);
		}
		
		
	}
	
	void OnEnable () {
		Start();
		
	}
	

}
