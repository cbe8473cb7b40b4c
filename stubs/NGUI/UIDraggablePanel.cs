/*
 * Stand-in for NGUI's UIDraggablePanel, the scrolled view whose contents the player drags. Nothing
 * scrolls here and there are no scrollbars: Start (public, as callers start it themselves) notes
 * where the panel starts, and ResetPosition puts it back there.
 */
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
    [SerializeField] bool mStarted;
    [SerializeField] Vector3 mStartPosition;

    public void Start()
    {
        if (mStarted)
            return;
        mStarted = true;
        mStartPosition = transform.localPosition;
    }

    public int scrollbarUpdates;

    // Would fit the scrollbars to the contents; there are none: it only counts the calls.
    public void UpdateScrollbars(bool recalculateBounds)
    {
        scrollbarUpdates++;
    }

    public void ResetPosition()
    {
        Start();
        transform.localPosition = mStartPosition;
    }
}
