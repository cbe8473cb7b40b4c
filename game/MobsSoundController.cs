/*
 * Plays a random creature clip on this object's AudioSource in an endless loop while sound is
 * enabled. The first clip comes five seconds after Start; later waits add a random
 * soundsLengthFrom to soundsLengthTo seconds to each five-second wait.
 */
using UnityEngine;
using System.Collections;

public class MobsSoundController : MonoBehaviour
{
	public AudioClip[] sounds = null;
	public float soundsLengthFrom = 20.0f;
	public float soundsLengthTo = 50.0f;

	private GameSettings settings = null;

	void Start()
	{
		settings = GameObject.FindWithTag("Settings").GetComponent<GameSettings>();
		StartCoroutine(Play());
	}
	
	IEnumerator Play()
	{
		while(true)
		{
			yield return new WaitForSeconds(5);
			if (settings.enableSound)
			{
				audio.clip = sounds[Random.Range(0,sounds.Length)];
				audio.Play();
			}
			yield return new WaitForSeconds(Random.Range(soundsLengthFrom, soundsLengthTo));
		}
	}
}
