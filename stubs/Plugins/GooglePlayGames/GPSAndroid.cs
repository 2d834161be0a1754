// Stand-in for the native Android bridge to Google Play Services (GPSAndroid, GPSCallback): sign-in
// succeeds with a local player; the last share is kept for the run.
using System;

public static class GPSCallback
{
    public static event Action SignedInEvent;
#pragma warning disable 67
    public static event Action<string> SignInErrorEvent;
#pragma warning restore 67
    internal static void SignedIn() { SignedInEvent?.Invoke(); }
}

public static class GPSAndroid
{
    static bool connected;
    public static string lastShare;

    public static void Init() { }
    public static void SignIn() { connected = true; GPSCallback.SignedIn(); }
    public static void SignOut() { connected = false; }
    public static bool IsConnected() => connected;
    public static string PlayerName() => connected ? "Player" : string.Empty;
    public static void ReportAchiev(string id) { }
    public static void ReportScore(string id, long score) { }
    public static void Share(string message, string url) { lastShare = message + " " + url; }
    public static void ShowLeaderboards() { }
    public static void ShowAchievs() { }
}
