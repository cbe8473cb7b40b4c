/*
 * Holds an enemy's health, regenerating it every frame at a normal rate, or a slower one while the
 * Scared message has set the flag. It draws the value as a scaled bar and an HP label, both
 * coloured by health thresholds. Damage arrives through AddjustCurrentHealth, which also sets the
 * hit flag. If the object is destroyed at or below zero health, it broadcasts GetKilled with its
 * name to the object tagged "Quests" and spawns loot. NotifyDeath passes the SpawnerID, set
 * through setName, to the "Spawner" object.
 */
using UnityEngine;

public class Health : MonoBehaviour {
	
	public float curHealth;
	public float maxHealth;
	public float healthRecoverySpeed;
    public float scaredHealthRecoverySpeed;

    private GameObject objSpawn;
    public int SpawnerID;

	public GameObject barObject;
    public UILabel HPLabel;
    public UILabel NameLabel;
	
	private float healthBarLength;
    private bool scared;
    public bool hit;
    private UIWidget widget;
    public LootDrop[] loot = new LootDrop[0];

    public Color goodHealthLvl = new Color(0.6f, 1, 0.2f, 1);
    public Color normalHealthLvl = new Color(0.6f, 1, 0.2f, 1);
    public Color lowHealthLvl = new Color(0.6f, 1, 0.2f, 1);

	void Start ()
	{
		// Whatever curHealth held before, the enemy starts at full health.
		curHealth = maxHealth;
        objSpawn = GameObject.FindWithTag("Spawner");
        widget = barObject.GetComponent<UIWidget>();
	    widget.color = goodHealthLvl;
	}

    public string GetName()
    {
        return NameLabel.text;
    }

	void Update () {
	
        //regen health
        if (!scared)
        {
            if (curHealth < maxHealth)
            {
                curHealth += Time.deltaTime * healthRecoverySpeed;
            }

            // One frame of regeneration can overshoot, so the value is clamped back to maxHealth.
            if (curHealth >= maxHealth)
            {
                curHealth = maxHealth;
            }
        }

        //modifies regen to be slower when fleeing 
        if (scared)
        {
            if (curHealth < maxHealth)
            {
                curHealth += Time.deltaTime * scaredHealthRecoverySpeed;
            }

            if (curHealth >= maxHealth)
            {
                curHealth = maxHealth;
            }
        }

	    // The bar is 400 units at full health, e.g. 50 of 100 gives 200.
	    healthBarLength = 400f * (curHealth / maxHealth);

        // At 66 percent or more the colour is good, strictly between 33 and 66 percent it is
        // normal, and at 33 percent or less it is low; exactly 66 percent counts as good.
        if(curHealth >= maxHealth*0.66 ) {
            widget.color = goodHealthLvl;
            HPLabel.color = goodHealthLvl;
        }

        if(curHealth > maxHealth*0.33 && curHealth < maxHealth*0.66 ) {
            widget.color = normalHealthLvl;
            HPLabel.color = normalHealthLvl;
	    }

     	if(curHealth <= maxHealth*0.33 ) {
   	   	    widget.color = lowHealthLvl;
            HPLabel.color = lowHealthLvl;
	    }

		//adjust the hp bar
		if(healthBarLength > 0.0f) {

			Vector3 scale = barObject.transform.localScale;
			scale.x = healthBarLength;
			barObject.transform.localScale = scale;

			HPLabel.text = Mathf.FloorToInt(curHealth) + "/" + maxHealth;
		}
		//if hp bar is 0 then it doesn't show
		else{
			barObject.SetActiveRecursively(false);	
			HPLabel.gameObject.SetActiveRecursively(false);
		}
	}

	//adjusts current health by the adjustment amount passed in
	public void AddjustCurrentHealth(float adj){
		// The result is not clamped, so health can go negative; OnDestroy relies on it being at or
		// below zero to count a kill.
		curHealth += adj;
	    hit = true;
	}

    public void NotifyDeath()
    {
       if (objSpawn != null)
       {
            objSpawn.BroadcastMessage("killEnemy", SpawnerID);
       }
    }

    void setName(int sName)
    {
        SpawnerID = sName;
    }

    void Scared(bool isTrue)
    {
        scared = isTrue;
    }

    [System.Serializable]
    public class LootDrop
    {
        public GameObject prefab;
        public int count = 1;
        public float probability = 1;
    }

    void DropLoot()
    {
        foreach (LootDrop drop in loot)
        {
            // A probability of 0.25 drops that entry about a quarter of the time, independently of
            // the other entries.
            if (Random.value < drop.probability)
            {
                // The int overload excludes its maximum, so count 3 yields 1, 2 or 3 items.
                int count = Random.Range(1, drop.count + 1);
                GameObject obj = (GameObject)Instantiate
                    (drop.prefab, transform.position + Random.insideUnitSphere * 0.3f, transform.rotation);
                obj.SendMessage("SetCount", count);
            }
        }
    }

    void OnDestroy()
    {
        if (curHealth <= 0)
        {

            // Kill reporting needs an object tagged "Quests" in the scene; FindWithTag returning
            // null would throw here.
            GameObject.FindWithTag("Quests").BroadcastMessage("GetKilled", NameLabel.text);
            
            DropLoot();
    
            
        }
    }
}
