// The first archipelago scene, loaded additively by the game scene's SLoadScene (or by the save's
// scene name on Continue): the SArchipelago root with its islands, the player's and boat's start
// points, and the level objects of the world's jobs: the island's dock, the landing dock where the
// boat's first sail ends, the end dock to the next archipelago, a cave door and a weather vane. Each
// of its save elements carries its SGUID, as the scene keeps it (Guids).
// Each island is an IslandGenerator whose data is SavedIslands/<island name> under Resources,
// written by the game's own island tools (IslandGenerator.SaveIslandButton).
using UnityEngine;

namespace Start
{
    public static class ArchipelagoScene
    {
        public const string NAME = "archipelago_intro";

        // The islands of this archipelago: GameObject name (= SavedIslands file) and position.
        public static readonly string[] ISLANDS = { "island_intro_01" };
        static readonly Vector3[] ISLAND_POSITIONS = { new Vector3(0f, 0f, 0f) };

        public static void Build()
        {
            // The archipelago's GameObject name is its save file name (SArchipelago.SaveElement); the
            // main menu reads "archipelago_intro.savegame", the first archipelago's file.
            GameObject root = Kit.Go(NAME);
            for (int i = 0; i < ISLANDS.Length; i++)
            {
                Island(ISLANDS[i], root.transform).transform.position = ISLAND_POSITIONS[i];
            }

            // Start points: above the middle of the first island, whose ground is there at 10 (the
            // character drops onto it), and the boat at sea beside it.
            GameObject pos_player = Kit.Go("InitialPosArchipelago", root.transform);
            pos_player.transform.position = new Vector3(0f, 12f, 0f);
            GameObject pos_boat = Kit.Go("InitialPosArchipelagoBoat", root.transform);
            pos_boat.transform.position = new Vector3(30f, 0f, 0f);

            // The island's dock, on its east edge: the boat is moored at its place in the sea
            // (SPlaceBoatAtSpecificDock) and the player boards there. The landing dock stands in
            // the sea where the boat's first sail ends (GameScene.END_POINT).
            IODockObject dock = Dock<IODockObject>("Dock", root.transform, new Vector3(9f, 9.25f, -6f), new Vector3(18f, 0f, 2f), 4f);
            Kit.Add<SPlaceBoatAtSpecificDock>(dock.gameObject, "dock_to_place", dock, "start_placed", true);
            // The dock's water ladder, at the sea end of its lower landing by the island's ledge:
            // the way out of the sea. The game keeps at least one ladder in each archipelago: a swim
            // starts SWaterLadderManager's nearest-ladder check, which reads the nearest one (and
            // brings a drowning player back beside it).
            GameObject landing = Kit.Go("LadderLanding", dock.transform);
            landing.transform.position = new Vector3(23.5f, -0.8f, -10f);
            landing.AddComponent<BoxCollider>().size = new Vector3(2f, 2.3f, 2f);
            WaterLadder("WaterLadder", dock.transform, new Vector3(24.5f, 0.35f, -10f), Vector3.right);
            Dock<IODockObject>("LandingDock", root.transform, GameScene.END_POINT + new Vector3(0f, 1f, 5f), GameScene.END_POINT + new Vector3(4f, 0f, 0f), 10f);
            // The end of this archipelago: a dock on the island's north ledge whose question, once
            // answered yes, sends the boat on to the next archipelago. Its companion waits beside it.
            IODockEndOfArchipelago end = Dock<IODockEndOfArchipelago>("EndDock", root.transform, new Vector3(3f, 7.5f, 12f), new Vector3(18f, 0f, 12f), 4f);
            Kit.Set(end,
                "scene_next_archipelago", GameScene.SceneField(ArchipelagoWindScene.NAME),
                "pimpollo_dock", Kit.Go("PimpolloDock", end.transform));

            // The archipelago's portal, out at sea east of the landing dock, on the heading of the
            // boat moored there: the boat sailing into its trigger takes the trip to the next
            // archipelago (SPortalLogic, SPortalManager.LoadArchipelago).
            GameObject portal = Kit.Go("Portal", root.transform);
            portal.transform.position = GameScene.END_POINT + new Vector3(30f, 0f, 0f);
            BoxCollider portal_trigger = portal.AddComponent<BoxCollider>();
            portal_trigger.isTrigger = true;
            portal_trigger.size = new Vector3(10f, 10f, 10f);
            portal.AddComponent<SBasicTriggerBoat>();
            Kit.Add<SPortalLogic>(portal, "scene_next_archipelago", GameScene.SceneField(ArchipelagoWindScene.NAME));

            // A cave entrance on the island's west side: the door (id 0) takes the player to the
            // cave scene and, on the way back, places them in front of it.
            GameObject entrance = Kit.Go("CaveEntrance", root.transform);
            GameObject door = Kit.Go("CaveDoor", entrance.transform);
            door.transform.position = new Vector3(-9f, 10f, -9f);
            BoxCollider door_trigger = door.AddComponent<BoxCollider>();
            door_trigger.isTrigger = true;
            door_trigger.size = new Vector3(2f, 3f, 2f);
            door_trigger.center = new Vector3(0f, 1.5f, 0f);
            GameObject in_front = Kit.Go("InFront", door.transform);
            in_front.transform.position = new Vector3(-9f, 10.5f, -7.5f);
            STeleportBase cave_door = Kit.Add<STeleportBase>(door,
                "type_enviro_to_teleport", TYPE_ENVIRO.CAVES,
                "scene_field", GameScene.SceneField(CaveScene.NAME),
                "in_front_position", in_front.transform,
                "id_teleport", 0);
            Kit.Add<STeleportGroupCaves>(entrance, "list_teleport", new[] { cave_door });

            // A weather vane on the island's top.
            GameObject vane = Kit.Go("WeatherVane", root.transform);
            vane.transform.position = new Vector3(-3f, 11f, 3f);
            vane.AddComponent<SWeatherVane>();

            // TYPE_ARCHIPELAGO CLASSIC: the first archipelago (SArchipelago.Start loads its bank).
            Kit.Add<SArchipelago>(root,
                "type_archipelago", TYPE_ARCHIPELAGO.CLASSIC,
                "initial_state", SArchipelago.INITIAL_STATE_ARCHIPELAGO.NORMAL,
                "initial_pos_archipelago", pos_player.transform,
                "initial_pos_archipelago_boat", pos_boat.transform,
                "archipelago_data", new SArchipelagoData());
            Guids(root);
        }

