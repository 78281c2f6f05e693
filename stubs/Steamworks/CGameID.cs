// Stand-in for Steamworks.CGameID: a game id built from an app id, read back as a ulong (the
// callbacks' m_nGameID). For an app, the id is the app id itself.
namespace Steamworks
{
    public struct CGameID
    {
        private readonly ulong id;

        public CGameID(uint appId)
        {
            id = appId;
        }

        public static explicit operator ulong(CGameID gameId)
        {
            return gameId.id;
        }
    }
}
