/*
 * Shows one world in the list. ShowWorld stores the description and sets the label text and
 * colour: white if provisioned, red if not. It also removes the padlock for provisioned worlds. A
 * click asks menuManager either to load a provisioned world by name or to unlock another world,
 * passing its whole description.
 */
using UnityEngine;

public class WorldDisplay : MonoBehaviour {

	public GameObject menuManager;
	public UILabel label;
    public GameObject padlock;
    WorldManager.WorldDescription desc;

    // Use this for initialization
	void Start () 
    {
        if (desc != null)
        {
            padlock.SetActiveRecursively(!desc.provisioned);
        }
        else
        {
            padlock.SetActiveRecursively(false);
        }
	}

	void ShowWorld (WorldManager.WorldDescription desc)
	{
		this.desc = desc;
        if (desc.provisioned)
        {
            Destroy(padlock);
        }
		label.text = desc.name;
        label.color = desc.provisioned ? Color.white : Color.red;
        Debug.Log("world is provisioned " + desc.provisioned);
	}

	public void OnWorldClick()
	{
        if (desc.provisioned)
        {
            menuManager.SendMessage("LoadWorld", desc.name);
        }
        else
        {
            menuManager.SendMessage("UnlockWorld", desc);
        }
	}
}
