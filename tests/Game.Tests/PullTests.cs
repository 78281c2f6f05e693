using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class PullTests
    {
        // With the staff (a key object in the inventory) the right mouse button aims; the cursor
        // is put on a box and the button released: the box is pulled up to the player's head. Pressed
        // again, the box's ghost follows the cursor and snaps to the face of another box; R turns it;
        // released, the box is placed there, turned. A box that falls in the sea comes back to the
        // ground the player last stood on, and the box pointer follows it. Aiming, the strafe
        // follows the side the player steps to.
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
                // The player stands at (0, 10, 0) on the island's top; the boxes go on the ground beside.
                GameObject box = Box(island, new Vector3(0f, 10f, 2f), "box_a");
                GameObject other = Box(island, new Vector3(-2f, 10f, -2f), "box_b");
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
                Assert.True(box.transform.position.y > 10.4f, "carried at " + box.transform.position);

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
                GameObject fallen = Box(island, new Vector3(0f, 10f, 24f), "box_c");
                run.Type("wait 3.5");
                Assert.Contains("box_cout of queue.", run.Log);   // the manager's log as it takes the box
                Vector3 back = fallen.transform.position;
                Assert.True(Mathf.Abs(back.y - 10f) < 0.05f && new Vector2(back.x, back.z).magnitude < 2.5f, "back at " + back);
                Assert.False(fallen.GetComponent<SBaseBox>().UnderWater);

                // The pointer goes to each box the sea gives back, though the one before is on screen.
                SUIFollowTarget pointer = GameObject.Find("BoxIndicator").GetComponent<SUIFollowTarget>();
                Assert.Same(fallen, Start.Kit.GetField(pointer, "follow_object"));
                GameObject second = Box(island, new Vector3(0f, 10f, -24f), "box_d");
                run.Type("wait 3.5");
                Assert.Same(second, Start.Kit.GetField(pointer, "follow_object"));
                // A box that no island holds (one a blob let go of) still gives a free spot beside it.
                Host.Build(() => second.transform.SetParent(null, true));
                SClampedPosition spot = Singleton.Instance.RelocateBoxManager.GetValidPositionAtGivenPoint(second.transform.position, Quaternion.identity);
                Assert.True(Vector3.Distance(spot.clamped_pos, second.transform.position) > 0.5f, "at " + spot.clamped_pos);

                // Aiming, a step to the right plays the right strafe (4), one to the left the left one (2).
                Animator animator = Singleton.Instance.AnimatorManager.GetComponent<Animator>();
                run.Type("press Mouse1", "wait 0.5", "axis KeyboardHorizontalMove 1", "wait 0.3");
                Assert.Equal(4, animator.GetInteger("StrafeDirection"));
                run.Type("axis KeyboardHorizontalMove -1", "wait 0.3");
                Assert.Equal(2, animator.GetInteger("StrafeDirection"));
                run.Type("axis KeyboardHorizontalMove 0", "release Mouse1", "wait 0.5");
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
                GameObject box = Box(Singleton.Instance.IslandsManager.IslandsCreated.Single(), new Vector3(0f, 10f, 2f), "box_a");
                Vector3 spot = new Vector3(-1f, 10f, -1f);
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

        // A box carried by hand (E picks it up: its IOCarriableObject) shows its ghost on the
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

        // A bridge box carried by hand shows the bridge box's ghost in front of the player,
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

        // SCharacterEquipElevatorPlace: a placeable in hand (BasicPlaceableObject) shows its
        // ghost in front of the player and lets the player climb only low levels; E puts its prefab
        // down under the ghost, the hands are empty again and every level can be climbed.
        [Fact]
        public void APlaceableIsPutDownAsItsPrefabUnderItsGhost()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                ObjectAsset asset = ScriptableObject.CreateInstance<ObjectAsset>();
                asset.obj = new Inventory.ObjectInventory();
                asset.obj.linked_obj = Host.Asset(() =>
                {
                    GameObject held = new GameObject("plank_held");
                    held.AddComponent<BasicPlaceableObject>().prefab_to_place = Host.Asset(() =>
                    {
                        GameObject plank = new GameObject("plank");
                        plank.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
                        return plank;
                    });
                    return held;
                });
                SEquipObjectManager equip = Singleton.Instance.CharacterManager.EquipManager;
                SLevelDetector levels = Singleton.Instance.CharacterController.LevelDetector;
                equip.EquipObject(asset);
                run.Type("wait 1");
                Assert.Equal(SCharacterEquipState.TYPE_EQUIPPED.PLACEABLE, equip.CharacterStateEnum);
                Assert.Equal(SLevelDetector.LevelDetectedType.LOW, Start.Kit.GetField(levels, "LevelsCanClimb"));
                Vector3 ghost = Singleton.Instance.CharacterController.ObjectPlacement.GhostPlacement.object_to_place.transform.position;
                run.Type("tap E", "wait 1");
                GameObject placed = GameObject.Find("plank(Clone)");
                Assert.True(Vector3.Distance(ghost - Vector3.up * 0.5f, placed.transform.position) < 0.05f, "placed at " + placed.transform.position + ", ghost at " + ghost);
                Assert.Equal(SCharacterEquipState.TYPE_EQUIPPED.NONE, equip.CharacterStateEnum);
                Assert.Equal(SLevelDetector.LevelDetectedType.ALL, Start.Kit.GetField(levels, "LevelsCanClimb"));
                Assert.Empty(Host.Exceptions);
            }
        }

        // SCustomClampedPosBrokenBridge: a level's broken bridge on the player's island, a
        // wall of the island 0.8 to its right, gives the ghosts its snap points once the player is
        // on its island: one a unit around it and half a unit under it, one under each child, and
        // ground points a unit apart from the wall leftwards, as long as the ground lasts.
        [Fact]
        public void ABrokenBridgeGivesSnapPointsAroundItAndAlongItsWall()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                IslandGenerator island = Singleton.Instance.IslandsManager.IslandsCreated.Single();
                Host.Build(() =>
                {
                    GameObject bridge = new GameObject("BrokenBridge");
                    bridge.transform.SetParent(island.parent_custom_objects.transform, false);
                    bridge.transform.position = new Vector3(0f, 10.5f, 2f);
                    GameObject end = new GameObject("end");
                    end.transform.SetParent(bridge.transform, false);
                    end.transform.localPosition = new Vector3(0f, 0f, 1f);
                    GameObject wall = new GameObject("wall");
                    wall.layer = LayerMask.NameToLayer("IslandTerrain");
                    wall.transform.SetParent(island.parent_custom_objects.transform, false);
                    wall.transform.position = new Vector3(0.8f, 10.5f, 2f);
                    wall.AddComponent<BoxCollider>().size = new Vector3(0.2f, 3f, 3f);
                    bridge.AddComponent<SCustomClampedPosBrokenBridge>();
                });
                run.Type("wait 0.1");
                Assert.Empty(Singleton.Instance.CustomClampedPositions.ReturnAllCustomClampedPositions());
                Singleton.Instance.CharacterManager.OnCurrentIslandChange.Invoke();
                Vector3[] points = Singleton.Instance.CustomClampedPositions.ReturnAllCustomClampedPositions().Select(p => p.clamped_pos).ToArray();
                Assert.Equal(new[]
                {
                    new Vector3(0f, 11.5f, 2f), new Vector3(-1f, 10.5f, 2f), new Vector3(1f, 10.5f, 2f),
                    new Vector3(0f, 10.5f, 3f), new Vector3(0f, 10.5f, 1f), new Vector3(0f, 10f, 2f)
                }, points.Take(6));
                // From the wall's face (0.7) half a unit back, leftwards while the ground lasts; the
                // child's point comes last.
                Assert.True(Vector3.Distance(new Vector3(0.2f, 10f, 2f), points[6]) < 0.01f, "at " + points[6]);
                Assert.True(Vector3.Distance(new Vector3(-0.8f, 10f, 2f), points[7]) < 0.01f, "at " + points[7]);
                Assert.Equal(new Vector3(0f, 10f, 3f), points.Last());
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
