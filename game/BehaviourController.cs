/*
 * Runs a creature's AI from a Behave behaviour tree. Start picks a library by libraryType, parses
 * the tree field into that library's TreeType and builds the tree with this component as handler.
 * It then ticks the tree Frequency times per second for as long as each tick returns Running. The
 * Init, Tick and Reset methods are the action and decorator callbacks the tree calls. They steer
 * the AICharacterMotor, read Health, and share the direction vector, the named counters and
 * timers, and previoushealth between calls. The player reference is found in Start, so callbacks
 * that use it depend on Start having run.
 */
using Behave.Runtime;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AICharacterMotor))]
[RequireComponent(typeof(Health))]
public class BehaviourController : BABehaviourLibrary_BehaviourImpl
{
    /// <summary>
    /// Each value selects one generated library in Start, and that library's TreeType must contain
    /// the name stored in tree.
    /// </summary>
    public enum LibraryType
    {
        Terrestrial,
        Aquatic,
        Epic,
        Wild,
        NPC,
        Prehistoric,
        Countryside,
        WildAngry,
        Byrds,
        Fantasy
    }

    public float attackRange = 3.0f;
    /// <summary>
    /// This is the minimum dot product between forward and the direction to the player; 0.3 allows
    /// about 72.5 degrees either side of straight ahead.
    /// </summary>
    public float attackForwardCosine = 0.3f;

    public int treeNumber;
    public Animation animation;
	public GameObject dieEffect;
	public float effectOffset;
	public int experienceGain;
	public GameObject breathEffect;
	public bool instantHitAnimation;
	public float attackDamage;
	public bool seekUpDown;
	public string tree;
    private Tree m_Tree;
    /// <summary>
    /// Repeater decorators key these counters by their counter name; wait and duration nodes key
    /// m_Timer by timer name and store the Time.time at which they started.
    /// </summary>
    private readonly Dictionary<string, int> m_Counters = new Dictionary<string, int>();
	private readonly Dictionary<string, float> m_Timer = new Dictionary<string, float>();

    private AICharacterMotor motor;
    public GameObject player;
    private Health health;
	private TerrainLoader terrainLoader;

    public LibraryType libraryType;

    /// <summary>
    /// The random walk and fly Init callbacks set this vector's heading and speed, and their Tick
    /// callbacks use only its magnitude.
    /// </summary>
    private Vector3 direction;

	/// <summary>
	/// Holds the health seen at the previous TickWhileNotHitDecorator call and starts at 0.
	/// </summary>
	private float previoushealth;
        
