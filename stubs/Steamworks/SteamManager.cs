// Stand-in for Steamworks.NET's SteamManager script: only Initialized. There is no Steam client
// here; the stand-in platform (SteamUserStats, SteamUtils, callbacks) is always up, so it answers
// true.
public static class SteamManager
{
    public static bool Initialized
    {
        get { return true; }
    }
}
