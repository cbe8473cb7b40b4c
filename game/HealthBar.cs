/*
 * Holds an integer health value and a bar length of one third of the screen width scaled by health
 * over healthMax; Start computes it once with no adjustment.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour {

	public float barWidth;
    public float barHeight;
	
	public int health;
	public int healthMax;
	
	public float healthBarLength;
	
	public GUISkin customSkin;
	
	void Start () {
		healthBarLength = Screen.width / 3;
		AddjustCurrentHealth(0);
	}
	
	//adjust health by adjustment amount
	public void AddjustCurrentHealth(int adj) {
		health += adj;
		// Screen.width / 3 uses integer division, e.g. width 1200 with 30 of 60 health gives 400 *
		// 0.5 = 200.
		healthBarLength = Screen.width / 3 * ((float)health / healthMax);		
	}

}
