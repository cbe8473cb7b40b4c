// The main menu driven through its buttons: worlds made, listed, played and deleted, the panels,
// the unlock window, the fades into the play and exit levels, and the menu's sound and settings.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Blocksters.MathLib;
using Blocksters.Terrain.chunk;
using Blocksters.Terrain.generator;
using UnityEngine;
using Xunit;

/// <summary>
/// The world persistence is static, so it is cleared before each test to keep a world chosen
/// earlier from reaching the menu.
/// </summary>
public class MenuTests : Play
{
    public MenuTests()
    {
        TerrainLoader.GlobalPersistence = null;
    }

    public override void Dispose()
    {
        base.Dispose();
        TerrainLoader.GlobalPersistence = null;
        // Tests move the mouse, so it is put back at the origin for the next one.
        Input.mousePosition = Vector3.zero;
    }

    void Click(string path)
    {
        Click(UI(path));
    }

    FSWorldPersistence World(string name, string seed, int daysAgo = 0)
    {
        // The world folder is created under Data with its seed. Its access time is then set back
        // by daysAgo days, which gives the list an order to sort by.
        var wp = FSWorldPersistence.Create(new DirectoryInfo(Path.Combine(Data, name)), seed);
        Directory.SetLastAccessTime(Path.Combine(Data, name), DateTime.Now.AddDays(-daysAgo));
        return wp;
    }

    string[] Slots()
    {
        // Inactive entries are included. Sorting by descending y gives the order from top to
        // bottom.
        return UI("Main Panel/World List").GetComponentsInChildren<WorldDisplay>(true)
            .OrderByDescending(w => w.transform.localPosition.y).Select(w => w.label.text).ToArray();
    }

    [Theory]
    [InlineData(false, "Exploring")]
    [InlineData(true, "Story")]
    public void NewButtonMakesTheWorldFadesAndPlaysIt(bool story, string mode)
    {
        Load("Menu");
        Frames(2);
        Click("Main Panel/New");
        UI("New World Panel/Name").GetComponent<UILabel>().text = "Mine";
        UI("New World Panel/Seed").GetComponent<UILabel>().text = "Seed 42";
        UI("New World Panel/Story").GetComponent<UICheckbox>().isChecked = story;
        Click("New World Panel/Create");
        Assert.Equal("Seed 42", TerrainLoader.GlobalPersistence.seed);
        // The highest fade alpha is tracked until the play level loads, to show that the screen
        // went fully dark. It then clears below 0.5, and finally the destroyed fade object
        // compares equal to null.
        GUITexture fade = GameObject.Find("Fade").guiTexture;
        float top = 0f;
        Until(() => { top = Math.Max(top, fade.color.a); return Application.loadedLevelName == "PlayingMobile"; });
        Assert.Equal(1f, top);
        Until(() => fade.color.a < 0.5f);
        Until(() => !fade);
        // The seed is stored in seed.txt and the mode under "mode" in the world's folder.
        Assert.Equal("Seed 42", File.ReadAllText(Path.Combine(Data, "Mine", "seed.txt")));
        Assert.Equal(mode, new FSWorldPersistence(new DirectoryInfo(Path.Combine(Data, "Mine"))).LoadString("mode"));
        TerrainLoader terrain = Scenes.Current.terrain;
        Assert.Same(TerrainLoader.GlobalPersistence, terrain.persistence);
        // A generator made from the same seed gives the same height at (7, 9) as the loaded
        // terrain's generator.
        Assert.Equal(new ChunkGenerator("Seed 42").GetTerrainHeight(7, 9), ((ChunkGenerator)terrain.generator).GetTerrainHeight(7, 9));
        Assert.Equal(!story, terrain.Exploring);
    }

    [Theory]
    [InlineData("Taken", "World Taken already exists.")]
    [InlineData("a/b", "Invalid character / in world name.")]
    [InlineData("..", "Invalid world name: ..")]
    public void NewWorldWithATakenOrBadNameShowsTheErrorAndOkGoesBack(string name, string error)
    {
        World("Taken", "1");
        Load("Menu");
        Frames(2);
        Click("Main Panel/New");
        UI("New World Panel/Name").GetComponent<UILabel>().text = name;
        Click("New World Panel/Create");
        Assert.True(UI("Error Panel").activeSelf);
        Assert.False(UI("New World Panel").activeSelf);
        // All three errors show the same generic message in the panel, while the log holds each
        // specific exception text.
        Assert.Equal(i18n.T.WorldExist, UI("Error Panel/Message").GetComponent<UILabel>().text);
        Assert.Contains(Log, l => l.StartsWith("Error: System.Exception: " + error));
        Assert.Null(TerrainLoader.GlobalPersistence);
        // The name "a/b" is rejected before any folder "a" is created, and no fade starts.
        Assert.False(Directory.Exists(Path.Combine(Data, "a")));
        Assert.Null(GameObject.Find("Fade"));
        Click("Error Panel/Ok");
        Assert.True(UI("New World Panel").activeSelf);
        Assert.False(UI("Error Panel").activeSelf);
    }

