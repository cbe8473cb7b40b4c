/*
 * Fades the screen to an opaque overlay and then quits the application. Each static overload
 * builds a "Fade" object on layer 24 with a new LevelLoadFadeQuit and a GUITexture, then starts
 * DoFade on that new component so the coroutine lives with the overlay, not the caller. DoFade
 * raises alpha from 0 to 1 over fadeLength and calls Application.Quit. If the process is still
 * running, it fades back out and destroys the overlay.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LevelLoadFadeQuit : MonoBehaviour
{
	
	public static void FadeAndLoadLevel (object level, Texture2D fadeTexture, float fadeLength)
	{
		// A null texture falls back to the colour overload with plain white, which creates its own
		// texture and later destroys it.
		if (fadeTexture == null) {
			FadeAndLoadLevel(level, Color.white, fadeLength);
			return;
		}
		GameObject newFadeObject = new GameObject("Fade");
		newFadeObject.layer = 24;
		newFadeObject.AddComponent(typeof(LevelLoadFadeQuit));
		newFadeObject.AddComponent(typeof(GUITexture));
		// A GUITexture is placed in viewport coordinates, so 0.5, 0.5 centres it; with the default
		// unit scale it covers the screen, and the large z draws it above other GUI elements.
		newFadeObject.transform.position = new Vector3(0.5f, 0.5f, 1000);
		newFadeObject.guiTexture.texture = fadeTexture;
		((LevelLoadFadeQuit)newFadeObject.GetComponent(typeof(LevelLoadFadeQuit))).StartCoroutine(((LevelLoadFadeQuit)newFadeObject.GetComponent(typeof(LevelLoadFadeQuit))).DoFade(level, fadeLength, false));
	}
	
	public static void FadeAndLoadLevel (object level, Color color, float fadeLength)
	{
		// A one-pixel texture in the requested colour stretches to fill the overlay; passing true
		// to DoFade frees it after the fade, since this method created it.
		Texture2D fadeTexture = new Texture2D(1, 1);
		fadeTexture.SetPixel(0, 0, color);
		fadeTexture.Apply();
		GameObject newFadeObject = new GameObject("Fade");
		newFadeObject.layer = 24;
		newFadeObject.AddComponent(typeof(LevelLoadFadeQuit));
		newFadeObject.AddComponent(typeof(GUITexture));
		newFadeObject.transform.position = new Vector3(0.5f, 0.5f, 1000);
		newFadeObject.guiTexture.texture = fadeTexture;
		// Keeps the generated texture alive across scene loads together with the overlay object.
		DontDestroyOnLoad(fadeTexture);
		((LevelLoadFadeQuit)newFadeObject.GetComponent(typeof(LevelLoadFadeQuit))).StartCoroutine(((LevelLoadFadeQuit)newFadeObject.GetComponent(typeof(LevelLoadFadeQuit))).DoFade(level, fadeLength, true));
	}
	
	public virtual IEnumerator DoFade (object level, float fadeLength, bool destroyTexture)
	{
		// The overlay survives a scene change, so the fade can finish.
		DontDestroyOnLoad(this.gameObject);
		Color color = this.guiTexture.color;
		color.a = 0;
		this.guiTexture.color = color;
		float time = 0;
		while (time < fadeLength) {
			time += Time.deltaTime;
			// InverseLerp turns elapsed time into a clamped 0-1 alpha, e.g. 0.25 s into a 1 s fade
			// gives 0.25; a zero fadeLength skips the loop entirely.
			Color fadeInColor = this.guiTexture.color;
			fadeInColor.a = Mathf.InverseLerp(0, fadeLength, time);
			this.guiTexture.color = fadeInColor;
			yield return null;
		}
		// Forces full opacity even when the loop never ran.
		Color fullColor = this.guiTexture.color;
		fullColor.a = 1;
		this.guiTexture.color = fullColor;
		// Waits one frame so the opaque overlay is drawn before quitting.
		yield return null;
		// Application.Quit is ignored in the editor, so there the coroutine goes on into the
		// fade-out below.
		Application.Quit();
		time = 0;
		while (time < fadeLength) {
			time += Time.deltaTime;
			// The swapped bounds make alpha fall from 1 to 0 as time grows.
			Color fadeOutColor = this.guiTexture.color;
			fadeOutColor.a = Mathf.InverseLerp(fadeLength, 0, time);
			this.guiTexture.color = fadeOutColor;
			yield return null;
		}
		Color clearColor = this.guiTexture.color;
		clearColor.a = 0;
		this.guiTexture.color = clearColor;
		yield return null;
		// Destroy takes effect at the end of the frame, so the texture can still be read and freed
		// just below.
		UnityEngine.Object.Destroy(this.gameObject);
		if (destroyTexture) {
			Object.Destroy(this.guiTexture.texture);
		}
	}
	
	public virtual void Main ()
	{
	}
	
}
