/*
 * Stand-in for NGUI's UISlider: a value from 0 to 1. With numberOfSteps above 1 the value snaps to
 * that many evenly spaced positions from 0 to 1 (with 5: 0, 0.25, 0.5, 0.75, 1). Each change sends
 * functionName with the new float to eventReceiver. Pressing or dragging on the slider's collider
 * sets the value from where the pointer is along the collider's width (left end 0, right end 1).
 */
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public GameObject eventReceiver;
    public string functionName = "OnSliderChange";
    public int numberOfSteps;

    [SerializeField] float rawValue = 1f;

    public float sliderValue
    {
        get { return Snap(rawValue); }
        set
        {
            float before = sliderValue;
            rawValue = Mathf.Clamp01(value);
            float now = sliderValue;
            if (now != before && eventReceiver != null && !string.IsNullOrEmpty(functionName))
                eventReceiver.SendMessage(functionName, now, SendMessageOptions.DontRequireReceiver);
        }
    }

    float Snap(float v)
    {
        v = Mathf.Clamp01(v);
        if (numberOfSteps > 1)
            v = Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
        return v;
    }

    void OnPress(bool pressed)
    {
        if (pressed)
            FollowPointer();
    }

    void OnDrag(Vector2 delta)
    {
        FollowPointer();
    }

    // Where the pointer's ray meets the plane through the collider's centre that faces the camera,
    // as a fraction of the collider's width along x.
    void FollowPointer()
    {
        UICamera.MouseOrTouch touch = UICamera.currentTouch;
        Camera cam = UICamera.currentCamera;
        Collider box = GetComponent<Collider>();
        if (!enabled || touch == null || cam == null || box == null)
            return;
        Bounds b = box.bounds;
        Ray ray = cam.ScreenPointToRay(new Vector3(touch.pos.x, touch.pos.y, 0f));
        Vector3 n = cam.transform.forward;
        float facing = Vector3.Dot(ray.direction, n);
        if (Mathf.Abs(facing) < 1e-6f || b.size.x <= 0f)
            return;
        Vector3 p = ray.GetPoint(Vector3.Dot(b.center - ray.origin, n) / facing);
        sliderValue = (p.x - b.min.x) / b.size.x;
    }
}
