// The boat as its prefab holds it: SBoatManager and SBoatNavigation with the boat's rigidbody, its
// floating and its idle animator (SBoatAnimatorManager), the camera target, the reach sphere, the
// name text, the wake particles, the sail with its cloth, the wind vane and pennant, the rider (the
// player at the boat in the three appearances, with its steering animator) and the companion tagged
// "PimpolloBoat"; and the lover's boat (SBoatLover), with the same sail, that a mirror stage holds.
using UnityEngine;

namespace Start
{
    public static class BoatPrefab
    {
        public static SBoatManager Build(Vector3 _position)
        {
            GameObject root = Kit.Go("Boat", null, "BoatPlayer");
            root.transform.position = _position;
            Rigidbody rb = root.AddComponent<Rigidbody>();
            rb.useGravity = false;
            rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
            root.AddComponent<BoxCollider>().size = new Vector3(2f, 1f, 4f);
            // The sea's lift, and the boat's idle clip, which holds the moored boat until it sails
            // (SBoatAnimatorManager turns the lift off and the body kinematic meanwhile).
            Kit.Add<SFloatingObject>(root, "in_water", true);
            Kit.Add<SBoatAnimatorManager>(root, "boat_anim_manager", root.AddComponent<Animator>());

            // The reach of the boat's interactions (the boat manager's first sphere): 5 units, a
            // chosen value that reaches a dock's trigger from the sea.
            GameObject radius = Kit.Go("BoatInteraction", root.transform, "BoatInteraction");
            radius.layer = LayerMask.NameToLayer("TriggerCollider");
            SphereCollider sphere = radius.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            sphere.radius = 5f;

            GameObject hull = Kit.Go("boat_mesh", root.transform);
            hull.AddComponent<MeshFilter>();
            MeshRenderer hull_renderer = hull.AddComponent<MeshRenderer>();

            GameObject name_text = Kit.Go("BoatName", root.transform);
            TextMesh name_mesh = name_text.AddComponent<TextMesh>();
            GameObject solo_name = Kit.Go("BoatNameSolo", root.transform);

            GameObject particles = Kit.Go("BoatParticles", root.transform);
            particles.AddComponent<ParticleSystem>();

            GameObject sail = Sail(root.transform);
            GameObject tilt = Kit.Go("BoatTilt", root.transform);

            // The boat's vane, which turns to the wind, and its pennant, a cloth that the wind blows.
            Kit.Add<SRotateToWindDirection>(Kit.Go("BoatVane", root.transform), "activate", true);
            GameObject pennant = Kit.Go("Pennant", root.transform);
            pennant.transform.localPosition = new Vector3(0f, 4f, 0f);
            Kit.Add<SWindReceiver>(pennant, "my_cloth", pennant.AddComponent<Cloth>());

            // The rider on the boat, shown while sailing, with its steering animator.
            GameObject rider = Kit.Go("PlayerAtBoat", root.transform, null, false);
            rider.AddComponent<Animator>();
            rider.AddComponent<SCharOnBoatHashIds>();
            rider.AddComponent<SCharOnBoatAnimatorManager>();
            GameObject male = Kit.Go("male", rider.transform);
            GameObject female = Kit.Go("female", rider.transform);
            GameObject nonbinary = Kit.Go("nonbinary", rider.transform);

            Kit.Go("Pimpollo", root.transform, "PimpolloBoat");

            Kit.Add<SBoatNavigation>(root, "sail", sail, "boat_tilt_go", tilt);
            // The camera's target while sailing.
            Kit.Add<SCameraTarget>(root);
            SBoatManager boat = Kit.Add<SBoatManager>(root,
                "boat_name_textMesh", name_mesh,
                "boat_solo_name", solo_name,
                "boat_particles", particles,
                "boat_mesh_renderer", hull_renderer);
            boat.PlayerAtBoat = rider;
            boat.MaleGo = male;
            boat.FemaleGo = female;
            boat.NonBinary = nonbinary;
            return boat;
        }

        /// <summary>
        /// The sail, its cloth and the two bones that fold it (SSailWindBehaviour).
        /// </summary>
        static GameObject Sail(Transform _parent)
        {
            GameObject sail = Kit.Go("Sail", _parent);
            GameObject cloth = Kit.Go("SailCloth", sail.transform);
            GameObject far_bone = Kit.Go("FarSailBone", sail.transform);
            far_bone.transform.localPosition = new Vector3(0f, 3f, 0f);
            GameObject close_bone = Kit.Go("CloseSailBone", sail.transform);
            Kit.Add<SSailWindBehaviour>(sail,
                "my_cloth", cloth.AddComponent<Cloth>(),
                "far_sail_bone", far_bone,
                "close_sail_bone", close_bone);
            return sail;
        }

        /// <summary>
        /// The lover's boat (SBoatLover), which a mirror stage holds among its children
        /// (SMirrorPuzzle finds it there): the boat's sail, which copies the player's, the lover in
        /// the three appearances with the backpack, and the boat's name or its solo sign.
        /// </summary>
        public static SBoatLover Lover(Transform _parent)
        {
            GameObject root = Kit.Go("BoatLover", _parent);
            Sail(root.transform);
            GameObject name_text = Kit.Go("BoatName", root.transform);
            name_text.AddComponent<TextMesh>();
            return Kit.Add<SBoatLover>(root,
                "male", Kit.Go("male", root.transform),
                "female", Kit.Go("female", root.transform),
                "nonbinary", Kit.Go("nonbinary", root.transform),
                "back_pack", Kit.Go("BackPack", root.transform),
                "boat_name_solo", Kit.Go("BoatNameSolo", root.transform),
                "boat_name_text", name_text);
        }
    }
}
