/// <summary>
/// Static game counters plus the session count, which is read live from Global.
/// </summary>
public static class SessionInfo
{
    public static int GameCounter = 0;
    public static int GameCounterForAd = 0;
    public static int Session
    {
        get
        {
            return Global.SessionsCount;
        }
    }
}
