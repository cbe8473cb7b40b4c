/*
 * Stand-in for the UFPS timer: At runs a callback once after a delay in seconds, by a coroutine
 * on a hidden object made when first needed. A callback whose script was destroyed meanwhile is
 * not run.
 */
using System;
using System.Collections;
using UnityEngine;

public class vp_Timer : MonoBehaviour
{
    static vp_Timer runner;

    public static void At(float delay, Action callback)
    {
        if (callback == null)
            return;
        if (runner == null)
        {
            var go = new GameObject("vp_Timer");
            go.hideFlags = HideFlags.HideAndDontSave;
            runner = go.AddComponent<vp_Timer>();
        }
        runner.StartCoroutine(Run(delay, callback));
    }

    static IEnumerator Run(float delay, Action callback)
    {
        yield return new WaitForSeconds(delay);
        var owner = callback.Target as UnityEngine.Object;
        if (ReferenceEquals(owner, null) || owner != null)
            callback();
    }
}
