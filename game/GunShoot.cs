/*
 * Fires the gun and shows its effects. Fire checks a cooldown, applies recoil to the Gun component
 * and plays the shot at a random pitch. It then spawns ProjectileCount projectiles at the camera,
 * ejects a shell now or after a delay, and triggers the muzzle flash. Awake finds the CameraEffect
 * under the same root and parents a muzzle flash instance to its transform. RefreshSettings
 * applies the flash's position, scale and fade speed and caches its vp_MuzzleFlash component,
 * which Fire needs before it can flash. Load replaces the public fields from a preset and then
 * calls RefreshSettings again.
 */
using UnityEngine;

[RequireComponent(typeof(Gun))]
[RequireComponent(typeof(AudioSource))]
public class GunShoot : MonoBehaviour
{
	private Gun m_Weapon = null;
	private CameraEffect m_Camera = null;
	/// <summary>
	/// Time.time before which Fire returns without shooting. Fire and PreventFiring both set it.
	/// </summary>
	private float m_NextAllowedFireTime = 0.0f;
	private GameObject m_MuzzleFlash = null;
	private vp_MuzzleFlash m_MuzzleFlashComponent = null;
	private GameSettings settings = null;

	// Different Effects
	public GameObject ProjectilePrefab = null;
	public float ProjectileSpread = 0.0f;
	public float ProjectileScale = 1.0f;
	/// <summary>
	/// Fire adds this to Time.time on each shot, so it is the minimum gap in seconds between shots:
	/// 0.3 allows about three shots a second.
	/// </summary>
	public float ProjectileFiringRate = 0.3f;	// firing rate per-second
	public int ProjectileCount = 1;
	public Vector3 MotionPositionRecoil = new Vector3(0.0f, 0.0f, -0.035f);
	public Vector3 MotionRotationRecoil = new Vector3(-10.0f, 0.0f, 0.0f);
	public float MotionPositionReset = 0.5f;
	public float MotionRotationReset = 0.5f;
	public float MotionPositionPause = 1.0f;
	public float MotionRotationPause = 1.0f;
	public GameObject MuzzleFlashPrefab = null;
	public Vector3 MuzzleFlashPosition = Vector3.zero;
	public Vector3 MuzzleFlashScale = Vector3.one;
	public float MuzzleFlashFadeSpeed = 0.075f;
	public GameObject ShellPrefab;
	public float ShellScale = 1.0f;
	/// <summary>
	/// This object's transform turns it into world space, and ShellEjectVelocity scales it into an
	/// impulse.
	/// </summary>
	public Vector3 ShellEjectDirection = new Vector3(1.0f, 1.0f, 1.0f);
	/// <summary>
	/// Offset in camera space from the camera position, where the shell is spawned.
	/// </summary>
	public Vector3 ShellEjectPosition = new Vector3(1.0f, 0.0f, 1.0f);
	public float ShellEjectVelocity = 0.2f;
	public float ShellEjectDelay = 0.0f;
	public float ShellEjectSpin = 0.0f;
	/// <summary>
	/// Bounds for Random.Range on each shot; equal x and y give a fixed pitch.
	/// </summary>
	public Vector2 SoundFirePitch = new Vector2(1.0f, 1.0f);
	public AudioClip SoundFire;

	// IO
	public bool Persist;
	
	
	//-------------------------------------
	public GameObject MuzzleFlash
	{
		get { return m_MuzzleFlash; }
	}

	//-------------------------------------
	private void Start()
	{
		m_Weapon = transform.GetComponent<Gun>();
		// With Doppler off, the shot's pitch does not shift when the player moves.
		audio.dopplerLevel =0.0f;
		
		// Fire plays its sound only when an object named InventoryScript holds a GameSettings
		// component with enableSound on.
		if (GameObject.Find("InventoryScript") != null)
		{
			settings = GameObject.Find("InventoryScript").GetComponent<GameSettings>();
		}
	}

	//----------------
	private void Awake()
	{
		// Reference to the Camera effect is required to convert point to ray for the muzzle flash
		m_Camera = transform.root.GetComponentInChildren<CameraEffect>();
		// Without a camera, Awake stops before creating the flash, and RefreshSettings never runs
		// from here. Fire and EjectShell also spawn from m_Camera.
		if (m_Camera == null)
		{
			Debug.LogError("Camera is null.");
			return;
		}

		// Create the muzzle flash object
		if (MuzzleFlashPrefab != null)
		{
			m_MuzzleFlash = (GameObject)Instantiate
			(
				MuzzleFlashPrefab,
				m_Camera.transform.position,
				m_Camera.transform.rotation
			);
			m_MuzzleFlash.name = transform.name + "MuzzleFlash";

			// Move the muzzleflash into the camera
			m_MuzzleFlash.transform.parent = m_Camera.transform;
		}
		
		// When restarting the game, we need to load the values again because of the parent change above
		RefreshSettings();
	}

