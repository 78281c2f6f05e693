// Stand-in for UnityStandardAssets.ImageEffects.AntialiasingAsPostEffect (camera effect) and its
// AAMode: smooths nothing; it keeps its mode and is turned on and off (enabled). AAMode has only
// the member src sets.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public enum AAMode
    {
        FXAA1PresetB
    }

    public class AntialiasingAsPostEffect : MonoBehaviour
    {
        public AAMode mode;
    }
}
