/*
 * Stand-in for NGUI's UICamera, which turns the engine's mouse and touches into UI events. Once a
 * frame (in the Update of the first enabled UICamera to run) each pointer - the mouse with button
 * 0 when there are no touches, else every touch - is cast through the enabled UICameras' cameras
 * (highest depth first, each limited to its camera's cullingMask and its eventReceiverMask); the
 * first collider hit is the object under it, or fallThrough when none is. Events are sent with
 * SendMessage (DontRequireReceiver) while currentTouch is that pointer and currentCamera the camera
 * that saw the object under it - while it is held, the camera that saw its press:
 *   press            OnPress(true) to the object under it, which becomes pressed;
 *   moving held      OnDrag(delta) to pressed, once it has moved the drag threshold in all;
 *   release          OnPress(false) to pressed; then OnDrop(pressed) to the object under it if the
 *                    pointer was dragged there from another object, else OnClick to pressed if
 *                    it is still under it and moved less than the click threshold (and
 *                    OnDoubleClick after it for a second click on it within 0.25 s);
 *   mouse hovering   OnTooltip(true) after tooltipDelay seconds without moving or pressing,
 *                    OnTooltip(false) when it moves, is pressed or goes elsewhere.
 * A touch is known (TryGetTouch) from its first frame to its Ended or Canceled one (Canceled and
 * vanished touches release without click or drop); its delta is the change of its position.
 */
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public GameObject current;
        public GameObject pressed;
        public float startTime;
        public float clickTime = -1f;
        public GameObject clicked;
        public bool dragStarted;
        internal bool pressStarted;
        internal Camera pressedCamera;
    }

    public int eventReceiverMask = -1;
    public float tooltipDelay = 1f;
    public float mouseDragThreshold = 4f;
    public float mouseClickThreshold = 10f;
    public float touchDragThreshold = 40f;
    public float touchClickThreshold = 40f;

    public static MouseOrTouch currentTouch;
    public static GameObject fallThrough;
    public static Camera currentCamera;
    public static Vector2 lastTouchPosition;

    const float DoubleClickTime = 0.25f;
    static readonly List<UICamera> mList = new List<UICamera>();
    static readonly MouseOrTouch mMouse = new MouseOrTouch();
    static readonly Dictionary<int, MouseOrTouch> mTouches = new Dictionary<int, MouseOrTouch>();
    static readonly Dictionary<int, MouseOrTouch> mReleased = new Dictionary<int, MouseOrTouch>();
    static int mProcessedFrame = -1;
    static GameObject mHover;
    static GameObject mTooltip;
    static float mTooltipTime;

    // The pointer state of a touch on the screen, or null when NGUI does not track that finger.
    public static MouseOrTouch TryGetTouch(int fingerId)
    {
        MouseOrTouch t;
        return mTouches.TryGetValue(fingerId, out t) ? t : null;
    }

    void OnEnable()
    {
        if (!mList.Contains(this))
            mList.Add(this);
    }

    void OnDisable()
    {
        mList.Remove(this);
    }

    void Update()
    {
        if (mProcessedFrame == Time.frameCount)
            return;
        mProcessedFrame = Time.frameCount;
        mList.RemoveAll(c => c == null);
        if (Input.touchCount > 0)
            ProcessTouches();
        else
            ProcessMouse();
        currentTouch = null;
    }

    void ProcessMouse()
    {
        MouseOrTouch m = mMouse;
        Vector2 pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        m.delta = pos - m.pos;
        m.pos = pos;
        lastTouchPosition = pos;
        m.current = Find(pos);
        currentTouch = m;
        bool held = Input.GetMouseButton(0);

        if (held || m.delta != Vector2.zero || m.current != mHover)
        {
            if (mTooltip != null)
                Notify(mTooltip, "OnTooltip", false);
            mTooltip = null;
            mHover = m.current;
            mTooltipTime = Time.realtimeSinceStartup + tooltipDelay;
        }
        else if (mTooltip == null && mHover != null && Time.realtimeSinceStartup >= mTooltipTime)
        {
            mTooltip = mHover;
            Notify(mTooltip, "OnTooltip", true);
        }

        Process(m, held && !m.pressStarted, !held, false, mouseDragThreshold, mouseClickThreshold);
    }

    void ProcessTouches()
    {
        if (mTooltip != null)
            Notify(mTooltip, "OnTooltip", false);
        mTooltip = null;
        mHover = null;

        var seen = new HashSet<int>();
        foreach (Touch touch in Input.touches)
        {
            seen.Add(touch.fingerId);
            MouseOrTouch t = TryGetTouch(touch.fingerId);
            bool fresh = t == null;
            if (fresh)
            {
                t = new MouseOrTouch();
                MouseOrTouch before;
                if (mReleased.TryGetValue(touch.fingerId, out before))
                {
                    t.clickTime = before.clickTime;
                    t.clicked = before.clicked;
                }
                t.pos = touch.position;
                mTouches[touch.fingerId] = t;
            }
            bool ended = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
            t.delta = fresh ? Vector2.zero : touch.position - t.pos;
            t.pos = touch.position;
            lastTouchPosition = t.pos;
            t.current = Find(t.pos);
            currentTouch = t;
            Process(t, (fresh || touch.phase == TouchPhase.Began) && !t.pressStarted, ended,
                touch.phase == TouchPhase.Canceled, touchDragThreshold, touchClickThreshold);
            if (ended)
                Forget(touch.fingerId, t);
        }

        foreach (int id in new List<int>(mTouches.Keys))
        {
            if (seen.Contains(id))
                continue;
            MouseOrTouch t = mTouches[id];
            currentTouch = t;
            t.delta = Vector2.zero;
            Process(t, false, true, true, touchDragThreshold, touchClickThreshold);
            Forget(id, t);
        }
    }

    static void Forget(int fingerId, MouseOrTouch t)
    {
        mTouches.Remove(fingerId);
        mReleased[fingerId] = t;
    }

    // Sends the pointer's events for this frame; currentTouch is the pointer.
    static void Process(MouseOrTouch t, bool press, bool release, bool canceled, float dragThreshold, float clickThreshold)
    {
        if (t.pressStarted)
            currentCamera = t.pressedCamera;
        if (press)
        {
            t.pressedCamera = currentCamera;
            t.pressStarted = true;
            t.dragStarted = false;
            t.totalDelta = Vector2.zero;
            t.pressed = t.current;
            t.startTime = Time.time;
            Notify(t.pressed, "OnPress", true);
        }
        else if (t.pressStarted && t.delta != Vector2.zero)
        {
            t.totalDelta += t.delta;
            if (!t.dragStarted && t.totalDelta.magnitude >= dragThreshold)
                t.dragStarted = true;
            if (t.dragStarted)
                Notify(t.pressed, "OnDrag", t.delta);
        }

        if (release && t.pressStarted)
        {
            t.pressStarted = false;
            GameObject pressed = t.pressed;
            Notify(pressed, "OnPress", false);
            if (!canceled && pressed != null)
            {
                if (t.dragStarted && t.current != null && t.current != pressed)
                {
                    Notify(t.current, "OnDrop", pressed);
                }
                else if (t.current == pressed && t.totalDelta.magnitude < clickThreshold)
                {
                    float now = Time.realtimeSinceStartup;
                    bool twice = t.clicked == pressed && t.clickTime >= 0f && now - t.clickTime < DoubleClickTime;
                    Notify(pressed, "OnClick", null);
                    if (twice)
                        Notify(pressed, "OnDoubleClick", null);
                    t.clicked = twice ? null : pressed;
                    t.clickTime = twice ? -1f : now;
                }
            }
            t.pressed = null;
            t.dragStarted = false;
        }
    }

    // The object under the screen point, seen through the enabled UICameras, highest depth first;
    // else fallThrough. Sets currentCamera to the camera that saw it.
    GameObject Find(Vector2 pos)
    {
        var cameras = new List<UICamera>(mList);
        cameras.Sort((a, b) => Depth(b).CompareTo(Depth(a)));
        foreach (UICamera uc in cameras)
        {
            Camera cam = uc.camera;
            if (cam == null || !cam.enabled)
                continue;
            RaycastHit hit;
            Ray ray = cam.ScreenPointToRay(new Vector3(pos.x, pos.y, 0f));
            if (Physics.Raycast(ray, out hit, cam.farClipPlane, cam.cullingMask & uc.eventReceiverMask))
            {
                currentCamera = cam;
                return hit.collider.gameObject;
            }
        }
        currentCamera = camera;
        return fallThrough;
    }

    static float Depth(UICamera uc)
    {
        Camera cam = uc.camera;
        return cam != null ? cam.depth : float.MinValue;
    }

    static void Notify(GameObject go, string message, object value)
    {
        if (go == null || !go.activeInHierarchy)
            return;
        if (value == null)
            go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        else
            go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
    }
}
