// The settings of the play level: the stored preferences and what GameSettings makes of them, the
// PC menu with the circle compass, screenshots, the gates and the memory tools.
using System.Globalization;
using System.IO;
using System.Linq;
using Blocksters.MathLib;
using i18n;
using UnityEngine;
using Xunit;

public class SettingsTests : Play
{
    /// <summary>
    /// Puts back the static mouse position, multitouch flag, platform and culture these tests
    /// change, then runs the base cleanup, so none of them carries into the next test.
    /// </summary>
    public override void Dispose()
    {
        Input.mousePosition = Vector3.zero;
        Input.multiTouchEnabled = false;
        Application.platform = RuntimePlatform.LinuxPlayer;
        CultureManager.SetCulture(new CultureInfo("en"));
        base.Dispose();
    }

    /// <summary>
    /// Looked up afresh on each read, so it always gives the component of the scene loaded most
    /// recently.
    /// </summary>
    static GameSettings Settings
    {
        get { return Scenes.Current.settings.GetComponent<GameSettings>(); }
    }

    // A message to InventoryScript, as its buttons send: Inventory shows the pages, GameSettings applies.
    static void Send(string message, object value = null)
    {
        // Unity's SendMessage calls the named method on every component of the settings object
        // that has one.
        Scenes.Current.settings.SendMessage(message, value);
    }

    [Fact]
    public void PreferencesSendTheirStoredOrDefaultValuesAndStoreChanges()
    {
        // Both values are stored before Load, so GameSettings reads them when it starts. Weather
        // is not stored, so it keeps its enabled default.
        PlayerPrefs.SetInt("Auto Save", 0);
        PlayerPrefs.SetFloat("Save Every", 120f);
        Load("PlayingMobile");
        Frames(1);
        GameSettings settings = Settings;
        Assert.False(settings.saving.autoSave);
        Assert.Equal(120f, settings.saving.saveEvery);
        Assert.True(settings.weather.enableWeather);

        Send("MiscPage");
        // One click stores 0 under Weather and turns weather off at once, with no frame in
        // between.
        UI("Misc Page/Weather/Widget").SendMessage("OnClick");
        Assert.Equal(0, PlayerPrefs.GetInt("Weather"));
        Assert.False(settings.weather.enableWeather);
        // Setting the slider value stores the mapped number and applies it within the same call.
        UI("Misc Page/Save Every/Widget").GetComponent<UISlider>().sliderValue = 0.5f;
        Assert.Equal(315f, PlayerPrefs.GetFloat("Save Every"));
        Assert.Equal(315f, settings.saving.saveEvery);
        // The popup stores the chosen text and applies the width parsed from it.
        UI("Misc Page/Photo Resolution/Widget").GetComponent<UIPopupList>().selection = "2048x1536";
        Assert.Equal("2048x1536", PlayerPrefs.GetString("Photo Resolution"));
        Assert.Equal(2048, settings.hiResScreenShots.resWidth);

        // Five steps of 100 from 100 to 500: 0.3 snaps to the second.
        Send("GraphicksPage");
        // 0.3 across four gaps is 1.2, which lands on step index 1, that is 200. The value is
        // stored as an int and used as the terrain shader's maximumLOD.
        UI("Graphics Page/Terrain Quality/Widget").GetComponent<UISlider>().sliderValue = 0.3f;
        Assert.Equal(200, PlayerPrefs.GetInt("Terrain Quality"));
        Assert.Equal(200, settings.earthShader.maximumLOD);
        // Any log line not beginning with "Log" fails the test.
        Assert.Empty(Log.Where(l => !l.StartsWith("Log")));
    }

