// Stand-in for UnityEngine.Sprite: a rectangle of a texture with a pivot (in pixels, from the
// rectangle's bottom-left) and pixels per unit.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public Sprite() { }

        public Texture2D texture { get; private set; }

        internal Rect rect { get; private set; }

        internal Vector2 pivot { get; private set; }

        internal float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D _texture, Rect _rect, Vector2 _pivot)
        {
            return Create(_texture, _rect, _pivot, 100f);
        }

        public static Sprite Create(Texture2D _texture, Rect _rect, Vector2 _pivot, float _pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.texture = _texture;
            s.rect = _rect;
            s.pivot = new Vector2(_pivot.x * _rect.width, _pivot.y * _rect.height);
            s.pixelsPerUnit = _pixelsPerUnit;
            if ((object)_texture != null) s.name = _texture.name;
            return s;
        }
    }
}
