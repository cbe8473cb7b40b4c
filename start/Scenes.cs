// The level builders: each creates its level's objects and components in code and sets the
// references the inspector would hold, as the missing scene files would. Each part of the game
// adds its objects to the level in its own file; Level holds what the parts share.
using UnityEngine;

public static partial class Scenes
{
    // The objects of the level being built that other parts refer to.
    public partial class Level
    {
        public TerrainLoader terrain;
        public GameObject player;
        public Camera camera;
        public GameObject ui;
    }

    public static Level Current;

    public static void Register()
    {
        Levels.Add("Menu", Menu);
        Levels.Add("PlayingMobile", PlayingMobile);
        Levels.Add("Exit", Exit);
    }

    public static void PlayingMobile()
    {
        Level level = Current = new Level();
        Make("LangSwitcher").AddComponent<LangSwitcher>();
        Make("Log").AddComponent<ConfigureLog4net>();
        level.terrain = Terrain(level, null, null);
        Player(level);
        level.terrain.player = level.player.transform;
        ColliderLoader(level);
        Hud(level);
    }

    public static GameObject Make(string name, Transform parent = null, string tag = null)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent;
            go.transform.localPosition = Vector3.zero;
        }
        if (tag != null)
            go.tag = tag;
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component
    {
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }
}
