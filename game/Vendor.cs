/*
 * Holds which store this build targets and keeps its object alive across scene loads, so IfVendor
 * can still read the store setting.
 */
using UnityEngine;

public class Vendor : MonoBehaviour {
	public Store store;

	void Start () {
        Object.DontDestroyOnLoad(gameObject);
	}

	public enum Store
	{
		Full,
		GooglePlay,
        Amazon_Appstore,
        Apple_Appstore,
        BarnsAndNobles,
    }
}
