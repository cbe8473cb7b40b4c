// The settings part of the play level: GameSettings with GUISettingsPC and the compass on
// InventoryScript, the settings pages (control, graphics, sound, theme, misc, exit) and their tab
// bar under the UI root with a widget for each setting, the screenshot button, the gates, the
// profilers and the resource cleaners. Each setting's preference is a child of InventoryScript,
// which stays active, so that it sends its stored or default value to GameSettings at Start even
// when something hides the pages in the first frame (the quest panel that a new player sees); a
// page hides itself at the end of the first frame (InitAndDisable).
using UnityEngine;

public static partial class Scenes
{
    static partial void BuildSettings(Level level)
    {
        // Most tab buttons and preferences send their messages to s, the same object that holds
        // GameSettings.
        GameObject s = level.settings;
        var settings = s.AddComponent<GameSettings>();
        settings.earthShader = Shader.Find("Terrain");
        settings.transparentShader = Shader.Find("Transparent");
        settings.waterShader = Shader.Find("Water");
        settings.selectorShader = Shader.Find("Selector");
        settings.skyShader = Shader.Find("Sky");
        // GameSettings keeps the one MotionBlur, which is added to the main camera and not to s,
        // in an array.
        settings.blurs = new[] { level.camera.gameObject.AddComponent<MotionBlur>() };
        settings.slider = s.AddComponent<XPlaySliderBool>();
        settings.guiCamera = level.guiCamera;
        var pc = s.AddComponent<GUISettingsPC>();
        // GUISettingsPC shares the same shader references that GameSettings found just above.
        pc.earthShader = settings.earthShader;
        pc.waterShader = settings.waterShader;
        pc.selectorShader = settings.selectorShader;
        // GetComponent, not AddComponent: CompasCircle must already be on s, or compas is null and
        // the next line throws.
        var compas = s.GetComponent<CompasCircle>();
        compas.compasBack = Blank("compas back");
        compas.compasArrow = Blank("compas arrow");
        compas.player = level.player.transform;
        s.AddComponent<Cleanup>().assets = new Object[0];
        // UnloadResources gets unloadEvery 60 and the GameSettings it works with.
        var unload = s.AddComponent<UnloadResources>();
        unload.unloadEvery = 60f;
        unload.settings = settings;

        // The seven tab buttons sit 2 apart along y = 5, from x = -6 to x = 6, and each sends its
        // page's message to s; Back sends GameMode.
        GameObject tabs = Panel(level, "Settings Tabs", true);
        Button("Control", tabs, -6f, 5f, s, "ControlPage");
        Button("Graphics", tabs, -4f, 5f, s, "GraphicksPage");
        Button("Sound", tabs, -2f, 5f, s, "SoundPage");
        Button("Theme", tabs, 0f, 5f, s, "ThemePage");
        Button("Misc", tabs, 2f, 5f, s, "MiscPage");
        Button("Exit", tabs, 4f, 5f, s, "ExitPage");
        Button("Back", tabs, 6f, 5f, s, "GameMode");
        // The background is made under the UI root, not inside the tabs, and is handed to the
        // tabs' Enabler.
        GameObject background = Make("Settings Background", level.ui.transform);
        background.AddComponent<UISprite>().spriteName = "background";
        tabs.AddComponent<Enabler>().enableWith = background;

        GameObject control = Page(level, "Control Page");
        // GameSettings keeps this row's BoolPreference as mouseSetting; most other rows are only
        // created.
        settings.mouseSetting = Bool(control, "Mouse Look", "Mouse", true, s);
        // Float takes key, message, min, max, default and receiver: this slider runs from 0.5 to
        // 10 and starts at 5.
        Float(control, "Drag Sensitivity", "DragSensivity", 0.5f, 10f, 5f, s);
        Float(control, "Drag Smoothing", "DragSmoothing", 0f, 0.5f, 0.05f, s);
        Float(control, "Tilt Sensitivity", "TiltSensivity", 0.2f, 3f, 1f, s);
        Float(control, "Tilt Speed", "TiltSpeed", 30f, 180f, 90f, s);
        Float(control, "Joystick Rotation Speed", "JoyRotSpeed", 0.2f, 3f, 1f, s);
        Bool(control, "Camera Tilt", "CameraTilt", false, s);
        Bool(control, "Hand Tools Tilt", "HandToolsTilt", false, s);
        Bool(control, "Dynamic Joystick", "DinamicJoy", true, s);
        Bool(control, "Auto Jump", "AutoJump", true, s);
        Bool(control, "Vibrate", "Vibrate", true, s);
        // These buttons and the Touch Controls group are added after all of the page's rows, so
        // they take no row slot; a row added after them would sit lower by one slot for each.
        Button("Joystick Move", control, 5f, 1f, s, "JoyMove");
        Button("Cross Move", control, 5f, 0f, s, "CrossMove");
        GameObject touch = Make("Touch Controls", control.transform);
        // The Touch Controls group holds the look-mode buttons, the calibration button and the
        // tilt dot, all under the IfMultitouch component.
        touch.AddComponent<IfMultitouch>();
        Button("Drag Look", touch, -6f, 4f, s, "DragControl");
        Button("Tilt Look", touch, -6f, 3f, s, "TiltControl");
        Button("Joystick Look", touch, -6f, 2f, s, "JoyControl");
        Button("Calibrate Tilt", touch, -6f, 1f, s, "CalibrateTilt");
        Make("Tilt Dot", touch.transform).AddComponent<UISprite>().spriteName = "dot";

        GameObject graphics = Page(level, "Graphics Page");
        // With step 100, this slider runs from 100 to 500 and starts at 500.
        Int(graphics, "Terrain Quality", "SetTerrainLOD", 100, 500, 500, s, 100);
        Int(graphics, "Water Quality", "SetWaterLOD", 100, 400, 400, s, 100);
        Int(graphics, "Selector Quality", "SetSelectorLOD", 100, 400, 400, s, 100);
        Int(graphics, "Sky Quality", "SetSkyboxLOD", 100, 400, 400, s, 100);
        Int(graphics, "Texture Resolution", "TextureResolution", 1, 4, 4, s);
        Int(graphics, "Quality", "SetTextureresolution", 1, 6, 6, s);
        Int(graphics, "Anti Aliasing", "AntiAliasing", 0, 3, 0, s);
        Bool(graphics, "Anisotropic", "Anisotropic", false, s);
        // A format makes the value label use that string as a translation key instead of the plain
        // number format.
        settings.viewDistance = Float(graphics, "View Distance", "SetViewDistance", 20f, 300f, 200f, s, "Meters_Format");
        Float(graphics, "Fog", "SetFog", 0f, 0.05f, 0.01f, s);
        // The distance messages go to the terrain object instead of s, while GameSettings still
        // keeps both preferences.
        settings.hozChunkDistance = Int(graphics, "Horizontal Distance", "ApplyHorDistance", 20, 250, 100, level.terrain.gameObject, 1, "Meters_Format");
        settings.verChunkDistance = Int(graphics, "Vertical Distance", "ApplyVerDistance", 20, 150, 100, level.terrain.gameObject, 1, "Meters_Format");
        Bool(graphics, "Motion Blur", "MotionBlur", false, s);
        Int(graphics, "Motion Blur Quality", "MotionBlurQuality", 0, 3, 1, s);
        settings.guiScale = Float(graphics, "GUI Scale", "GUIScale", 0.5f, 2f, 1f, s);
        // No items are added to this list here, unlike the photo and language lists.
        settings.resolutions = Choice(graphics, "Screen Resolution", "ScreenResolution", "Native", s).list;

        GameObject sound = Page(level, "Sound Page");
        Float(sound, "Volume", "SetVolume", 0f, 1f, 1f, s);
        Bool(sound, "Sound", "Mute", true, s);
        Bool(sound, "Background Sounds", "BackSounds", true, s);

        GameObject theme = Page(level, "Theme Page");
        // The theme page holds only a title label.
        Label("Theme", theme.transform, 0f, 4f, "Theme");

        GameObject misc = Page(level, "Misc Page");
        Bool(misc, "Auto Save", "AutoSaveActive", true, s);
        Float(misc, "Save Every", "AutoSaveFrequensy", 30f, 600f, 300f, s, "Seconds_Format");
        Bool(misc, "Unload Assets", "UnloadAssets", false, s);
        Bool(misc, "Weather", "Weather", true, s);
        Bool(misc, "FPS Counter", "FPSCounterActive", true, s);
        Bool(misc, "Dig Particles", "DigParticles", true, s);
        // GameObject.Find returns only an active object named LangSwitcher, and null when there is
        // none.
        LanguageRow(misc, GameObject.Find("LangSwitcher"));
        // The default, 1024x768, is one of the three items added to the list.
        UIPopupList photo = Choice(misc, "Photo Resolution", "CameraResolution", "1024x768", s).list;
        photo.items.AddRange(new[] { "1024x768", "2048x1536", "4096x3072" });
        // Player Name is the one preference kept on its row in the page instead of under the
        // settings object, and its label starts as "Player".
        GameObject name = Row(misc, "Player Name");
        var playerName = name.AddComponent<LabelPreference>();
        playerName.label = Label("Text", name.transform, 1f, 0f, "Player");
        playerName.playerPrefsField = "Player Name";
        // IfPlatform is given Android as its only platform.
        Button("Rate", misc, 5f, 1f, s, "RateApp").AddComponent<IfPlatform>().platforms = new[] { RuntimePlatform.Android };
        Button("Buy Full", misc, 5f, 0f, s, "ByFull").AddComponent<IfFull>();

        GameObject exit = Page(level, "Exit Page");
        Button("Resume", exit, 0f, 2f, s, "GameMode");
        Button("Exit To Menu", exit, 0f, 1f, s, "ExitToMenu");
        Button("Exit To Desktop", exit, 0f, 0f, s, "ExitToDesctop").AddComponent<DesktopEnabler>();

        GameObject photoSound = Make("Photo Sound", level.ui.transform);
        photoSound.AddComponent<AudioSource>().clip = new AudioClip { name = "photo" };
        // With a null target the message reaches the button's own components, HiResScreenShots and
        // Screenshot, which share one photo sound.
        GameObject camButton = Button("Camera Button", level.ui, 7f, 5f, null, "MakeScreenshot", 10f);
        var hiRes = settings.hiResScreenShots = camButton.AddComponent<HiResScreenShots>();
        hiRes.mainCamera = level.camera.gameObject;
        hiRes.takePictureSoundSourse = photoSound;
        hiRes.settings = settings;
        camButton.AddComponent<Screenshot>().takePictureSoundSourse = photoSound;

        GameObject pause = Make("Pause Button");
        // A GUITexture's position is in viewport units, so (1, 1) is the top-right corner, and the
        // inset draws a 64-pixel square down and to the left of it.
        pause.transform.position = new Vector3(1f, 1f, 0f);
        var pauseTexture = pause.AddComponent<GUITexture>();
        pauseTexture.texture = Blank("pause");
        pauseTexture.pixelInset = new Rect(-64f, -64f, 64f, 64f);
        var pauseButton = pause.AddComponent<GUITextureButton>();
        pauseButton.recipient = s;
        pauseButton.message = "MainSettings";

        GameObject profiler = Make("Profiler");
        profiler.AddComponent<ProfilerConfigurer>();
        profiler.AddComponent<MemoryProfiler>();
        // As a child of the camera, the dust moves with the view.
        GameObject dust = Make("Dust", level.camera.transform);
        dust.AddComponent<ParticleEmitter>();
        dust.AddComponent<ParticleScale>().particleScale = 0.5f;
    }

