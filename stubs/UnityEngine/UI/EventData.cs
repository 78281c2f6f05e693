// Stand-in for UnityEngine.EventSystems.BaseEventData and PointerEventData: what the EventSystem hands
// to the handlers it calls (no fields are read).
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem _eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem _eventSystem) : base(_eventSystem)
        {
        }
    }
}
