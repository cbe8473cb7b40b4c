/*
 * Computes the UV rectangle of every tile in an atlas of HorizontalTextures by VerticalTextures
 * cells and hands the table to MeshBuilder. It also sets the shrunken tile size on the material.
 * Padding shrinks each tile by that fraction and centers it in its cell. For example, 16 columns
 * with Padding 0.1 give a width of 0.05625 and a margin of 0.003125 on each side.
 */
using UnityEngine;
using Blocksters.Terrain.renderer;

public class AtlasLoader : MonoBehaviour 
{
	public int HorizontalTextures;
	public int VerticalTextures;
	public Material material;
	public float Padding;
	
	void Start () 
	{
		float TextureWidthUV = 1.0f/HorizontalTextures*(1.0f-Padding);
		float TextureHeightUV = 1.0f/VerticalTextures*(1.0f-Padding);
		var size = new Vector4(TextureWidthUV, TextureHeightUV, 0, 0);
		material.SetVector("_TextureSize", size);
		var textureUv = new Rect[HorizontalTextures*VerticalTextures];
		for(int y=0;y<VerticalTextures;y++)
		{
			for(int x=0; x<HorizontalTextures;x++) 
			{
				// Row-major index: row y starts at y times HorizontalTextures.
				int idx = y*HorizontalTextures+x;
				float cellWidth = 1.0f/HorizontalTextures;
				float cellHeight = 1.0f/VerticalTextures;
				float gridU = (float)x/HorizontalTextures;
				float gridV = (float)y/VerticalTextures;
				float textureUvX = gridU + (cellWidth - TextureWidthUV)/2;
				float textureUvY = gridV + (cellHeight - TextureHeightUV)/2;
				textureUv[idx] = new Rect(textureUvX, textureUvY, TextureWidthUV, TextureHeightUV);
			}
		}
		MeshBuilder.textureUv = textureUv;
	}	
}
