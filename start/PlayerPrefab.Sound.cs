// The player's footstep parts on the body: the biped's root bone Bip001 (a child of the body,
// where SStepDetector looks) with the two foot bones tagged RightStepTrans and LeftStepTrans, resting
// at the body's feet, for the body's SStepDetector (PlayerPrefab), which plays a step each time a
// foot comes down; WalkClipFeet, which stands in for the walk clip's foot curves that move those
// bones; SGroundTypeDetector, which sets the ground's footstep switch. The ground it reads is what
// the character walks on: the islands' terrain, walkable boxes, and level objects on the default layer.
using UnityEngine;

namespace Start
{
    public static partial class PlayerPrefab
    {
        static partial void SoundParts(GameObject _body)
        {
            GameObject bip = Kit.Go("Bip001", _body.transform);
            GameObject left = Kit.Go("Bip001 L Foot", bip.transform, "LeftStepTrans");
            GameObject right = Kit.Go("Bip001 R Foot", bip.transform, "RightStepTrans");
            Kit.Add<WalkClipFeet>(_body, "left_foot", left.transform, "right_foot", right.transform);
            Kit.Add<SGroundTypeDetector>(_body, "layers_detected", (LayerMask)LayerMask.GetMask("IslandTerrain", "WalkableCantPlaceObjects", "Default"));
        }
    }
}
