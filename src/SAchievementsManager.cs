/*
 * Tracks the game's Steam achievements and three progress counters, and pushes them to Steam
 * through Steamworks.NET. A single persistent instance registers Steam callbacks when enabled and
 * requests the current user stats from Update until Steam accepts the request. Once
 * OnUserStatsReceived has marked the stats valid, Update writes the counters and calls StoreStats
 * whenever store_stats is raised. Gameplay code calls the per-achievement Unlock methods or the
 * counter methods (InteractWithGhost, GatherSong, FeedAnimal); these set a static flag and route
 * through UnlockAchievement to Steam. The static counters and flags are also read and written by
 * the save manager, so they outlive any instance and survive scene loads.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class SAchievementsManager : MonoBehaviour
{
   /// <summary>
   /// Set by the first Awake; other components reach the manager through it, so it is null until
   /// that Awake has run.
   /// </summary>
   public static SAchievementsManager Instance;

   /// <summary>
   /// Built from the running app ID in OnEnable and compared against each callback's game ID, so
   /// results for other apps are dropped.
   /// </summary>
   private Steamworks.CGameID game_ID;
   /// <summary>
   /// False until Steam accepts RequestCurrentStats; Update keeps retrying each frame while it
   /// stays false.
   /// </summary>
   private bool requested_stats;
   /// <summary>
   /// Set to true only by a successful OnUserStatsReceived; Update writes nothing to Steam until
   /// then.
   /// </summary>
   private bool stats_valid;
   /// <summary>
   /// Dirty flag set by unlocks, clears and counter changes, and lowered by Update only when
   /// StoreStats returns true, so a failed store is retried on the next frame.
   /// </summary>
   private bool store_stats;

   /// <summary>
   /// Created in OnEnable; the fields keep the callback handles referenced while the component
   /// lives.
   /// </summary>
   protected Steamworks.Callback<Steamworks.UserStatsReceived_t> user_stats_received;
   protected Steamworks.Callback<Steamworks.UserStatsStored_t> user_stats_stored;
   protected Steamworks.Callback<Steamworks.UserAchievementStored_t> user_achievement_stored;

   private static int ghost_partners_interacted = 0;
   /// <summary>
   /// The setter ignores writes once TirelessSeekingAchieved is true, so an assigned or loaded
   /// count cannot change a finished counter; the getter always returns the raw field.
   /// </summary>
   public static int GhostPartnersInteracted { get { return ghost_partners_interacted; } set { if (!TirelessSeekingAchieved) ghost_partners_interacted = value; } }

   private static int songs_gathered = 0;
   /// <summary>
   /// Backed by songs_gathered, which is also the Steam stat name written in Update; writes are
   /// dropped once HeartMusicAchieved is true.
   /// </summary>
   public static int SongsPlayed { get { return songs_gathered; } set { if (!HeartMusicAchieved) songs_gathered = value; } }

   private static int animals_fed = 0;
   /// <summary>
   /// Writes are dropped once NewFriendsAchieved is true.
   /// </summary>
   public static int AnimalsFed { get { return animals_fed; } set { if (!NewFriendsAchieved) animals_fed = value; } }

   /// <summary>
   /// Static per-achievement flags that the Unlock methods check before calling Steam and that the
   /// save manager persists; they are separate from SAchievement.unlocked, which mirrors Steam's
   /// state.
   /// </summary>
   public static bool CanItWaitAchieved = false;
   public static bool HelpingOutAchieved = false;
   public static bool JustUsAchieved = false;
   public static bool CaringMindAchieved = false;
   public static bool WindPassesAchieved = false;
   public static bool HomeSweetAchieved = false;
   public static bool TogetherAgainAchieved = false;
   public static bool GivingAchieved = false;
   public static bool CaringWorldAchieved = false;
   public static bool BuildingBridgesAchieved = false;
   public static bool MissedYouAchieved = false;
   public static bool TogetherForeverAchieved = false;
   public static bool CaringYourselfAchieved = false;
   public static bool StickTogetherAchieved = false;
   public static bool CommunicationAchieved = false;
   public static bool SoloAchieved = false;
   public static bool HeartMusicAchieved = false;
   public static bool NewFriendsAchieved = false;
   public static bool GotchaAchieved = false;
   public static bool TirelessSeekingAchieved = false;

   /// <summary>
   /// Each member's integer value is used as an index into list_achievements and its name is the
   /// Steam API name, so order and spelling must match both the array and the app's Steam
   /// configuration.
   /// </summary>
   public enum AchievementEnum
   {
      CAN_IT_WAIT_1_0,
      HELPING_OUT_1_1,
      JUST_US_1_2,
      CARING_MIND_1_3,
      WIND_PASSES_1_4,
      HOME_SWEET_1_5,
      TOGETHER_AGAIN_1_6,
      GIVING_1_7,
      CARING_WORLD_1_8,
      BUILDING_BRIDGES_1_9,
      MISSED_YOU_1_10,
      TOGETHER_FOREVER_1_11,
      CARING_YOURSELF_1_12,
      STICK_TOGETHER_1_13,
      COMMUNICATION_1_14,
      SOLO_1_15,
      HEART_MUSIC_1_16,
      NEW_FRIENDS_1_17,
      TIRELESS_SEEKING_1_18,
      GOTCHA_1_19
   };

   /// <summary>
   /// Pairs an achievement's Steam ID, taken from the enum name (for example GIVING_1_7), with the
   /// locally cached unlocked state.
   /// </summary>
   public class SAchievement
   {
      public string ID = string.Empty;
      public bool unlocked;

      public AchievementEnum enum_id;

      public SAchievement(AchievementEnum _enum_ID)
      {
         enum_id = _enum_ID;
         ID = enum_id.ToString();
      }

   };

   /// <summary>
   /// Ordered exactly as AchievementEnum so that list_achievements[(int)e] is e's entry:
   /// GOTCHA_1_19 has value 19 and sits at index 19. An enum member added without an entry at the
   /// same position here breaks these lookups.
   /// </summary>
   private SAchievement[] list_achievements = new SAchievement[]
   { new SAchievement(AchievementEnum.CAN_IT_WAIT_1_0),
      new SAchievement(AchievementEnum.HELPING_OUT_1_1),
      new SAchievement(AchievementEnum.JUST_US_1_2),
      new SAchievement(AchievementEnum.CARING_MIND_1_3),
      new SAchievement(AchievementEnum.WIND_PASSES_1_4),
      new SAchievement(AchievementEnum.HOME_SWEET_1_5),
      new SAchievement(AchievementEnum.TOGETHER_AGAIN_1_6),
      new SAchievement(AchievementEnum.GIVING_1_7),
      new SAchievement(AchievementEnum.CARING_WORLD_1_8),
      new SAchievement(AchievementEnum.BUILDING_BRIDGES_1_9),
      new SAchievement(AchievementEnum.MISSED_YOU_1_10),
      new SAchievement(AchievementEnum.TOGETHER_FOREVER_1_11),
      new SAchievement(AchievementEnum.CARING_YOURSELF_1_12),
      new SAchievement(AchievementEnum.STICK_TOGETHER_1_13),
      new SAchievement(AchievementEnum.COMMUNICATION_1_14),
      new SAchievement(AchievementEnum.SOLO_1_15),
      new SAchievement(AchievementEnum.HEART_MUSIC_1_16),
      new SAchievement(AchievementEnum.NEW_FRIENDS_1_17),
      new SAchievement(AchievementEnum.TIRELESS_SEEKING_1_18),
      new SAchievement(AchievementEnum.GOTCHA_1_19)
   };

   /// <summary>
   /// Counter targets: the matching achievement unlocks when its counter reaches the value, and the
   /// counter is capped there.
   /// </summary>
   private int NUM_GHOST_PARTNERS = 10;
   private int NUM_SONGS = 5;
   private int NUM_ANIMALS_FED = 16;

   /// <summary>
   /// Keeps one manager alive across scene loads; any later copy destroys its whole GameObject, so
   /// nothing else should share that object.
   /// </summary>
   void Awake()
   {
      if (Instance == null)
      {
         Instance = this;
         DontDestroyOnLoad(this.gameObject);
      }

      else
      {
         if (this != Instance)
            Destroy(this.gameObject);
      }
   }

   void OnEnable()
   {
      // Without Steam no callbacks are registered and game_ID keeps its default value.
      if (!SteamManager.Initialized) return;

      game_ID = new Steamworks.CGameID(Steamworks.SteamUtils.GetAppID());

      user_stats_received = Steamworks.Callback<Steamworks.UserStatsReceived_t>.Create(OnUserStatsReceived);
      user_stats_stored = Steamworks.Callback<Steamworks.UserStatsStored_t>.Create(OnUserStatsStored);
      user_achievement_stored = Steamworks.Callback<Steamworks.UserAchievementStored_t>.Create(OnAchievementStored);

      // Reset so Update requests fresh stats after each re-enable and holds back stores until they
      // arrive.
      requested_stats = false;
      stats_valid = false;
   }

   void Update()
   {
      if (!SteamManager.Initialized) return;

      if (!requested_stats)
      {
         if (!SteamManager.Initialized)
         {
            requested_stats = true;
            return;
         }

         // RequestCurrentStats returns false when the request can't be sent, leaving
         // requested_stats false so the next frame tries again.
         requested_stats = Steamworks.SteamUserStats.RequestCurrentStats();
      }

      // Unlocks and counter changes made before the stats arrive stay pending in store_stats and
      // are flushed on the first frame after they do.
      if (!stats_valid) return;

      if (store_stats)
      {
         // The string names must match the stat API names configured for the app; the counters are
         // written as integers.
         Steamworks.SteamUserStats.SetStat("ghost_partners_interacted", ghost_partners_interacted);
         Steamworks.SteamUserStats.SetStat("songs_gathered", songs_gathered);
    Steamworks.SteamUserStats.SetStat("animals_fed", animals_fed);
    store_stats = !Steamworks.SteamUserStats.StoreStats();
      }
   }

   /// <summary>
   /// Marks the entry unlocked before asking Steam, so a failed SetAchievement is logged but not
   /// retried by this method; the upload itself happens later in Update via store_stats.
   /// </summary>
   public void UnlockAchievement(SAchievement _achievement)
   {
      if (!SteamManager.Initialized) return;

      // Already-unlocked entries return early, which also skips raising store_stats.
      if (_achievement.unlocked) return;

      // mark it down
      _achievement.unlocked = true;

      // Unlock the achievement
      bool failed = !Steamworks.SteamUserStats.SetAchievement(_achievement.ID);
      if (failed) Debug.LogError("Achievement " + _achievement.ID + " unlocked failed");

      // Store stats end of frame
      store_stats = true;
   }

   public void UnlockAchievement(AchievementEnum _enum)
   {
      // The cast relies on list_achievements being in enum order.
      UnlockAchievement(list_achievements[(int)_enum]);
   }

   /// <summary>
   /// Only the SAchievement entry and Steam are changed here; the static *Achieved flags keep their
   /// values.
   /// </summary>
   public void ClearAchievement(SAchievement _achievement)
   {
      if (!SteamManager.Initialized) return;

      if (!_achievement.unlocked) return;

      _achievement.unlocked = false;

      bool failed = !Steamworks.SteamUserStats.ClearAchievement(_achievement.ID);
      if (failed) Debug.LogError("Achievement " + _achievement.ID + " cleared failed");

      // Store stats end of frame
      store_stats = true;
   }


   public void ClearAchievement(AchievementEnum _enum)
   {
      if (!SteamManager.Initialized) return;

      ClearAchievement(list_achievements[(int)_enum]);
   }



   /// <summary>
   /// Zeroes the counters and every static flag first, so the guarded setters and Unlock methods
   /// accept new progress again. It then clears each Steam achievement; store_stats makes Update
   /// upload the zeroed counters.
   /// </summary>
   public void ResetAllStatsAndAchievements()
   {
      store_stats = true;
      ghost_partners_interacted = 0;
      songs_gathered = 0;
      animals_fed = 0;
      TirelessSeekingAchieved = false;
      CanItWaitAchieved = false;
      HelpingOutAchieved = false;
      JustUsAchieved = false;
      CaringMindAchieved = false;
      WindPassesAchieved = false;
      HomeSweetAchieved = false;
      TogetherAgainAchieved = false;
      GivingAchieved = false;
      CaringWorldAchieved = false;
      BuildingBridgesAchieved = false;
      MissedYouAchieved = false;
      TogetherForeverAchieved = false;
      CaringYourselfAchieved = false;
      StickTogetherAchieved = false;
      CommunicationAchieved = false;
      SoloAchieved = false;
      HeartMusicAchieved = false;
      NewFriendsAchieved = false;
      GotchaAchieved = false;

      foreach (var achievement in list_achievements)
      {
         achievement.unlocked = false;
         Steamworks.SteamUserStats.ClearAchievement(achievement.ID);
      }
   }

   /// <summary>
   /// On success caches Steam's unlocked state into each SAchievement, which is what the early
   /// returns in UnlockAchievement and ClearAchievement read.
   /// </summary>
   void OnUserStatsReceived(Steamworks.UserStatsReceived_t _callback)
   {
      if (!SteamManager.Initialized) return;

      // we may get callbacks for other games' stats arriving, ignore them
      if ((ulong)game_ID == _callback.m_nGameID)
      {
         if (_callback.m_eResult == Steamworks.EResult.k_EResultOK)
         {
            Debug.Log("Received stats and achievements from Steam");

            stats_valid = true;

            foreach (SAchievement _achievement in list_achievements)
            {
               // GetAchievement writes straight into the entry's unlocked field; a false return
               // means Steam does not know the ID.
               bool ret = Steamworks.SteamUserStats.GetAchievement(_achievement.ID, out _achievement.unlocked);

               if (!ret)
               {
                  Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + _achievement.ID + "\n" + "Is it registered in the Steam Partner site?");
               }
            }
         }
         else
         {
            Debug.Log("RequestStats - failed, " + _callback.m_eResult);
         }
      }
   }

   void OnUserStatsStored(Steamworks.UserStatsStored_t _callback)
   {
      // we may get callbacks for other games' stats arriving, ignore them
      if ((ulong)game_ID == _callback.m_nGameID)
      {
         if (Steamworks.EResult.k_EResultOK == _callback.m_eResult)
         {
         }
         else if (Steamworks.EResult.k_EResultInvalidParam == _callback.m_eResult)
         {
            // One or more stats we set broke a constraint. They've been reverted,
            // and we should re-iterate the values now to keep in sync.
            Debug.Log("StoreStats - some failed to validate");
            // Fake up a callback here so that we re-load the values.
            Steamworks.UserStatsReceived_t callback = new Steamworks.UserStatsReceived_t();
            callback.m_eResult = Steamworks.EResult.k_EResultOK;
            callback.m_nGameID = (ulong)game_ID;
            // This reloads only the achievement states; the counters are not read back from Steam.
            OnUserStatsReceived(callback);
         }
         else
         {
            Debug.Log("StoreStats - failed, " + _callback.m_eResult);
         }
      }
   }

   void OnAchievementStored(Steamworks.UserAchievementStored_t _callback)
   {
      // we may get callbacks for other games' stats arriving, ignore them
      if ((ulong)game_ID == _callback.m_nGameID)
      {
         // A max progress of zero marks a full unlock rather than a progress report.
         if (0 == _callback.m_nMaxProgress)
         {
            Debug.Log("Achievement '" + _callback.m_rgchAchievementName + "' unlocked!");
         }
         else
         {
            Debug.Log("Achievement '" + _callback.m_rgchAchievementName +
                "' progress callback, (" + _callback.m_nCurProgress + "," +
                _callback.m_nMaxProgress + ")");
         }
      }
   }


   /// <summary>
   /// Counts one ghost interaction. Example: at 9 a call makes it 10, reaches NUM_GHOST_PARTNERS
   /// and unlocks TIRELESS_SEEKING_1_18; later calls return at the first check. Without Steam the
   /// count stops at 10 with the flag still false, so the first call after Steam starts unlocks it.
   /// </summary>
   public void InteractWithGhost()
   {
      if (TirelessSeekingAchieved) return;

      if (ghost_partners_interacted < NUM_GHOST_PARTNERS)
         ghost_partners_interacted++;

      if (ghost_partners_interacted >= NUM_GHOST_PARTNERS && SteamManager.Initialized)
      {
         UnlockAchievement(AchievementEnum.TIRELESS_SEEKING_1_18);
         TirelessSeekingAchieved = true;
      }
      // Raised even without an unlock so Update uploads the new count.
      store_stats = true;
   }


   /// <summary>
   /// The Unlock*Achievement methods share this shape: the static flag is set only when Steam is
   /// initialized, so a call made without Steam has no effect and can be repeated later.
   /// </summary>
   public void UnlockCanItWaitAchievement()
   {
      if (!CanItWaitAchieved && SteamManager.Initialized)
      {
         UnlockAchievement(AchievementEnum.CAN_IT_WAIT_1_0);
         CanItWaitAchieved = true;
      }
   }

   public void UnlockHelpingOutAchievement()
   {
      if (!HelpingOutAchieved && SteamManager.Initialized)
      {
         UnlockAchievement(AchievementEnum.HELPING_OUT_1_1);
         HelpingOutAchieved = true;
      }
   }

   public void UnlockJustUsAchievement()
   {
      if (!JustUsAchieved && SteamManager.Initialized)
      {
         UnlockAchievement(AchievementEnum.JUST_US_1_2);
         JustUsAchieved = true;
      }
   }

   public void UnlockCaringMindAchievement()
   {
      if (!CaringMindAchieved && SteamManager.Initialized)
      {
         UnlockAchievement(AchievementEnum.CARING_MIND_1_3);
         CaringMindAchieved = true;
      }
   }

   public void UnlockWindPassesAchievement()
   {
      if (!WindPassesAchieved && SteamManager.Initialized)
      {
         UnlockAchievement(AchievementEnum.WIND_PASSES_1_4);
         WindPassesAchieved = true;
      }
   }

   public void UnlockHomeSweetAchievement()
   {
      if (!HomeSweetAchieved && SteamManager.Initialized)
      {
         UnlockAchievement(AchievementEnum.HOME_SWEET_1_5);
         HomeSweetAchieved = true;
      }
   }

   public void UnlockTogetherAgainAchievement()
   {
      if (!TogetherAgainAchieved && SteamManager.Initialized)
      {
         UnlockAchievement(AchievementEnum.TOGETHER_AGAIN_1_6);
         TogetherAgainAchieved = true;
      }
   }

   public void UnlockGivingAchievement()
   {
      if (!GivingAchieved && SteamManager.Initialized)
      {
         UnlockAchievement(AchievementEnum.GIVING_1_7);
         GivingAchieved = true;
      }
   }

   public void UnlockCaringWorldAchievement()
   {
      if (!CaringWorldAchieved && SteamManager.Initialized)
      {
         UnlockAchievement(AchievementEnum.CARING_WORLD_1_8);
         CaringWorldAchieved = true;
      }
   }

   public void UnlockBuildingBridgesAchievement()
   {
      if (!BuildingBridgesAchieved && SteamManager.Initialized)
      {
         UnlockAchievement(AchievementEnum.BUILDING_BRIDGES_1_9);
         BuildingBridgesAchieved = true;
      }
   }

   public void UnlockMissedYouAchievement()
   {
      if (!MissedYouAchieved && SteamManager.Initialized)
      {
         UnlockAchievement(AchievementEnum.MISSED_YOU_1_10);
         MissedYouAchieved = true;
      }
   }

   public void UnlockTogetherForeverAchievement()
   {
      if (!TogetherForeverAchieved && SteamManager.Initialized)
      {
         UnlockAchievement(AchievementEnum.TOGETHER_FOREVER_1_11);
         TogetherForeverAchieved = true;
      }
   }

   public void UnlockCaringYourselfAchievement()
   {
      if (!CaringYourselfAchieved && SteamManager.Initialized)
      {
         UnlockAchievement(AchievementEnum.CARING_YOURSELF_1_12);
         CaringYourselfAchieved = true;
      }
   }

   public void UnlockStickTogetherAchievement()
   {
      if (!StickTogetherAchieved && SteamManager.Initialized)
      {
         UnlockAchievement(AchievementEnum.STICK_TOGETHER_1_13);
         StickTogetherAchieved = true;
      }
   }

   public void UnlockCommunicationAchievement()
   {
      if (!CommunicationAchieved && SteamManager.Initialized)
      {
         UnlockAchievement(AchievementEnum.COMMUNICATION_1_14);
         CommunicationAchieved = true;
      }
   }

   public void UnlockSoloAchievement()
   {
      if (!SoloAchieved && SteamManager.Initialized)
      {
         UnlockAchievement(AchievementEnum.SOLO_1_15);
         SoloAchieved = true;
      }
   }

   /// <summary>
   /// Same capped-counter rule as InteractWithGhost, with NUM_SONGS: the fifth song unlocks
   /// HEART_MUSIC_1_16.
   /// </summary>
   public void GatherSong()
   {
      if (HeartMusicAchieved) return;

      if (songs_gathered < NUM_SONGS)
         songs_gathered++;

      if (songs_gathered >= NUM_SONGS && SteamManager.Initialized)
      {
         UnlockAchievement(AchievementEnum.HEART_MUSIC_1_16);
         HeartMusicAchieved = true;
      }
      store_stats = true;
   }

   /// <summary>
   /// Unlocks directly without touching songs_gathered.
   /// </summary>
   public void UnlockHeartMusicAchievement()
   {
      if (!HeartMusicAchieved && SteamManager.Initialized)
      {
         UnlockAchievement(AchievementEnum.HEART_MUSIC_1_16);
         HeartMusicAchieved = true;
      }
   }

   /// <summary>
   /// Same capped-counter rule, with NUM_ANIMALS_FED: the sixteenth feeding unlocks
   /// NEW_FRIENDS_1_17.
   /// </summary>
   public void FeedAnimal()
   {
      if (NewFriendsAchieved) return;

      if (animals_fed < NUM_ANIMALS_FED)
         animals_fed++;

      if (animals_fed >= NUM_ANIMALS_FED && SteamManager.Initialized)
      {
         UnlockAchievement(AchievementEnum.NEW_FRIENDS_1_17);
         NewFriendsAchieved = true;
      }
      store_stats = true;
   }

   public void UnlockNewFriendsAchievement()
   {
      if (!NewFriendsAchieved && SteamManager.Initialized)
      {
         UnlockAchievement(AchievementEnum.NEW_FRIENDS_1_17);
         NewFriendsAchieved = true;
      }
   }

   public void UnlockGotchaAchievement()
   {
      if (!GotchaAchieved && SteamManager.Initialized)
      {
         UnlockAchievement(AchievementEnum.GOTCHA_1_19);
         GotchaAchieved = true;
      }
   }
}