    [Fact]
    public void ListShowsTheWorldsNewestFirstAndOffersTheFirstFreeName()
    {
        // The access times are 3, 1 and 2 days ago, so the newest first order is Other, My World
        // 2, My World 1.
        World("My World 1", "a", 3);
        World("Other", "b", 1);
        World("My World 2", "c", 2);
        // A folder without a world in it is not listed.
        Directory.CreateDirectory(Path.Combine(Data, "Screenshots"));
        Load("Menu");
        Frames(2);
        Assert.Equal(new[] { "Other", "My World 2", "My World 1" }, Slots());
        Click("Main Panel/New");
        // "My World 1" and "My World 2" are taken, so the first free name offered is "My World 3".
        Assert.Equal("My World 3", UI("New World Panel/Name").GetComponent<UILabel>().text);
    }

    [Fact]
    public void ClickingAListedWorldPlaysItsSeedAndSavedBlocks()
    {
        var chunk = new Chunk(new Vector3i(0, 64, 0));
        // With the chunk origin at height 64, cell (1, 2, 3) is world cell (1, 66, 3).
        chunk[1, 2, 3] = new Block(BlockTypes.Rock);
        World("Saved", "Old seed").SaveChunk(chunk.Origin, chunk.Serialize());
        Load("Menu");
        Frames(2);
        UI("Main Panel/World List/World(Clone)").SendMessage("OnClick");
        Until(() => Application.loadedLevelName == "PlayingMobile");
        TerrainLoader terrain = Scenes.Current.terrain;
        Until(() => terrain.world != null && terrain.world[1, 66, 3].type == BlockTypes.Rock);
        Assert.Equal("Old seed", terrain.persistence.seed);
        Assert.Equal(new ChunkGenerator("Old seed").GetTerrainHeight(7, 9), ((ChunkGenerator)terrain.generator).GetTerrainHeight(7, 9));
    }

    [Fact]
    public void CrossAsksAndDeleteWorldRemovesTheWorldAndRebuildsTheList()
    {
        World("Gone", "1", 1);
        World("Kept", "2", 2);
        Load("Menu");
        Frames(2);
        // Gone is the newer world, so its entry is the first clone that the path finds.
        Click("Main Panel/World List/World(Clone)/Cross");
        Assert.False(UI("Main Panel").activeSelf);
        // The world name is wrapped in a green colour tag inside the question text.
        Assert.Contains("[00FF00]Gone[-]", UI("Delete Question/Question").GetComponent<UILabel>().text);
        Click("Delete Question/Yes");
        // Twenty frames give the deletion and the rebuilding of the list time to finish.
        Frames(20);
        Assert.False(Directory.Exists(Path.Combine(Data, "Gone")));
        Assert.Equal(new[] { "Kept" }, Slots());
        Assert.True(UI("Main Panel").activeSelf);
        Assert.False(UI("Delete Question").activeSelf);
        NoErrors();
    }

    [Fact]
    public void DeleteThatFailsShowsTheException()
    {
        World("Gone", "1");
        Load("Menu");
        Frames(2);
        // The folder is removed behind the menu's back, so Yes fails. The exception is shown and
        // the list is not rebuilt.
        Directory.Delete(Path.Combine(Data, "Gone"), true);
        Click("Main Panel/World List/World(Clone)/Cross");
        Click("Delete Question/Yes");
        Assert.False(UI("Delete Question").activeSelf);
        Assert.True(UI("Error Panel").activeSelf);
        Assert.Contains("DirectoryNotFoundException", UI("Error Panel/Message").GetComponent<UILabel>().text);
        Assert.Equal(new[] { "Gone" }, Slots());
    }

