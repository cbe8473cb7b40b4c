/*
 * Periodically spawns an eyes prefab, loaded from Resources by a random name from eyes, at a
 * random horizontal distance around the player during the night part of the DayTimeManager's time.
 * Start finds the player by tag if unset and runs the EyeLoop coroutine, unless a file named
 * "no_herobrine" exists in the persistent data path. The loop waits a random interval and spawns
 * through SpawnEyes. It keeps the instance for a random number of seconds unless the player comes
 * within minEyeDistance, then destroys it.
 */
using UnityEngine;
using System.Collections;

public class EyeManager : MonoBehaviour
{
    public string[] eyes;

    public Transform player;

    public DayTimeManager timeManager;

    public int minSpawnFrequency = 300;
    public int maxSpawnFrequency = 600;                     //Seconds between herobrine showings

    public int minEyeDuration = 2;
    public int maxEyeDuration = 5;                        //In seconds

    public int minEyeDistance = 60;
    public int maxEyeDistance = 100;                       //How many meters away Herobrine will appear

    public float eveningStart = 0.85f;
    public float morningEnd = 0.15f;

    // Use this for initialization
    void Start()
    {
        if (player == null) 
        {
            player = GameObject.FindGameObjectWithTag("Player").transform;
        }

        string file = System.IO.Path.Combine(Application.persistentDataPath, "no_herobrine");
        if (System.IO.File.Exists(file))
        {
            Debug.Log("Disabling evil");
            return;
        }

        StartCoroutine(EyeLoop());
    }

    IEnumerator EyeLoop() {
        while (Application.isPlaying) 
        {
            // The int overload excludes its maximum, so with the defaults the wait is 300 to 599
            // whole seconds.
            yield return new WaitForSeconds(Random.Range(minSpawnFrequency, maxSpawnFrequency));

            float timeOfDay = timeManager.time;
            // Only the fractional part counts as time of day, e.g. 3.9 becomes 0.9. The night
            // window wraps past 1.0, which is why the test uses OR: 0.9 > 0.85 or 0.1 < 0.15 both
            // qualify.
            timeOfDay = timeOfDay - Mathf.Floor(timeOfDay);

            if (timeOfDay > eveningStart || timeOfDay < morningEnd)
            {
                GameObject eyes = SpawnEyes();
                if (eyes == null) {
                    continue;
                }

                // Random.Range returns an int here, 2 to 4 with the defaults, and the loop makes
                // that many one-second checks.
                float duration = Random.Range(minEyeDuration, maxEyeDuration);

                for (int i = 0; i < duration; ++i)
                {
                    yield return new WaitForSeconds(1);
                    float sqr = (player.position - eyes.transform.position).sqrMagnitude;

                    // Squared lengths avoid a square root: with minEyeDistance 60, the player
                    // counts as near below 3600.
                    if (sqr < minEyeDistance * minEyeDistance)
                    {
                        // herobrine has been discovered,
                        // go away :(
                        break;
                    }
                }

                // Unity's overloaded equality makes a destroyed object compare equal to null, so
                // this covers eyes removed elsewhere during the wait.
                if (eyes != null)
                {
                    // its already destroyed by the script
                    // if the eyes saw hero brine
                    Destroy(eyes);
                }
            }
        }
    }

    GameObject SpawnEyes() {
        Vector3 position = player.position;
        Vector3 offset = new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f));
        offset.Normalize();

        // If both random components are near zero, Normalize leaves a zero vector; that cycle
        // spawns nothing and the loop waits again.
        if (offset.sqrMagnitude < 0.9) 
        {
            return null;
        }

        // Again an int range, 60 to 99 units with the defaults.
        offset *= Random.Range(minEyeDistance, maxEyeDistance);

        position += offset;

        int eyeType = Random.Range(0, eyes.Length);

        GameObject prefab = (GameObject) Resources.Load(eyes[eyeType]);
        GameObject instance = (GameObject) Instantiate(prefab, position, player.rotation);
        // Spawned eyes are parented under this manager.
        instance.transform.parent = transform;

        return instance;
    }
}
