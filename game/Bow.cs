/*
 * Fires arrow prefabs forward from this object's transform on a left mouse click or joystick
 * button 1 when multi-touch is off. Each shot needs the cooldown timer at zero and an "Arrow"
 * count above zero in the inventory found by the "Inventory" tag. Shoot spawns the projectile,
 * sets its ItemMotor velocity, restarts the cooldown and removes one arrow through
 * AdjustArrowCount. Update counts the timer down and hides the nocked arrow model while cooling
 * down or out of arrows. OnEnable and OnDisable show and hide the crosshair, bow button and count
 * widgets.
 */
using UnityEngine;

public class Bow : MonoBehaviour {
	
	//shoot arrow
	public GameObject arrow;
	public float force;
	
	//arrow cooldown
	private float attackTimer;
	public float coolDown;
	
	//VR crosshair
	public GameObject crosshair;
    public GameObject bowButton;
	public GameObject arrowCountObj;
	public UILabel lable;
	public MouseLook mouse;
	public GameObject arrowBow;
    //Sound Render
    public AudioClip[] sound;
    public GameObject soundSource;
    public InventoryCollector inventory;
    public GameSettings settings;
    public XPlaySliderBool slider;
	
	
	public void Start ()
	{
        // Start and OnEnable both look the inventory up by tag, so a scene without an object
        // tagged "Inventory" throws here.
        GameObject inventoryObject = GameObject.FindGameObjectWithTag("Inventory");
        Debug.Log("Inventory object I got is  " + inventoryObject);
        inventory = inventoryObject.GetComponent<InventoryCollector>();   
	}

	void Update () {
	
        if (!Input.multiTouchEnabled)
        {
            if ((Input.GetMouseButtonDown(0)) || Input.GetKeyDown(KeyCode.Joystick1Button1))
            {
                Shoot();
            }
        }
        

		// The steps run in a set order: count down, clamp negatives to zero, then reshow the arrow
		// at zero. Being a float, the timer reaches exactly 0 only through the clamp, e.g. 0.01
		// minus a 0.016 frame gives -0.006, which becomes 0.
		if(attackTimer > 0) { 
            attackTimer -= Time.deltaTime;
            arrowBow.SetActiveRecursively(false);
        }
		
		if(attackTimer < 0) {
			attackTimer = 0;
        }
		
		if(attackTimer == 0) {
            arrowBow.SetActiveRecursively(true);
        }

        // This comes after the cooldown checks, so an empty inventory hides the arrow again in the
        // same frame the zero timer reshowed it.
        if (arrowCount == 0)
        {
             arrowBow.SetActiveRecursively(false);
        }
	}

    int arrowCount
    {
        // The count is queried from the inventory on every read rather than cached, so it always
        // reflects the current stock.
        get { return inventory.Count("Arrow", 0); }
    }

	void Shoot(){
		// All three must hold: the prefab is assigned, the cooldown has fully run out and at least
		// one arrow is left.
		if(arrow && attackTimer == 0 && arrowCount > 0) {  
			//create projectile 
           GameObject projectile = Instantiate (arrow, transform.position, transform.rotation) as GameObject;	
			//get instance of ItemMotor script
			ItemMotor itemMotor = projectile.GetComponent<ItemMotor>();
			
			//set velocity of bullet
			itemMotor.velocity = transform.forward*force;
			
			attackTimer = coolDown;		

            AdjustArrowCount(-1);

            if (settings.enableSound)
            {
                // The int overload of Random.Range excludes its upper bound, so any index from 0
                // to sound.Length - 1 can be picked.
                soundSource.audio.clip = sound[Random.Range(0, sound.Length)];
                soundSource.audio.Play();
            }
		}
	}

	public void UpdateCount(){
		lable.text = i18n.T.Arrows + " [00FF00]"+ arrowCount;	
	}
	
	void OnEnable(){
        //Inventory
        GameObject inventoryObject = GameObject.FindGameObjectWithTag("Inventory");
        inventory = inventoryObject.GetComponent<InventoryCollector>();

        bool navigationVisible = slider.IsNavigationVisible();

        UpdateCount();
		
        //Bow Button
        if (navigationVisible == false)
        {
            bowButton.SetActiveRecursively(true);
        }		
		crosshair.SetActiveRecursively(true);
		arrowCountObj.SetActiveRecursively(true);

        if (arrowCount > 0)
        {
            arrowBow.SetActiveRecursively(true);
        }
        else 
        {
            arrowBow.SetActiveRecursively(false);	
        }
	}
	
	void OnDisable(){		
		//disable arrow count
        bool navigationVisible = slider.IsNavigationVisible();
        if (arrowCountObj != null)
        {
            arrowCountObj.SetActiveRecursively(false);
        }

        if (bowButton != null)
        {
            bowButton.SetActiveRecursively(false);
        }

        //disable crosshair
        if (Input.multiTouchEnabled && navigationVisible == false)
        {
            crosshair.SetActiveRecursively(false);
        }	
	}

    public bool AdjustArrowCount(int adj)
    {
        // A negative amount such as -1 is passed straight to Collect, and the label is refreshed
        // only when Collect reports success.
        bool collected = inventory.Collect("Arrow", 0, adj);

        if (collected)
        {
            UpdateCount();
        }
        return collected;
    }
}
