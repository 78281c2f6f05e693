// The player's part for the polaroid: the key points of the selfie path, which
// SPolaroidCameraBehaviour looks up by name on the body (SelfieTransform1 and 3 make the path,
// SelfieTransform2 is looked up and not used). The prefab's places are art we don't have: the path
// runs from the right hand, arm's length before the face (1), out to a wider shot (3), each turned
// back to face the player; 2 lies between them.
using UnityEngine;

namespace Start
{
    public static partial class PlayerPrefab
    {
        static partial void PolaroidParts(GameObject _body)
        {
            Selfie("SelfieTransform1", _body.transform, new Vector3(0.3f, 1.5f, 0.6f));
            Selfie("SelfieTransform2", _body.transform, new Vector3(0.45f, 1.6f, 1.05f));
            Selfie("SelfieTransform3", _body.transform, new Vector3(0.6f, 1.7f, 1.5f));
        }

        static void Selfie(string _name, Transform _body, Vector3 _local)
        {
            Transform point = Kit.Go(_name, _body).transform;
            point.localPosition = _local;
            point.localRotation = Quaternion.Euler(0f, 180f, 0f);
        }
    }
}
