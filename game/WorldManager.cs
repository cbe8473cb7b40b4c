/*
 * Checks world names and creates, loads and lists world storage. ValidateName accepts a name only
 * if every character is in ValidCharacters and the name has no directory part. A world is a folder
 * under Application.persistentDataPath held by FSWorldPersistence, and WorldDescription carries
 * what the menus show for each world.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Blocksters.Terrain.chunk;
using UnityEngine;

public class WorldManager : MonoBehaviour
{
    /// <summary>
    /// Whitelist of allowed name characters, checked one at a time in ValidateName.
    /// </summary>
    private const string ValidCharacters = "" +
                                          "¦¦EEE" +
                                          "ĚĚĚĚĚĚĚĊĊĊĊĊĂĂĂĂĂĂÓÓÓÓÓÓÓŇŇŇŇŇŇŇŽŽŽŽŽŽ\\\\\\\\\\\\©©©ČŔŔ{{{{{{{{ÇÇÇÇÇÇĐĐĐš««±±±±±±ĉ" +
                                          "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789_. ";

    public IAPManager iap;

    void ValidateName(String text)
    {
        //Just delete the stuff that shouldn't be there
        String fileName = Path.GetFileName(text);

        //Ensure that there is not .. or / in the name
        foreach (char c in text)
        {
            if (!ValidCharacters.Contains("" + c))
            {
                throw new Exception("Invalid character " + c + " in world name.");
            }
        }
        // GetFileName keeps only the last path segment, so a name such as "saves/x" would become
        // "x" and fail this comparison; ".", ".." and "" name no folder of their own.
        if (fileName != text || fileName.Trim('.') == "")
        {
            throw new Exception("Invalid world name: " + text);
        }
    }

    /// <summary>
    /// The menus use provisioned to decide between loading and unlocking a world, and use
    /// lastAccessTime to order the world list.
    /// </summary>
    public class WorldDescription
    {
        public String name;
        public bool provisioned;
        public String path;
        public DateTime lastAccessTime;
        public string seed;
    }

    public IWorldPersistence Create(String name, String seed, String mode)
    {
        // The seed builds the store, and the mode is saved under the key mode that TerrainLoader
        // reads.
        ValidateName(name);
        DirectoryInfo d = new DirectoryInfo(Path.Combine(Application.persistentDataPath, name));
        if (d.Exists)
        {
            throw new Exception("World " + name + " already exists.");
        }
        FSWorldPersistence wp = FSWorldPersistence.Create(d, seed);
        //Save mode
        wp.Save("mode", mode);
        return wp;
    }

    public IWorldPersistence Load(String name)
    {
        return new FSWorldPersistence(new DirectoryInfo(Path.Combine(Application.persistentDataPath, name)));
    }

    private String getSeed(DirectoryInfo d)
    {
        try
        {

            FSWorldPersistence wp = new FSWorldPersistence(d);
            return wp.seed;
        }
        catch (Exception)
        {
            // Any failure to open the folder yields null instead of an exception.
            return null;
        }
    }

    public List<WorldDescription> List()
    {
        List<WorldDescription> worlds = new List<WorldDescription>();
        foreach (DirectoryInfo d in new DirectoryInfo(Application.persistentDataPath).GetDirectories())
        {
            // A folder without a world (such as the screenshots) has no seed.
            String seed = getSeed(d);
            if (seed != null)
            {
                worlds.Add(new WorldDescription { name = d.Name, path = d.FullName, seed = seed,
                    lastAccessTime = d.LastAccessTime, provisioned = iap.isProvisioned(seed) });
            }
        }
        return worlds;
    }

    public void Delete(String name)
    {
        ValidateName(name);
        Directory.Delete(Path.Combine(Application.persistentDataPath, name), true);
    }

    private static bool IsFull()
    {
        return false;
    }
}
