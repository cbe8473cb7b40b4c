using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Blocksters.MathLib;
using UnityEngine;

namespace Blocksters.Terrain.chunk
{
    /// <summary>
    /// Where a world keeps its seed, its named values and its changed chunks. The Load methods
    /// throw for a key that was never saved (or was deleted); callers rely on that.
    /// </summary>
    public interface IWorldPersistence
    {
        string seed { get; }

        string LoadString(string key);
        Vector3 Load(string key);
        float LoadFloat(string key);

        void Save(string key, string value);
        void Save(string key, Vector3 value);
        void Save(string key, float value);
        void Delete(string key);

        /// <summary>The saved cells of the chunk at origin, or null if it was never saved.</summary>
        byte[] LoadChunk(Vector3i origin);
        void SaveChunk(Vector3i origin, byte[] cells);
    }

    /// <summary>Keeps a world in memory only, for the menu and for worlds that are not kept.</summary>
    public class MemoryWorldPersistence : IWorldPersistence
    {
        private readonly string worldSeed;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly Dictionary<Vector3i, byte[]> chunks = new Dictionary<Vector3i, byte[]>();

        public MemoryWorldPersistence(string seed)
        {
            worldSeed = seed;
        }

        public string seed
        {
            get { return worldSeed; }
        }

        private object Get(string key)
        {
            lock (values)
            {
                object value;
                if (!values.TryGetValue(key, out value))
                    throw new KeyNotFoundException("Nothing saved under " + key);
                return value;
            }
        }

        private void Set(string key, object value)
        {
            lock (values)
            {
                values[key] = value;
            }
        }

        public string LoadString(string key) { return (string)Get(key); }
        public Vector3 Load(string key) { return (Vector3)Get(key); }
        public float LoadFloat(string key) { return (float)Get(key); }

        public void Save(string key, string value) { Set(key, value); }
        public void Save(string key, Vector3 value) { Set(key, value); }
        public void Save(string key, float value) { Set(key, value); }

        public void Delete(string key)
        {
            lock (values)
            {
                values.Remove(key);
            }
        }

        public byte[] LoadChunk(Vector3i origin)
        {
            lock (chunks)
            {
                byte[] cells;
                chunks.TryGetValue(origin, out cells);
                return cells;
            }
        }

        public void SaveChunk(Vector3i origin, byte[] cells)
        {
            lock (chunks)
            {
                chunks[origin] = cells;
            }
        }
    }

    /// <summary>
    /// Keeps a world in a folder: its seed in seed.txt, each value as text in values/KEY and each
    /// changed chunk in chunks/X_Y_Z.chunk (X, Y, Z its origin). Opening a folder without seed.txt
    /// throws; Create makes a new world folder.
    /// </summary>
    public class FSWorldPersistence : IWorldPersistence
    {
        private const string SeedFile = "seed.txt";
        private readonly DirectoryInfo folder;
        private readonly string worldSeed;
        private readonly object fileLock = new object();

        public FSWorldPersistence(DirectoryInfo folder)
        {
            this.folder = folder;
            string seedPath = Path.Combine(folder.FullName, SeedFile);
            if (!File.Exists(seedPath))
                throw new IOException("No world in " + folder.FullName);
            worldSeed = File.ReadAllText(seedPath);
        }

        /// <summary>Makes folder a new world with the given seed; throws if it already holds one.</summary>
        public static FSWorldPersistence Create(DirectoryInfo folder, string seed)
        {
            string seedPath = Path.Combine(folder.FullName, SeedFile);
            if (File.Exists(seedPath))
                throw new IOException("A world already exists in " + folder.FullName);
            Directory.CreateDirectory(folder.FullName);
            File.WriteAllText(seedPath, seed);
            return new FSWorldPersistence(folder);
        }

        public string seed
        {
            get { return worldSeed; }
        }

        private string ValuePath(string key)
        {
            if (key.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || key == "." || key == "..")
                throw new ArgumentException("Invalid key " + key);
            return Path.Combine(folder.FullName, "values", key);
        }

        private string ChunkPath(Vector3i origin)
        {
            return Path.Combine(folder.FullName, "chunks", origin.X + "_" + origin.Y + "_" + origin.Z + ".chunk");
        }

        private void Write(string path, byte[] bytes)
        {
            lock (fileLock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                // Written aside first so a crash never leaves half a file.
                string temp = path + ".tmp";
                File.WriteAllBytes(temp, bytes);
                File.Move(temp, path, true);
            }
        }

        public string LoadString(string key)
        {
            lock (fileLock)
            {
                // Throws FileNotFoundException for a key never saved.
                return File.ReadAllText(ValuePath(key));
            }
        }

        public Vector3 Load(string key)
        {
            string[] parts = LoadString(key).Split(' ');
            if (parts.Length != 3)
                throw new FormatException("Not a vector under " + key);
            return new Vector3(ParseFloat(parts[0]), ParseFloat(parts[1]), ParseFloat(parts[2]));
        }

        public float LoadFloat(string key)
        {
            return ParseFloat(LoadString(key));
        }

        public void Save(string key, string value)
        {
            Write(ValuePath(key), System.Text.Encoding.UTF8.GetBytes(value ?? ""));
        }

        public void Save(string key, Vector3 value)
        {
            Save(key, FormatFloat(value.x) + " " + FormatFloat(value.y) + " " + FormatFloat(value.z));
        }

        public void Save(string key, float value)
        {
            Save(key, FormatFloat(value));
        }

        public void Delete(string key)
        {
            lock (fileLock)
            {
                File.Delete(ValuePath(key));
            }
        }

        public byte[] LoadChunk(Vector3i origin)
        {
            lock (fileLock)
            {
                string path = ChunkPath(origin);
                return File.Exists(path) ? File.ReadAllBytes(path) : null;
            }
        }

        public void SaveChunk(Vector3i origin, byte[] cells)
        {
            Write(ChunkPath(origin), cells);
        }

        private static float ParseFloat(string text)
        {
            return float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private static string FormatFloat(float value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }
    }
}
