/*
 * Fills label with the first free default world name: "My World 1", then "My World 2" and so on.
 * If names 1 and 2 already exist, the result is "My World 3".
 */
using System.Linq;

using System;
using System.Collections.Generic;
using UnityEngine;

public class UniqueWorldName : MonoBehaviour {

    public WorldManager worldManager;
    public UILabel label;
	// Use this for initialization
    void Start () 
    {
        List<WorldManager.WorldDescription> worlds = worldManager.List();
        HashSet<String> worldNames = new HashSet<String>(from w in worlds select w.name);

        String name = "My World 1";
        int i = 2;
        while (worldNames.Contains(name))
        {
            name = "My World " + i;
            i++;
        }

        label.text = name;
    }
}
