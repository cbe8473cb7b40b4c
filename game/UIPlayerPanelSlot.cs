/*
 * Clicking an occupied slot first empties it with the grab sound, then selects it as the equipment
 * target like its base.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIPlayerPanelSlot : UIEquipmentSlot
{
    public override void OnClick()
    {
        if (observedItem != null)
        {
            Replace(null);
            if (settings.enableSound) NGUITools.PlaySound(grabSound);
            UpdateCursor();
        }

        base.OnClick ();
    }
}
