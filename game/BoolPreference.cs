/*
 * Stores one checkbox setting in PlayerPrefs and passes every value to a configured receiver
 * method. At Start it loads the stored value, reroutes the checkbox's events to itself, tells the
 * receiver and then shows the value.
 */
using UnityEngine;

public class BoolPreference : MonoBehaviour {
	
	public UICheckbox checkbox;
	
	public GameObject eventReceiver;
	public string functionName;
	
	public string Key;
	public bool DefaultValue;
	
	// Use this for initialization
	void Start () {
		// The value is stored as an int, and any value other than zero reads as true.
		bool v = PlayerPrefs.GetInt(Key, (DefaultValue? 1 : 0))!=0;
		checkbox.eventReceiver = gameObject;
		checkbox.functionName = "OnCheckboxChange";
		
		// The receiver learns the saved value at startup, whether or not the checkbox reports a
		// change. Without DontRequireReceiver, a missing method is reported as an error.
		eventReceiver.SendMessage(functionName, v);
		
		Set(v);
	}
	
	public void OnCheckboxChange(bool v) {
		PlayerPrefs.SetInt(Key, v? 1 : 0 );
		eventReceiver.SendMessage(functionName, v);
	}
	
	public void Set(bool v) {
		checkbox.isChecked = v;
	}
	
	public bool Get() {
		return checkbox.isChecked;
	}
}
