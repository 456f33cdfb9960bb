/*
 * Forwards static time properties to UnityEngine.Time under the same names; only timeScale can be
 * set, and setting it changes Unity's global time scale.
 */
using UnityEngine;

public class Time {

	//override all 

	// Generic Properties
	public static float timeScale { get { return UnityEngine.Time.timeScale; } set { UnityEngine.Time.timeScale = value; } }

	/// <summary>
	/// Scaled by timeScale; unscaledDeltaTime and unscaledTime ignore it.
	/// </summary>
	public static float deltaTime { get {return UnityEngine.Time.deltaTime; } }

	public static float fixedDeltaTime { get { return UnityEngine.Time.fixedDeltaTime; } }

	public static float unscaledDeltaTime { get { return UnityEngine.Time.unscaledDeltaTime; } }

	public static float time { get { return UnityEngine.Time.time; } }

	public static float unscaledTime { get { return UnityEngine.Time.unscaledTime; } }

	public static float realtimeSinceStartup { get { return UnityEngine.Time.realtimeSinceStartup; } }

	public static int frameCount { get { return UnityEngine.Time.frameCount; } }

	/// <summary>
	/// Upper bound Unity places on a single frame's deltaTime.
	/// </summary>
	public static float maximumDeltaTime { get { return UnityEngine.Time.maximumDeltaTime; } }
}
