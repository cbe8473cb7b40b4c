/*
 * Sets up logging with a UnityAppender at start; non-debug builds also log a startup line.
 */
using UnityEngine;
using Blocksters.Logger;

public class ConfigureLog4net : MonoBehaviour{
	void Start() {
		if (Debug.isDebugBuild) {
			LogManager.Configure(new UnityAppender());
		} else {
			LogManager.Configure(new UnityAppender());
			Level lvl = new Level(10000, "CUSTOM", "CUSTOM");
			Debug.Log("Initialized Logging system " + lvl.DisplayName);
		}
	}

}
