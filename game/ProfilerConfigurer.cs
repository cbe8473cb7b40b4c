/*
 * Turns on Unity's Profiler at start, writing to logFile.
 */
using UnityEngine;

public class ProfilerConfigurer : MonoBehaviour
{
    public string logFile = "profiler.log";

    void Start()
    {
        Profiler.logFile = this.logFile;
        Profiler.enabled = true;
    }
}
