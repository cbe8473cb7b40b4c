/*
 * Stand-in for the Unity engine's Application, Time and Debug. Time is advanced by the frame loop
 * (a fixed step of 1/captureFramerate seconds, scaled by timeScale; realtimeSinceStartup also
 * moves with the real time spent within a frame); the log goes to the console
 * and to logMessageReceived. persistentDataPath comes from the UNITY_PERSISTENT_DATA_PATH
 * environment variable (or the start's option), so each run can use its own folder.
 */
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        OSXWebPlayer = 3,
        OSXDashboardPlayer = 4,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        XBOX360 = 10,
        PS3 = 9,
        Android = 11,
        NaCl = 12,
        LinuxPlayer = 13,
        FlashPlayer = 15
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch,
        English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic,
        Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese,
        Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, Unknown
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static class Application
    {
        static string dataPath;

        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static string loadedLevelName;
        public static int loadedLevel = -1;
        public static bool quitRequested;
        public static event LogCallback logMessageReceived;

        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                    if (string.IsNullOrEmpty(dataPath))
                        dataPath = Path.Combine(Path.GetTempPath(), "unity-player-data");
                }
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            // Setting the path works only in this stub; in Unity, persistentDataPath is read-only.
            set { dataPath = value; }
        }

        public static bool isPlaying
        {
            // This is always true here, unlike Unity, where it is false while the editor is not in
            // play mode.
            get { return true; }
        }

        public static void LoadLevel(string name)
        {
            Levels.Load(name);
        }

        public static void LoadLevel(int index)
        {
            Levels.Load(Levels.NameOf(index));
        }

        public static void Quit()
        {
            // Unity's Quit closes the player; here it only logs and sets quitRequested.
            Debug.Log("Application.Quit");
            quitRequested = true;
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL " + url);
        }

        internal static void Report(string message, string stackTrace, LogType type)
        {
            LogCallback callback = logMessageReceived;
            if (callback != null)
                callback(message, stackTrace, type);
        }
    }

    public static class Time
    {
        public static int captureFramerate = 50;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float smoothDeltaTime { get; internal set; }
        static float realStart;
        static readonly System.Diagnostics.Stopwatch inFrame = System.Diagnostics.Stopwatch.StartNew();
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; internal set; }

        // The loop's clock, which also moves with the real time spent within a frame.
        public static float realtimeSinceStartup
        {
            get { return realStart + (float)inFrame.Elapsed.TotalSeconds; }
        }

        internal static void Advance()
        {
            float step = 1f / Math.Max(1, captureFramerate);
            deltaTime = step * timeScale;
            smoothDeltaTime = deltaTime;
            // Any fixedDeltaTime the game sets is overwritten every frame with the capture step,
            // unlike Unity, which keeps the value that was set.
            fixedDeltaTime = step;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
            realStart = Math.Max(realStart + step, realtimeSinceStartup);
            inFrame.Restart();
            frameCount++;
        }
    }

    public static class Debug
    {
        static readonly object consoleLock = new object();

        public static bool isDebugBuild
        {
            // This is always false here; Unity gives true in the editor and in development builds.
            get { return false; }
        }

        static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (consoleLock)
                Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            // Listeners get an empty stack trace here, whereas Unity passes the stack trace of the
            // logging call.
            Application.Report(text, "", type);
        }

        public static void Log(object message)
        {
            Write(message, LogType.Log);
        }

        public static void Log(object message, Object context)
        {
            Write(message, LogType.Log);
        }

        public static void LogWarning(object message)
        {
            Write(message, LogType.Warning);
        }

        public static void LogWarning(object message, Object context)
        {
            Write(message, LogType.Warning);
        }

        public static void LogError(object message)
        {
            Write(message, LogType.Error);
        }

        public static void LogError(object message, Object context)
        {
            Write(message, LogType.Error);
        }

        public static void LogException(Exception exception)
        {
            Write(exception, LogType.Exception);
        }

        public static void Break()
        {
        }
    }
}
