/*
 * Drives the character upgrade panel. CollectStats reads current values from the health, mana,
 * motor, weapon, loot, bow and day-time components and writes them into the NGUI labels, using
 * NGUI's inline [RRGGBB] color codes. Each level-up method first checks that at least one skill
 * point remains, then raises one stat on its component, spends the point and calls CollectStats so
 * the labels and button colors match the new values. All level-up methods draw on the single skill
 * point pool held by the Experience component.
 */
using UnityEngine;

/// <summary>
///  In game player upgrade panel
/// </summary>
public class StatsCollector : MonoBehaviour {
	
	public PlayerHealth health;
	public Experience experience;
	public PlayerMana mana;	
	public CharacterMotor motor;
	public SwordAttack[] swordAttacks;
	public MagicAttack[] magicAttacks;
	public Arrow arrow;
	public BlockLoot loot;
	public Bow bow;
	public DayTimeManager time;
	public InvEquipment equipment;
	
	public UILabel currentLevel;
		
	public UILabel healthStats;
	public UILabel experienceStats;
	public UILabel manaStats;
	public UILabel flySpeedStats;	
	public UILabel swordAttackStats;
	public UILabel magicAttackStats;
	public UILabel bowAttackStats;
	public UILabel skillPointsStats;	
	public UILabel lootStats;	
	public UILabel controlStats;
	public UILabel bowStats;
	public UILabel breathStats;
	public UILabel daysPassed;
	
	public UIWidget[] buttons;
	
	public Color activeColor;
	public Color notActiveColor;
	
	/// <summary>
	/// Base loot distance before equipment is applied; loot level-ups raise this field, while the
	/// panel shows the equipment-adjusted colliderSize.
	/// </summary>
	public float _colliderSize;
	public float colliderSize{
		// Passes the base value through the equipped items' LootDistance stat, so the result
		// follows the current equipment; for example, a base of 3 becomes 4 after one loot
		// level-up, and then ApplyStats adjusts it.
		get{ return equipment.ApplyStats(InvStat.Identifier.LootDistance,_colliderSize); }
	}
	
	/// <summary>
	/// Collects the stats.
	/// </summary>
	private void CollectStats()
	{
		// Every number is formatted with one decimal place, so 7 shows as "7.0".
		string curHealth=health.curHealth.ToString("F1");
		string maxHealth=health.maxHealth.ToString("F1");
		string airStat=health.maxBreath.ToString("F1");
		
		string curMana=mana.curMana.ToString("F1");
		string maxMana=mana.maxMana.ToString("F1");
		
		string flySpeedStat=motor._flySpeed.ToString("F1");
		
		// Only the first sword and the first magic attack are shown, but level-ups add the same
		// step to every entry, so the shown value rises by exactly that step.
		string swordStat=swordAttacks[0].damage.ToString("F1");
		string magicStat=magicAttacks[0].damage.ToString("F1");
		string bowStat=arrow.damage.ToString("F1");

		string lootStat=colliderSize.ToString("F1");
		
		string walkSpeedStat=motor._maxForwardSpeed.ToString("F1");
		
		string bowPower = bow.force.ToString("F1");
		
		currentLevel.text=i18n.T.Level+" [00FF00]"+experience.curLvl;
		
		experienceStats.text=i18n.T.Experience+" [00FF00]"+experience.curExp+" / "+experience.maxExp;
		// The green code colors the value and the red code colors the hint text that follows it.
		healthStats.text=i18n.T.Health+" [00FF00]"+curHealth+" / "+maxHealth+" [FF0000] "+i18n.T.Click_For_Hint;
		breathStats.text=i18n.T.Breath+" [00FF00]"+airStat+" [FF0000] "+i18n.T.Click_For_Hint;
		
		manaStats.text=i18n.T.Mana+" [00FF00]"+curMana+" / "+maxMana+" [FF0000] "+i18n.T.Click_For_Hint;
		flySpeedStats.text=i18n.T.Fly_Speed+" [00FF00]"+flySpeedStat+" [FF0000] "+i18n.T.Click_For_Hint;
		swordAttackStats.text=i18n.T.Sword_Damage+" [00FF00]"+swordStat+" [FF0000] "+i18n.T.Click_For_Hint;
		magicAttackStats.text=i18n.T.Magic_Damage+" [00FF00]"+magicStat+" [FF0000] "+i18n.T.Click_For_Hint;
		bowAttackStats.text=i18n.T.Arrow_Damage+" [00FF00]"+bowStat+" [FF0000] "+i18n.T.Click_For_Hint;
		
		skillPointsStats.text=i18n.T.Skill_Points+" [00FF00]"+experience.skillPoints;
		
		lootStats.text=i18n.T.Loot_Distance+" [00FF00]"+lootStat+" [FF0000] "+i18n.T.Click_For_Hint;

		
		controlStats.text=i18n.T.Walk_Speed+" [00FF00]"+walkSpeedStat+" [FF0000] "+i18n.T.Click_For_Hint;
		
		bowStats.text=i18n.T.Bow_Shoot_Force+" [00FF00]"+bowPower+" [FF0000] "+i18n.T.Click_For_Hint;
		
		daysPassed.text=i18n.T.Days_Passed+" [00FF00]"+time.daysPassed;
		
		// Buttons use activeColor only while at least one skill point is left, and switch to
		// notActiveColor once the last point is spent.
		foreach(UIWidget button in buttons)
		{
			if(experience.skillPoints>0)
				button.color=activeColor;
			else
				button.color=notActiveColor;
		}
	}
	
