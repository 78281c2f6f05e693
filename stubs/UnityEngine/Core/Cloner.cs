// Stand-in for what Object.Instantiate copies: a GameObject with its children and components, or an
// asset. The game's scripts get their serialized fields (public or [SerializeField], of types Unity
// serializes) copied, and their other fields start as their constructor sets them; engine components
// get all their state. A reference to an object inside the copied hierarchy points at its copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags FIELDS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static Object Clone(Object _original, Transform _parent, bool _worldStays, Vector3? _position, Quaternion? _rotation)
        {
            if ((object)_original == null || _original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = _original as GameObject;
            if ((object)src == null && _original is Component) src = ((Component)_original).gameObject;
            if ((object)src == null)
            {
                Object asset = (Object)Activator.CreateInstance(_original.GetType(), true);
                CopyFields(_original, asset, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
                asset.name = _original.name + "(Clone)";
                return asset;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Host.BeginDefer();
            try
            {
                GameObject copy = CopyTree(src, map);
                foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                    if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
                copy.name = src.name + "(Clone)";
                Transform t = copy.transform;
                if (_position.HasValue)
                {
                    if ((object)_parent != null) t.SetParent(_parent, false);
                    t.position = _position.Value;
                    t.rotation = _rotation.Value;
                }
                else if ((object)_parent != null && !_worldStays)
                {
                    t.SetParent(_parent, false);
                }
                else
                {
                    t.position = src.transform.position;
                    t.rotation = src.transform.rotation;
                    if ((object)_parent != null) t.SetParent(_parent, true);
                }
                return (Object)map[_original];
            }
            finally
            {
                Host.EndDefer();
            }
        }

        static GameObject CopyTree(GameObject _src, Dictionary<object, object> _map)
        {
            GameObject go = new GameObject(_src.name);
            go.tag = _src.tag;
            go.layer = _src.layer;
            go.isStatic = _src.isStatic;
            go.ActiveSelfRaw = _src.activeSelf;
            if (_src.transform.GetType() != typeof(Transform)) go.AddComponent(_src.transform.GetType());
            go.transform.CopyLocal(_src.transform);
            _map[_src] = go;
            _map[_src.transform] = go.transform;
            foreach (Component c in _src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour) ((Behaviour)copy).EnabledRaw = ((Behaviour)c).enabled;
                go.AttachComponent(copy);
                Host.ComponentAdded(copy);
                _map[c] = copy;
            }
            foreach (Transform child in _src.transform.children)
            {
                GameObject child_copy = CopyTree(child.gameObject, _map);
                child_copy.transform.parent_transform = go.transform;
                go.transform.children.Add(child_copy.transform);
            }
            return go;
        }

        static bool StopAt(Type _t)
        {
            return _t == typeof(Transform) || _t == typeof(MonoBehaviour) || _t == typeof(Behaviour) || _t == typeof(Component)
                || _t == typeof(ScriptableObject) || _t == typeof(Object) || _t == typeof(object);
        }

        static void CopyFields(object _src, object _dst, Dictionary<object, object> _map)
        {
            for (Type t = _src.GetType(); t != null && !StopAt(t); t = t.BaseType)
            {
                bool engine_type = t.Assembly == engine;
                foreach (FieldInfo f in t.GetFields(FIELDS))
                {
                    if (f.IsLiteral || f.IsInitOnly && !engine_type) continue;
                    if (!engine_type && !Serialized(f)) continue;
                    f.SetValue(_dst, CopyValue(f.GetValue(_src), _map, engine_type));
                }
            }
        }

        static bool Serialized(FieldInfo _f)
        {
            if (_f.IsNotSerialized) return false;
            if (!_f.IsPublic && _f.GetCustomAttribute<SerializeField>() == null) return false;
            return SerializableType(_f.FieldType);
        }

        static bool SerializableType(Type _t)
        {
            if (_t.IsArray) return _t.GetArrayRank() == 1 && SerializableElement(_t.GetElementType());
            if (_t.IsGenericType && _t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableElement(_t.GetGenericArguments()[0]);
            return SerializableElement(_t);
        }

        static bool SerializableElement(Type _t)
        {
            if (_t.IsPrimitive || _t.IsEnum || _t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(_t)) return true;
            if (_t.Assembly == engine) return !typeof(Delegate).IsAssignableFrom(_t) && !_t.IsInterface;
            if (_t.IsAbstract || _t.IsInterface || typeof(Delegate).IsAssignableFrom(_t)) return false;
            if (_t.IsGenericType && !IsUnityEvent(_t)) return false;
            return _t.IsSerializable || _t.GetCustomAttribute<SerializableAttribute>() != null;
        }

        static bool IsUnityEvent(Type _t)
        {
            for (; _t != null; _t = _t.BaseType)
                if (_t.Namespace == "UnityEngine.Events") return true;
            return false;
        }

        static object CopyValue(object _v, Dictionary<object, object> _map, bool _all)
        {
            // A null field stays null in the copy. Unity's serializer has no null for a serialized
            // array, List or plain serializable class in a script field, so Unity gives the copy
            // an empty array or list, or a new instance.
            if (_v == null) return null;
            Type t = _v.GetType();
            if (t.IsPrimitive || t.IsEnum || _v is string) return _v;
            object mapped;
            if (_map.TryGetValue(_v, out mapped)) return mapped;
            if (_v is Object) return _v;
            if (_v is Delegate) return CopyDelegate((Delegate)_v, _map);
            if (t.IsValueType && t.Assembly == engine) return _v;
            if (_v is Array)
            {
                Array a = (Array)_v;
                if (a.Rank != 1) return a.Clone();
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                _map[_v] = copy;
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), _map, _all), i);
                return copy;
            }
            if (_v is IList && t.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                _map[_v] = copy;
                foreach (object o in (IList)_v) copy.Add(CopyValue(o, _map, _all));
                return copy;
            }
            if (_v is IDictionary && t.IsGenericType)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(t);
                _map[_v] = copy;
                foreach (DictionaryEntry e in (IDictionary)_v) copy[CopyValue(e.Key, _map, _all)] = CopyValue(e.Value, _map, _all);
                return copy;
            }
            if (!_all && !SerializableElement(t)) return _v;
            if (t.IsValueType && !HasReferences(t)) return _v;
            object obj = RuntimeHelpers.GetUninitializedObject(t);
            // Recording the copy here lets two fields that point at one plain object share a
            // single copy, and lets cycles close. Unity's serializer writes such objects by value,
            // so in Unity each field gets its own copy.
            _map[_v] = obj;
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (FieldInfo f in bt.GetFields(FIELDS))
                    f.SetValue(obj, CopyValue(f.GetValue(_v), _map, true));
            return obj;
        }

        static bool HasReferences(Type _t)
        {
            foreach (FieldInfo f in _t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum) return true;
            return false;
        }

        static Delegate CopyDelegate(Delegate _d, Dictionary<object, object> _map)
        {
            Delegate result = null;
            foreach (Delegate part in _d.GetInvocationList())
            {
                object target;
                Delegate one = part;
                if (part.Target != null && _map.TryGetValue(part.Target, out target))
                    one = Delegate.CreateDelegate(part.GetType(), target, part.Method);
                result = Delegate.Combine(result, one);
            }
            return result;
        }
    }
}
