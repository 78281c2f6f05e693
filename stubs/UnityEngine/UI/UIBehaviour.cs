// Stand-in for UnityEngine.EventSystems.UIBehaviour: the base of the UI components. Its messages are
// virtual so that the game's UI classes override them; the loop calls them by name.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }

        protected virtual void OnEnable() { }

        protected virtual void Start() { }

        protected virtual void OnDisable() { }

        protected virtual void OnDestroy() { }
    }
}
