/// <summary>
/// Puts the messages that Debug.Log sends to the screen into the static message line.
/// </summary>
public static class MSGR
{
    public static void Message(string _msg)
    {
        OnScreenMessager.StaticMessage(_msg, UnityEngine.Color.white);
    }
}
