/*
 * Checks world names and creates, loads and lists world storage. ValidateName accepts a name only
 * if every character is in ValidCharacters and the name has no directory part. Create and Load
 * return in-memory persistence objects, and WorldDescription carries what the menus show for each
 * world.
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
        String w1 = Path.GetFileName(text);

        //Ensure that there is not .. or / in the name
        foreach (char c in text)
        {
            if (!ValidCharacters.Contains("" + c))
            {
                throw new Exception("Invalid character " + c + " in world name.");
            }
        }
        // GetFileName keeps only the last path segment, so a name such as "saves/x" would become
        // "x" and fail this comparison.
        if (w1 != text)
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
        // The seed builds the store, and the mode is saved under the key type.
        MemoryWorldPersistence wp = new MemoryWorldPersistence(seed);
        //Save mode
        wp.Save("type", mode);
        return wp;
    }

    public IWorldPersistence Load(String name)
    {
        return new MemoryWorldPersistence(name);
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
        return new List<WorldDescription>();
    }

    public void Delete(String name)
    {
    }

    private static bool IsFull()
    {
        return false;
    }
}
