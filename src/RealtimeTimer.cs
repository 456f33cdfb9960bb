using System;
using System.Collections;
using UnityEngine;

public class RealtimeTimer : MonoBehaviour
{
    /// <summary>
    /// One energy point per 600 seconds.
    /// </summary>
    const double EnergyRefillSpeed = 1.0 / 600;
    /// <summary>
    /// A full accumulator of 1 drains in six seconds.
    /// </summary>
    const double WeaponDemoTimerSpeed = 1.0f / 6;
    const int EnergyMax = 5;

    IMainMenuView view;

    public MarketView marketView;

    /// <summary>
    /// Zero means there has been no previous check. The first tick then only records the time,
    /// without refilling.
    /// </summary>
    double LastTimeChecked = 0d;
    double EnergyAccumulator = 0d;
    double WeaponDemoAccumulator = 1d;

    /// <summary>
    /// A single one-second wait is reused on every tick.
    /// </summary>
    WaitForSeconds waitForSeconds = new WaitForSeconds(1.0f);
    int Energy = 0;
    bool isActive = false;
    string universalTime;


    /// <summary>
    ///  Init method
    /// </summary>
    public void init(MainMenuView view, double timerLastTimeChecked) {
        this.view                  = view;
        this.LastTimeChecked       = timerLastTimeChecked;
        this.isActive              = true;
        StartCoroutine(doTimer());

    }

    public void startWeaponDemo() {
        StartCoroutine("doWeaponDemoTimer");
    }

    /// <summary>
    /// Don't use the Time.realtimeSinceStartup variables  
    /// because when you put the app to sleep, that variable
    ///  seems to stop registering the passage of time.
    /// </summary>
    double TimeInSeconds() {
        // Seconds counted from a fixed base. Only differences between readings are used, so saved
        // values must share this same base.
        DateTime utcBaseTime = new DateTime(1970, 1, 1, 8, 0, 0, DateTimeKind.Utc);
        universalTime = utcBaseTime.ToUniversalTime().ToString();
        double t = (DateTime.UtcNow - utcBaseTime).TotalSeconds;
        return t;
    }
    /// <summary>
    /// get time in human readable format
    /// </summary>
    public static string getTimeFormatted(double timeInSeconds) {
        // Works in hundredths. For example, 125.7 s gives 12570, so minutes = 2 and seconds = 570
        // / 100 = 5, shown as "02:05".
        int seconds = (int)(timeInSeconds * 100);
        int minutes = seconds / 6000; // how many minutes in seconds
        seconds = (seconds % 6000) / 100; //how many seconds left after calculating minutes
        string fmt = string.Format("{0:00}:{1:00}", minutes, seconds);
        return fmt;
    }

    /// <summary>
    /// Ticks once a second for the object's lifetime. It does nothing unless init has set isActive.
    /// </summary>
    IEnumerator doTimer() {
        double saveTimeTimer = 0d; //used to trigger energy time save automatically every 10 seconds
        if (isActive == true) {
            while (true) { //infinity
                double TimeNow = TimeInSeconds();
                double TimeDelta = 0d;
                if (LastTimeChecked != 0d) { //do refill
                    //Calculate the time elapsed since the last update
                    TimeDelta = TimeNow - LastTimeChecked;
                    // Fractional energy carries over. For example, 900 s adds 1.5, so one point is
                    // granted and 0.5 is kept.
                    EnergyAccumulator += TimeDelta * EnergyRefillSpeed;
                    int numToAdd = (int)EnergyAccumulator;
                    if (numToAdd > 0) {
                        view.addEnergy(numToAdd);
                        EnergyAccumulator -= numToAdd;
                    }
                }
                LastTimeChecked = TimeNow;
                // The label shows seconds built up toward the next point. For example, an
                // accumulator of 0.5 gives 300 s, shown as "05:00".
                this.view.saveEnergyTimerLastTimeChecked(LastTimeChecked, getTimeFormatted(EnergyAccumulator / EnergyRefillSpeed) + " / 10:00"); // total seconds to minutes display - ex: 60 seconds are 1 minute...
                // saveTimeTimer starts at zero, so the first tick always saves. After that, saves
                // happen at most every ten seconds.
                if (TimeNow - saveTimeTimer > 10) {
                    saveTimeTimer = TimeNow;
                    (this.view as MainMenuView).presenter.saveEnergyTimerLastTimeChecked(LastTimeChecked);
                }
                yield return waitForSeconds;
            }
        }
    }

    public void resetWeaponDemoTimer() {
        // Stopping by name only affects a coroutine that was started with the same string.
        this.StopCoroutine("doWeaponDemoTimer");
        marketView.testModeFinished();
        // Refills the demo to its full six seconds.
        WeaponDemoAccumulator = 1d;
    }

    IEnumerator doWeaponDemoTimer() {
        if (isActive == true) {
            while (true) {
                double TimeNow = TimeInSeconds();
                double TimeDelta = 0d;
                if (LastTimeChecked != 0d) {
                    //Calculate the time elapsed since the last update
                    TimeDelta = TimeNow - LastTimeChecked;
                    WeaponDemoAccumulator -= TimeDelta * WeaponDemoTimerSpeed;
                    // At zero or below, the demo ends and the accumulator is reset.
                    if (WeaponDemoAccumulator <= 0) {
                        resetWeaponDemoTimer();
                    }
                }
                this.view.saveWeaponDemoTimerLastTimeChecked(LastTimeChecked, getTimeFormatted(WeaponDemoAccumulator / WeaponDemoTimerSpeed));
                yield return waitForSeconds;
            }
        }
    }
}
