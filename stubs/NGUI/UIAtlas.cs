/*
 * Stand-in for NGUI's UIAtlas, the component on a prefab that holds the sprites of one texture.
 * The game only passes atlases around (an item's icon atlas, a sprite's atlas) and names sprites
 * in them by string, so it holds nothing.
 */
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
