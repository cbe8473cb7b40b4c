// The menu part of the levels: the Menu level (the world list and its panels over the terrain
// backdrop) and the Exit level. A button is an object with a collider in the next row of its
// panel, whose OnClick (from the UI camera) sends its handler's name to its target
// (UIButtonMessage) or switches panels (UIButtonActivate).
using UnityEngine;

public static partial class Scenes
{
    public static void Menu()
    {
        Level level = Current = new Level();
        GameObject langSwitcher = Make("LangSwitcher");
        langSwitcher.AddComponent<LangSwitcher>();
        level.camera = Make("Main Camera", null, "MainCamera").AddComponent<Camera>();
        level.camera.transform.position = new Vector3(0, 40, 0);
        level.terrain = Terrain(level, "Menu", level.camera.transform);
        var start = level.camera.gameObject.AddComponent<MenuStartPosition>();
        start.player = level.camera.transform;
        start.startPosition = new[] { new Vector3(0, 40, 0), new Vector3(60, 45, -40), new Vector3(-50, 42, 70) };
        Make("Vendor", null, "Vendor").AddComponent<Vendor>().store = Vendor.Store.GooglePlay;

        // The settings' preferences are children of Game Settings, which stays active, so that
        // they send their stored values when the menu opens.
        GameObject settings = level.settings = Make("Game Settings");
        var gameSettings = settings.AddComponent<GameSettings>();
        gameSettings.resolutions = settings.AddComponent<UIPopupList>();
        GameObject sound = Make("Back Sound");
        sound.AddComponent<AudioSource>().clip = new AudioClip { name = "menu music", length = 120f };
        var soundController = sound.AddComponent<MenuSoundController>();
        soundController.backgroundSoundsSource = sound;
        soundController.settings = gameSettings;

        GameObject ui = level.ui = Make("UI Root");
        level.guiCamera = OrthographicCamera(level, "GUI Camera");
        GameObject menu = Make("Menu", ui.transform);
        var actions = menu.AddComponent<MenuActions>();
        var manager = actions.worldManager = menu.AddComponent<WorldManager>();
        var iap = actions.iap = manager.iap = menu.AddComponent<IAPManager>();
        iap.MoVendWorldProduct = "world";
        menu.AddComponent<IAPListener>();
        menu.AddComponent<CheckLVLButton>();
        actions.backSound = sound;

        // The main panel on the left with the world list beside it, the new world panel on the
        // right (Ok after a failed load shows it with the main one), the questions and the error at
        // the top, above what stays shown.
        GameObject main = actions.mainGamePanel = MenuPanel("Main Panel", ui, true, -5f, 2f);
        GameObject create = actions.newGamePanel = MenuPanel("New World Panel", ui, false, 3f, 2f);
        GameObject options = actions.settingsGamePanel = MenuPanel("Settings Panel", ui, false);
        GameObject reset = actions.resetProgressPanel = MenuPanel("Reset Question", ui, false, 0f, 5f);
        GameObject error = actions.exeption = MenuPanel("Error Panel", ui, false, 0f, 5f);
        GameObject question = actions.question = MenuPanel("Delete Question", ui, false, 0f, 5f);
        GameObject unlock = actions.unlockWindow = MenuPanel("Unlock Window", ui, false, 0f, 5f);
        actions.loadingScreen = MenuPanel("Loading Screen", ui, false);
        MenuLabel("Loading", actions.loadingScreen, i18n.T.Loading_Lable);

        MenuSwitch("New", main, create);
        MenuSwitch("Settings", main, options);
        MenuButton("Exit", main, menu, "Exit");
        MenuStore("Google Play", main, menu, "ByFull", Vendor.Store.GooglePlay);
        MenuStore("Amazon", main, menu, "ByFullAmazon", Vendor.Store.Amazon_Appstore);
        MenuStore("Apple", main, menu, "ByFullApple", Vendor.Store.Apple_Appstore);
        MenuStore("Barnes & Noble", main, menu, "ByFullBarnesAndNobles", Vendor.Store.BarnsAndNobles);
        MenuLabel("Purchases", main, "").gameObject.AddComponent<IfIAP>();

        actions.worldName = MenuLabel("Name", create, "");
        var unique = actions.worldName.gameObject.AddComponent<UniqueWorldName>();
        unique.worldManager = manager;
        unique.label = actions.worldName;
        actions.worldSeed = MenuLabel("Seed", create, "");
        actions.worldType = MenuRow("Story", create, true).AddComponent<UICheckbox>();
        MenuButton("Create", create, menu, "NewWorld");
        MenuSwitch("Back", create, main);

        // On the menu object, which stays active while the panel is hidden.
        var menuSettings = menu.AddComponent<MenuSettings>();
        menuSettings.earthShader = Shader.Find("Terrain");
        menuSettings.waterShader = Shader.Find("Water");
        menuSettings.selectorShader = Shader.Find("Selector");
        menuSettings.skyboxMaterials = new[]
        {
            new Material(Shader.Find("Skybox")) { name = "Sky Low" },
            new Material(Shader.Find("Skybox")) { name = "Sky High" }
        };
        Bool(options, "Sound", "Mute", true, settings);
        Int(options, "Terrain Quality", "SetTerrainLOD", 100, 500, 500, menu, 100);
        Int(options, "Water Quality", "SetWaterLOD", 100, 400, 400, menu, 100);
        Int(options, "Selector Quality", "SetSelectorLOD", 100, 400, 400, menu, 100);
        int sky = menuSettings.skyboxMaterials.Length - 1;
        Int(options, "Sky", "SetSkyboxLOD", 0, sky, sky, menu);
        Float(options, "Volume", "SetVolume", 0f, 1f, 1f, menu);
        Float(options, "View Distance", "SetViewDistance", 20f, 300f, 200f, menu, "Meters_Format");
        Float(options, "Fog", "SetFog", 0f, 0.05f, 0.01f, menu);
        LanguageRow(options, langSwitcher);
        MenuButton("Reset", options, menu, "ShowResetQuestion");
        MenuSwitch("Back", options, main);
        MenuButton("Yes", reset, menu, "DoReset");
        MenuButton("No", reset, menu, "HideResetQuestion");

        actions.exeptionMessage = MenuLabel("Message", error, "");
        MenuButton("Ok", error, menu, "Ok");
        MenuLabel("Text", unlock, "");
        MenuButton("Buy", unlock, menu, "PurchaseWorld");
        MenuButton("Cancel", unlock, menu, "HideUnlockWorld");

        GameObject listObject = Make("World List", main.transform);
        var list = actions.worldList = listObject.AddComponent<UIWorldStorage>();
        list.worldManager = manager;
        list.spacing = 60f;
        // Beside the main buttons, scaled so that its slots, spacing apart, come a row apart.
        listObject.transform.localPosition = new Vector3(1f, 0.5f, 0f);
        listObject.transform.localScale = Vector3.one / list.spacing;
        list.background = Make("Background", listObject.transform).AddComponent<UISprite>();
        UILabel questionLabel = MenuLabel("Question", question, "");
        var remover = question.AddComponent<WorldRemuver>();
        remover.lableObj = questionLabel.gameObject;
        remover.worldManager = manager;
        remover.exeption = error;
        remover.exeptionMessage = actions.exeptionMessage;
        remover.menuAction = menu;
        remover.worldList = list;
        MenuButton("Yes", question, question, "DeleteWorld");
        MenuButton("No", question, menu, "HideQuestion");

        // The list's template: a slot that loads or unlocks its world when clicked, with a padlock
        // and, beside its name, the cross that asks to delete it (sizes and places in list units).
        GameObject slot = Make("World");
        slot.AddComponent<BoxCollider>().size = new Vector3(2f, 0.9f, 1f) * list.spacing;
        var display = slot.AddComponent<WorldDisplay>();
        display.menuManager = menu;
        display.label = MenuLabel("Name", slot, "");
        display.padlock = Make("Padlock", slot.transform);
        display.padlock.AddComponent<UISprite>().spriteName = "padlock";
        slot.AddComponent<UIButtonMessage>().functionName = "OnWorldClick";
        var cross = Make("Cross", slot.transform).AddComponent<MenuCross>();
        cross.transform.localPosition = Vector3.right * 1.5f * list.spacing;
        cross.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.9f, 0.9f, 1f) * list.spacing;
        cross.question = question;
        cross.menuAction = menu;
        cross.label = display.label;
        cross.questionPanelLabel = questionLabel;
        list.template = Levels.Asset(slot);
    }

    public static void Exit()
    {
        Current = new Level();
        Make("Exit").AddComponent<Exit>();
    }

    static GameObject MenuPanel(string name, GameObject ui, bool active, float x = 0f, float y = 0f)
    {
        GameObject panel = Make(name, ui.transform);
        panel.transform.localPosition = new Vector3(x, y, 0f);
        panel.SetActive(active);
        return panel;
    }

    static UILabel MenuLabel(string name, GameObject parent, string text)
    {
        var label = MenuRow(name, parent).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    static GameObject MenuButton(string name, GameObject panel, GameObject target, string handler)
    {
        var button = MenuRow(name, panel, true).AddComponent<UIButtonMessage>();
        button.target = target;
        button.functionName = handler;
        return button.gameObject;
    }

    // The next row of a panel, one unit below its last child (the first at the panel's place), with
    // a button's collider when it takes clicks.
    static GameObject MenuRow(string name, GameObject panel, bool clickable = false)
    {
        Transform p = panel.transform;
        Vector3 place = p.childCount > 0 ? p.GetChild(p.childCount - 1).localPosition + Vector3.down : Vector3.zero;
        GameObject row = Make(name, p);
        row.transform.localPosition = place;
        if (clickable)
            row.AddComponent<BoxCollider>().size = new Vector3(0.9f, 0.9f, 1f);
        return row;
    }

    // A store link, shown only when the Vendor object's store is the given one.
    static void MenuStore(string name, GameObject panel, GameObject target, string handler, Vendor.Store store)
    {
        MenuButton(name, panel, target, handler).AddComponent<IfVendor>().stores = new[] { store };
    }

    // A button that opens one panel and closes its own.
    static void MenuSwitch(string name, GameObject from, GameObject to)
    {
        GameObject button = MenuRow(name, from, true);
        button.AddComponent<UIButtonActivate>().target = to;
        var close = button.AddComponent<UIButtonActivate>();
        close.target = from;
        close.state = false;
    }
}
