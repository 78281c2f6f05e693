// Stand-in for UnityEngine.ScriptableObject (a data asset) and UnityEngine.TextAsset (a text or binary
// file under Resources).
using System;
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type _type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(_type, true);
            so.name = "";
            so.Created();
            return so;
        }

        public static ScriptableObject CreateInstance(string _className)
        {
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(_className, false);
                if (t != null) return CreateInstance(t);
            }
            return null;
        }

        internal void Created()
        {
            MessageTable.Call(this, "Awake", null, false);
            MessageTable.Call(this, "OnEnable", null, false);
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset() : this("") { }

        public TextAsset(string _text) { data = Encoding.UTF8.GetBytes(_text ?? ""); }

        internal TextAsset(byte[] _bytes) { data = _bytes; }

        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(data);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public byte[] bytes { get { return data; } }
    }
}
