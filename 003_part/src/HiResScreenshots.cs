using System;
using UnityEngine;

public class HiResScreenShots : MonoBehaviour
{
    public GameObject mainCamera;
    public int resWidth = 1024;
    public int resHeight = 1200;
    public string filePath;
    public GameObject takePictureSoundSourse;
    public GameSettings settings;
    Camera photoCamera;
    GameObject photoCameraObj;
    public bool useHeight;
    public string ScreenShotName(int width, int height)
    {
        return string.Format("{0}/B_S_{1}x{2}_{3}.png",
                             filePath,
                             width, height,
                             DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }

    void Awake()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            filePath = "/sdcard/BlockStory/Screenshots";
        }       
        else
        {
            filePath = Application.persistentDataPath + "/Screenshots";
        }
    }

    void MakeScreenshot()
    {
    }
}
