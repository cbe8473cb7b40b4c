using UnityEngine;

public class JoyCenter : MonoBehaviour {

    public Transform target;
    public UIJoystick joy;
    public GameObject collider;

    public void OnPress(bool pressed) {
        if (pressed && target != null)
        {

            // Calculate the position of the mouse in world coordinates
            Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.lastTouchPosition);
            Vector3 world = ray.GetPoint(0f);

            // ... then assign this world position to the target.
            Vector3 pos = world;
            pos.z = 0;
            Vector3 parentPos = target.parent.position;
            Vector3 offset = pos - parentPos;
            pos = parentPos + offset;
            target.position = pos;
            if (joy != null)
            {
                UICamera.currentTouch.pressed = collider;
                joy.OnPress(true);
            }
        }
    }
}