    static partial void WireSettings(Level level)
    {
        // Every lookup below expects the player, terrain and UI to be built already; any one that
        // ends in .gameObject throws if its target is missing.
        var settings = level.settings.GetComponent<GameSettings>();
        GameObject player = level.player;
        settings.waterControl = level.terrain.GetComponentInChildren<WaterBrain>().gameObject;
        // Without includeInactive, GetComponentInChildren finds only an active HUDFPS.
        settings.fpsCounter = level.ui.GetComponentInChildren<HUDFPS>().gameObject;
        // Transform.Find with a plain name looks only at direct children of the UI root.
        settings.crosshair = level.ui.transform.Find("Crosshair").gameObject;
        settings.motor = player.GetComponent<CharacterMotor>();
        settings.saving = player.GetComponent<PlayerStateSave>();
        settings.health = player.GetComponent<PlayerHealth>();
        // control and touchControl hold the same TouchControl.
        settings.control = settings.touchControl = player.GetComponent<TouchControl>();
        // The true argument includes inactive look components, so modes that are switched off are
        // still collected.
        settings.mouse = player.GetComponentsInChildren<MouseLook>(true);
        settings.touchLook = player.GetComponentsInChildren<TouchLook>(true);
        // FindObjectOfType searches the whole scene and yields null when no active object has the
        // type.
        settings.weather = (WeatherController)Object.FindObjectOfType(typeof(WeatherController));
        settings.dayTimeManager = (DayTimeManager)Object.FindObjectOfType(typeof(DayTimeManager));
        JoyCenter[] joys = level.ui.GetComponentsInChildren<JoyCenter>(true);
        // colliders runs parallel to joys: entry i is the BoxCollider on the object of JoyCenter
        // i, and is null if that object has none.
        settings.colliders = new BoxCollider[joys.Length];
        for (int i = 0; i < joys.Length; i++)
            settings.colliders[i] = joys[i].GetComponent<BoxCollider>();
        if (settings.touchControl != null && settings.touchControl.moveJoystick != null)
            settings.moveJoy = settings.touchControl.moveJoystick.gameObject;
        CrossController[] crosses = level.ui.GetComponentsInChildren<CrossController>(true);
        // For a cross under a group below the UI root the group becomes moveCross; for a cross
        // directly under the root, the cross's own object does. Only the first cross found counts.
        if (crosses.Length > 0)
            settings.moveCross = crosses[0].transform.parent != level.ui.transform ? crosses[0].transform.parent.gameObject : crosses[0].gameObject;
    }

