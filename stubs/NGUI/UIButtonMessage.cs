/*
 * Stand-in for NGUI's UIButtonMessage: when its object is clicked it sends functionName to target
 * (its own object when target is null), with the clicked object as the value, so a handler may
 * take the button's GameObject or nothing; with includeChildren it goes to the target's children
 * too. A missing handler is not an error.
 */
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;
    public bool includeChildren;

    void OnClick()
    {
        if (!enabled || string.IsNullOrEmpty(functionName))
            return;
        GameObject receiver = target != null ? target : gameObject;
        if (includeChildren)
            receiver.BroadcastMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        else
            receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
