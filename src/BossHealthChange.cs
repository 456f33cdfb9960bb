/*
 * Shows boss health by resizing this object's RectTransform width in proportion to health over the
 * maximum. SetHealthValue queues target values. A coroutine started in OnEnable animates toward
 * the oldest queued value for about a third of a second, then removes it and moves on. The first
 * value received while no maximum is set becomes the maximum.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BossHealthChange : MonoBehaviour {
    private float MaxHealth = -1;
    private float newWidth = 1f;

    public float DebugValue;
    
    private List<float> ordersToChangeHearts = new List<float>();

    private float oldValue;

    private GameObject healthMask;
    private RectTransform maskRectTransform;

    private float initialoffsetMinX;
    private float initialOffsetMinY;

    private Vector2 initialSize;

    private IEnumerator smoothChange;

    private void Start() {
        GetSizeAndComponetsAtStart();
    }

    private void GetSizeAndComponetsAtStart() {
        healthMask = gameObject;

        maskRectTransform = healthMask.GetComponent<RectTransform>();

        // Captured once in Start; ChangeSize scales this width and keeps the height.
        initialSize = maskRectTransform.rect.size;

        initialoffsetMinX = maskRectTransform.offsetMin.x;
        initialOffsetMinY = maskRectTransform.offsetMin.y;
    }

    public void Initialize(float _maxValue) {
        ordersToChangeHearts = new List<float>();
        MaxHealth = _maxValue;

        oldValue = MaxHealth;
        // Queuing the maximum first makes the first animation run from full to full, so later
        // entries start from a known oldValue.
        ordersToChangeHearts.Add(MaxHealth);

        DebugValue = MaxHealth;
    }

    public void SetHealthValue(float newValue) {       
        if (MaxHealth > 0) {
            newValue = Mathf.Clamp(newValue, 0, MaxHealth);

            ordersToChangeHearts.Add(newValue);
        }
        else {
            // MaxHealth starts at -1, so the first call defines the value that fills the whole
            // bar.
            MaxHealth = newValue;
            Initialize(newValue);
        }
    }

    private IEnumerator SmoothHeartsChange() {
        while (true) {
            if (ordersToChangeHearts.Count > 0) {

                float beginTime = Time.time;

                float endValue = ordersToChangeHearts[0];

                do {
                    yield return new WaitForSeconds(0.03f);
                    // Lerp clamps its factor at 1, so the last tick lands on endValue. For
                    // example, with oldValue 100, endValue 50 and 0.2 s elapsed, the result is 100
                    // + (50 - 100) * 0.6 = 70.
                    float newValue = Mathf.Lerp(oldValue, endValue, (Time.time - beginTime) * 3);
                    ChangeSize(newValue);
                }
                while ((Time.time - beginTime) * 3 < 1);

                if (ordersToChangeHearts.Count > 0) {
                    oldValue = ordersToChangeHearts[0];
                    ordersToChangeHearts.RemoveAt(0);
                }
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    private void OnDisable() {
        StopCoroutine(smoothChange);
    }

    private void OnEnable() {
        smoothChange = SmoothHeartsChange();

        StartCoroutine(smoothChange);
    }

    private void ChangeSize(float _value) {
        Vector2 newVector;


        float newWidth = _value / MaxHealth * initialSize.x;
        newVector = new Vector2(newWidth, initialSize.y);

        maskRectTransform.SetSize(newVector);
    }

    void Update() {

    }
}
