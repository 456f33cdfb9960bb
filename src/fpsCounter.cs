/*
 * Shows a smoothed frame rate and each camera's render time in a Text, and has a child panel for
 * setting Application.targetFrameRate. Camera.onPreCull and onPostRender callbacks record each
 * camera's start time and its smoothed duration. Update rebuilds the text from these values, and
 * the callbacks are removed on disable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class fpsCounter : MonoBehaviour {
    private bool initialized;
    private Text myTextComponent;
    private float fps = -1;

    private Dictionary<Camera, float> camerasUtilizationTime = new Dictionary<Camera, float>();
    private Dictionary<Camera, float> camerasBeginTime = new Dictionary<Camera, float>();

    void Start() {
        myTextComponent = GetComponent<Text>();
        Destroy(gameObject);
    }

    void Update() {
        if (!initialized) {
            SubscribeCamera(true);
        }

        // -1 marks no reading yet, and infinity comes from a zero frame time; both reset the
        // estimate to 30.
        if (fps == -1 || fps == float.PositiveInfinity) {
            fps = 30;
        } else {
            // This is a moving average with weight 0.05; for example, at 30 fps a 60 fps frame
            // gives 30 + 0.05 * 30 = 31.5.
            fps = Mathf.Lerp(fps, 1f / Time.unscaledDeltaTime, 0.05f);
        }


        // The text is replaced here, and a line for each camera is then appended to it.
        myTextComponent.text = "FPS: " + Mathf.Round(fps);
        ClearCameras();
        AddAllCamerasUtilization(myTextComponent);
    }

    public void OnFPSClick(){
        RectTransform panel;
        // The settings panel is the first child of this object.
        panel = GetComponent<RectTransform> ().GetChild (0) as RectTransform;

        if (panel.gameObject.activeInHierarchy) {
            return;
        }

        panel.gameObject.SetActive (true);
        panel.Find ("InputField").GetComponent<InputField> ().text = Application.targetFrameRate.ToString ();
    }

    public void ClosePanel(){
        RectTransform panel;
        panel = GetComponent<RectTransform> ().GetChild (0) as RectTransform;
        panel.gameObject.SetActive (false);
    }

    public void Ok() {
        RectTransform panel;
        panel = GetComponent<RectTransform>().GetChild(0) as RectTransform;

        int value;
        if (!int.TryParse(panel.Find("InputField").GetComponent<InputField>().text, out value))
            value = Application.targetFrameRate;

        // -1 is kept as it is, while 0 or any other negative number becomes 1; for example, "0"
        // gives 1. Text that does not parse keeps the current rate.
        if (value < 1 && value != -1) {
            value = 1;
        }

        Application.targetFrameRate = value;

        ClosePanel();
    }

    private void OnDisable () {
		SubscribeCamera (false);
	}

	private void OnRenderBegin (Camera _cam) {
		float timeToBegin = Time.realtimeSinceStartup;

		if (!camerasBeginTime.ContainsKey (_cam)) {
			camerasBeginTime.Add (_cam, 0);
		}

		camerasBeginTime [_cam] = timeToBegin;
	}

	private void OnRenderEnd (Camera _cam) {
		if (!camerasUtilizationTime.ContainsKey (_cam)) {
			camerasUtilizationTime.Add (_cam, 0);
		}

		if (!camerasBeginTime.ContainsKey (_cam)) {
			camerasBeginTime.Add (_cam, 0);
		}

		float beginTime = camerasBeginTime [_cam];

		float result = camerasUtilizationTime [_cam];
		// Time from pre-cull to post-render in milliseconds, averaged with weight 0.08 and rounded
		// to 0.1 ms; for example, a previous 5.0 and a 10 ms sample give 5.4.
		result = Mathf.Lerp (result, (Time.realtimeSinceStartup - beginTime) * 1000, 0.08f);
		result = Mathf.Round (result * 10) / 10;
		camerasUtilizationTime [_cam] = result;
    }

	private void SubscribeCamera (bool _state) {
		if (_state) {
			// The initialized flag stops Update from adding the callbacks again every frame.
			if (initialized) {
				return;
			}

			Camera.onPreCull += OnRenderBegin;
			Camera.onPostRender += OnRenderEnd;

			initialized = true;
		}
		else {
			initialized = false;

			Camera.onPreCull -= OnRenderBegin;
			Camera.onPostRender -= OnRenderEnd;

			camerasUtilizationTime.Clear ();
			camerasBeginTime.Clear ();
		}
	}

	private void AddAllCamerasUtilization (Text _text) {
		foreach (KeyValuePair<Camera, float> pair in camerasUtilizationTime) {
			_text.text += "\n" + pair.Key.gameObject.name + " " + pair.Value + " ms";
		}
	}

	private void ClearCameras () {
        //помилка в тому, що камер більше немає, і вони кудись зникли. Тому в рантаймі йде очищення
        //цих камер
        try{
            // Clearing during the loop makes the next step of the enumeration throw; the empty
            // catch absorbs this, which ends the loop.
            foreach (KeyValuePair<Camera, float> pair in camerasBeginTime) {
                if (pair.Key == null) {
                    camerasBeginTime?.Clear();
                    camerasUtilizationTime?.Clear();
                }
            }
        }catch{
        }     
    }
}
