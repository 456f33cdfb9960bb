/*
 * Fades a full-screen black Image in or out with a coroutine; enabling the object starts a fade
 * from opaque to clear, and Fade restarts it in either direction after stopping any fade already
 * running.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class BlackScreenFader : MonoBehaviour {

    private Image image;
    private float alpha;

    private int direction;

    private IEnumerator coroutine;

    float speedModifer = 1.0f;

    private void OnEnable() {
        Fade();
    }

    private void OnDisable() {
        StopCoroutine(coroutine);
    }

    public void Fade(bool _fadeDirection = true, float _speedModifier = 1.0f) {
        speedModifer = _speedModifier;
        image = GetComponent<Image>();
        image.enabled = true;
        // true fades out of black: alpha starts at 1 and falls, and the image is disabled once it
        // reaches 0.
        if (_fadeDirection) {
            alpha = 1;
            direction = -1;
        } else {
            alpha = 0;
            direction = 1;
        }

        if (coroutine != null)
            StopCoroutine(coroutine);
        coroutine = FadeProcess();

        StartCoroutine(coroutine);
    }

    private IEnumerator FadeProcess() {
        float startTime = Time.time;
        while (true) {
            image.color = new Color(0, 0, 0, alpha);

            float elapsedTime = Time.time - startTime;

            // The step grows with elapsed time, so the fade speeds up: at speed 1 and one second
            // in, each 0.02 s tick moves alpha by 0.03.
            alpha += elapsedTime * 0.03f * direction * speedModifer;
            yield return new WaitForSeconds(0.02f);

            if (direction < 0 && alpha <= 0) {
                break;
            }

            if (direction > 0 && alpha >= 1) {
                break;
            }
        }
        if (direction < 0) {
            image.enabled = false;
        }
    }
}
