// The sky of the play level (player part): the day's clock and the weather on the Sky object, the
// sky dome with the sun's billboard and glow, the sky camera, the night's eyes and the compasses
// of the HUD. The clock is handed to the player part's health, upgrade panel and save.
using UnityEngine;

public static partial class Scenes
{
    public partial class Level
    {
        public DayTimeManager dayTimeManager;
        public WeatherController weatherController;
    }

    /// <summary>
    /// Reads level.player, camera, terrain, playerHealth, statsCollector, playerState and
    /// playerHud, and also the static terrain and water materials. The terrain, player and
    /// player-health parts must therefore already be built when this runs.
    /// </summary>
    static partial void BuildSky(Level level)
    {
        Transform player = level.player.transform;
        // The dome's renderer, the clock and the weather all get this one material, so whatever
        // the clock or the weather writes to it is what the dome shows.
        var skyMaterial = new Material(Shader.Find("Sky")) { name = "Sky" };
        GameObject sky = Make("Sky");
        Make("Sky Dome", sky.transform).AddComponent<MeshRenderer>().material = skyMaterial;
        GameObject billboard = Make("BillboardMinMax", sky.transform);
        billboard.transform.position = new Vector3(0, 100, 100);
        billboard.AddComponent<SizeController>();
        GameObject glow = Make("Sun Glow", sky.transform);
        // The glow starts exactly where the billboard was just put, (0, 100, 100), so the two stay
        // together only if both lines change together.
        glow.transform.position = billboard.transform.position;
        glow.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Glow")) { name = "Glow" };
        glow.AddComponent<SkyGlowController>();
        // As a child of the main camera it follows that camera's turns, and depth -2 makes it
        // render before any camera of higher depth.
        Camera skyCamera = Make("Sky Camera", level.camera.transform).AddComponent<Camera>();
        skyCamera.depth = -2;
        skyCamera.gameObject.AddComponent<SkyCameraController>();

        var day = level.dayTimeManager = sky.AddComponent<DayTimeManager>();
        day.skyMaterial = skyMaterial;
        day.worldLoader = level.terrain;
        day.player = player;
        // Hangs under the main camera and stays inactive until something turns it on.
        day.nightEffect = Make("Night Effect", level.camera.transform);
        day.nightEffect.SetActive(false);
        day.fogColor = new Color(0.7f, 0.8f, 1f, 1f);
        day.underMudFogColor = new Color(0.3f, 0.25f, 0.1f, 1f);
        day.underWaterFogColor = new Color(0.1f, 0.3f, 0.6f, 1f);
        day.underLavaFogColor = new Color(0.8f, 0.2f, 0f, 1f);
        // Terrain first, water second, the same order as the chunk renderer's materials. Both are
        // the statics that Terrain sets, and they would still be null if this ran before it.
        day.groundMaterials = new[] { terrainMaterial, waterMaterial };

        // One WeatherController, held by the clock, by the level and by the local.
        var weather = day.weather = level.weatherController = sky.AddComponent<WeatherController>();
        weather.skyMaterial = skyMaterial;
        // Both effects ride on the player and start off; this array and weatherSounds both list
        // rain first and snow second.
        weather.weatherEffects = new[] { Make("Rain", player), Make("Snow", player) };
        foreach (GameObject effect in weather.weatherEffects)
            effect.SetActive(false);
        weather.weatherSoundSource = PlayerSound("Weather Sound", player);
        weather.weatherSounds = new[] { new AudioClip { name = "Rain" }, new AudioClip { name = "Snow" } };
        weather.player = player;
        weather.snowHeight = 80;
        weather.motor = level.player.GetComponent<CharacterMotor>();
        weather.terrainLoader = level.terrain;

        var eyes = Make("EyeManager").AddComponent<EyeManager>();
        // The manager lists the eye asset by the same string given to Levels.Asset, so the two
        // names must change together.
        Levels.Asset(Make("Night Eyes"), "Night Eyes");
        eyes.eyes = new[] { "Night Eyes" };
        eyes.player = player;
        eyes.timeManager = day;

        // Health, the stats collector and the player's state all share the one clock built above.
        level.playerHealth.dayTime = day;
        level.statsCollector.time = day;
        level.playerState.time = day;

        // The compasses: the arrow with the coordinates, the plain arrow and the strip at the top.
        Transform hud = level.playerHud.transform;
        var compass = Make("Compass", hud).AddComponent<Compass>();
        compass.compasArrowTransform = PlayerSprite("Compass Arrow", compass.transform).transform;
        compass.player = player;
        compass.showCoordinates = true;
        compass.lable = PlayerLabel("Coordinates", compass.transform);
        var compassGUI = Make("Compass GUI", hud).AddComponent<CompassGUI>();
        compassGUI.compasArrowTransform = PlayerSprite("Compass GUI Arrow", compassGUI.transform).transform;
        compassGUI.player = player;
        Make("Compass Strip", hud).AddComponent<CompassHorisontal>().compTex = Blank("compass strip", 256);
    }

    /// <summary>
    /// Runs in the wire phase. The settings come from level.settings, and GetComponent gives null
    /// there if that object holds no GameSettings.
    /// </summary>
    static partial void WireSky(Level level)
    {
        level.weatherController.settings = level.settings.GetComponent<GameSettings>();
    }
}
