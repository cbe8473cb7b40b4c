/*
 * Keeps the object active only when the running platform is in the platforms list, checking again
 * on every start and enable. An empty list always hides the object.
 */
using UnityEngine;

public class IfPlatform : MonoBehaviour {

	public RuntimePlatform[] platforms;

	void Start () {
		bool listed = false;
		foreach (RuntimePlatform p in platforms)
			if (Application.platform == p)
				listed = true;
		gameObject.SetActiveRecursively(listed);
	}
	
	void OnEnable(){
		Start();
	}
}
