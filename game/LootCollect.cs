/*
 * Turns the collider on at Start, or after delayTime seconds when delay is set. From then on it
 * sends GetCollected up the hierarchy each time the player's object enters the trigger.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// this component is used for loot when it is 
/// needed that some time has to pass before when the loot 
/// should be collected
/// 
/// there is a delay of 2 seconds but can be changed via inspector
/// </summary>
public class LootCollect : MonoBehaviour
{
    public bool delay;
    public float delayTime = 2f;

    void Start()
    {
        StartCoroutine(StartCollider());
    }

    private IEnumerator StartCollider()
    {
        if (delay)
        {
            yield return new WaitForSeconds(delayTime);
        }
        gameObject.collider.enabled = true;
    }

    void OnTriggerEnter(Collider collision)
    {
        if (collision.transform.tag == "Player")
        {
            // Each entry sends the message again. Loot's flyToPlayer check makes the repeats
            // harmless.
            gameObject.SendMessageUpwards("GetCollected");
        }
    }
}
