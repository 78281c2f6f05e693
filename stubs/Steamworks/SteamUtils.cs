// Stand-in for Steamworks.SteamUtils: only GetAppID. It answers 480, Steam's public test app id
// (the game's own id is not in src); the stand-in's callbacks carry the same id.
namespace Steamworks
{
    public static class SteamUtils
    {
        internal const uint AppId = 480;

        public static uint GetAppID()
        {
            return AppId;
        }
    }
}
