/*
 * Tracks the player's mana, refills it once a second outside exploring mode and mirrors it onto
 * ten icons. The stored values are bases; maxMana and manaRecoverySpeed pass them through
 * equipment.ApplyStats every time they are read. Start loads the saved values that PlayerStateSave
 * writes, and every change goes through AddjustCurrentMana so the icons stay in step.
 */
using UnityEngine;
using System.Collections;

public class PlayerMana : MonoBehaviour {

    public GameObject[] manaIcons;
   
	// Variables

    public InvEquipment equipment;
    /// <summary>
    /// Base maximum before equipment; PlayerStateSave saves this rather than the equipped maxMana.
    /// </summary>
    public float _maxMana = 100;
    public float curMana = 100;
    public float _manaRecoverySpeed = 1;
	
    bool exploringMode
    {
        get {
            GameObject terrain = GameObject.FindGameObjectWithTag("Terrain");
            if (terrain != null)
                return terrain.GetComponent<TerrainLoader>().Exploring;
            return false;
        }
    }

    public float maxMana
    {
        get { return equipment.ApplyStats(InvStat.Identifier.Mana, _maxMana); }
    }
    public float manaRecoverySpeed
    {
        get { return equipment.ApplyStats(InvStat.Identifier.ManaRecover, _manaRecoverySpeed); }
    }

	void Start () 
    {
        curMana = PlayerPrefs.GetFloat("Current Mana", 100);
        _maxMana = PlayerPrefs.GetFloat("Max Mana", 100);

        // In exploring mode no refill runs, and AddjustCurrentMana also returns early, so mana
        // stays as loaded.
        if (!exploringMode)
            StartCoroutine(Recovery());

	}
   
    IEnumerator Recovery()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            if (curMana < maxMana)
            {
                AddjustCurrentMana(manaRecoverySpeed);
            }
            // AddjustCurrentMana only clamps at zero, so a refill can overshoot: at 99.5 of 100
            // with speed 1 it reaches 100.5, and the next tick pulls it back to 100.
            if (curMana > maxMana)
            {
                curMana = maxMana;
                AddjustCurrentMana(0);
            }
        }

    }
    
    public void AddjustCurrentMana(float adj)
    {
        if (exploringMode)
            return;

        curMana += adj;
        if (curMana < 0)
			curMana = 0;
		
		float h = maxMana;
		// A floor of 1 keeps the division below from using zero or a negative maximum.
		if ( h < 1)
			h = 1;
		
        int i = 0;
		// r is the fill in tenths: 35 of 100 gives 3.5, so icons 0 to 3 show. manaIcons needs at
		// least ten entries.
		float r = curMana * 10 / h;
		
		for ( i =0; i < 10; i++)
		{
			manaIcons[i].SetActiveRecursively(i < r);
		}
    }

    /// <summary>
    /// Raises the base, refills to the new equipped maximum and redraws the icons.
    /// </summary>
    public void AddjustMaxMana(float adj) {
        _maxMana += adj;
        curMana = maxMana;
        AddjustCurrentMana(0);
    }

    public void AddjustManaRecoverySpeed(float adj) {
        _manaRecoverySpeed += adj;
    }
}
