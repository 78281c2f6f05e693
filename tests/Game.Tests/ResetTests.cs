using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class ResetTests
    {
        // The island holds, from the start, a box that can be carried (a sticky box with its
        // IOCarriableObject), a block that the player turns (SpuzzleRotateAdvanced, an IResetObject)
        // and its reset logic (SResetIsland, here set up again with the level's objects in place, as
        // a level's island holds it), which keeps a copy of the box; the island's starfall (also an
        // IResetObject) shows the box when the player arrives. The box is moved and the block
        // turned; by a reset bench the player sits (holding E; the sit autosaves) and answers "reset"
        // (holding 2): the screen fades to black, the island is reset (the block turned back, the
        // moved box gone, its copy back where the box began, hidden, and a star falls again to show
        // it) and the game autosaves.
        [Fact]
        public void TheResetBenchPutsTheIslandsObjectsBackAndSaves()
        {
            using (GameRun run = new GameRun())
            {
                Singleton.Instance.IsInMainMenu = false;
                SceneManager.LoadScene(1);
                IslandGenerator island = BoxTests.WhileIslandsLoad();
                GameObject box = BoxTests.Box(island, new Vector3(0f, 10f, 2f), "box_reset", "guid-box-reset");
                GameObject block = null;
                Host.Build(() =>
                {
                    Start.Kit.Add<IOCarriableObject>(box, "root_transform", box.transform);
                    block = new GameObject("rotating_block");
                    block.transform.SetParent(island.parent_custom_objects.transform, false);
                    GameObject rotator = new GameObject("rotator");
                    rotator.transform.SetParent(block.transform, false);
                    Start.Kit.Add<SpuzzleRotateAdvanced>(rotator, "object_affected", block);

                    Object.DestroyImmediate(island.GetComponent<SResetIsland>());
                    Start.Kit.Add<SResetIsland>(island.gameObject);
                });
                run.Type("wait 3", "tap Return", "wait 7");
                Assert.True(box.activeSelf);
                BenchTests.PlaceBench<SIOResetIslandBench>();
                run.Type("wait 0.5");
                box.transform.position = new Vector3(-2f, 10f, 2f);
                block.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);

                Assert.Equal(0.8f, GameObject.Find("PromptRESET_ISLAND").GetComponent<CanvasGroup>().alpha);
                run.Type("press E", "wait 1", "release E", "wait 3");
                string general = Path.Combine(Application.persistentDataPath, "SaveData/GeneralData.savegame");
                Assert.True(File.Exists(general));   // the sit's autosave
                File.Delete(general);
                int stars = AkSoundEngine.PostedEvents.Count(e => e.EventName == "EBoxFall");
                run.Type("press Alpha2", "wait 1", "release Alpha2", "wait 3");
                Assert.Equal(Quaternion.Euler(0f, 90f, 0f), block.transform.localRotation);
                run.Type("wait 1");
                Assert.Equal(Quaternion.identity, block.transform.localRotation);
                Assert.False(box);
                Assert.DoesNotContain(island.parent_custom_objects.GetComponentsInChildren<SStickyBox>(), b => b.name == "box_reset");
                Assert.True(File.Exists(general));
                run.Type("wait 2");
                GameObject back = island.parent_custom_objects.GetComponentsInChildren<SStickyBox>()
                    .Single(b => b.name == "box_reset").gameObject;
                Assert.Equal(new Vector3(0f, 10f, 2f), back.transform.position);
                Assert.True(AkSoundEngine.PostedEvents.Count(e => e.EventName == "EBoxFall") > stars);
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
