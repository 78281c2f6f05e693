// Stand-in for UnityStandardAssets.ImageEffects.Vignetting (camera effect): draws nothing; src only
// turns it on and off (enabled).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Vignetting : MonoBehaviour
    {
    }
}
