/*
 * Connects a slider, whose NGUI value runs from 0 to 1, to a float setting in a min–max range
 * saved in PlayerPrefs. It also shows the value in a label built from a format string that can be
 * translated. At Start the format string is resolved first, because Set and Get write the label
 * through it. The stored value is then sent to the receiver and applied to the slider.
 */
using System;
using UnityEngine;

public class FloatPreference : MonoBehaviour {
	
	public UISlider slider;
	public UILabel lable;
	public string sliderLable;
	
	private string translatedLabel;
	
	public bool translate = true;
	
	public float min = 0.0f;
	public float max = 1.0f;
	
	public GameObject eventReceiver;
	public string functionName;
	
	public string Key;
	public float DefaultValue;
	
	private void OnCultureChange() {
		if (translate) {
			// The label text is used as a resource key, and the translated string is used as a
			// format string with the value as {0}.
			translatedLabel = i18n.T.ResourceManager.GetString(sliderLable);
			if (translatedLabel == null) {
				Debug.LogWarning("No translation for "+sliderLable);
			}
		}
		// When translation is off or missing, the untranslated label is used as the format.
		if (translatedLabel == null) {
			translatedLabel = sliderLable;
		}
		if (lable != null) {
			lable.text = String.Format(translatedLabel,Get());
		}
	}
	
	// Use this for initialization
	void Start () {
		float v = PlayerPrefs.GetFloat(Key, DefaultValue);
		OnCultureChange();
		slider.eventReceiver = gameObject;
		slider.functionName = "OnSliderChange";
		
		eventReceiver.SendMessage(functionName, v);
		
		Set(v);
	}
	
	public void OnSliderChange(float mStep) {
		// The slider step is mapped onto the range. For example, with min 0.5 and max 2, a step of
		// 0.4 gives 0.5 + 0.4 × 1.5 = 1.1.
		float v = (mStep)*(max-min) + min;
		PlayerPrefs.SetFloat(Key, v);
		eventReceiver.SendMessage(functionName, v);
		
		if (lable != null) {
			lable.text = String.Format(translatedLabel, v);
		}
	}
	
	public void Set(float v) {
		v = Mathf.Clamp(v,min,max);
		// This is the inverse of the mapping above. A value of 1.1 gives (1.1 − 0.5) / 1.5 = 0.4.
		// A value outside the range is clamped first, so it lands at 0 or 1.
		slider.sliderValue = (v - min)/(max - min);
		if (lable != null) {
			lable.text = String.Format(translatedLabel, v);
		}
	}
	
	public float Get() {
		return slider.sliderValue*(max-min)+min;
	}
}
