/*
 * Stand-in for the motion blur image effect on a camera: only its switch (the behaviour's enabled
 * flag) and its quality step, which the settings set. Nothing is drawn.
 */
using UnityEngine;

public class MotionBlur : MonoBehaviour
{
    public int quality;
}
