/*
 * Persists the achievement manager's static counters and flags to a JSON file in the save folder.
 * SaveElement copies each static value into a SteamStatsSaveData object, serializes it with
 * JsonUtility and replaces the file. LoadElement reads that file back and writes the values into
 * the static members. The path is built in Start from the save manager's folder, so both methods
 * need Start to have run first. The component registers itself with the shared Singleton in Awake
 * and exposes its data object through DataToSave.
 */
using System.IO;
using UnityEngine;


public class SSteamStatsSaveManager : MonoBehaviour, SISaveElement {

    string path_steam_stats_data;

    /// <summary>
    /// Filled by SaveElement and replaced by LoadElement; DataToSave hands out whichever object is
    /// current.
    /// </summary>
    protected SteamStatsSaveData steam_stats_save_data = new SteamStatsSaveData();

    public SBaseSaveData DataToSave
    {
        get { return steam_stats_save_data; }
    }

    /// <summary>
    /// Always reports true; assignments are ignored.
    /// </summary>
    public bool CanBeModified
    {
        get
        {
            return true;
        }
        set
        {
        }
    }

    void Awake()
    {
        Singleton.Instance.SteamStatsSaveManager = this;
    }

    void Start ()
    {
        // Plain string concatenation, so SavedataPath must already end with a path separator.
        path_steam_stats_data = Singleton.Instance.SaveManager.SavedataPath + "SteamStatsData.savegame";
    }

    void Update () {

	}

    public void SaveElement()
    {
        // Every field of SteamStatsSaveData is copied here; a new achievement needs a line here,
        // in LoadElement and in the data class.
        steam_stats_save_data.ghost_partners_interacted = SAchievementsManager.GhostPartnersInteracted;
        steam_stats_save_data.tireless_seeking_achieved = SAchievementsManager.TirelessSeekingAchieved;

        steam_stats_save_data.can_it_wait_achieved = SAchievementsManager.CanItWaitAchieved;
        steam_stats_save_data.animals_fed = SAchievementsManager.AnimalsFed;
        steam_stats_save_data.new_friends_achieved = SAchievementsManager.NewFriendsAchieved;
        steam_stats_save_data.home_sweet_achieved = SAchievementsManager.HomeSweetAchieved;

        steam_stats_save_data.songs_gathered = SAchievementsManager.SongsPlayed;
        steam_stats_save_data.heart_music_achieved = SAchievementsManager.HeartMusicAchieved;

        steam_stats_save_data.solo_achieved = SAchievementsManager.SoloAchieved;
        steam_stats_save_data.stick_together_achieved = SAchievementsManager.StickTogetherAchieved;
        steam_stats_save_data.together_again_achieved = SAchievementsManager.TogetherAgainAchieved;
        steam_stats_save_data.together_forever_achieved = SAchievementsManager.TogetherForeverAchieved;
        steam_stats_save_data.wind_passes_achieved = SAchievementsManager.WindPassesAchieved;
        steam_stats_save_data.missed_you_achieved = SAchievementsManager.MissedYouAchieved;
        steam_stats_save_data.just_us_achieved = SAchievementsManager.JustUsAchieved;
        steam_stats_save_data.building_bridges_achieved = SAchievementsManager.BuildingBridgesAchieved;
        steam_stats_save_data.caring_mind_achieved = SAchievementsManager.CaringMindAchieved;
        steam_stats_save_data.caring_world_achieved = SAchievementsManager.CaringWorldAchieved;
        steam_stats_save_data.caring_yourself_achieved = SAchievementsManager.CaringYourselfAchieved;
        steam_stats_save_data.communication_achieved = SAchievementsManager.CommunicationAchieved;
        steam_stats_save_data.giving_achieved = SAchievementsManager.GivingAchieved;
        steam_stats_save_data.gotcha_achieved = SAchievementsManager.GotchaAchieved;
        steam_stats_save_data.helping_out_achieved = SAchievementsManager.HelpingOutAchieved;


        string json = JsonUtility.ToJson(steam_stats_save_data);
        // File.Delete does nothing when the file is absent, so the first save also succeeds.
        File.Delete(path_steam_stats_data);
        File.WriteAllText(path_steam_stats_data, json);

        Debug.Log("Save Bench " + SAchievementsManager.CanItWaitAchieved);

    }

