/*
 * Handlers that apply graphics and sound choices directly to shaders, the audio listener, the main
 * camera and global render settings. Each takes one value and keeps no state.
 */
using UnityEngine;

public class MenuSettings : MonoBehaviour {
	public Shader earthShader;
	public Shader waterShader;
	public Shader selectorShader;
	
	public Material[] skyboxMaterials;
	
	void SetTerrainLOD(int lod){
		earthShader.maximumLOD = lod;
	}

	void SetWaterLOD(int lod){
		waterShader.maximumLOD = lod;
	}

	void SetVolume(float v){
		AudioListener.volume = v;
	}

	void SetViewDistance(float v){
		Camera.main.farClipPlane = v;
	}

	/// <summary>
	/// Fog turns off once density is at or below 0.0001, so a value of zero disables fog instead of
	/// rendering it invisibly.
	/// </summary>
	void SetFog(float v){
		RenderSettings.fogDensity = v;
		RenderSettings.fog = RenderSettings.fogDensity > 0.0001;
	}

	void SetSelectorLOD(int lod){
		selectorShader.maximumLOD = lod;
	}
	
	/// <summary>
	/// lod is used as an array index, so it must lie within skyboxMaterials.
	/// </summary>
	void SetSkyboxLOD(int lod){
		RenderSettings.skybox = skyboxMaterials[lod];
	}	
}
