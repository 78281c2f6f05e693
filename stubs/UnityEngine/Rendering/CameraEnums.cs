// Stand-in for the camera enums UnityEngine.CameraClearFlags and DepthTextureMode (Unity's values).
using System;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2
    }

    [Flags]
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1
    }
}
