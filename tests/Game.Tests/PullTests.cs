using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class PullTests
    {
        // J16: with the staff (a key object in the inventory) the right mouse button aims; the cursor
        // is put on a box and the button released: the box is pulled up to the player's head. Pressed
        // again, the box's ghost follows the cursor and snaps to the face of another box; R turns it;
        // released, the box is placed there, turned. A box that falls in the sea comes back to the
        // ground the player last stood on.
        [Fact]
        public void TheStaffPullsABoxAndPlacesItTurnedAgainstAnotherAndTheSeaGivesBoxesBack()
        {
            using (GameRun run = new GameRun())
            {
                Singleton.Instance.IsInMainMenu = false;
                SceneManager.LoadScene(1);
                run.Type("wait 3", "tap Return", "wait 7");
                IslandGenerator island = Singleton.Instance.IslandsManager.IslandsCreated.Single();
                Inventory.InventoryManager inventory = Singleton.Instance.InventoryManager;
                inventory.AddObjectToInventory(((ObjectAsset)Start.Kit.GetField(inventory, "stick_object_asset")).obj);
                // The player stands at (0, 20, 0) on the island's top; the boxes go on the ground beside.
                GameObject box = Box(island, new Vector3(0f, 20f, 2f), "box_a");
                GameObject other = Box(island, new Vector3(-2f, 20f, -2f), "box_b");
                SPullManager pull = Singleton.Instance.PullManager;
                GameObject staff = Singleton.Instance.CharacterController.staff;

                run.Type("wait 0.5", "press Mouse1", "wait 0.5");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.PULL_OBJECTS, Singleton.Instance.CharacterManager.ActualState.MyState);
                Assert.True(staff.activeSelf);
                AimAt(run, box.transform.position + Vector3.up * 0.5f);
                Assert.Same(box.GetComponent<SBaseBox>(), pull.ObjectCloseToSelect);
                run.Type("release Mouse1", "wait 1");
                Assert.Equal(SPullManager.PULL_STATE.AIM_TO_PUSH, pull.ActualState);
                Assert.Equal("ParentObjectAttract", box.transform.parent.name);
                Assert.True(box.transform.position.y > 20.4f, "carried at " + box.transform.position);

                // Aimed a little beside the other box's face, the ghost snaps onto that face.
                Vector3 face = other.transform.position + Vector3.right * 1.01f;
                run.Type("press Mouse1", "wait 0.5");
                AimAt(run, face + new Vector3(0.3f, 0f, 0.4f));
                Transform ghost = pull.GhostBoxInstantiated.transform;
                Assert.True(ghost.gameObject.activeInHierarchy);
                Assert.True(Vector3.Distance(face + Vector3.up * 0.5f, ghost.position) < 0.01f, "ghost at " + ghost.position);
                Assert.Equal(Color.white, ghost.GetComponent<Renderer>().sharedMaterial.GetColor("_AimColor"));
                Quaternion before = ghost.rotation;
                run.Type("tap R", "wait 0.5");
                Assert.Equal(90f, Quaternion.Angle(before, ghost.rotation), 0);
                Assert.Contains(AkSoundEngine.PostedEvents, e => e.EventName == "EBoxRotate");
                Quaternion turned = ghost.rotation;
                run.Type("release Mouse1", "wait 1");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.ActualState.MyState);
                Assert.Same(island.parent_custom_objects.transform, box.transform.parent);
                Assert.True(Vector3.Distance(face, box.transform.position) < 0.01f, "placed at " + box.transform.position);
                Assert.True(Quaternion.Angle(turned, box.transform.rotation) < 1f);
                Assert.False(staff.activeSelf);

                // A box beyond the island's edge falls into the sea and is put back on the ground near
                // where the player stood (1.5 away in a random direction, or the snap point nearest it).
                GameObject fallen = Box(island, new Vector3(0f, 20f, 8f), "box_c");
                run.Type("wait 3.5");
                Assert.Contains("box_cout of queue.", run.Log);   // the manager's log as it takes the box
                Vector3 back = fallen.transform.position;
                Assert.True(Mathf.Abs(back.y - 20f) < 0.05f && new Vector2(back.x, back.z).magnitude < 2.5f, "back at " + back);
                Assert.False(fallen.GetComponent<SBaseBox>().UnderWater);
                Assert.Empty(Host.Exceptions);
            }
        }

        // In a zone where a level forbids boxes (a trigger on the CantPlaceObjects layer) the ghost
        // turns red and releasing the button does not place the box: placing stops and the box stays
        // over the player's head.
        [Fact]
        public void ABoxIsNotPlacedInAZoneThatForbidsIt()
        {
            using (GameRun run = new GameRun())
            {
                Singleton.Instance.IsInMainMenu = false;
                SceneManager.LoadScene(1);
                run.Type("wait 3", "tap Return", "wait 7");
                Inventory.InventoryManager inventory = Singleton.Instance.InventoryManager;
                inventory.AddObjectToInventory(((ObjectAsset)Start.Kit.GetField(inventory, "stick_object_asset")).obj);
                GameObject box = Box(Singleton.Instance.IslandsManager.IslandsCreated.Single(), new Vector3(0f, 20f, 2f), "box_a");
                Vector3 spot = new Vector3(-1f, 20f, -1f);
                Host.Build(() =>
                {
                    GameObject zone = new GameObject("BlockerCantPlace");
                    zone.layer = LayerMask.NameToLayer("CantPlaceObjects");
                    zone.transform.position = spot;
                    BoxCollider area = zone.AddComponent<BoxCollider>();
                    area.isTrigger = true;
                    area.size = new Vector3(5f, 2f, 5f);
                });
                SPullManager pull = Singleton.Instance.PullManager;
                run.Type("wait 0.5", "press Mouse1", "wait 0.5");
                AimAt(run, box.transform.position + Vector3.up * 0.5f);
                run.Type("release Mouse1", "wait 1", "press Mouse1", "wait 0.5");
                AimAt(run, spot);

                Assert.True(pull.GhostBoxInstantiated.activeInHierarchy);
                Assert.Equal(Color.red, pull.GhostBoxInstantiated.GetComponent<Renderer>().sharedMaterial.GetColor("_AimColor"));
                run.Type("release Mouse1", "wait 1");
                Assert.False(pull.IsLogicActive);
                Assert.False(pull.GhostBoxInstantiated.activeInHierarchy);
                Assert.Equal(SPullManager.PULL_STATE.AIM_TO_PUSH, pull.ActualState);
                Assert.Equal("ParentObjectAttract", box.transform.parent.name);
                Assert.Empty(Host.Exceptions);
            }
        }

        // J16: a box carried by hand (E picks it up: its IOCarriableObject) shows its ghost on the
        // ground in front of the player; E again puts it down there, under the ghost, and the player
        // stays where they stand.
        [Fact]
        public void ABoxCarriedByHandIsPutDownUnderItsGhost()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                GameObject box = Box(Singleton.Instance.IslandsManager.IslandsCreated.Single(), player.position + player.right * 0.6f, "box_a");
                Host.Build(() =>
                {
                    ObjectAsset asset = ScriptableObject.CreateInstance<ObjectAsset>();
                    asset.obj = new Inventory.ObjectInventory();
                    asset.obj.linked_obj = Host.Asset(() =>
                    {
                        GameObject carried = new GameObject("box_carried");
                        carried.layer = box.layer;
                        carried.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
                        carried.AddComponent<BasicCarriableObject>();
                        return carried;
                    });
                    Start.Kit.Add<IOCarriableObject>(box, "root_transform", box.transform, "asset_obj", asset);
                });
                Vector3 stand = player.position;
                run.Type("wait 0.5", "tap E", "wait 1");
                Assert.Equal(SCharacterEquipState.TYPE_EQUIPPED.CARRY, Singleton.Instance.CharacterManager.EquipManager.CharacterStateEnum);
                Vector3 ghost = Singleton.Instance.CharacterController.ObjectPlacement.GhostPlacement.object_to_place.transform.position;
                run.Type("tap E", "wait 1");
                GameObject placed = GameObject.Find("box_carried(Clone)");
                Assert.True(Vector3.Distance(ghost - Vector3.up * 0.1f, placed.transform.position) < 0.05f, "placed at " + placed.transform.position + ", ghost at " + ghost);
                Assert.True(Vector3.Distance(stand, player.position) < 0.05f, "player at " + player.position);
                Assert.Empty(Host.Exceptions);
            }
        }

        // J16: a bridge box carried by hand shows the bridge box's ghost in front of the player,
        // and with it, while the box stands upright, the ghost of the bridge it would open.
        [Fact]
        public void ACarriedBridgeBoxShowsItsBridgeGhostWhileUpright()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                GameObject box = Box(Singleton.Instance.IslandsManager.IslandsCreated.Single(), player.position + player.right * 0.6f, "bridge_box");
                Host.Build(() =>
                {
                    ObjectAsset asset = ScriptableObject.CreateInstance<ObjectAsset>();
                    asset.obj = new Inventory.ObjectInventory();
                    // The box as placed (a bridge box) and as carried in the hands.
                    asset.obj.linked_obj = Host.Asset(() => new GameObject("bridge_box_placed").AddComponent<SBridgeBoxLogic>().gameObject);
                    asset.obj.carry_object = Host.Asset(() =>
                    {
                        GameObject carried = new GameObject("bridge_box_carried");
                        carried.AddComponent<BasicCarriableObject>();
                        return carried;
                    });
                    Start.Kit.Add<IOCarriableObject>(box, "root_transform", box.transform, "asset_obj", asset);
                });
                run.Type("wait 0.5", "tap E", "wait 1");
                GameObject ghost = Singleton.Instance.CharacterController.ObjectPlacement.GhostPlacement.object_to_place;
                Assert.Same(Singleton.Instance.CharacterManager.GhostBoxManager.GetGhostBox(SGhostBoxManager.GHOSTBOXTYPE.BRIDGE), ghost);
                Assert.True(ghost.activeInHierarchy);
                Assert.True(ghost.transform.GetChild(0).gameObject.activeSelf);
                Assert.Empty(Host.Exceptions);
            }
        }

        /// <summary>A movable box as a level holds it: under the island's custom objects, on the boxes' layer, pivot at its base.</summary>
        internal static GameObject Box(IslandGenerator _island, Vector3 _at, string _name)
        {
            GameObject box = null;
            Host.Build(() =>
            {
                box = new GameObject(_name);
                box.layer = LayerMask.NameToLayer("WalkableCantPlaceObjects");
                box.transform.SetParent(_island.parent_custom_objects.transform, false);
                box.transform.position = _at;
                box.AddComponent<MeshFilter>();
                box.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
                box.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
                box.AddComponent<Rigidbody>();
                Start.Kit.Add<SBaseBox>(box, "root_transform", box.transform);
            });
            return box;
        }

        /// <summary>
        /// Moves the aim cursor over a point as a player does: looks where the point is on screen and
        /// pushes the mouse axes toward it (the cursor's x follows KeyboardHorizontalRotate, its y
        /// KeyboardVerticalRotate).
        /// </summary>
        internal static void AimAt(GameRun _run, Vector3 _point)
        {
            SPullManager pull = Singleton.Instance.PullManager;
            Camera cam = Singleton.Instance.CameraController.GetComponent<Camera>();
            for (int i = 0; i < 100; i++)
            {
                Vector3 p = cam.WorldToScreenPoint(_point);
                float dx = p.x - pull.RealScreenXPos;
                float dy = p.y - pull.RealScreenYPos;
                if (Mathf.Abs(dx) < 10f && Mathf.Abs(dy) < 10f) break;
                _run.Type("axis KeyboardHorizontalRotate " + Mathf.Clamp(dx / 300f, -1f, 1f).ToString(CultureInfo.InvariantCulture),
                    "axis KeyboardVerticalRotate " + Mathf.Clamp(dy / 300f, -1f, 1f).ToString(CultureInfo.InvariantCulture),
                    "wait 0.05");
            }
            _run.Type("axis KeyboardHorizontalRotate 0", "axis KeyboardVerticalRotate 0", "wait 0.1");
        }
    }
}
