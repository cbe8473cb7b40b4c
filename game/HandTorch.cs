/*
 * Lights the held torch. On enable it shows the hand tool, and unless the head is underwater it
 * sets torch light values on every ground material, shows the fire and starts UseTorch. UseTorch
 * consumes the left-hand item every torchEvery seconds. On disable it hides the tool, dims the
 * materials to playerLight only when car exists and is inactive, hides the fire and stops the
 * coroutine.
 */
using UnityEngine;
using System.Collections;

public class HandTorch : MonoBehaviour 
{
	public GameObject handTool;
	public CharacterMotor motor;
	public Material[] groundMaterials;
	
	public float torchEvery = 30.0f;
	public float torchIntensity = 12.0f;
	public float torchExtraDistance = 18.0f;
	
	public float playerLight = 0.5f;
	
	public GameObject car = null;
	public GameObject fire = null;
	public InventoryCollector inventoryCollector = null;

	IEnumerator UseTorch () 
	{	
		// Presumably we need to wait since we just started
		while(true)
		{
			// The wait comes first, so the first item goes torchEvery seconds after lighting, not
			// at once.
			yield return new WaitForSeconds (torchEvery);
			inventoryCollector.ConsumeLeftHand();
		}
	}
	
	//-------------------------------
	void OnEnable()
	{
		if (handTool != null)
		{
			handTool.SetActiveRecursively(true);
		}
		
		// The fire starts hidden and only shows once StartTorch runs.
		DisableFire();
		
		if (!motor.swimming.headUnderwater)
		{
			StartTorch();
		}
	}
	
	//-------------------------------
	void OnDisable()
	{
		if (handTool != null)
		{
			handTool.SetActiveRecursively(false);
		}
		
		EndTorch();
	}

	// User when you hold it again
	public void StartTorch()
	{
		foreach(Material material in groundMaterials)
		{
			material.SetFloat("_TorchIntensity",torchIntensity);
			material.SetFloat("_TorchExtraDistance",torchExtraDistance);
		}
		
		EnableFire();
		
		// Start using
		StartCoroutine("UseTorch");
	}
	
	public void EndTorch()
	{
		if (car != null && !car.active)
		{
			foreach(Material material in groundMaterials)
			{
				material.SetFloat("_TorchIntensity", playerLight);
				// The extra distance is three times the light value: 0.5 gives 1.5.
				material.SetFloat("_TorchExtraDistance", playerLight * 3);
			}
		}
		
		DisableFire();
		
		// Matches the string-named StartCoroutine in StartTorch; stopping by name ends every
		// UseTorch started that way.
		StopCoroutine("UseTorch");
	}
	
	//-----------
	private void EnableFire()
	{
		if (fire != null)
		{
			fire.SetActiveRecursively(true);
		}
	}
	
	//-----------
	private void DisableFire()
	{
		if (fire != null)
		{
			fire.SetActiveRecursively(false);
		}
	}
	
}
