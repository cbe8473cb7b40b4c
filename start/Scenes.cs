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
        public GameObject settings;
        public GameObject inventory;
        public GameObject quests;
        public GameObject mobs;
        public GameObject items;
        public GameObject hand;
        public GameObject fallThrough;
        public Camera guiCamera;
        public Camera settingsCamera;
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
        // The UI root is made first, so leaving the level tears it down first: the storages save
        // while the terrain, whose mode picks their keys, and the player's equipment are there.
        level.ui = Make("UI Root");
        Make("LangSwitcher").AddComponent<LangSwitcher>();
        Make("Log").AddComponent<ConfigureLog4net>();
        level.terrain = Terrain(level, null, null);
        Player(level);
        level.terrain.player = level.player.transform;
        ColliderLoader(level);
        Hud(level);
        Core(level);
        // Each part first makes its objects, then points its components at the other parts'.
        BuildSettings(level);
        BuildInventory(level);
        // Made after the inventory window, so that its storages start before the quests open
        // their panel (which hides the window) at the start of a game.
        level.quests = Make("Quests", null, "Quests");
        BuildPlayer(level);
        BuildTools(level);
        BuildQuests(level);
        BuildCreatures(level);
        BuildSky(level);
        WireSettings(level);
        WireInventory(level);
        WirePlayer(level);
        WireTools(level);
        WireQuests(level);
        WireCreatures(level);
        WireSky(level);
        PanelLayers(level);
    }

    static partial void BuildSettings(Level level);
    static partial void BuildInventory(Level level);
    static partial void BuildPlayer(Level level);
    static partial void BuildTools(Level level);
    static partial void BuildQuests(Level level);
    static partial void BuildCreatures(Level level);
    static partial void BuildSky(Level level);
    static partial void WireSettings(Level level);
    static partial void WireInventory(Level level);
    static partial void WirePlayer(Level level);
    static partial void WireTools(Level level);
    static partial void WireQuests(Level level);
    static partial void WireCreatures(Level level);
    static partial void WireSky(Level level);

    // The objects that scripts find by name or tag, which the parts fill with their components.
    static void Core(Level level)
    {
        level.settings = Make("InventoryScript", null, "Settings");
        level.inventory = Make("Inventory", null, "Inventory");
        level.mobs = Make("MOBManager", null, "MOBManager");
        level.items = Make("Items");
        Make("LootSounds", null, "LootSounds").AddComponent<AudioSource>();
        level.hand = Make("Hand", level.camera.transform);
        level.guiCamera = OrthographicCamera(level, "GUI Camera");
        level.settingsCamera = Make("Settings Camera", level.ui.transform).AddComponent<Camera>();
        level.settingsCamera.enabled = false;
        level.settingsCamera.gameObject.AddComponent<UICamera>().enabled = false;
        // The panels that KillGUI shows with both cameras above off are on their own layer (see
        // PanelLayers), which only the panel camera sees; it stays on, above the HUD. The rest of
        // the UI is on a layer that only the two cameras above see, so no world object near the
        // UI root comes between them and the UI.
        Camera panels = OrthographicCamera(level, "Panel Camera");
        panels.cullingMask = 1 << PanelLayer;
        panels.depth = 1f;
        level.guiCamera.cullingMask = level.settingsCamera.cullingMask = 1 << UILayer;
        // Clicks on the game area fall through to the camera, above the hand that holds the tools.
        level.fallThrough = level.camera.gameObject;
        UICamera.fallThrough = level.fallThrough;
    }

    // An orthographic UI camera under the UI root, as NGUI's, with its UICamera; its size is the
    // GUI scale (1.2 by default on this screen). It scales the UI root so that the widgets show
    // where a camera of 60 degrees would show them at depth 10, seen from the near plane behind.
    static Camera OrthographicCamera(Level level, string name)
    {
        level.ui.transform.localScale = Vector3.one * (1.2f / (10f * Mathf.Tan(30f * Mathf.Deg2Rad)));
        Camera camera = Make(name, level.ui.transform).AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 1.2f;
        camera.nearClipPlane = -10f;
        camera.farClipPlane = 100f;
        camera.gameObject.AddComponent<UICamera>();
        return camera;
    }

    public static GameObject Make(string name, Transform parent = null, string tag = null)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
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
