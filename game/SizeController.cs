/*
 * Scales this object uniformly every frame by the angle between its position and world up. It is
 * smallest when high overhead and largest at or below the horizon, blending linearly in between.
 */
using UnityEngine;

// Component to change the sky dome radius as function of the angle above the horizon
// Attach this to the BillboardMinMax game object
[AddComponentMenu("Day-Night Cycle/SizeController")]public class SizeController : MonoBehaviour 
{
	public float minSize = 10;
	public float maxSize = 20;

	void Update()
    {
		var position = transform.position;
		// The angle is measured from the world origin, so the world position acts as a direction:
		// 0 is straight up and 90 is the horizon.
		float astronomicalAngle = Vector3.Angle(position, Vector3.up);
		float scale;
		if (astronomicalAngle > 90) {
			scale = maxSize;
		} else if (astronomicalAngle < 45) {
			scale = minSize;
		}
        else
        {
            // As a function of angle between 45 and 90, adjust the skydome radius linearly within range
			scale = minSize + ((astronomicalAngle-45)/45)*(maxSize-minSize);
		}
		// With the defaults 10 and 20, an angle of 67.5 gives 10 + (22.5/45)*10 = 15, and exactly
		// 90 also lands in that branch and gives 20.
		transform.localScale = new Vector3(scale, scale, scale);
	}
}
