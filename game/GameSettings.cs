/*
 * Applies player settings to the engine and to scene objects. It also records the startup screen
 * mode and fills the resolution picker. Awake runs first: it stores the native screen size once in
 * static fields, lists each distinct screen size, and sets default values on the preference
 * components. The remaining methods each take one int, float, bool or string and push it into a
 * shader, a QualitySettings or RenderSettings value, a camera, or another component. That
 * one-value shape matches the SendMessage(functionName, value) calls that IntPreference makes.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class GameSettings : MonoBehaviour
{

    public Shader earthShader;
    public Shader transparentShader;
    public Shader waterShader;
    public Shader selectorShader;
    public Shader skyShader;
    public GameObject waterControl;
    public MotionBlur[] blurs;
    public PlayerStateSave saving;
    public TouchControl control;
    public PlayerHealth health;
    public FloatPreference guiScale;
    public GameObject fpsCounter;
    public bool allowUnload = false;

    /// <summary>
    /// Static, so the screen mode seen when the first instance wakes survives later scene loads. A
    /// width of 0 means nothing has been captured yet. ScreenResolution restores these three values
    /// when "Native" is chosen.
    /// </summary>
    static int defWidth = 0;
    static int defHeight;
    static bool defFullscreen;

    public WeatherController weather;
    public MouseLook[] mouse;
    public GameObject crosshair;
    public Camera guiCamera;
    public XPlaySliderBool slider;
    public DayTimeManager dayTimeManager;
    public IntPreference hozChunkDistance;
    public IntPreference verChunkDistance;
    public FloatPreference viewDistance;

    public UIPopupList resolutions;

    public BoolPreference mouseSetting;

    public bool enableSound = true;
    public bool enableBackSound = true;
    public bool enableDigParticles = true;

    void Awake()
    {
        // Capture happens only while both stored sizes are still zero, so later Awake calls keep
        // the first values.
        if (defWidth == 0 && defHeight == 0)
        {
            defWidth = Screen.width;
            defHeight = Screen.height;
            defFullscreen = Screen.fullScreen;
        }
        
        // Screens 1024 pixels wide or wider get a larger default GUI scale. A value the player has
        // already saved is not affected.
        if (Screen.width >= 1024 && guiScale != null)
        {
            guiScale.DefaultValue = 1.2f;
        }

        // Screen.resolutions can list the same size several times, once per refresh rate. The set
        // keeps one entry per "WxH" string, so 1920x1080 at 60 Hz and at 75 Hz give a single item.
        HashSet<string> resolutionList = new HashSet<string>();
        resolutions.items.Clear();
        resolutions.items.Add("Native");
        foreach(Resolution res in Screen.resolutions) {
            string item = res.width+"x"+res.height;
            if(!resolutionList.Contains(item)) {
                resolutions.items.Add(item);
				resolutionList.Add(item);
			}
		}

        // Awake runs before any Start, so IntPreference.Start sees these defaults when it reads
        // PlayerPrefs with DefaultValue as the fallback.
        if (hozChunkDistance != null) hozChunkDistance.DefaultValue = 100;
        if (verChunkDistance != null) verChunkDistance.DefaultValue = 100;
        if (viewDistance != null) viewDistance.DefaultValue = 200f;
        if (mouseSetting != null)
        {
            // Mouse look defaults to on only where multi-touch input is not enabled.
            mouseSetting.DefaultValue = !Input.multiTouchEnabled;
        }
    }

    void SetTerrainLOD(int lod) {
        earthShader.maximumLOD = lod;
        transparentShader.maximumLOD = lod;
    }

    void SetWaterLOD(int lod) {
        waterShader.maximumLOD = lod;
        // The extra water objects are active only at level 4 or higher. For example, 3 hides them
        // and 4 shows them.
        if (lod >= 4)
        {
            waterControl.SetActiveRecursively(true);
        }
        else
        {
            waterControl.SetActiveRecursively(false);
        }
    }

    void SetVolume(float volume)
    {
        AudioListener.volume = volume;
    }

    void GUIScale(float size)
    {
        guiCamera.orthographicSize = size;
    }

    void SetViewDistance(float v)
    {
        Camera.main.farClipPlane = v;
    }

    void SetFog(float v)
    {
        RenderSettings.fogDensity = v;
        // Fog is switched on only above a density of 0.0001, so a slider at 0 turns fog off.
        RenderSettings.fog = RenderSettings.fogDensity > 0.0001;
        if (dayTimeManager != null)
        {
            dayTimeManager.fogDensity = v;
        }
    }
	/// <summary>
	/// Level 1 drops three mip levels (1/8 texture size) and level 4 uses full size. Any other
	/// value leaves the current limit as it is.
	/// </summary>
	void TextureResolution(int lod) {
		if (lod==1)
			QualitySettings.masterTextureLimit = 3;
		if (lod==2)
			QualitySettings.masterTextureLimit = 2;
		if (lod==3)
			QualitySettings.masterTextureLimit=1; 
		if (lod==4)
			QualitySettings.masterTextureLimit=0;
	}
	
	/// <summary>
	/// Levels 0 to 3 map to 0, 2, 4 and 8 samples. Values outside that range change nothing.
	/// </summary>
	void AntiAliasing(int lod) {
		if (lod==0)
			QualitySettings.antiAliasing = 0;
		if (lod==1)
			QualitySettings.antiAliasing = 2;	
		if (lod==2)
			QualitySettings.antiAliasing = 4;			
		if (lod==3)
			QualitySettings.antiAliasing = 8;	
	}
	
	void Anisotropic(bool isActive) {
		if (isActive) QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
		if (!isActive) QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
	}

    void SetSelectorLOD(int lod)
    {
        selectorShader.maximumLOD = lod;
    }
    void SetSkyboxLOD(int lod) {
        skyShader.maximumLOD = lod;
    }
    void AutoSaveFrequensy(float seconds) {
        saving.saveEvery = seconds;
    }

    void UnloadAssets(bool isActive) {
        allowUnload = isActive;	
    }

    void FPSCounterActive(bool isActive)
    {
        fpsCounter.SetActiveRecursively(isActive);
    }

    void DigParticles(bool isActive)
    {
        enableDigParticles = isActive;
    }
    void Vibrate(bool isActive) {
        health.vibrateWhenHit = isActive;
    }

    void AutoSaveActive(bool isActive) {
        saving.autoSave = isActive;
    }

    void MotionBlur(bool isActive) {
        // Each MotionBlur in the array is switched on or off together.
        foreach(MotionBlur blur in blurs) {
            blur.enabled  = isActive;
        }
    }
    void MotionBlurQuality(int mStepValue) {
        foreach (MotionBlur blur in blurs)
        {
            blur.quality  = mStepValue;
        }
    }

    /// <summary>
    /// The flag goes to control here, but the joystick, tilt and movement setters use touchControl.
    /// These are two separately assigned fields.
    /// </summary>
    void CameraTilt(bool isActive)
    {
        control.enabledCameraTiltEffect = isActive;
        foreach (MouseLook cam in mouse)
        {
            cam.tiltEffect = isActive;
        }
        foreach (TouchLook tool in touchLook)
        {
            tool.tiltEffect = isActive;
        }
    }

    void HandToolsTilt(bool isActive)
    {
        control.enableToolsEffect = isActive;
        foreach (MouseLook cam in mouse)
        {
            cam.toolsEffect = isActive;
        }
        foreach (TouchLook tool in touchLook)
        {
            tool.toolsEffect = isActive;
        }
    }
    void NoOp(int v)
    {
    }
    /// <summary>
    /// Switches every collider in colliders on or off together.
    /// </summary>
    void DinamicJoy(bool isActive)
    {
        foreach (BoxCollider c in colliders)
        {
            c.enabled = isActive;
        }
    }
    /// <summary>
    /// JoyMove and CrossMove are mirror images: each shows one of moveJoy and moveCross and hides
    /// the other.
    /// </summary>
    public void JoyMove()
    {
        touchControl.joyMove = true;
        moveJoy.SetActiveRecursively(true);
        moveCross.SetActiveRecursively(false);
    }
    public void CrossMove()
    {
        touchControl.joyMove = false;
        moveJoy.SetActiveRecursively(false);
        moveCross.SetActiveRecursively(true);
    }
    void DragSensivity(float mStepValue)
    {
        // The same value is used for both axes. For example, 3 gives (3, 3).
        Vector2 currentSens = new Vector2(mStepValue, mStepValue);
        foreach(TouchLook s in touchLook) {
            s.smoother.MouseSensitivity = currentSens;
        }
    }

    void DragSmoothing(float mStepValue)
    {
        foreach (TouchLook s in touchLook)
        {
            s.smoother.timeAverage = mStepValue;
        }
    }

    void TiltSensivity(float mStepValue)
    {
        touchControl.tilt.sensitivity = mStepValue;
    }
    void TiltSpeed(float mStepValue) {        
        touchControl.tilt.tiltTurnSpeed = mStepValue;
    }

    void JoyRotSpeed(float mStepValue)
    {
        touchControl.joystickRotation.joySensivity = mStepValue;
    }



    void AutoJump(bool isActive)
    {
        motor.jumping.autojump = isActive;
    }

    void Mute(bool isActive)
    {
        enableSound = isActive;
    }

    void BackSounds(bool isActive)
    {
        enableBackSound = isActive;
    }

    void Weather(bool isActive)
    {
        weather.enableWeather = isActive;
    }

    void Mouse(bool isActive)
    {
        foreach (MouseLook cam in mouse)
        {
            cam.enabled = isActive;
        }
        // The crosshair is changed only while the slider's navigation is hidden. Otherwise it
        // keeps its current state.
        if (!slider.IsNavigationVisible())
        {
            crosshair.SetActiveRecursively(isActive);
        }
    }

    void CameraResolution(string resolution)
    {
        // Only the part before the 'x' is used. For example, "1280x720" sets resWidth to 1280 and
        // the height is ignored.
        string[] s = resolution.Split('x');
        hiResScreenShots.resWidth = int.Parse(s[0]);
    }


    void ScreenResolution(string resolution)
    {
        if (resolution == "Native")
        {
            // "Native" restores the captured size and fullscreen flag, and calls SetResolution
            // only if the size has changed.
            if (defWidth != Screen.width || defHeight != Screen.height)
            {
                Screen.SetResolution(defWidth,defHeight,defFullscreen);
            }
        }
        else
        {
            // Any other choice must have the form "WxH" and always switches to fullscreen. For
            // example, "800x600" gives x 800 and y 600.
            string[] s = resolution.Split('x');
            int x = int.Parse(s[0]);
            int y = int.Parse(s[1]);
            Screen.SetResolution(x, y, true);
        }
    }

    /// <summary>
    /// This field is separate from control above, and the two can point to different components.
    /// </summary>
    public TouchControl touchControl;
    public CharacterMotor motor;
    public int currentLOD;
    public TouchLook[] touchLook;
    public BoxCollider[] colliders;
    public GameObject moveJoy;
    public GameObject moveCross;

    public HiResScreenShots hiResScreenShots;
}
