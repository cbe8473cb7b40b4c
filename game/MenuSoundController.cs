/*
 * Keeps the menu background audio in line with the sound setting every frame, starting it when
 * sound is on and stopping it when sound is off.
 */
using UnityEngine;

public class MenuSoundController : MonoBehaviour {
	public GameObject backgroundSoundsSource;
	public GameSettings settings;
	
	/// <summary>
	/// When nothing is assigned, it falls back to the GameSettings on the object named
	/// InventoryScript.
	/// </summary>
	void Awake(){
		if(settings == null){
			settings = GameObject.Find("InventoryScript").GetComponent<GameSettings>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(settings.enableSound){
			// Checking isPlaying first stops Play from restarting the clip every frame.
			if(!backgroundSoundsSource.audio.isPlaying){
				backgroundSoundsSource.audio.Play();
			}
		}else{		 
			backgroundSoundsSource.audio.Stop();
		}
				
	}
}
