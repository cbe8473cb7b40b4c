/*
 * Bobs the object in local X and Y around initialLocalPos and can spin it. percentage is always 1
 * when howerFromStart is set. Otherwise it follows motor.grounded: 1 on the ground and 0 in the
 * air, which holds the object at its rest position.
 */
using UnityEngine;

public class LootHowering : MonoBehaviour {
    public ItemMotor motor;
    public bool enableRotating;
    public Vector2 bobDistance = new Vector2(0.2f, 0.3f);
    public float bobSpeed = 1.0f;
    public float rotationAmount = 50;

    private Transform t;
    private float percentage;
    public Vector3 initialLocalPos;
    public bool howerFromStart = true;

    // Use this for initialization
    void Awake () {
        t = transform;
    }
	
    // Update is called once per frame
    void Update () {
        if (howerFromStart)
        {
            percentage = 1;
        }
        else
        {
            if (motor.grounded)
            {
                percentage = 1;
            }
            if (!motor.grounded)
            {
                percentage = 0;
            }
        }


        // X sways with a quarter-cycle phase shift at bobSpeed, and Y at twice that rate. With
        // bobDistance (0.2, 0.3) the offsets stay within ±0.2 in X and ±0.3 in Y.
        float imageLocalXOffset = initialLocalPos.x + bobDistance.x * Mathf.Sin(Time.time * bobSpeed + Mathf.PI / 2);
        float lootLocalX = initialLocalPos.x * (1 - percentage) + imageLocalXOffset * percentage;
        float imageLocalYOffset = initialLocalPos.y + bobDistance.y * Mathf.Sin(Time.time * 2 * bobSpeed);
        float lootLocalY = initialLocalPos.y * (1 - percentage) + imageLocalYOffset * percentage;

        // Only local X and Y are changed, and the current local Z is kept.
        t.localPosition = new Vector3(lootLocalX, lootLocalY, t.localPosition.z);

        // Spinning happens only while fully bobbing, at rotationAmount degrees per second around
        // local Y.
        if (percentage == 1 && enableRotating)
            t.transform.Rotate(0, rotationAmount * Time.deltaTime, 0);
	}
}
