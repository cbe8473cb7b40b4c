/*
 * Stand-in for NGUI's UIButtonActivate: when its object is clicked it makes target, with its
 * children, active (state true) or inactive (state false). The menu switches panels with it.
 */
using UnityEngine;

public class UIButtonActivate : MonoBehaviour
{
    public GameObject target;
    public bool state = true;

    void OnClick()
    {
        if (target != null)
            target.SetActiveRecursively(state);
    }
}
