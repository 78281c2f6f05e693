// Stand-in for UnityEngine.UI.Toggle: keeps isOn and runs onValueChanged when it changes; a pointer
// click or a submit (through the host's EventSystem) flips it while it is active and interactable.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        bool is_on;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return is_on; }
            set
            {
                if (is_on == value) return;
                is_on = value;
                onValueChanged.Invoke(is_on);
            }
        }

        public virtual void OnPointerClick(PointerEventData _eventData)
        {
            Flip();
        }

        internal override void Submitted()
        {
            Flip();
        }

        void Flip()
        {
            if (!isActiveAndEnabled || !IsInteractable()) return;
            isOn = !isOn;
        }
    }
}
