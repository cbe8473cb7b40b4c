using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Blocksters.Terrain.chunk;
using Blocksters.Terrain.collider;
//Script for the player
//It is for control all the status of the player, ie. health, mana and breath

public class PlayerHealth : MonoBehaviour
{
    public InvEquipment equipment;
    float _armor = 0;

    //#################################################### EARTHQUAKE 
    public bool vibrateWhenHit;
    public int earthQuakeMinFreaquency;
    public int earthQuakeMaxFreaquency;
    public UILabel warning;
    public TerrainLoader worldLoader;       //Loads general terrain when the game starts
    public CameraEffect cameraEffect;
    // Variables
    public Transform Player;                //Creates a position for player
    public GameObject[] hearts;             //Creates a heart object array which stored health bars
    public GameObject breathBarObj;         //Creates a breath bar objects for health bar
    public UIWidget[] breathBubblesBar;
    public GameObject bubblesEffect;
    public GameObject underLavaEffect;
    bool underwater; //means bubbles effect, check if player is underwater, then show bubbles effect
    bool underlava; //means lavaEffect, check if player is under lava, then show lava effect
    bool underswamp; //means bubbleEffect, check if player is in swamp, then show bubbles effect
    bool drowning, burning; //a BreathOverDamage or LavaDamage loop is running

    public float _maxHealth = 100;        // base max health for player, 
    public float curHealth = 100;   //current health
    public float _maxBreath = 30;        //how long player can survive under water
    public float curBreath = 30;        //how long is left for player to survive
    public float lavaDamage = 30;       //take damage under lava
    public float breathOverDamage = 40; //how long for player will get injure after he has been in long time of breath over
    public float _healthRecoverySpeed = 0.2f; //health recovered every second by Heal()
    public float inLiquidOffsetY = 0.5f;//lava soldium water
    public float fallDamageSpeed = 10;
    public float fallDamage = 1;
    public bool hittable = true;
    
    bool exploringMode
    {
        get {
            GameObject terrain = GameObject.FindGameObjectWithTag("Terrain");
            if (terrain != null)
                return terrain.GetComponent<TerrainLoader>().Exploring;
            return false;
        }
    }
    public float maxHealth
    {
        get 
        {
            return equipment.ApplyStats(InvStat.Identifier.Health, _maxHealth);
        }
    }
    public float healthRecoverySpeed
    {
        get
        {
            return equipment.ApplyStats(InvStat.Identifier.HealthRecover, _healthRecoverySpeed);
        }
    }
    public float maxBreath
    {
        get
        {
            return equipment.ApplyStats(InvStat.Identifier.Breath, _maxBreath);
        }
    }
    public float armor
    {
        get { return equipment.ApplyStats(InvStat.Identifier.Armor, _armor); }
    }

    public CharacterMotor motor;
    public GameSettings settings;

    public GUIShaking guiShaking;           //Call GUIShaking.cs function, for making shaking action

    public DayTimeManager dayTime;          //Time for day
    public PlayerMana mana;

    public AudioClip[] damageSounds;        //Create an audio clip array, for player getting damage sounds, could be music
    public AudioClip[] dieSounds;           //Create an audio clip array, for player die sounds, could be music

    public GameObject soundSource;          //Play a sound
    public GameObject earthQuakeSoundSource;

    public GameObject[] shieldsTools;       //Create a game object array, For how many shield could be have

    bool ifDie = false;                     //if player die, the judgement could be ifDie is no longer false, the value could be changed when player is dead
    void Start()
    {
        hittable = false;
        if (!exploringMode)
        {
            StartCoroutine(Hittable());
            StartCoroutine(Heal());
            StartCoroutine(Drown());    //For player to get into running water, then player can swim 
        }
        StartCoroutine(EarthQuake());

        curHealth = PlayerPrefs.GetFloat("Current Health", 100);
        _maxHealth = PlayerPrefs.GetFloat("Max Health", 100);

        _maxBreath = PlayerPrefs.GetFloat("Max Breath", 30);
    }

