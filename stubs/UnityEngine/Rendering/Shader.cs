// Stand-in for UnityEngine.Shader: a named shader asset. PropertyToID hands out stable ids from one
// table (the same name always gets the same id); global properties are kept. Nothing is compiled.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<int, object> globals = new Dictionary<int, object>();

        protected Shader() { }

        // Every shader counts as supported (nothing is compiled, so nothing can fail).
        public bool isSupported { get { return true; } }

        internal static int PropertyToID(string _name)
        {
            int id;
            if (!ids.TryGetValue(_name, out id))
            {
                id = ids.Count + 1;
                ids[_name] = id;
            }
            return id;
        }

        public static void SetGlobalFloat(string _name, float _value) { globals[PropertyToID(_name)] = _value; }

        public static void SetGlobalVector(string _name, Vector4 _value) { globals[PropertyToID(_name)] = _value; }
    }
}
