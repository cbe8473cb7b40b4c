/*
 * A stopwatch started on construction. Lap logs the total ticks since then without resetting and
 * stops the watch while logging; stop logs and leaves it stopped.
 */
using UnityEngine;
using System.Diagnostics;

public class SWProfiler
{
    private string name;
    private Stopwatch sw = new Stopwatch();

    public SWProfiler(string name)
    {
        sw.Start();
        this.name = name;
    }

    public void lap(string message)
    {
        sw.Stop();
        UnityEngine.Debug.Log(name + ": " + message + " " + sw.ElapsedTicks);
        sw.Start();
    }

    public void stop(string message)
    {
        sw.Stop();
        UnityEngine.Debug.Log(name + ": " + message + " " + sw.ElapsedTicks);
    }
}
