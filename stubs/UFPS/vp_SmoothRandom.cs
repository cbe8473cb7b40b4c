/*
 * Stand-in for the UFPS smooth random source used for camera shakes: a vector that wanders
 * smoothly with time, each axis within -0.5 and 0.5 around zero, faster with a higher speed.
 * Made of a few sine waves of unrelated frequencies per axis.
 */
using UnityEngine;

public static class vp_SmoothRandom
{
    public static Vector3 GetVector3Centered(float speed)
    {
        float t = Time.time * speed;
        return new Vector3(Wave(t, 0f), Wave(t, 11.3f), Wave(t, 27.9f));
    }

    static float Wave(float t, float phase)
    {
        float sum = Mathf.Sin(t * 1.00f + phase) + Mathf.Sin(t * 2.31f + phase * 1.7f) + Mathf.Sin(t * 3.77f + phase * 0.6f);
        return sum / 6f;
    }
}
