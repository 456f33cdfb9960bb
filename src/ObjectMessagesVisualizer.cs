/*
 * Keeps a static instance, set by the first instance to wake, and a fixed buffer of 256 message
 * strings.
 */
using UnityEngine;


	public class ObjectMessagesVisualizer : MonoBehaviour
	{
		private static ObjectMessagesVisualizer instance;
		private const int MAX_MESSAGES = 256;
		public string[] messages = new string[MAX_MESSAGES];
		public GameObject[] objectPull;
		private int counter;
		private int ptr;

		private void Awake ()
		{
			if (instance == null)
			{
				instance = this;
			}
		}

		public static void ThrowMessage (GameObject _go, string _msg, bool _throwToScreen = false)
		{
		}
	}
