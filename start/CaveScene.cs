// The cave scene, loaded by name through the first archipelago's cave door (STeleportBase): the
// SCavesLogic root with its door group (the way out, id 0, in front of which the player arrives),
// the cave's floor and a box of its puzzle, whose state the cave saves in
// SaveData/cave_intro_<ARCH>.savegame when the player leaves and restores on the next visit. Its save
// elements carry their SGUIDs (the box its own, the others from ArchipelagoScene.Guids).
using UnityEngine;

namespace Start
{
    public static class CaveScene
    {
        public const string NAME = "cave_intro";

        // Away from the archipelago and above the sea (the character and the boxes count as in the
        // water below its level).
        public static readonly Vector3 ORIGIN = new Vector3(0f, 100f, 300f);

        public static void Build()
        {
            GameObject root = Kit.Go(NAME);
            root.transform.position = ORIGIN;

            GameObject floor = Kit.Go("CaveFloor", root.transform);
            floor.layer = LayerMask.NameToLayer("IslandTerrain");
            floor.AddComponent<BoxCollider>().size = new Vector3(20f, 1f, 20f);
            floor.transform.localPosition = new Vector3(0f, -0.5f, 0f);

            // The way out: a door whose prompt, held, takes the player back to the island (type 0:
            // in front of the island's door 0).
            GameObject group = Kit.Go("CaveDoors", root.transform);
            GameObject exit = Kit.Go("ExitDoor", group.transform);
            exit.transform.localPosition = new Vector3(0f, 0f, -8f);
            BoxCollider exit_trigger = exit.AddComponent<BoxCollider>();
            exit_trigger.isTrigger = true;
            exit_trigger.size = new Vector3(2f, 3f, 2f);
            exit_trigger.center = new Vector3(0f, 1.5f, 0f);
            GameObject in_front = Kit.Go("InFront", exit.transform);
            in_front.transform.localPosition = new Vector3(0f, 0.5f, 3f);
            STeleportToIsland exit_door = Kit.Add<STeleportToIsland>(exit,
                "type_enviro_to_teleport", TYPE_ENVIRO.ISLANDS,
                "in_front_position", in_front.transform,
                "id_teleport", 0);
            // Going out sets the cave's sound state back to OUT.
            Kit.Add<SCustomSetState>(exit, "switch_name", "IN_OUT_CAVE", "switch_value", "OUT");
            STeleportGroup doors = Kit.Add<STeleportGroup>(group, "list_teleport", new[] { exit_door });

            // The puzzle's box, known to the save by its id.
            GameObject box = Kit.Go("CaveBox", root.transform);
            box.layer = LayerMask.NameToLayer("WalkableCantPlaceObjects");
            box.transform.localPosition = new Vector3(3f, 0f, 0f);
            box.AddComponent<MeshFilter>();
            box.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
            box.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
            box.AddComponent<Rigidbody>();
            Kit.Add<SGUID>(box, "UniqueId", "cave_intro_box_01");
            Kit.Add<SBaseBox>(box, "root_transform", box.transform);

            Kit.Add<SCavesLogic>(root, "teleport_group", doors);
            ArchipelagoScene.Guids(root);
        }
    }
}
