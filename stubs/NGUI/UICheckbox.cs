/*
 * Stand-in for NGUI's UICheckbox: a checked state that a click toggles. startsChecked is the state
 * it starts with (until isChecked is first set); each change of isChecked sends functionName with
 * the new bool to eventReceiver. Nothing is sent at Start, so a receiver hears only of changes.
 */
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
    public bool startsChecked;
    public GameObject eventReceiver;
    public string functionName = "OnActivate";

    [SerializeField] bool mChecked;
    [SerializeField] bool mSet;

    public bool isChecked
    {
        get { return mSet ? mChecked : startsChecked; }
        set
        {
            bool before = isChecked;
            mChecked = value;
            mSet = true;
            if (before != value && eventReceiver != null && !string.IsNullOrEmpty(functionName))
                eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnClick()
    {
        if (enabled)
            isChecked = !isChecked;
    }
}