    [Fact]
    public void PanelsOpenAndCloseAndResetKeepsOnlyTheProvisionedWorld()
    {
        PlayerPrefs.SetString(IAPManager.ProvisionKey, "key");
        PlayerPrefs.SetInt("Volume", 3);
        Load("Menu");
        Frames(2);
        Click("Main Panel/Settings");
        Assert.True(UI("Settings Panel").activeSelf);
        Assert.False(UI("Main Panel").activeSelf);
        Click("Settings Panel/Reset");
        // No keeps the stored settings. Yes deletes every preference except the provision key.
        Click("Reset Question/No");
        Assert.True(UI("Settings Panel").activeSelf);
        Assert.Equal(3, PlayerPrefs.GetInt("Volume"));
        Click("Settings Panel/Reset");
        Assert.False(UI("Settings Panel").activeSelf);
        Click("Reset Question/Yes");
        Assert.False(UI("Reset Question").activeSelf);
        Assert.Equal("key", PlayerPrefs.GetString(IAPManager.ProvisionKey));
        Assert.False(PlayerPrefs.HasKey("Volume"));
        Click("Settings Panel/Back");
        Assert.True(UI("Main Panel").activeSelf);
        Assert.False(UI("Settings Panel").activeSelf);
    }

    [Theory]
    [InlineData(Vendor.Store.GooglePlay, "Google Play", "Application.OpenURL market://details?id=com.quavarex.blocks")]
    [InlineData(Vendor.Store.Amazon_Appstore, "Amazon", "Application.OpenURL http://www.amazon.com/gp/mas/dl/android?p=com.quavarex.blocks")]
    [InlineData(Vendor.Store.Apple_Appstore, "Apple", "Application.OpenURL itms-apps://itunes.com/apps/blockstory")]
    [InlineData(Vendor.Store.BarnsAndNobles, "Barnes & Noble", "Sending customer over to B&N")]
    public void StoreButtonsShowForTheirVendorAndOpenTheStore(Vendor.Store store, string button, string logged)
    {
        Load("Menu");
        Frames(2);
        // The store is set after the menu has loaded. The trip through Settings and Back shows
        // only that store's button when the main panel comes back.
        GameObject.Find("Vendor").GetComponent<Vendor>().store = store;
        Click("Main Panel/Settings");
        Click("Settings Panel/Back");
        foreach (string b in new[] { "Google Play", "Amazon", "Apple", "Barnes & Noble" })
            Assert.Equal(b == button, UI("Main Panel/" + b).activeSelf);
        Click("Main Panel/" + button);
        Assert.Contains("Log: " + logged, Log);
    }

    [Fact]
    public void MouseClicksOnNewStoryAndCreatePlayAStoryWorld()
    {
        Load("Menu");
        Frames(2);
        foreach (string button in new[] { "Main Panel/New", "New World Panel/Story", "New World Panel/Create" })
            PressAt(Scenes.Current.guiCamera, UI(button).transform);
        Until(() => Application.loadedLevelName == "PlayingMobile");
        // With no worlds in Data, the default name is "My World 1".
        Assert.Equal("Story", new FSWorldPersistence(new DirectoryInfo(Path.Combine(Data, "My World 1"))).LoadString("mode"));
    }

    [Fact]
    public void ExitFadesIntoTheExitLevelWhichWaitsFadesAndQuits()
    {
        Load("Menu");
        Frames(2);
        Click("Main Panel/Exit");
        Assert.False(UI("Main Panel").activeSelf);
        Until(() => Application.loadedLevelName == "Exit");
        float loaded = Time.time;
        Until(() => Application.quitRequested);
        // At least 1 + 2 = 3 seconds pass between loading the exit level and the request to quit.
        Assert.True(Time.time - loaded >= 1f + 2f);
    }

    [Fact]
    public void UnlockWindowStaysUnpaidAndClosesOnAPurchaseEvent()
    {
        World("Locked", "7");
        Load("Menu");
        Frames(2);
        GameObject slot = UI("Main Panel/World List/World(Clone)");
        UI("Menu").SendMessage("UnlockWorld", UI("Menu").GetComponent<WorldManager>().List()[0]);
        Assert.True(UI("Unlock Window").activeSelf);
        Click("Unlock Window/Buy");
        // Buy by itself does not close the window. A purchase event for another product leaves it
        // open too.
        Assert.True(UI("Unlock Window").activeSelf);
        Purchased("other");
        Assert.True(UI("Unlock Window").activeSelf);
        Purchased("world");
        Frames(1);
        Assert.False(UI("Unlock Window").activeSelf);
        Assert.True(UI("Main Panel").activeSelf);
        // The old list entry has been destroyed, so it compares as false. The rebuilt list still
        // shows Locked.
        Assert.False(slot);
        Assert.Equal(new[] { "Locked" }, Slots());
    }

    static void Purchased(string product)
    {
        // The private static purchase event is read by reflection and invoked with the product,
        // "inapp" and "t1".
        FieldInfo f = typeof(MoVendAndroidManager).GetField("productPurchasedEvent", BindingFlags.Static | BindingFlags.NonPublic);
        ((Action<string, string, string>)f.GetValue(null))(product, "inapp", "t1");
    }

