/*
 * Routes keyboard and gamepad input to in-game panels and manages which panel is visible. It also
 * manages cursor locking and the touch control mode. KillGUI is the common reset: it hides every
 * panel, disables both GUI cameras, sets stopRotation and locks the cursor. Each Show or page
 * method first clears the relevant panels, then enables its own and unlocks the cursor. The Start
 * coroutine clears initializingInventory after the first frame, and the inventory Show methods
 * ignore calls before that. FixedUpdate shows a live tilt preview while the control settings page
 * is open.
 */
using UnityEngine;
using System.Collections;

public class Inventory : MonoBehaviour {
	public GameObject equipSlotTween;
	public TouchControl control;
    public CharacterMotor motor;
	public bool stopRotation;
    public GameObject controlPage;
    public GameObject graphicksPage;
    public GameObject soundPage;
    public GameObject themePage;
    public GameObject miscPage;
    public GameObject exitPage;
    public GameObject mainSettingsButton;
    public GameObject crosshair;
	public GameObject invChest;
	public GameObject invCraft;
	public GameObject invCraftTable;
	public GameObject playerSlots;
	public Camera guiCamera;
    public UICamera guiCameraScript;
	public GameObject inventoryGameObject;
    public GameObject statsGameObject;
    public GameObject questGameObject;
    public GameObject questNPCGameObject;
	public Camera settingsCamera;
    public UICamera settingsCameraScript;
	public GameObject dieGameObject;

	private int curExp;
	private int maxExp;
	private int curHP;
	private int maxHP;
	private float curFlyTime;
	private float curFlySpeed;

	/// <summary>
	/// Stays true until the end of the first frame, so inventory panel requests made during startup
	/// are ignored.
	/// </summary>
	private bool initializingInventory = true;
	public GameObject[] functionButtons = new GameObject[0];

    public GameObject UseButton;

    public GameObject recipeBookGo;
    public GameObject categorizedRecipes;

		void clickButton(int index) {
			// Indexes beyond the array are ignored, so keys with no assigned button do nothing.
			if(index<functionButtons.Length) {
				functionButtons[index].SendMessage("OnClick");
			}
		}

    void Update()
    {
        // While the death panel is active, all keyboard and gamepad shortcuts are ignored.
        if (dieGameObject.active) return;

			if (Input.GetKeyUp (KeyCode.Escape) || Input.GetKeyUp(KeyCode.Return))
			{
                // Escape and Return act as a toggle. If settings or a quest or stats panel is
                // open, they return to game mode; otherwise they open the exit page of settings.
                if (settingsCamera.enabled || questNPCGameObject.active || questGameObject.active || statsGameObject.active)
                {
                    GameMode();
                }
                else
                {
                    ExitSettingsPage();
                }
			}
			if (Input.GetKeyUp (KeyCode.Menu) || Input.GetKeyUp (KeyCode.Q) || Input.GetKeyUp(KeyCode.Joystick1Button2) || Input.GetKeyUp(KeyCode.BackQuote)) {
				equipSlotTween.SendMessage("OnClick");
			}
			if (Input.GetKeyDown(KeyCode.Joystick1Button0) || Input.GetKeyDown(KeyCode.RightShift))
			{
				OnJump(true);
			}
			// F1 to F5 map to buttons 0 to 4, and F maps to button 5.
			if(Input.GetKeyUp(KeyCode.F1)) {
				clickButton(0);
			}
			if(Input.GetKeyUp(KeyCode.F2)) {
				clickButton(1);
			}
			if(Input.GetKeyUp(KeyCode.F3)) {
				clickButton(2);
			}
			if(Input.GetKeyUp(KeyCode.F4)) {
				clickButton(3);
			}
			if(Input.GetKeyUp(KeyCode.F5)) {
				clickButton(4);
			}
			if(Input.GetKeyUp(KeyCode.F)) {
				clickButton(5);
			}
			if(Input.GetKeyUp(KeyCode.L)) {
				Screen.lockCursor = false;
			}
			
			
			
			// Tab returns straight away, so the stopRotation reset below is skipped for that
			// frame.
			if(Input.GetKeyUp(KeyCode.Tab))
			{
				UseButton.SendMessage("OnClick",SendMessageOptions.DontRequireReceiver);
				return;
			}
			
			
			// stopRotation is set by KillGUI and cleared here whenever the main GUI camera is
			// enabled again.
			if(guiCamera.enabled) {
				stopRotation = false;			
			}
		}

