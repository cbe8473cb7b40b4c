/*
 * Takes a picture from the main camera's position at a chosen resolution and saves it as a PNG.
 * Awake picks the folder by platform. MakeScreenshot renders through a hidden child camera into a
 * render texture, copies the pixels into a texture and writes the file, then plays a shutter sound
 * when sound is enabled.
 */
using System;
using System.IO;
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
        // The name carries the size and the local time to the second, so two shots of the same
        // size taken in the same second write to the same path.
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
        // Without useHeight the height keeps the screen's shape.
        int height = useHeight ? resHeight : resWidth * Screen.height / Screen.width;
        if (photoCamera == null)
        {
            // A camera of its own under the main one takes the picture; it stays off between shots.
            photoCameraObj = new GameObject("Photo Camera");
            photoCameraObj.transform.parent = mainCamera.transform;
            photoCameraObj.transform.localPosition = Vector3.zero;
            photoCameraObj.transform.localRotation = Quaternion.identity;
            photoCamera = photoCameraObj.AddComponent<Camera>();
            photoCamera.enabled = false;
        }
        // The lens settings are copied from the main camera on every shot, so later changes to
        // them carry over.
        photoCamera.fieldOfView = mainCamera.camera.fieldOfView;
        photoCamera.nearClipPlane = mainCamera.camera.nearClipPlane;
        photoCamera.farClipPlane = mainCamera.camera.farClipPlane;
        RenderTexture rt = new RenderTexture(resWidth, height, 24);
        photoCamera.targetTexture = rt;
        photoCamera.Render();
        // ReadPixels reads from the active render texture, so it must be set before the read and
        // reset afterwards.
        RenderTexture.active = rt;
        Texture2D screenShot = new Texture2D(resWidth, height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(new Rect(0, 0, resWidth, height), 0, 0);
        photoCamera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);
        Directory.CreateDirectory(filePath);
        File.WriteAllBytes(ScreenShotName(resWidth, height), screenShot.EncodeToPNG());
        Destroy(screenShot);
        if (settings.enableSound)
        {
            takePictureSoundSourse.audio.Play();
        }
    }
}
