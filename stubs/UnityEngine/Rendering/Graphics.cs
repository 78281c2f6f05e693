// Stand-in for UnityEngine.Graphics: Blit draws nothing (no pixels move between textures).
namespace UnityEngine
{
    public class Graphics
    {
        public static void Blit(Texture _source, RenderTexture _dest) { }

        public static void Blit(Texture _source, RenderTexture _dest, Material _mat) { }
    }
}
