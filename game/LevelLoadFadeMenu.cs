/*
 * Fades the screen to a solid texture, runs an action (by default loading a level), then fades
 * back and cleans up. Each static entry point builds a temporary Fade object with a full-screen
 * GUITexture and starts DoFade on it. That coroutine survives the level load, raises alpha, calls
 * the action, lowers alpha and destroys itself.
 */
using System;
using UnityEngine;
using System.Collections;

public class LevelLoadFadeMenu : MonoBehaviour
{

    public static void FadeAndLoadLevel(string level, Texture2D fadeTexture, float fadeLength)
    {
        if (fadeTexture == null)
        {
            // A missing texture falls back to a plain white fade.
            FadeAndLoadLevel(level, Color.white, fadeLength);
            return;
        }

        GameObject root = new GameObject("Fade");
        root.layer = 24;
        LevelLoadFadeMenu effect = root.AddComponent<LevelLoadFadeMenu>();
        root.AddComponent<GUITexture>();
        root.transform.position = new Vector3(0.5f, 0.5f, 1000.0f);
        root.guiTexture.texture = fadeTexture;

        effect.StartCoroutine(effect.DoFade(() => Application.LoadLevel(level), fadeLength, false));
    }

    public static void FadeAndLoadLevel(string level, Color color, float fadeLength)
    {
        FadeAndLoadLevel(() => Application.LoadLevel(level), color, fadeLength);
    }

    public static void FadeAndLoadLevel(Action function, Color color, float fadeLength)
    {
        // A 1x1 texture of the colour is stretched over the screen. It is kept alive across the
        // load and destroyed by DoFade afterwards, while a caller-supplied texture is left alone.
        Texture2D fadeTexture = new Texture2D(1, 1);
        fadeTexture.SetPixel(0, 0, color);
        fadeTexture.Apply();


        GameObject root = new GameObject("Fade");
        root.layer = 24;
        LevelLoadFadeMenu effect = root.AddComponent<LevelLoadFadeMenu>();
        root.AddComponent<GUITexture>();
        root.transform.position = new Vector3(0.5f, 0.5f, 1000.0f);
        root.guiTexture.texture = fadeTexture;
        DontDestroyOnLoad(fadeTexture);
        effect.StartCoroutine(effect.DoFade(function, fadeLength, true));
    }

    IEnumerator DoFade(Action action, float fadeLength, bool destroyTexture)
    {
        DontDestroyOnLoad(gameObject);

        //start fully transparent
        Color col = guiTexture.color;
        col.a = 0;
        guiTexture.color = col;

        // fade in the texture
        float time = 0;
        while (time < fadeLength)
        {
            time += Time.deltaTime;
            // InverseLerp maps elapsed time to alpha: with fadeLength 2 and time 0.5, alpha is
            // 0.25. A zero fadeLength skips the loop entirely.
            col.a = Mathf.InverseLerp(0, fadeLength, time);
            guiTexture.color = col;
            yield return 0;
        }

        // assert
        col.a = 1;
        guiTexture.color = col;

        // One more frame lets the fully opaque screen be drawn before the action runs.
        yield return 0;

        // call the provided function
        action();

        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        // fade back
        time = 0;
        while (time < fadeLength)
        {
            time += Time.deltaTime;
            // Swapping the bounds makes alpha fall: with fadeLength 2 and time 0.5, alpha is 0.75.
            col.a = Mathf.InverseLerp(fadeLength, 0, time);
            guiTexture.color = col;
            yield return 0;
        }

        // assert
        col.a = 0;
        guiTexture.color = col;

        yield return 0;

        Destroy(gameObject);

        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        if (destroyTexture)
        {
            Destroy(guiTexture.texture);
        }
    }

}
