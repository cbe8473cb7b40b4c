/*
 * Shows the object only when the store on the Vendor component of the object tagged "Vendor"
 * matches one of the listed stores. With no such object, the active state is left as it is.
 */
using UnityEngine;

public class IfVendor : MonoBehaviour {

	public Vendor.Store[] stores;

	void Start () {
		GameObject o = GameObject.FindGameObjectWithTag("Vendor");
		bool b = false;
		if (o != null) {
			Vendor v = o.GetComponent<Vendor>();
			foreach (Vendor.Store s in stores)
				b = b || v.store == s;
			gameObject.SetActiveRecursively(b);
		}
	}
	
	void OnEnable(){
		Start();
	}
}