    IEnumerator Start()
    {
        switch (libraryType)
        {
        case LibraryType.Terrestrial:
                // Enum.Parse is case-sensitive here and throws if tree is not a member name of
                // that library's TreeType.
                var type1 = (BLBehaviourLibrary.TreeType)System.Enum.Parse(typeof(BLBehaviourLibrary.TreeType), tree);
                m_Tree = BLBehaviourLibrary.InstantiateTree(type1, this);			
		        break;
        case LibraryType.Aquatic:
                var type2 = (BLBehaviourLibraryWater.TreeType)System.Enum.Parse(typeof(BLBehaviourLibraryWater.TreeType), tree);
                m_Tree = BLBehaviourLibraryWater.InstantiateTree(type2, this);
		        break;
        case LibraryType.Epic:
                var type3 = (BLBehaviourLibraryEpic.TreeType)System.Enum.Parse(typeof(BLBehaviourLibraryEpic.TreeType), tree);
                m_Tree = BLBehaviourLibraryEpic.InstantiateTree(type3, this);
		        break;
        case LibraryType.Wild:
                var type4 = (BLBehaviourLibraryWild.TreeType)System.Enum.Parse(typeof(BLBehaviourLibraryWild.TreeType), tree);
                m_Tree = BLBehaviourLibraryWild.InstantiateTree(type4, this);
		        break;
        case LibraryType.NPC:
                var type5 = (BLBehaviourLibraryNPC.TreeType)System.Enum.Parse(typeof(BLBehaviourLibraryNPC.TreeType), tree);
                m_Tree = BLBehaviourLibraryNPC.InstantiateTree(type5, this);
		        break;
		case LibraryType.Prehistoric:
                var type6 = (BLBehaviourLibraryPrehistoric.TreeType)System.Enum.Parse(typeof(BLBehaviourLibraryPrehistoric.TreeType), tree);
                m_Tree = BLBehaviourLibraryPrehistoric.InstantiateTree(type6, this);
                break;
        case LibraryType.Countryside:
                var type7 = (BLBehaviourLibraryCountryside.TreeType)System.Enum.Parse(typeof(BLBehaviourLibraryCountryside.TreeType), tree);
                m_Tree = BLBehaviourLibraryCountryside.InstantiateTree(type7, this);
                break;
        case LibraryType.WildAngry:
                var type8 = (BLBehaviourLibraryWildAngry.TreeType)System.Enum.Parse(typeof(BLBehaviourLibraryWildAngry.TreeType), tree);
                m_Tree = BLBehaviourLibraryWildAngry.InstantiateTree(type8, this);
                break;
        case LibraryType.Byrds:
                var type9 = (BLBehaviourLibraryByrds.TreeType)System.Enum.Parse(typeof(BLBehaviourLibraryByrds.TreeType), tree);
                m_Tree = BLBehaviourLibraryByrds.InstantiateTree(type9, this);
                break;
        case LibraryType.Fantasy:
                var type10 = (BLBehaviourLibraryFantasy.TreeType)System.Enum.Parse(typeof(BLBehaviourLibraryFantasy.TreeType), tree);
                m_Tree = BLBehaviourLibraryFantasy.InstantiateTree(type10, this);
                break;
        }


        motor = GetComponent<AICharacterMotor>();
        health = GetComponent<Health>();
        

        // A zero frequency is only logged; the wait below would then be 1/0, which is positive
        // infinity.
        if (m_Tree.Frequency == 0)
        {
            Debug.LogError("Behaviour Tree " + tree +" Frequency is set to 0");
        }

		player = GameObject.FindGameObjectWithTag("Player");
        terrainLoader = GameObject.FindGameObjectWithTag("Terrain").GetComponent<TerrainLoader>();

        // With a Frequency of 4 the tree ticks every 0.25 seconds. The loop, and with it the AI,
        // stops the first time a tick returns anything but Running.
        while (Application.isPlaying && AIUpdate())
        {
            yield return new WaitForSeconds(1.0f / m_Tree.Frequency);
        }
    }

    bool AIUpdate()
    {
        return m_Tree.Tick() == BehaveResult.Running;
    }

