/*
 * Connects a UI slider to an integer stored in PlayerPrefs. Start reads the saved value, falling
 * back to DefaultValue, and sends it to eventReceiver's functionName. It then sets the slider's
 * step count and routes slider changes back to OnSliderChange. OnSliderChange maps the 0..1 slider
 * position to min..max, saves the result, sends it, and updates the label. The label text is a
 * format string that is translated when translate is set.
 */
using UnityEngine;

public class IntPreference : MonoBehaviour {
	public UISlider slider;
	public UILabel lable;

	public string sliderLable;
	private string translatedLabel;
	public int step = 1;
    public bool translate = true;
	public int min;
	public int max;

	public GameObject eventReceiver;
	public string functionName;
	public string Key;
	public int DefaultValue;

	void OnCultureChange() {
        if (translate)
        {
            // If no translation is found, the untranslated label is used. The label is formatted
            // with the value as {0}.
            translatedLabel = i18n.T.ResourceManager.GetString(sliderLable);
            if (translatedLabel == null)
            {
                Debug.LogWarning("No translation for " + sliderLable);
            }
        }
        if (translatedLabel == null) {
			translatedLabel = sliderLable;
		}

		if(lable != null) {
			lable.text = string.Format(translatedLabel,Get());
		}
	}
	void Start () {
		int curVal  = PlayerPrefs.GetInt(Key,DefaultValue);
		eventReceiver.SendMessage(functionName,curVal,SendMessageOptions.DontRequireReceiver);

		OnCultureChange();
		// Gives one step per increment. For example, min 50, max 200 and step 10 give 16 steps.
		slider.numberOfSteps = (max - min)/step + 1;
		slider.eventReceiver = gameObject;
		slider.functionName = "OnSliderChange";

		// This second send lacks DontRequireReceiver, so a missing receiver logs an error.
		eventReceiver.SendMessage(functionName,curVal);
		Set(curVal);
	}

	public void OnSliderChange(float mStep) {
		// Maps the 0..1 position back to a whole value. For example, 0.5 with min 50 and max 200
		// gives 125.
		int val = Mathf.RoundToInt(mStep * (max - min) + min);
        PlayerPrefs.SetInt(Key, val);

		eventReceiver.SendMessage(functionName,val,SendMessageOptions.DontRequireReceiver);
		if(lable!=null) {
			lable.text = string.Format(translatedLabel,val);
		}
	}

	public void Set(int v) {
		// Inverse of the mapping in OnSliderChange: 125 with min 50 and max 200 gives 0.5.
		slider.sliderValue = ((float)(v - min))/(max - min);
		if(lable!=null) {
			lable.text = string.Format(translatedLabel,v);
		}
	}

	public int Get() {
		return Mathf.RoundToInt(slider.sliderValue * (max - min) + min);
	}
}
