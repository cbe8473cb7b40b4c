/*
 * Plays the player's sounds. Awake finds the GameSettings on the object named InventoryScript and
 * starts two loops. One plays a random background clip after a 20-second wait and then at long
 * random gaps. The other stops that source every second while sound or background sound is off.
 * Each frame a camera-effect step callback is installed that plays a random walk clip when
 * grounded. Water, jump and morning handlers play or stop their sources. Entering water puts the
 * torch out and leaving water relights it, both by BroadcastMessage to the torch tool held under
 * torch.
 */
using UnityEngine;
using System.Collections;

public partial class PlayerSoundController : MonoBehaviour
{
	public float audioStepLength = 0.3f;
	public CharacterMotor motor;
	public CameraEffect cameraEffect = null;

	// Walk
	public AudioClip[] walkSounds = null;
	public AudioClip jumpSound = null;
	public AudioSource walkSoundsSource = null;

	// Background music
	public AudioClip[] backgroundSounds = null;
	public GameObject backgroundSoundsSource = null;

	// Morning sounds
	public AudioClip[] morningSounds = null;
	public GameObject morningSoundsSource = null;

	// Water sounds
	public GameObject waterSoundsSource = null;
	public GameObject waterSplashSoundSource = null;
	public GameObject waterBreathSoundSource = null;
	
	// Torch
	public GameObject torch = null;

	private GameSettings settings = null;
	public float backgroundLength = 300.0f;

	void Awake()
	{
		settings = GameObject.Find("InventoryScript").GetComponent<GameSettings>();
		StartCoroutine(BackgroundSounds());
		StartCoroutine(BackgroundSoundsSettingsCheck());
	}

	// Update
	void Update()
	{
		// The delegate is replaced every frame with the same body, and it plays only when the
		// camera effect invokes it.
		cameraEffect.BobStepCallback = delegate()
        {
			if (settings.enableSound && motor.grounded) 
			{
				walkSoundsSource.PlayOneShot(walkSounds[Random.Range(0, walkSounds.Length)]);
			} 
		};
	}

	IEnumerator BackgroundSoundsSettingsCheck()
	{
		while(true)
		{
			if (settings.enableSound == false || settings.enableBackSound == false)
			{
				backgroundSoundsSource.audio.Stop();
			}
			
			// The check runs once a second, so a clip can keep playing for up to a second after
			// sound is switched off.
			yield return new WaitForSeconds(1.0f);
		}
	}
	
	// Background sounds
	IEnumerator BackgroundSounds ()
	{
		while(true)
		{
			yield return new WaitForSeconds(20.0f);
			
			if (settings.enableSound && settings.enableBackSound)
			{
				// The gap after this uses the integer Random.Range, so it is a whole 200 to 399
				// seconds, independent of backgroundLength.
				backgroundSoundsSource.audio.clip = backgroundSounds[Random.Range(0,backgroundSounds.Length)];
				backgroundSoundsSource.audio.Play ();
			}
			
			// Wait the backgroundSound length
			yield return new WaitForSeconds(Random.Range(200, 400));
		}
	}
	
	IEnumerator MorningSoundsStart()
	{
		morningSoundsSource.audio.clip = morningSounds[Random.Range(0,morningSounds.Length)];
		morningSoundsSource.audio.Play();
		
		yield return new WaitForSeconds(5);
	}
	
	void MorningSounds()
	{
		if (settings.enableSound)
		{
			StartCoroutine(MorningSoundsStart());
		}
	}

	// Water enter
	void OnEnterWater()							
	{
		// The splash does not play while the underwater loop is already playing.
		if (settings.enableSound && !waterSoundsSource.audio.isPlaying)
		{
			waterSplashSoundSource.audio.Play();
		}
		
		// extinguish torch
		torch.BroadcastMessage("EndTorch", SendMessageOptions.DontRequireReceiver);
	}
	
	// Water leave
	void OnLeaveWater()
	{
		waterSoundsSource.audio.Stop();
		waterBreathSoundSource.audio.Stop();
		waterSplashSoundSource.audio.Stop();
		
		// Relight torch
		torch.BroadcastMessage("StartTorch", SendMessageOptions.DontRequireReceiver);
	}
	
	// Water surface
	void OnWaterSurface()
	{
		if (settings.enableSound)
		{
			waterBreathSoundSource.audio.Play();
			waterSoundsSource.audio.Stop();
		}
	}
	
	// Water dive
	void OnWaterDive()
	{
		if (settings.enableSound)
		{
			waterSoundsSource.audio.Play();
		}
	}
	
	// Jumped
	void OnJumped()					
	{
		// Plays only when neither the walk source nor the underwater source is playing; the jump
		// clip then replaces the walk source's clip.
		if (settings.enableSound && !walkSoundsSource.audio.isPlaying && !waterSoundsSource.audio.isPlaying)
		{
			// Play jump sound
			walkSoundsSource.audio.clip = jumpSound;
			walkSoundsSource.audio.Play();
		}
	}
}
