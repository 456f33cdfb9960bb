/*
 * Animates a health bar by moving the left edge of this object's RectTransform. SetHealthValue
 * queues clamped target values. A coroutine started in OnEnable takes the oldest target, eases
 * toward it from the last value reached, then removes it, so quick hits play one after another. A
 * call made before any maximum is set treats its value as the maximum.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HealthChange : MonoBehaviour{

    /// <summary>
    /// -1 means no maximum yet; SetHealthValue checks for a positive value.
    /// </summary>
    private float MaxHealth = -1;
    public float DebugValue;
    
    private float oldValue;
    private float newWidth = 1;
    
    private GameObject healthMask;
    private RectTransform maskRectTransform;
    private float initialSize;
    private float initialoffsetMinX;
    private float initialOffsetMinY;
    
    List<float> ordersToChangeHearts = new List<float>();
    private IEnumerator smoothChange;

    void Start()
    {
        GetSizeAndComponetsAtStart();
    }

    void GetSizeAndComponetsAtStart()
    {
        healthMask = gameObject;
        maskRectTransform = healthMask.GetComponent<RectTransform>();
        initialSize =  maskRectTransform.rect.size.x;
        initialoffsetMinX =  maskRectTransform.offsetMin.x;
        initialOffsetMinY= maskRectTransform.offsetMin.y;
    }

    public void Initialize(float _maxValue)
    {
        ordersToChangeHearts = new List<float>();
        MaxHealth = _maxValue;
        oldValue = MaxHealth;
        // Queuing the maximum makes the first animation run from max to max, so the bar starts
        // full.
        ordersToChangeHearts.Add(MaxHealth);
        DebugValue = MaxHealth;
    }

    public void SetHealthValue(float newValue)
    {
        if(MaxHealth > 0)
        {
            newValue = Mathf.Clamp(newValue, 0, MaxHealth);
            ordersToChangeHearts.Add(newValue);
        }
        else
        {
            MaxHealth = newValue;
            Initialize(newValue);
        }
    }

    IEnumerator SmoothHeartsChange()
    {
        while(true)
        {
            if(ordersToChangeHearts.Count > 0)
            {
                float beginTime = Time.time;
                float endValue = ordersToChangeHearts[0];

                do
                {
                    yield return new WaitForSeconds(0.03f);
                    // t is elapsed seconds times 6, so each change takes about 1/6 s (roughly six
                    // updates at 0.03 s steps); Lerp clamps t at 1.
                    float newValue = Mathf.Lerp(oldValue, endValue, (Time.time - beginTime) * 6);
                    ChangeSize(newValue);
                } 
                while((Time.time - beginTime) * 6 < 1);
                if(ordersToChangeHearts.Count >0)
                {
                    oldValue = ordersToChangeHearts[0];
                    ordersToChangeHearts.RemoveAt(0);
                }
            }
            // Waits 0.1 s between targets and while the queue is empty.
            yield return new WaitForSeconds(0.1f);
        }
    }

    void OnDisable()
    {
        StopCoroutine(smoothChange);
    }

    void OnEnable()
    {
        smoothChange = SmoothHeartsChange();
        StartCoroutine(smoothChange);
    }

    void ChangeSize(float _value)
    {
        // offsetMin.x becomes minus value/max times the starting width: with max 100, width 200
        // and value 50, it is -100.
        float addPointsToChange = _value / MaxHealth * initialSize;

        maskRectTransform.offsetMin = new Vector2(-addPointsToChange, initialOffsetMinY);
    }

    void Update()
    {
        
    }
}
