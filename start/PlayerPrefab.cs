// The player as its prefab holds it: SCharacterManager at the root, the body "character_base" (the
// controller, its rigidbody and colliders, the level detector, the equipment and the camera target),
// the animator, the skinned mesh, the named and tagged children that SCharacterManager and its
// states look up, and the character camera (tag MainCamera) with its controller.
using UnityEngine;

namespace Start
{
    public static partial class PlayerPrefab
    {
        public static SCharacterManager Build(Vector3 _position)
        {
            GameObject root = Kit.Go("Player");
            root.transform.position = _position;

            // The body: the rigidbody and the wall capsule (SCharacterManager sets its size).
            GameObject body = Kit.Go("character_base", root.transform, "Player");
            body.layer = LayerMask.NameToLayer("Character");
            Rigidbody rb = body.AddComponent<Rigidbody>();
            rb.constraints = RigidbodyConstraints.FreezeRotation;
            body.AddComponent<CapsuleCollider>();

            // The animator and its hash ids (which SCharacterController requires on its object), the
            // animator manager and the animation-event receiver; the skinned mesh is a child, with the
            // three appearances and the hand and carry bones.
            body.AddComponent<Animator>().runtimeAnimatorController = AnimatorController();
            body.AddComponent<SAnimatorHashIds>();
            body.AddComponent<SAnimatorManager>();
            body.AddComponent<SPlayerEventManager>();
            GameObject mesh = Kit.Go("character_01", body.transform);
            mesh.AddComponent<SkinnedMeshRenderer>();
            GameObject male = Kit.Go("male", mesh.transform);
            GameObject female = Kit.Go("female", mesh.transform);
            GameObject nonbinary = Kit.Go("nonbinary", mesh.transform);
            Kit.Go("HandBone", mesh.transform, "HandBone");
            Kit.Go("HandBoneLeft", mesh.transform, "HandBoneLeft");
            Kit.Go("HeavyItem", mesh.transform, "HeavyItem");

            // The feet sphere, found by name; its bottom at the feet, where the wall capsule starts.
            GameObject floor = Kit.Go("FloorCollider", body.transform);
            floor.layer = body.layer;
            SphereCollider floor_sphere = floor.AddComponent<SphereCollider>();
            floor_sphere.radius = 0.25f;
            floor_sphere.center = new Vector3(0f, 0.25f, 0f);

            // The reach of the player's interactions, found by tag.
            GameObject over = Kit.Go("RadiusColliderOver", body.transform, "RadiusColliderOver");
            over.layer = LayerMask.NameToLayer("TriggerCollider");
            SphereCollider over_sphere = over.AddComponent<SphereCollider>();
            over_sphere.isTrigger = true;
            GameObject interaction = Kit.Go("PlayerInteraction", body.transform, "PlayerInteraction");
            interaction.layer = LayerMask.NameToLayer("TriggerCollider");
            SphereCollider interaction_sphere = interaction.AddComponent<SphereCollider>();
            interaction_sphere.isTrigger = true;
            interaction.AddComponent<SWorldInteraction>();

            Kit.Add<SObjectPlacement>(Kit.Go("ObjectPlacement", body.transform));
            Kit.Add<SCharacterSpeedController>(Kit.Go("SpeedController", body.transform));
            Kit.Add<SFastClimbAimPull>(Kit.Go("FastClimbAimPull", body.transform));

            Kit.Add<SCharacterController>(body);
            Kit.Add<SLevelDetector>(body);
            Kit.Add<SEquipObjectManager>(body);
            Kit.Add<SStrafeController>(body);
            SCameraTarget target = Kit.Add<SCameraTarget>(body);

            // The character camera, with the image effects that the graphics options switch.
            GameObject cam = Kit.Go("CharacterCamera", root.transform, "MainCamera");
            cam.AddComponent<Camera>();
            cam.AddComponent<Animator>();
            cam.AddComponent<GammaCorrectionEffect>();
            cam.AddComponent<UnityStandardAssets.ImageEffects.Bloom>();
            cam.AddComponent<UnityStandardAssets.ImageEffects.Vignetting>();
            cam.AddComponent<AmplifyMotionEffect>();
            cam.AddComponent<UnityStandardAssets.ImageEffects.AntialiasingAsPostEffect>();
            cam.AddComponent<RaymarchedClouds>();
            cam.AddComponent<DepthOfFieldScatter>();
            // The culling distances per graphics tier: three SDistanceCullingOption assets, here
            // with the asset's own defaults (the tuned values are data we don't have).
            Kit.Add<SCameraCullingDistance>(cam,
                "low_quality_distance_culling", ScriptableObject.CreateInstance<SDistanceCullingOption>(),
                "medium_quality_distance_culling", ScriptableObject.CreateInstance<SDistanceCullingOption>(),
                "high_quality_distance_culling", ScriptableObject.CreateInstance<SDistanceCullingOption>());
            Kit.Add<SCameraController>(cam, "ActualTarget", target, "CharacterTarget", target);

            SoundParts(body);
            InteractionParts(body);
            InventoryParts(body);
            PullParts(body);

            return Kit.Add<SCharacterManager>(root,
                "player_follow", body.transform,
                "male_go", male,
                "female_go", female,
                "nonbinary_go", nonbinary);
        }

        // The parts that each area adds to the player's body, in files of their own (PlayerPrefab.*.cs).
        static partial void SoundParts(GameObject _body);
        static partial void InteractionParts(GameObject _body);
        static partial void InventoryParts(GameObject _body);
        static partial void PullParts(GameObject _body);

        // The layers of the character's animator controller, by the names the game looks them up
        // with (SAnimatorHashIds maps each name to its index).
        public static readonly string[] LAYERS =
        {
            "Base Layer", SAnimatorLayers.Strafe, SAnimatorLayers.PullMechAimIdle, "Totems", "Parachute",
            "FallAndSwim", "Climb", "Reset", "MirrorInteraction", "UseMechanism", "Spot", "Selfie",
            "PullMechIdle", "InquisitionAstonished", "WaterCan", "Swing", "SwimBoost", "Sky",
            "RotateRudderAction", "PullMechTeleport", "ParachuteWalking", "ObjectEquipment", "Meditation",
            "LightHouse", "JumpWater", "HeavyObjectEquipment", "Guitar", "GiveFruitGhost",
            "GhostBirthCinematic", "FeedAnimal", "EnergyStickPlacementCinematic", "EnergyStickCinematic",
            "ClimbWaterLadder", "CinematicLastTotem", "BeachBench", "Animal", "Font", "FishTouch", "Bell"
        };

        /// <summary>The character's animator controller: its layers (clips and parameters are art we don't have).</summary>
        public static RuntimeAnimatorController AnimatorController()
        {
            return RuntimeAnimatorController.Create("character_controller", LAYERS, null, null);
        }
    }
}
