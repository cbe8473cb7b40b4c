/*
 * Runs a repeating day from real time since startup. Each frame it turns that time into a sun
 * direction for the sky shader and a light level, which WeatherController.humidity dims. It also
 * sets fog colour and density, which change when the block at the player's head is water, swamp or
 * lava. The light colour goes to every ground material, a message goes to the tagged player as the
 * clock passes five in the morning, and a night effect object is switched by hour and height.
 * Other scripts read time, timeInHours and daysPassed, and Sleep moves the clock forward.
 */
using Blocksters.Terrain.chunk;
using UnityEngine;
using Behave.Runtime;

public class DayTimeManager : MonoBehaviour
{
    const float SECOND = 1;
    const float MINUTE = 60 * SECOND;
    const float HOUR = 60 * MINUTE;
    const float DAY = 24 * HOUR;

    public Material skyMaterial;

    public TerrainLoader worldLoader;
    public WeatherController weather;

    public float dayStart = 0.25f;			// starting time between 0 and 1; 0.25 is morning
    public float dayCycleInMinutes = 12;	// how long in minutes should be day, the same time will be night

    public float sunNightHeight = -0.1f;	// where sun go below 0; this is also for tweaking twilight
    public float sunDayHeight = 0.1f;		// start of morning
    public float minlight = 0.4f;
    public float maxlight = 1.0f;
    public float dark = 0.3f;

    public float inLiquidOfsetY = 0.5f;
    public float mudFogDensity = 0.4f;
    public float waterFogDensity = 0.1f;	// You will see "smudges". It looks awesome. But it can be corrected in the sky by gradient (authors job)
    public float lavaFogDensity = 0.4f;
    public float fogDensity = 0.2f;

    public float time;

    public bool isDay;

    public Transform player;

    public GameObject nightEffect;

	public Color fogColor;
	public Color underMudFogColor;
	public Color underWaterFogColor;
	public Color underLavaFogColor;
    private Color realFog;

    public Material[] groundMaterials;

	public float playerLight = 0.5f;

    /// <summary>
    /// Gives the player's height above the generated terrain surface in the player's column, which
    /// is negative when below it, as in caves; without a world loader or player it is 0, as at the
    /// surface.
    /// </summary>
    private float PlayerAltitude()
    {
        if (worldLoader == null || player == null)
        {
            return 0;
        }
        Blocksters.Terrain.generator.IChunkGenerator gen = worldLoader.generator;
        int x = Mathf.FloorToInt(player.position.x);
        int z = Mathf.FloorToInt(player.position.z);

        float h = gen.GetTerrainHeight(x, z);
        return player.position.y - h;
    }

    void Awake()
    {
        // Torch reach is three times its intensity, so the default of 0.5 gives 1.5.
        foreach (Material mat in groundMaterials)
        {
            mat.SetFloat("_TorchIntensity", playerLight);
            mat.SetFloat("_TorchExtraDistance", playerLight * 3);
        }
    }

