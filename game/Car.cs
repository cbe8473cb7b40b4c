/*
 * Puts the player into a coal-powered vehicle while this component is enabled. On enable it
 * switches off the player's own motor, places the car at the player, offsets the camera and
 * brightens the ground torch lighting, and on disable it undoes all of this. Each frame,
 * LateUpdate pins the player to the car and spins the wheels from the car motor's forward input.
 * Alongside, one coroutine burns coal on a timer and another starts or stops engine sound and
 * animations from fuel and swimming state.
 */
using UnityEngine;
using System.Collections;

public class Car : MonoBehaviour {
	public GameObject carObj;
	public GameObject[] wheels;
	public Animation[] animations;
	public GameObject audioSource;
	public Transform player;
	public CameraEffect camera;
	public CharacterMotor carMotor;
	public GameSettings settings;
	public TouchLook look;
	public TouchControl control;
	private Transform carTransform;
	private CharacterMotor motor;
	private const float SMOOTH_TIME = 0.03f;
	private const float SMOOTH_TIME_ROT = 0.1f;
	
	public bool useSmoothing;
	public bool smoothRotation;
	public float smoothRotationSpeed;
	public float yOffset;
	public Vector3 cameraoffset;
	public InventoryCollector inventory;
	public UILabel lable;
	public GameObject coalCountObj;
	public bool canDrive;
	public float wheelRotation = 100;
	public float coalEvery = 30;
	public GameObject handTorch;
	public float torchIntensity = 4;
	public float torchExtraDistance = 12;
	public float playerLight = 0.5f;
	public Material[] groundMaterials;
	
	/// <summary>
	/// Read live from the inventory on every access, so the label, the fuel checks and the burning
	/// all see the same count.
	/// </summary>
	private int coalCount{
		get{return inventory.Count("Coal Ore", 0);}
	}
	
	/// <summary>
	/// A negative adj removes coal, and the label is refreshed only when the inventory reports that
	/// the change succeeded.
	/// </summary>
	public void AdjustCoalCount(int adj){
		if(inventory.Collect("Coal Ore", 0, adj)){
			UpdateCount();
		}
	}
	
	public void UpdateCount(){
		lable.text = i18n.T.Coal + " [00FF00]" + coalCount;
	}
	
	void OnEnable(){
		if(player == null){
			player = GameObject.FindGameObjectWithTag("Player").transform;
		}
		
		// The player's own motor is switched off so only the car motor moves, and OnDisable turns
		// it back on.
		motor = player.GetComponent<CharacterMotor>();
		motor.enabled = false;
		
		camera.PositionOffset = cameraoffset;
		camera.RefreshSettings();
		
		carObj.transform.position = player.position;
		carObj.transform.rotation = player.rotation;
		carObj.SetActiveRecursively(true);
		coalCountObj.SetActiveRecursively(true);
		carTransform = carObj.transform;
		
		// Both coroutines are started by name so OnDisable can stop them with the same strings.
		StartCoroutine("UseCoal");
		StartCoroutine("MyUpdate");
		UpdateCount();
		
		foreach(Material mat in groundMaterials){
			mat.SetFloat("_TorchIntensity", torchIntensity);
			mat.SetFloat("_TorchExtraDistance", torchExtraDistance);
		}
	}
	
	void OnDisable(){
    	if(motor != null){
			motor.enabled = true;
		}	
		if(carObj != null){
			carObj.SetActiveRecursively(false);
		}
		camera.PositionOffset = Vector3.zero;
		camera.RefreshSettings();
		if(coalCountObj != null){
			coalCountObj.SetActiveRecursively(false);
		}
		
		StopCoroutine("UseCoal");
		StopCoroutine("MyUpdate");
		
		// Ground lighting falls back to the dim player light only when the hand torch is not lit;
		// with playerLight 0.5, the extra distance becomes 1.5.
		if(handTorch != null && !handTorch.active){
			foreach(Material mat in groundMaterials){
				mat.SetFloat("_TorchIntensity", playerLight);
				mat.SetFloat("_TorchExtraDistance", playerLight * 3);
			}
		}
	}
	
	void Awake() {
		velocity = new Vector3(0.5F, 0.5F, 0.5F);
	}
		
	private Vector3 velocity;
	private float wheelRotationSpeed;

	private IEnumerator MyUpdate(){
		while(true){
			// Driving needs at least one coal and a car that is not swimming. This is rechecked
			// only every three seconds, so sound and animation can lag by up to that long.
			if(coalCount > 0 && !carMotor.swimming.swimming){
				canDrive = true;
			} else if(coalCount <= 0 || carMotor.swimming.swimming){
				canDrive = false;
			}
			
			if(canDrive){
				if(settings.enableSound){
					if(!audioSource.audio.isPlaying){
						audioSource.audio.Play();
					}
				} else if(audioSource.audio.isPlaying){
					audioSource.audio.Stop();
				}
				foreach(Animation animation in animations){
					if(!animation.animation.isPlaying){
						animation.animation.Play();
					}
				}
			} else {
				if(audioSource.audio.isPlaying){
					audioSource.audio.Stop();
				}
				foreach(Animation animation in animations){
					if(animation.animation.isPlaying){
						animation.animation.Stop();
					}
				}
			}
				
			yield return new WaitForSeconds(3f);
		}
	}
	
	private void LateUpdate(){
		Vector3 newPos = Vector3.zero;
	
        if (useSmoothing) {
            newPos.x = Mathf.SmoothDamp(player.position.x, carTransform.position.x, ref velocity.x, SMOOTH_TIME);
            newPos.y = Mathf.SmoothDamp(player.position.y, carTransform.position.y + yOffset, ref velocity.y, SMOOTH_TIME);
            newPos.z = Mathf.SmoothDamp(player.position.z, carTransform.position.z, ref velocity.z, SMOOTH_TIME);
        }
        else {
            newPos.x = carTransform.position.x;
            newPos.y = carTransform.position.y + yOffset;
            newPos.z = carTransform.position.z;
        }
		
		// Slerp clamps its fraction to one, so once Time.time passes one second the player is
		// placed exactly on newPos each frame.
		player.transform.position = Vector3.Slerp(player.transform.position, newPos, Time.time);
		
		// Rotation follows the car only while it is moving and neither touch look nor the joystick
		// is turning the view, so manual turning is not overridden.
		if(smoothRotation && !look.turning && !control.joystickRotation.turning && carMotor.inputMoveDirection.sqrMagnitude >= .1f){
			player.transform.rotation = Quaternion.Slerp(player.transform.rotation, carTransform.rotation, Time.deltaTime * smoothRotationSpeed);
		}
		
		// With wheelRotation 100 and a full forward input of 1, the wheels turn 100 degrees per
		// second about local z; reverse input spins them backwards.
		wheelRotationSpeed = carMotor.inputMoveDirection.z * wheelRotation;
		
		foreach(GameObject wheel in wheels){
			wheel.transform.Rotate(0, 0, wheelRotationSpeed * Time.deltaTime);
		}
	}
	
	private IEnumerator UseCoal(){
		while(true){
			// The first coal burns one full interval after enabling, for example 30 seconds with
			// the default.
			yield return new WaitForSeconds(coalEvery);
			if(coalCount > 0){
				AdjustCoalCount(-1);
			}
		}
	} 
}
