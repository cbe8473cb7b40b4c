/*
 * Drives weather from a humidity value that drifts smoothly between random targets, each held for
 * 120 seconds. While enabled, a coroutine updates humidity every updateFrequency seconds and thins
 * the sky's clouds by it. When humidity reaches weatherThreshold, it shows rain below snowHeight
 * or snow at or above it, unless the player is under cover or has the head underwater.
 * DayTimeManager reads humidity to dim the light, and weatherEffects and weatherSounds use index 0
 * for rain and 1 for snow.
 */
using System.Collections;
using UnityEngine;

public class WeatherController : MonoBehaviour
{
    /// <summary>
    /// One humidity target per 120 seconds of game time.
    /// </summary>
    const float timeFreq = 1.0f / 120;

    public float humidity;
	public Material skyMaterial;

    public bool enableWeather = true;
    /// <summary>
    /// {0} : Rain
    /// {1} : Snow
    /// </summary>
    public GameObject[] weatherEffects;
    public GameObject weatherSoundSource;
    public AudioClip[] weatherSounds;
    public Transform player;
    public int snowHeight;
    public CharacterMotor motor;
    public GameSettings settings;

    public float prevValue;
    public float nextValue;

    public TerrainLoader terrainLoader;

    public float updateFrequency = 2.0f;
    public float weatherThreshold = 0.8f;
    public int caveHeight = 10;
    public int maxDepth = -20;

    /// <summary>
    /// The negative start makes the first GetHumidity call seed its targets.
    /// </summary>
    float prevTime = -100000;

    void Start()
    {
        // Fills references left unset in the inspector by looking them up in the scene.
        if (settings == null)
        {
            settings = GameObject.Find("InventoryScript").GetComponent<GameSettings>();
        }

        if (player == null)
        {
            player = GameObject.FindGameObjectWithTag("Player").transform;
        }
    }

    IEnumerator WeatherUpdate()
    {
        while (true)
        {
            yield return new WaitForSeconds(updateFrequency);
            humidity = GetHumidity();
			if (skyMaterial != null) {
				// Higher humidity lowers the cloud threshold; a humidity of 0.8 gives 0.2.
				skyMaterial.SetFloat("_CloudMin", 1.0f - humidity);
			}
            if (humidity >= weatherThreshold && !InCave() && !IsSubmerged() && enableWeather)
            {
                if (player.transform.position.y < snowHeight)
                {
                    StopSnow();
                    StartRain();
                }
                if (player.transform.position.y >= snowHeight && !InCave())
                {
                    StopRain();
                    StartSnow();
                }
            }
            else
            {
                StopWeather();
            }
            // Checked on every tick, so turning sound off silences the weather audio while the
            // effects keep showing.
            if (!settings.enableSound) { weatherSoundSource.audio.Stop(); }
        }
    }

    private bool IsSubmerged()
    {
        return motor.swimming.headUnderwater;
    }

    private float PlayerAltitude()
    {
        Blocksters.Terrain.generator.IChunkGenerator gen = terrainLoader.generator;
        int x = Mathf.FloorToInt(player.position.x);
        int z = Mathf.FloorToInt(player.position.z);

        float h = gen.GetTerrainHeight(x, z);
        return player.position.y - h;
    }

    private bool InCave()
    {
        Blocksters.Terrain.chunk.IWorld world = terrainLoader.getWorld();

        if (world == null)
        {
            return false;
        }

        int playerX = Mathf.FloorToInt(player.position.x);
        int playerY = Mathf.FloorToInt(player.position.y);
        int playerZ = Mathf.FloorToInt(player.position.z);

        // Scans the column above the player from one to caveHeight - 1 blocks up, and any solid or
        // liquid block counts as cover; the default of 10 checks nine blocks.
        for (int h = 1; h < caveHeight; h++)
        {
            Blocksters.Terrain.chunk.BlockType type = world[playerX, playerY + h, playerZ].type;

            if (type.solid || type.liquid)
            {
                return true;
            }
        }

		// Being far enough below the generated surface also counts as a cave.
		if (PlayerAltitude() < maxDepth)
		{
			return true;
		}

        return false;
    }

    private void StartRain()
    {
        if (weatherEffects[0] != null && !InCave())
        {
            weatherEffects[0].SetActiveRecursively(true);
        }
        if (weatherSounds[0] != null && !InCave())
        {
            weatherSoundSource.audio.clip = weatherSounds[0];
        }
        // Plays only when sound is enabled and the source is idle.
        if (settings.enableSound && !weatherSoundSource.audio.isPlaying && !InCave())
        {
            weatherSoundSource.audio.Play();
        }
    }

    private void StartSnow()
    {
        if (weatherEffects[1] != null && !InCave())
        {
            weatherEffects[1].SetActiveRecursively(true);
        }
        if (weatherSounds[1] != null && !InCave())
        {
            weatherSoundSource.audio.clip = weatherSounds[1];
        }
        if (settings.enableSound && !weatherSoundSource.audio.isPlaying && !InCave())
        {
            weatherSoundSource.audio.Play();
        }
    }

    private void StopWeather()
    {
        foreach(GameObject weatherObj in weatherEffects)
        {
            if (weatherObj != null)
            {
                weatherObj.SetActiveRecursively(false);
            }
        }
        if (weatherSoundSource != null)
        {
            weatherSoundSource.audio.Stop();
        }
    }

    private void StopSnow()
    {
        if (weatherEffects[1] != null)
        {
            weatherEffects[1].SetActiveRecursively(false);
        }
    }

    private void StopRain()
    {
        if (weatherEffects[0] != null)
        {
            weatherEffects[0].SetActiveRecursively(false);
        }
    }

    private float GetHumidity()
    {
        float time = Time.time;

        // Finds the 120 second bucket for now and for the previous call; entering a new bucket
        // moves the old target to prevValue and draws a fresh one.
        int bucket = (int)(time * timeFreq);
        int prevBucket = (int)(prevTime * timeFreq);

        if (prevTime < 0)
        {
            nextValue = Random.value;
        }

        if (bucket != prevBucket)
        {
            prevValue = nextValue;
            nextValue = Random.value;
        }

        prevTime = time;

        // Gives the position inside the bucket. At time 180 this is 1.5 - 1 = 0.5, halfway along a
        // smooth step from prevValue to nextValue, so the value carries over when one bucket ends
        // and the next begins.
        float lerpValue = time * timeFreq - bucket;

        return Mathf.SmoothStep(prevValue, nextValue, lerpValue);
    }

    /// <summary>
    /// Each enable starts the update loop again, and disabling stops it and clears the effects and
    /// sound.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine(WeatherUpdate());
    }

    void OnDisable()
    {
        StopAllCoroutines();
        StopWeather();
    }
}
