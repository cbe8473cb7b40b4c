/*
 * Acts as a simple button on a GUITexture: it sends the named message to a recipient.
 */
using UnityEngine;

public class GUITextureButton : MonoBehaviour {
	
	public GameObject recipient;
	public string message;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// This is checked every frame, so the message repeats on each frame the left button is
		// held over the texture, not once per click.
		if (Input.GetMouseButton(0) && guiTexture.HitTest(Input.mousePosition)) {
			recipient.SendMessage( message );
		}
	}
	
	
}
