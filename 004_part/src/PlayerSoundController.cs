/*
 * Plays random ambient and footstep clips through audio sources on other game objects. Awake
 * starts two endless coroutines: one swaps in a new background clip at a fixed interval, the other
 * plays a random step clip while the character controller is grounded and moving. MorningSounds
 * plays one random morning clip and then waits five seconds.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PlayerSoundController : MonoBehaviour
{
	public Transform player;
	public AudioClip[] walkSounds;
	public GameObject walkSoundsSource;
	/// <summary>
	/// Seconds between step clips; the next movement check only happens after this wait.
	/// </summary>
	public float audioStepLength = 0.3f;
	public AudioClip[] backgroundSounds;
	public GameObject backgroundSoundsSource;
	public float backgrounSoundLength = 1.0f;
	public AudioClip[] morningSounds;
	public GameObject morningSoundsSource;
	
	public virtual void Awake ()
	{
		StartCoroutine(BackgroundSounds());
		StartCoroutine(PlayStepSounds());
		return;
	}
	
	public virtual IEnumerator PlayStepSounds ()
	{
		// Fetched once, so the coroutine relies on a CharacterController being on this same
		// object.
		CharacterController controller = (CharacterController)this.GetComponent(typeof(CharacterController));
		while (true) {
			// Speeds at or below 0.3 units per second count as standing still; yielding null then
			// re-checks on the next frame.
			if (controller.isGrounded && controller.velocity.magnitude > 0.3f) {
				// The integer overload of Random.Range excludes its upper bound, so every clip
				// index from 0 to Length-1 can be picked.
				walkSoundsSource.audio.clip = walkSounds[UnityEngine.Random.Range(0, walkSounds.Length)];
				walkSoundsSource.audio.Play();
				yield return new WaitForSeconds(audioStepLength);
			}
			else {
				yield return null;
			}
		}
	}
	
	public virtual IEnumerator BackgroundSounds ()
	{
		while (true) {
			backgroundSoundsSource.audio.clip = backgroundSounds[UnityEngine.Random.Range(0, backgroundSounds.Length)];
			backgroundSoundsSource.audio.Play();
			// The next clip starts after this fixed interval whether or not the previous one has
			// finished.
			yield return new WaitForSeconds(backgrounSoundLength);
		}
	}
	
	public virtual IEnumerator MorningSounds ()
	{
		morningSoundsSource.audio.clip = morningSounds[UnityEngine.Random.Range(0, morningSounds.Length)];
		morningSoundsSource.audio.Play();
		yield return new WaitForSeconds(5);
	}
	
	public virtual void Main ()
	{
	}
	
}
