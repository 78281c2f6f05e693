// The second archipelago scene (WIND), loaded by name at the end of the first one (the end dock's
// or a portal's next scene, SPortalManager.LoadArchipelago): the SArchipelago root with the
// player's and the boat's start points and the dock where the boat is moored on arrival. It holds
// no island yet (the islands manager reports all islands loaded after its wait). Its save elements
// carry their SGUIDs (ArchipelagoScene.Guids).
using UnityEngine;

namespace Start
{
    public static class ArchipelagoWindScene
    {
        public const string NAME = "archipelago_wind";

        public static void Build()
        {
            GameObject root = Kit.Go(NAME);

            // The dock at sea, with its pier; the player starts on the pier and the boat at its place.
            ArchipelagoScene.Dock<IODockObject>("Dock", root.transform, new Vector3(0f, 1f, 0f), new Vector3(4f, 0f, -4f), 4f);
            GameObject pos_player = Kit.Go("InitialPosArchipelago", root.transform);
            pos_player.transform.position = new Vector3(0f, 3f, 0f);
            GameObject pos_boat = Kit.Go("InitialPosArchipelagoBoat", root.transform);
            pos_boat.transform.position = new Vector3(4f, 0f, -4f);

            Kit.Add<SArchipelago>(root,
                "type_archipelago", TYPE_ARCHIPELAGO.WIND,
                "initial_state", SArchipelago.INITIAL_STATE_ARCHIPELAGO.NORMAL,
                "initial_pos_archipelago", pos_player.transform,
                "initial_pos_archipelago_boat", pos_boat.transform,
                "archipelago_data", new SArchipelagoData());
            ArchipelagoScene.Guids(root);
        }
    }
}