    void OnJump(bool pressed)
    {
        motor.inputJump = pressed;
    }


    void ShowInventory()
    {
        if (initializingInventory)
        {
            Debug.Log("Initializing inventory");
            return;
        }

        // Toggles the inventory. Opening it refreshes storage through the object tagged Inventory
        // and unlocks the cursor, and closing it locks the cursor again.
        if (!inventoryGameObject.active)
        {
            Debug.Log("opening inventory");
            inventoryGameObject.SetActiveRecursively(true);
            GameObject.FindGameObjectWithTag("Inventory").SendMessage("UpdateStorage");
            Screen.lockCursor = false;
        }
        else
        {
            Debug.Log("closing inventory");
            inventoryGameObject.SetActiveRecursively(false);
            Screen.lockCursor = true;
        }

        // After the toggle, the chest, crafting table and player slot children are hidden.
        invChest.SetActiveRecursively(false);
        invCraftTable.SetActiveRecursively(false);
        playerSlots.SetActiveRecursively(false);
    }
    void ShowPlayerSlots()
    {
        if (initializingInventory) { return; }

        if (!inventoryGameObject.active)
        {
            Debug.Log("opening player slots");
            inventoryGameObject.SetActiveRecursively(true);
            GameObject.FindGameObjectWithTag("Inventory").SendMessage("UpdateStorage");
            Screen.lockCursor = false;
        }
        else
        {
            Debug.Log("closing player slots");
            inventoryGameObject.SetActiveRecursively(false);
            Screen.lockCursor = true;
        }
        // Same toggle as ShowInventory, but afterwards the craft, chest and crafting table
        // children are hidden.
        invCraft.SetActiveRecursively(false);
        invChest.SetActiveRecursively(false);
        invCraftTable.SetActiveRecursively(false);
    }
    void ShowChest()
    {
        if (initializingInventory) { return; }

        // Always opens the inventory rather than toggling it, and hides the craft, crafting table
        // and player slot children.
        inventoryGameObject.SetActiveRecursively(true);
        invCraft.SetActiveRecursively(false);
        invCraftTable.SetActiveRecursively(false);
        playerSlots.SetActiveRecursively(false);
        GameObject.FindGameObjectWithTag("Inventory").SendMessage("UpdateStorage");
        if (!initializingInventory) { Screen.lockCursor = false; }
    }
    void ShowCraft()
    {
        if (initializingInventory) { return; }

        // Like ShowChest, but hides craft, chest and player slots, and leaves invCraftTable
        // unchanged.
        inventoryGameObject.SetActiveRecursively(true);
        invCraft.SetActiveRecursively(false);
        invChest.SetActiveRecursively(false);
        playerSlots.SetActiveRecursively(false);
        GameObject.FindGameObjectWithTag("Inventory").SendMessage("UpdateStorage");
        if (!initializingInventory) {Screen.lockCursor = false; }
    }

    void ShowQuestPanelNPC()
    {
        // KillGUI must run first: it locks the cursor and hides everything, and the lines below
        // then reopen one panel and unlock the cursor.
        KillGUI();

        questNPCGameObject.SetActiveRecursively(true);
        Screen.lockCursor = false;
    }

    void ShowQuestPanel() {
        KillGUI();

        questGameObject.SetActiveRecursively(true);
        Screen.lockCursor = false;
    }

    void ShowStatsPanel() {
        KillGUI();

        statsGameObject.SetActiveRecursively(true);
        Screen.lockCursor = false;
    }

    void ShowRecipeBook()
    {
        KillGUI();

        recipeBookGo.SetActiveRecursively(true);
        // The book opens with the categorized recipe list hidden.
        categorizedRecipes.SetActiveRecursively(false);
        Screen.lockCursor = false;
    }

