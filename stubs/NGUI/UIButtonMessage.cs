/*
 * Stand-in for NGUI's UIButtonMessage: when its object is clicked it sends functionName to target
 * (its own object when target is null), with the clicked object as the value, so a handler may
 * take the button's GameObject or nothing. A missing handler is not an error.
 */
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    void OnClick()
    {
        if (!enabled || string.IsNullOrEmpty(functionName))
            return;
        GameObject receiver = target != null ? target : gameObject;
        receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
