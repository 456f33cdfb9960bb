using System;
using AppodealAds.Unity.Api;
using UnityEngine;

/// <summary>
/// Shows reward videos through the ad service and runs the reward when the video was watched to
/// the end. Lives on the persistent MainProcessLogic object.
/// </summary>
public class Monetization : MonoBehaviour
{
    public enum AD_TYPE
    {
        REVIVE,
        LEVEL_START
    }

    public static Monetization instance;

    void Awake()
    {
        if (instance == null)
            instance = this;
    }

    public void ShowAd(int moneySource, Action successEvent)
    {
        AppMetrica.LoggedEvent("AD показана реклама, источник " + moneySource);
        if (Appodeal.show(Appodeal.NON_SKIPPABLE_VIDEO) && successEvent != null)
            successEvent();
    }

    public void ShowAd(AD_TYPE _type, Action successEvent)
    {
        ShowAd((int)_type, successEvent);
    }
}
