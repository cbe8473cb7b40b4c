/*
 * Spawns a burst of particle objects when a block breaks. Awake creates detail*count copies of
 * effectObject around this object, each with a random size and an outward velocity for its
 * ItemMotor. The copies are parented here, and a timer destroys this object, and with it every
 * particle, after timeBeforeDestroy.
 */
using UnityEngine;
using System.Collections;

public class BlockDestroyParticle : MonoBehaviour
{
	[HideInInspector]
    public Vector3 startVelocity = Vector3.zero;
    public Vector3 velocity = Vector3.zero;
    public GameObject effectObject;
    public float detail = 1.0f;
    public float size = 1.0f;
    public int count = 10;
    public float timeBeforeDestroy = 1.0f;
    public float startingRadius;
    public float minScale = 1.0f;
    public float maxScale = 1.0f;

    private float _explodeDelay;
    private Vector3 _explosionPosition;

    private float _tmpScale;

    public void Awake()
    {
        // The product is truncated: detail 0.55 and count 10 give 5 particles.
        int localCount = (int)(detail * count);

        for (int i = 0; i < localCount; i++)
        {
            Vector3 dir = UnityEngine.Random.onUnitSphere * (startingRadius * size);
            Vector3 velo = new Vector3(velocity.x * size, velocity.y * size, velocity.z * size);
            // Each spawn point is a random point on a sphere of radius startingRadius*size, offset
            // by half of localScale.
            GameObject go = Instantiate(effectObject, transform.position + dir + transform.localScale * 0.5f, transform.rotation) as GameObject;

            // Make it a child of us, so that if the parent moves/destroys itself, we, too are destroyed
            go.transform.parent = transform;

            // The scale is uniform, picked between minScale and maxScale and then multiplied by
            // size.
            _tmpScale = minScale + (UnityEngine.Random.value * (maxScale - minScale));
            _tmpScale = _tmpScale * size;
            go.transform.localScale = new Vector3(_tmpScale, _tmpScale, _tmpScale);

            ItemMotor motor = go.GetComponent<ItemMotor>();
            // Scale multiplies per axis, so the outward direction is stretched by velocity*size on
            // each axis.
            motor.velocity = Vector3.Scale(dir.normalized, velo);
        }
        StartCoroutine(Kill());
    }

    IEnumerator Kill()
    {
        yield return new WaitForSeconds(timeBeforeDestroy);
        Destroy(gameObject);
    }

    public void DestroyLoot()
    {
        Destroy(gameObject);
    }
}
