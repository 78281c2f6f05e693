// The player as its prefab holds it: SCharacterManager at the root, the body "character_base" (the
// controller, its rigidbody and colliders, the level detector, the equipment and the camera target),
// the animator, the skinned mesh, the named and tagged children that SCharacterManager and its
// states look up, the swim boost, the parachute (it tilts with the speed) with its shadow and
// landing marker, the swim and parachute particles, and the character camera (tag MainCamera) with
// its controller, terrain collision and shake.
using System.Collections.Generic;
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
            // Its radius is the one the swim state puts back on leaving the water.
            body.AddComponent<CapsuleCollider>().radius = 0.265f;

            // The animator and its hash ids (which SCharacterController requires on its object), the
            // animator manager and the animation-event receiver; the skinned mesh is a child, with the
            // three appearances and the hand and carry bones.
            body.AddComponent<Animator>().runtimeAnimatorController = AnimatorController();
            body.AddComponent<SAnimatorHashIds>();
            body.AddComponent<SAnimatorManager>();
            body.AddComponent<SPlayerEventManager>();
            body.AddComponent<ClimbClipsRootMotion>();
            // The island tools' respawn (UIHelpersButtons.RespawnPlayer) drops the body on the main island.
            body.AddComponent<SpawnPlayer>();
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

            // The swim boost (found by name), the swim ripples and the parachute's open and close
            // puffs, each an effect object hidden until played.
            Kit.Add<SSwimBoost>(Kit.Go("SwimBoost", body.transform, "SwimBoost"));
            GameObject swim_particles = Particle("SwimParticles", "swim", body.transform);
            GameObject parachute = Kit.Go("Parachute", body.transform, null, false);
            parachute.AddComponent<Animator>();
            parachute.AddComponent<SParachuteBehaviour>();
            Kit.Add<SObjectParticleGroup>(parachute, "particle_list", new List<SObjectParticleSingle>
            {
                Particle("OpenParachuteParticles", "open_parachute", body.transform).GetComponent<SObjectParticleSingle>(),
                Particle("CloseParachuteParticles", "close_parachute", body.transform).GetComponent<SObjectParticleSingle>()
            });
            // The parachute's shadow on the ground below (its first child scales with the height)
            // and the marker where a glide would land; both are laid on the ground the player walks.
            LayerMask ground = LayerMask.GetMask("IslandTerrain", "Walkable", "WalkableCantPlaceObjects");
            GameObject shadow = Kit.Go("ParachuteShadow", root.transform);
            Kit.Go("ShadowQuad", shadow.transform).AddComponent<MeshRenderer>();
            Kit.Add<SShowUIParachute>(body, "prefab_plane_show", Marker(), "layer_collide", ground);

            // The turn speed is the one the swim state's comment gives (9 on foot, a third in water).
            Kit.Add<SCharacterController>(body,
                "rotation_speed", 9f,
                "parachute", parachute,
                "swim_particles", swim_particles,
                "go_shadow_parachute", shadow,
                "layer_collide_shadow", ground);
            // The sea's lift (SFloatingObject): the player floats with the feet at -0.35, the height
            // the water ladder manager puts a swimmer back at. The lift is the scene's value, which we
            // don't have: the script's 20 (boxes take it over their mass) throws the mass-1 swimmer up
            // at 20 m/s each step, so a plain 0.5, just above what holds it against gravity.
            Kit.Add<SFloatingObject>(body, "water_level_offset", -0.35f, "force_strength", 0.5f);
            // The steps detector, which the parachute tells when it glides (its feet: PlayerPrefab.Sound).
            Kit.Add<SStepDetector>(body);
            Kit.Add<SLevelDetector>(body);
            // The ground a carried object is put down on: the layers its ghost and placement check accept.
            Kit.Add<SEquipObjectManager>(body, "valid_mask_placement", (LayerMask)LayerMask.GetMask("IslandTerrain", "WalkableCantPlaceObjects"));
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
            // The culling distances per graphics tier: three SDistanceCullingOption assets. The tuned
            // values are data we don't have: the high tier keeps the asset's own defaults, the medium
            // and low tiers are chosen as 3/4 and 1/2 of them.
            Kit.Add<SCameraCullingDistance>(cam,
                "low_quality_distance_culling", Culling(0.5f),
                "medium_quality_distance_culling", Culling(0.75f),
                "high_quality_distance_culling", Culling(1f));
            Kit.Add<SCameraController>(cam, "ActualTarget", target, "CharacterTarget", target);
            // Its terrain collision (SCameraCollisionDetector, the one that adds the controller's
            // collision offsets): a trigger sphere, with a kinematic body for its trigger contacts.
            cam.AddComponent<SphereCollider>().isTrigger = true;
            cam.AddComponent<Rigidbody>().isKinematic = true;
            cam.AddComponent<SCameraCollisionDetector>();
            cam.AddComponent<IntroClipCamera>();
            // The shake (the energy stick cinematic plays its animator and shakes for its clip's
            // length; the clip is art we don't have, so its length is a chosen value).
            GameObject shake = Kit.Go("CameraShake", cam.transform);
            shake.AddComponent<Animator>().runtimeAnimatorController = RuntimeAnimatorController.Create("camera_shake", null, null,
                new[] { new KeyValuePair<string, float>("cinematic_stick_camera_shake", 2f) });
            Kit.Add<SCameraShake>(shake);

            SoundParts(body);
            InteractionParts(body);
            InventoryParts(body);
            PullParts(body);
            StoryParts(body);
            BoxParts(body);
            PolaroidParts(body);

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
        static partial void StoryParts(GameObject _body);
        static partial void BoxParts(GameObject _body);
        static partial void PolaroidParts(GameObject _body);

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
            "ClimbWaterLadder", "CinematicLastTotem", "BeachBench", "Animal", "Font", "FishTouch", "Bell", "Guardians"
        };

        // The lengths of the clips whose length the states wait for (the clips are art we don't have):
        // the swim boost keeps the script's own default; the climbs are chosen so that each hands
        // back after one second (the states end them at 1/1.57 and 1/1.35 of their length).
        public static readonly KeyValuePair<string, float>[] CLIPS =
        {
            new KeyValuePair<string, float>("SSwimBoost", 1.1f),
            new KeyValuePair<string, float>("SClimbFrames", 1.57f),
            new KeyValuePair<string, float>("SClimbLadder2", 1.35f)
        };

        /// <summary>The character's animator controller: its layers and the clip lengths above (parameters are art we don't have).</summary>
        public static RuntimeAnimatorController AnimatorController()
        {
            return RuntimeAnimatorController.Create("character_controller", LAYERS, null, CLIPS);
        }

        /// <summary>An effect object under the parent, hidden until played, that SObjectParticleSingle finds by name.</summary>
        static GameObject Particle(string _name, string _particle_name, Transform _parent)
        {
            GameObject go = Kit.Go(_name, _parent, null, false);
            go.AddComponent<ParticleSystem>();
            Kit.Add<SObjectParticleSingle>(go, "name", _particle_name);
            return go;
        }

        /// <summary>The marker shown where a glide would land.</summary>
        static GameObject Marker()
        {
            return Host.Asset(() =>
            {
                GameObject go = new GameObject("parachute_landing_marker");
                go.AddComponent<MeshFilter>();
                go.AddComponent<MeshRenderer>();
                return go;
            });
        }

        /// <summary>A culling tier: the asset's default distances times the factor.</summary>
        static SDistanceCullingOption Culling(float _factor)
        {
            SDistanceCullingOption option = ScriptableObject.CreateInstance<SDistanceCullingOption>();
            option.distance_islands *= _factor;
            option.distance_small_objects *= _factor;
            option.distance_medium_objects *= _factor;
            option.distance_large_objects *= _factor;
            option.distance_particles *= _factor;
            return option;
        }
    }
}
