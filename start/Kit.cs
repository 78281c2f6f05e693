// Helpers for the scene builders: what Unity's scene files would hold, written as code. Objects are
// made with the game's real components, and serialized fields (private ones too) are set by name, as
// Unity's loader does.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static class Kit
    {
        const BindingFlags FIELDS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>A new GameObject under the parent (or at the root), with a tag and active state.</summary>
        public static GameObject Go(string _name, Transform _parent = null, string _tag = null, bool _active = true)
        {
            GameObject go = new GameObject(_name);
            if ((object)_parent != null) go.transform.SetParent(_parent, false);
            if (_tag != null) go.tag = _tag;
            if (!_active) go.SetActive(false);
            return go;
        }

        /// <summary>A new UI object (with a RectTransform) under the parent.</summary>
        public static GameObject UI(string _name, Transform _parent, bool _active = true)
        {
            GameObject go = new GameObject(_name);
            go.AddComponent<RectTransform>();
            if ((object)_parent != null) go.transform.SetParent(_parent, false);
            if (!_active) go.SetActive(false);
            return go;
        }

        /// <summary>Adds a component and sets its serialized fields by name: Add&lt;T&gt;(go, "field", value, ...).</summary>
        public static T Add<T>(GameObject _go, params object[] _fields) where T : Component
        {
            T c = _go.GetComponent<T>();
            if ((object)c == null || typeof(T) != c.GetType()) c = _go.AddComponent<T>();
            return Set(c, _fields);
        }

        /// <summary>Sets fields by name, in pairs: Set(target, "field", value, "other", value2).</summary>
        public static T Set<T>(T _target, params object[] _fields)
        {
            for (int i = 0; i + 1 < _fields.Length; i += 2) SetField(_target, (string)_fields[i], _fields[i + 1]);
            return _target;
        }

        public static void SetField(object _target, string _field, object _value)
        {
            for (Type t = _target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(_field, FIELDS);
                if (f == null) continue;
                f.SetValue(_target, Convert(_value, f.FieldType));
                return;
            }
            throw new MissingFieldException(_target.GetType().Name, _field);
        }

        public static object GetField(object _target, string _field)
        {
            for (Type t = _target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(_field, FIELDS);
                if (f != null) return f.GetValue(_target);
            }
            throw new MissingFieldException(_target.GetType().Name, _field);
        }

        static object Convert(object _value, Type _type)
        {
            if (_value == null || _type.IsInstanceOfType(_value)) return _value;
            if (_type.IsArray && _value is Array)
            {
                Array src = (Array)_value;
                Array a = Array.CreateInstance(_type.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) a.SetValue(Convert(src.GetValue(i), _type.GetElementType()), i);
                return a;
            }
            if (_type.IsGenericType && _value is System.Collections.IEnumerable && typeof(System.Collections.IList).IsAssignableFrom(_type))
            {
                System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(_type);
                foreach (object o in (System.Collections.IEnumerable)_value) list.Add(Convert(o, _type.GetGenericArguments()[0]));
                return list;
            }
            if (_value is GameObject && typeof(Component).IsAssignableFrom(_type)) return ((GameObject)_value).GetComponent(_type);
            if (_value is Component && _type == typeof(GameObject)) return ((Component)_value).gameObject;
            if (_value is Component && typeof(Component).IsAssignableFrom(_type)) return ((Component)_value).GetComponent(_type);
            return _value;
        }

        // ---- UI widgets ----
        /// <summary>A canvas with its raycaster and (unless _group is false) a CanvasGroup of its own.</summary>
        public static Canvas Canvas(string _name, Transform _parent = null, bool _active = true, bool _group = true)
        {
            GameObject go = UI(_name, _parent, _active);
            Canvas c = go.AddComponent<Canvas>();
            go.AddComponent<GraphicRaycaster>();
            if (_group) go.AddComponent<CanvasGroup>();
            return c;
        }

        public static Text Text(string _name, Transform _parent, string _text = "")
        {
            Text t = UI(_name, _parent).AddComponent<Text>();
            t.text = _text;
            return t;
        }

        public static Image Image(string _name, Transform _parent)
        {
            return UI(_name, _parent).AddComponent<Image>();
        }

        public static Button Button(string _name, Transform _parent, string _label = null)
        {
            GameObject go = UI(_name, _parent);
            go.AddComponent<Image>();
            Button b = go.AddComponent<Button>();
            if (_label != null) Text("Text", go.transform, _label);
            return b;
        }
    }
}
