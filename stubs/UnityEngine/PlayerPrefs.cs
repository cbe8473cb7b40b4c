/*
 * Stand-in for the Unity engine's PlayerPrefs and Resources. The preferences are kept in a file
 * (PlayerPrefs.json) under Application.persistentDataPath, written on every change and read
 * again when that path changes. Resources.Load finds the prefab assets the level builders
 * register, then text and image files in the game's Resources folder beside the program.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Every SetInt, SetFloat, SetString, DeleteKey and DeleteAll writes the file at once, where
    /// Unity keeps changes in memory until Save or quit.
    /// </summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static string loadedFrom;
        static readonly object sync = new object();

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        static Store Current()
        {
            string path = FilePath;
            if (store == null || loadedFrom != path)
            {
                loadedFrom = path;
                store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
            }
            return store;
        }

        static void Write()
        {
            File.WriteAllText(loadedFrom, JsonSerializer.Serialize(store));
        }

        static void Set<T>(Func<Store, Dictionary<string, T>> table, string key, T value)
        {
            lock (sync)
            {
                Store s = Current();
                s.ints.Remove(key);
                s.floats.Remove(key);
                s.strings.Remove(key);
                table(s)[key] = value;
                Write();
            }
        }

        static T Get<T>(Func<Store, Dictionary<string, T>> table, string key, T defaultValue)
        {
            lock (sync)
            {
                T value;
                return table(Current()).TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static void SetInt(string key, int value)
        {
            Set(s => s.ints, key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(s => s.floats, key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(s => s.strings, key, value);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(s => s.ints, key, defaultValue);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Get(s => s.floats, key, defaultValue);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(s => s.strings, key, defaultValue);
        }

        public static bool HasKey(string key)
        {
            lock (sync)
            {
                Store s = Current();
                return s.ints.ContainsKey(key) || s.floats.ContainsKey(key) || s.strings.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (sync)
            {
                Store s = Current();
                s.ints.Remove(key);
                s.floats.Remove(key);
                s.strings.Remove(key);
                Write();
            }
        }

        public static void DeleteAll()
        {
            lock (sync)
            {
                Current();
                store = new Store();
                Write();
            }
        }

        public static void Save()
        {
            lock (sync)
            {
                Current();
                Write();
            }
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
        public byte[] bytes { get; internal set; }
    }

    /// <summary>
    /// Always done at once, where Unity's operations finish over later frames.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone
        {
            get { return true; }
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void Register(string path, Object asset)
        {
            assets[path] = asset;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        /// <summary>
        /// Unlike Unity, only registered assets, Texture2D from .png files and TextAsset from other
        /// files are found, and each load from a file makes a new object rather than returning the
        /// one already loaded.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (assets.TryGetValue(path, out asset) && systemTypeInstance.IsInstanceOfType(asset))
                return asset;
            foreach (string file in Candidates(path))
            {
                if (systemTypeInstance.IsAssignableFrom(typeof(Texture2D)) && file.EndsWith(".png"))
                {
                    var tex = new Texture2D(2, 2);
                    tex.LoadImage(File.ReadAllBytes(file));
                    tex.name = Path.GetFileNameWithoutExtension(file);
                    return tex;
                }
                if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && !file.EndsWith(".png"))
                {
                    byte[] data = File.ReadAllBytes(file);
                    return new TextAsset { name = Path.GetFileNameWithoutExtension(file), bytes = data, text = System.Text.Encoding.UTF8.GetString(data) };
                }
            }
            return null;
        }

        static IEnumerable<string> Candidates(string path)
        {
            string full = Path.Combine(folder, path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
                yield break;
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
                yield return file;
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var found = new List<Object>(Object.FindObjectsOfType(type));
            foreach (Object asset in assets.Values)
                if (type.IsInstanceOfType(asset) && !found.Contains(asset))
                    found.Add(asset);
            return found.ToArray();
        }

        // The assets unloaded so far (nothing is freed).
        public static readonly List<Object> unloaded = new List<Object>();

        public static void UnloadAsset(Object assetToUnload)
        {
            unloaded.Add(assetToUnload);
        }

        /// <summary>
        /// Nothing is freed; the operation is done at once.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }
    }
}
