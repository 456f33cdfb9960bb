using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public static class Extensions {
	public static string GetLevelName() {
		return SceneManager.GetActiveScene().name;
	}

	/// <summary>
	/// The object's component of type T, added first when it has none.
	/// </summary>
	public static T GetAddComponent< T >( this GameObject _go ) where T : Component {
		T component = _go.GetComponent< T >();
		return component != null ? component : _go.AddComponent< T >();
	}

	public static float Distance( this GameObject _me, GameObject _go ) {

		// A null target gives infinity, so nearest-object comparisons pass over it.
		if( _go == null ) // если переданный обьект уже умер
			return float.PositiveInfinity;

		var _res = ( _me.transform.position - _go.transform.position ).magnitude; // узнаем дистанцию между ними

		return _res;
	}

	/// <summary>
	/// Returns random element
	/// </summary>
	/// <param name="_collection"></param>
	/// <returns></returns>
	public static object RandomCollectionElement( this ICollection _collection ) {
		// Walks the enumerator to a random index. An empty collection yields null.
		int _randomIndex = UnityEngine.Random.Range( 0, _collection.Count );

		int counter = 0;
		var _enum = _collection.GetEnumerator();
		bool goodToGo = _enum.MoveNext();

		while( goodToGo && counter < _randomIndex )
		{
			counter++;
			goodToGo = _enum.MoveNext();
		}

		return goodToGo ? _enum.Current : null;
	}

	//goes 1 frame later method

	public static IEnumerator WaitOneFrame( this MonoBehaviour mono, Action _method ) {
		yield return new WaitForEndOfFrame();
		_method();
	}

	//goes late method in _time time
	public static void WaitTimeSimple( this MonoBehaviour mono, float _time, Action _method, TimeType _timeType = TimeType.GameTime ) {
		// Starts the coroutine on mono itself. RealTime still fires while timeScale is 0.
		mono.StartCoroutine( mono.WaitTime( _time, _method, _timeType ) ); //усложнение, чтобы при отключенном игр процессе это работало
	}

	// goes late method in _time time
	public static IEnumerator WaitTime( this MonoBehaviour mono, float _time, Action _method, TimeType _timeType = TimeType.GameTime ) {
		if( _timeType == TimeType.RealTime ) {
			yield return new WaitForSecondsRealtime( _time );
		} else {
			yield return new WaitForSeconds( _time );
		}
		_method();
	}



	// вращает вектор на _rotationAngles градусов (3D)
	public static Vector3 RotateByAngles3D( this Vector3 origin, Vector2 _rotationAngles )   // 
	{
		// Pitch (x) turns around the horizontal perpendicular to origin, and yaw (y) turns around
		// the perpendicular to that.
		Vector3 forward = Vector3.Cross( Vector3.up, origin );
		Vector3 up = Vector3.Cross( origin, forward );

		Quaternion rotation = Quaternion.AngleAxis( _rotationAngles.x, forward ) * Quaternion.AngleAxis( _rotationAngles.y, up );

		return rotation * origin;
	}

	// вращает вектор на _rotationAngles градусов (2D)
	public static Vector2 RotateByAngles( this Vector2 origin, float RotationAngles ) {

		Vector3 perpendicular = Vector3.up;
		// Maps the 2D vector onto the XZ plane and turns it about world up. Example: (1,0) by 90
		// gives (0,-1).
		Vector3 normal = new Vector3( origin.x, 0, origin.y );
		Quaternion rotation = Quaternion.AngleAxis( RotationAngles, perpendicular );

		Vector3 rotatedVector = rotation * normal;
		return new Vector2( rotatedVector.x, rotatedVector.z );
	}

	public static Vector2 AbsVectorToNegative( this Vector2 _v ) {
		// Wraps Euler angles above 180 to negatives. Example: 270 becomes -90, and 180 stays 180.
		float _X = _v.x > 180 ? _v.x - 360 : _v.x;
		float _Y = _v.y > 180 ? _v.y - 360 : _v.y;

		return new Vector2( _X, _Y );
	}

	//Plays sound from AudioSource with pos s
	public static void PlaySound( this AudioSource _as, AudioClip _clip, float pos = 0 ) {
		// With sound off, the clip is neither assigned nor played.
		if( MainProcessLogic.instance.postBox.gameData.getSoundState() ) {
			_as.clip = _clip;
			_as.time = pos;
			_as.Play();
		}
	}

	/// <summary>
	/// Search for child by name
	/// </summary>
	/// <param name="current">Current level for search</param>
	/// <param name="name">Name of child</param>
	/// <returns></returns>
	public static Transform SearchHierarchyForChild( this Transform current, string name, bool CaseSensitive = true ) {
		// Depth-first search, checking the current node first. Returns the first match.
		if( CaseSensitive ) {
			if( current.name == name ) {
				return current;
			}
		} else {
			if( current.name.ToLower() == name.ToLower() )
				return current;
		}

		for( int i = 0; i < current.childCount; ++i ) {
			Transform found = SearchHierarchyForChild( current.GetChild( i ), name, CaseSensitive );

			if( found != null ) {
				return found;
			}
		}

		return null;
	}

	/// <summary>
	/// Waits to the end of the frame so a state set this frame is reported. Reads layer 0 only.
	/// </summary>
	public static IEnumerator GetCurrentClipLength( this Animator anim, Action< float > action ) { //plays with 1 frame delay
		yield return new WaitForEndOfFrame();
		action( anim.GetCurrentAnimatorStateInfo( 0 ).length );
	}
}