    public override BehaveResult InitStartAnimationAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        // CrossFade blends to the clip named by stringParameter, and Running keeps the node active
        // after the fade starts.
        animation.CrossFade(stringParameter);
        return BehaveResult.Running;
    }

    public BehaveResult TickWaitAnimationAction(Tree sender, string animationName, float floatParameter, IAgent agent, object data)
    {
        // Returns Success once the named clip has stopped playing.
        if (animation.IsPlaying(animationName))
        {
            return BehaveResult.Running;
        }
        return BehaveResult.Success;
    }

    public override BehaveResult InitWalkRandomDirAction(Tree sender, string stringParameter, float maxspeed, IAgent agent, object data)
    {
        Vector2 dir2d = Random.insideUnitCircle;
        // A random point at the centre stays a zero vector after Normalize, which the sqrMagnitude
        // check below guards against before LookRotation.
        dir2d.Normalize();

        direction = new Vector3(dir2d.x, 0, dir2d.y);

        direction.Normalize();

        if (direction.sqrMagnitude > 0.0001f)
        {
            // The stored magnitude becomes maxForwardSpeed times maxspeed; for example, 5 times
            // 0.5 gives 2.5.
            direction = direction * motor.movement.maxForwardSpeed * maxspeed;
            motor.lookat = Quaternion.LookRotation(direction);            
        }

        return BehaveResult.Running;
    }

    public override BehaveResult TickWalkRandomDirAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        // Movement follows the current facing, and only the speed comes from direction.
        Vector3 lookdir = transform.forward * direction.magnitude;
        motor.inputMoveDirection = lookdir;

        return BehaveResult.Running;
    }
    
    public BehaveResult InitFlyRandomDirAction(Tree sender, string stringParameter, float maxspeed, IAgent agent, object data)
    {
        Vector3 dir3d = Random.onUnitSphere;

        // Direction still holds the previous speed magnitude, so a fast earlier heading outweighs
        // the 1.5-long random offset and turns change gradually.
        direction += dir3d * 1.5f;

        direction.Normalize();

        if (direction.y > 0.5f)
        {
            // The vertical part is capped and then renormalized. For example, (0, 0.8, 0.6)
            // becomes (0, 0.5, 0.6) and then about (0, 0.64, 0.77).
            direction.y = 0.5f;
            direction.Normalize();
        }   

		if(motor.grounded || motor.swimming.swimming)
		{
			// On the ground or while swimming, the new heading never points downward.
			direction.y = Mathf.Abs(direction.y);
		}

        direction = direction * motor.movement.maxForwardSpeed * maxspeed;
        motor.lookat = Quaternion.LookRotation(direction);

        return BehaveResult.Running;
    }


    public BehaveResult TickFlyRandomDirAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        Vector3 lookdir = transform.forward * direction.magnitude;

        motor.inputMoveDirection = lookdir;                  
        return BehaveResult.Running;
    }
    
    public override BehaveResult InitStopAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        motor.inputMoveDirection = new Vector3(0, 0, 0);
        return BehaveResult.Success;
    }

    

    public override BehaveResult Tick(Tree sender, bool init)
    {        
        // The generic Tick and Reset are fallbacks that do nothing beyond reporting Success.
        return BehaveResult.Success;
    }

    public override void Reset(Tree sender)
    {
    }

    
    

    public override int SelectTopPriority(Tree sender, params int[] ids)
    {
        // The child is picked uniformly at random rather than by priority order; an empty ids
        // array makes the index access throw.
        int random = Random.Range(0, ids.Length);
        return ids[random];
    }

    
    public BehaveResult InitRepeaterDecorator(Tree sender, string counter, float max, IAgent agent, object data)
    {
        // A counter is created at 0 the first time its name is used.
        if (!m_Counters.ContainsKey(counter))
        {
            m_Counters[counter] = 0;
        }
        
        // The counter increments before the comparison, so with max 3 the first three Inits return
        // Running and the fourth returns Failure until ResetRepeaterDecorator sets it back to 0.
        if (++m_Counters[counter] > max)
        {            
            return BehaveResult.Failure;
        }
        return BehaveResult.Running;
    }
    
    public BehaveResult TickRepeaterDecorator(Tree sender)
    {        
        return BehaveResult.Running;
    }
    
    public void ResetRepeaterDecorator(Tree sender, string counter, float max, IAgent agent, object data)
    {
        m_Counters[counter] = 0;
    }


	public override BehaveResult InitWaitAction(Tree sender, string timer, float totalTime, IAgent agent, object data)
	{
		// The matching Tick reads this start time by name; a Tick for a name that was never
		// initialized throws KeyNotFoundException.
		m_Timer[timer] = Time.time;
		return BehaveResult.Running;
	}
	
	public override BehaveResult TickWaitAction(Tree sender, string timer, float totalTime, IAgent agent, object data)
	{
		// The wait returns Success after totalTime seconds; for example, started at 10.0 with
		// totalTime 2, it runs until Time.time reaches 12.0.
		if (Time.time - m_Timer[timer] < totalTime)
		{
			return BehaveResult.Running;
		}
		return BehaveResult.Success;
	}

	public override BehaveResult InitDurationDecorator(Tree sender, string timer, float floatParameter, IAgent agent, object data)
	{
		// The duration's length is read from totalTime in the Tick, not from floatParameter here.
		m_Timer[timer] = Time.time;
		return BehaveResult.Running;
	}
	
	public override BehaveResult TickDurationDecorator(Tree sender, string timer, float totalTime, IAgent agent, object data)
	{
		if (Time.time - m_Timer[timer] < totalTime)
		{
			return BehaveResult.Running;
		}
		// The duration returns Failure when the time runs out, which ends whatever it decorates.
		return BehaveResult.Failure;
	}

    public bool CanAttack()
    {
        Vector3 toOther = player.transform.position - transform.position;
        // The range check uses squared lengths, so an attackRange of 3 accepts a squared distance
        // up to 9, with height included.
        if (toOther.sqrMagnitude > attackRange * attackRange)
        {
            return false;
        }

        Vector3 forwardVector = transform.forward;
        float angle = Vector3.Dot(toOther.normalized, forwardVector);
        if (angle < attackForwardCosine)
        {
            return false;
        }
		// Even inside range and the forward cone, solid terrain between the player and this
		// creature prevents the attack.
		if (terrainLoader.RayCastForSolid (player.transform.position, transform.position)) 
		{
						return false;
				}
        return true;
    }
    
    public override BehaveResult InitRandomRotateAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        // Picks a random horizontal facing inside the unit square around the creature.
        Vector3 target = new Vector3(Random.Range(-1.0f, 1.0f), 0, Random.Range(-1.0f, 1.0f));
        
        motor.lookat = Quaternion.LookRotation(target);

        return BehaveResult.Running;
    }
    
    public override BehaveResult TickSeekPlayerAction(Tree sender, string stringParameter, float distance, IAgent agent, object data)
    {
        Vector3 toPlayer = player.transform.position - transform.position;
		

		if (!seekUpDown) 
		{
			// Unless seekUpDown is set, height is dropped so the creature only turns horizontally.
			toPlayer.y = 0;
		}

		
        motor.lookat = Quaternion.LookRotation(toPlayer);

        motor.inputMoveDirection = transform.forward * motor.movement.maxForwardSpeed;
        
        // Seeking keeps moving forward at full speed until CanAttack succeeds, which ends the
        // action.
        if (CanAttack())
        {			
            return BehaveResult.Success;
        }

        
        return BehaveResult.Running;
    }
    
    public BehaveResult TickLookAtPlayerAction(Tree sender, string stringParameter, float distance, IAgent agent, object data)
    {
        Vector3 toPlayer = player.transform.position - transform.position;

		if (!seekUpDown) 
		{
			toPlayer.y = 0;
		}

        
        motor.lookat = Quaternion.LookRotation(toPlayer);
        return BehaveResult.Running;
    }
    
    public override BehaveResult TickWhilePlayerNotInRangeDecorator(Tree sender, string stringParameter, float distance, IAgent agent, object data)
    {
        if (player == null)
        {
            return BehaveResult.Failure;
        }

        float sqrdist = (player.transform.position - transform.position).sqrMagnitude;

        // With a distance of 10, this compares against 100 and returns Running only while the
        // player is at least 10 units away; a missing player returns Failure.
        if (sqrdist < distance * distance)
        {
            return BehaveResult.Failure;
        }


        return BehaveResult.Running;
    }

    
    public override BehaveResult TickWhileAliveDecorator(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        // The decorated branch runs only while current health is above zero.
        if (health.curHealth > 0)
        {
            return BehaveResult.Running;
        }

        return BehaveResult.Failure;
    }
    
    public override BehaveResult TickWhilePlayerInRangeDecorator(Tree sender, string stringParameter, float distance, IAgent agent, object data)
    {
        if (player == null)
        {
            return BehaveResult.Failure;
        }

        float sqrdist = (player.transform.position - transform.position).sqrMagnitude;

        // This is the opposite of the previous decorator: it returns Running while the player is
        // closer than distance.
        if (sqrdist >= distance * distance)
        {
            return BehaveResult.Failure;
        }
		
        return BehaveResult.Running;
    }
    
    public BehaveResult TickIfPlayerInRangeDecorator(Tree sender, string stringParameter, float distance, IAgent agent, object data)
    {
        if (player == null)
        {
            return BehaveResult.Failure;
        }

        float sqrdist = (player.transform.position - transform.position).sqrMagnitude;

        // Unlike the While variant, this checks once and returns Success or Failure instead of
        // Running.
        if (sqrdist >= distance * distance)
        {
            return BehaveResult.Failure;
        }

        return BehaveResult.Success;
    }

    public override BehaveResult TickWhileHealthDecorator(Tree sender, string stringParameter, float percent, IAgent agent, object data)
    {
        // percent is a fraction. With 0.25 and a maxHealth of 200, it returns Running while
        // curHealth is at least 50.
        if (health.curHealth >= health.maxHealth * percent)
        {
            return BehaveResult.Running;
        }

        return BehaveResult.Failure;
    }
    
    public override BehaveResult TickWhileNotHealthDecorator(Tree sender, string stringParameter, float percent, IAgent agent, object data)
    {        
        // This is the opposite of the previous decorator: it returns Running only while health is
        // below the threshold.
        if (health.curHealth < health.maxHealth * percent)
        {
            return BehaveResult.Running;
        }

        return BehaveResult.Failure;
    }

    public override BehaveResult TickEvadePlayerAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        // The vector points from the player to this creature, so the creature turns and runs away.
        Vector3 toPlayer = -player.transform.position + transform.position;

		if (!seekUpDown) 
		{
			toPlayer.y = 0;
		}
        
        motor.lookat = Quaternion.LookRotation(toPlayer);

        motor.inputMoveDirection = transform.forward * motor.movement.maxForwardSpeed;

        return BehaveResult.Running;
    }

	public override BehaveResult InitAttackAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
	{
		// The damage is sent negated in the same way Arrow passes its damage, so a positive
		// attackDamage lowers the player's health.
		player.SendMessage("Attacked", -attackDamage);
		return BehaveResult.Success;

	}

	public override BehaveResult InitDestroyAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
    {
        Destroy(this.gameObject);
        return BehaveResult.Success;
	}

	public override BehaveResult InitNotifyDeathAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
	{
		health.NotifyDeath();
		return BehaveResult.Success;
	}

	public override BehaveResult InitAdjustExperienceAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
	{
	    player.SendMessage("AddjustCurrentExperience", experienceGain);
		return BehaveResult.Success;
	}

	public override BehaveResult InitDieEffectAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
	{
        // The effect is spawned effectOffset units above the creature's position.
        Instantiate(dieEffect, new Vector3(transform.position.x, transform.position.y + effectOffset, transform.position.z), transform.rotation);
		return BehaveResult.Success;
	}


	public override BehaveResult TickWhileNotHitDecorator(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
	{
		// Without instantHitAnimation, a loss counts as a hit only when health falls more than 5
		// percent of current health below the previous value. For example, from 100 to 96 keeps
		// Running because the threshold is 95.2, while 95 returns Failure. With
		// instantHitAnimation, any drop counts as a hit.
		if (( !instantHitAnimation && health.curHealth >= previoushealth - (health.curHealth*0.05f)) || (instantHitAnimation && health.curHealth >= previoushealth))
		{
			previoushealth = health.curHealth;
			return BehaveResult.Running;
		}

		// previoushealth is updated on both paths, so each drop is reported once.
		previoushealth = health.curHealth;
		return BehaveResult.Failure;
	}

	public BehaveResult TickIfFlyingDecorator(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
	{
		if (motor.flying.flying)
		{
			return BehaveResult.Success;
		}
		
		return BehaveResult.Failure;
	}

	public BehaveResult TickIfNotFlyingDecorator(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
	{
		if (motor.flying.flying)
		{
			return BehaveResult.Failure;
		}
		
		return BehaveResult.Success;
	}

	public BehaveResult TickIfPlayerHighDecorator(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
	{
		// Succeeds when the player is more than 5 units above this creature.
		if (player.transform.position.y > transform.position.y + 5.0f)
		{
			return BehaveResult.Success;
		}
		
		return BehaveResult.Failure;
	}

	public BehaveResult TickIfRandomDecorator(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
	{
		// floatParameter is a probability; 0.3 succeeds on roughly 30 percent of checks.
		if (Random.value < floatParameter)
		{
			return BehaveResult.Success;
		}
		
		return BehaveResult.Failure;
	}

	public BehaveResult TickIfGroundedDecorator(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
	{
		if (motor.grounded || motor.swimming.swimming)
		{
			return BehaveResult.Success;
		}
		
		return BehaveResult.Failure;
	}

	public override BehaveResult InitSendMessageAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
	{
		// BroadcastMessage calls the method named by stringParameter on this object and its
		// children.
		BroadcastMessage (stringParameter);
		return BehaveResult.Success;
	}

	public BehaveResult InitFlyAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
	{
		motor.flying.flying = true;
		// Flying turns on seekUpDown, so seeking, looking and evading keep the vertical component.
		seekUpDown = true;
		return BehaveResult.Success;
	}

	public BehaveResult InitEnableBreathAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
	{
		// stringParameter must parse as a bool, such as "true" or "False"; any other text makes
		// bool.Parse throw.
		breathEffect.SetActiveRecursively (bool.Parse(stringParameter));
		return BehaveResult.Success;
	}

	public BehaveResult InitStopFlyingAction(Tree sender, string stringParameter, float floatParameter, IAgent agent, object data)
	{
		motor.flying.flying = false;
		seekUpDown = false;
		// The stored heading is flattened so the creature faces level ground after landing.
		direction.y = 0;
		motor.lookat = Quaternion.LookRotation(direction);
		return BehaveResult.Success;
	}

}
