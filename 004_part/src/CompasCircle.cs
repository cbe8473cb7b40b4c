/*
 * Holds compass textures, a player reference and the showMode flag that GUISettingsPC's graphics
 * panel toggles through its Show Compass checkbox.
 */
using UnityEngine;

[System.Serializable]
public class CompasCircle : MonoBehaviour
{
	public Texture2D compasBack;
	public Texture2D compasArrow;
	public Transform player;
	public bool showMode = true;
	private Vector2 compasPosition;
	private Vector2 compasSize;
	private Vector2 rotationPivot;
	
	public virtual void Main ()
	{
	}
	
}
