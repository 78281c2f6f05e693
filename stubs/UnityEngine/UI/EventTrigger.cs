// Stand-in for UnityEngine.EventSystems.EventTrigger: a script whose pointer enter and exit handlers
// the game overrides; the base ones do nothing (no trigger entries).
namespace UnityEngine.EventSystems
{
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public virtual void OnPointerEnter(PointerEventData _eventData)
        {
        }

        public virtual void OnPointerExit(PointerEventData _eventData)
        {
        }
    }
}
