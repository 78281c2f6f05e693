// The main menu's jobs (start, new game, continue, exit, texts and language), run
// through the start's scene 0 and typed commands.
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test builds its own GameRun inside a using block and drives it with typed commands such
    /// as "wait", "tap" and "click". It reads run.Screen() as text to find texts, questions and the
    /// selected entry, and finishes by asserting that Host.Exceptions is empty.
    /// </summary>
    public class MainMenuTests
    {
        // The white fade and the logo, then any key and the logo's fade-out: the menu is up.
        static readonly string[] TO_MENU = { "wait 3.2", "tap Return", "wait 2" };

        [Fact]
        public void LogoThenMenuWithUpDownNavigation()
        {
            using (GameRun run = new GameRun())
            {
                // The logo's CanvasGroup is fetched once, before any waiting, so both alpha checks
                // read the same group.
                CanvasGroup logo = GameObject.Find("LogoPanel").GetComponent<CanvasGroup>();
                run.Type("wait 3.2");
                // After 3.2 s, which is TO_MENU's first step, the logo is fully opaque.
                Assert.Equal(1f, logo.alpha);
                run.Type("tap Return", "wait 2");
                // After Return and 2 s the logo's alpha is 0, matching the rest of TO_MENU.
                Assert.Equal(0f, logo.alpha);
                string menu = run.Screen();
                Assert.Contains("text Text: New game", menu);
                // No save file is written in this test, and Continue is absent, unlike the two
                // Continue tests, which write one before booting.
                Assert.DoesNotContain("Continue", menu);
                // The first S selects Options and a second selects Exit; W then returns to
                // Options, so S moves down the list and W moves up.
                run.Type("tap S");
                Assert.Contains("selected: Options", run.Screen());
                run.Type("tap S");
                Assert.Contains("selected: Exit", run.Screen());
                run.Type("tap W");
                Assert.Contains("selected: Options", run.Screen());
                Assert.Empty(Host.Exceptions);
            }
        }

        [Fact]
        public void NewGameConfirmsClearsSavesAsksAndLoadsTheGame()
        {
            using (GameRun run = new GameRun())
            {
                // A leftover save file gives the confirmed new game something to clear; the test
                // later checks that the whole SaveData folder is gone, not just emptied.
                string saves = Path.Combine(Application.persistentDataPath, "SaveData");
                Directory.CreateDirectory(saves);
                File.WriteAllText(Path.Combine(saves, "BoatData.savegame"), "old");
                // A blank scene 1 stands for the game scene: this test asserts the menu's request.
                Host.RegisterScene(1, "Game", () => { });

                run.Type(TO_MENU).Type("click NewGame", "wait 1");
                // With a save present, New game first asks for confirmation; Return answers yes.
                Assert.Contains("text Question: Start a new game? The saved game will be lost.", run.Screen());
                run.Type("tap Return", "wait 2.5");
                Assert.False(Directory.Exists(saves));
                Assert.Contains("text Question: Your gender?", run.Screen());
                // The three answers map in order to the asserts below: Answer3 to the gender
                // question gives NONBINARY, Answer2 to the partner question gives MALE, and
                // Answer1 to the third gives the HEARTBROKEN branch.
                run.Type("click Answer3", "wait 2.5", "click Answer2", "wait 2.5", "click Answer1", "wait 2.5");
                run.Type("click AppearanceFemale", "wait 2.5");
                run.Type("click BoatNameField", "type Bluebird", "tap Return", "wait 2.5");
                Assert.Contains("text Text: Disclaimer", run.Screen());
                // The disclaimer's 5 s and fade, the intro camera's 4 s, then the first sentence.
                run.Type("wait 11.5");
                Assert.Contains("text Sentence: The sea is calm.", run.Screen());
                run.Type("wait 13");

                // The menu's request ends on build index 1, the blank scene registered above.
                Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
                Assert.Equal(SCharacterSelection.GENDER.NONBINARY, Singleton.Instance.CharacterSelection.PlayerGender);
                Assert.Equal(SCharacterSelection.GENDER.MALE, Singleton.Instance.CharacterSelection.LoverGender);
                Assert.Equal(SCharacterSelection.GENDER.FEMALE, Singleton.Instance.CharacterSelection.PlayerAppearence);
                Assert.Equal(SQABranchManager.BRANCHTYPE.HEARTBROKEN, Singleton.Instance.QABranchManager.branch_selected);
                Assert.Equal("Bluebird", Singleton.Instance.BoatName.GetBoatname());
                Assert.Empty(Host.Exceptions);
            }
        }

        // The partner question shows the back button; going back re-asks the first question, and the
        // partner question, asked again, shows the back button again (the panel's group is the one read).
        [Fact]
        public void BackFromThePartnerQuestionReturnsToTheFirst()
        {
            using (GameRun run = new GameRun())
            {
                // Answer1 answers the gender question, which brings up the partner question.
                run.Type(TO_MENU).Type("click NewGame", "wait 2", "click Answer1", "wait 2.5");
                Assert.Contains("text Question: Who do you love?", run.Screen());
                run.Type("click Back", "wait 2.5");
                Assert.Contains("text Question: Your gender?", run.Screen());
                run.Type("click Answer2", "wait 2.5");
                // Answer2 to the re-asked gender question gives MALE, the same answer-to-gender
                // mapping the partner question uses in the new-game test.
                Assert.Equal(SCharacterSelection.GENDER.MALE, Singleton.Instance.CharacterSelection.PlayerGender);
                Assert.Contains("text Question: Who do you love?", run.Screen());
                // "button Back" in the screen text shows the back button is visible again.
                Assert.Contains("button Back", run.Screen());
                Assert.Empty(Host.Exceptions);
            }
        }

        [Fact]
        public void ContinueShowsWithAValidSaveAndLoadsIt()
        {
            using (GameRun run = new GameRun(false))
            {
                // The save is written to disk before Start.Program.Boot() is called.
                WriteSave("GeneralData.savegame", new GeneralSaveData { is_valid_savedata = true });
                Start.Program.Boot();
                // The game scene is registered after boot, so the click on Continue has a build
                // index 1 to switch to.
                Host.RegisterScene(1, "Game", () => { });

                run.Type(TO_MENU);
                Assert.Contains("text Text: Continue", run.Screen());
                run.Type("click Continue", "wait 2.5");
                // Continue sets HasToLoad and loads build index 1.
                Assert.True(Singleton.Instance.HasToLoad);
                Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
                Assert.Empty(Host.Exceptions);
            }
        }

        // A save not marked valid still counts when the first archipelago has a completed island.
        [Fact]
        public void ContinueFollowsTheSaveFlags()
        {
            // Each case gets a fresh GameRun and its own save files, all written before Boot. With
            // false, Screen() lacks Continue, so Contains returns false, which equals
            // island_completed; with true, both are true.
            foreach (bool island_completed in new[] { false, true })
            {
                using (GameRun run = new GameRun(false))
                {
                    // is_valid_savedata is false, so only the island flag can make Continue
                    // appear.
                    WriteSave("GeneralData.savegame", new GeneralSaveData { is_valid_savedata = false });
                    SIslandData island = new SIslandData();
                    island.data_completed.is_completed = island_completed;
                    SArchipelagoData archipelago = new SArchipelagoData();
                    archipelago.list_data_saved.Add(island);
                    WriteSave("archipelago_intro.savegame", archipelago);
                    Start.Program.Boot();

                    run.Type(TO_MENU);
                    Assert.Equal(island_completed, run.Screen().Contains("text Text: Continue"));
                    Assert.Empty(Host.Exceptions);
                }
            }
        }

        [Fact]
        public void ExitAsksNoReturnsYesQuits()
        {
            using (GameRun run = new GameRun())
            {
                run.Type(TO_MENU).Type("click Exit", "wait 1");
                Assert.Contains("text Question: Exit the game?", run.Screen());
                // Escape answers no: the game does not quit, the confirmation canvas is gone, and
                // the menu panel is back at alpha 1.
                run.Type("tap Escape", "wait 1");
                Assert.False(Application.HasQuit);
                Assert.DoesNotContain("[ConfirmationCanvas]", run.Screen());
                Assert.Equal(1f, GameObject.Find("MainMenuPanel").GetComponent<CanvasGroup>().alpha);
                // No wait follows Return; HasQuit is already true right after the tap.
                run.Type("click Exit", "wait 1", "tap Return");
                Assert.True(Application.HasQuit);
                Assert.Empty(Host.Exceptions);
            }
        }

        // With a pad: Options, its Game screen, down to Language, one step right, back twice.
        [Fact]
        public void LanguageChangeInTheOptionsChangesTheTexts()
        {
            using (GameRun run = new GameRun())
            {
                run.Type(TO_MENU);
                Assert.Contains("text Text: New game", run.Screen());
                // A pad is plugged in; its first button switches to it.
                run.Type("pad Controller (Xbox 360 For Windows)", "tap JoystickButton0", "axis Axis2InvertFalse 1", "axis Axis2InvertFalse 0");
                // Button0 twice opens Options and then its Game screen.
                run.Type("tap Joystick1Button0", "wait 1.5", "tap Joystick1Button0", "wait 1.5");
                // Each move sets the axis to 1 and back to 0, one full push per step; five pushes
                // down reach Language.
                for (int i = 0; i < 5; i++) run.Type("axis Axis2InvertFalse 1", "axis Axis2InvertFalse 0");
                // One push on Axis1 changes the language.
                run.Type("axis Axis1InvertFalse 1", "axis Axis1InvertFalse 0");
                // Button1 twice goes back out to the menu.
                run.Type("tap Joystick1Button1", "wait 1.5", "tap Joystick1Button1", "wait 1.5");

                // After returning, the menu texts are in Spanish, the selection is on NewGame, and
                // language_enum agrees.
                string menu = run.Screen();
                Assert.Contains("text Text: Nueva partida", menu);
                Assert.Contains("text Text: Opciones", menu);
                Assert.Contains("text Text: Salir", menu);
                Assert.Contains("selected: NewGame", menu);
                Assert.Equal(LANGUAGES.SPANISH, Singleton.Instance.TextManager.language_enum);
                Assert.Empty(Host.Exceptions);
            }
        }

        /// <summary>
        /// Serializes _data with BinaryFormatter into SaveData under persistentDataPath, creating
        /// the folder if needed; File.Create replaces any file already there. The Continue tests
        /// pass GeneralSaveData and SArchipelagoData, both through SBaseSaveData. The using block
        /// closes the stream, so the file is complete before Boot is called.
        /// </summary>
        static void WriteSave(string _file, SBaseSaveData _data)
        {
            string folder = Path.Combine(Application.persistentDataPath, "SaveData");
            Directory.CreateDirectory(folder);
            using (FileStream stream = File.Create(Path.Combine(folder, _file)))
            {
                new BinaryFormatter().Serialize(stream, _data);
            }
        }
    }
}
