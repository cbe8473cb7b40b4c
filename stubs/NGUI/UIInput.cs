/*
 * Stand-in for NGUI's text input, UIInput, which the game's saved input derives from: the text
 * lives in a label (the one set, else the first in the children, found by Init) and text reads and
 * writes it. No typing reaches it; the text is set in code.
 */
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public UILabel label;

    [SerializeField] string mText = "";

    public string text
    {
        get
        {
            Init();
            return label != null ? label.text : mText;
        }
        set
        {
            Init();
            mText = value ?? "";
            if (label != null)
                label.text = mText;
        }
    }

    protected void Init()
    {
        if (label == null)
            label = GetComponentInChildren<UILabel>();
    }
}
