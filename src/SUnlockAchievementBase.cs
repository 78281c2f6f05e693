/*
 * Lets a scene object unlock the achievement chosen in its Inspector field by forwarding to the
 * matching SAchievementsManager method. The counter-based achievements get no call here and are
 * left to the manager's counter methods.
 */
using UnityEngine;

public class SUnlockAchievementBase : MonoBehaviour {

   /// <summary>
   /// Unity serializes this enum by its integer value, so reordering or inserting AchievementEnum
   /// members can change which achievement existing scene objects point at.
   /// </summary>
   public SAchievementsManager.AchievementEnum my_achievement;
   bool is_stat_achievement = false;

   /// <summary>
   /// FOR NON STAT ACHIEVEMENTS
   /// </summary>
   public void UnlockAchievement()
   {
      if (is_stat_achievement) return;

      // Every call goes through SAchievementsManager.Instance, so the manager's Awake must have
      // run first; the manager's own flags make repeated calls return without another Steam call.
      switch (my_achievement)
      {
         case SAchievementsManager.AchievementEnum.CAN_IT_WAIT_1_0:
         break;
         case SAchievementsManager.AchievementEnum.HELPING_OUT_1_1:
            SAchievementsManager.Instance.UnlockHelpingOutAchievement();
            break;
         case SAchievementsManager.AchievementEnum.JUST_US_1_2:
            SAchievementsManager.Instance.UnlockJustUsAchievement();
            break;
         case SAchievementsManager.AchievementEnum.CARING_MIND_1_3:
            SAchievementsManager.Instance.UnlockCaringMindAchievement();
            break;
         case SAchievementsManager.AchievementEnum.WIND_PASSES_1_4:
            SAchievementsManager.Instance.UnlockWindPassesAchievement();
            break;
         case SAchievementsManager.AchievementEnum.HOME_SWEET_1_5:
            SAchievementsManager.Instance.UnlockHomeSweetAchievement();
            break;
         case SAchievementsManager.AchievementEnum.TOGETHER_AGAIN_1_6:
            SAchievementsManager.Instance.UnlockTogetherAgainAchievement();
            break;
         case SAchievementsManager.AchievementEnum.GIVING_1_7:
            SAchievementsManager.Instance.UnlockGivingAchievement();
            break;
         case SAchievementsManager.AchievementEnum.CARING_WORLD_1_8:
            SAchievementsManager.Instance.UnlockCaringWorldAchievement();
            break;
         case SAchievementsManager.AchievementEnum.BUILDING_BRIDGES_1_9:
            SAchievementsManager.Instance.UnlockBuildingBridgesAchievement();
            break;
         case SAchievementsManager.AchievementEnum.MISSED_YOU_1_10:
            SAchievementsManager.Instance.UnlockMissedYouAchievement();
            break;
         case SAchievementsManager.AchievementEnum.TOGETHER_FOREVER_1_11:
            SAchievementsManager.Instance.UnlockTogetherForeverAchievement();
            break;
         case SAchievementsManager.AchievementEnum.CARING_YOURSELF_1_12:
            SAchievementsManager.Instance.UnlockCaringYourselfAchievement();
            break;
         case SAchievementsManager.AchievementEnum.STICK_TOGETHER_1_13:
            SAchievementsManager.Instance.UnlockStickTogetherAchievement();
            break;
         case SAchievementsManager.AchievementEnum.COMMUNICATION_1_14:
            SAchievementsManager.Instance.UnlockCommunicationAchievement();
            break;
         case SAchievementsManager.AchievementEnum.SOLO_1_15:
            SAchievementsManager.Instance.UnlockSoloAchievement();
            break;
         // These three are unlocked by the manager's GatherSong, FeedAnimal and InteractWithGhost
         // once their counters reach the targets.
         case SAchievementsManager.AchievementEnum.HEART_MUSIC_1_16: // Stat achievement
         break;
         case SAchievementsManager.AchievementEnum.NEW_FRIENDS_1_17: // Stat achievement
         break;
         case SAchievementsManager.AchievementEnum.TIRELESS_SEEKING_1_18: // Stat achievement
         break;
         case SAchievementsManager.AchievementEnum.GOTCHA_1_19:
            SAchievementsManager.Instance.UnlockGotchaAchievement();
            break;
      }
   }
}
