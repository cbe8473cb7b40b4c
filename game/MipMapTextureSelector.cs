/*
 * Builds a texture the size of sampleTexture in which every mip level is filled with one flat gray
 * value encoding that level's number. It assigns this texture as _MipMap on each listed material.
 */
using UnityEngine;
using System;

// this scripts sets up mip-level texture used for terrain rendering
public class MipMapTextureSelector : MonoBehaviour 
{
	/** array of materials which need to use this texture*/
	public Material[] materials;
	
	/** texture whose size is used for the generated mip-level texture */
	public Texture2D sampleTexture;
	
	/** Helper to fill every index of the given array with one color */
	private void fillArray(Color color, Color[] array) 
	{
		for(int i=0; i<array.Length; i++) {
			array[i] = color;
		}
	}

	/** Helper function to compute floor(log2 x) */
	public static int log2(int x) 
   	{
      if (x <= 0) throw new ArgumentException("" + x + " <= 0");
      // Counts right shifts until w reaches zero. For example, 8 shifts four times giving 3, and 9
      // also gives 3.
      int w = x, n = -1;
      while (w > 0) {
         w >>= 1;
         n++;
      }
      return n;
   }

	/** Generates texture which contains mip-levels. It fills in every mip-map color 
	  level for given source texture. */
	private Texture2D createTexture() 
	{
		Texture2D texture = new Texture2D(sampleTexture.width, sampleTexture.height, 
		                                  TextureFormat.ARGB32, true);		
		int x = sampleTexture.width;
		int y = sampleTexture.height;			
		int level = 0;
		// Levels past maxlog2, which is one below the width's log2, store maxlog2. For example,
		// width 256 gives 7, so level 9 stores 7/32.
		int maxlog2 = log2(x)-1;
		// Halves both sides each pass, visiting level 0 and then each smaller level while both
		// sides stay above zero.
		while (x > 0 && y > 0) 
		{				
			Color[] colors = new Color[x*y];						
			float lambda = (level > maxlog2 ? maxlog2 : level)/32.0f;			
			fillArray(new Color(lambda, lambda, lambda, lambda), colors);
			texture.SetPixels(colors, level++);
			x>>=1;
			y>>=1;
		}
		texture.wrapMode = TextureWrapMode.Repeat;
		// updateMipmaps false keeps the hand-filled levels, and makeNoLongerReadable true drops
		// the CPU copy.
		texture.Apply(false, true);
		return texture;
	}	

	// Use this for initialization
	void Start () 
	{
		Texture2D texture = createTexture();
		foreach(Material material in materials) 
		{
			material.SetTexture("_MipMap", texture);
		}
	}
}
