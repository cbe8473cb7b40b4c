/*
 * Saves and loads the player's progress. Stats, upgrades and control settings go to PlayerPrefs
 * under fixed string keys, while the world, position and clock go through the terrain's
 * persistence. Start loads once and then starts AutoSave, which repeats for the object's lifetime.
 * Health, mana and experience keys are only written here; the matching components read health and
 * mana in their own Start. Any key renamed on one side must be renamed on the other.
 */
using System;
using System.Collections;
using Blocksters.Terrain.chunk;
using UnityEngine;

public class PlayerStateSave : MonoBehaviour 
{

	public GameObject saving;
	public UILabel label;
    public SwordAttack[] swordAttacks;
    public MagicAttack[] magicAttacks;
    public Arrow arrow;
    public GameObject[] inventories;
	public Transform player;
	
    public TouchLook[] touchLook;

	public TerrainLoader terrain;
    
	public BlockLoot loot;

    public Bow bow;
    public StatsCollector stats;
    public DayTimeManager time;
	public GameSettings settings;

	/// <summary>
	/// Last loaded position, either from persistence or defPosition.
	/// </summary>
	private Vector3 pos;//position

	public Vector3 defPosition;

	public bool autoSave = true;//save automatically

	public float saveEvery = 300;

	
	
	void Start () 
	{
		// Loading runs before AutoSave starts, so the first save sees loaded values rather than
		// inspector defaults.
		LoadCharacterData();
		
		label.color = Color.red;
		
		StartCoroutine(AutoSave());
	}
	
	IEnumerator AutoSave(){
		while (true)
		{
			// The interval is read again on each pass from the "Save Every" key, 300 seconds by
			// default, so a change applies after the current wait.
			yield return new WaitForSeconds(PlayerPrefs.GetFloat("Save Every", 300));
			// Checked after each wait; turning it off skips saves but the loop keeps running.
			if (autoSave){
                Debug.Log("Saving character data");
                SaveCharacterData();
			}
		}
	}

    /// <summary>
    /// Shows the loading text on the shared saving object for three seconds.
    /// </summary>
    IEnumerator LoadText() {
		label.text = i18n.T.Loading_Lable; //load data successful

		saving.SetActiveRecursively(true);
		yield return new WaitForSeconds(3);
		saving.SetActiveRecursively(false);
	}

	IEnumerator SaveText(){
        label.text = i18n.T.Saving_Lable; //character date saving 
		saving.SetActiveRecursively(true);
		yield return new WaitForSeconds(3);
		saving.SetActiveRecursively(false);
	}
	
	//CHARACTER STATE/////////////////////////////////////////////////////////////////////
	//STATS///////////////////////////////////////////////////////////////////////////////
	
