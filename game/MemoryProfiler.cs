/*
 * Every seconds seconds, logs the count loaded Unity objects with the largest runtime memory size,
 * largest first, with each log entry linked to its object.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MemoryProfiler : MonoBehaviour
{
    public int count = 10;
    public int seconds = 60;

    void Start()
    {
        Debug.Log("Logging object count");
        StartCoroutine(loop());
    }

    IEnumerator<WaitForSeconds> loop()
    {
        while (true)
        {
            DumpTop(count);
            yield return new WaitForSeconds(seconds);
        }
    }

    void DumpTop(int n)
    {
        var objects = Resources.FindObjectsOfTypeAll(typeof(UnityEngine.Object));
        // Ranks every loaded object, assets included, by its runtime size and keeps the first n.
        var topObjects = objects.OrderByDescending(i => Profiler.GetRuntimeMemorySize(i)).Take(n);

        foreach (UnityEngine.Object obj in topObjects)
        {
            Debug.Log(string.Format("{0} {1} consumes {2} bytes", obj.GetType().Name, obj.name, Profiler.GetRuntimeMemorySize(obj)), obj);
        }
    }
}
