using UnityEngine;

public class TargetScript : MonoBehaviour {
	public TextMesh text;
	public GameObject view;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		text.transform.LookAt(view.transform);
		text.transform.Rotate(new Vector3(0f, 180f, 0f));
		text.text = (text.transform.position - view.transform.position).magnitude.ToString();
	}
}