    // A settings page under the UI root: shown by Inventory, scrolled, hidden after the first frame;
    // in front of the HUD, which stays shown behind it.
    static GameObject Page(Level level, string name)
    {
        GameObject page = Panel(level, name, true, 9.9f);
        // ResetScrollBar is given the page's own draggable panel to reset.
        page.AddComponent<ResetScrollBar>().mDrag = page.AddComponent<UIDraggablePanel>();
        return page;
    }

    // The next row of a page (rows run down from below the tabs, 0.6 apart, so that the longest
    // page fits on the screen), with its title label.
    static GameObject Row(GameObject page, string name)
    {
        GameObject row = Make(name, page.transform);
        // childCount already counts the new row and any earlier children: the fifth child sits at
        // 4.6 - 0.6 * 5 = 1.6.
        row.transform.localPosition = new Vector3(0f, 4.6f - 0.6f * page.transform.childCount, 0f);
        // The title label sits at x = -3, left of the widget at x = 1.
        Label("Title", row.transform, -3f, 0f, name);
        return row;
    }

    static GameObject Widget(GameObject row, float width)
    {
        GameObject go = Make("Widget", row.transform);
        go.transform.localPosition = new Vector3(1f, 0f, 0f);
        // Only the collider's width varies: 0.6 for a checkbox, 4 for a slider, 3 for a popup
        // list; the height is always 0.5.
        go.AddComponent<BoxCollider>().size = new Vector3(width, 0.5f, 1f);
        return go;
    }