    [Fact]
    public void GuiScaleSliderOnTheGraphicsPageTakesAMousePress()
    {
        Load("PlayingMobile");
        Frames(1);
        Send("MainSettings");
        Send("GraphicksPage");
        // Both pages are opened first. The press alone must store a GUI scale of 1.25 and give the
        // GUI camera that orthographic size.
        PressAt(Scenes.Current.settingsCamera, UI("Graphics Page/GUI Scale/Widget").transform);
        Assert.Equal(1.25f, PlayerPrefs.GetFloat("GUI Scale"), 3);
        Assert.Equal(1.25f, Settings.guiCamera.orthographicSize, 3);
    }

    [Fact]
    public void SliderDraggedPastItsEndOffTheColliderStopsAtThatEnd()
    {
        Load("PlayingMobile");
        Frames(1);
        Send("MainSettings");
        Send("GraphicksPage");
        Camera cam = Scenes.Current.settingsCamera;
        Bounds b = UI("Graphics Page/Texture Resolution/Widget").GetComponent<Collider>().bounds;
        // The press starts inside the collider, 90% of the way from its centre to its left edge.
        // Each of six frames then moves the pointer 20 pixels further left and 8 up, so the drag
        // ends well off the collider.
        Input.mousePosition = cam.WorldToScreenPoint(b.center - new Vector3(b.extents.x * 0.9f, 0f, 0f));
        Input.Hold("mouse 0", true);
        for (int i = 0; i < 6; i++)
        {
            Frames(1);
            Input.mousePosition += new Vector3(-20f, 8f, 0f);
        }
        Input.Hold("mouse 0", false);
        Frames(1);
        // The slider must hold at its left end, which gives a masterTextureLimit of 3.
        Assert.Equal(3, QualitySettings.masterTextureLimit);
    }

    [Fact]
    public void SliderLabelsUseTheTranslatedFormatAndFollowTheLanguage()
    {
        // Storing German before Load makes the labels first appear in German.
        PlayerPrefs.SetString("Language", "German");
        Load("PlayingMobile");
        Frames(1);
        Assert.Equal("alle 300 s", UI("Misc Page/Save Every/Value").GetComponent<UILabel>().text);
        Assert.Equal("100 Meter", UI("Graphics Page/Horizontal Distance/Value").GetComponent<UILabel>().text);
        // The switcher rewrites labels already on screen without a reload. The values 300 and 100
        // stay, and only the wording changes.
        GameObject.Find("LangSwitcher").SendMessage("Language", "English");
        Assert.Equal("every 300 s", UI("Misc Page/Save Every/Value").GetComponent<UILabel>().text);
        Assert.Equal("100 meters", UI("Graphics Page/Horizontal Distance/Value").GetComponent<UILabel>().text);
    }

    [Fact]
    public void PlayerNameIsLoadedOnEnableAndKeptOnDisableOrQuitUnlessItsKeyIsEmpty()
    {
        PlayerPrefs.SetString("Player Name", "Steve");
        Load("PlayingMobile");
        var name = UI("Misc Page/Player Name").GetComponent<LabelPreference>();
        Frames(1);
        // The stored name reaches the label after the first frame.
        Assert.Equal("Steve", name.text);
        Send("MiscPage");
        name.text = "Alex";
        // Leaving the misc page for GameMode stores the edited text.
        Send("GameMode");
        Assert.Equal("Alex", PlayerPrefs.GetString("Player Name"));
        // A name stored while the page is closed shows up when the page opens again, so the label
        // reloads each time it is enabled.
        PlayerPrefs.SetString("Player Name", "Bob");
        Send("MiscPage");
        Assert.Equal("Bob", name.text);
        name.text = "Eve";
        // Quitting also stores the text currently in the label.
        Levels.Quit();
        Assert.Equal("Eve", PlayerPrefs.GetString("Player Name"));

        Load("PlayingMobile");
        name = UI("Misc Page/Player Name").GetComponent<LabelPreference>();
        // With an empty key the label neither loads nor stores: the typed Zed survives the page
        // opening, and Eve stays stored.
        name.playerPrefsField = "";
        name.text = "Zed";
        Frames(1);
        Send("MiscPage");
        Assert.Equal("Zed", name.text);
        Assert.Equal("Eve", PlayerPrefs.GetString("Player Name"));
    }

