/*
 * Has only an empty Start, so it does nothing at run time.
 */
using UnityEngine;

public class Version : MonoBehaviour {

	void Start () {
		
	}
}
