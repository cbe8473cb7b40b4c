/*
 * Caches the UILabel on this object in Start and switches its colour to angryNameColor when
 * ChangeNameColor runs.
 */
using UnityEngine;

public class NameColor : MonoBehaviour {

    UILabel nameLabel;
    public Color angryNameColor;

	// Use this for initialization
	void Start () {
        nameLabel = GetComponent<UILabel>();
	}

    void ChangeNameColor() {
      nameLabel.color = angryNameColor;
    }

  
}
