/*
 * Stand-in for the UFPS layer helper: puts an object, and its children when asked, on a layer.
 */
using UnityEngine;

public static class vp_Layer
{
    public static void Set(GameObject obj, int layer, bool recursive)
    {
        if (obj == null)
            return;
        obj.layer = layer;
        if (!recursive)
            return;
        foreach (Transform child in obj.transform)
            Set(child.gameObject, layer, true);
    }
}
