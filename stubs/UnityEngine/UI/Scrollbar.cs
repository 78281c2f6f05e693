// Stand-in for UnityEngine.UI.Scrollbar: keeps its value within 0..1, snapped to numberOfSteps when
// that is above 1, and runs onValueChanged when it changes. No dragging.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        float value_current;
        int steps;

        public ScrollEvent onValueChanged = new ScrollEvent();

        public int numberOfSteps
        {
            get { return steps; }
            set
            {
                steps = value;
                this.value = value_current;
            }
        }

        public float value
        {
            get { return value_current; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (steps > 1) v = Mathf.Round(v * (steps - 1)) / (steps - 1);
                if (v == value_current) return;
                value_current = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
