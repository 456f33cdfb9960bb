/*
 * Scales its object each frame to a diameter of twice searchRadius. On F6 it logs how many
 * non-trigger colliders lie within that radius, and their names.
 */
using UnityEngine;


	public class ScriptForDebug : MonoBehaviour
	{
		private Collider[] _colliders = new Collider[4];

		public float searchRadius = 4f;
		// Use this for initialization
		void Awake ()
		{
		}

		void Start ()
		{
		}

		// Update is called once per frame
		void Update ()
		{
		    transform.localScale = Vector3.one * searchRadius * 2;
            if (Input.GetKeyDown(KeyCode.F6))
			{
				CollidersCheck ();
			}
		}

		void CollidersCheck ()
        {
            // Only four colliders fit the buffer, so hitCount stays at 4 or less even when more
            // overlap.
            int hitCount = Physics.OverlapSphereNonAlloc(transform.position, searchRadius, _colliders, Physics.AllLayers , QueryTriggerInteraction.Ignore);

            Debug.Log("size " + hitCount);
			for (int i = 0; i < hitCount; i++)
			{
				Debug.Log (_colliders [i].transform.name);
			}
		}
	}
