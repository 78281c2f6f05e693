// Stand-in for UnityEngine.Canvas: the root of a UI tree; keeps its fields. Nothing is drawn. A click
// from the host reaches an object only through the nearest Canvas above it that has an enabled
// GraphicRaycaster (see EventSystem).
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public int targetDisplay { get; set; }

        public float scaleFactor { get; set; } = 1f;
    }
}
