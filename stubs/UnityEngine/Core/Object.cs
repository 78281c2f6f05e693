// Stand-in for UnityEngine.Object: the base of everything the engine owns. `== null` is true once the
// object is destroyed, as in Unity. Destroy runs at the end of the frame (or after its delay),
// Instantiate copies a hierarchy with its components' serialized fields (references inside the copied
// hierarchy point at the copies). The stand-in draws and plays nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int next_id;
        readonly int instance_id = ++next_id;
        string object_name = "";
        internal bool destroyed;

        public string name
        {
            get { return NameGet(); }
            set { NameSet(value); }
        }

        internal virtual string NameGet() { return object_name; }
        internal virtual void NameSet(string _value) { object_name = _value ?? ""; }

        public HideFlags hideFlags { get; set; }

        /// <summary>
        /// IDs here count up from 1 for every object, while Unity gives objects created at run time
        /// negative IDs.
        /// </summary>
        public int GetInstanceID() { return instance_id; }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public override bool Equals(object _other)
        {
            if (_other == null) return IsNull(this);
            Object other = _other as Object;
            return (object)other != null && this == other;
        }

        public override int GetHashCode() { return instance_id; }

        static bool IsNull(Object _o) { return (object)_o == null || _o.destroyed; }

        public static bool operator ==(Object _a, Object _b)
        {
            bool a_null = IsNull(_a), b_null = IsNull(_b);
            if (a_null || b_null) return a_null && b_null;
            return ReferenceEquals(_a, _b);
        }

        public static bool operator !=(Object _a, Object _b) { return !(_a == _b); }

        public static implicit operator bool(Object _o) { return !IsNull(_o); }

        // ---- destruction ----
        public static void Destroy(Object _obj) { Destroy(_obj, 0f); }

        public static void Destroy(Object _obj, float _t)
        {
            if (IsNull(_obj)) return;
            Host.ScheduleDestroy(_obj, _t);
        }

        public static void DestroyImmediate(Object _obj) { DestroyImmediate(_obj, false); }

        /// <summary>
        /// The flag is ignored in this stub, so an asset is destroyed as well, unlike Unity, which
        /// refuses to destroy assets unless the flag is true.
        /// </summary>
        public static void DestroyImmediate(Object _obj, bool _allowDestroyingAssets)
        {
            if (IsNull(_obj)) return;
            _obj.DestroyNow();
        }

        internal virtual void DestroyNow() { destroyed = true; }

        public static void DontDestroyOnLoad(Object _target)
        {
            GameObject go = _target as GameObject;
            if ((object)go == null && _target is Component) go = ((Component)_target).gameObject;
            if ((object)go != null) go.transform.root.gameObject.MoveToScene(SceneManagement.SceneManager.DontDestroyScene);
        }

        // ---- finding ----
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type _type) { return FindObjectsOfType(_type).FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

        public static Object[] FindObjectsOfType(Type _type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Host.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                // Asking for a type that GameObject derives from, such as Object, yields only the
                // GameObjects here and none of their components, unlike Unity, which returns the
                // components as well.
                if (_type.IsAssignableFrom(typeof(GameObject))) { found.Add(go); continue; }
                foreach (Component c in go.components)
                    if (_type.IsInstanceOfType(c) && (!(c is Behaviour) || ((Behaviour)c).enabled)) found.Add(c);
            }
            return found.ToArray();
        }

        // ---- instantiation ----
        public static T Instantiate<T>(T _original) where T : Object { return (T)Instantiate((Object)_original); }

        public static T Instantiate<T>(T _original, Transform _parent) where T : Object { return (T)Instantiate((Object)_original, _parent, false); }

        public static T Instantiate<T>(T _original, Transform _parent, bool _worldPositionStays) where T : Object { return (T)Instantiate((Object)_original, _parent, _worldPositionStays); }

        public static T Instantiate<T>(T _original, Vector3 _position, Quaternion _rotation) where T : Object { return (T)Instantiate((Object)_original, _position, _rotation); }

        public static T Instantiate<T>(T _original, Vector3 _position, Quaternion _rotation, Transform _parent) where T : Object { return (T)Instantiate((Object)_original, _position, _rotation, _parent); }

        public static Object Instantiate(Object _original) { return Cloner.Clone(_original, null, false, null, null); }

        public static Object Instantiate(Object _original, Transform _parent) { return Instantiate(_original, _parent, false); }

        public static Object Instantiate(Object _original, Transform _parent, bool _worldPositionStays)
        {
            return Cloner.Clone(_original, _parent, _worldPositionStays, null, null);
        }

        public static Object Instantiate(Object _original, Vector3 _position, Quaternion _rotation)
        {
            return Cloner.Clone(_original, null, true, _position, _rotation);
        }

        public static Object Instantiate(Object _original, Vector3 _position, Quaternion _rotation, Transform _parent)
        {
            return Cloner.Clone(_original, _parent, true, _position, _rotation);
        }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }
    }
}
