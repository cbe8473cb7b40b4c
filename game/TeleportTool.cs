/*
 * Runs a timed teleport. Teleport starts a coroutine. The coroutine makes
 * the player unhittable, fades the screen, shakes the GUI and plays a sound. After two seconds it
 * respawns the player, and two seconds later it restores hittability, fades back and stops the
 * shaking; only then does it consume the item.
 */
using UnityEngine;
using System.Collections;

/// <summary>
///  Teleporting tool control settings.
/// </summary>
public class TeleportTool : MonoBehaviour {

	public InventoryCollector inventoryCollector;
	public InvEquipment equipment;
		
	public GameSettings settings;
	public GUIShaking guiShaking;
	
	public GameObject useButton;
	public GameObject player;
	public GameObject soundSource;
	
	public AudioClip[] teleportSounds;	
	public Color teleportFadeColor;
	
	/// <summary>
	/// Teleporting.
	/// </summary>
	public void Teleport()
	{
		// The item is consumed at the end: the last scroll's emptied stack is put away, and this
		// tool, and its coroutine, with it.
		StartCoroutine(UseTeleport());
	}

	/// <summary>
	/// Uses the teleport.
	/// </summary>
	/// <returns>
	/// The flow control enumerator.
	/// </returns>
	private IEnumerator UseTeleport()
	{
		
		// The player is looked up by tag only when no object was assigned.
		if(player==null)
		player = GameObject.FindGameObjectWithTag("Player"); 
	
		PlayerHealth health = player.GetComponent<PlayerHealth>();
		health.hittable =false;
		FadeDie.DoFade(teleportFadeColor, 2.0f);
		
		 guiShaking.enabled=true;
         guiShaking.shake=true;

		if(settings.enableSound)
		{
			soundSource.audio.clip=teleportSounds[Random.Range(0,teleportSounds.Length)];
			soundSource.audio.Play();
		}
		
		// Respawn waits for the two-second fade to finish; the second wait keeps the player
		// unhittable for two more seconds after respawning.
		yield return new WaitForSeconds(2);
		 	
		 player.SendMessage("Respawn");
		
		yield return new WaitForSeconds(2);
		
		
		player.SendMessage("Hittable");
	
		 // The fade object is found by tag, not through a field.
		 GameObject fade = GameObject.FindWithTag("Fade");
		
		 FadeDie fadeDie = fade.GetComponent<FadeDie>();
		 fadeDie.FadeBack(2.0f);
		
		 guiShaking.shake=false;
         guiShaking.enabled=false;
		
		inventoryCollector.Consume();
		
	}
	
	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable()
	{
		useButton.SetActiveRecursively(true);
	}
	
	/// <summary>
	/// Raises the disable event.
	/// </summary>
	void OnDisable()
	{	
		if(useButton!=null)
		useButton.SetActiveRecursively(false);
	}
	
}
