/*
 * A serializable plain record of lighting, skybox, fog, sun, moon and two extra colors, matching
 * TimeOfDayTransition without its name, timing or enabled flag.
 */
using UnityEngine;

[System.Serializable]
public class EnvironmentState 
{
	public float skyboxBlendValue;
	public Color skyboxTintColor;
	public Color fogColor;
	public float fogDensity;
	public float sunIntensity;
	public Color sunColor;
	public Color sunTintColor;
	public Color ambientLight;
	public Color moonTintColor;
	public Color auxColor1;
	public Color auxColor2;
}
