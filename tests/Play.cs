// Test helper: each test starts from an empty player with its own data folder, loads levels
// through the start's builders, runs frames and records the log.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    protected readonly List<string> Log = new List<string>();
    protected readonly string Data = Path.Combine(Path.GetTempPath(), "play-" + Guid.NewGuid().ToString("N"));

    protected Play()
    {
        Levels.Quit();
        Application.quitRequested = false;
        Application.persistentDataPath = Data;
        Directory.CreateDirectory(Data);
        Scenes.Register();
        Application.logMessageReceived += Record;
    }

    void Record(string message, string stack, LogType type)
    {
        lock (Log)
            Log.Add(type + ": " + message);
    }

    protected void Load(string level)
    {
        Application.LoadLevel(level);
    }

    protected void Frames(int n)
    {
        Levels.Run(n);
    }

    // Runs frames until the condition holds, waiting for the load thread in real time.
    protected void Until(Func<bool> condition, int seconds = 20)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (!condition())
        {
            Assert.True(DateTime.Now < end, "timed out");
            Levels.Frame();
            System.Threading.Thread.Sleep(1);
        }
    }

    // Holds the left mouse button for the given frames, then lets it go.
    protected void Press(int frames = 1)
    {
        Input.Hold("mouse 0", true);
        Frames(frames);
        Input.Hold("mouse 0", false);
        Frames(1);
    }

    // Presses the left mouse button at the object's place on the screen, as the camera shows it.
    protected void PressAt(Camera camera, Transform target)
    {
        Input.mousePosition = camera.WorldToScreenPoint(target.position);
        Assert.InRange(Input.mousePosition.x, 0f, Screen.width);
        Assert.InRange(Input.mousePosition.y, 0f, Screen.height);
        Press();
    }

    // Clicks a button as UICamera would: OnClick, which its UIButtonMessage turns into its handler.
    protected void Click(GameObject go)
    {
        go.SendMessage("OnClick");
        Frames(1);
    }

    protected static GameObject UI(string path)
    {
        return Scenes.Current.ui.transform.Find(path).gameObject;
    }

    protected void NoErrors()
    {
        Assert.DoesNotContain(Log, l => l.StartsWith("Error") || l.StartsWith("Exception"));
    }

    protected T Find<T>(string name) where T : Component
    {
        GameObject go = GameObject.Find(name);
        Assert.NotNull(go);
        return go.GetComponent<T>();
    }

    public virtual void Dispose()
    {
        Application.logMessageReceived -= Record;
        Levels.Quit();
        try
        {
            Directory.Delete(Data, true);
        }
        catch (IOException)
        {
        }
    }
}
