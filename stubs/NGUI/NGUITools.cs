/*
 * Stand-in for NGUI's NGUITools helpers that the game calls: AddChild, PlaySound, EncodeColor and
 * RandomRange. Sounds play as one-shots on an AudioSource of a "NGUI Sound" object that is made
 * when first needed (the engine stand-in has no listener component to put it on); the last clip
 * played and the number of sounds are kept in lastSound and soundCount.
 */
using UnityEngine;

public static class NGUITools
{
    public static AudioClip lastSound;
    public static int soundCount;

    static AudioSource mSource;

    // A new empty object under the parent, at its origin, in its layer.
    public static GameObject AddChild(GameObject parent)
    {
        var go = new GameObject();
        Attach(go, parent);
        return go;
    }

    // A copy of the prefab under the parent, at its origin with scale one, in its layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = (GameObject)Object.Instantiate(prefab);
        Attach(go, parent);
        return go;
    }

    static void Attach(GameObject go, GameObject parent)
    {
        if (parent == null)
            return;
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    public static AudioSource PlaySound(AudioClip clip)
    {
        return PlaySound(clip, 1f);
    }

    public static AudioSource PlaySound(AudioClip clip, float volume)
    {
        if (clip == null || AudioListener.volume <= 0.01f)
            return null;
        if (mSource == null)
            mSource = new GameObject("NGUI Sound").AddComponent<AudioSource>();
        mSource.PlayOneShot(clip, volume);
        lastSound = clip;
        soundCount++;
        return mSource;
    }

    // "RRGGBB" in upper-case hex, as NGUI's colour markup takes it.
    public static string EncodeColor(Color c)
    {
        Color32 c32 = c;
        return c32.r.ToString("X2") + c32.g.ToString("X2") + c32.b.ToString("X2");
    }

    // A whole number from min to max, both included.
    public static int RandomRange(int min, int max)
    {
        if (min >= max)
            return min;
        return Random.Range(min, max + 1);
    }
}