    [Fact]
    public void GameSettingsAppliesWhatItReceives()
    {
        Resolution[] screens = Screen.resolutions;
        // An 800x600 entry is inserted only for the Load and removed right after. The popup must
        // already hold it, with the first resolution shown as Native.
        Screen.resolutions = new[] { screens[0], new Resolution { width = 800, height = 600, refreshRate = 75 }, screens[1] };
        Load("PlayingMobile");
        Screen.resolutions = screens;
        Frames(1);
        GameSettings settings = Settings;
        Assert.Equal(new[] { "Native", "800x600", "1024x768" }, settings.resolutions.items);
        // With nothing stored, the GUI camera's orthographic size starts at the scale's 1.2
        // default.
        Assert.Equal(1.2f, settings.guiScale.DefaultValue);
        Assert.Equal(1.2f, settings.guiCamera.orthographicSize);
        Assert.True(settings.mouseSetting.DefaultValue);

        // SetTextureresolution counts from 1, so value i selects quality level i - 1: 1 gives 0
        // and 6 gives 5.
        for (int i = 1; i <= 6; i++)
        {
            Send("SetTextureresolution", i);
            Assert.Equal(i - 1, QualitySettings.GetQualityLevel());
        }
        // Each send applies immediately. TextureResolution 1 gives masterTextureLimit 3,
        // AntiAliasing 2 gives 4, and SetFog 0 turns fog off.
        Send("TextureResolution", 1);
        Send("AntiAliasing", 2);
        Send("Anisotropic", true);
        Send("MotionBlur", true);
        Send("SetFog", 0f);
        Assert.Equal(3, QualitySettings.masterTextureLimit);
        Assert.Equal(4, QualitySettings.antiAliasing);
        Assert.Equal(AnisotropicFiltering.Enable, QualitySettings.anisotropicFiltering);
        Assert.True(settings.blurs[0].enabled);
        Assert.False(RenderSettings.fog);

        // A WxH string sets the screen size, and "Native" returns it to 1024x768.
        Send("ScreenResolution", "1280x720");
        Assert.Equal(1280, Screen.width);
        Assert.Equal(720, Screen.height);
        Send("ScreenResolution", "Native");
        Assert.Equal(1024, Screen.width);
        Assert.Equal(768, Screen.height);

        // Turning the mouse off disables every mouse component and every listed collider and hides
        // the crosshair. DragSensivity 3 reaches each touch-look smoother as (3, 3).
        Send("Mouse", false);
        Send("DinamicJoy", false);
        Send("AutoJump", false);
        Send("CameraTilt", true);
        Send("DragSensivity", 3f);
        Assert.All(settings.mouse, m => Assert.False(m.enabled));
        Assert.False(settings.crosshair.activeSelf);
        Assert.All(settings.colliders, c => Assert.False(c.enabled));
        Assert.False(settings.motor.jumping.autojump);
        Assert.True(settings.control.enabledCameraTiltEffect);
        Assert.All(settings.touchLook, t => Assert.Equal(new Vector2(3f, 3f), t.smoother.MouseSensitivity));

        // The two buttons are exclusive. Cross Move clears joyMove and shows the cross instead of
        // the joystick, and Joystick Move swaps them back.
        Send("ControlPage");
        UI("Control Page/Cross Move").SendMessage("OnClick");
        Assert.False(settings.touchControl.joyMove);
        Assert.True(settings.moveCross.activeSelf);
        Assert.False(settings.moveJoy.activeSelf);
        UI("Control Page/Joystick Move").SendMessage("OnClick");
        Assert.True(settings.touchControl.joyMove);
        Assert.False(settings.moveCross.activeSelf);
        Assert.Empty(Log.Where(l => !l.StartsWith("Log")));
    }

