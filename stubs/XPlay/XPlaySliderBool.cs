/*
 * Stand-in for the device plug-in that reports whether a phone's slide-out game pad is open. No
 * such device here: the pad counts as closed unless a script or test sets sliderOpen.
 */
using UnityEngine;

public class XPlaySliderBool : MonoBehaviour
{
    public bool sliderOpen;

    // The on-screen navigation is shown while the pad is slid out.
    public bool IsNavigationVisible()
    {
        return sliderOpen;
    }
}
