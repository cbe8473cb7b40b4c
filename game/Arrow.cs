/*
 * Acts as a dropped or fired arrow that damages objects tagged Enemy or NPC on trigger contact and
 * destroys itself after timeBeforeDestroy seconds. Once GetCollected succeeds it flies toward the
 * player and destroys itself on arrival. Update keeps it pointed along the ItemMotor velocity
 * while airborne and switches the LootHowering offset between airborne and grounded values. Start
 * must run first, because it caches the GameSettings that the sound checks read.
 */
using UnityEngine;
using System.Collections;

public class Arrow : MonoBehaviour {
	public float timeBeforeDestroy = 3.0f;
	public Transform player;
	public int count = 1;
	public GameObject lootSoundSource;
	public Bow bow;
	public float damage;
	public float minDistance;
	public float speed;
	public GameObject hitEffect;
	private Transform target;
	public BoxCollider collider;
	private GameSettings settings;

	public StatsCollector stats;
	public LootHowering hower;

	public UILabel countLable;
	private bool flyToPlayer = false;

	void Start () {
		StartCoroutine (Kill ());
		// The trigger is a cube whose edge length is stats.colliderSize on every axis.
		collider.size = new Vector3 (stats.colliderSize, stats.colliderSize, stats.colliderSize);
		settings = GameObject.Find ("InventoryScript").GetComponent<GameSettings> ();
	}

	void OnTriggerEnter(Collider collision) {

		Debug.Log (collision.transform.tag);
		if (collision.transform.gameObject.CompareTag ("Enemy") || collision.transform.gameObject.CompareTag ("NPC")) 
		{

			if(settings.enableSound)
			{					
				this.gameObject.audio.Play ();
			}									

			target = collision.transform;
			var health = target.GetComponent ("Health") as Health;
			// Damage is passed negated, so a positive damage value lowers the target's health.
			health.AddjustCurrentHealth(-damage);
			GameObject hit = Instantiate (hitEffect, new Vector3 (collision.transform.position.x, collision.transform.position.y, collision.transform.position.z), target.rotation) as GameObject;

		}
	}

	public void AddjustDamage(float adj) {

		damage += adj;
	}

	void SetCount(int count){
		this.count = count;
		// A count of 1 or less shows an empty label; a count of 3 shows "3".
		if(this.count <= 1)
		{
			countLable.text = "";
		}
		if(this.count > 1)
		{
			countLable.text = "" + this.count;
		}
	}

	IEnumerator Kill () { 
		yield return new WaitForSeconds (timeBeforeDestroy);

		Destroy(this.gameObject);
	}

	public void GetCollected() {

		// Pickup starts only if the bow accepts the count. Once flyToPlayer is set, later calls do
		// nothing, so the count is not added twice.
		if (!flyToPlayer && bow.AdjustArrowCount (count))
			flyToPlayer = true;
	}

	void Update () 
	{
		ItemMotor motor = this.gameObject.GetComponent<ItemMotor>();
		if (!motor.grounded)
		{
			Quaternion rot = Quaternion.LookRotation(motor.velocity);
			this.gameObject.transform.localRotation = rot;
			hower.initialLocalPos.y = 0;
		} 
		else 
		{
			hower.initialLocalPos.y = 0.5f;
		}

		if (flyToPlayer) {
			
			// Disabling the ItemMotor stops its updates while this method moves the position
			// directly.
			motor.enabled = false;
			Transform myTransform = transform;
			Vector3 moveDirection = player.position - myTransform.position;
			// minDistance is compared with the squared distance, so a value of 4 means the arrow
			// is collected within 2 units.
			if(moveDirection.sqrMagnitude < minDistance)
			{
				if(settings.enableSound)
				{					
					lootSoundSource.audio.Play ();
				}
				Destroy(this.gameObject);
			}
			else
			{
				myTransform.position += moveDirection.normalized * speed * Time.deltaTime;
			}
		}
	}
}
