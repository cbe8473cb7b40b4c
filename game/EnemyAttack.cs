/*
 * Damages the target's PlayerHealth when the cooldown is at zero and the target is closer than 4
 * units and in front of this object, then restarts the cooldown; Die disables the component so
 * Update stops running.
 */
using UnityEngine;

public class EnemyAttack : MonoBehaviour {
	
	public GameObject target;
	public int attackDamage;
	public float attackTimer;
	public float coolDown;
	
	void Start ()
	{
		attackTimer = 0;
	}
	
	void Update () {
	
		if(attackTimer > 0) {
			attackTimer -= Time.deltaTime;
		}
		
		if(attackTimer < 0) {
			attackTimer = 0;
		}
		
		// The timer is only reset by a successful hit, so while it is zero Attack re-tests range
		// and facing every frame.
		if(attackTimer == 0) {
			Attack ();
		}

		
		
	}
	
	void Attack() {
		float distance = Vector3.Distance(target.transform.position, transform.position);
		Vector3 dir = (target.transform.position - transform.position).normalized;
		// A positive dot product means the target lies within 90 degrees of this object's forward
		// direction.
		float direction = Vector3.Dot(dir, transform.forward);
		
		if(distance < 4.0f && direction > 0) {
			PlayerHealth playerHealth = (PlayerHealth)target.GetComponent ("PlayerHealth");
			
            playerHealth.AddjustCurrentHealth(-attackDamage);
			BroadcastMessage("AttackAnim", SendMessageOptions.DontRequireReceiver);
			attackTimer = coolDown;
		}
	}
	
	void Die(){
		enabled = false; 
	}
}
