/*
 * Lets keys 1 to 4, on the top row or the keypad, act on key release as clicks on the slot widgets
 * at child indexes 0 to 3.
 */
using UnityEngine;

public class UIQuickSlotStorage : UIItemStorage
{
    void ClickItem(int index) {
        Debug.Log ("Pressing quick slot " + index);

        GameObject slot = transform.GetChild(index).gameObject;

        if (slot != null ) {
            // SendMessage runs the slot's OnClick as if it were clicked, so the key goes through
            // the same split and tap handling.
            slot.SendMessage ("OnClick");
        }
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Keypad1) || Input.GetKeyUp(KeyCode.Alpha1)) {
            ClickItem(0);
        }

        if (Input.GetKeyUp(KeyCode.Keypad2) || Input.GetKeyUp(KeyCode.Alpha2)) {
            ClickItem(1);
        }

        if (Input.GetKeyUp(KeyCode.Keypad3) || Input.GetKeyUp(KeyCode.Alpha3)) {
            ClickItem(2);
        }

        if (Input.GetKeyUp(KeyCode.Keypad4) || Input.GetKeyUp(KeyCode.Alpha4)) {
            ClickItem(3);
        }
    }
}
