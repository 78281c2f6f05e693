using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class CavesTests
    {
        /// <summary>From the island's middle to its cave door, as the camera stands after the intro.</summary>
        public static readonly string[] WALK_TO_CAVE =
        {
            "axis KeyboardVerticalMove -1", "wait 1.7", "axis KeyboardVerticalMove 0",
            "axis KeyboardHorizontalMove -1", "wait 2.4", "axis KeyboardHorizontalMove 0", "wait 1"
        };

        // Holding E at the island's cave door loads the cave scene, the player arrives in front
        // of its door and the first visit plays the cave's music; holding E at the way out saves the
        // cave (its box where it was left) in SaveData/cave_intro_CLASSIC.savegame and brings the
        // player back in front of the island's door; the next visit restores the saved state.
        [Fact]
        public void TheCaveIsEnteredLeftWithItsStateSavedAndRestoredOnTheNextVisit()
        {
            using (GameRun run = new GameRun())
            {
                Singleton.Instance.IsInMainMenu = false;
                SceneManager.LoadScene(1);
                run.Type("wait 3", "tap Return", "wait 9");
                Transform player = Singleton.Instance.CharacterController.transform;
                string save = Path.Combine(Singleton.Instance.SaveManager.SavedataPath, "cave_intro_CLASSIC.savegame");

                // The player walks to the cave door (back, then to the left of the camera).
                run.Type(WALK_TO_CAVE);
                run.Type("press E", "wait 1", "release E", "wait 2");
                Assert.Equal("cave_intro", SceneManager.GetActiveScene().name);
                Assert.Same(GameObject.Find("cave_intro").GetComponent<SCavesLogic>(), Singleton.Instance.CavesManager.ActualCave);
                Assert.True(Vector3.Distance(new Vector3(0f, 100.5f, 295f), player.position) < 0.6f, "player at " + player.position);
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.CharacterStateEnum);
                Assert.Contains("PostEvent EMusic_CLASSIC_Cave_Enter", run.Log);
                Assert.False(File.Exists(save));

                // The box is moved (as the puzzle's pull moves it) and the player walks to the way out
                // (to the left of the camera).
                GameObject.Find("CaveBox").transform.position = new Vector3(-2f, 100f, 298f);
                run.Type("axis KeyboardHorizontalMove -1", "wait 0.7", "axis KeyboardHorizontalMove 0", "wait 1", "press E", "wait 1", "release E", "wait 2");
                Assert.True(File.Exists(save));
                Assert.False(SceneManager.GetSceneByName("cave_intro").IsValid());
                Assert.Equal("Game", SceneManager.GetActiveScene().name);
                Assert.Null(Singleton.Instance.CavesManager.ActualCave);
                Assert.True(Vector3.Distance(new Vector3(-9f, 10f, -7.5f), player.position) < 0.6f, "player at " + player.position);
                Assert.Contains("SetState IN_OUT_CAVE = OUT", run.Log);

                // The second visit reads the cave's save: the box's record holds where it was left,
                // and the first visit's music does not play again.
                run.Type("axis KeyboardHorizontalMove -1", "wait 0.3", "axis KeyboardHorizontalMove 0", "wait 1", "press E", "wait 1", "release E", "wait 2");
                SBaseBoxData box = (SBaseBoxData)Start.Kit.GetField(GameObject.Find("CaveBox").GetComponent<SBaseBox>(), "box_data");
                Assert.Equal(new Vector3(-2f, 100f, 298f), (Vector3)box.transform_data.pos_element);
                Assert.Single(run.Log.Split('\n'), l => l.Contains("PostEvent EMusic_CLASSIC_Cave_Enter"));
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
