/*
 * Turns this object every frame so its forward axis points at the main camera, which was cached in
 * Start and must exist then.
 */
using UnityEngine;

public class FacePlayer : MonoBehaviour {

    private Transform camera;
    private Transform tr;

	// Use this for initialization
	void Start () {
        camera = Camera.main.transform;
        tr = transform;
	}

    // Update is called once per frame
    void Update()
    {
            tr.LookAt(camera);
    }
}
