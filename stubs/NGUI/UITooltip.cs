/*
 * Stand-in for NGUI's UITooltip: the scene's one tooltip, a label that ShowText fills and shows
 * (or hides, for null or empty text). Without a tooltip in the scene ShowText does nothing.
 */
using UnityEngine;

public class UITooltip : MonoBehaviour
{
    public UILabel text;

    static UITooltip mInstance;

    void Awake()
    {
        mInstance = this;
        if (text == null)
            text = GetComponentInChildren<UILabel>();
    }

    void OnDestroy()
    {
        if (mInstance == this)
            mInstance = null;
    }

    public static void ShowText(string tooltipText)
    {
        if (mInstance == null || mInstance.text == null)
            return;
        bool show = !string.IsNullOrEmpty(tooltipText);
        mInstance.text.text = show ? tooltipText : "";
        mInstance.text.enabled = show;
    }
}
