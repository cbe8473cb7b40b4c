/*
 * A serializable record for one named time-of-day phase: its enabled flag, start hour and length
 * in hours, plus the same lighting, skybox, fog, sun, moon and extra-color values that
 * EnvironmentState carries. It has no behavior of its own.
 */
using UnityEngine;

[System.Serializable]
public class TimeOfDayTransition 
{
	public string name;
	public bool enabled;
	
	public float startHour;
	public float durationInHours;
	
	// Adjusting light and color settings
	
	public Color ambientLight;
	
	// Adjusting skybox

	public float skyboxBlendValue;
	public Color skyboxTintColor;
	
	// Adjusting fog

	public Color fogColor;
	public float fogDensity;
	
	// Adjusting sun

	public Color sunColor;
	public float sunIntensity;
	public Color sunTintColor;
	
	public Color moonTintColor;

	public Color auxColor1;
	public Color auxColor2;
}
