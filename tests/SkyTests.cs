// The day, the weather, the sky, the compasses and the player's sounds in the play level. The
// player stands on a floor of rock (cells -4..4 at y 20) over the sea, with the clock held at an
// hour through DayTimeManager's own fields.
using System.Linq;
using Blocksters.Terrain.chunk;
using UnityEngine;
using Xunit;

public class SkyTests : Play
{
    /// <summary>
    /// Set by Arena and used by the helpers and tests, so each test calls Arena before anything
    /// else.
    /// </summary>
    Scenes.Level level;
    IWorld world;
    DayTimeManager day;

    /// <summary>
    /// After the base cleanup, clears the global persistence the morning test sets and resets the
    /// time scale the music test raises.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        TerrainLoader.GlobalPersistence = null;
        Time.timeScale = 1;
    }

    /// <summary>
    /// A day cycle of a million minutes all but stops the clock, and the start hour becomes a
    /// fraction of a day: 12 gives 0.5. The floor is written only once the four corner cells at y 0
    /// report solid. Five frames then let the player settle on it.
    /// </summary>
    void Arena(float hour)
    {
        Load("PlayingMobile");
        level = Scenes.Current;
        day = level.dayTimeManager;
        day.dayCycleInMinutes = 1e6f;
        day.dayStart = hour / 24f;
        Until(() => (world = level.terrain.getWorld()) != null && new[] { -4, 4 }.All(x => world[x, 0, x].IsSolid && world[x, 0, -x].IsSolid));
        for (int x = -4; x <= 4; x++)
            for (int z = -4; z <= 4; z++)
                world[x, 20, z] = new Block(BlockTypes.Rock);
        level.player.transform.position = new Vector3(0.5f, 21.5f, 0.5f);
        Frames(5);
    }

    // The cell DayTimeManager looks at for the liquid around the head.
    void Head(BlockType type)
    {
        Vector3 p = level.player.transform.position;
        // Each coordinate is floored, so at (0.5, 21.5, 0.5) the cell is (0, floor(21.5 +
        // inLiquidOfsetY), 0).
        world[Mathf.FloorToInt(p.x), Mathf.FloorToInt(p.y + day.inLiquidOfsetY), Mathf.FloorToInt(p.z)] = new Block(type);
        Frames(1);
    }

    // The weather ticking every frame (enabling starts its loop again).
    WeatherController Weather()
    {
        WeatherController weather = level.weatherController;
        weather.updateFrequency = 0.02f;
        weather.enabled = false;
        weather.enabled = true;
        return weather;
    }

    AudioSource Source(string name)
    {
        return Find<AudioSource>(name);
    }

    [Fact]
    public void DaySetsTheSkyLightAndFogAndTheNightEffectByHourAndHeight()
    {
        Arena(12);
        // Noon, sunrise and midnight: the sun's height and the night factor, the light dimmed by
        // the humidity to the ground and the fog, the night effect.
        foreach (var (hour, factor) in new[] { (12, 1f), (6, 0.5f), (0, 0f) })
        {
            day.dayStart = hour / 24f;
            Frames(1);
            Assert.Equal(Mathf.Cos(hour * Mathf.PI / 12), day.skyMaterial.GetVector("_SunDir").y, 3);
            // The alpha of _LOD1Color carries the night factor: 1, 0.5 and 0 for noon, six and
            // midnight.
            Assert.Equal(factor, day.skyMaterial.GetColor("_LOD1Color").a, 3);
            // The expected light lerps from minlight to maxlight by that factor, subtracts 0.3 per
            // unit of humidity and never drops below dark. The fog's blue is fogColor's blue
            // scaled by that light.
            float light = Mathf.Max(Mathf.Lerp(day.minlight, day.maxlight, factor) - level.weatherController.humidity * 0.3f, day.dark);
            Assert.Equal(light, Scenes.terrainMaterial.GetColor("_SunLight").r, 3);
            Assert.Equal(light * day.fogColor.b, RenderSettings.fogColor.b, 3);
            Assert.Equal(day.fogDensity, RenderSettings.fogDensity, 4);
            // Only hours before 4 turn the night effect on, so of these three only midnight does.
            Assert.Equal(hour < 4, day.nightEffect.activeSelf);
        }

        // At noon, each liquid at the head adds its own density to the base fog density. Lava's is
        // set to 0.7 so the expected sum is known.
        day.dayStart = 0.5f;
        day.lavaFogDensity = 0.7f;
        foreach (var (type, density) in new[] { (BlockTypes.Water, day.waterFogDensity), (BlockTypes.Swamp, day.mudFogDensity), (BlockTypes.Lava, 0.7f) })
        {
            Head(type);
            Assert.Equal(density + day.fogDensity, RenderSettings.fogDensity, 4);
        }
        // Under lava, the fog's red is the under-lava colour's red times the current sunlight.
        Assert.Equal(day.underLavaFogColor.r * Scenes.terrainMaterial.GetColor("_SunLight").r, RenderSettings.fogColor.r, 3);
        Head(BlockTypes.None);

        // At noon the night effect comes on 25 below the terrain surface and 45 above it, and goes
        // off again back on the floor at 21.5.
        float ground = level.terrain.generator.GetTerrainHeight(0, 0);
        foreach (float y in new[] { ground - 25, ground + 45, 21.5f })
        {
            level.player.transform.position = new Vector3(0.5f, y, 0.5f);
            Frames(1);
            Assert.Equal(y != 21.5f, day.nightEffect.activeSelf);
        }
    }

    [Fact]
    public void MorningSoundsOnceAsTheClockPassesFiveSleepCountsDaysAndTheWorldKeepsTheTime()
    {
        // An in-memory persistence lets the saved time survive the reload below, and Dispose
        // clears it.
        TerrainLoader.GlobalPersistence = new MemoryWorldPersistence("Menu");
        Arena(23);
        AudioSource morning = Source("Morning Sound");
        Assert.Equal(0, morning.plays);
        // 4.9 / 24 puts the clock just before five.
        day.dayStart = 4.9f / 24;
        Frames(1);
        Assert.Equal(0, morning.plays);
        // Sleeping 0.2 hours moves the clock past five to 5.1, and the morning sound plays once.
        day.Sleep(0.2f / 24);
        Frames(2);
        Assert.Equal(1, morning.plays);
        Assert.StartsWith("Morning", morning.clip.name);
        // A full day's sleep plays nothing more, counts one day and leaves the hour at 5.1.
        day.Sleep(1);
        Frames(1);
        Assert.Equal(1, morning.plays);
        Assert.Equal(1, day.daysPassed);
        Assert.Equal(5.1f, day.timeInHours, 2);

        float saved = day.time;
        // The time is saved through the player, the level is loaded anew, and the clock is slowed
        // before its first frame, so the restored time must match to four places.
        level.player.SendMessage("SaveCharacterData");
        Load("PlayingMobile");
        day = Scenes.Current.dayTimeManager;
        day.dayCycleInMinutes = 1e6f;
        Frames(1);
        Assert.Equal(saved, day.time, 4);
        NoErrors();
    }

    [Fact]
    public void HumidityDriftsDimsTheDayAndRainsBelowTheSnowHeightAndSnowsAbove()
    {
        Arena(12);
        WeatherController weather = Weather();
        Frames(2);
        // After two ticks the humidity lies between prevValue and nextValue, and the sky's
        // _CloudMin is 1 - humidity.
        float h = weather.humidity;
        Assert.InRange(h, Mathf.Min(weather.prevValue, weather.nextValue), Mathf.Max(weather.prevValue, weather.nextValue));
        Assert.Equal(1 - h, weather.skyMaterial.GetFloat("_CloudMin"), 4);
        Assert.Equal(Mathf.Max(day.maxlight - h * 0.3f, day.dark), Scenes.terrainMaterial.GetColor("_SunLight").r, 0.005);

        GameObject rain = weather.weatherEffects[0], snow = weather.weatherEffects[1];
        AudioSource sound = weather.weatherSoundSource.audio;
        // With weatherThreshold 0 the rain effect and its Rain clip come on. A snowHeight of 10,
        // below the player at 21.5, swaps rain for snow.
        weather.weatherThreshold = 0;
        Frames(1);
        Assert.True(rain.activeSelf && !snow.activeSelf && sound.isPlaying);
        Assert.Equal("Rain", sound.clip.name);
        weather.snowHeight = 10;
        Frames(1);
        Assert.True(snow.activeSelf && !rain.activeSelf);

        // Mute false stops the weather sound while the snow stays, and Mute true starts it again.
        level.settings.SendMessage("Mute", false);
        Frames(1);
        Assert.True(snow.activeSelf && !sound.isPlaying);
        level.settings.SendMessage("Mute", true);
        Frames(1);
        Assert.True(sound.isPlaying);
    }

    [Fact]
    public void NoWeatherInACaveUnderWaterOrWithWeatherOff()
    {
        Arena(12);
        WeatherController weather = Weather();
        weather.weatherThreshold = 0;
        Frames(2);
        Assert.True(weather.weatherEffects[0].activeSelf);
        // Each step removes the weather in one way: rock at y 25 above the player, water in the
        // player's cell at y 21 and the one above, or the Weather setting turned off. Afterwards
        // the cells are cleared and Weather is turned back on, so the next step starts with rain
        // active again.
        foreach (int step in new[] { 0, 1, 2 })
        {
            if (step == 0)
                world[0, 25, 0] = new Block(BlockTypes.Rock);
            if (step == 1)
                world[0, 21, 0] = world[0, 22, 0] = new Block(BlockTypes.Water);
            if (step == 2)
                level.settings.SendMessage("Weather", false);
            Frames(2);
            Assert.False(weather.weatherEffects[0].activeSelf);
            Assert.False(weather.weatherSoundSource.audio.isPlaying);
            world[0, 25, 0] = world[0, 21, 0] = world[0, 22, 0] = new Block(BlockTypes.None);
            level.settings.SendMessage("Weather", true);
            Frames(2);
            Assert.True(weather.weatherEffects[0].activeSelf);
        }
        Assert.True(weather.weatherSoundSource.audio.isPlaying);
    }

    [Fact]
    public void BackgroundMusicAfterTwentySecondsThenAtLongGapsUntilTurnedOff()
    {
        Arena(12);
        level.player.GetComponent<CharacterMotor>().enabled = false;
        var sound = level.player.GetComponent<PlayerSoundController>();
        // Each background clip is given a length of 100 seconds, so the gap between plays starts
        // from a known clip length.
        foreach (AudioClip clip in sound.backgroundSounds)
            clip.length = 100;
        AudioSource music = sound.backgroundSoundsSource.audio;
        // Time scale 100 makes the minutes pass in a few real frames, and Dispose restores 1.
        Time.timeScale = 100;
        Until(() => music.plays == 1);
        float first = Time.timeSinceLevelLoad;
        // The first play comes 20 to 22.1 seconds after load. The second comes 220 to 422 seconds
        // after the first.
        Assert.InRange(first, 20, 22.1f);
        Assert.StartsWith("Background", music.clip.name);
        Until(() => music.plays == 2);
        Assert.InRange(Time.timeSinceLevelLoad - first, 220, 422);
        Assert.True(music.isPlaying);
        level.settings.SendMessage("BackSounds", false);
        Frames(1);
        Assert.False(music.isPlaying);
        NoErrors();
    }

    [Fact]
    public void StepsWaterAndJumpSoundsAndTheTorchGoesOutInWater()
    {
        Arena(12);
        AudioSource walk = Source("Walk Sound"), water = Source("Water Sound"), splash = Source("Water Splash Sound"), breath = Source("Water Breath Sound");
        // A step of the camera's bob (while walking on the ground), with sound off and on.
        CameraEffect effect = level.player.GetComponentInChildren<CameraEffect>();
        // With Mute false the bob step plays no one-shot. With Mute true it plays a clip whose
        // name starts with Step.
        level.settings.SendMessage("Mute", false);
        effect.BobStepCallback();
        Assert.Null(walk.lastOneShot);
        level.settings.SendMessage("Mute", true);
        effect.BobStepCallback();
        Assert.StartsWith("Step", walk.lastOneShot.name);
        // Holding Jump for two frames sets the walk source's clip to Jump and starts it.
        Input.Hold("Jump", true);
        Frames(2);
        Input.Hold("Jump", false);
        Assert.Equal("Jump", walk.clip.name);
        Assert.True(walk.isPlaying);

        InvBaseItem torch = InvDatabase.FindByName("Torch");
        // Equipping the torch from the database lights the fire held in the hand.
        level.player.GetComponent<InvEquipment>().Equip(new InvGameItem(InvDatabase.FindItemID(torch), torch));
        Frames(1);
        GameObject fire = level.hand.GetComponentInChildren<HandTorch>().fire;
        Assert.True(fire.activeSelf);
        Vector3 p = level.player.transform.position;
        int x = Mathf.FloorToInt(p.x), y = Mathf.FloorToInt(p.y), z = Mathf.FloorToInt(p.z);
        // Water in the player's cell and the one above starts both the splash and water sounds and
        // puts the fire out.
        world[x, y, z] = world[x, y + 1, z] = new Block(BlockTypes.Water);
        Frames(2);
        Assert.True(splash.isPlaying && water.isPlaying);
        Assert.False(fire.activeSelf);
        // With only the lower cell wet, the breath sound plays and the water sound stops.
        world[x, y + 1, z] = new Block(BlockTypes.None);
        Frames(2);
        Assert.True(breath.isPlaying);
        Assert.False(water.isPlaying);
        // Once everything is dry, every water sound stops and the torch lights again.
        world[x, y, z] = new Block(BlockTypes.None);
        Frames(2);
        Assert.False(splash.isPlaying || breath.isPlaying || water.isPlaying);
        Assert.True(fire.activeSelf);
        NoErrors();
    }

    // Notes the render settings while the camera it sits on renders (after the scripts before it).
    class RenderProbe : MonoBehaviour
    {
        public bool fog;
        public Color ambient;

        void OnPreRender()
        {
            fog = RenderSettings.fog;
            ambient = RenderSettings.ambientLight;
        }
    }

    [Fact]
    public void SkyCameraRendersFullBrightWithoutFogAndTheGlowAndSizesFollowTheHeight()
    {
        Arena(12);
        var probe = Find<Camera>("Sky Camera").gameObject.AddComponent<RenderProbe>();
        Color ambient = new Color(0.1f, 0.2f, 0.3f, 1);
        RenderSettings.fog = true;
        RenderSettings.ambientLight = ambient;
        Frames(1);
        Assert.False(probe.fog);
        // During the sky camera's render, fog is off and ambient light is white. Afterwards both
        // are back to what the test set, so the change covers only that render.
        Assert.Equal(Color.white, probe.ambient);
        Assert.True(RenderSettings.fog);
        Assert.Equal(ambient, RenderSettings.ambientLight);

        Transform glow = GameObject.Find("Sun Glow").transform, billboard = GameObject.Find("BillboardMinMax").transform;
        // The glow and the billboard are moved together to each height at z 100. Each height has
        // its expected glow alpha and billboard width.
        foreach (var (y, alpha, size) in new[] { (100f, 0f, 10f), (10f, (30 - 5.71f) / 120, 18.73f), (-10f, 0.25f, 20f) })
        {
            glow.position = billboard.position = new Vector3(0, y, 100);
            Frames(1);
            Assert.Equal(alpha, glow.renderer.material.GetColor("_TintColor").a, 3);
            // An angle under 0.1 degrees means the glow's up axis points at -position, back toward
            // the world origin.
            Assert.True(Vector3.Angle(glow.up, -glow.position) < 0.1f);
            Assert.Equal(size, billboard.localScale.x, 1);
        }
    }

    [Fact]
    public void CompassesFollowTheHeadingAndTheLabelShowsThePosition()
    {
        Arena(12);
        Transform gui = GameObject.Find("Compass GUI Arrow").transform;
        // The GUI arrow's x and y tilt of 10 and 20 must survive, and only z is rewritten.
        gui.eulerAngles = new Vector3(10, 20, 0);
        // A heading of 270 gives both arrows z 90 (360 - 270) and camAngle -90.
        level.player.transform.eulerAngles = new Vector3(0, 270, 0);
        Frames(1);
        Assert.Equal(90, GameObject.Find("Compass Arrow").transform.eulerAngles.z, 2);
        Assert.True((gui.eulerAngles - new Vector3(10, 20, 90)).magnitude < 0.01f);
        Assert.Equal(-90, ((CompassHorisontal)Object.FindObjectOfType(typeof(CompassHorisontal))).camAngle, 2);
        Vector3 p = level.player.transform.position;
        // Each coordinate is shown to one decimal, with the axis names and the values under
        // separate colour tags.
        Assert.Equal("[00FF00]X:[FF0000] " + p.x.ToString("F1") + "\n[00FF00]Y:[FF0000] " + p.y.ToString("F1") + "\n[00FF00]Z:[FF0000] " + p.z.ToString("F1"),
            Find<UILabel>("Coordinates").text);
    }
}
