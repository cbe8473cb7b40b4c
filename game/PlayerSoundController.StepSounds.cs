/*
 * PlayerSoundController's step sounds: a loop that plays a random step clip while the character
 * controller is grounded and moving.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public partial class PlayerSoundController : MonoBehaviour
{
	public Transform player;
	public float backgrounSoundLength = 1.0f;
	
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
	
	public virtual void Main ()
	{
	}
	
}