	//----------------
	public void Fire()
	{
		// Start is the only place that sets m_Weapon, so calls made before Start return here.
		if (m_Weapon == null)
        {
			return;
        }

		// Amount of time since the last firing, so the weapon didn't shoot to fast
		if (Time.time < m_NextAllowedFireTime)
			return;
		// Example: a shot at Time.time 10.0 with rate 0.3 blocks further shots until 10.3.
		m_NextAllowedFireTime = Time.time + ProjectileFiringRate;

		// Rebound
		m_Weapon.ResetState(MotionPositionReset, MotionRotationReset, MotionPositionPause, MotionRotationPause);
		m_Weapon.AddForce2(MotionPositionRecoil, MotionRotationRecoil);

		// Randomize Firing Pitch
		audio.pitch = Random.Range(SoundFirePitch.x, SoundFirePitch.y);


		if (audio != null && settings != null && settings.enableSound)
		{
			audio.PlayOneShot(SoundFire);
		}

		// PROJECTILE
		int i=0;
		// Each projectile starts at the camera's position and rotation. It then gets a roll from
		// the integer Random.Range (a whole 0 to 359 degrees) and a yaw within plus or minus
		// ProjectileSpread about its rolled Y axis, so shots scatter in a cone.
		while ( i < ProjectileCount)
       	{
			// Create projectiles - except if prefab for this is null
			if (ProjectilePrefab != null)
			{
				GameObject go = null;

				{
					go = (GameObject) Instantiate
					(
						ProjectilePrefab,
						m_Camera.transform.position,
						m_Camera.transform.rotation
					);

					go.transform.localScale = new Vector3(ProjectileScale, ProjectileScale, ProjectileScale);
					go.transform.Rotate(0, 0, Random.Range(0, 360));
					go.transform.Rotate(0, Random.Range(-ProjectileSpread, ProjectileSpread), 0);
				}
        	}
        
			i++;
		}
		
		// SHELL
		if (ShellPrefab != null)
		{
			// Eject if we do not need to delay
			if (ShellEjectDelay > 0.0f)
			{
				vp_Timer.At (ShellEjectDelay, EjectShell);
			}
			else
			{
				EjectShell();
			}
		}

		// MUZZLE FLASH
		if (m_MuzzleFlashComponent != null)
        {
			// Only RefreshSettings sets this component, and only when a flash was created, so
			// without MuzzleFlashPrefab no flash is shown.
			m_MuzzleFlashComponent.Shoot();
        }
		
		Debug.Log("You shooted succesfull");
	}

	//-----------------------------
	private void EjectShell()
	{
		GameObject shell = null;
		shell = (GameObject)Instantiate(
			   ShellPrefab,
			   m_Camera.transform.position + m_Camera.transform.TransformDirection(ShellEjectPosition),
			   m_Camera.transform.rotation
		   );
		shell.transform.localScale = new Vector3(ShellScale, ShellScale, ShellScale);
		vp_Layer.Set(shell.gameObject, 29, false);

		if (shell.rigidbody)
		{

			// The direction comes from the gun's transform, while the spawn point comes from the
			// camera. The default (1,1,1) has length about 1.73, so an impulse of about 0.35 at
			// velocity 0.2.
			shell.rigidbody.AddForce(transform.TransformDirection(ShellEjectDirection) * ShellEjectVelocity, ForceMode.Impulse);

		}

		if (ShellEjectSpin > 0.0f && shell.rigidbody)
		{

			// A coin flip picks the sign. Euler components of Random.rotation lie from 0 to 360,
			// so the torque on each axis is up to 360 times ShellEjectSpin.
			if (Random.value > 0.5f)
			{
				shell.rigidbody.AddRelativeTorque(-Random.rotation.eulerAngles * ShellEjectSpin);
			}
        
			else
            {
				shell.rigidbody.AddRelativeTorque(Random.rotation.eulerAngles * ShellEjectSpin);
			}
		}
	}

	//-------------------------------------
	public void PreventFiring(float seconds)
	{
		// Overwrites any pending cooldown, even a longer one: seconds 2 at Time.time 5 blocks
		// shots until 7.
		m_NextAllowedFireTime = Time.time + seconds;
	}


	//-------------------------------------
	// Loading
	public void Load(string path)
    {
		// The preset only changes fields, so RefreshSettings must follow to push the flash values
		// onto the existing instance.
		vp_ComponentPreset.LoadFromResources(this, path);
		RefreshSettings();
    }

	//-------------------------------------
	// Refresh Settings
	public void RefreshSettings()
	{
		// Does nothing until Awake has created the flash.
		if (m_MuzzleFlash != null)
		{
			// Set actual values
			m_MuzzleFlash.transform.localPosition = MuzzleFlashPosition;
			m_MuzzleFlash.transform.localScale = MuzzleFlashScale;

			m_MuzzleFlashComponent = (vp_MuzzleFlash)m_MuzzleFlash.GetComponent("vp_MuzzleFlash");
			if (m_MuzzleFlashComponent != null)
			{
				m_MuzzleFlashComponent.FadeSpeed = MuzzleFlashFadeSpeed;
			}
		}
	}

}
