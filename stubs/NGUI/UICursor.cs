/*
 * Stand-in for NGUI's UICursor: the scene's one cursor sprite. Set shows a sprite of an atlas on it
 * (the item being dragged), Clear brings back the sprite it had at Awake. Without a cursor in the
 * scene both do nothing.
 */
using UnityEngine;

public class UICursor : MonoBehaviour
{
    public UISprite sprite;

    static UICursor mInstance;
    UIAtlas mAtlas;
    string mSpriteName;

    void Awake()
    {
        mInstance = this;
        if (sprite == null)
            sprite = GetComponent<UISprite>();
        if (sprite != null)
        {
            mAtlas = sprite.atlas;
            mSpriteName = sprite.spriteName;
        }
    }

    void OnDestroy()
    {
        if (mInstance == this)
            mInstance = null;
    }

    public static void Set(UIAtlas atlas, string sprite)
    {
        if (mInstance == null || mInstance.sprite == null)
            return;
        mInstance.sprite.atlas = atlas;
        mInstance.sprite.spriteName = sprite;
    }

    public static void Clear()
    {
        if (mInstance == null || mInstance.sprite == null)
            return;
        mInstance.sprite.atlas = mInstance.mAtlas;
        mInstance.sprite.spriteName = mInstance.mSpriteName;
    }
}