	/// <summary>
	/// Breaths the skill level up.
	/// </summary>
	private void BreathSkillLevelUp()
	{
		// Every level-up repeats this guard, so with zero points a call changes nothing and the
		// labels are not refreshed.
		if(experience.skillPoints>0)
		{
			health._maxBreath+=1.0f;
			experience.skillPoints--;
			CollectStats();
		}
	}

	/// <summary>
	/// Loots the skill level up.
	/// </summary>
	private void LootSkillLevelUp()
	{
		if(experience.skillPoints>0)
		{
			_colliderSize+=1.0f;
			experience.skillPoints--;
			CollectStats();			
		}
	}
	
	/// <summary>
	/// Fly skill level up.
	/// </summary>
	private void FlySkillLevelUp()
	{
		if(experience.skillPoints>0)
		{
			// Each point adds 0.1, so ten fly level-ups add 1.0 to the fly speed.
			motor.flying.flySpeed+=0.1f;
			experience.skillPoints--;
			CollectStats();
		}
	}
	
	/// <summary>
	/// Health the level up.
	/// </summary>
	private void HealthLevelUp()
	{
		if(experience.skillPoints>0)
		{
			// The increase of 10 goes as a message to the object tagged Player rather than through
			// the health field, so the receiving method decides how the maximum changes.
			GameObject.FindWithTag("Player").SendMessage("HealthLevelUp",10);
			experience.skillPoints--;
			CollectStats();
		}
	}
	
	/// <summary>
	/// Mana the level up.
	/// </summary>
	private void ManaLevelUp()
	{
		if(experience.skillPoints>0)
		{
			// Mana works the same way as health: a message carrying 10 to the object tagged
			// Player.
			GameObject.FindWithTag("Player").SendMessage("AddjustMaxMana",10f);
			experience.skillPoints--;
			CollectStats();
		}
	}
	
	/// <summary>
	/// Swords the attack level up.
	/// </summary>
	private void SwordAttackLevelUp()
	{
		if(experience.skillPoints>0)
		{
			// One point raises every sword attack's damage by 1.
			foreach(SwordAttack sword in swordAttacks)
			{
				sword.damage+=1.0f;
			}
			experience.skillPoints--;
			CollectStats();
		}
	}
	
	/// <summary>
	/// Magics the attack level up.
	/// </summary>
	private void MagicAttackLevelUp()
	{
		if(experience.skillPoints>0)
		{
			foreach(MagicAttack magic in magicAttacks)
			{
				magic.damage+=1.0f;	
			}
			experience.skillPoints--;
			CollectStats();
		}
	}
	
	/// <summary>
	/// Bows the attack level up.
	/// </summary>
	private void BowAttackLevelUp()
	{
		if(experience.skillPoints>0)
		{
			// Arrow damage grows by half a point per skill point, so two points add 1.0.
			arrow.damage+=0.5f;
			experience.skillPoints--;
			CollectStats();
		}
	}
	
	/// <summary>
	/// Bows the shoot power level up.
	/// </summary>
	private void BowShootPowerLevelUp()
	{
		if(experience.skillPoints>0)
		{
			// Each point adds 5 to the bow's shooting force.
			bow.force+=5.0f;
			experience.skillPoints--;
			CollectStats();
		}
	}
	
	/// <summary>
	/// Moves the speed level up.
	/// </summary>
	private void MoveSpeedLevelUp()
	{
		if(experience.skillPoints>0)
		{
			// Forward speed grows faster than sideways and backwards speed; after five points,
			// forward has gained 0.5 and the other two 0.4 each.
			motor.movement.maxForwardSpeed +=0.1f;
			motor.movement.maxSidewaysSpeed +=0.08f;
			motor.movement.maxBackwardsSpeed +=0.08f;
			experience.skillPoints--;
			CollectStats();
		}
	}

}
