// Stand-in for UnityEngine.MaterialPropertyBlock: per-renderer property overrides, kept by property id.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, object> values = new Dictionary<int, object>();

        /// <summary>
        /// Only floats can be set here, unlike Unity's block.
        /// </summary>
        public void SetFloat(string _name, float _value) { values[Shader.PropertyToID(_name)] = _value; }

        internal MaterialPropertyBlock Copy()
        {
            MaterialPropertyBlock copy = new MaterialPropertyBlock();
            foreach (KeyValuePair<int, object> pair in values) copy.values[pair.Key] = pair.Value;
            return copy;
        }
    }
}
