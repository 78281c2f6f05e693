// Stand-in for UnityEngine.UI.Button: runs onClick on a pointer click or a submit (through the host's
// EventSystem.Click / EventSystem.Submit) while it is active, enabled and interactable.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        ButtonClickedEvent on_click = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return on_click; }
            set { on_click = value; }
        }

        public virtual void OnPointerClick(PointerEventData _eventData)
        {
            Press();
        }

        internal override void Submitted()
        {
            Press();
        }

        void Press()
        {
            if (!isActiveAndEnabled || !IsInteractable()) return;
            on_click.Invoke();
        }
    }
}
