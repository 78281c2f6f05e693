// Stand-in for UnityEngine.CanvasGroup: keeps the group's alpha. Nothing is drawn.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}
