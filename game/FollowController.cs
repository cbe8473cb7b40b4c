using UnityEngine;

// Simple follow unit script used by coins (simplicioty)
[RequireComponent (typeof(Health))]
[RequireComponent (typeof(CharacterMotor))]
public class FollowController : MonoBehaviour {
	private CharacterMotor motor; // The character motor
	public Transform player; // The player, changed by the spawnEnemy() script
	public EnemyState state;
	private Transform myTransform; // Current transform data of this enemy
	private Health health;

	private int viewDistance = 10; // The distance the game object will look for the player

    public float ScaredThreshold = 0.33f;
	public float rotationSpeed = 20.0F; // Controls agility of enemies turning

	// Use this for initialization
	void Start () {
		motor = GetComponent<CharacterMotor>();
		myTransform = transform;

		BroadcastMessage ("SetSpeed",1,SendMessageOptions.DontRequireReceiver); // Set speed of enemy.

		health = GetComponent<Health> ();
	}
	
	private void moveTowards(Vector3 direction)
	{

		transform.rotation = Quaternion.Slerp(transform.rotation,Quaternion.LookRotation(direction), rotationSpeed * Time.deltaTime); // Smoothly rotates the enemy towards the direction.
			
		transform.eulerAngles = new Vector3 (0, transform.eulerAngles.y, 0); // Keeps the enemy from tilting	
			
		motor.inputMoveDirection = direction; // Tells the enemy to move at full speed

	}

	void Patrol() {

	    BroadcastMessage("Scared", false);
		Vector3 direction = player.position-myTransform.position; // The direction the player is in relation to the enemy
		direction.y = 0f;
		if(direction.sqrMagnitude < viewDistance*viewDistance && // Checks to see if the player is in range of the enemy
			Vector3.Dot(direction.normalized, myTransform.forward) > 0.2f) {  // Checks to see if the player is in front of the enemy
            if (health.curHealth / health.maxHealth < ScaredThreshold)
            {
                state = EnemyState.Scared;
            }
            else
            {
                state = EnemyState.Chasing;
            }
			return; // Don't move if player is spotted
		}



		Vector3 randomDirection = new Vector3(Random.Range(-0.05f,0.05f),0f,Random.Range(-0.05f,0.05f))+motor.inputMoveDirection; // Add a small random vector to the direction that the enemy is moving
		if(randomDirection.sqrMagnitude > 1f) {
			randomDirection.Normalize(); // Keeps the direction normalized so that the enemy doesn't get faster if the direction is unnormalized
		}
		
		moveTowards(randomDirection); // Method to turn the enemy in the direction and tell it to move.

	}
	
	void Chase() {

	    BroadcastMessage("Scared", false);

        Vector3 direction = player.position - myTransform.position; // The direction the player is in relation to the enemy
		direction.y = 0f;
		if(direction.sqrMagnitude > viewDistance*viewDistance) { // Checks to see if the player is in range of the enemy
			state = EnemyState.Patrolling;
			return;
		}

        if (health.curHealth < health.maxHealth * ScaredThreshold)
        {
            state = EnemyState.Scared;
            return;
        }
		
		moveTowards(direction.normalized);
		
	}


	void RunScared() {
        BroadcastMessage("Scared", true);
		Vector3 direction = player.position-myTransform.position; // The direction the player is in relation to the enemy
		direction.y = 0f;

		if(direction.sqrMagnitude > viewDistance*viewDistance) { // Checks to see if the player is in range of the enemy
			state = EnemyState.Patrolling;
			return;
		}

		//stops running away if hp regens
		if(health.curHealth > health.maxHealth * ScaredThreshold) {
			state = EnemyState.Chasing;
			return;
		}


		Vector3 randomDirection = new Vector3(Random.Range(-0.05f,0.05f),0f,Random.Range(-0.05f,0.05f))+motor.inputMoveDirection; // Add a small random vector to the direction that the enemy is moving
	
		moveTowards(-(direction+randomDirection).normalized);
        
			
	}
	
	// Update is called once per frame
	void Update () {
		switch(state) {
		 case EnemyState.Patrolling:
		    Patrol ();
		    break;
		 case EnemyState.Chasing:
		    Chase ();
		    break;
		 case EnemyState.Scared:
		    RunScared ();
		    break;
		}
	}

	public enum EnemyState{
		Patrolling,
		Chasing,
		Scared
	}
}
