/*
 * Lets this debug panel edit an AutoFire's two fire distances. On enable a coroutine polls every
 * 0.3 real-time seconds until an AutoFire is assigned or found on the player, then fills the two
 * fields once. From then on, each frame writes the parsed field values back. The messenger
 * callback pauses game time while the panel is shown and resumes it when hidden.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SmallDebugSettingsPanel : MonoBehaviour {
	public InputField threshold;
	public InputField normal;
	public InputField aimed;
	public AutoFire autofire;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Text that fails to parse, or a still-missing AutoFire, throws here; the empty catch
		// keeps the previous distances.
		try
		{
			autofire.normalFireDistance = Convert.ToSingle(normal.text);
			autofire.aimedFireDistance = Convert.ToSingle(aimed.text);
		} catch {}
	}
	void OnEnable()
	{
		StartCoroutine(InitDebugPanel());
	}
	public void OnMSGStateChange(Messenger _messager)
	{
		UnityEngine.Debug.Log("switched " + _messager.GetlocalShowFlag());
		if (_messager.GetlocalShowFlag())
		{
			Time.timeScale = 0f;
			gameObject.SetActive(_messager.GetlocalShowFlag());
		}
		else
		{
			Time.timeScale = 1f;
			gameObject.SetActive(_messager.GetlocalShowFlag());
		}
	}
	IEnumerator InitDebugPanel()
	{
		while (true) {
			if (autofire != null) {
				normal.text = autofire.normalFireDistance.ToString();
				aimed.text = autofire.aimedFireDistance.ToString();
				yield break;
			}
			GameObject player = MainProcessLogic.GetPlayer(false);
			if (player != null)
			{
				autofire = player.GetComponent<AutoFire>();
			}
			// Real-time waiting still advances while Time.timeScale is 0, which OnMSGStateChange
			// sets whenever the panel is shown.
			yield return new WaitForSecondsRealtime(0.3f);
		}
	}

}
