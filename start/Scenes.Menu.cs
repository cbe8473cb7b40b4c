// The menu part of the levels: the Menu level (the world list and its panels over the terrain
// backdrop) and the Exit level.
using UnityEngine;

public static partial class Scenes
{
    public static void Menu()
    {
        Level level = Current = new Level();
        Make("LangSwitcher").AddComponent<LangSwitcher>();
        level.camera = Make("Main Camera", null, "MainCamera").AddComponent<Camera>();
        level.camera.transform.position = new Vector3(0, 40, 0);
        level.terrain = Terrain(level, "Menu", level.camera.transform);
    }

    public static void Exit()
    {
        Current = new Level();
    }
}