    void MainSettings()
    {
        KillGUI();
        // KillGUI disabled the settings camera, so it is turned back on here and the control page
        // is shown first.
        settingsCamera.enabled = true;
        settingsCameraScript.enabled = true;
        controlPage.SetActiveRecursively(true);
        mainSettingsButton.SetActiveRecursively(true);
        Screen.lockCursor = false;
    }

    void ExitSettingsPage()
    {
        KillGUI();
        // Same as MainSettings, but the exit page is shown instead of the control page.
        settingsCamera.enabled = true;
        settingsCameraScript.enabled = true;
        exitPage.SetActiveRecursively(true);
        mainSettingsButton.SetActiveRecursively(true);
        Screen.lockCursor = false;
    }

    void DiePanel()
    {
		Debug.Log("Displaying die panel");
        KillGUI();
        dieGameObject.SetActiveRecursively(true);
        // Starts a fade to black with the value 2f after hiding the other panels.
        FadeDie.DoFade(Color.black, 2f);
        Screen.lockCursor = false;
    }

	void GameMode() {
        // Clears every panel, then turns the main GUI camera back on, allows rotation again and
        // locks the cursor.
        KillGUI();
		stopRotation = false;
		guiCamera.enabled =true;
        guiCameraScript.enabled = true;
		Debug.Log("Game mode disabling inventory");
		inventoryGameObject.SetActiveRecursively(false);
        Screen.lockCursor = true;
	}

    void KillGUI()
    {
		recipeBookGo.SetActiveRecursively(false);
		stopRotation = true;
		guiCamera.enabled =false;
        guiCameraScript.enabled = false;
        inventoryGameObject.SetActiveRecursively(false);
		questGameObject.SetActiveRecursively(false);
		questNPCGameObject.SetActiveRecursively(false);
        statsGameObject.SetActiveRecursively(false);
        settingsCamera.enabled = false;
        settingsCameraScript.enabled = false;
        dieGameObject.SetActiveRecursively(false);
        // All six settings pages and the settings button are hidden, and the cursor ends up
        // locked.
        KillSettingsPages();
        mainSettingsButton.SetActiveRecursively(false);
        Screen.lockCursor = true;
    }

    void KillSettingsPages()
    {
        controlPage.SetActiveRecursively(false);
        graphicksPage.SetActiveRecursively(false);
        soundPage.SetActiveRecursively(false);
        themePage.SetActiveRecursively(false);
        miscPage.SetActiveRecursively(false);
        exitPage.SetActiveRecursively(false);
    }
    void ControlPage()
    {
        // Each page method hides all six pages and then shows one, so only one page is visible at
        // a time.
        KillSettingsPages();
        controlPage.SetActiveRecursively(true);
        Screen.lockCursor = false;
    }

    void GraphicksPage()
    {
        KillSettingsPages();
        graphicksPage.SetActiveRecursively(true);
        Screen.lockCursor = false;
    }

    void SoundPage()
    {
        KillSettingsPages();
        soundPage.SetActiveRecursively(true);
        Screen.lockCursor = false;
    }

    void ThemePage()
    {
        KillSettingsPages();
        themePage.SetActiveRecursively(true);
        Screen.lockCursor = false;
    }

    void MiscPage()
    {
        KillSettingsPages();
        miscPage.SetActiveRecursively(true);
        Screen.lockCursor = false;
    }

    void ExitPage()
    {
        KillSettingsPages();
        exitPage.SetActiveRecursively(true);
        Screen.lockCursor = false;
    }

    void DragControl()
    {
        // The three control methods keep exactly one look mode active: drag look, tilt rotation or
        // joystick rotation.
        foreach (TouchLook look in touchLook)
        {
            look.enabled = true;
        }
        control.tiltRotation = false;
        control.joyRotation = false;
    }

    void TiltControl()
    {
        control.joyRotation = false;
        foreach (TouchLook look in touchLook)
        {
            look.enabled = false;
        }
        control.tiltRotation = true;
    }

    void JoyControl()
    {
        foreach (TouchLook look in touchLook)
        {
            look.enabled = false;
        }
        control.tiltRotation = false;
        control.joyRotation = true;
    }

    void CalibrateTilt()
    {
        // Stores the current reading as the zero point that FixedUpdate subtracts.
        control.tilt.calibrate = GetCurrentAcceleration();
    }