    public void Attacked(float adj)
    {
        adj += armor;
        if (adj >= -5f)
        {
            adj = -5f;
        }
        bool protect = false;
        foreach (GameObject shield in shieldsTools)
        {
            if (shield.active)
            {
                shield.SendMessage("Protect", adj, SendMessageOptions.DontRequireReceiver);
                protect = true;
            }
        }
        if (!protect)
            GetAttacked(adj);
    }
    public void GetAttacked(float adj)//when player get attacked, by monsters
    {

        AddjustCurrentHealth(adj);  //playerget Attacked, call AdjustCurrentHealth
        if (settings.enableSound && hittable)           //if the value of settings at GameSetting inside the Hierarchy, and player is taking damage
        {
            soundSource.audio.clip = damageSounds[UnityEngine.Random.Range(0, damageSounds.Length)]; //the array in damageSounds could be music clip
            soundSource.audio.Play();       //play the music for taking damage at the place where player is
        }
        BroadcastMessage("GetHit", adj * 0.01f);//get hitted from enemy, the damage will time the adjustment value to reduce the current health
        if (!guiShaking.shake)//GUIShaking.cs
        {
            StartCoroutine(GUIShake()); //make the shaking actions when player is get damage
        }

    }


    ////////////////////////Collision Fall Damage Part, this is for player when fall to ground which from high ground(with terrain tags)////////////
    void OnTerrainColliderHit(TerrainColliderHit hit)
    {
        if (motor.movement.velocity.y < -28f)
        {
            maxFall = motor.movement.velocity.y;
            FallCheck(maxFall);
        }
    }
    public float maxFall;
    public void FallCheck(float fall)
    {
        if (fall < -36f)
        {
            AddjustCurrentHealth(fall * fallDamage * 20);
        }
        else if (fall < -35f)
        {
            AddjustCurrentHealth(fall * fallDamage * 10);
        }
        else if (fall < -33f)
        {
            AddjustCurrentHealth(fall * fallDamage * 5);
        }
        else if (fall < -31f)
        {
            AddjustCurrentHealth(fall * fallDamage * 2);
        }
        else if (fall < -28f)
        {
            AddjustCurrentHealth(fall * fallDamage);
        }
        if (settings.enableSound && hittable)           //if the value of settings at GameSetting inside the Hierarchy, and player is taking damage
        {
            soundSource.audio.clip = damageSounds[UnityEngine.Random.Range(0, damageSounds.Length)]; //the array in damageSounds could be music clip
            soundSource.audio.Play();       //play the music for taking damage at the place where player is
        }
        if (!guiShaking.shake)//GUIShaking.cs
        {
            StartCoroutine(GUIShake()); //make the shaking actions when player is get damage
        }
        if (settings.enableSound && hittable)           //if the value of settings at GameSetting inside the Hierarchy, and player is taking damage
        {
            soundSource.audio.clip = damageSounds[UnityEngine.Random.Range(0, damageSounds.Length)]; //the array in damageSounds could be music clip
            soundSource.audio.Play();       //play the music for taking damage at the place where player is
        }
    }
    /////////////////////////////Collision Part, end here///////////////////////////////////

