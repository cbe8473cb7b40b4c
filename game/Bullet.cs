/*
 * Fires a single raycast when the bullet spawns and applies the whole effect of the shot at once.
 * A hit on an Enemy or NPC lowers its Health, but only if the TerrainLoader finds no solid between
 * the muzzle and the hit point. On any hit the bullet object stays as a mark stuck to the surface.
 * It also pushes a non-kinematic rigidbody, spawns impact effects and may play a sound. If nothing
 * is hit within Range, the bullet destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class Bullet : MonoBehaviour
{
    public float Range = 100f;
    public float Force = 100f;
    public float damage = 0f;
    public float m_SparkFactor = 0.5f;
    // prefabs used when a bullet hits a surface
    public GameObject m_ImpactPrefab;
    public GameObject m_DustPrefab;
    public GameObject m_SparkPrefab;
    public GameObject m_DebrisPrefab;
    public List<AudioClip> m_ImpactSounds = new List<AudioClip>();
    public Vector2 SoundImpactPitch = new Vector2(1, 1.5f);
    TerrainLoader terrainLoader;
    Transform target;
    GameSettings settings;


    void Start()
    {
        // Turns off collisions between layers 26 and 27, and within layer 27.
        Physics.IgnoreLayerCollision(26, 27);
        Physics.IgnoreLayerCollision(27, 27);
        if (GameObject.Find("InventoryScript") != null)
        {
            settings = GameObject.Find("InventoryScript").GetComponent<GameSettings>();
        }
        Ray ray = new Ray(transform.position, transform.forward);
        terrainLoader = GameObject.FindWithTag("Terrain").GetComponent<TerrainLoader>();
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, Range))
        {
            GameObject hitObject = hit.collider.gameObject;
            // This check controls damage only, so blocked shots still leave marks, push bodies and
            // spawn effects.
            bool walledOff = terrainLoader.RayCastForSolid(ray.origin, hit.point);
            if (!walledOff)
            {
                if (hitObject.CompareTag("Enemy") || hitObject.CompareTag("NPC"))
                {
                    target = hit.collider.transform;

                    Health hp = (Health)target.GetComponent("Health");
                    // Damage is passed negated, so a damage of 25 changes health by -25.
                    hp.AddjustCurrentHealth(-damage);
                }
            }

            // The scale is saved because reparenting under a scaled transform changes localScale.
            Vector3 scaleCache = this.transform.localScale;

            this.transform.parent = hit.transform;
            // The bullet is moved to the hit point in the space of its new parent, and
            // LookRotation then aligns its forward with the surface normal.
            this.transform.localPosition = hit.transform.InverseTransformPoint(hit.point);
            this.transform.rotation = Quaternion.LookRotation(hit.normal);

            // The random roll around the normal happens only when the hit object has an exact
            // world scale of one.
            if (hit.transform.lossyScale == Vector3.one)
            {
                this.transform.Rotate(Vector3.forward, Random.Range(0, 360), Space.Self);
            }
            else
            {
                // Unparenting, restoring the scale and reparenting keeps the original world size,
                // because setting the parent preserves world scale.
                this.transform.parent = null;
                this.transform.localScale = scaleCache;
                this.transform.parent = hit.transform;
            }

            Rigidbody rb = hit.collider.attachedRigidbody;
            if (rb != null && !rb.isKinematic)
            {
                // The push follows the ray, so a Force of 100 applies a 100-unit force at the hit
                // point.
                Vector3 forceVector = ray.direction * Force;
                rb.AddForceAtPosition(forceVector, hit.point);
            }

            if (m_ImpactPrefab != null)
            {
                Instantiate(m_ImpactPrefab, transform.position, transform.rotation);
            }

            if (m_DustPrefab != null)
            {
                Instantiate(m_DustPrefab, transform.position, transform.rotation);
            }

            // Random.value is below m_SparkFactor with that probability, so 0.5 spawns sparks on
            // about half of hits.
            if (m_SparkPrefab != null && Random.value < m_SparkFactor)
            {
                Instantiate(m_SparkPrefab, transform.position, transform.rotation);
            }

            if (m_DebrisPrefab != null)
            {
                Instantiate(m_DebrisPrefab, transform.position, transform.rotation);
            }

            // Sound also needs the GameSettings found at start, so no sound plays if there is no
            // InventoryScript.
            if (m_ImpactSounds.Count > 0 && settings != null && settings.enableSound)
            {
                audio.playOnAwake = false;
                audio.minDistance = 3f;
                audio.maxDistance = 50f;
                audio.dopplerLevel = 0.0f;
                audio.pitch = Random.Range(SoundImpactPitch.x, SoundImpactPitch.y);
                // The integer Random.Range excludes its maximum, so the index stays within the
                // list.
                audio.PlayOneShot(m_ImpactSounds[Random.Range(0, m_ImpactSounds.Count)]);
            }
        }
        else
        {
            // nothing hit, destroy bullet ASAP
            Destroy(gameObject);
        }
    }
}
