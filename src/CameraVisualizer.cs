/*
 * Caches the attached Camera at Start; the quads array and the gizmo hook hold no logic.
 */
using UnityEngine;


	public class CameraVisualizer : MonoBehaviour
	{
		private Camera _camera;
		public Transform[] quads;

		void Start ()
		{
			_camera = GetComponent <Camera> ();
		}

		void Update ()
		{
		}

		void OnDrawGizmos ()
		{
		}
	}
