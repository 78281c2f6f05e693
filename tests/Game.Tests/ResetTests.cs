using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ResetTests
    {
        // J25: the island holds a carriable box, a block that the player turns (SpuzzleRotateAdvanced,
        // an IResetObject) and a reset bench beside the player; its reset logic (SResetIsland, here
        // set up again with the level's objects in place, as a level's island holds it from the start)
        // keeps a copy of the box. The box is moved and the block turned; the player sits on the
        // bench (holding E) and answers "reset" (holding 2): the screen fades to black, the island
        // is reset (the block turned back, the moved box gone, its copy where the box began) and
        // the game autosaves.
        [Fact]
        public void TheResetBenchPutsTheIslandsObjectsBackAndSaves()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                IslandGenerator island = Singleton.Instance.IslandsManager.IslandsCreated.Single();
                Transform player = Singleton.Instance.CharacterController.transform;
                GameObject box = null, block = null;
                Host.Build(() =>
                {
                    Transform objects = island.parent_custom_objects.transform;
                    box = new GameObject("box_reset");
                    box.transform.SetParent(objects, false);
                    box.transform.position = new Vector3(2f, 20f, 2f);
                    box.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
                    box.AddComponent<Rigidbody>().isKinematic = true;
                    Start.Kit.Add<IOCarriableObject>(box, "root_transform", box.transform);

                    block = new GameObject("rotating_block");
                    block.transform.SetParent(objects, false);
                    GameObject rotator = new GameObject("rotator");
                    rotator.transform.SetParent(block.transform, false);
                    Start.Kit.Add<SpuzzleRotateAdvanced>(rotator, "object_affected", block);

                    Object.DestroyImmediate(island.GetComponent<SResetIsland>());
                    Start.Kit.Add<SResetIsland>(island.gameObject);
                });
                BenchTests.PlaceBench<SIOResetIslandBench>();
                run.Type("wait 0.5");
                box.transform.position = new Vector3(-3f, 20f, 3f);
                block.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);

                Assert.Equal(0.8f, GameObject.Find("PromptRESET_ISLAND").GetComponent<CanvasGroup>().alpha);
                run.Type("press E", "wait 1", "release E", "wait 3");
                string general = Path.Combine(Application.persistentDataPath, "SaveData/GeneralData.savegame");
                Assert.True(File.Exists(general));   // the sit's autosave
                File.Delete(general);
                run.Type("press Alpha2", "wait 1", "release Alpha2", "wait 3");
                Assert.Equal(Quaternion.Euler(0f, 90f, 0f), block.transform.localRotation);
                run.Type("wait 2");
                Assert.Equal(Quaternion.identity, block.transform.localRotation);
                Assert.False(box);
                GameObject back = island.parent_custom_objects.GetComponentsInChildren<IOCarriableObject>()
                    .Single(c => c.name == "box_reset").gameObject;
                Assert.Equal(new Vector3(2f, 20f, 2f), back.transform.position);
                Assert.True(File.Exists(general));
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
