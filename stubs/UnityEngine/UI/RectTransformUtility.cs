// Stand-in for UnityEngine.RectTransformUtility: the screen point of a world point through a camera
// (with no camera, the world point's x and y, as for a screen-space overlay canvas).
namespace UnityEngine
{
    public sealed class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera _cam, Vector3 _worldPoint)
        {
            if (_cam == null) return new Vector2(_worldPoint.x, _worldPoint.y);
            Vector3 p = _cam.WorldToScreenPoint(_worldPoint);
            return new Vector2(p.x, p.y);
        }
    }
}