    [Fact]
    public void MusicFollowsTheSoundSettingAndTheMenuObjectsSetThemselvesUp()
    {
        // Sound turned off in the play level keeps the menu silent with its box unticked.
        Load("PlayingMobile");
        Frames(1);
        Scenes.Current.settings.SendMessage("SoundPage");
        // Clicking the checkbox on the sound page turns sound off, and the setting is carried into
        // the menu.
        Click(UI("Sound Page/Sound/Widget"));
        Load("Menu");
        Frames(2);
        AudioSource music = GameObject.Find("Back Sound").audio;
        Assert.False(music.isPlaying);
        Click("Main Panel/Settings");
        Assert.False(UI("Settings Panel/Sound/Widget").GetComponent<UICheckbox>().isChecked);
        Click("Settings Panel/Sound/Widget");
        Assert.True(music.isPlaying);
        Click("Settings Panel/Sound/Widget");
        // Stopping takes a frame, while starting shows at once.
        Frames(1);
        Assert.False(music.isPlaying);
        // The menu camera starts at one of its listed start positions.
        Assert.Contains(Camera.main.transform.position, Camera.main.GetComponent<MenuStartPosition>().startPosition);
        Click("Settings Panel/Back");
        Assert.False(UI("Main Panel/Purchases").activeSelf);
        Assert.True(UI("Main Panel/Google Play").activeSelf);
        Assert.False(UI("Main Panel/Amazon").activeSelf);
        // Once the Vendor object is gone, nothing hides the Amazon button after it is turned on.
        UnityEngine.Object.Destroy(GameObject.Find("Vendor"));
        Frames(1);
        UI("Main Panel/Amazon").SetActiveRecursively(true);
        Assert.True(UI("Main Panel/Amazon").activeSelf);
    }

    [Fact]
    public void SettingsRowsApplyTheStoredValuesWhenTheMenuOpensAndKeepChanges()
    {
        PlayerPrefs.SetInt("Terrain Quality", 200);
        PlayerPrefs.SetFloat("View Distance", 150f);
        PlayerPrefs.SetFloat("Fog", 0f);
        PlayerPrefs.SetInt("Sky", 0);
        Load("Menu");
        Frames(1);
        MenuSettings menu = UI("Menu").GetComponent<MenuSettings>();
        try
        {
            Assert.False(UI("Settings Panel").activeSelf);
            // A stored terrain quality of 200 sets the earth shader's LOD, while water and
            // selector stay at 400. View distance sets the far clip plane, a fog value of 0 turns
            // fog off, and sky 0 picks the first skybox.
            Assert.Equal(new[] { 200, 400, 400 }, new[] { menu.earthShader.maximumLOD, menu.waterShader.maximumLOD, menu.selectorShader.maximumLOD });
            Assert.Equal(150f, Camera.main.farClipPlane);
            Assert.False(RenderSettings.fog);
            Assert.Same(menu.skyboxMaterials[0], RenderSettings.skybox);

            Click("Main Panel/Settings");
            // Moving a slider applies the change at once: water 0 gives LOD 100, volume becomes
            // 0.25, and fog 0.4 turns fog on.
            UI("Settings Panel/Water Quality/Widget").GetComponent<UISlider>().sliderValue = 0f;
            UI("Settings Panel/Volume/Widget").GetComponent<UISlider>().sliderValue = 0.25f;
            UI("Settings Panel/Fog/Widget").GetComponent<UISlider>().sliderValue = 0.4f;
            Assert.Equal(100, menu.waterShader.maximumLOD);
            Assert.Equal(0.25f, AudioListener.volume);
            Assert.True(RenderSettings.fog);
            // The values are put back by hand so that the reload has to apply the stored ones, and
            // the 0.4 fog comes back as density 0.02.
            menu.waterShader.maximumLOD = 400;
            AudioListener.volume = 1f;
            Load("Menu");
            Frames(1);
            Assert.Equal(100, menu.waterShader.maximumLOD);
            Assert.Equal(0.25f, AudioListener.volume);
            Assert.Equal(0.02f, RenderSettings.fogDensity, 5);
        }
        finally
        {
            // The reload shows that these values survive level loads. They are restored here even
            // when an assert fails, so later tests start from them.
            menu.earthShader.maximumLOD = menu.waterShader.maximumLOD = menu.selectorShader.maximumLOD = int.MaxValue;
            AudioListener.volume = 1f;
            RenderSettings.skybox = null;
            RenderSettings.fogDensity = 0.01f;
        }
    }
}