    public IEnumerator EarthQuake()
    {
        while (true)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(earthQuakeMinFreaquency, earthQuakeMaxFreaquency));
            cameraEffect.DoEarthQuake(UnityEngine.Random.Range(0.01f, 0.1f), UnityEngine.Random.Range(0.01f, 0.1f), UnityEngine.Random.Range(10, 40));
            yield return new WaitForSeconds(2f);
            while (cameraEffect.isEarthQuakeActive)
            {
                StartCoroutine(Warning());
                yield return new WaitForSeconds(UnityEngine.Random.Range(2, 6));
                if (motor.grounded)
                    Attacked(UnityEngine.Random.Range(0, 3)); //don't need to player on critical mode..., there is no effect.
            }
        }
    }
    IEnumerator Warning()
    {
        warning.text = i18n.T.EarthQuake_Warning_Lable;
        yield return new WaitForSeconds(1f);
        warning.text = string.Empty;

    }


    IEnumerator GUIShake()         //GUIShake, used when the player get damage
    {
        guiShaking.enabled = true; 		//Turn on Shaking Script
        guiShaking.shake = true;                    	//Call Shake to True
        yield return new WaitForSeconds(1f);        	//Wait for 1 second
        guiShaking.shake = false;                   	//Stop
        guiShaking.enabled = false;   	//Turn off Shaking Script
        yield break;
    }

    public IEnumerator Drown()            //Drown function, for player to key alive under water or lava
    {
        float prevBreath = 0;
        while (true)
        {

            //Wait a second
            yield return new WaitForSeconds(1);

            //Check if Player is Underwater
            Block block = worldLoader.world[Mathf.FloorToInt(Player.position.x), Mathf.FloorToInt(Player.position.y + inLiquidOffsetY), Mathf.FloorToInt(Player.position.z)];
            underwater = block.type == BlockTypes.Water;
            underlava = block.type == BlockTypes.Lava;
            underswamp = block.type == BlockTypes.Swamp;

            //Check if Player Has Enough Air and applies To HUD
            if (underwater || underswamp)
            {
                bubblesEffect.SetActiveRecursively(true);
                curBreath -= 1;  //if player under the water, then for player which breath value will begin decrease, from maxBreath
                if (curBreath <= 0 && !drowning)
                { //if player is under the water long enough time, which breath value is less than 0, then player will snap wounded, player will be in injured state
                    drowning = true;
                    StartCoroutine("BreathOverDamage");     //Takes Damage if out of Air, player will start snap wounds, until he reaches the surface of water or he die
                }
            }
            else
            {
                drowning = false;
                StopCoroutine("BreathOverDamage");          //Stop breathOverDamage function from working, 
                bubblesEffect.SetActiveRecursively(false);

                curBreath += 3; //3 times of the reduced value of curBreath, Player can get into dry area and refill his breath
                if (curBreath >= maxBreath)
                {
                    //It's finished
                    curBreath = maxBreath;  //the current breath will never more than max Breath
                }
            }
            if (underlava)
            {
                underLavaEffect.SetActiveRecursively(true);
                if (!burning)
                    StartCoroutine("LavaDamage");
                burning = true;
            }
            else
            {
                burning = false;
                underLavaEffect.SetActiveRecursively(false);
                StopCoroutine("LavaDamage");
            }

            if (curBreath < maxBreath && !breathBarObj.active)
            {
                breathBarObj.SetActiveRecursively(true);
            }

            if (curBreath >= maxBreath && breathBarObj.active)
            {
                breathBarObj.SetActiveRecursively(false);
            }

            if (prevBreath != curBreath)
            {
                int i = 0;
                float h = curBreath * 10 / maxBreath;

                for (i = 0; i < 10; i++)
                {
                    breathBubblesBar[i].enabled = (i < h);
                }

                prevBreath = curBreath;
            }

            if (cameraEffect.isEarthQuakeActive && cameraEffect.m_EarthQuakeTime > 5f)
            {
                if (!earthQuakeSoundSource.audio.isPlaying)
                    earthQuakeSoundSource.audio.Play();
            }
            else if (earthQuakeSoundSource.audio.isPlaying)
                earthQuakeSoundSource.audio.Stop();
        }
    }



    public IEnumerator BreathOverDamage()   //when player take breathOverDamage
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            AddjustCurrentHealth(-breathOverDamage);
            if (settings.enableSound && hittable)           //if the value of settings at GameSetting inside the Hierarchy
            {
                soundSource.audio.clip = damageSounds[UnityEngine.Random.Range(0, damageSounds.Length)];
                soundSource.audio.Play();
            }
        }
    }

    public IEnumerator LavaDamage()     //when player take lavaDamage, player will decrease his health
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            AddjustCurrentHealth(-lavaDamage);
            if (settings.enableSound && hittable)           //if the value of settings at GameSetting inside the Hierarchy
            {
                soundSource.audio.clip = damageSounds[UnityEngine.Random.Range(0, damageSounds.Length)];
                soundSource.audio.Play();
            }

        }



    }

    public IEnumerator Heal()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            if (curHealth < maxHealth)      //if current health is less than max health
            {
                AddjustCurrentHealth(healthRecoverySpeed);  //add hp for 1 second
            }
            if (curHealth > maxHealth)      //current health above max health
            {
                curHealth = maxHealth;//adjust the current health value to max health value
                AddjustCurrentHealth(0f);   //refresh the health display
            }
        }

    }

    public void AddjustCurrentHealth(float adj) //adjustment for current health 
    {
        if (!hittable)
            return;

        curHealth += adj;//update curHealth value with adj value

        if (curHealth < 0) //able to give negative value, and while the value is less than 0, the health should be keep as 0
            curHealth = 0;

        float h = maxHealth;//update the max health value
        if (h < 1)          //if max health value is less than 1, then the max health value should be keep as one
            h = 1;

        if (curHealth < 1 && !ifDie)
        {

            Debug.Log("current Health " + curHealth);

            GameObject.FindWithTag("Settings").SendMessage("DiePanel");     //call GUI function to add a pic with a word "GameOver"

            ifDie = true;
            hittable = false;

            if (settings.enableSound)
            {

                soundSource.audio.clip = dieSounds[UnityEngine.Random.Range(0, dieSounds.Length)];
                soundSource.audio.Play();
            }

        }

        if (curHealth >= h)
            curHealth = h;

        int i = 0;
        float r = curHealth * 10 / h;

        for (i = 0; i < 10; i++)
        {
            hearts[i].SetActiveRecursively(i < r);
        }

    }

    private void RespawnPlayer()//if player is dead, then automaticlly respawn
    {
        Debug.Log("Respawning player");

        GameObject fade = GameObject.FindWithTag("Fade");   //This is a pic upon the player, for making a flashing action
        FadeDie fadeDie = fade.GetComponent<FadeDie>();
        fadeDie.FadeBack(2);
        ifDie = false;
        SendMessage("Respawn");    //respawn at the spawn point
        SendMessage("LostExp");    //lost exp

        curHealth = maxHealth;

        curBreath = maxBreath;

        AddjustCurrentHealth(0);
        GameObject.FindWithTag("Settings").SendMessage("GameMode");//this is for enable touch after dead
        StartCoroutine(Hittable());
    }

    IEnumerator Hittable()      //This method is for give player a fake outside, so enemy won't give player damage
    {
        yield return new WaitForSeconds(10);
        hittable = true;
        AddjustCurrentHealth(0);
    }

    public void HealthLevelUp(int adj)//adjstment for health
    {
        _maxHealth += adj;      //update max health value with the level up adj value 
        curHealth = maxHealth;    //after leveled up, player will be full health
        AddjustCurrentHealth(0);    //refresh the health display
    }

    public void Sleep()         //function for sleeping
    {
        StartCoroutine(HaveSleep());
    }
    IEnumerator HaveSleep()     //method for sleeping
    {
        FadeDie.DoFade(Color.black, 2f);   //while the player is sleeping, the screen will be black
        yield return new WaitForSeconds(2);
        dayTime.Sleep(0.33f);
        curHealth = maxHealth;     //after sleeping, the state will be full health
        curBreath = maxBreath;     //after sleeping, the state will be full breath
        mana.curMana = mana.maxMana;    //after sleeping, the state will be full mana
        yield return new WaitForSeconds(2);
        GameObject fade = GameObject.FindWithTag("Fade");
        FadeDie fadeDie = fade.GetComponent<FadeDie>();
        fadeDie.FadeBack(2);
    }
}
