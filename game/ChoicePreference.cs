/*
 * Stores one popup-list choice as a string in PlayerPrefs and forwards each choice to a configured
 * receiver, the same way BoolPreference does for checkboxes.
 */
using UnityEngine;

public class ChoicePreference : MonoBehaviour {
	
	public UIPopupList list;
	
	public GameObject eventReceiver;
	public string functionName;
	
	public string Key;
	public string DefaultValue;
	
	// Use this for initialization
	void Start () {
		string v = PlayerPrefs.GetString(Key, DefaultValue);
		list.eventReceiver = gameObject;
		list.functionName = "OnListChange";
		
		eventReceiver.SendMessage(functionName, v);
		
		Set(v);
	}
	
	public void OnListChange(string v) {
		PlayerPrefs.SetString(Key, v);
		// Unlike the startup call, later changes send with DontRequireReceiver, so a missing
		// receiver method is ignored here.
		eventReceiver.SendMessage(functionName, v, SendMessageOptions.DontRequireReceiver);
	}
	
	public void Set(string v) {
		list.selection = v;
	}

	public string Get() {
		return list.selection;
	}
}
