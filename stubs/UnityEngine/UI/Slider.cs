// Stand-in for UnityEngine.UI.Slider: keeps its value within 0..maxValue and runs onValueChanged when
// it changes. No dragging.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        float value_current;
        float max_value = 1f;

        public SliderEvent onValueChanged = new SliderEvent();

        public float maxValue
        {
            get { return max_value; }
            set
            {
                max_value = value;
                this.value = value_current;
            }
        }

        public virtual float value
        {
            get { return value_current; }
            set
            {
                // This stub always clamps to a lower bound of 0, while Unity's Slider clamps to
                // minValue and can round to whole numbers.
                float v = Mathf.Clamp(value, 0f, max_value);
                if (v == value_current) return;
                value_current = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
