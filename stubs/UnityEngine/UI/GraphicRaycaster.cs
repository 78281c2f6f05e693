// Stand-in for UnityEngine.UI.GraphicRaycaster: marks its Canvas as reachable by pointer clicks while
// it is enabled (the host's EventSystem.Click checks it); no ray is cast.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
