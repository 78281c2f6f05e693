// Stand-in for UnityEngine.SpriteRenderer: keeps its tint colour.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }
}
