/*
 * Each frame, turns this object toward its parent, tilts it 90 degrees about its local X axis and
 * fades a glow tint in as the object sinks toward the horizon.
 */
using UnityEngine;

[AddComponentMenu("Day-Night Cycle/SkyGlowController")]
public class SkyGlowController : MonoBehaviour 
{
	/// <summary>
	/// Height in degrees at and above which the glow is fully transparent.
	/// </summary>
	public float degreeAboveHorizon = 30;
	
	void Update() 
	{
		// Get the degree above the horizon
		float degreeAbove = 90.0f - Vector3.Angle(transform.position, Vector3.up);
		transform.LookAt(transform.parent, Vector3.up);
		// InverseLerp clamps its result. With the default 30, a height of 15 gives alpha 0.5 and a
		// tint alpha of 0.125, while any height at or below the horizon gives 1, which becomes
		// 0.25.
		transform.Rotate(new Vector3(90, 0, 0));
		// Get glow alpha as function of degree above horizon
		float glowAlpha = Mathf.InverseLerp(degreeAboveHorizon, 0.0f, degreeAbove);
		// Set the alpha of the glow material
		renderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, glowAlpha / 4));
	}
}
