/*
 * Makes this camera render full bright and without fog by overriding the global render settings
 * just before it renders. It puts them back right after, so other cameras still get the scene's
 * own fog and ambient light.
 */
using UnityEngine;

[AddComponentMenu("Day-Night Cycle/SkyCameraController")]
[RequireComponent(typeof(Camera))]
public class SkyCameraController : MonoBehaviour
{
	/// <summary>
	/// These hold the global values between the two callbacks and are overwritten on every
	/// pre-render.
	/// </summary>
	private bool _isFogEnabled;
	private Color _ambientLight;

	// Called before the sky-only render pass
	public void OnPreRender()
	{
		//Cache the original states, which we will restore later
		_isFogEnabled = RenderSettings.fog;
		_ambientLight = RenderSettings.ambientLight;
		//Make sure the skybox will aways render full bright
		RenderSettings.fog = false;
		RenderSettings.ambientLight = new Color(1.0f, 1.0f, 1.0f);
	}
	
	// Called after the sky-only render pass
	public void OnPostRender()
	{
		//Restore the original states
		RenderSettings.fog = _isFogEnabled;
		RenderSettings.ambientLight = _ambientLight;
	}
}
