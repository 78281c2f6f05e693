// Stand-in for the camera effect DepthOfFieldScatter (global namespace: SCameraStateBoat and
// SCameraStateNormal name it without the ImageEffects using): blurs nothing; it keeps its focus
// settings (focalTransform, focalLength, focalSize) and is turned on and off (enabled).
using UnityEngine;

public class DepthOfFieldScatter : MonoBehaviour
{
    public Transform focalTransform;
    public float focalLength = 10f;
    public float focalSize = 0.05f;
}