	public void SaveCharacterData()
	{
        // This local player is found by tag, while LoadPosition moves the serialized player
        // Transform.
        GameObject player = GameObject.FindWithTag("Player");
        Experience exp = player.GetComponent<Experience>();
        PlayerHealth health = player.GetComponent<PlayerHealth>();
        PlayerMana mana = player.GetComponent<PlayerMana>();
        CharacterMotor motor = player.GetComponent<CharacterMotor>();
        TouchControl control = player.GetComponent<TouchControl>();
		PlayerPrefs.SetInt("Current Level", exp.curLvl);
		PlayerPrefs.SetInt("Current Experience", exp.curExp);
		PlayerPrefs.SetInt("Max Experience", exp.maxExp);
        PlayerPrefs.SetInt("Skill Points", exp.skillPoints);
        // Health and mana are saved as bases before equipment.ApplyStats, which the getters apply
        // again after loading.
        PlayerPrefs.SetFloat("Current Health", health.curHealth);
        PlayerPrefs.SetFloat("Max Health", health._maxHealth);
        PlayerPrefs.SetFloat("Max Breath", health._maxBreath);
        PlayerPrefs.SetFloat("Current Mana", mana.curMana);
        PlayerPrefs.SetFloat("Max Mana", mana._maxMana);
        
        PlayerPrefs.SetFloat("Flying Speed", motor.flying.flySpeed);
        // Keys are numbered by index ("Sword Damage 0", "Sword Damage 1"), so the array order must
        // stay the same between saving and loading.
        for (int i = 0; i < swordAttacks.Length; i++) {
            PlayerPrefs.SetFloat("Sword Damage " + i, swordAttacks[i].damage);
        }

        for (int i = 0; i < magicAttacks.Length; i++)
        {
            PlayerPrefs.SetFloat("Magic Damage " + i, magicAttacks[i].damage);
        }
		PlayerPrefs.SetFloat("Bow Damage", arrow.damage);
		PlayerPrefs.SetFloat("Loot Distance", stats._colliderSize);
        PlayerPrefs.SetFloat("Bow Shoot Force", bow.force);

		PlayerPrefs.SetFloat("Forward Speed", motor.movement.maxForwardSpeed);
        PlayerPrefs.SetFloat("Backward Speed", motor.movement.maxBackwardsSpeed);
        PlayerPrefs.SetFloat("Sideway Speed", motor.movement.maxSidewaysSpeed);

        // Only the first TouchLook is saved, and loading gives every one that value, so touchLook
        // must not be empty.
        PlayerPrefs.SetInt("Drag To Look", touchLook[0].enabled ? 1 : 0);

        // Booleans are stored as 1 or 0.
        PlayerPrefs.SetInt("Tilt Rotation", control.tiltRotation ? 1 : 0);
        PlayerPrefs.SetInt("Joy Rotation", control.joyRotation ? 1 : 0);

        PlayerPrefs.SetFloat("Tilt Calibrate X", control.tilt.calibrate.x);
        PlayerPrefs.SetFloat("Tilt Calibrate Y", control.tilt.calibrate.y);
        PlayerPrefs.SetFloat("Tilt Calibrate Z", control.tilt.calibrate.z);

        PlayerPrefs.SetInt("Joy Move", control.joyMove ? 1 : 0);

        // DontRequireReceiver lets inventories with no Save handler ignore the message.
        foreach (GameObject inventory in inventories) {
            inventory.BroadcastMessage("Save", SendMessageOptions.DontRequireReceiver);
        }

        terrain.Save();

        SaveTime();

        // Read back by LoadPosition under the same key.
        terrain.persistence.Save("position", player.transform.position);

		StartCoroutine(SaveText());
        Debug.Log("Saved Succesful");

	}
    
	
	public void LoadCharacterData()
	{
        LoadPosition();

        LoadTime();

        GameObject player = GameObject.FindWithTag("Player");
        CharacterMotor motor = player.GetComponent<CharacterMotor>();
        TouchControl control = player.GetComponent<TouchControl>();

        // First-run defaults: fly speed 5; swords and magic fall back to their current damage, so
        // inspector values remain until a save exists.
        motor.flying.flySpeed = PlayerPrefs.GetFloat("Flying Speed", 5);
        for (int i = 0; i < swordAttacks.Length; i++)
        {
            swordAttacks[i].damage = PlayerPrefs.GetFloat("Sword Damage " + i, swordAttacks[i].damage);
        }

        for (int i = 0; i < magicAttacks.Length; i++)
        {
            magicAttacks[i].damage = PlayerPrefs.GetFloat("Magic Damage " + i, magicAttacks[i].damage);
        }

        arrow.damage = PlayerPrefs.GetFloat("Bow Damage", 5);
        stats._colliderSize = PlayerPrefs.GetFloat("Loot Distance", 4);
        bow.force = PlayerPrefs.GetFloat("Bow Shoot Force", 20);

        motor.movement.maxForwardSpeed = PlayerPrefs.GetFloat("Forward Speed", 6);
        motor.movement.maxBackwardsSpeed = PlayerPrefs.GetFloat("Backward Speed", 4);
        motor.movement.maxSidewaysSpeed = PlayerPrefs.GetFloat("Sideway Speed", 4);

        // With nothing saved, drag to look and joystick movement are on, while tilt and joystick
        // rotation are off with zero calibration.
        bool dragToLook = PlayerPrefs.GetInt("Drag To Look", 1) == 1;
        foreach (TouchLook look in touchLook) {
            look.enabled = dragToLook;
        }

        control.tiltRotation = PlayerPrefs.GetInt("Tilt Rotation", 0) == 1;
        control.joyRotation = PlayerPrefs.GetInt("Joy Rotation", 0) == 1;

        control.tilt.calibrate.x = PlayerPrefs.GetFloat("Tilt Calibrate X", 0);
        control.tilt.calibrate.y = PlayerPrefs.GetFloat("Tilt Calibrate Y", 0);
        control.tilt.calibrate.z = PlayerPrefs.GetFloat("Tilt Calibrate Z", 0);

        bool joyMove = PlayerPrefs.GetInt("Joy Move", 1) == 1;
        // Movement mode is applied through GameSettings rather than by setting control.joyMove
        // here.
        if (joyMove) {
            settings.JoyMove();
        } else {
            settings.CrossMove();
        }

        StartCoroutine(LoadText());
        Debug.Log("Load Succesful");
	}
	
	
	public void DeleteCharacterData()
	{
        // Clears every PlayerPrefs key, including "Save Every". World, position and time in
        // terrain persistence are untouched.
        PlayerPrefs.DeleteAll();
        Debug.Log("Deleted Succesful");
	}
    

    public void LoadPosition() {
        // Any exception from Load, such as no saved position on a first run, falls back to
        // defPosition.
        try {
            pos = terrain.persistence.Load("position");

        }

        catch (Exception) {
            pos = defPosition;

        }
        player.transform.position = pos;
    }

    public void LoadTime() {
        IWorldPersistence persistence = terrain.world.persistence;
        // Example: a saved 0.5 with a 10-minute cycle 120 seconds after startup gives 0.5 -
        // 120/600 = 0.3. If loading throws, dayStart keeps its current value.
        try {
            // The clock adds the real time since startup, so that part is taken off the saved time.
            time.dayStart = persistence.LoadFloat("time.dat") - Time.realtimeSinceStartup / (time.dayCycleInMinutes * 60);
        }
        catch (Exception) { }
    }

    public void SaveTime() {
        IWorldPersistence persistence = terrain.world.persistence;
        // Saved under the key that LoadTime reads.
        persistence.Save("time.dat", time.time);
    }

}
