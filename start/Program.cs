// The host's part: registers the levels (Menu, PlayingMobile, Exit), loads Menu and runs the
// frame loop for the number of frames given on the command line (300 by default), keeping pace
// with the engine's clock. Options: --data <folder> for persistentDataPath, --fast to not wait.
using System;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        int frames = 300;
        bool fast = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length)
                Application.persistentDataPath = args[++i];
            else if (args[i] == "--fast")
                fast = true;
            else
                frames = int.Parse(args[i]);
        }
        Scenes.Register();
        Application.LoadLevel("Menu");
        for (int i = 0; i < frames && !Application.quitRequested; i++)
        {
            Levels.Frame();
            if (!fast)
                Thread.Sleep(1000 / Time.captureFramerate);
        }
        Levels.Quit();
        Debug.Log("Ran " + Time.frameCount + " frames, last level " + Application.loadedLevelName);
        return 0;
    }
}
