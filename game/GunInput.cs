/*
 * Fires the gun when a shot is requested and the cooldown has ended, spending one bullet and one
 * gunpowder from the inventory. Each shot sets a timer that must count back down to exactly zero,
 * while a coroutine lowers the gun model during that wait and then restores it. Enabling shows the
 * ammo label, the crosshair and the shoot button; disabling hides them.
 */
using UnityEngine;
using System.Collections;

public class GunInput : MonoBehaviour {
	
	public GameObject crosshair;
	public GameObject shootButton;
	public GameObject bulletsCountObj;
    public UILabel lable;
	
	private float attackTimer;
	public float coolDown;
	public GunShoot shoot;
	public Gun gun;
	private Vector3 oldPos;
	
	public MouseLook mouse;
	public InventoryCollector inventory;
	public XPlaySliderBool slider;
	
	private bool xSlider;
	
	public void Start(){ 
		// Blocks shooting for the first second after Start.
		attackTimer = 1;
		GameObject inventoryObject = GameObject.FindGameObjectWithTag("Inventory");
		Debug.Log("Inventory object I got is  " + inventoryObject);
		inventory = inventoryObject.GetComponent<InventoryCollector>();
		
		oldPos = gun.PositionOffset;
		
	}
	
	private IEnumerator Pos(){
		yield return new WaitForSeconds(1f);
		gun.PositionOffset = oldPos;
		gun.RefreshSettings();
	}
	
	private void Update(){ 
		if(!Input.multiTouchEnabled){
			if(Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Joystick1Button1)){
				Shoot();
			}
		}
		if(attackTimer > 0){
			attackTimer -= Time.deltaTime;
		}
		// Clamped to zero because Shoot requires the timer to equal zero exactly.
		if(attackTimer < 0){
			attackTimer = 0;
		}
	}
	
	private IEnumerator Reload(){
		yield return new WaitForSeconds(1f);
		gun.PositionOffset = new Vector3(0.15f, -0.35f, -0.15f);
		gun.RefreshSettings();
		// For example, with coolDown 3 the gun is lowered after 1 second and restored at 3
		// seconds, when attackTimer reaches zero.
		yield return new WaitForSeconds(coolDown - 1);
		gun.PositionOffset = oldPos;
		gun.RefreshSettings();
	}
	
	private int bulletsCount{
		get{return inventory.Count("Bullet", 0);}
	}
	
	private int gunPowderCount{
		get{return inventory.Count("GunPowder", 0);}
	}

	private void Shoot(){
		if( attackTimer == 0 && bulletsCount > 0 && gunPowderCount > 0   ){
			attackTimer = coolDown;
			StartCoroutine(Reload());
			
			AdjustBulletsCount(-1);
			
			shoot.Fire();
		}
	}
	public void UpdateCount(){
		lable.text = string.Format(i18n.T.Bullets_Counts, bulletsCount, gunPowderCount);
	}
	
	void OnEnable(){
		StartCoroutine(Pos());
		GameObject inventoryObject = GameObject.FindGameObjectWithTag("Inventory");
		inventory = inventoryObject.GetComponent<InventoryCollector>();
		if(slider != null)
			xSlider = slider.IsNavigationVisible();
		UpdateCount();
		// The shoot button is shown only while the navigation slider is not visible.
		if(!xSlider)
			shootButton.SetActiveRecursively(true);
		crosshair.SetActiveRecursively(true);
		bulletsCountObj.SetActiveRecursively(true);
	}
	
	void OnDisable(){
		if(slider != null)
			xSlider = slider.IsNavigationVisible();
		
		if(bulletsCountObj != null){
			bulletsCountObj.SetActiveRecursively(false);
		}
		
		if(shootButton != null){
			shootButton.SetActiveRecursively(false);
		}
		
        // The crosshair stays visible unless the device uses multi-touch input and navigation is
        // hidden.
        if (Input.multiTouchEnabled && !xSlider) {
            if (crosshair != null) {
                crosshair.SetActiveRecursively(false);
            }
        }
	}
	
	public void AdjustBulletsCount(int adj){
		// Because of &&, the gunpowder is left untouched when the bullet change fails, and the
		// label refreshes only when both changes succeed.
		if(inventory.Collect("Bullet", 0, adj) && inventory.Collect("GunPowder", 0, adj)){
			UpdateCount();
		}
		inventory.Consume();
	}
}
