using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class IslandToolTests
    {
        // On the island tools' canvas, "Create island" makes a random island (IslandsManager
        // CreateAll; the scene's one island of SIZE 5). Its data is saved as the editor's
        // button does (IslandGenerator.SaveIslandButton, BinaryFormatter) in SavedIslands/
        // island_intro_01.bytes under the data folder; "Regenerate islands" makes the island again
        // with new random values; "Saved islands" lists the saved islands as buttons (Resources
        // SavedIslands), and the island_intro_01 button loads that file back into the generator,
        // which builds the saved terrain again. After each, the ground that stands is that island's.
        [Fact]
        public void TheIslandToolsCreateRegenerateSaveAndLoadAnIsland()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                IslandsManager manager = Singleton.Instance.IslandsManager;
                Host.LiveObjects().First(g => g.name == "IslandToolsCanvas").SetActive(true);
                GameObject.Find(Start.ArchipelagoScene.NAME).transform.position = new Vector3(0f, 0f, 1000f);

                run.Type("click CreateIsland", "wait 6");
                IslandGenerator island = manager.GetMainIsland();
                int[,,] created = (int[,,])island.BaseTerrain.Clone();
                Assert.Equal(5, island.SIZE);
                Assert.True(Tiles(created) > 0);

                Directory.CreateDirectory(Path.Combine(Application.dataPath, "Resources", "SavedIslands"));
                island.SaveIslandButton("island_intro_01");
                Assert.True(File.Exists(Path.Combine(Application.dataPath, "Resources", "SavedIslands", "island_intro_01.bytes")));

                // Made a second time, the island regenerates on its new chunks alone.
                island.CreateRandomIsland(5);
                run.Type("wait 6", "click RegenerateIslands", "wait 6");
                Assert.True(Tiles(island.BaseTerrain) > 0);
                Assert.NotEqual(created.Cast<int>(), island.BaseTerrain.Cast<int>());
                AssertGroundAtTheEdges(island);

                // The load frees the manager's islands and builds the saved one in its first
                // generator (this island, shown again).
                run.Type("click SavedIslands");
                Assert.Contains("island_intro_01", run.Screen());
                run.Type("click ButtonLoadIsland(Clone)", "wait 6");
                Assert.Same(island, manager.GetMainIsland());
                Assert.True(island.gameObject.activeSelf);
                Assert.Equal(created.Cast<int>(), island.BaseTerrain.Cast<int>());
                AssertGroundAtTheEdges(island);

                // The shipped island_intro_01 has ground on the grid's border; the respawn's tile
                // search still finds an edge cell.
                File.Copy(Path.Combine(AppContext.BaseDirectory, "Resources", "SavedIslands", "island_intro_01.bytes"), Path.Combine(Application.dataPath, "Resources", "SavedIslands", "island_intro_01.bytes"), true);
                run.Type("click ButtonLoadIsland(Clone)", "wait 6");
                Assert.Contains(island.GetValidTilePosition(), island.GetAllEdgePositions());
                Assert.Empty(Host.Exceptions);
            }
        }

        // In the development scene (GAME_DEVELOPMENT=1) the island tools' canvas is shown from
        // the start: "Respawn player" does nothing while no island is made; "Create island" makes the
        // islands and "Regenerate islands" makes them anew, even mid-build; "Respawn player" drops
        // the player 20 above an edge cell of the main island onto its ground, "Respawn boat" puts
        // them on the boat, and "Saved islands" lists the saved one.
        [Fact]
        public void TheDevelopmentSceneShowsTheIslandTools()
        {
            Environment.SetEnvironmentVariable("GAME_DEVELOPMENT", "1");
            try
            {
                using (GameRun run = InteractionTests.EnterGame())
                {
                    IslandsManager manager = Singleton.Instance.IslandsManager;
                    Transform player = Singleton.Instance.CharacterController.transform;
                    Vector3 start = player.position;
                    run.Type("click RespawnPlayer", "wait 1");
                    Assert.Equal(start, player.position);
                    // Regenerate clicked while the made island is still being built builds it anew.
                    run.Type("click CreateIsland", "wait 1", "click RegenerateIslands", "wait 6");
                    Assert.Equal(5, manager.GetMainIsland().SIZE);
                    // The makers' island scene holds no archipelago: the intro archipelago (its island
                    // centred where the generated one is, and its docks) is moved aside, so the drop
                    // ends on the generated island.
                    GameObject.Find(Start.ArchipelagoScene.NAME).transform.position = new Vector3(0f, 0f, 1000f);
                    AssertGroundAtTheEdges(manager.GetMainIsland());
                    run.Type("click RespawnPlayer", "wait 0.1");
                    Vector3 dropped = player.position;
                    run.Type("wait 4");
                    RaycastHit ground;
                    Assert.True(Physics.Raycast(player.position + Vector3.up, Vector3.down, out ground, 2f, LayerMask.GetMask("IslandTerrain")), "at " + player.position);
                    Assert.Same(manager.GetMainIsland(), ground.transform.parent.parent.GetComponent<IslandGenerator>());
                    Assert.True(dropped.y - player.position.y > 15f, dropped + " to " + player.position);
                    Assert.Equal(SPlayerStateMachine.PLAYERSTATE.NORMAL, Singleton.Instance.PlayerStateMachine.PlayerState);
                    run.Type("click RespawnBoat", "wait 1");
                    Assert.Equal(SPlayerStateMachine.PLAYERSTATE.ONBOAT, Singleton.Instance.PlayerStateMachine.PlayerState);
                    Assert.Equal(CAMERA_STATE.BOAT, Singleton.Instance.CameraController.ActualState.MyState);
                    run.Type("click SavedIslands");
                    Assert.Contains("text Text: island_intro_01", run.Screen());
                    Assert.Empty(Host.Exceptions);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("GAME_DEVELOPMENT", null);
            }
        }

        // An island's pool of environment objects asked for a prefab it holds no free item of
        // hands out a free item, placed and in use.
        [Fact]
        public void APoolWithNoFreeItemOfAPrefabHandsOutAPlacedItem()
        {
            using (GameRun run = new GameRun())
            {
                PoolManager<EnvironmentObjects> pool = new PoolManager<EnvironmentObjects>();
                GameObject rock = new GameObject("rock");
                GameObject tree = new GameObject("tree");
                pool.Add(rock.AddComponent<EnvironmentObjects>());
                pool.Add(tree.AddComponent<EnvironmentObjects>());
                pool.FreeAll();
                Assert.Same(tree.GetComponent<EnvironmentObjects>(), pool.InstantiateObjectByGameobject(Vector3.right, Quaternion.identity, tree));
                EnvironmentObjects other = pool.InstantiateObjectByGameobject(2f * Vector3.right, Quaternion.identity, tree);
                Assert.True(other.gameObject.activeSelf);
                Assert.False(other.IsFree);
                Assert.Equal(2f * Vector3.right, other.transform.position);
            }
        }

        // The island that stands is the one its terrain holds: each edge cell has that island's ground
        // at its top.
        static void AssertGroundAtTheEdges(IslandGenerator _island)
        {
            foreach (Vector3 cell in _island.GetAllEdgePositions())
            {
                RaycastHit ground;
                Assert.True(Physics.Raycast(cell + Vector3.up * 3f, Vector3.down, out ground, 6f, LayerMask.GetMask("IslandTerrain")), "no ground at " + cell);
                Assert.Same(_island, ground.transform.parent.parent.GetComponent<IslandGenerator>());
                Assert.Equal(cell.y, ground.point.y, 2);
            }
        }

        static int Tiles(int[,,] _terrain)
        {
            return _terrain.Cast<int>().Count(t => t != 0);
        }
    }
}
