/*
 * Runs the main menu by switching panels on and off. It creates or loads a world, stores the
 * result in TerrainLoader.GlobalPersistence and fades into the play level, with errors shown in a
 * shared panel. It also unlocks a paid world through the IAP manager and resets saved preferences.
 * The world picked for unlocking is kept in a field, so UnlockWorld must run before PurchaseWorld
 * or OnProductPurchased.
 */
using UnityEngine;
using System.Collections;

public class MenuActions : MonoBehaviour {
	public GameObject newGamePanel;
	public GameObject mainGamePanel;
	public GameObject settingsGamePanel;
	public GameObject loadingScreen;
	public GameObject backSound;
	
	private bool loading = false;
	
	public UILabel worldName;
	public UILabel worldSeed;
	public UICheckbox worldType;
	
	public GameObject exeption;
	public UILabel exeptionMessage;
	public GameObject resetProgressPanel;
	
	public WorldManager worldManager;
	
	public GameObject unlockWindow;
	public UIWorldStorage worldList;
	public GameObject question;
	
	/// <summary>
	/// Set only by UnlockWorld and read by both purchase paths; it keeps its last value after the
	/// window closes.
	/// </summary>
	private WorldManager.WorldDescription desc;
	
	public IAPManager iap;
	
	
	/// <summary>
	/// Each of these methods logs a message and, except one, opens the game's page in a store
	/// through its URL scheme.
	/// </summary>
	private void ByFull()
	{
		Debug.Log ("Sending customer over to Google Play");
		Application.OpenURL("market://details?id=com.quavarex.blocks");
	}

	private void ByFullAmazon()
	{
		Debug.Log ("Sending customer over to amazon");
		Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=com.quavarex.blocks");
	}
	     
	private void ByFullBarnesAndNobles()
	{
		Debug.Log ("Sending customer over to B&N");
	}
	
	private void ByFullApple()
	{
		Debug.Log ("Sending customer over to apple");
		Application.OpenURL("itms-apps://itunes.com/apps/blockstory");
	}

	/// <summary>
	/// Hides the main panel first, then fades to black and loads the level named Exit.
	/// </summary>
	private void Exit()
	{
		mainGamePanel.SetActiveRecursively(false);
		
		LevelLoadFadeMenu.FadeAndLoadLevel("Exit", Color.black, 2f);
	}

	/// <summary>
	/// Swaps the new-world panel for the message panel; Ok swaps them back.
	/// </summary>
	public void ShowError(string text)
	{
        newGamePanel.SetActiveRecursively(false);
        exeption.SetActiveRecursively(true);
        exeptionMessage.text = text;
	}

	private void NewWorld()
	{
		try{


            // A checked box makes a Story world and an unchecked one an Exploring world, and the
            // chosen string goes to the create call.
            string type = "";
			if(worldType.isChecked){
				type = "Story";
			}else{
				type = "Exploring";
			}
			
            // Any exception from creation, not only a taken name, shows the same world-exists
            // message and keeps the menu open.
            var worldPersistence = worldManager.Create(worldName.text, worldSeed.text, type);
            TerrainLoader.GlobalPersistence = worldPersistence;

		}catch (System.Exception e) {
			Debug.LogError(e);


            newGamePanel.SetActiveRecursively(false);
            exeption.SetActiveRecursively(true);
            exeptionMessage.text = i18n.T.WorldExist;

            return;
		}
		
		newGamePanel.SetActiveRecursively(false);
		
		backSound.audio.clip = null;
		LevelLoadFadeMenu.FadeAndLoadLevel("PlayingMobile", Color.black, 2f);
			
		// The loading screen is set to fade in from alpha 0 over two seconds with no delay,
		// running alongside the level fade, and is then activated.
		Hashtable args = new Hashtable();
		args.Add("alpha", 0);
		args.Add("time", 2f);
		args.Add("delay", 0);
		iTween.FadeFrom(loadingScreen, args);
		
		loadingScreen.SetActiveRecursively(true);
	}

