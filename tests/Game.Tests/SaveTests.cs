// The autosave writes the SaveData files, and Continue in a new run on the same folder loads them
// and restores what they hold. The intro's own autosave must already record intro_done (or Continue
// replays the intro), and the photo must read back through the polaroid files' type binder.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class SaveTests
    {
        // The menu, the new game's questions and the boat's name, then the game up to its loading
        // screen's "Press any button".
        public static readonly string[] NEW_GAME = {
            "wait 3.2", "tap Return", "wait 2", "click NewGame", "wait 2",
            "click Answer3", "wait 2.5", "click Answer2", "wait 2.5", "click Answer1", "wait 2.5",
            "click AppearanceFemale", "wait 2.5", "click BoatNameField", "type Bluebird", "tap Return", "wait 30" };

        static readonly string[] FILES = {
            "SaveData/GeneralData.savegame", "SaveData/archipelago_intro.savegame", "SaveData/InventoryData.savegame",
            "SaveData/NarrativeData.savegame", "SaveData/BoatData.savegame", "SaveData/AudioManager.savegame",
            "SaveData/SteamStatsData.savegame", "PolaroidData/polaroidsavedata0.pd" };

        [Fact]
        public void AutosaveWritesTheSaveAndContinueRestoresIt()
        {
            using (GameRun run = new GameRun())
            {
                run.Type(NEW_GAME);
                // What the game holds by the time it saves: the boat sailed, an item picked up, a photo taken.
                Singleton.Instance.BoatManager.transform.position = new Vector3(30f, 0f, 8f);
                Singleton.Instance.InventoryManager.AddObjectToInventory(Resources.Load<ObjectAsset>("ObjectAssets/Shell").obj);
                Singleton.Instance.SideMissionPhotoManager.AddPolaroidDataToList(new PolaroidData(new PolaroidShotMissionContainer(), new byte[] { 1, 2, 3 }));
                // A button, the intro, control back and the intro's autosave, with its icon.
                Assert.DoesNotContain("[AutosaveCanvas]", run.Screen());
                run.Type("tap Return", "wait 6");
                Assert.Equal(GAME_STATE.NORMAL, Singleton.Instance.StateMachine.actual_state);
                Assert.Contains("[AutosaveCanvas]", run.Screen());
                // The icon's clip ends and hides it.
                run.Type("wait 2");
                Assert.DoesNotContain("[AutosaveCanvas]", run.Screen());
                foreach (string file in FILES)
                {
                    Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, file)), file);
                }
                Assert.Empty(Host.Exceptions);

                using (GameRun next = new GameRun(_dataPath: run.DataPath))
                {
                    next.Type("wait 3.2", "tap Return", "wait 2", "click Continue", "wait 5", "tap Return", "wait 1");

                    // The saved scene, the intro not replayed, the player back on the island, the boat where it was.
                    Assert.True(SceneManager.GetSceneByName("archipelago_intro").isLoaded);
                    Assert.Equal(GAME_STATE.NORMAL, Singleton.Instance.StateMachine.actual_state);
                    Assert.DoesNotContain("start intro", next.Log);
                    Assert.Equal("island_intro_01", Singleton.Instance.CharacterManager.CurrentIsland.name);
                    // The player's place: the game saves no position, only the island the player stood on
                    // (SIslandData.is_actual_island, found by the island's SGUID); the island's load places
                    // the player on it, and SArchipelago.IslandsCreated then puts them at the start point.
                    SIslandData island = (SIslandData)Singleton.Instance.SaveManager.GetSaveDataFromGUID("island_intro_01");
                    Assert.True(island.is_actual_island);
                    Assert.True(GameObject.Find("island_intro_01").GetComponent<SIslandLogic>().IsActualIsland);
                    Assert.True(Vector3.Distance(new Vector3(0f, 10f, 0f), Singleton.Instance.CharacterController.transform.position) < 0.5f);
                    Assert.Equal(new Vector3(30f, 0f, 8f), Singleton.Instance.BoatManager.transform.position);
                    // The inventory, the narrative choices and the photo.
                    Assert.Equal("Shell", Singleton.Instance.InventoryManager.ListAllObjects.Single().ObjectInside.name_object);
                    Assert.Equal(SCharacterSelection.GENDER.NONBINARY, Singleton.Instance.CharacterSelection.PlayerGender);
                    Assert.Equal(SCharacterSelection.GENDER.MALE, Singleton.Instance.CharacterSelection.LoverGender);
                    Assert.Equal(SQABranchManager.BRANCHTYPE.HEARTBROKEN, Singleton.Instance.QABranchManager.branch_selected);
                    Assert.Equal("Bluebird", Singleton.Instance.BoatManager.boat_name_textMesh.text);
                    Assert.Equal(new byte[] { 1, 2, 3 }, Singleton.Instance.SideMissionPhotoManager.PolaroidDataList.Single().img_byte_array);
                    // The scene's saved objects, the dock and its water ladder among them, read theirs back by their GUIDs.
                    Assert.Same(Singleton.Instance.SaveManager.GetSaveDataFromGUID("archipelago_intro/Dock"), GameObject.Find("Dock").GetComponent<IODockObject>().DataToSave);
                    Assert.Same(Singleton.Instance.SaveManager.GetSaveDataFromGUID("archipelago_intro/Dock/WaterLadder"), GameObject.Find("WaterLadder").GetComponent<IOWaterLadder>().DataToSave);
                    Assert.DoesNotContain("Data received from load is null", next.Log);
                    Assert.Empty(Host.Exceptions);
                }
            }
        }
    }
}
