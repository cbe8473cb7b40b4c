/*
 * An immediate-mode popup list for OnGUI, meant to be called on each GUI event with the same state
 * variables. A mouse press inside the button rect takes the hot control and opens the list. The
 * list is drawn over the button as a one-column selection grid that writes the choice into
 * listEntry, and the next mouse release returns true once and closes it.
 */
using UnityEngine;

public class Popup
{
    static private int popupListHash = "PopupList".GetHashCode();

    public static bool List(Rect position, ref bool showList, ref int listEntry, GUIContent buttonContent, GUIContent[] listContent, GUIStyle listStyle)
    {
        // The strings turn into GUIStyles by name, using the skin's button and box styles.
        return List(position, ref showList, ref listEntry, buttonContent, listContent, "button", "box", listStyle);
    }

    public static bool List(Rect position, ref bool showList, ref int listEntry, GUIContent buttonContent, GUIContent[] listContent, GUIStyle buttonStyle, GUIStyle boxStyle, GUIStyle listStyle)
    {
        int controlID = GUIUtility.GetControlID(popupListHash, FocusType.Passive);
        bool done = false;
        switch (Event.current.GetTypeForControl(controlID))
        {
            case EventType.mouseDown:
                if (position.Contains(Event.current.mousePosition))
                {
                    GUIUtility.hotControl = controlID;
                    showList = true;
                }
                break;
            case EventType.mouseUp:
                if (showList)
                {
                    done = true;
                }
                break;
        }

        GUI.Label(position, buttonContent, buttonStyle);
        if (showList)
        {
            // Row height comes from the first entry, so every row gets that height.
            Rect listRect = new Rect(position.x,
                position.y,
                position.width,
                listStyle.CalcHeight(listContent[0], 1.0f) * listContent.Length);

            GUI.Box(listRect, "", boxStyle);
            listEntry = GUI.SelectionGrid(listRect, listEntry, listContent, 1, listStyle);
        }
        if (done)
        {
            showList = false;
        }

        return done;
    }
}
