/*
 * Stand-in for the Unity engine's Input and Screen: state that the start and the tests set (keys,
 * buttons, axes, the mouse, touches, acceleration; the screen's size, dpi and resolutions). A key
 * or button is "down" in the first frame it is held and "up" in the first frame it is released.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2,
        Joystick1Button0 = 350, Joystick1Button1, Joystick1Button2, Joystick1Button3
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public float deltaTime;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>();
        static readonly HashSet<string> before = new HashSet<string>();
        static readonly HashSet<string> frameHeld = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;
        public static Vector3 acceleration = new Vector3(0f, 0f, -1f);
        public static bool multiTouchEnabled;
        public static Touch[] touches = new Touch[0];

        // Host side: holds or releases a key, a mouse button ("mouse 0") or a named button.
        public static void Hold(KeyCode key, bool down)
        {
            Hold("key " + key, down);
        }

        public static void Hold(string button, bool down)
        {
            if (down)
                held.Add(button);
            else
                held.Remove(button);
        }

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        internal static void BeginFrame()
        {
            frameHeld.Clear();
            frameHeld.UnionWith(held);
        }

        internal static void EndFrame()
        {
            before.Clear();
            before.UnionWith(frameHeld);
        }

        static bool Now(string name)
        {
            return frameHeld.Contains(name) || (held.Contains(name) && !Levels.InFrame);
        }

        static bool Down(string name)
        {
            return Now(name) && !before.Contains(name);
        }

        static bool Up(string name)
        {
            return !Now(name) && before.Contains(name);
        }

        public static bool GetKey(KeyCode key)
        {
            return Now("key " + key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Down("key " + key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return Up("key " + key);
        }

        public static bool GetButton(string buttonName)
        {
            // Any name counts once it is held, while Unity throws for a button name that is not
            // set up in its input manager.
            return Now(buttonName);
        }

        public static bool GetMouseButton(int button)
        {
            return Now("mouse " + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return Down("mouse " + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return Up("mouse " + button);
        }

        public static float GetAxis(string axisName)
        {
            float value;
            // The set value comes back at once with no smoothing, and an unknown axis gives 0,
            // whereas Unity smooths keyboard axes and throws for an axis that is not set up.
            return axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
    }

    public static class Screen
    {
        public static int width = 1024;
        public static int height = 768;
        public static float dpi = 160f;
        public static bool fullScreen;
        public static bool lockCursor;
        public static Resolution[] resolutions =
        {
            new Resolution { width = 800, height = 600, refreshRate = 60 },
            new Resolution { width = 1024, height = 768, refreshRate = 60 },
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 }
        };

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The new size applies at once here, while Unity switches resolution when the current
            // frame has finished.
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }
}