    void ExitToMenu()
    {
		// Character data is saved before leaving. If no object has the Player tag, FindWithTag
		// returns null and this line throws.
		GameObject.FindWithTag("Player").SendMessage("SaveCharacterData");
        KillSettingsPages();
        mainSettingsButton.SetActiveRecursively(false);
        crosshair.SetActiveRecursively(false);
        LevelLoadFadeMenu.FadeAndLoadLevel("Menu", Color.black, 2f);
    }
    void ExitToDesctop()
    {
		GameObject.FindWithTag("Player").SendMessage("SaveCharacterData");
        KillSettingsPages();
        mainSettingsButton.SetActiveRecursively(false);
        crosshair.SetActiveRecursively(false);
        // Same sequence as ExitToMenu, but it loads the scene named "Exit".
        LevelLoadFadeMenu.FadeAndLoadLevel("Exit", Color.black, 2f);
    }

    void RateApp()
    {
        Debug.Log("Sending to Google Play for light");
        // Opens the store page of the light edition.
        Application.OpenURL("market://details?id=com.quavarex.blocks_light");
    }

    void ByFull()
    {
        Debug.Log("Sending to Google Play for buy");
        // Opens the store page of the full edition.
        Application.OpenURL("market://details?id=com.quavarex.blocks");
    }

    void RateAppAmazon()
    {
        Debug.Log("Sending to Amazon for light");
        Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=com.quavarex.blocks_light");
    }

    void ByFullAmazon()
    {
        Debug.Log("Sending to Amazon for buy");
        Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=com.quavarex.blocks");
    }

    void RateAppApple()
    {
        Debug.Log("Sending to Apple for light");
		Application.OpenURL("itms-apps://itunes.com/apps/blockstorylite");
    }

    void ByFullApple()
    {
        Debug.Log("Sending to Amazon for buy");
		Application.OpenURL("itms-apps://itunes.com/apps/blockstory");
    }

    Vector3 GetCurrentAcceleration()
    {
        // On desktop, web and editor platforms the mouse stands in for the accelerometer. x is the
        // vertical position as a fraction of screen height, and y is one minus the horizontal
        // fraction. A mouse at the screen centre gives (0.5, 0.5, 0).
        if (Application.platform == RuntimePlatform.WindowsWebPlayer ||
            Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.WindowsPlayer ||
            Application.platform == RuntimePlatform.OSXEditor ||
            Application.platform == RuntimePlatform.OSXPlayer ||
            Application.platform == RuntimePlatform.OSXWebPlayer ||
            Application.platform == RuntimePlatform.LinuxPlayer ||
            Application.platform == RuntimePlatform.NaCl ||
            Application.platform == RuntimePlatform.FlashPlayer)
        {
            Vector3 mp = Input.mousePosition;
            return new Vector3(mp.y / Screen.height, 1 - (mp.x / Screen.width), 0);
        }
        else { 
            return Input.acceleration;
        }
    }

    void FixedUpdate()
    {
        if (controlPage.active)
        {
            // The calibrated reading is scaled by sensitivity. z is dropped and the vector is
            // clamped to length 1.
            Vector3 curAccel = (GetCurrentAcceleration() - control.tilt.calibrate) * control.tilt.sensitivity;
            curAccel.z = 0;
            if (curAccel.sqrMagnitude > 1) curAccel.Normalize();
            // The axes are swapped and scaled by 100. With calibration (0.5, 0.5) and the mouse at
            // top centre, curAccel is (0.5, 0) and the dot moves to (0, 50), keeping its z.
            Vector3 pos = new Vector3(-curAccel.y * 100, curAccel.x * 100, tiltDot.transform.localPosition.z);
            tiltDot.transform.localPosition = pos;
        }
    }
	
	IEnumerator Start () {
		// The inventory stays active through the first frame and is hidden at its end, after which
		// the Show methods respond.
		yield return new WaitForEndOfFrame();
        initializingInventory = false;
        inventoryGameObject.SetActiveRecursively(false);
		
	}

    public TouchLook[] touchLook;

    public GameObject tiltDot;
}
