using UnityEngine;


// This script when attached to a camera will allow it to render depth in forward - which we need for a few of our shaders.

[RequireComponent(typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour
{

    void Start()
    {
        Set();
    }

    void Set()
    {
        // Only sets depth when no mode is set, so a mode set elsewhere is kept.
        if (GetComponent<Camera>().depthTextureMode == DepthTextureMode.None)
            GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
    }
}
