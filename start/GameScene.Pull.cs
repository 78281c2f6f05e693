// The game scene's part for the pull staff: the pull manager's own ghosts, aim cursor, carry
// parent and blob particles; the managers it asks for snap points (ledges and walls, custom spots,
// water rays), the sticky-box manager that every box reads, the off-screen pointer for a relocated
// box, and the stick that the inventory checks before the pull state starts.
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        // What the aim ray and the ghost's overlap tests hit: the ground, objects and boxes (not the
        // player, nor trigger areas). The scene's mask is data we don't have; these are the layers
        // the code aims at.
        static readonly string[] GHOST_LAYERS =
        {
            "Default", "IslandTerrain", "IslandObject", "IslandObjectSmall", "IslandObjectMedium",
            "IslandObjectLarge", "MyWater", "Walkable", "WalkableCantPlaceObjects"
        };

        static partial void PullParts()
        {
            // The aim cursor, hidden until aiming (SPullManager moves it in screen pixels).
            Canvas canvas = Kit.Canvas("PullAimCanvas");
            Image aim = Kit.Image("AimSprite", canvas.transform);

            // The carried box rides under this parent over the player's head.
            GameObject carry = Kit.Go("ParentObjectAttract");

            // The manager exists in GameScene.Managers with its pool marker; its other fields here.
            // Distances and speeds keep the script's defaults.
            Kit.Add<SPullManager>(GameObject.Find("PullManager"),
                "sprite_aim_transform", aim.rectTransform,
                "collide_mask_ghost", (LayerMask)LayerMask.GetMask(GHOST_LAYERS),
                "prefab_box_ghost", Ghost("box_ghost"),
                "prefab_box_target_ghost", Ghost("box_target_ghost"),
                "ghost_bridge", Ghost("ghost_bridge"),
                "parent_object_attract", carry,
                "particles_blob_prefab", Particles("blob_particles"));

            // Ledge and wall snap points: rays against the island's terrain; a spot is free when no
            // terrain or box fills it.
            Kit.Add<SLookForClosestBorderPoint>(Kit.Go("LookForClosestBorderPoint"),
                "collision_layer", (LayerMask)LayerMask.GetMask("IslandTerrain"),
                "can_box_layer_check", (LayerMask)LayerMask.GetMask("IslandTerrain", "WalkableCantPlaceObjects"));
            Kit.Add<SCustomClampedPosManager>(Kit.Go("CustomClampedPosManager"));
            Kit.Add<SClampedRayPositionsManager>(Kit.Go("ClampedRayPositionsManager"),
                "water_particle", Particles("water_ray_particle"),
                "grass_particle", Particles("grass_ray_particle"));
            Kit.Add<SStickBoxesManager>(Kit.Go("StickBoxesManager"));

            // The pointer to a box put back after a fall in the water, while it is off screen.
            GameObject pointer = Kit.Go("BoxDirectionUI");
            Canvas pointer_canvas = Kit.Canvas("BoxDirectionCanvas", pointer.transform);
            GameObject panel = Kit.UI("BoxDirectionPanel", pointer_canvas.transform);
            panel.AddComponent<CanvasGroup>().alpha = 0f;
            panel.AddComponent<AlphaTweens>();
            Image indicator = Kit.Image("BoxIndicator", panel.transform);
            Kit.Add<SUIFollowTarget>(indicator.gameObject);
            Kit.Add<SBoxDirectionUI>(pointer);

            // The staff's key object: the pull state starts only with it in the inventory.
            ObjectAsset stick = ScriptableObject.CreateInstance<ObjectAsset>();
            stick.name = "EnergyStick";
            stick.obj = new Inventory.ObjectInventory();
            stick.obj.type_object = TYPE_OBJECT_INVENTORY.KEY_OBJECT;
            stick.obj.name_object = "energy_stick";
            Kit.Set(GameObject.Find("InventoryManager").GetComponent<Inventory.InventoryManager>(), "stick_object_asset", stick);
        }

        /// <summary>
        /// A ghost (a see-through unit box, drawn only: no collider); with a special logic, its first
        /// child is the additional ghost that the logic shows and hides (what the box would make).
        /// </summary>
        public static GameObject Ghost(string _name, System.Type _logic = null)
        {
            return Host.Asset(() =>
            {
                GameObject go = new GameObject(_name);
                go.AddComponent<MeshFilter>();
                go.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
                if (_logic != null)
                {
                    Kit.Go("additional_ghost", go.transform).AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
                    go.AddComponent(_logic);
                }
                return go;
            });
        }

        static GameObject Particles(string _name)
        {
            return Host.Asset(() =>
            {
                GameObject go = new GameObject(_name);
                go.AddComponent<ParticleSystem>();
                return go;
            });
        }
    }
}
