/*
 * Performs melee hits while the sword tool is active. Each frame, Update counts the cooldown down,
 * ignores touches that land on NGUI widgets, and on a mouse or joystick press casts a ray of
 * attackDistance. A hit on an enemy, or on an NPC when allowed, with no solid terrain in between,
 * spawns the effect and deals damage. It then consumes an inventory item, restarts the cooldown,
 * triggers the hand tool's animation and plays a random sound.
 */
using UnityEngine;

/// <summary>
///  Sword tool attack and damage settings.
/// </summary>
public class SwordAttack : MonoBehaviour {
	
	public bool attackNPC=true;
	
	private Transform target;
	
	public InventoryCollector InventoryCollector;
	
	public float damage;
	public int attackDistance;
	public float attackTimer;
	public float coolDown;
	private GameObject barObject;
	public GameObject attackEffect;
	public float effectOffset;
	
	public GameObject handTool;
	
	public AudioClip[] attackSounds;
	public GameObject soundSource;
	
	public MouseLook mouse;
	public GameSettings settings;
	
	public XPlaySliderBool slider;
	
	private Ray ray;
	
	public TerrainLoader terrainLoader;
	
	/// <summary>
	/// Determines whether this instance is touch for GUI the specified fingerId.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is touch for GUI the specified fingerId; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='fingerId'>
	/// Finger identifier.
	/// </param>
	public bool IsTouchForGui(int fingerId)
    {

        // True means the touch belongs to the GUI: either NGUI has no record of this finger, or
        // the finger pressed a widget other than the fallThrough object that receives touches
        // which miss the UI.
        UICamera.MouseOrTouch touchData = UICamera.TryGetTouch(fingerId);
        if (touchData == null)
            return true;
        if (touchData.pressed != UICamera.fallThrough)
            return true;
        return false;
    }
	
	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable()
	{
		handTool.SetActiveRecursively(true);
	}
	
	/// <summary>
	/// Raises the disable event.
	/// </summary>
	void OnDisable()
	{	
		if(handTool!=null)
			handTool.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Consumes the item.
	/// </summary>
	protected void ConsumeItem()
	{
		InventoryCollector.Consume();
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{	
		
		// The timer runs down by frame time and is clamped at zero, because an attack starts only
		// when it equals exactly zero.
		if(attackTimer>0.0f)
		attackTimer -=Time.deltaTime;

		if (attackTimer<0.0f)
		attackTimer=0.0f;
				
		RaycastHit hit;
		
		// Only a single touch is checked, and a touch on the UI ends the frame before any attack.
		if(Input.touchCount==1)
		{
			Touch touch = Input.GetTouch(0);
			
			if(IsTouchForGui(touch.fingerId))
				return;
		}
		
		if(Input.GetMouseButton(0)||Input.GetKey(KeyCode.Joystick1Button1))
		{
			if(attackTimer==0.0f)
			{
				// With mouse look off or the slider open, the ray follows the pointer; otherwise
				// it goes straight out of the camera's center.
				if(!mouse.enabled||slider.sliderOpen)
				{
					 ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				}
				else
				{
					 ray = new Ray(Camera.main.transform.position,Camera.main.transform.forward);
				}
				
				// The mask hits every layer except 20 and 26.
				if(Physics.Raycast(ray,out hit,attackDistance,~((1<<20)|(1<<26))))
				{					
					GameObject hitObject=hit.collider.gameObject;
					
					// The target is skipped when RayCastForSolid reports solid terrain between the
					// ray origin and the hit point.
					bool obstacle=terrainLoader.RayCastForSolid(ray.origin,hit.point);
					
					if(!obstacle)
					{
						if(hitObject.CompareTag("Enemy") || (hitObject.CompareTag("NPC") && attackNPC))
						{
							target=hit.collider.transform;
						
							Instantiate(attackEffect,new Vector3(target.position.x,target.position.y+effectOffset,target.position.z),target.rotation);
						
						
						
							Health enemyHealth=(Health)target.GetComponent("Health");
						
							enemyHealth.AddjustCurrentHealth(-damage);
							
							ConsumeItem();
							
							// The cooldown restarts only after a successful hit, so swinging at
							// nothing leaves the sword ready on the next frame.
							attackTimer=coolDown;
						
							handTool.BroadcastMessage("AttackAnim",SendMessageOptions.DontRequireReceiver);
						
						
							if(settings.enableSound)
							{
								// Random.Range with int bounds excludes the upper bound, so any
								// index from 0 to Length-1 can be chosen.
								soundSource.audio.clip=attackSounds[Random.Range(0,attackSounds.Length)];
						
								soundSource.audio.Play();
							}	
						
						}
					
					}
				}
				
			}
		}
	}
	
	/// <summary>
	/// A negative value lowers the damage.
	/// </summary>
	public void AddjustDamage(float adj)
	{
		damage+=adj;
	}
	
}
