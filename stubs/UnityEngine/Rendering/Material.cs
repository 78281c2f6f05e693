// Stand-in for UnityEngine.Material: a shader plus its property values, kept by property id (names go
// through Shader.PropertyToID), so reads answer writes. A material has the properties it holds values
// for: the ones its asset was made with (the host sets them) and the ones code has set. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        internal Dictionary<int, object> values = new Dictionary<int, object>();
        internal Renderer instance_owner;
        internal Dictionary<int, Vector2> offsets = new Dictionary<int, Vector2>();
        internal Dictionary<int, Vector2> scales = new Dictionary<int, Vector2>();

        Material() { }

        public Material(Shader _shader)
        {
            shader = _shader;
        }

        public Material(Material _source)
        {
            shader = _source.shader;
            name = _source.name;
            values = new Dictionary<int, object>(_source.values);
            offsets = new Dictionary<int, Vector2>(_source.offsets);
            scales = new Dictionary<int, Vector2>(_source.scales);
        }

        internal Shader shader { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public bool HasProperty(string _name) { return values.ContainsKey(Shader.PropertyToID(_name)); }

        public void SetFloat(string _name, float _value) { values[Shader.PropertyToID(_name)] = _value; }

        public float GetFloat(string _name)
        {
            object v;
            return values.TryGetValue(Shader.PropertyToID(_name), out v) && v is float ? (float)v : 0f;
        }

        public void SetColor(string _name, Color _value) { values[Shader.PropertyToID(_name)] = _value; }

        public Color GetColor(string _name)
        {
            object v;
            return values.TryGetValue(Shader.PropertyToID(_name), out v) && v is Color ? (Color)v : new Color(0f, 0f, 0f, 0f);
        }

        public void SetTexture(string _name, Texture _value) { values[Shader.PropertyToID(_name)] = _value; }

        public Texture GetTexture(string _name)
        {
            object v;
            return values.TryGetValue(Shader.PropertyToID(_name), out v) ? v as Texture : null;
        }

        public void SetTextureOffset(string _name, Vector2 _value) { offsets[Shader.PropertyToID(_name)] = _value; }

        public void SetTextureScale(string _name, Vector2 _value) { scales[Shader.PropertyToID(_name)] = _value; }
    }
}
