// Stand-in for UnityEngine.UI.Image: keeps the sprite, the image type and the fill amount (clamped to
// 0..1); nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3
        }

        float fill_amount = 1f;

        public Sprite sprite { get; set; }

        public Type type { get; set; }

        public float fillAmount
        {
            get { return fill_amount; }
            set { fill_amount = Mathf.Clamp01(value); }
        }
    }
}
