using UnityEngine;

public class NameColor : MonoBehaviour {

    UILabel name;
    public Color angryNameColor;

	// Use this for initialization
	void Start () {
        name = GetComponent<UILabel>();
	}

    void ChangeNameColor() {
      name.color = angryNameColor;
    }

  
}
