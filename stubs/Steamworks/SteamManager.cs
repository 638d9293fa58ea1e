// Stand-in for Steamworks.NET's SteamManager helper: reports whether the stand-in Steam API started.
public static class SteamManager
{
    public static bool Initialized { get; } = Steamworks.SteamAPI.Init();
}
