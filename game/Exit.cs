/*
 * On start, waits splashTime seconds, then fades to black over two seconds and quits the
 * application from the fade's callback.
 */
using UnityEngine;
using System.Collections;

public class Exit : MonoBehaviour {
	public float splashTime = 1f;
	
	
	void Start () {
		StartCoroutine(ExitGame());
	}

	public IEnumerator ExitGame()
	{
		// WaitForSeconds counts scaled time, so a time scale of zero holds the exit.
		yield return new WaitForSeconds(splashTime);
		LevelLoadFadeMenu.FadeAndLoadLevel(()=>{ 
			Application.Quit();
		}, Color.black, 2f);
    }
	
	void Update(){
		if (Input.GetKey(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Escape)){
			return;
		}
	}
}
