using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class BenchTests
    {
        /// <summary>
        /// A bench beside the player on the first island, as a level holds one: the bench (its
        /// collider and script), the point the player sits at and the ghost's place.
        /// </summary>
        internal static T PlaceBench<T>(string _name = "bench") where T : IOBasicObject
        {
            IslandGenerator island = Singleton.Instance.IslandsManager.IslandsCreated.First();
            Transform player = Singleton.Instance.CharacterController.transform;
            T bench = null;
            Host.Build(() =>
            {
                GameObject root = new GameObject(_name);
                root.transform.SetParent(island.parent_custom_objects.transform, false);
                root.transform.position = player.position + player.right * 0.5f;
                GameObject seat = new GameObject("reset_bench_01");
                seat.transform.SetParent(root.transform, false);
                seat.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                bench = seat.AddComponent<T>();
                GameObject sit = new GameObject("AnimInitTrans");
                sit.transform.SetParent(root.transform, false);
                sit.transform.localPosition = new Vector3(0f, 0f, 0.5f);
                GameObject ghost = new GameObject("PosGhost");
                ghost.tag = "PosGhost";
                ghost.transform.SetParent(root.transform, false);
                ghost.transform.localPosition = new Vector3(0.6f, 0f, 0.5f);
            });
            return bench;
        }

        // By a reset bench, holding E fills the ring and the player walks to the seat and
        // sits; the lover's ghost (female, as the new game's question chose) appears at its place
        // and sits too; the bench asks its question, and holding 1 answers "stay seated", which
        // hides it; then pushing the stick forward stands the player up and the ghost fades.
        [Fact]
        public void ThePlayerSitsAnswersAndStandsUp()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Start.Kit.SetField(Singleton.Instance.CharacterSelection, "loved_one_gender", SCharacterSelection.GENDER.FEMALE);
                SIOResetIslandBench bench = PlaceBench<SIOResetIslandBench>();
                Transform seat = bench.transform.parent.Find("AnimInitTrans");
                run.Type("wait 0.5", "press E", "wait 1", "release E", "wait 3");
                Transform player = Singleton.Instance.CharacterController.transform;
                Assert.True(Vector3.Distance(seat.position, player.position) < 0.1f);
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.BLOCKED, Singleton.Instance.CharacterManager.CharacterStateEnum);
                SGhostCharacter ghost = bench.GetComponentInChildren<SGhostCharacter>();
                Assert.Equal("Female", ghost.name);
                Assert.Equal(bench.transform.parent.Find("PosGhost").position, ghost.transform.position);
                Assert.True(ghost.GhostAnimator.GetBool("SSitReset"));
                GameObject canvas = GameObject.Find("BenchQuestionCanvas");
                Assert.Equal("Reset this island?", canvas.GetComponentsInChildren<Text>().First(t => t.name == "QuestionText").text);

                run.Type("press Alpha1", "wait 1", "release Alpha1", "wait 2.5");
                Assert.False(canvas.activeInHierarchy);
                run.Type("axis KeyboardVerticalMove 1", "press W", "wait 0.2", "release W", "axis KeyboardVerticalMove 0", "wait 3");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.CharacterStateEnum);
                Assert.True(Vector3.Distance(seat.position + seat.forward / 2f, player.position) < 0.3f);
                Assert.False(ghost.GetComponentInChildren<ParticleSystem>().isPlaying);
                Assert.Empty(Host.Exceptions);
            }
        }
            // A beach bench (its seat's collider on the bench's root, as the level holds it):
        // holding E seats the player and unlocks CAN_IT_WAIT; with no question to answer, a press
        // of 1 stands them up at once; the bench then seats them again.
        [Fact]
        public void TheBeachBenchSeatsUnlocksAndAnyButtonStandsUp()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                SBeachBench bench = PlaceBench<SBeachBench>();
                Host.Build(() => bench.transform.parent.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f));
                Transform seat = bench.transform.parent.Find("AnimInitTrans");
                Transform player = Singleton.Instance.CharacterController.transform;
                run.Type("wait 0.5", "press E", "wait 1", "release E", "wait 3");
                Assert.True(Vector3.Distance(seat.position, player.position) < 0.1f);
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.BLOCKED, Singleton.Instance.CharacterManager.CharacterStateEnum);
                bool achieved;
                Steamworks.SteamUserStats.GetAchievement("CAN_IT_WAIT_1_0", out achieved);
                Assert.True(achieved);

                run.Type("press Alpha1", "wait 0.1", "release Alpha1", "wait 3");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.CharacterStateEnum);
                Assert.True(Vector3.Distance(seat.position + seat.forward / 2f, player.position) < 0.3f);
                run.Type("axis KeyboardVerticalMove -1", "press S", "wait 0.3", "release S", "axis KeyboardVerticalMove 0", "press E", "wait 1", "release E", "wait 3");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.BLOCKED, Singleton.Instance.CharacterManager.CharacterStateEnum);
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
