/*
 * Holds a screenshot folder path and looks up the game settings at start; its MakeScreenshot does
 * nothing.
 */
using UnityEngine;

public class Screenshot : MonoBehaviour
{
    int count;

    public GameObject takePictureSoundSourse;
    GameSettings settings;

    public string filePath = "/sdcard/BlockStory";

    void Start()
    {
        settings = GameObject.Find("InventoryScript").GetComponent<GameSettings>();
    }
    void MakeScreenshot()
    {
    }

    string getScreenshotDir()
    {
        return filePath;
    }
}
