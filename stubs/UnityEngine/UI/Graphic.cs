// Stand-in for UnityEngine.UI.Graphic: the base of the drawn UI parts; keeps its colour. A cross-fade
// takes its end value at once and is kept apart from `color`, as Unity tints the renderer and leaves
// `color` alone. Nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        Color color_value = Color.white;
        internal Color tint = Color.white;

        public virtual Color color
        {
            get { return color_value; }
            set { color_value = value; }
        }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public virtual void CrossFadeColor(Color _targetColor, float _duration, bool _ignoreTimeScale, bool _useAlpha)
        {
            tint = _useAlpha ? _targetColor : new Color(_targetColor.r, _targetColor.g, _targetColor.b, tint.a);
        }
    }
}
