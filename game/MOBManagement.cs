/*
 * Spawns creatures for spawn points that call TrySpawn with a spawner block position and an index
 * into mobs. TrySpawn turns the request down in exploring mode, for an unknown index, when the
 * player is out of range, when that spawner already holds perSpawner live creatures, or outside
 * the mob's hour window. Otherwise it asks the strategy's finder for a block and starts the Spawn
 * coroutine. Spawn waits out slow frames, creates the prefab or a Resources path, and records the
 * creature under its spawner in instantiated, which CleanObjects prunes every four seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Blocksters.MathLib;

public partial class MOBManagement : MonoBehaviour
{
    /// <summary>
    /// Per creature settings: hours are on a 0..24 scale, playerDistance is a radius in blocks
    /// around the spawner, spawnerDistance is passed to the position finder, and resource is used
    /// only when mob is unset.
    /// </summary>
    [System.Serializable]
    public class MobSpec
    {
        public GameObject mob;
        public string resource;
        public SpawnStrategy spawnStrategy = SpawnStrategy.Terrestrial;
        public float startTime;
        public int perSpawner = 1;
        public int playerDistance = 32;
        public int spawnerDistance = 5;
        public float endTime = 24;
    }

    public class SpawnParams
    {
        public Vector3i spawnerPos;
        public int mobId;
    }

    public enum SpawnStrategy
    {
        Terrestrial,
        WaterSurface,
        Aquatic,
    }

    public TerrainLoader terrainLoader;
    public DayTimeManager timeManager;
    public Transform player;
    public MobSpec[] mobs;
    public int distanceCheck = 10;

    /// <summary>
    /// Holds the live creatures for each spawner position; the comparer makes keys match by their
    /// coordinates.
    /// </summary>
    private Dictionary<Vector3i, List<GameObject>> instantiated = 
        new Dictionary<Vector3i, List<GameObject>>(new Vector3iEqualityComparer());

    bool exploringMode
    {
        get
        {
            // Looks up the terrain object on every call; when none is found, spawning is allowed.
            GameObject terrain = GameObject.FindGameObjectWithTag("Terrain");
            if (terrain != null)
            {
                TerrainLoader loader = terrain.GetComponent<TerrainLoader>();
                return loader.Exploring;
            }
            return false;
        }
    }

    void Start()
    {
        this.StartCoroutine(CleanObjects());
    }

    IEnumerator<WaitForSeconds> CleanObjects()
    {
        while (Application.isPlaying)
        {
            // Keys are gathered first because a dictionary cannot be changed while it is being
            // enumerated.
            HashSet<Vector3i> toRemove = new HashSet<Vector3i>(new Vector3iEqualityComparer());

            foreach (KeyValuePair<Vector3i, List<GameObject>> kvp in instantiated)
            {
                // Destroyed Unity objects compare equal to null, so this drops creatures that were
                // killed or unloaded.
                kvp.Value.RemoveAll(go => go == null);

                if (kvp.Value.Count == 0)
                {
                    toRemove.Add(kvp.Key);
                }
            }

            foreach (Vector3i removed in toRemove)
            {
                instantiated.Remove(removed);
            }

            yield return new WaitForSeconds(4);
        }
    }

    IEnumerator Spawn(SpawnParams param, Vector3i position)
    {
        int count = 10;

        // While frames take over 0.1 seconds, it waits 0.2 to 1 second at a time, at most ten
        // times, then spawns anyway.
        while (Time.deltaTime > 0.1 && count > 0)
        {
            yield return new WaitForSeconds(Random.Range(0.2f, 1.0f));
            count--;
        }

        List<GameObject> instantiatedMob;
        // The cap is checked again here because other spawns for the same spawner may have
        // finished during the waits.
        if (instantiated.TryGetValue(param.spawnerPos, out instantiatedMob) &&
            instantiatedMob.Count >= mobs[param.mobId].perSpawner)
        {
            yield break;
        }

        Vector3 mobPosition = new Vector3(position.X + 0.5f, position.Y + 0.5f, position.Z + 0.5f);

        GameObject monster;

        if (mobs[param.mobId].mob == null)
        {
            GameObject res = (GameObject)Resources.Load(mobs[param.mobId].resource);
            yield return new WaitForSeconds(Random.Range(0.1f, 0.3f));

            monster = (GameObject)Instantiate(res, mobPosition, player.transform.rotation);
        } 
        else
        {
            monster = (GameObject)Instantiate(mobs[param.mobId].mob, mobPosition, player.transform.rotation);
        }

        monster.transform.parent = transform;

        // A creature added during the Resources wait can fill the spawner, and then the new one is
        // destroyed instead of kept.
        if (instantiated.TryGetValue(param.spawnerPos, out instantiatedMob))
        {
            if (instantiatedMob.Count >= mobs[param.mobId].perSpawner)
            {
                Destroy(monster);
            }
            else
            {
                instantiatedMob.Add(monster);
            }
        }
        else
        {
            instantiatedMob = new List<GameObject>();
            instantiatedMob.Add(monster);

            instantiated.Add(param.spawnerPos, instantiatedMob);
        }
    }

    public void TrySpawn(SpawnParams param)
    {
        if (exploringMode)
        {
            return;
        }

        Vector3 spawnerPos = new Vector3(param.spawnerPos.X, param.spawnerPos.Y, param.spawnerPos.Z);

        if (param.mobId >= mobs.Length || param.mobId < 0)
        {
            Debug.LogWarning(string.Format("Trying to spawn non existant mob id {0}", param.mobId));
            return;
        }

        int maxDistance = mobs[param.mobId].playerDistance;
        // Compares squared distances; the default of 32 allows up to 1024.
        float distanceSquare = (player.position - spawnerPos).sqrMagnitude;
        if (distanceSquare > maxDistance * maxDistance)
        {
            return;
        }

        List<GameObject> instantiatedMob;
        if (instantiated.TryGetValue(param.spawnerPos, out instantiatedMob) && 
            instantiatedMob.Count >= mobs[param.mobId].perSpawner)
        {
            return;
        }

        // Hours become fractions of a day, so 6 becomes 0.25.
        float timeStart = mobs[param.mobId].startTime * (1.0f / 24.0f);
        float timeEnd = mobs[param.mobId].endTime * (1.0f / 24.0f);

        float time = 0;

        if (timeManager != null)
        {
            time = timeManager.time - Mathf.Floor(timeManager.time);
        } else
        {
            time = UnityEngine.Time.time / 600;
            time -= Mathf.Floor(time);
        }

        // With start before end, the time must lie between them. With start after end, the window
        // wraps past midnight: 20 to 6 (0.833 to 0.25) rejects 0.5 but allows 0.9 and 0.1. Equal
        // values never reject.
        if (timeStart < timeEnd && time < timeStart)
        {
            return;
        }

        if (timeStart < timeEnd && time > timeEnd)
        {
            return;
        }

        if (timeStart > timeEnd && time < timeStart && time > timeEnd)
        {
            return;
        }

        Vector3i position = new Vector3i();

        int distance = mobs[param.mobId].spawnerDistance;

        // Each finder gets the spawner and spawnerDistance and reports whether it succeeded; a
        // failure cancels the spawn.
        switch (mobs[param.mobId].spawnStrategy)
        {
            case SpawnStrategy.Aquatic:
                if (!findAquaticPosition(param.spawnerPos, distance, out position))
                {
                    return;
                }
                break;
            case SpawnStrategy.Terrestrial:
                if (!findTerrestrialPosition(param.spawnerPos, distance, out position))
                {
                    return;
                }
                break;
            case SpawnStrategy.WaterSurface:
                if (!findWaterSurfacePosition(param.spawnerPos, distance, out position))
                {
                    return;
                }
                break;
        }

        this.StartCoroutine(this.Spawn(param, position));
    }
}
