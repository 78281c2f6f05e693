using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class InventoryTests
    {
        /// <summary>A letter lying by the player in a camp.</summary>
        static void PlaceLetter(string _asset)
        {
            Transform player = Singleton.Instance.CharacterController.transform;
            Host.Build(() =>
            {
                GameObject go = new GameObject(_asset);
                go.transform.position = player.position + player.right * 0.5f;
                BoxCollider box = go.AddComponent<BoxCollider>();
                box.size = new Vector3(0.3f, 0.1f, 0.3f);
                go.AddComponent<SIOCampObject>().document_object = Resources.Load<ObjectAsset>("ObjectAssets/" + _asset);
            });
        }

        // An object giver (SIOObjectGiver) that a level holds by the player: E gives its
        // object to the inventory and the frame of an object received shows its name.
        [Fact]
        public void AnObjectGiverGivesItsObjectAndShowsIt()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                Host.Build(() =>
                {
                    GameObject go = new GameObject("ObjectGiver");
                    go.transform.position = player.position + player.right * 0.5f;
                    go.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                    Start.Kit.Add<SIOObjectGiver>(go, "object_to_give", Resources.Load<ObjectAsset>("ObjectAssets/Shell"));
                });
                run.Type("wait 0.5", "tap E", "wait 1.5");
                Assert.Equal(new[] { "Shell" }, Names());
                Assert.Contains("text ObjectName: Shell", run.Screen());
                Assert.Empty(Host.Exceptions);
            }
        }

        // The parts of a broken object (SIOPartBrokenObject) lying by the player: holding E on
        // one (its plain prompt fills) puts the broken object in the inventory with that part, and the
        // part takes no more interaction, and a save keeps it; the last part completes it, and the
        // repaired object takes its place.
        [Fact]
        public void CollectingEveryPartOfABrokenObjectRepairsIt()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                ObjectAsset oar = ScriptableObject.CreateInstance<ObjectAsset>();
                oar.obj = new Inventory.ObjectInventory { name_object = "Oar" };
                ObjectAsset broken = ScriptableObject.CreateInstance<ObjectAsset>();
                broken.obj = new Inventory.ObjectInventory { name_object = "BrokenOar", is_broken_object = true, total_parts = 2, completed_object = oar };
                SIOPartBrokenObject[] parts = new SIOPartBrokenObject[2];
                for (int i = 0; i < 2; i++)
                {
                    Host.Build(() =>
                    {
                        GameObject go = new GameObject("oar_part");
                        go.transform.position = player.position + player.right * 0.5f;
                        go.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                        parts[i] = Start.Kit.Add<SIOPartBrokenObject>(go, "broken_object_linked", broken, "number_of_part", i + 1);
                    });
                    run.Type("wait 0.5", "press E", "wait 1", "release E", "wait 0.5");
                    Assert.False(parts[i].CanInteract);
                    if (i == 0)
                    {
                        // Saved and loaded, the inventory keeps the part collected.
                        ((System.Collections.Generic.List<ObjectAsset>)Start.Kit.GetField(Singleton.Instance.InventoryManager, "list_all_objects_assets")).Add(broken);
                        Singleton.Instance.InventoryManager.SaveElement();
                        Singleton.Instance.InventoryManager.LoadElement();
                        Assert.Equal(new[] { "BrokenOar" }, Names());
                        Assert.Equal(1, Singleton.Instance.InventoryManager.ListAllObjects[0].ObjectInside.GetPartsCollected());
                        Host.Build(() => parts[0].gameObject.SetActive(false));
                    }
                }
                Assert.Equal(new[] { "Oar" }, Names());
                Assert.Empty(Host.Exceptions);
            }
        }

        static string[] Names()
        {
            return Singleton.Instance.InventoryManager.ListAllObjects.Select(s => s.name_obj_inside).ToArray();
        }

        // With a pad: a resource is picked (hold A), a letter is read in the document viewer
        // (A, then B), a guardian gives the spyglass; Y opens the inventory on the tools tab, where
        // the spyglass is selected and put on the left of the d-pad, and the shoulder button pages
        // through the tabs to the letter; Y closes it and the d-pad equips the spyglass and puts it
        // away. The letter's autosave holds what the inventory had then, and loading the game
        // brings it back.
        [Fact]
        public void ObjectsAreCollectedShownEquippedAndSavedWithTheGame()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                run.Type("pad Controller (Xbox 360 For Windows)", "wait 0.1", "tap Joystick1Button0", "wait 0.2");

                InteractionTests.PlaceResource("Shell");
                run.Type("wait 0.5", "press Joystick1Button0", "wait 1", "release Joystick1Button0", "wait 0.2");
                Assert.Equal(new[] { "Shell" }, Names());

                PlaceLetter("SL01");
                run.Type("wait 0.5", "tap Joystick1Button0", "wait 0.2");
                Assert.Contains("text PaperText: I wait for you where the islands meet the sea.", run.Screen());
                Assert.True(File.Exists(Path.Combine(run.DataPath, "persistent", "SaveData", "InventoryData.savegame")));
                run.Type("tap Joystick1Button1", "wait 0.2");
                Assert.DoesNotContain("PaperText", run.Screen());

                ObjectAsset spyglass = Resources.Load<ObjectAsset>("ObjectAssets/Tools/Spyglass");
                Transform player = Singleton.Instance.CharacterController.transform;
                Singleton.Instance.RewardObjectManager.ShowGivenItem(spyglass.obj.linked_obj, spyglass, player);
                run.Type("wait 3");
                Assert.Equal(new[] { "Shell", "SL01", "Spyglass" }, Names());

                run.Type("tap Joystick1Button3", "wait 0.5");
                Assert.Equal(GAME_STATE.INVENTORY, Singleton.Instance.StateMachine.actual_state);
                string screen = run.Screen();
                Assert.Contains("text TabTools: Tools", screen);
                Assert.Contains("text TabDocuments: Documents", screen);
                Assert.Equal(Color.white, GameObject.Find("HeaderTools").GetComponent<Image>().color);
                run.Type("click Button_0_0type_KEY_OBJECT");
                Assert.Contains("text Name: Spyglass", run.Screen());
                Assert.Contains("text Description: Look far across the sea.", run.Screen());
                run.Type("axis Axis6InvertTrue 1", "axis Axis6InvertTrue 0");

                run.Type("tap Joystick1Button5", "wait 0.2");
                Assert.Contains("text Name: Shell", run.Screen());
                run.Type("tap Joystick1Button5", "tap Joystick1Button5", "wait 0.2");
                screen = run.Screen();
                Assert.Contains("text DocumentName: A letter in the camp", screen);
                Assert.Contains("text LetterText: I wait for you where the islands meet the sea.", screen);
                Assert.Equal(Color.white, GameObject.Find("HeaderDocuments").GetComponent<Image>().color);

                run.Type("tap Joystick1Button3", "wait 0.5");
                Assert.Equal(GAME_STATE.NORMAL, Singleton.Instance.StateMachine.actual_state);
                Assert.Contains("[QuickEquippCanvas]", run.Screen());
                SEquipObjectManager equip = Singleton.Instance.CharacterManager.EquipManager;
                run.Type("axis Axis6InvertTrue 1", "axis Axis6InvertTrue 0", "wait 0.2");
                Assert.NotNull(equip.EquippedGo.GetComponent<BESpyglass>());
                Assert.Equal(SCharacterEquipState.TYPE_EQUIPPED.BASIC_OBJECT, equip.CharacterStateEnum);
                Assert.Equal(Singleton.Instance.UI_Quick.color_selected, GameObject.Find("IconLeft").GetComponent<Image>().color);
                run.Type("axis Axis6InvertTrue 1", "axis Axis6InvertTrue 0", "wait 0.2");
                Assert.False(equip.HasObjectEquipped);

                Singleton.Instance.HasToLoad = true;
                SceneManager.LoadScene(1);
                run.Type("wait 3");
                Assert.Equal(new[] { "Shell", "SL01" }, Names());
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
