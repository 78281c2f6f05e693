// Stand-in for UnityEngine.UI.Dropdown: keeps its options and the chosen index (kept within the
// options, as Unity does) and runs onValueChanged when it changes; Show/Hide only mark the list open
// or closed. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        public class OptionData
        {
            public OptionData(string _text)
            {
                text = _text;
            }

            public string text { get; set; }
        }

        int value_current;
        internal bool shown;

        public DropdownEvent onValueChanged = new DropdownEvent();

        public List<OptionData> options { get; set; } = new List<OptionData>();

        public int value
        {
            get { return value_current; }
            set
            {
                if (value == value_current || options.Count == 0) return;
                value_current = Mathf.Clamp(value, 0, options.Count - 1);
                onValueChanged.Invoke(value_current);
            }
        }

        public void Show()
        {
            if (isActiveAndEnabled && IsInteractable()) shown = true;
        }

        public void Hide()
        {
            shown = false;
        }
    }
}
