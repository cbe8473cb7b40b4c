/*
 * Forwards log messages to Unity's console, picking error, warning or plain log by level; a null
 * level is reported as a warning.
 */
using System;
using Blocksters.Logger;
using UnityEngine;

public class UnityAppender : IAppender {
	public virtual void Log(Type type, Level level, object message, System.Exception ex) {
		if (level == null) {
			Debug.LogWarning("got null level with message " + message);
			return;
		}

		// Levels compare by ordering, so anything at or above Error is logged as an error.
		if (level >= Level.Error) {
			Debug.LogError(message);
		} else if (level >= Level.Warn) {
			Debug.LogWarning(message);
		} else {
			Debug.Log(message);
		}
	}
}
