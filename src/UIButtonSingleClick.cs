/*
 * Button that accepts one click per clickDelay. Each accepted click submits and blocks further
 * clicks until a timed callback clears the block.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Security.Policy;
using UnityEngine.UI;

public class UIButtonSingleClick : UnityEngine.UI.Button {
    public float clickDelay = 0.5f;
    bool canClick = true;

    public override void OnPointerClick(PointerEventData eventData) {
        if (canClick) {
            OnSubmit(eventData);
            canClick = false;

            // Coroutines can't run on inactive objects, so when the button is inactive, OnEnable
            // clears the block instead.
            if (GetComponent<Button>().IsActive())
                StartCoroutine(Extensions.WaitTime(this, clickDelay, () => { canClick = true; }, TimeType.GameTime
                ));
        }
    }

    protected override void OnEnable () {
        base.OnEnable();
        canClick = true;
    }

}
