/*
 * Stand-in for NGUI's UIWidget, the base of everything drawn in the UI: only its colour and the
 * enabled flag (the behaviour's own). Nothing is drawn.
 */
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
}