    // The preference of a setting, on a child of InventoryScript named by its key.
    static T Preference<T>(string key) where T : Component
    {
        // The object is named by the key alone, so two settings with one key would give two
        // same-named children.
        return Make(key, Current.settings.transform).AddComponent<T>();
    }

    static BoolPreference Bool(GameObject page, string key, string function, bool value, GameObject receiver)
    {
        GameObject row = Row(page, key);
        var pref = Preference<BoolPreference>(key);
        pref.checkbox = Widget(row, 0.6f).AddComponent<UICheckbox>();
        // The key names the row title, the preference object and the stored value alike;
        // DefaultValue applies until a value is stored.
        pref.Key = key;
        pref.functionName = function;
        pref.DefaultValue = value;
        pref.eventReceiver = receiver;
        return pref;
    }

    // A slider's label shows its value through the translated format when one is given.
    static FloatPreference Float(GameObject page, string key, string function, float min, float max, float value, GameObject receiver, string format = null)
    {
        GameObject row = Row(page, key);
        var pref = Preference<FloatPreference>(key);
        pref.slider = Widget(row, 4f).AddComponent<UISlider>();
        // The value label sits at x = 4, to the right of the slider.
        pref.lable = Label("Value", row.transform, 4f, 0f, "");
        // Without a format, "{0:0.##}" shows 5 as "5" and 0.05 as "0.05".
        pref.sliderLable = format ?? "{0:0.##}";
        // translate is set only when a format is passed, so that string then acts as a translation
        // key.
        pref.translate = format != null;
        pref.min = min;
        pref.max = max;
        pref.Key = key;
        pref.functionName = function;
        pref.DefaultValue = value;
        pref.eventReceiver = receiver;
        return pref;
    }

