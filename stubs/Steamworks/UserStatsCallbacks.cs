// Stand-in for Steamworks' user-stats callback structs UserStatsReceived_t, UserStatsStored_t and
// UserAchievementStored_t: only the fields src reads. SteamUserStats fills and sends them.
namespace Steamworks
{
    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserStatsStored_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
        public uint m_nCurProgress;
        public uint m_nMaxProgress;
    }
}
