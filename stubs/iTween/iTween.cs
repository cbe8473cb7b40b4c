/*
 * Stand-in for the iTween tweening library: only FadeFrom, which the menu uses for its loading
 * screen. FadeFrom sets the alpha of the target's widgets, renderer materials and GUITextures
 * (its children's too) to the given alpha at once, then, once the target is active and the delay
 * has passed, brings each back to the alpha it had over the given time. The fade is run by an
 * iTween component added to the target, which removes itself when done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    // The alpha the fade starts from, its length and the wait before it, in seconds.
    public float alpha;
    public float time = 1f;
    public float delay;

    // What is faded: how to set each one's alpha, and the alpha it goes back to.
    readonly List<Action<float>> setters = new List<Action<float>>();
    readonly List<float> targets = new List<float>();

    // args: "alpha" (start alpha), "time" (seconds, default 1), "delay" (seconds, default 0).
    public static void FadeFrom(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.alpha = Number(args, "alpha", 0f);
        tween.time = Number(args, "time", 1f);
        tween.delay = Number(args, "delay", 0f);
        tween.Capture();
        tween.Apply(0f);
    }

    static float Number(Hashtable args, string key, float fallback)
    {
        return args != null && args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    void Capture()
    {
        foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
        {
            UIWidget widget = w;
            Add(widget.color.a, a => widget.color = WithAlpha(widget.color, a));
        }
        foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
        {
            Material m = r.material;
            if (m != null && m.HasProperty("_Color"))
                Add(m.color.a, a => m.color = WithAlpha(m.color, a));
        }
        foreach (GUITexture g in GetComponentsInChildren<GUITexture>(true))
        {
            GUITexture texture = g;
            Add(texture.color.a, a => texture.color = WithAlpha(texture.color, a));
        }
    }

    void Add(float current, Action<float> setter)
    {
        targets.Add(current);
        setters.Add(setter);
    }

    static Color WithAlpha(Color c, float a)
    {
        c.a = a;
        return c;
    }

    // Sets every alpha at the given point of the fade (0 the start alpha, 1 the original).
    void Apply(float t)
    {
        for (int i = 0; i < setters.Count; i++)
            setters[i](Mathf.Lerp(alpha, targets[i], t));
    }

    IEnumerator Start()
    {
        if (delay > 0f)
            yield return new WaitForSeconds(delay);
        float elapsed = 0f;
        while (elapsed < time)
        {
            Apply(elapsed / time);
            yield return null;
            elapsed += Time.deltaTime;
        }
        Apply(1f);
        Destroy(this);
    }
}
