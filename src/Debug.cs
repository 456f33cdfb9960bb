/*
 * Wraps UnityEngine.Debug under the same name: each message goes to the Unity console and, when
 * throwToScreen is set, is also passed to MSGR.Message.
 */
using UnityEngine;

public class Debug {



	public static void LogException( System.Exception ex ) {
		LogError( ex.Message );
	}

	/// <summary>
	/// Warnings are logged at plain log level, not as Unity warnings.
	/// </summary>
	public static void LogWarning( string msg ) {
		Log( msg );
	}

	public static void Log( string msg, bool throwToScreen = false, Object sender = null ) {
		if( sender != null ) {
			UnityEngine.Debug.Log( msg, sender );
		} else {
			UnityEngine.Debug.Log( msg );
		}

		if( throwToScreen ) {
			MSGR.Message( msg );
		}

	}

	public static void LogError( object _msg ) {
		LogError( _msg.ToString() );
	}

	/// <summary>
	/// Debug.Break pauses the editor after every error; LogErrorWOPause logs the same way without
	/// pausing.
	/// </summary>
	public static void LogError( string msg, bool throwToScreen = false ) {
		UnityEngine.Debug.LogError( msg );
		UnityEngine.Debug.Break();

		if( throwToScreen ) {
			MSGR.Message( msg );
		}
	}

	public static void LogErrorWOPause( string msg, bool throwToScreen = false ) {
		UnityEngine.Debug.LogError( msg );

		if( throwToScreen ) {
			MSGR.Message( msg );
		}
	}

	public static void DrawRay( Vector3 start, Vector3 dir ) {
		UnityEngine.Debug.DrawRay( start, dir );
	}

	/// <summary>
	/// Draws segments between consecutive corners; fewer than two corners draw nothing.
	/// </summary>
	public static void DrawPolyLine( Vector3[] corners, Color _color ) {
		if( corners.Length < 2 )
			return;

		for( int i = 1; i < corners.Length; ++i ) {
			UnityEngine.Debug.DrawLine( corners[i - 1], corners[i], _color );
		}
	}
}
