/*
 * A shield that, while enabled, receives the hits PlayerHealth.Attacked forwards. Protect rolls a
 * number and either blocks the hit or passes the damage to GetAttacked. OnEnable and OnDisable
 * show and hide the shieldTool model with the component.
 */
using UnityEngine;

public class Shield : MonoBehaviour
{

    public InventoryCollector inventoryCollector;
    public float random;

    public GameObject shieldTool;

    public PlayerHealth health;
    float percent;

    public GameObject animationObj;
    public string[] attackedAnimationName;

    public GameSettings settings;
    public AudioClip[] protectSounds;
    public GameObject soundSource;

    void Protect(float adj)
    {
        // Float roll in [0, random]; it blocks at 2 or below, about 20 percent when random is 10,
        // and every time if random is 2 or less.
        percent = UnityEngine.Random.Range(0, random);
        if (percent <= 2) {
            UseShield();
        } else {
            // Goes straight to GetAttacked, since Attacked has already applied armor.
            health.GetAttacked(adj);
        }
    }

    void UseShield()
    {
        if (animationObj != null) {
            // attackedAnimationName must not be empty when animationObj is set.
            animationObj.animation.CrossFade(attackedAnimationName[UnityEngine.Random.Range(0, attackedAnimationName.Length)], 0.1f);
        }

        if (settings.enableSound && soundSource != null) {
            soundSource.audio.clip = protectSounds[UnityEngine.Random.Range(0, protectSounds.Length)];
            soundSource.audio.Play();
        }

        // Each block uses up the left-hand item.
        inventoryCollector.ConsumeLeftHand();
    }

    void OnEnable()
    {
        if (shieldTool != null)
            shieldTool.SetActiveRecursively(true);
    }

    void OnDisable()
    {
        if (shieldTool != null)
            shieldTool.SetActiveRecursively(false);
    }
}
