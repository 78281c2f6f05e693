// Stand-in for UnityEngine.UI.HorizontalLayoutGroup: a marker the game looks up; it does not arrange
// its children.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : UIBehaviour
    {
    }
}
