/*
 * Stand-in for NGUI's UISprite: a widget that shows the sprite named spriteName from an atlas.
 * Nothing is drawn; it keeps the two.
 */
using UnityEngine;

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName;
}
