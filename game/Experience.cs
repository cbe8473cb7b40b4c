/*
 * Tracks the player's level, experience and skill points, loading them from PlayerPrefs on Start
 * and redrawing the level label and experience bar after each change. AddjustCurrentExperience
 * clamps experience to 0..maxExp, and on reaching maxExp it levels up through LvlUp. It then
 * raises the threshold and grants skill points at rates that grow with the level band. Nothing
 * changes while the TerrainLoader tagged "Terrain" reports exploring mode. LostExp removes 5
 * percent of current experience.
 */
using UnityEngine;

public class Experience : MonoBehaviour {
	
	public int curLvl;
	public int curExp;
	public int maxExp = 100;
	public int skillPoints = 5;
	public GameObject expBar;
    public UILabel label;
	private float experienceBarLength;

    public GameObject levelUpSoundSource;
    public AudioClip levelUpSound;
    public GameObject[] levelUpEffects;
    public float effectOffset;

    private GameSettings settings;

	// Use this for initialization
	void Start () {
        settings = GameObject.Find("InventoryScript").GetComponent<GameSettings>();

		curLvl = PlayerPrefs.GetInt("Current Level", 0);
		curExp = PlayerPrefs.GetInt("Current Experience", 0);
	    maxExp = PlayerPrefs.GetInt("Max Experience", 100);
	    skillPoints = PlayerPrefs.GetInt("Skill Points", 5);
		
	    // An adjustment of zero just redraws the label and bar from the loaded values; in
	    // exploring mode it returns before drawing anything.
	    AddjustCurrentExperience(0);
	}

    bool exploringMode
    {
        get
        {
            // The terrain is looked up on every read, and the result is false when no object
            // tagged "Terrain" exists.
            GameObject terrain = GameObject.FindGameObjectWithTag("Terrain");
            if (terrain != null)
            {
                return terrain.GetComponent<TerrainLoader>().Exploring;
            }

            return false;
        }
    }
	//adjusts current experience by the adjustment amount passed in
	public void AddjustCurrentExperience(int adj){
        //if in exploring mode, no exp change
        if (exploringMode) return;

        curExp += adj;

        if (curExp < 0)
            curExp = 0;

        // Any surplus is discarded, so one large award can raise at most one level per call.
        if (curExp > maxExp)
            curExp = maxExp;

        if (curLvl > 200)
            curLvl = 200;

        // Example: level 0 with maxExp 100 reaching 100 becomes level 1, maxExp becomes
        // FloorToInt(110.0) = 110, experience resets to 0 and one skill point is added.
        if (curLvl < 10 && curExp == maxExp)
        {
            if (settings.enableSound)
            {
                levelUpSoundSource.audio.clip = levelUpSound;
                levelUpSoundSource.audio.Play();
            }
        	LvlUp();
        	maxExp = Mathf.FloorToInt(maxExp *1.1f);
        	curExp = 0;
        	skillPoints = skillPoints+1;
        }
	    // Each branch resets curExp to 0 and grows maxExp, so with a positive threshold a later
	    // band's test fails within the same call. Levels 10 to 28 multiply the threshold by 1.2
	    // and grant two points.
	    if (curLvl < 29 && curLvl >= 10 && curExp == maxExp) 
	    {
            if (settings.enableSound)
            {
                levelUpSoundSource.audio.clip = levelUpSound;
                levelUpSoundSource.audio.Play();
            }
	    	LvlUp();
	    	maxExp = Mathf.FloorToInt(maxExp *1.2f);
	    	curExp = 0;
	    	skillPoints = skillPoints+2;
	    }
	    // Levels 29 to 198 multiply the threshold by 1.3 and grant three points each.
	    if (curLvl < 199 && curLvl >= 29 && curExp == maxExp) 
	    {
            if (settings.enableSound)
            {
                levelUpSoundSource.audio.clip = levelUpSound;
                levelUpSoundSource.audio.Play();
            }
	    	LvlUp();
	    	maxExp = Mathf.FloorToInt (maxExp *1.3f);
	    	curExp = 0;
	    	skillPoints = skillPoints+3;
	    }

        // The last level-up, 199 to 200, grants 20 points and leaves maxExp and curExp unchanged.
        // At level 200 no branch matches, so experience stays pinned at the maximum.
        if (curLvl == 199 && curLvl < 200 && curExp == maxExp)
        {
            if (settings.enableSound)
            {
                levelUpSoundSource.audio.clip = levelUpSound;
                levelUpSoundSource.audio.Play();
            }
        	LvlUp();
        	skillPoints = skillPoints+20;
        }

	    
	    label.text = "Lvl " + curLvl;
	    // The bar's x scale is 1.1 when full, e.g. 55 of 110 experience gives 0.55.
	    experienceBarLength = 1.1f * ((float)curExp/maxExp);

	    
	    Vector3 scale = expBar.transform.localScale;
	    scale.x = experienceBarLength;
	    expBar.transform.localScale = scale;
	}

    public void LvlUp()
    {
       Instantiate(levelUpEffects[0],new Vector3( transform.position.x, transform.position.y + effectOffset, transform.position.z), transform.rotation);
        curLvl += 1;
    }

    public void LostExp()
    {
        // The cast truncates toward zero: 39 experience gives 1.95 and removes 1, and anything
        // below 20 removes nothing.
        int exp = (int)(curExp * 0.05f);
        AddjustCurrentExperience(-exp);
    }
}
