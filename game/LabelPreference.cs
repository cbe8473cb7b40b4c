/*
 * Keeps a keyboard input's text in PlayerPrefs under the key in playerPrefsField. The stored
 * string is loaded whenever the component starts or is enabled, and it is written back when the
 * component is disabled or the application quits. An empty key turns this off entirely.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Input (Saved)")]
public class LabelPreference : UIInput
{
    public string playerPrefsField;

    void Start()
    {
        base.Init();
        if (!string.IsNullOrEmpty(playerPrefsField))
        {
            // With no stored key, the text that Init left in place is kept.
            if (PlayerPrefs.HasKey(playerPrefsField))
            {
                text = PlayerPrefs.GetString(playerPrefsField);
            }
        }
    }

    void OnEnable()
    {
        base.Init();
        if (!string.IsNullOrEmpty(playerPrefsField))
        {
            if (PlayerPrefs.HasKey(playerPrefsField))
            {
                text = PlayerPrefs.GetString(playerPrefsField);
            }
        }
    }

    void OnApplicationQuit()
    {
        if (!string.IsNullOrEmpty(playerPrefsField))
        {
            PlayerPrefs.SetString(playerPrefsField, text);
        }
    }

    void OnDisable()
    {
        if (!string.IsNullOrEmpty(playerPrefsField))
        {
            PlayerPrefs.SetString(playerPrefsField, text);
        }
    }

}