	/// <summary>
	/// Follows the same steps as NewWorld for an existing save. On failure it shows the full
	/// exception text instead of a fixed message, and on success it also hides the main panel.
	/// </summary>
	public void LoadWorld(string worldName)
	{
        try
        {
            var worldPersistence = worldManager.Load(worldName);
			TerrainLoader.GlobalPersistence = worldPersistence;
        }
        catch (System.Exception e)
        {
            newGamePanel.SetActiveRecursively(false);
            exeption.SetActiveRecursively(true);
            exeptionMessage.text = string.Empty + e;
            
            return;
        }
        
		
		newGamePanel.SetActiveRecursively(false);
		mainGamePanel.SetActiveRecursively(false);	
		
		backSound.audio.clip = null;
		
		LevelLoadFadeMenu.FadeAndLoadLevel("PlayingMobile", Color.black, 2f);
		
		Hashtable args = new Hashtable();
		args.Add("alpha", 0);
		args.Add("time", 2f);
		args.Add("delay", 0);
		iTween.FadeFrom(loadingScreen, args);
		
		loadingScreen.SetActiveRecursively(true);
	}

	/// <summary>
	/// Always returns to the new-world panel, even when the error came from LoadWorld.
	/// </summary>
	public void Ok()
	{
        exeption.SetActiveRecursively(false);
		newGamePanel.SetActiveRecursively(true);
    }
	
	private void UnlockWorld(WorldManager.WorldDescription desc)
	{
		this.desc = desc;
		mainGamePanel.SetActiveRecursively(false);
		unlockWindow.SetActiveRecursively(true);
	}
	
	private void HideUnlockWorld()
	{
		mainGamePanel.SetActiveRecursively(true);
		unlockWindow.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// When purchaseKey returns true, the unlock window closes and the world list refreshes at
	/// once; otherwise the window stays open.
	/// </summary>
	public void PurchaseWorld()
	{
		if (iap.purchaseKey(desc.seed)) 
		{
			this.HideUnlockWorld();
            worldList.Refresh();
		} 
	}
	
	/// <summary>
	/// Handles only the world product id and provisions a key for the seed of the world last passed
	/// to UnlockWorld.
	/// </summary>
	public void OnProductPurchased(string productid)
    {
        if (productid == iap.MoVendWorldProduct)
        {
			iap.provisionKey(desc.seed);
			this.HideUnlockWorld();
			worldList.Refresh();
		}
	}
	
	private void ShowQuestion()
	{
		mainGamePanel.SetActiveRecursively(false);
		question.SetActiveRecursively(true);
	}
	
	private void HideQuestion()
	{
		mainGamePanel.SetActiveRecursively(true);
		question.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Closes the question without bringing back the main panel, unlike HideQuestion.
	/// </summary>
	private void HideQuestionEx()
	{
		question.SetActiveRecursively(false);
	}
	
	private void ShowResetQuestion()
	{
		resetProgressPanel.SetActiveRecursively(true);
		settingsGamePanel.SetActiveRecursively(false);
	}
	
	private void HideResetQuestion()
	{
		resetProgressPanel.SetActiveRecursively(false);
		settingsGamePanel.SetActiveRecursively(true);
	}
	
	/// <summary>
	/// Wipes all PlayerPrefs except "Provisioned World", which is read first and written back, so
	/// that value survives a reset.
	/// </summary>
	private void DoReset()
	{
        string p = PlayerPrefs.GetString("Provisioned World");
		PlayerPrefs.DeleteAll();
        // GetString gives an empty string for a missing key, so this branch always runs and saves.
        if (p != null)
        {
            PlayerPrefs.SetString("Provisioned World", p);
			PlayerPrefs.Save();
        }
		resetProgressPanel.SetActiveRecursively(false);
		settingsGamePanel.SetActiveRecursively(true);
        Debug.Log ("Settings Deleted Succesful");
	}
}
