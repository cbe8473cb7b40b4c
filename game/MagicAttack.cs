/*
 * Casts a spell while the left mouse button or joystick button 1 is held on an object tagged
 * "Enemy" or "NPC" within attackDistance. The cast timer fills over spellCastTime, then DoMagic
 * damages the target's Health, spends mana, consumes an inventory item and starts the cooldown.
 * The aim ray follows the mouse when mouse look is off or the slider is open, and the camera's
 * centre otherwise. Releasing the button or aiming at another object resets the cast through
 * DiscardSpell, and too little mana shows a two-second warning.
 */
using UnityEngine;
using System.Collections;

public class MagicAttack : MonoBehaviour {

    //magic
	private Transform target;
	
	//cool down time
	private float attackTimer;
	public float coolDown;

    //inventory for staff
    public InventoryCollector inventoryCollector;

    //spell cast time
    public PlayerMana playerMana;
    public GameObject staffObj;

    public float damage;
    public float needMana;
    public int attackDistance;

	public float spellCastTime;
	private float spellCastTimeNow = 0;
	
	public GameObject spellCastBarObj;
	public UISlider spellCastBar;
	public UIWidget spellbarSprite;
    public UILabel timeLable;
    public UILabel warning;
	
	public Color spellCastBarEmptyColor = new Color (0.6f,1,0.2f,1);
	public Color spellCastBarFullColor = new Color (0.6f,1,0.2f,1);
	
	private GameObject barObject;

    //magic effect
	public GameObject magicEffect;
	public float effectOffset;

    public AudioClip doMagicSound;
    public GameObject soundSource;
    public GameObject castSoundSource;
	
	private RaycastHit hit;
    public MouseLook mouse;
    public bool animate = false;

    //setting
    public GameSettings settings;

    public XPlaySliderBool slider;

    private Ray ray;

	// Use this for initialization
	void Start () {
		spellCastTimeNow = 0;
	}
	
	// Update is called once per frame
	void Update () {
	
		//update attack cool down timer
	    if (attackTimer > 0) {
		    attackTimer = attackTimer - Time.deltaTime;
	    }
	
	    if (attackTimer < 0) {
		    attackTimer = 0;
	    }
		
	    //pressing the left mouse button
	    if (Input.GetMouseButton (0) || Input.GetKey(KeyCode.Joystick1Button1)) {

	        //attack object if the attack timer has expired			   
		    if (attackTimer == 0) {

                if (mouse.enabled == false || slider.sliderOpen)
                {
			        ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                }
                else
                {
                    ray = new Ray(Camera.main.transform.position, Camera.main.transform.forward);
                }

				//find raycast hit
			    if (Physics.Raycast(ray, out hit, attackDistance)) {
					
					//target is the object that it collided with	
				    if(hit.collider.gameObject.CompareTag("Enemy") || hit.collider.gameObject.CompareTag("NPC")) {
                        // Mana is only checked here each frame; it is spent in DoMagic once the
                        // cast completes.
                        if (playerMana.curMana >= needMana)
                        {
                            if (settings.enableSound && !castSoundSource.audio.isPlaying)
                            {
                                castSoundSource.audio.Play();
                            }

                            //start animation
                            animate = true;
                            
                            spellCastBarObj.SetActiveRecursively(true);
						
						    // Frame times add up while the button is held, e.g. spellCastTime 2 at
						    // 60 frames per second takes about 120 frames.
						    spellCastTimeNow = spellCastTimeNow + Time.deltaTime;
						
                            if (spellCastTimeNow >= spellCastTime)
                            {
                                DoMagic();
                            }
                        }
                        else
                        {
                            // A new coroutine starts each frame the button is held without enough
                            // mana, so several overlap; the text clears two seconds after
                            // whichever one finishes last.
                            StartCoroutine(Warning());
                        }

                    }
					//otherwise discard the spell
					else{
                        DiscardSpell();
					}
				}
			
			}
		}
		
	    if (Input.GetMouseButtonUp (0) || Input.GetKeyUp(KeyCode.Joystick1Button1)) {
            DiscardSpell();
       }
		
	    // Color.Lerp clamps its factor to 0..1, so the colour reaches the full colour when the
	    // cast completes.
	    spellbarSprite.color = Color.Lerp(spellCastBarEmptyColor,spellCastBarFullColor,spellCastTimeNow/spellCastTime);
        float value = Mathf.Clamp01(spellCastTimeNow / spellCastTime);
	    spellCastBar.sliderValue = value;
        // Example: 1.5 of 2 seconds gives 0.75, shown as "75 %".
        timeLable.text = Mathf.FloorToInt(value * 100) + " %";
    }

    private void DoMagic()
    {
        // The inventory item is consumed before the target takes damage.
        inventoryCollector.Consume();
        animate = false;

        spellCastTimeNow = 0;
        // The target comes from the hit stored by this frame's raycast, which DoMagic is only
        // reached after.
        target = hit.collider.transform;

        //instantiate magic effect
        Instantiate(magicEffect, new Vector3(target.position.x, target.position.y + effectOffset, target.position.z), target.rotation);

        //adjust objects hp
        Health enemyHealth = (Health)target.GetComponent("Health");
        // This assumes every hit Enemy or NPC carries a Health component; without one enemyHealth
        // is null here.
        enemyHealth.AddjustCurrentHealth(-damage);
        // Mana is reduced directly, and cannot drop below zero from this spell since the same
        // frame checked curMana >= needMana.
        playerMana.curMana -= needMana;

        attackTimer = coolDown;

        //disable cast bar
        spellCastBarObj.SetActiveRecursively(false);

        if (settings.enableSound)
        {
            soundSource.audio.clip = doMagicSound;
            castSoundSource.audio.Stop();
            soundSource.audio.Play();
        }
    }

    void DiscardSpell()
    {
        //stop animation
        animate = false;

        //discard cast spell, reset timer
        spellCastTimeNow = 0;

        //disable cast bar
        spellCastBarObj.SetActiveRecursively(false);

        if (settings.enableSound)
        {
            castSoundSource.audio.Stop();
        }
    }

    public void AddjustDamage(float adj){
        // Damage changes persist across casts; a negative adj lowers it.
        damage += adj;
    }

    public void OnEnable()
    {
        staffObj.SetActiveRecursively(true);
    }

    public void OnDisable()
    {
        // Null checks guard teardown, when the staff object may already be destroyed.
        if (staffObj != null)
        {
            staffObj.SetActiveRecursively(false);
        }
    }

    IEnumerator Warning()
    {
        warning.text = i18n.T.Mana_Warning_Lable;
        yield return new WaitForSeconds(2);
        // The label is cleared two seconds after this coroutine started.
        warning.text = (string.Empty);
    }
}
