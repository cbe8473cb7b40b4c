/*
 * Fades the screen to a solid color and can fade it back. DoFade creates a one-pixel texture of
 * that color, puts it on a new full-screen GUITexture object with a FadeDie component, and runs
 * the fade-in coroutine on that object. FadeBack, called on that instance, reverses the fade and
 * then destroys the object and its texture.
 */
using UnityEngine;
using System.Collections;

public class FadeDie : MonoBehaviour {
    private static GameObject fade;

    public static void DoFade(Color color, float fadeLength) {
        // Create texture
        var texture = new Texture2D(1,1);
        texture.SetPixel(0, 0, color);
        texture.Apply();

        // Create GameObject
        fade = new GameObject("Fade");
        fade.tag = "Fade";
        // The object gets its own tag and layer, and it is placed at 0.5, 0.5 in screen-space
        // coordinates so it sits at the center of the screen.
        fade.layer = 24;
        fade.AddComponent<FadeDie>();
        fade.AddComponent<GUITexture>();
        fade.transform.position = new Vector3(0.5f, 0.5f, 1000);
        // A GUITexture scales its texture to its size, so the single pixel fills the area with the
        // chosen color.
        fade.guiTexture.texture = texture;

        var f = fade.GetComponent<FadeDie>();
        f.StartCoroutine(f.DoFade(fadeLength));
    }

    public void FadeBack(float fadeLength) {
        StartCoroutine(DoFadeBack(fadeLength, true));
    }

    IEnumerator DoFade(float fadeLength) {
        // Set alpha to 0
        var col = guiTexture.color;
        col.a = 0;
        guiTexture.color = col;

        // Loop and increase alpha (yielding every frame)
        var time = 0f;
        while (time < fadeLength) {
            time += Time.deltaTime;
            // InverseLerp clamps to the 0–1 range. For example, with a fadeLength of 2, a time of
            // 0.5 gives an alpha of 0.25. With a fadeLength of 0, the loop is skipped and the
            // alpha jumps straight to 1.
            col.a = Mathf.InverseLerp(0, fadeLength, time);
            guiTexture.color = col;
            yield return 0;
        }

        // Set to full alpha
        col.a = 1;
        guiTexture.color = col;
        yield return 0;
    }

    IEnumerator DoFadeBack(float fadeLength, bool destroyTexture) {
        // Grab current color
        var col = guiTexture.color;

        // Loop and decrease alpha (yielding every frame)
        var time = 0f;
        while (time < fadeLength) {
            time += Time.deltaTime;
            // The range is reversed here, so with a fadeLength of 2, a time of 0.5 gives an alpha
            // of 0.75.
            col.a = Mathf.InverseLerp(fadeLength, 0, time);
            guiTexture.color = col;
            yield return 0;
        }

        // Set to 0 alpha and then destroy self
        col.a = 0;
        guiTexture.color = col;
        yield return 0;

        // Destroy takes effect at the end of the frame, so the texture can still be read on the
        // next line.
        Destroy(gameObject);
        if (destroyTexture) {
            Destroy(guiTexture.texture);
        }
    }
}
