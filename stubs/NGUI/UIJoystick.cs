/*
 * Stand-in for UIJoystick, the NGUI on-screen joystick script the touch controls use. It is
 * pressed while a pointer holds it; dragging moves position (x and y from -1 to 1, reaching 1 at
 * radius pixels from the centre) and the thumb target with it; releasing brings both back to the
 * centre.
 */
using UnityEngine;

public class UIJoystick : MonoBehaviour
{
    public Transform target;
    public float radius = 50f;
    public Vector2 position;
    public bool pressed;

    [SerializeField] Vector3 mCenter;
    [SerializeField] bool mCentered;

    public void OnPress(bool pressed)
    {
        if (target != null && !mCentered)
        {
            mCentered = true;
            mCenter = target.localPosition;
        }
        this.pressed = pressed;
        if (!pressed)
            Move(Vector2.zero);
    }

    void OnDrag(Vector2 delta)
    {
        if (pressed && radius > 0f)
            Move(Vector2.ClampMagnitude(position + delta / radius, 1f));
    }

    void Move(Vector2 p)
    {
        position = p;
        if (target != null && mCentered)
            target.localPosition = mCenter + new Vector3(p.x, p.y, 0f) * radius;
    }
}
