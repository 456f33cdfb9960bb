/*
 * Logs "Enter" and "Exit" whenever a collider enters or leaves this object's trigger.
 */
using UnityEngine;


	public class Cube : MonoBehaviour
	{

		private void OnTriggerEnter(Collider _collider)
		{
			Debug.Log("Enter");
		}

		private void OnTriggerExit(Collider _collider)
		{
			Debug.Log("Exit");
		}
	}