    static IntPreference Int(GameObject page, string key, string function, int min, int max, int value, GameObject receiver, int step = 1, string format = null)
    {
        GameObject row = Row(page, key);
        var pref = Preference<IntPreference>(key);
        pref.slider = Widget(row, 4f).AddComponent<UISlider>();
        pref.lable = Label("Value", row.transform, 4f, 0f, "");
        // Without a format the whole number is shown as it is.
        pref.sliderLable = format ?? "{0}";
        pref.translate = format != null;
        pref.step = step;
        pref.min = min;
        pref.max = max;
        pref.Key = key;
        pref.functionName = function;
        pref.DefaultValue = value;
        pref.eventReceiver = receiver;
        return pref;
    }

    static ChoicePreference Choice(GameObject page, string key, string function, string value, GameObject receiver)
    {
        GameObject row = Row(page, key);
        var pref = Preference<ChoicePreference>(key);
        // The popup's items are filled in by callers; Choice adds none.
        pref.list = Widget(row, 3f).AddComponent<UIPopupList>();
        pref.Key = key;
        pref.functionName = function;
        pref.DefaultValue = value;
        pref.eventReceiver = receiver;
        return pref;
    }

    // The language choice, sent to the level's LangSwitcher; each level's row reads the same key.
    static void LanguageRow(GameObject page, GameObject langSwitcher)
    {
        // The default, Native, is one of the three items.
        Choice(page, "Language", "Language", "Native", langSwitcher).list.items.AddRange(new[] { "Native", "English", "German" });
    }

    static UILabel Label(string name, Transform parent, float x, float y, string text)
    {
        GameObject go = Make(name, parent);
        go.transform.localPosition = new Vector3(x, y, 0f);
        var label = go.AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    // A button: a collider and a UIButtonMessage sending function to target (itself when null),
    // with its name in a label.
    static GameObject Button(string name, GameObject parent, float x, float y, GameObject target, string function, float z = 0f)
    {
        GameObject go = Make(name, parent.transform);
        go.transform.localPosition = new Vector3(x, y, z);
        // The 0.9-wide collider leaves the 2-apart tab buttons clear of each other.
        go.AddComponent<BoxCollider>().size = new Vector3(0.9f, 0.9f, 1f);
        var message = go.AddComponent<UIButtonMessage>();
        message.target = target;
        message.functionName = function;
        Label("Label", go.transform, 0f, 0f, name);
        return go;
    }
}
