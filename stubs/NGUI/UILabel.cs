/*
 * Stand-in for NGUI's UILabel: a widget that keeps its text, its font and the width at which the
 * text wraps (lineWidth, in pixels; 0 means no wrapping). Nothing is drawn or wrapped here.
 */
using UnityEngine;

public class UILabel : UIWidget
{
    public string text = "";
    public UIFont font;
    public int lineWidth;

    public Transform cachedTransform
    {
        get { return transform; }
    }
}
