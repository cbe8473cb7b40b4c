/*
 * Stand-in for the UFPS muzzle flash on a flash object under the camera: Shoot shows the flash
 * at full alpha, turned to a random roll, and each frame after that its alpha drops by FadeSpeed
 * until it is gone and its renderer is switched off.
 */
using UnityEngine;

public class vp_MuzzleFlash : MonoBehaviour
{
    // Alpha lost per frame.
    public float FadeSpeed = 0.075f;
    float alpha;

    void Awake()
    {
        SetAlpha(0f);
    }

    public void Shoot()
    {
        transform.Rotate(0f, 0f, Random.Range(0f, 360f));
        SetAlpha(1f);
    }

    void Update()
    {
        if (alpha > 0f)
            SetAlpha(Mathf.Max(0f, alpha - FadeSpeed));
    }

    void SetAlpha(float a)
    {
        alpha = a;
        Renderer r = renderer;
        if (r == null)
            return;
        r.enabled = a > 0f;
        Material m = r.material;
        if (m != null)
        {
            Color c = m.color;
            c.a = a;
            m.color = c;
        }
    }
}
