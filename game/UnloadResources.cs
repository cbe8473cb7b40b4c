/*
 * Every unloadEvery seconds, starting after the first wait, calls Resources.UnloadUnusedAssets
 * when settings allow it, for the whole life of the object.
 */
using UnityEngine;
using System.Collections;

public class UnloadResources : MonoBehaviour
{
    public float unloadEvery;
    public GameSettings settings;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(Unload());
    }

    IEnumerator Unload()
    {
        while (true)
        {
            yield return new WaitForSeconds(unloadEvery);
            if (settings.allowUnload)
            {
                Debug.Log("Unload Unused Assets");
                Resources.UnloadUnusedAssets();
            }
        }
    }
}