    public void LoadElement()
    {
        // With no file the static values keep whatever they already hold.
        if (File.Exists(path_steam_stats_data))
        {
            SBaseSaveData data;
            // JsonUtility throws ArgumentException on malformed JSON; that case logs a warning and
            // returns without changing anything.
            try
            {
                data = JsonUtility.FromJson<SteamStatsSaveData>(File.ReadAllText(path_steam_stats_data));
            }
            catch (System.ArgumentException e)
            {
                Debug.LogWarning("Could not read steam stats save data: " + e.Message);
                return;
            }
            if (data == null) return;

            steam_stats_save_data = (SteamStatsSaveData)data;

            // Each counter is assigned before its flag, so the counter setter's guard sees the
            // flag as it stood before loading. With TirelessSeekingAchieved already true in memory
            // the saved count is ignored; otherwise it is taken even if the saved flag is true.
            SAchievementsManager.GhostPartnersInteracted = steam_stats_save_data.ghost_partners_interacted;
            SAchievementsManager.TirelessSeekingAchieved = steam_stats_save_data.tireless_seeking_achieved;

            SAchievementsManager.CanItWaitAchieved = steam_stats_save_data.can_it_wait_achieved;
            SAchievementsManager.AnimalsFed = steam_stats_save_data.animals_fed;
            SAchievementsManager.NewFriendsAchieved = steam_stats_save_data.new_friends_achieved;
            SAchievementsManager.HomeSweetAchieved = steam_stats_save_data.home_sweet_achieved;

            SAchievementsManager.SongsPlayed = steam_stats_save_data.songs_gathered;
            SAchievementsManager.HeartMusicAchieved = steam_stats_save_data.heart_music_achieved;

            SAchievementsManager.SoloAchieved = steam_stats_save_data.solo_achieved;
            SAchievementsManager.StickTogetherAchieved = steam_stats_save_data.stick_together_achieved;
            SAchievementsManager.TogetherAgainAchieved = steam_stats_save_data.together_again_achieved;
            SAchievementsManager.TogetherForeverAchieved = steam_stats_save_data.together_forever_achieved;
            SAchievementsManager.WindPassesAchieved = steam_stats_save_data.wind_passes_achieved;
            SAchievementsManager.MissedYouAchieved = steam_stats_save_data.missed_you_achieved;
            SAchievementsManager.JustUsAchieved = steam_stats_save_data.just_us_achieved;
            SAchievementsManager.BuildingBridgesAchieved = steam_stats_save_data.building_bridges_achieved;
            SAchievementsManager.CaringMindAchieved = steam_stats_save_data.caring_mind_achieved;
            SAchievementsManager.CaringWorldAchieved = steam_stats_save_data.caring_world_achieved;
            SAchievementsManager.CaringYourselfAchieved = steam_stats_save_data.caring_yourself_achieved;
            SAchievementsManager.CommunicationAchieved = steam_stats_save_data.communication_achieved;
            SAchievementsManager.GivingAchieved = steam_stats_save_data.giving_achieved;
            SAchievementsManager.GotchaAchieved = steam_stats_save_data.gotcha_achieved;
            SAchievementsManager.HelpingOutAchieved = steam_stats_save_data.helping_out_achieved;

            Debug.Log("Load Bench " + SAchievementsManager.CanItWaitAchieved);
        }
    }
}

/// <summary>
/// Field names become the JSON keys; a key missing from an older file leaves the field at its
/// default, 0 or false, and renaming a field has the same effect on existing saves.
/// </summary>
[System.Serializable]
public class SteamStatsSaveData : SBaseSaveData
{
   public int ghost_partners_interacted;
   public bool tireless_seeking_achieved;

   public bool can_it_wait_achieved;
   public bool helping_out_achieved;
   public bool just_us_achieved;
   public bool caring_mind_achieved;
   public bool wind_passes_achieved;
   public bool home_sweet_achieved;
   public bool together_again_achieved;
   public bool giving_achieved;
   public bool caring_world_achieved;
   public bool building_bridges_achieved;
   public bool missed_you_achieved;
   public bool together_forever_achieved;
   public bool caring_yourself_achieved;
   public bool stick_together_achieved;
   public bool communication_achieved;
   public bool solo_achieved;
   public int songs_gathered;
   public bool heart_music_achieved;
   public bool gotcha_achieved;
   public int animals_fed;
   public bool new_friends_achieved;

}
