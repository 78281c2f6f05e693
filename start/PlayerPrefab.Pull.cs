// The player's part for the pull staff and the boxes: the staff in the hand (the controller
// shows it while aiming), the ghost of each box kind (SGhostBoxManager; the wind box's shows its wind
// in a water ray, the bridge box's its bridge while upright), the ghost of a carried
// object (SGhostObjectPlacement, beside SObjectPlacement), and the keeper of the last ground the
// player stood on, where a box that fell in the water comes back (SRelocateBoxManager).
using UnityEngine;

namespace Start
{
    public static partial class PlayerPrefab
    {
        static partial void PullParts(GameObject _body)
        {
            // The staff, hidden until aiming: its cloth is switched off for its first shown frame.
            GameObject staff = Kit.Go("Staff", _body.transform.Find("character_01/HandBone"), null, false);
            staff.AddComponent<Animator>();
            staff.AddComponent<Cloth>();
            Kit.Set(_body.GetComponent<SCharacterController>(), "staff", staff);

            Kit.Add<SGhostBoxManager>(_body,
                "default_ghost_box", GameScene.Ghost("ghost_box_default"),
                "wind_ghost_box", GameScene.Ghost("ghost_box_wind", typeof(SGhostBoxWindLogic)),
                "water_ghost_box_45", GameScene.Ghost("ghost_box_water_45"),
                "water_ghost_box_90", GameScene.Ghost("ghost_box_water_90"),
                "magnet_ghost_box", GameScene.Ghost("ghost_box_magnet"),
                "bridge_ghost_box", GameScene.Ghost("ghost_box_bridge", typeof(SGhostBoxBridgeLogic)),
                "fire_ghost_box", GameScene.Ghost("ghost_box_fire"),
                "lighthouse_end", GameScene.Ghost("ghost_lighthouse_end"),
                "lighthouse_line", GameScene.Ghost("ghost_lighthouse_line"),
                "lighthouse_l", GameScene.Ghost("ghost_lighthouse_l"));

            Kit.Add<SGhostObjectPlacement>(_body.transform.Find("ObjectPlacement").gameObject,
                "default_go_ghost", GameScene.Ghost("ghost_object"),
                "ghost_bridge", GameScene.Ghost("ghost_object_bridge"));

            // Ground is saved from under the feet every second (the body's pivot is at the feet).
            Kit.Add<SRelocateBoxManager>(_body,
                "my_layer", (LayerMask)LayerMask.GetMask("IslandTerrain", "WalkableCantPlaceObjects"));
        }
    }
}
