/*
 * Replaces the pixels of the assigned texture with the image named by filename when such a file
 * exists. It looks in persistent data first, then on Android in a fixed sdcard folder. Otherwise
 * the texture is left untouched.
 */
using UnityEngine;
using System.Collections;
using System.IO;

// manages custom texture/geometry file loading
public class ThemeManager : MonoBehaviour 
{	
	public Texture2D texture;
	
	public string filename = "textures.png";
	
	/// <summary>
	/// We want to replace textures before they are loaded actually
	/// </summary>
	void Awake()
	{
		// The coroutine starts in Awake, but the pixels only arrive after the WWW yield completes.
		StartCoroutine("ChangeTexture");
	}
	
	IEnumerator ChangeTexture()
	{
		string fullpath = Path.Combine(Application.persistentDataPath, filename);
		string androidPath = System.IO.Path.Combine("/sdcard/BlockStory", filename);
		// The persistent-data file wins when both files exist.
		if(File.Exists(fullpath)) {
			Debug.Log("Loading file "+fullpath+" for texture "+texture.name);
			WWW loader = new WWW("file://"+fullpath);
			yield return loader;
			loader.LoadImageIntoTexture(texture);
		} 
		else if(Application.platform == RuntimePlatform.Android && File.Exists(androidPath)) 
		{
			WWW loader = new WWW("file://"+androidPath);
			yield return loader;
			loader.LoadImageIntoTexture(texture);			
		}
	}
}
