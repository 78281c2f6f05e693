using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class BoxTests
    {
        // A box that the archipelago holds stays kinematic while its islands load; then, on this
        // starfall island, it is hidden until the player is there, a star falls on it and shows it,
        // and it falls to the ground below. The staff pulls it and pushes it against a sticky box:
        // the two stick into one structure. The autosave keeps its record under its GUID; Continue
        // in a new run hands that record back to the box and shows the box again (its stars fell).
        [Fact]
        public void ABoxFallsAfterLoadIsPulledAndPushedSticksAndIsSavedByGuid()
        {
            using (GameRun run = new GameRun())
            {
                Singleton.Instance.IsInMainMenu = false;
                SceneManager.LoadScene(1);
                IslandGenerator island = WhileIslandsLoad();
                GameObject box = Box(island, new Vector3(0f, 13f, 2f), "box_a", "guid-box-a");
                Rigidbody body = box.GetComponent<Rigidbody>();
                run.Type("wait 0.5");
                Assert.True(body.isKinematic);
                Assert.Equal(13f, box.transform.position.y);

                run.Type("wait 2.5", "tap Return", "wait 9");
                Assert.Contains(AkSoundEngine.PostedEvents, e => e.EventName == "EBoxFall");   // the star
                Assert.True(box.activeSelf);
                Assert.True(body.useGravity);
                Near(new Vector3(0f, 10f, 2f), box.transform.position);

                GameObject other = Box(island, new Vector3(-2f, 10f, -2f), "box_b", "guid-box-b");
                Inventory.InventoryManager inventory = Singleton.Instance.InventoryManager;
                inventory.AddObjectToInventory(((ObjectAsset)Start.Kit.GetField(inventory, "stick_object_asset")).obj);
                run.Type("wait 0.5", "press Mouse1", "wait 0.5");
                PullTests.AimAt(run, box.transform.position + Vector3.up * 0.5f);
                run.Type("release Mouse1", "wait 1");
                Assert.Equal("ParentObjectAttract", box.transform.parent.name);
                run.Type("press Mouse1", "wait 0.5");
                PullTests.AimAt(run, other.transform.position + new Vector3(1.3f, 0f, 0.4f));
                run.Type("release Mouse1", "wait 3");
                SStickyBox a = box.GetComponent<SStickyBox>();
                SStickyBox b = other.GetComponent<SStickyBox>();
                Near(new Vector3(-1f, 10f, -2f), box.transform.position);
                Assert.Contains(b, a.ListBoxesStickedToMe);
                Assert.Contains(a, b.ListBoxesStickedToMe);
                Assert.True(a.IsStickedToBox && b.IsStickedToBox);
                Assert.Same(a, b.RootedBox);

                Singleton.Instance.SaveManager.Autosave();
                run.Type("wait 1");
                Assert.Empty(Host.Exceptions);

                using (GameRun next = new GameRun(_dataPath: run.DataPath))
                {
                    next.Type("wait 3.2", "tap Return", "wait 2", "click Continue");
                    GameObject again = Box(WhileIslandsLoad(), new Vector3(0f, 13f, 2f), "box_a", "guid-box-a");
                    next.Type("wait 5", "tap Return", "wait 2");
                    SBaseBoxData data = (SBaseBoxData)Start.Kit.GetField(again.GetComponent<SStickyBox>(), "box_data");
                    Assert.Same(Singleton.Instance.SaveManager.GetSaveDataFromGUID("guid-box-a"), data);
                    Near(new Vector3(-1f, 10f, -2f), (Vector3)data.transform_data.pos_element);
                    Assert.Equal(SBaseBox.BOX_STATE.NORMAL, data.box_state);
                    Assert.True(again.activeSelf);
                    Assert.Empty(Host.Exceptions);
                }
            }
        }

        // A wind box blows up its column: a box set on it is lifted to the column's hover height
        // (half its six levels above the wind box) and held there; out of the column it is let go;
        // the player on the wind box is lifted likewise and let go at the column's edge.
        [Fact]
        public void AWindColumnLiftsABoxToItsHeight()
        {
            using (GameRun run = new GameRun())
            {
                Singleton.Instance.IsInMainMenu = false;
                SceneManager.LoadScene(1);
                run.Type("wait 3", "tap Return", "wait 7");
                IslandGenerator island = Singleton.Instance.IslandsManager.IslandsCreated.Single();
                Host.Build(() =>
                {
                    GameObject wind = new GameObject("wind_box");
                    wind.layer = LayerMask.NameToLayer("WalkableCantPlaceObjects");
                    wind.transform.SetParent(island.parent_custom_objects.transform, false);
                    wind.transform.position = new Vector3(2f, 10f, -2f);
                    wind.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
                    wind.AddComponent<Rigidbody>();
                    GameObject column = new GameObject("wind_area");
                    column.transform.SetParent(wind.transform, false);
                    BoxCollider area = column.AddComponent<BoxCollider>();
                    area.isTrigger = true;
                    area.center = new Vector3(0f, 3.5f, 0f);
                    area.size = new Vector3(1f, 6f, 1f);
                    Start.Kit.Add<SAreaForce>(column, "parent", wind.transform, "force", 5f);
                    // Its wind particles, found by name ("normal", "spiral") in its particle group.
                    System.Collections.Generic.List<SObjectParticleSingle> particles = new System.Collections.Generic.List<SObjectParticleSingle>();
                    foreach (string n in new[] { "normal", "spiral" })
                    {
                        GameObject p = new GameObject("wind_" + n);
                        p.transform.SetParent(wind.transform, false);
                        p.AddComponent<ParticleSystem>();
                        particles.Add(Start.Kit.Add<SObjectParticleSingle>(p, "name", n));
                    }
                    Start.Kit.Add<SObjectParticleGroup>(wind, "particle_list", particles);
                    Start.Kit.Add<SWindBox>(wind, "root_transform", wind.transform);
                });
                GameObject box = null;
                Host.Build(() =>
                {
                    box = new GameObject("box_on_wind");
                    box.layer = LayerMask.NameToLayer("WalkableCantPlaceObjects");
                    box.transform.SetParent(island.parent_custom_objects.transform, false);
                    box.transform.position = new Vector3(2f, 11f, -2f);
                    box.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
                    box.AddComponent<Rigidbody>();
                    Start.Kit.Add<SBaseBox>(box, "root_transform", box.transform);
                });
                run.Type("wait 4");
                SBaseBox lifted = box.GetComponent<SBaseBox>();
                Assert.Equal(SBaseBox.BOX_STATE.AFFECTED_BY_WIND, lifted.actual_state);
                Near(new Vector3(2f, 13f, -2f), box.transform.position);

                // Taken out of the column the box is let go; the player stepping on the wind box
                // is lifted to the same height, gliding.
                box.transform.position = new Vector3(-2f, 10f, 2f);
                SCharacterController player = Singleton.Instance.CharacterController;
                player.SetPosition(new Vector3(2f, 11f, -2f));
                run.Type("wait 3");
                Assert.Equal(SBaseBox.BOX_STATE.NORMAL, lifted.actual_state);
                Near(new Vector3(-2f, 10f, 2f), box.transform.position);
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.PARACHUTE, Singleton.Instance.CharacterManager.ActualState.MyState);
                Assert.True(player.AffectedByWindBox);
                Assert.Equal(13f, player.transform.position.y, 1);
                // Steered left past the column's edge, the player is let go and glides down to the
                // ground beside it.
                run.Type("axis KeyboardHorizontalMove -1", "wait 1", "axis KeyboardHorizontalMove 0", "wait 2");
                Assert.False(player.AffectedByWindBox);
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.ActualState.MyState);
                Assert.True(player.transform.position.x < 1.4f, "at " + player.transform.position);
                Assert.Equal(10f, player.transform.position.y, 1);
                Assert.Empty(Host.Exceptions);
            }
        }

        // A magnetic box and an iron box that a level holds in each other's reach: the iron and the
        // magnet's pole draw together until their faces meet, and there they hold (PLACE_STATE
        // OTHER_MAGNET, kinematic, the magnet sound). Pulled away with the staff, the magnet lets
        // the iron box go: it is free again (NONE), under gravity, where it was held.
        [Fact]
        public void AnIronBoxIsDrawnToAMagnetAndHeld()
        {
            using (GameRun run = new GameRun())
            {
                Singleton.Instance.IsInMainMenu = false;
                SceneManager.LoadScene(1);
                IslandGenerator island = WhileIslandsLoad();
                SMagneticBox magnet = null;
                SIronBox iron = null;
                Host.Build(() =>
                {
                    magnet = Magnet<SMagneticBox>(island, new Vector3(1f, 10f, -2f), "magnet_box");
                    iron = Magnet<SIronBox>(island, new Vector3(2.8f, 10f, -2f), "iron_box");
                });
                run.Type("wait 3", "tap Return", "wait 7");
                run.Type("wait 3");
                // Drawn across the 0.8 gap, face to face (both move: an iron face draws either pole).
                Vector3 held = iron.transform.position;
                Assert.Equal(1f, Vector3.Distance(magnet.transform.position, held), 2);
                Assert.Equal(magnet.transform.position.y, held.y, 2);
                Assert.Equal(SMagneticBox.PLACE_STATE.OTHER_MAGNET, iron.ActualPlaceState);
                Assert.True(iron.MyRigidbody.isKinematic);
                Assert.Contains(AkSoundEngine.PostedEvents, e => e.EventName == "EBoxMagnet");

                Inventory.InventoryManager inventory = Singleton.Instance.InventoryManager;
                inventory.AddObjectToInventory(((ObjectAsset)Start.Kit.GetField(inventory, "stick_object_asset")).obj);
                run.Type("wait 0.5", "press Mouse1", "wait 0.5");
                PullTests.AimAt(run, magnet.transform.position + Vector3.up * 0.5f);
                run.Type("release Mouse1", "wait 1.5");
                Assert.Equal("ParentObjectAttract", magnet.transform.parent.name);
                Assert.Equal(SMagneticBox.PLACE_STATE.NONE, iron.ActualPlaceState);
                Assert.False(iron.MyRigidbody.isKinematic);
                Assert.True(iron.MyRigidbody.useGravity);
                Near(held, iron.transform.position);
                Assert.Empty(Host.Exceptions);
            }
        }

        /// <summary>A magnetic box as a level holds it: its logic cube (a unit mesh, its faces the poles) half a unit up, its reach, a trigger sphere (on the triggers' layer, out of the aim's way), and its sparks (tagged MagnetParticle).</summary>
        static T Magnet<T>(IslandGenerator _island, Vector3 _at, string _name) where T : SMagneticBox
        {
            GameObject go = new GameObject(_name);
            go.layer = LayerMask.NameToLayer("WalkableCantPlaceObjects");
            go.transform.SetParent(_island.parent_custom_objects.transform, false);
            go.transform.position = _at;
            go.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
            go.AddComponent<Rigidbody>();
            GameObject cube = new GameObject("cube_logic");
            cube.transform.SetParent(go.transform, false);
            cube.transform.localPosition = new Vector3(0f, 0.5f, 0f);
            MeshFilter filter = cube.AddComponent<MeshFilter>();
            filter.sharedMesh = UnitCube();
            cube.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
            GameObject reach = new GameObject("magnet_trigger");
            reach.layer = LayerMask.NameToLayer("TriggerCollider");
            reach.transform.SetParent(go.transform, false);
            reach.transform.localPosition = new Vector3(0f, 0.5f, 0f);
            SphereCollider sphere = reach.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            sphere.radius = 2f;
            reach.AddComponent<SMagnetTrigger>();
            GameObject sparks = new GameObject("magnet_particles");
            sparks.tag = "MagnetParticle";
            sparks.transform.SetParent(go.transform, false);
            sparks.AddComponent<ParticleSystem>();
            return Start.Kit.Add<T>(go, "root_transform", go.transform, "mesh_cube_logic", filter, "my_magnetic_pole", MAGNETIC_POLE.NORTH);
        }

        /// <summary>A unit cube about its centre, four vertices a face.</summary>
        static Mesh UnitCube()
        {
            System.Collections.Generic.List<Vector3> v = new System.Collections.Generic.List<Vector3>();
            System.Collections.Generic.List<int> t = new System.Collections.Generic.List<int>();
            foreach (Vector3 n in new[] { Vector3.up, Vector3.down, Vector3.left, Vector3.right, Vector3.forward, Vector3.back })
            {
                Vector3 a = Mathf.Abs(n.y) > 0f ? Vector3.right : Vector3.up;
                Vector3 b = Vector3.Cross(n, a);
                int k = v.Count;
                v.Add((n - a - b) * 0.5f); v.Add((n + a - b) * 0.5f); v.Add((n + a + b) * 0.5f); v.Add((n - a + b) * 0.5f);
                t.AddRange(new[] { k, k + 2, k + 1, k, k + 3, k + 2 });
            }
            Mesh mesh = new Mesh();
            mesh.vertices = v.ToArray();
            mesh.triangles = t.ToArray();
            return mesh;
        }

        static void Near(Vector3 _expected, Vector3 _actual)
        {
            Assert.True(Vector3.Distance(_expected, _actual) < 0.01f, "at " + _actual + ", not " + _expected);
        }

        // A bridge box set down at rest unfolds its tile forward, one unit a step up to its three
        // snap points, stopping before what stands ahead (here a box); the island's save and load
        // keep it open, and a bridge box without a record of its own loads with its own data.
        [Fact]
        public void ABridgeBoxUnfoldsItsTileUpToWhatStandsAhead()
        {
            using (GameRun run = new GameRun())
            {
                Singleton.Instance.IsInMainMenu = false;
                SceneManager.LoadScene(1);
                run.Type("wait 3", "tap Return", "wait 7");
                IslandGenerator island = Singleton.Instance.IslandsManager.IslandsCreated.Single();
                GameObject tile = null;
                SBridgeBoxLogic bridge = null;
                Host.Build(() =>
                {
                    GameObject ahead = new GameObject("box_ahead");
                    ahead.layer = LayerMask.NameToLayer("WalkableCantPlaceObjects");
                    ahead.transform.SetParent(island.parent_custom_objects.transform, false);
                    ahead.transform.position = new Vector3(0f, 10f, 5.5f);
                    ahead.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
                    GameObject go = new GameObject("bridge_box");
                    go.layer = LayerMask.NameToLayer("WalkableCantPlaceObjects");
                    go.transform.SetParent(island.parent_custom_objects.transform, false);
                    go.transform.position = new Vector3(0f, 10f, 2f);
                    go.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
                    go.AddComponent<Rigidbody>();
                    // The tile hangs from the box's front face, one unit long at scale 1.
                    tile = new GameObject("bridge_tile");
                    tile.transform.SetParent(go.transform, false);
                    tile.transform.localPosition = new Vector3(0f, 0f, 0.5f);
                    BoxCollider floor = tile.AddComponent<BoxCollider>();
                    floor.center = new Vector3(0f, 0.05f, 0.5f);
                    floor.size = new Vector3(1f, 0.1f, 1f);
                    GameObject plank = new GameObject("bridge_tile_mesh");
                    plank.transform.SetParent(tile.transform, false);
                    plank.AddComponent<MeshFilter>();
                    plank.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
                    for (int i = 0; i < 3; i++)
                    {
                        GameObject spot = new GameObject("ClampedPos" + i);
                        spot.tag = "ClampedPos";
                        spot.transform.SetParent(go.transform, false);
                    }
                    GameObject door = new GameObject("door");
                    door.transform.SetParent(go.transform, false);
                    bridge = Start.Kit.Add<SBridgeBoxLogic>(go, "root_transform", go.transform,
                        "bridge_tile", tile,
                        "bridge_box_door_animator", door.AddComponent<Animator>(),
                        "collision_layers", (LayerMask)LayerMask.GetMask("IslandTerrain", "WalkableCantPlaceObjects"));
                });
                run.Type("wait 3");
                Assert.True(bridge.IsOpen);
                Assert.True(tile.activeSelf);
                Assert.Equal(2.01f, tile.transform.localScale.z, 3);
                Assert.False(tile.GetComponent<Collider>().isTrigger);

                Singleton.Instance.SaveManager.Autosave();
                Singleton.Instance.ActualArchipelago.LoadElement();
                run.Type("wait 1");
                Assert.True(bridge.IsOpen);
                Assert.Empty(Host.Exceptions);
            }
        }

        /// <summary>Runs frames until the archipelago's island exists and returns it, its islands not all loaded yet.</summary>
        internal static IslandGenerator WhileIslandsLoad()
        {
            for (int i = 0; i < 600; i++)
            {
                Host.Frame();
                IslandsManager islands = Singleton.Instance.IslandsManager;
                if (islands != null && islands.IslandsCreated.Count > 0)
                {
                    Assert.False(islands.AllIslandsAreLoaded);
                    return islands.IslandsCreated.Single();
                }
            }
            return null;
        }

        /// <summary>A sticky box as a level holds it: under the island's custom objects, on the boxes' layer, pivot at its base, with its GUID.</summary>
        internal static GameObject Box(IslandGenerator _island, Vector3 _at, string _name, string _guid)
        {
            GameObject box = null;
            Host.Build(() =>
            {
                box = new GameObject(_name);
                box.layer = LayerMask.NameToLayer("WalkableCantPlaceObjects");
                box.transform.SetParent(_island.parent_custom_objects.transform, false);
                box.transform.position = _at;
                MeshFilter mesh = box.AddComponent<MeshFilter>();
                box.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
                box.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
                box.AddComponent<Rigidbody>();
                Start.Kit.Add<SGUID>(box, "UniqueId", _guid);
                Start.Kit.Add<SStickyBox>(box, "root_transform", box.transform, "mesh_cube_logic", mesh);
            });
            return box;
        }
    }
}
