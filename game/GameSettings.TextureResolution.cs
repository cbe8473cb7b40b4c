/*
 * Maps a texture-resolution setting of 1 to 6 onto quality levels 0 to 5, applying expensive
 * changes at once; any other value leaves the current level unchanged.
 */
using UnityEngine;

[System.Serializable]
public partial class GameSettings : MonoBehaviour
{
	public virtual void SetTextureresolution (int resolution)
	{
		if (resolution == 1) {
			
			QualitySettings.SetQualityLevel(0, true);
		}
		if (resolution == 2) {
			
			QualitySettings.SetQualityLevel(1, true);
		}
		if (resolution == 3) {
			
			QualitySettings.SetQualityLevel(2, true);
		}
		if (resolution == 4) {
			
			QualitySettings.SetQualityLevel(3, true);
		}
		if (resolution == 5) {
			
			QualitySettings.SetQualityLevel(4, true);
		}
		if (resolution == 6) {
			
			QualitySettings.SetQualityLevel(5, true);
		}
	}
	
	public virtual void Main ()
	{
	}
}
