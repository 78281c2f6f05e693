// Stand-in for UnityEngine.GameObject: name, tag, layer, active state, its components and its place in
// a scene. Activation runs Awake/OnEnable/OnDisable through the player loop (Host) as Unity orders them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transform_component;
        internal SceneManagement.SceneData scene_data;
        internal bool is_asset;
        bool active_self = true;
        string tag_name = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string _name) : this(_name, new Type[0]) { }

        public GameObject(string _name, params Type[] _components)
        {
            name = _name;
            transform_component = new Transform();
            AttachComponent(transform_component);
            Host.RegisterGameObject(this);
            foreach (Type t in _components) AddComponent(t);
        }

        internal GameObject(bool _bare) { }

        public GameObject gameObject { get { return this; } }

        public Transform transform { get { return transform_component; } }

        public string tag
        {
            get { return tag_name; }
            // Any string is taken as a tag here. Unity throws when the tag is not defined in the
            // project's tag list.
            set { tag_name = value; }
        }

        /// <summary>
        /// Any int is kept here. Unity accepts only layers 0 to 31 and reports an error for other
        /// values.
        /// </summary>
        public int layer { get; set; }

        public bool isStatic { get; set; }

        public bool activeSelf { get { return active_self; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !active_self) return false;
                Transform p = transform_component.parent;
                return (object)p == null || p.gameObject.activeInHierarchy;
            }
        }

        public Scene scene { get { return new Scene(scene_data); } }

        public void SetActive(bool _value)
        {
            if (_value == active_self || destroyed) return;
            bool was = activeInHierarchy;
            if (!_value && was) Host.Deactivating(this);
            active_self = _value;
            if (_value && activeInHierarchy) Host.Activated(this);
        }

        public bool CompareTag(string _tag) { return tag_name == _tag; }

        // ---- components ----
        internal void AttachComponent(Component _c)
        {
            _c.owner = this;
            components.Add(_c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type _type)
        {
            if (typeof(Transform).IsAssignableFrom(_type)) return ReplaceTransform(_type);
            // Only m_Type0 of each RequireComponent is read here. Unity adds every type the
            // attribute names.
            foreach (RequireComponent r in _type.GetCustomAttributes(typeof(RequireComponent), true))
                if ((object)r.m_Type0 != null && (object)GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            // DisallowMultipleComponent is not checked, so a second instance of such a script is
            // added. Unity refuses to add it.
            Component c = NewComponent(_type);
            AttachComponent(c);
            Host.ComponentAdded(c);
            return c;
        }

        // A script that declares only constructors with parameters is made as Unity makes it: none of
        // its own constructors runs (the engine's base classes are still set up).
        static Component NewComponent(Type _type)
        {
            const System.Reflection.BindingFlags ALL = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            if (_type.GetConstructor(ALL, null, Type.EmptyTypes, null) != null) return (Component)Activator.CreateInstance(_type, true);
            object c = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(_type);
            Type t = _type.BaseType;
            while (t.GetConstructor(ALL, null, Type.EmptyTypes, null) == null) t = t.BaseType;
            t.GetConstructor(ALL, null, Type.EmptyTypes, null).Invoke(c, null);
            return (Component)c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type _type)
        {
            foreach (Component c in components)
                if (_type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public Component GetComponent(string _type)
        {
            foreach (Component c in components)
                if (c.GetType().Name == _type && !c.destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }

        public Component[] GetComponents(Type _type)
        {
            return components.Where(c => _type.IsInstanceOfType(c) && !c.destroyed).ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool _includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), _includeInactive); }

        public Component GetComponentInChildren(Type _type) { return GetComponentInChildren(_type, false); }

        public Component GetComponentInChildren(Type _type, bool _includeInactive)
        {
            return ComponentsInChildren(_type, _includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool _includeInactive) { return ComponentsInChildren(typeof(T), _includeInactive).Cast<T>().ToArray(); }

        public Component[] GetComponentsInChildren(Type _type, bool _includeInactive) { return ComponentsInChildren(_type, _includeInactive).ToArray(); }

        internal IEnumerable<Component> ComponentsInChildren(Type _type, bool _includeInactive)
        {
            if (!_includeInactive && !activeInHierarchy) yield break;
            foreach (Component c in GetComponents(_type)) yield return c;
            foreach (Transform child in transform_component.children.ToArray())
                foreach (Component c in child.gameObject.ComponentsInChildren(_type, _includeInactive))
                    yield return c;
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

        public Component GetComponentInParent(Type _type)
        {
            for (Transform t = transform_component; (object)t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                Component c = t.gameObject.GetComponent(_type);
                if ((object)c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }

        public T[] GetComponentsInParent<T>(bool _includeInactive)
        {
            List<T> list = new List<T>();
            for (Transform t = transform_component; (object)t != null; t = t.parent)
                if (_includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        // ---- messages ----
        public void SendMessage(string _methodName) { SendMessage(_methodName, null, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string _methodName, object _value) { SendMessage(_methodName, _value, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string _methodName, SendMessageOptions _options) { SendMessage(_methodName, null, _options); }

        public void SendMessage(string _methodName, object _value, SendMessageOptions _options)
        {
            if (!activeInHierarchy) return;
            bool got = Host.SendMessageToObject(this, _methodName, _value);
            if (!got && _options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + _methodName + " has no receiver! (" + name + ")");
        }

        /// <summary>
        /// The options are never read, and a missing receiver reports nothing. In Unity,
        /// RequireReceiver logs an error when no object up the chain takes the message.
        /// </summary>
        public void SendMessageUpwards(string _methodName, object _value = null, SendMessageOptions _options = SendMessageOptions.RequireReceiver)
        {
            for (Transform t = transform_component; (object)t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy) Host.SendMessageToObject(t.gameObject, _methodName, _value);
        }

        public void BroadcastMessage(string _methodName) { BroadcastMessage(_methodName, null, SendMessageOptions.RequireReceiver); }

        public void BroadcastMessage(string _methodName, object _parameter) { BroadcastMessage(_methodName, _parameter, SendMessageOptions.RequireReceiver); }

        public void BroadcastMessage(string _methodName, SendMessageOptions _options) { BroadcastMessage(_methodName, null, _options); }

        public void BroadcastMessage(string _methodName, object _parameter, SendMessageOptions _options)
        {
            if (!activeInHierarchy) return;
            // The options of the top call are not read, and the children get DontRequireReceiver,
            // so a message nobody takes is never reported. In Unity, RequireReceiver logs an error
            // in that case.
            Host.SendMessageToObject(this, _methodName, _parameter);
            foreach (Transform child in transform_component.children.ToArray())
                child.gameObject.BroadcastMessage(_methodName, _parameter, SendMessageOptions.DontRequireReceiver);
        }

        // ---- finding ----
        public static GameObject Find(string _name)
        {
            if (_name.Contains("/"))
            {
                string[] parts = _name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject go in Host.LiveObjects())
                    if ((object)go.transform.parent == null && go.name == parts[0])
                    {
                        Transform t = go.transform.Find(parts[1]);
                        if ((object)t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return Host.LiveObjects().FirstOrDefault(g => g.name == _name && g.activeInHierarchy);
        }

        public static GameObject FindWithTag(string _tag) { return FindGameObjectWithTag(_tag); }

        public static GameObject FindGameObjectWithTag(string _tag)
        {
            // A tag that is not defined gives null here, and an empty array in
            // FindGameObjectsWithTag. Unity throws for an undefined tag in both.
            return Host.LiveObjects().FirstOrDefault(g => g.tag_name == _tag && g.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string _tag)
        {
            return Host.LiveObjects().Where(g => g.tag_name == _tag && g.activeInHierarchy).ToArray();
        }

        public static GameObject CreatePrimitive(PrimitiveType _type)
        {
            GameObject go = new GameObject(_type.ToString());
            go.AddComponent<MeshFilter>().sharedMesh = Resources.Placeholder<Mesh>(_type.ToString());
            // As in Unity, the primitive's renderer holds the default material.
            go.AddComponent<MeshRenderer>().sharedMaterial = Resources.Placeholder<Material>("Default-Material");
            switch (_type)
            {
                case PrimitiveType.Sphere: go.AddComponent<SphereCollider>(); break;
                case PrimitiveType.Capsule: go.AddComponent<CapsuleCollider>(); break;
                case PrimitiveType.Plane:
                case PrimitiveType.Quad: go.AddComponent<MeshCollider>(); break;
                default: go.AddComponent<BoxCollider>(); break;
            }
            return go;
        }

        // A RectTransform takes the place of the Transform, as in Unity.
        Transform ReplaceTransform(Type _type)
        {
            if (_type == transform_component.GetType()) return transform_component;
            Transform old = transform_component;
            Transform t = (Transform)Activator.CreateInstance(_type, true);
            t.owner = this;
            t.CopyLocal(old);
            t.parent_transform = old.parent_transform;
            if ((object)old.parent_transform != null)
                old.parent_transform.children[old.parent_transform.children.IndexOf(old)] = t;
            foreach (Transform child in old.children)
            {
                child.parent_transform = t;
                t.children.Add(child);
            }
            components[components.IndexOf(old)] = t;
            transform_component = t;
            old.destroyed = true;
            return t;
        }

        // ---- engine side ----
        internal void MoveToScene(SceneManagement.SceneData _scene)
        {
            scene_data = _scene;
            foreach (Transform child in transform_component.children) child.gameObject.MoveToScene(_scene);
        }

        internal bool ActiveSelfRaw { set { active_self = value; } }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            Host.DestroyGameObject(this);
        }
    }
}
