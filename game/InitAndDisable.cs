/*
 * Waits until the end of the first frame, then deactivates its own GameObject and moves
 * inventoryObj to startPosition in local space.
 */
using UnityEngine;
using System.Collections;

public class InitAndDisable :  MonoBehaviour {

    public GameObject inventoryObj;
    public Vector3 startPosition;

    // Use this for initialization
	IEnumerator Start () {
        yield return new WaitForEndOfFrame();
        gameObject.SetActiveRecursively(false);
        inventoryObj.transform.localPosition = startPosition;
	}
}