    void Update()
    {
        bool inWater = false;
        bool inLava = false;
        bool inMud = false;
        if (worldLoader != null && player != null)
        {
            // Samples the block inLiquidOfsetY above the feet, so the player counts as in a liquid
            // once that point is inside it.
            Blocksters.Terrain.chunk.Block block = worldLoader.world[
                Mathf.FloorToInt(player.position.x),
                Mathf.FloorToInt(player.position.y + inLiquidOfsetY),
                Mathf.FloorToInt(player.position.z)];

            inWater = block.type == Blocksters.Terrain.chunk.BlockTypes.Water;
            inLava = block.type == Blocksters.Terrain.chunk.BlockTypes.Lava;
            inMud = block.type == Blocksters.Terrain.chunk.BlockTypes.Swamp;
        }
        float oldTime = this.time;
        // One whole unit of time is a full day and takes dayCycleInMinutes real minutes; with 12
        // minutes and a dayStart of 0.25, 360 seconds after startup gives 0.75.
        this.time = Time.realtimeSinceStartup / (dayCycleInMinutes * MINUTE) + dayStart;

        // The sky makes one full turn per unit of time.
        Quaternion skyRotation = Quaternion.AngleAxis(this.time * 360, Vector3.back);
        Vector3 sunDir = skyRotation * Vector3.up;

        if (skyMaterial != null)
        {
            skyMaterial.SetVector("_SunDir", sunDir);
        }

        // Maps the negated height of sunDir from the sunNightHeight..sunDayHeight band onto 0..1;
        // with the defaults, -sunDir.y = 0 gives (0 + 0.1) / 0.2 = 0.5, and so a light of 0.7.
        float nightFactor = (-sunDir.y - sunNightHeight) / (sunDayHeight - sunNightHeight);
        nightFactor = Mathf.Clamp01(nightFactor);

        if (skyMaterial != null)
        {
            Color lutBlendValue = new Color(0, 0, 0, nightFactor);
            skyMaterial.SetColor("_LOD1Color", lutBlendValue);
        }

        float lightFactor = Mathf.Lerp(minlight, maxlight, nightFactor);

        // A humidity of 0.5 takes off 0.15, so 0.7 drops to 0.55; the next step keeps the result
        // at or above dark.
        lightFactor -= weather.humidity * 0.3f;

        lightFactor = Mathf.Max(lightFactor, dark);

        Color light = new Color(lightFactor, lightFactor, lightFactor, 1);

        realFog = light * fogColor;

        // Later checks overwrite earlier ones, so lava wins over water and water wins over swamp.
        if (inMud)
        {
            realFog = light * underMudFogColor;
        }

        if (inWater)
        {
            realFog = light * underWaterFogColor;
        }

        if (inLava)
        {
            realFog = light * underLavaFogColor;
        }

        // Lava adds lavaFogDensity to the base density, swamp mudFogDensity and water
        // waterFogDensity.
        if (inLava)
        {
            RenderSettings.fogDensity = lavaFogDensity + fogDensity;
        }
        else if (inMud)
        {
            RenderSettings.fogDensity = mudFogDensity + fogDensity;
        }
        else if (inWater)
        {
            RenderSettings.fogDensity = waterFogDensity + fogDensity;
        }
        else
        {
            RenderSettings.fogDensity = fogDensity;
        }

		// Is 0 at 30 or more below the terrain surface and rises to 1 at 20 below; 25 below gives
		// 0.5.
		float depthHue = Mathf.Clamp01((PlayerAltitude() + 30) * 0.1f);

        RenderSettings.fogColor = realFog;
        if (skyMaterial != null)
        {
            skyMaterial.SetColor("_FogColor", realFog);
            skyMaterial.SetColor("_DepthHue", new Color(depthHue, depthHue, depthHue, 1));
        }
        if (groundMaterials != null)
        {
            foreach (Material mat in groundMaterials)
            {
                mat.SetColor("_SunLight", light);
            }
        }

        // Works out the hour of the day for the last frame and this one, so the morning message is
        // sent only on the frame where the hour crosses 5; the first frame has no last hour (time
        // is still 0).
        float eventOld = (oldTime - Mathf.FloorToInt(oldTime)) * 24;
        float eventNew = (this.time - Mathf.FloorToInt(this.time)) * 24;

        if ((oldTime != 0) && (eventOld < 5) && (eventNew >= 5))
        {
            GameObject playerObject = GameObject.FindWithTag("Player");

            if (playerObject != null)
            {
                playerObject.SendMessage("MorningSounds", SendMessageOptions.DontRequireReceiver);
            }
        }

        float altitude = PlayerAltitude();

        // The night effect is on outside hours 4..22, or when the player is 20 or more below or 40
        // or more above the terrain; it is switched only when its state differs.
        bool inDaylight = (this.timeInHours >= 4 && this.timeInHours < 22 && altitude > -20 && altitude < 40);

        if (nightEffect != null && nightEffect.active != !inDaylight)
        {
            nightEffect.SetActiveRecursively(!inDaylight);
        }
    }

    public int daysPassed
    {
        // Counts whole units of time, so dayStart and Sleep add to it.
        get { return Mathf.FloorToInt(this.time); }
    }

    public float timeInHours
    {
        get { return (this.time - Mathf.FloorToInt(this.time)) * 24; }
    }

    /// <summary>
    /// Sleep for '24 * time'.
    /// </summary>
    /// <param name="time"></param>
    public void Sleep(float time)
    {
        // Because time includes dayStart, the clock jumps forward at once; a value of 0.5 skips
        // twelve hours.
        this.dayStart += time;
    }
}
