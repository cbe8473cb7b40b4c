/*
 * Runs an Escape-key pause menu for the PC build and a graphics options panel. Three flags choose
 * what OnGUI draws (playing, main menu or graphics panel), and the buttons switch them in pairs.
 * Leaving or entering the game also broadcasts PauseGame or ResumeGame to the Player-tagged
 * object. Slider values live in fields: Update copies the view distance to the main camera's far
 * clip plane every frame while the graphics options panel is open, while the chunk distances reach
 * the Terrain-tagged object only when Apply is pressed.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(CompasCircle))]
public class GUISettingsPC : MonoBehaviour
{
	/// <summary>
	/// Fetched in Start, and RequireComponent ensures it exists; the graphics panel toggles its
	/// showMode.
	/// </summary>
	private CompasCircle compas;
	public Shader earthShader;
	public Shader waterShader;
	public Shader selectorShader;
	/// <summary>
	/// View distance in metres, kept between 10 and 300 by its slider.
	/// </summary>
	private float fielwiev = 300;
	/// <summary>
	/// Chunk load distances in metres, held here until Apply sends them; the sliders allow 20-250
	/// horizontally and 20-150 vertically.
	/// </summary>
	private int horDistance = 150;
	private int verDistance = 100;
	/// <summary>
	/// Exactly one of these three flags is true at a time, because every button sets one flag and
	/// clears another.
	/// </summary>
	private bool gameMode = true;
	private bool graphicOptionsMode;
	private bool optionsMode;
	
	public virtual void Start ()
	{
		compas = (CompasCircle)this.GetComponent(typeof(CompasCircle));
		// Each shader's LOD ceiling starts at the top of its slider range, so the game opens at
		// the highest quality.
		earthShader.maximumLOD = 500;
		waterShader.maximumLOD = 400;
		selectorShader.maximumLOD = 400;
	}
	
	public virtual void Update ()
	{
		if (graphicOptionsMode) {
			Camera.main.farClipPlane = fielwiev;
		}
	}
	
	public virtual void OnGUI ()
	{
		// GetKey stays true while the key is held, but only the first frame acts, because gameMode
		// is cleared at once.
		if (gameMode && Input.GetKey(KeyCode.Escape)) {
			gameMode = false;
			optionsMode = true;
			GameObject.FindWithTag("Player").BroadcastMessage("PauseGame", SendMessageOptions.DontRequireReceiver);
		}
		if (optionsMode) {
			GUILayout.BeginHorizontal();
			// Screen.height / 4 is integer division; for example, a height of 1080
			// gives buttons 270 wide and 108 high.
			if (GUILayout.Button("Resume", GUILayout.Width(Screen.height / 4), GUILayout.Height(Screen.height / 10))) {
				gameMode = true;
				optionsMode = false;
				GameObject.FindWithTag("Player").BroadcastMessage("ResumeGame", SendMessageOptions.DontRequireReceiver);
			}
			if (GUILayout.Button("Graphics Options", GUILayout.Width(Screen.height / 4), GUILayout.Height(Screen.height / 10))) {
				optionsMode = false;
				graphicOptionsMode = true;
			}
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			if (GUILayout.Button("Exit Game", GUILayout.Width(Screen.height / 4), GUILayout.Height(Screen.height / 10))) {
				Application.Quit();
			}
			GUILayout.EndHorizontal();
		}
		if (graphicOptionsMode) {
			GUILayout.BeginHorizontal("box");
			if (GUILayout.Button("<< Back", GUILayout.Width(Screen.height / 4), GUILayout.Height(Screen.height / 10))) {
				optionsMode = true;
				graphicOptionsMode = false;
			}
			if (GUILayout.Button("Low Quality", GUILayout.Width(Screen.height / 4), GUILayout.Height(Screen.height / 10))) {
				// Quality levels are indices into the project's quality list, so 0 picks the first
				// entry and 5 the sixth.
				QualitySettings.SetQualityLevel(0);
			}
			if (GUILayout.Button("Good Quality", GUILayout.Width(Screen.height / 4), GUILayout.Height(Screen.height / 10))) {
				QualitySettings.SetQualityLevel(5);
			}
			if (GUILayout.Button("Apply", GUILayout.Width(Screen.height / 4), GUILayout.Height(Screen.height / 10))) {
				// The distances are sent before SetVisibleRadius, so a receiver has both values
				// when it recomputes; DontRequireReceiver makes an unhandled message do nothing.
				GameObject.FindWithTag("Terrain").SendMessage("ApplyHorDistance", horDistance, SendMessageOptions.DontRequireReceiver);
				GameObject.FindWithTag("Terrain").SendMessage("ApplyVerDistance", verDistance, SendMessageOptions.DontRequireReceiver);
				GameObject.FindWithTag("Terrain").SendMessage("SetVisibleRadius", SendMessageOptions.DontRequireReceiver);
			}
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal("box");
			compas.showMode = GUILayout.Toggle(compas.showMode, "Show Compass");
			GUILayout.EndHorizontal();
			GUILayout.BeginVertical("box");
			GUILayout.Label("View Distance " + fielwiev + " Meters");
			// The new value takes effect in the next Update, when it is copied to the far clip
			// plane.
			fielwiev = GUILayout.HorizontalSlider(fielwiev, 10.0f, 300.0f);
			GUILayout.Label("Terrain Quality " + earthShader.maximumLOD);
			// The slider returns a float that the cast truncates, so the ceiling moves in whole
			// steps between 200 and 500.
			earthShader.maximumLOD = (int)GUILayout.HorizontalSlider(earthShader.maximumLOD, 200.0f, 500.0f);
			GUILayout.Label("Water Quality " + waterShader.maximumLOD);
			waterShader.maximumLOD = (int)GUILayout.HorizontalSlider(waterShader.maximumLOD, 200.0f, 400.0f);
			GUILayout.Label("Selector Quality " + selectorShader.maximumLOD);
			selectorShader.maximumLOD = (int)GUILayout.HorizontalSlider(selectorShader.maximumLOD, 100.0f, 400.0f);
			GUILayout.Label("Chunks Horisontal Load Distance " + horDistance + " Meters");
			horDistance = (int)GUILayout.HorizontalSlider(horDistance, 20, 250);
			GUILayout.Label("Chunks Vertical Load Distance " + verDistance + " Meters");
			verDistance = (int)GUILayout.HorizontalSlider(verDistance, 20, 150);
			GUILayout.Label("Click Apply button to apply Chunks Distance settings");
			GUILayout.EndVertical();
		}
	}
	
	public virtual void Main ()
	{
	}
	
}
