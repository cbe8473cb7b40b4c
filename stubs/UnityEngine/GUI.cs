/*
 * Stand-in for the Unity engine's immediate-mode GUI (GUI, GUILayout, Event, GUIUtility, styles
 * and skins) and GUITexture. Nothing is drawn. OnGUI runs once a frame with one event: mouseDown
 * or mouseUp when the left mouse button went down or up in that frame, else repaint. Controls
 * drawn at a Rect are hit by the mouse; layout controls have no place on a screen, so the host
 * clicks one by its text with GUI.Click, for the next frame. Each drawn control is recorded
 * (drawn) with the GUI.matrix it was drawn under (drawnMatrices).
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public enum EventType
    {
        mouseDown = 0,
        mouseUp = 1,
        mouseDrag = 3,
        keyDown = 4,
        keyUp = 5,
        repaint = 7,
        layout = 8,
        MouseDown = 0,
        MouseUp = 1,
        Repaint = 7,
        Layout = 8
    }

    public enum FocusType
    {
        Native = 0,
        Keyboard = 1,
        Passive = 2
    }

    public enum ScaleMode
    {
        StretchToFill = 0,
        ScaleAndCrop = 1,
        ScaleToFit = 2
    }

    public class Event
    {
        public static Event current = new Event();
        public EventType type = EventType.repaint;
        public Vector2 mousePosition;

        /// <summary>
        /// The control ID is ignored and the frame's single event type is returned, unlike Unity,
        /// which filters the event type for the given control.
        /// </summary>
        public EventType GetTypeForControl(int controlID)
        {
            return type;
        }
    }

    public static class GUIUtility
    {
        static int nextControl;
        public static int hotControl;

        public static int GetControlID(int hint, FocusType focus)
        {
            return ++nextControl;
        }

        internal static void Reset()
        {
            nextControl = 0;
        }

        // Turns what is drawn next by angle degrees (clockwise on the screen) about the pivot.
        public static void RotateAroundPivot(float angle, Vector2 pivot)
        {
            GUI.matrix = Matrix4x4.Translate(pivot) * Matrix4x4.Rotate(Quaternion.Euler(0f, 0f, angle)) * Matrix4x4.Translate(-pivot) * GUI.matrix;
        }
    }

    public class GUIContent
    {
        public string text;
        public Texture image;
        public string tooltip;

        public GUIContent()
        {
        }

        public GUIContent(string text)
        {
            this.text = text;
        }

        public GUIContent(Texture image)
        {
            this.image = image;
        }

        public GUIContent(string text, Texture image)
        {
            this.text = text;
            this.image = image;
        }
    }

    public class GUIStyle
    {
        public string name = "";
        public int fontSize;
        public float fixedHeight;
        public Font font;

        public GUIStyle()
        {
        }

        /// <summary>
        /// Only these four fields are copied here, while Unity's copy constructor copies the whole
        /// style.
        /// </summary>
        public GUIStyle(GUIStyle other)
        {
            name = other.name;
            fontSize = other.fontSize;
            fixedHeight = other.fixedHeight;
            font = other.font;
        }

        public static GUIStyle none
        {
            get { return new GUIStyle { name = "none" }; }
        }

        /// <summary>
        /// This returns fixedHeight when it is set, and otherwise max(fontSize, 12) + 8 whatever
        /// the content and width, for example 20 for fontSize 0 and 30 for fontSize 22. Unity
        /// measures the content in the style's font instead.
        /// </summary>
        public float CalcHeight(GUIContent content, float width)
        {
            return fixedHeight > 0 ? fixedHeight : Mathf.Max(fontSize, 12) + 8;
        }

        public static implicit operator GUIStyle(string str)
        {
            return GUI.skin.GetStyle(str);
        }
    }

    public class Font : Object
    {
    }

    public class GUISkin : ScriptableObject
    {
        public Font font;
        public GUIStyle box = new GUIStyle { name = "box" };
        public GUIStyle label = new GUIStyle { name = "label" };
        public GUIStyle button = new GUIStyle { name = "button" };
        public GUIStyle toggle = new GUIStyle { name = "toggle" };
        public GUIStyle horizontalSlider = new GUIStyle { name = "horizontalslider" };
        public GUIStyle[] customStyles = new GUIStyle[0];

        /// <summary>
        /// A name found nowhere gives a new style with that name here, whereas Unity reports the
        /// missing style. Built-in names match ignoring case, custom ones only exactly.
        /// </summary>
        public GUIStyle GetStyle(string styleName)
        {
            foreach (GUIStyle s in new[] { box, label, button, toggle, horizontalSlider })
                if (string.Equals(s.name, styleName, System.StringComparison.OrdinalIgnoreCase))
                    return s;
            foreach (GUIStyle s in customStyles)
                if (s.name == styleName)
                    return s;
            return new GUIStyle { name = styleName };
        }
    }

    public sealed class GUILayoutOption
    {
        internal float value;
    }

    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
        public static Color color = Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static int depth;
        static readonly HashSet<string> clicks = new HashSet<string>();
        static readonly HashSet<string> frameClicks = new HashSet<string>();
        public static readonly List<string> drawn = new List<string>();
        public static readonly List<Matrix4x4> drawnMatrices = new List<Matrix4x4>();

        // Host side: clicks the layout control with this text in the next frame.
        public static void Click(string text)
        {
            clicks.Add(text);
        }

        internal static bool Clicked(string text)
        {
            return text != null && frameClicks.Contains(text);
        }

        internal static void BeginFrame()
        {
            frameClicks.Clear();
            frameClicks.UnionWith(clicks);
            clicks.Clear();
            drawn.Clear();
            drawnMatrices.Clear();
            GUIUtility.Reset();
            Event e = Event.current;
            e.mousePosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            e.type = Input.GetMouseButtonDown(0) ? EventType.mouseDown : Input.GetMouseButtonUp(0) ? EventType.mouseUp : EventType.repaint;
        }

        internal static void Draw(string what)
        {
            drawn.Add(what);
            drawnMatrices.Add(matrix);
        }

        static bool Hit(Rect position)
        {
            return Event.current.type == EventType.mouseUp && position.Contains(Event.current.mousePosition);
        }

        public static void Label(Rect position, string text)
        {
            Draw(text);
        }

        public static void Label(Rect position, GUIContent content, GUIStyle style)
        {
            Draw(content.text);
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Draw(text);
        }

        public static void Box(Rect position, string text)
        {
            Draw(text);
        }

        public static void Box(Rect position, string text, GUIStyle style)
        {
            Draw(text);
        }

        public static bool Button(Rect position, string text)
        {
            Draw(text);
            return Hit(position) || Clicked(text);
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            Draw(image != null ? image.name : "");
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
        {
            DrawTexture(position, image);
        }

        public static int SelectionGrid(Rect position, int selected, GUIContent[] contents, int xCount, GUIStyle style)
        {
            if (Event.current.type != EventType.mouseUp || !position.Contains(Event.current.mousePosition) || contents.Length == 0)
                return selected;
            int rows = (contents.Length + xCount - 1) / xCount;
            int col = (int)((Event.current.mousePosition.x - position.x) / position.width * xCount);
            int row = (int)((Event.current.mousePosition.y - position.y) / position.height * rows);
            return Mathf.Clamp(row * xCount + col, 0, contents.Length - 1);
        }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption { value = width };
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption { value = height };
        }

        /// <summary>
        /// The layout groups do nothing here, so controls get no position, unlike Unity, which
        /// arranges the controls inside a group in a row or a column.
        /// </summary>
        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void BeginVertical(params GUILayoutOption[] options)
        {
        }

        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options)
        {
        }

        public static void EndVertical()
        {
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
            GUI.Draw(text);
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            GUI.Draw(text);
            return GUI.Clicked(text);
        }

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
        {
            GUI.Draw(text);
            return GUI.Clicked(text) ? !value : value;
        }

        /// <summary>
        /// The value is only clamped to the range and nothing is recorded in drawn, unlike Unity,
        /// which draws the slider and lets the user drag it.
        /// </summary>
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
        {
            return Mathf.Clamp(value, Mathf.Min(leftValue, rightValue), Mathf.Max(leftValue, rightValue));
        }
    }

    // A screen-space texture placed by its transform (0..1 of the screen) and its pixel inset.
    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;

        public bool HitTest(Vector3 screenPosition)
        {
            Vector3 p = transform.position;
            var area = new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height);
            return enabled && gameObject.activeInHierarchy && area.Contains(screenPosition);
        }
    }
}
