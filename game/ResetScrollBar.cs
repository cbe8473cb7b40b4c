/*
 * Each time the object is enabled, waits until the end of the frame and then tells the NGUI
 * draggable panel to update its scrollbars.
 */
using UnityEngine;
using System.Collections;

public class ResetScrollBar : MonoBehaviour {

    public UIDraggablePanel mDrag;



    void OnEnable()
    {
        StartCoroutine(Repos());

    }



    public IEnumerator Repos()
    {
        yield return new WaitForEndOfFrame();
        if (mDrag != null)
        {
            mDrag.UpdateScrollbars(true);
        }
        
    }
}
