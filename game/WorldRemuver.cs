/*
 * Deletes the world whose name arrived through WorldName, then rebuilds the world list. If the
 * delete fails, it hides the question, shows the exception panel with the full exception text, and
 * leaves the list alone.
 */
using System;
using UnityEngine;
using System.Collections;

public class WorldRemuver : MonoBehaviour 
{
    public GameObject lableObj;
    public WorldManager worldManager;
	public GameObject exeption;
	public UILabel exeptionMessage;
	String worldName;
	public GameObject menuAction;
    public UIWorldStorage worldList;

   void DeleteWorld()
	{
        try
        {
            worldManager.Delete(worldName);
        }
        catch (Exception e)
        {
            menuAction.SendMessage("HideQuestionEx");
            exeption.SetActiveRecursively(true);
            exeptionMessage.text = "" + e;
            return;
        }
        StartCoroutine(UpdateList());
	}
 
 	void WorldName(String name){
 		worldName = name;
	}

    IEnumerator UpdateList()
    {
        worldList.ClearList();
        // ClearList's Destroy calls take effect later. The wait lets them finish before the
        // question is hidden and Start refills the list, once the list is active again so that
        // its new slots receive ShowWorld.
        yield return new WaitForSeconds(0.3f);

        menuAction.SendMessage("HideQuestion");
        worldList.Start();
    }
}
