// The first archipelago scene, loaded additively by the game scene's SLoadScene (or by the save's
// scene name on Continue): the SArchipelago root with its islands and the player's and boat's start
// points. Each island is an IslandGenerator whose data is SavedIslands/<island name> under Resources,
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

            // Start points: above the middle of the first island, whose ground is there at 20 (the
            // character drops onto it), and the boat at sea beside it.
            GameObject pos_player = Kit.Go("InitialPosArchipelago", root.transform);
            pos_player.transform.position = new Vector3(0f, 22f, 0f);
            GameObject pos_boat = Kit.Go("InitialPosArchipelagoBoat", root.transform);
            pos_boat.transform.position = new Vector3(20f, 0f, 0f);

            // TYPE_ARCHIPELAGO CLASSIC: the first archipelago (SArchipelago.Start loads its bank).
            Kit.Add<SArchipelago>(root,
                "type_archipelago", TYPE_ARCHIPELAGO.CLASSIC,
                "initial_state", SArchipelago.INITIAL_STATE_ARCHIPELAGO.NORMAL,
                "initial_pos_archipelago", pos_player.transform,
                "initial_pos_archipelago_boat", pos_boat.transform,
                "archipelago_data", new SArchipelagoData());
        }

        /// <summary>
        /// An island as its prefab holds it: IslandGenerator (with ColorPicker) and the three children
        /// it reads by position (chunks, environment, custom objects).
        /// </summary>
        public static IslandGenerator Island(string _name, Transform _parent)
        {
            GameObject go = Kit.Go(_name, _parent, "IslandGenerator");
            GameObject chunks = Kit.Go("Chunks", go.transform);
            GameObject enviro = Kit.Go("Enviroment", go.transform);
            GameObject custom = Kit.Go("CustomObjects", go.transform);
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

        /// <summary>The chunk prefab: IslandChunk (with the mesh, renderer and collider it requires) on the terrain layer.</summary>
        public static GameObject ChunkPrefab()
        {
            return Host.Asset(() =>
            {
                GameObject go = new GameObject("IslandChunk");
                go.tag = "IslandChunk";
                go.layer = LayerMask.NameToLayer("IslandTerrain");
                go.AddComponent<IslandChunk>();
                return go;
            });
        }
    }
}