    [Fact]
    public void PcMenuPausesResumesAppliesTheDistancesSetsQualityHidesTheCompassAndQuits()
    {
        PlayerPrefs.SetFloat("View Distance", 160f);
        Load("PlayingMobile");
        TerrainLoader terrain = Scenes.Current.terrain;
        // Waits until the terrain has built its world before checking the camera.
        Until(() => terrain.world != null);
        // The view distance preference holds while the PC menu's graphics panel is closed.
        Assert.Equal(160f, Camera.main.farClipPlane);
        var touch = Scenes.Current.player.GetComponent<TouchControl>();
        // Escape is held for a single frame so the menu toggles once. The open menu disables touch
        // control, and Resume enables it again.
        Input.Hold(KeyCode.Escape, true);
        Frames(1);
        Input.Hold(KeyCode.Escape, false);
        Assert.False(touch.enabled);
        GUI.Click("Resume");
        Frames(1);
        Assert.True(touch.enabled);

        Input.Hold(KeyCode.Escape, true);
        Frames(1);
        Input.Hold(KeyCode.Escape, false);
        // Apply and Low Quality act in the same frame. Together they replace the stored 160 with a
        // far clip of 300, set the world's minimum visible radius, and select quality level 0.
        GUI.Click("Graphics Options");
        Frames(1);
        GUI.Click("Apply");
        GUI.Click("Low Quality");
        Frames(1);
        Assert.Equal(300f, Camera.main.farClipPlane);
        Assert.Equal(new Vector3i(150, 100, 150), terrain.world.MinVisibleRadius);
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        // Good Quality selects level 5.
        GUI.Click("Good Quality");
        Frames(1);
        Assert.Equal(5, QualitySettings.GetQualityLevel());

        // The arrow is drawn while showMode is on. Show Compass turns it off, and two frames later
        // the arrow is no longer drawn.
        Assert.Contains("compas arrow", GUI.drawn);
        GUI.Click("Show Compass");
        Frames(2);
        Assert.False(Scenes.Current.settings.GetComponent<CompasCircle>().showMode);
        Assert.DoesNotContain("compas arrow", GUI.drawn);

        // After << Back, Exit Game sets quitRequested.
        GUI.Click("<< Back");
        Frames(1);
        GUI.Click("Exit Game");
        Frames(1);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void CompassArrowTurnsAgainstThePlayersHeadingAboutTheCompassCentre()
    {
        Load("PlayingMobile");
        Frames(1);
        // The yaw is read back from eulerAngles instead of being assumed to be 90.
        Scenes.Current.player.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        Frames(1);
        float yaw = Scenes.Current.player.transform.eulerAngles.y;
        Assert.NotEqual(0f, yaw);
        // The back texture is drawn with no transform, while the arrow carries its own GUI matrix.
        Matrix4x4 back = GUI.drawnMatrices[GUI.drawn.IndexOf("compas back")];
        Matrix4x4 arrow = GUI.drawnMatrices[GUI.drawn.IndexOf("compas arrow")];
        Assert.True(back.isIdentity);
        // A quarter of the height across, in the top right corner: the centre stays in place.
        Vector3 centre = arrow.MultiplyPoint(new Vector3(1024 - 96, 96, 0));
        Assert.Equal(1024 - 96, centre.x, 3);
        Assert.Equal(96, centre.y, 3);
        // m00 and m10 are the cosine and sine of a 2D rotation by -yaw, so the arrow turns against
        // the heading. At yaw 90 they are 0 and -1.
        Assert.Equal(Mathf.Cos(-yaw * Mathf.Deg2Rad), arrow.m00, 4);
        Assert.Equal(Mathf.Sin(-yaw * Mathf.Deg2Rad), arrow.m10, 4);
    }

    [Fact]
    public void CameraButtonWritesAScreenshotOfTheChosenSizeWithTheShutterSound()
    {
        Load("PlayingMobile");
        Frames(1);
        GameObject button = UI("Camera Button");
        AudioSource shutter = UI("Photo Sound").audio;
        button.SendMessage("OnClick");
        // The file lands in Data/Screenshots with its size in the name, and exactly one such file
        // may exist.
        string[] shots = Directory.GetFiles(Path.Combine(Data, "Screenshots"), "B_S_1024x768_*.png");
        Assert.Single(shots);
        // LoadImage resizes the 2x2 texture to the PNG's own size, so the width and height checked
        // below come from the file.
        var image = new Texture2D(2, 2);
        Assert.True(image.LoadImage(File.ReadAllBytes(shots[0])));
        Assert.Equal(1024, image.width);
        Assert.Equal(768, image.height);
        Assert.Equal(1, shutter.plays);
        // After the shot no render texture is left active, and the scene camera is still the main
        // camera.
        Assert.Null(RenderTexture.active);
        Assert.Same(Scenes.Current.camera, Camera.main);
    }

    [Fact]
    public void ScreenshotTakesTheSetHeightWhenAskedAndIsSilentWithSoundOff()
    {
        Load("PlayingMobile");
        Frames(1);
        var hiRes = UI("Camera Button").GetComponent<HiResScreenShots>();
        // useHeight makes the shot take both the width and the height set here, and the file name
        // shows 300x200.
        hiRes.useHeight = true;
        hiRes.resWidth = 300;
        hiRes.resHeight = 200;
        // Mute false turns sound off, so the shutter never plays.
        Send("Mute", false);
        UI("Camera Button").SendMessage("OnClick");
        Assert.Single(Directory.GetFiles(Path.Combine(Data, "Screenshots"), "B_S_300x200_*.png"));
        Assert.Equal(0, UI("Photo Sound").audio.plays);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void GatesFollowTheDeviceAndPlatform(bool multitouch)
    {
        // Multitouch and the Android platform are set together, and Dispose restores both.
        Input.multiTouchEnabled = multitouch;
        Application.platform = multitouch ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
        PlayerPrefs.SetString("Active Quests", "Quest Training");
        PlayerPrefs.SetInt("Current Quest", 1);
        Load("PlayingMobile");
        GameObject control = UI("Control Page");
        // A stray position is set before the first frame. By then the page must be hidden and
        // moved to z 9.9.
        control.transform.localPosition = new Vector3(3f, 3f, 3f);
        Frames(1);
        Assert.False(control.activeSelf);
        Assert.Equal(new Vector3(0f, 0f, 9.9f), control.transform.localPosition);
        Assert.False(UI("Settings Background").activeSelf);
        Assert.Equal(0.05f, Scenes.Current.camera.transform.Find("Dust").GetComponent<ParticleEmitter>().minSize, 4);

        Send("MainSettings");
        Assert.True(UI("Settings Background").activeSelf);
        // Touch Controls and Rate show only with multitouch, Exit To Desktop only without it, and
        // Buy Full in neither case.
        Assert.Equal(multitouch, UI("Control Page/Touch Controls").activeSelf);
        Send("MiscPage");
        Assert.False(UI("Misc Page/Buy Full").activeSelf);
        Assert.Equal(multitouch, UI("Misc Page/Rate").activeSelf);
        Send("ExitPage");
        Assert.Equal(!multitouch, UI("Exit Page/Exit To Desktop").activeSelf);
        var drag = UI("Exit Page").GetComponent<UIDraggablePanel>();
        // While shown, the exit page's draggable panel updates its scrollbar once per frame.
        int updates = drag.scrollbarUpdates;
        Frames(1);
        Assert.Equal(updates + 1, drag.scrollbarUpdates);
    }

    [Fact]
    public void PauseTextureSendsItsMessageWhileTheMouseIsHeldOnIt()
    {
        Load("PlayingMobile");
        Frames(1);
        Camera settingsCamera = Scenes.Current.settingsCamera;
        // A press at (500, 700) leaves the settings camera off. Moving the held mouse to (1000,
        // 740) turns it on within one frame, and GameMode turns it off again.
        Input.mousePosition = new Vector3(500f, 700f, 0f);
        Input.Hold("mouse 0", true);
        Frames(1);
        Assert.False(settingsCamera.enabled);
        Input.mousePosition = new Vector3(1000f, 740f, 0f);
        Frames(1);
        Input.Hold("mouse 0", false);
        Assert.True(settingsCamera.enabled);
        Send("GameMode");
        Frames(1);
        Assert.False(settingsCamera.enabled);
    }

    /// <summary>
    /// Calls Popup.List on every GUI pass with three entries and counts the passes on which it
    /// reports a choice, so a choice reported more than once would show in chosen.
    /// </summary>
    class PopupUser : MonoBehaviour
    {
        public bool show;
        public int entry;
        public int chosen;

        void OnGUI()
        {
            var entries = new[] { new GUIContent("a"), new GUIContent("b"), new GUIContent("c") };
            if (Popup.List(new Rect(10, 10, 100, 20), ref show, ref entry, new GUIContent("Pick"), entries, "label"))
                chosen++;
        }
    }

    [Fact]
    public void PopupOpensOnAPressInItsRectAndChoosesOnceOnRelease()
    {
        Load("PlayingMobile");
        var popup = new GameObject("Popup").AddComponent<PopupUser>();
        Frames(1);
        // A press and release at (500, 500), outside the 100x20 rect at (10, 10), neither opens
        // the list nor chooses.
        Input.mousePosition = new Vector3(500f, 500f, 0f);
        Input.Hold("mouse 0", true);
        Frames(1);
        Assert.False(popup.show);
        Input.Hold("mouse 0", false);
        Frames(1);
        Assert.Equal(0, popup.chosen);

        // The rows are 20 high from y 10 (GUI coordinates, y down): y 40 is the second.
        Input.mousePosition = new Vector3(50f, Screen.height - 15f, 0f);
        Input.Hold("mouse 0", true);
        Frames(1);
        Assert.True(popup.show);
        // Releasing on index 1 closes the list and sets entry, and two frames later chosen is
        // still 1.
        Input.mousePosition = new Vector3(50f, Screen.height - 40f, 0f);
        Input.Hold("mouse 0", false);
        Frames(2);
        Assert.False(popup.show);
        Assert.Equal(1, popup.entry);
        Assert.Equal(1, popup.chosen);
    }

    [Fact]
    public void ProfilersLogAndConfigureAndTheCleanersUnload()
    {
        Load("PlayingMobile");
        var memory = GameObject.Find("Profiler").GetComponent<MemoryProfiler>();
        // With count 3 and seconds 1, the first frame logs three "consumes" lines, and 55 more
        // frames bring the total to six.
        memory.count = 3;
        memory.seconds = 1;
        var asset = Scenes.Blank("unused");
        // Cleanup unloads the listed asset within the first frame.
        Scenes.Current.settings.GetComponent<Cleanup>().assets = new Object[] { asset };
        // Although unloadEvery is 0.5, the automatic "Unload Unused Assets" line must not appear
        // in 56 frames. The Unload Assets button produces it within 30.
        Scenes.Current.settings.GetComponent<UnloadResources>().unloadEvery = 0.5f;
        Frames(1);
        Assert.True(Profiler.enabled);
        Assert.Equal("profiler.log", Profiler.logFile);
        Assert.Contains(asset, Resources.unloaded);
        Assert.Equal(3, Log.Count(l => l.Contains(" consumes ")));
        Frames(55);
        Assert.Equal(6, Log.Count(l => l.Contains(" consumes ")));
        Assert.DoesNotContain("Log: Unload Unused Assets", Log);

        Send("MiscPage");
        UI("Misc Page/Unload Assets/Widget").SendMessage("OnClick");
        Frames(30);
        Assert.Contains("Log: Unload Unused Assets", Log);
    }
}
