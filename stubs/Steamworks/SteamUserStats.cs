// Stand-in for Steamworks.SteamUserStats: the user's stats and achievements, kept in memory for the
// process (no server; every name is accepted). RequestCurrentStats sends UserStatsReceived_t (OK)
// to the registered handlers; StoreStats sends UserAchievementStored_t for each achievement set
// since the last store, then UserStatsStored_t (OK). Each call succeeds and returns true. Host.Reset
// (a new run) clears them.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
        private static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();
        private static readonly List<string> setSinceStore = new List<string>();

        static SteamUserStats()
        {
            Host.Resetting += () =>
            {
                stats.Clear();
                achievements.Clear();
                setSinceStore.Clear();
            };
        }

        public static bool RequestCurrentStats()
        {
            UserStatsReceived_t received = new UserStatsReceived_t();
            received.m_nGameID = SteamUtils.AppId;
            received.m_eResult = EResult.k_EResultOK;
            Callback<UserStatsReceived_t>.Send(received);
            return true;
        }

        public static bool SetStat(string name, int value)
        {
            stats[name] = value;
            return true;
        }

        public static bool SetAchievement(string name)
        {
            bool achieved;
            if (!achievements.TryGetValue(name, out achieved) || !achieved)
            {
                setSinceStore.Add(name);
            }
            achievements[name] = true;
            return true;
        }

        public static bool ClearAchievement(string name)
        {
            achievements[name] = false;
            setSinceStore.Remove(name);
            return true;
        }

        public static bool GetAchievement(string name, out bool achieved)
        {
            achievements.TryGetValue(name, out achieved);
            return true;
        }

        public static bool StoreStats()
        {
            string[] stored = setSinceStore.ToArray();
            setSinceStore.Clear();
            foreach (string name in stored)
            {
                UserAchievementStored_t achievementStored = new UserAchievementStored_t();
                achievementStored.m_nGameID = SteamUtils.AppId;
                achievementStored.m_rgchAchievementName = name;
                Callback<UserAchievementStored_t>.Send(achievementStored);
            }
            UserStatsStored_t statsStored = new UserStatsStored_t();
            statsStored.m_nGameID = SteamUtils.AppId;
            statsStored.m_eResult = EResult.k_EResultOK;
            Callback<UserStatsStored_t>.Send(statsStored);
            return true;
        }
    }
}
