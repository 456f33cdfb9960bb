// Stand-in for the AppMetrica analytics SDK: an analytics service, not rebuilt. Every event is
// written to the log instead of being sent.
using UnityEngine;

public static class AppMetrica
{
    public static void LoggedEvent(string _event, bool _sendNow = true)
    {
        Debug.Log("AppMetrica: " + _event);
    }

    public static void FstSessionLogedEvent(string _event)
    {
        Debug.Log("AppMetrica first session: " + _event);
    }

    public static void TutorSessionLoggedEvent(int _step, string _event)
    {
        Debug.Log("AppMetrica tutorial " + _step + ": " + _event);
    }
}