        /// <summary>
        /// Gives each save element of a scene its SGUID, as the game's SGUIDCreatorManager tool does in
        /// the editor (the id is kept in the scene; here the element's path in the scene, a plain name
        /// unique in it); elements that have one keep it. Without it an element is saved with GUID
        /// "NONE" and its LoadElement reads nothing back.
        /// </summary>
        public static void Guids(GameObject _root)
        {
            foreach (MonoBehaviour element in _root.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (!(element is SISaveElement || element is SISaveOnlyGUID) || element.GetComponent<SGUID>() != null) continue;
                string id = element.name;
                for (Transform t = element.transform.parent; t != null; t = t.parent) id = t.name + "/" + id;
                Kit.Add<SGUID>(element.gameObject, "UniqueId", id);
            }
        }

        /// <summary>
        /// A dock as its prefab holds it: the trigger that the player's and the boat's reach spheres
        /// enter (a box of the given width, 6 high from 1 below the dock), the place where the boat is moored (heading east, out to sea), and the pier the
        /// player is put on (2 units above the dock). Player and boat may use it.
        /// </summary>
        public static T Dock<T>(string _name, Transform _parent, Vector3 _position, Vector3 _boat_place, float _width) where T : IODockObject
        {
            GameObject go = Kit.Go(_name, _parent);
            go.transform.position = _position;
            BoxCollider trigger = go.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            trigger.size = new Vector3(_width, 6f, _width);
            trigger.center = new Vector3(0f, 2f, 0f);
            GameObject pier = Kit.Go("Pier", go.transform);
            pier.transform.localPosition = new Vector3(0f, -0.5f, 0f);
            pier.AddComponent<BoxCollider>().size = new Vector3(3f, 1f, 3f);
            GameObject place = Kit.Go("DockPlace", go.transform);
            place.transform.position = _boat_place;
            place.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            T dock = Kit.Add<T>(go, "boat_interaction", true, "sailor_interaction", true);
            dock.list_dock_places.Add(place);
            return dock;
        }

