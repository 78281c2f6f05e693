// Stand-in for UnityEngine.UI.ColorBlock: the tints a Selectable uses for its states (the normal and
// highlighted ones, which the game reads).
namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor { get; set; }

        public Color highlightedColor { get; set; }

        // Unity's default: white, and a light grey when highlighted.
        internal static ColorBlock Default()
        {
            ColorBlock block = new ColorBlock();
            block.normalColor = Color.white;
            block.highlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f);
            return block;
        }
    }
}
