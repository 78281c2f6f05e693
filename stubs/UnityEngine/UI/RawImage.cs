// Stand-in for UnityEngine.UI.RawImage: keeps its texture; nothing is drawn.
namespace UnityEngine.UI
{
    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }
}