        /// <summary>
        /// A water ladder as its prefab holds it: IOWaterLadder on a trigger (the reach the swimming
        /// player enters) at the ladder's top; its up axis points out to the sea, its forward up.
        /// </summary>
        public static IOWaterLadder WaterLadder(string _name, Transform _parent, Vector3 _top, Vector3 _to_sea)
        {
            GameObject ladder = Kit.Go(_name, _parent);
            ladder.layer = LayerMask.NameToLayer("TriggerCollider");
            ladder.transform.position = _top;
            ladder.transform.rotation = Quaternion.LookRotation(Vector3.up, _to_sea);
            BoxCollider reach = ladder.AddComponent<BoxCollider>();
            reach.isTrigger = true;
            reach.size = new Vector3(2f, 2f, 2f);
            return ladder.AddComponent<IOWaterLadder>();
        }

        /// <summary>
        /// An island as its prefab holds it: IslandGenerator (with ColorPicker) and the three children
        /// it reads by position (chunks, environment, custom objects).
        /// </summary>
        public static IslandGenerator Island(string _name, Transform _parent)
        {
            return Island<SIslandLogic>(_name, _parent);
        }

        /// <summary>An island whose logic is T: SIslandLogic, or a kind of it (the final island's SIslandFinal).</summary>
        public static IslandGenerator Island<T>(string _name, Transform _parent) where T : SIslandLogic
        {
            GameObject go = Kit.Go(_name, _parent, "IslandGenerator");
            GameObject chunks = Kit.Go("Chunks", go.transform);
            GameObject enviro = Kit.Go("Enviroment", go.transform);
            GameObject custom = Kit.Go("CustomObjects", go.transform);
            // SIslandLogic with its SGUID, as the island stands in a saved scene: IslandGenerator adds
            // SIslandLogic in the editor and the SGUIDCreatorManager tool gives every save element its
            // id there (kept in the scene; here the island's name, unique in its archipelago). Without
            // the id SIslandLogic.LoadElement reads nothing back, so Continue would not know the island
            // the player stood on. SIslandBounds and the other island parts come from AddScripts.
            Kit.Add<T>(go);
            Kit.Add<SGUID>(go, "UniqueId", _name);
            // The island's size as its data holds it (SIZE 1: 1 by 2 by 1 chunks); the chunk pool is
            // made from these before the data is read.
            // island_color (with its main_color) and initial_layer are serialized class fields, which
            // Unity's loader creates; the island data replaces them. The initial layer grows from its
            // centre (Center, the first of its side flags), which the random generation needs to
            // make any ground at all.
            return Kit.Add<IslandGenerator>(go,
                "island_chunk_prefab", ChunkPrefab(),
                "SIZE", 1, "size_x", 1, "size_y", 2, "size_z", 1,
                "parent_chunks", chunks,
                "parent_enviroment", enviro,
                "parent_custom_objects", custom,
                "island_color", Kit.Set(new ColorComplementary(), "main_color", new SoloColor()),
                "initial_layer", Kit.Set(new LayerGeneration(), "Center", true));
        }

        /// <summary>
        /// The chunk prefab: IslandChunk (with the mesh, renderer and collider it requires) on the terrain
        /// layer, scaled 3 x 0.5 x 3 as the game's cell maths reads a chunk (TGScriptUtils.RayHitToTilePos,
        /// IslandGenerator.GetValidTilePosition): cell (x, y, z) of an island stands at (3x, y/2, 3z).
        /// </summary>
        public static GameObject ChunkPrefab()
        {
            return Host.Asset(() =>
            {
                GameObject go = new GameObject("IslandChunk");
                go.tag = "IslandChunk";
                go.layer = LayerMask.NameToLayer("IslandTerrain");
                go.transform.localScale = new Vector3(3f, 0.5f, 3f);
                go.AddComponent<IslandChunk>();
                return go;
            });
        }
    }
}
