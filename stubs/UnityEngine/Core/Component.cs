// Stand-in for UnityEngine.Component and UnityEngine.Behaviour: a part of a GameObject; forwards the
// GameObject's lookups, tags and messages. Behaviour.enabled runs OnEnable/OnDisable through the loop.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }

        public Transform transform { get { return (object)owner == null ? null : owner.transform; } }

        internal override string NameGet() { return (object)owner == null ? base.NameGet() : owner.name; }

        internal override void NameSet(string _value)
        {
            if ((object)owner == null) base.NameSet(_value);
            else owner.name = _value;
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public bool CompareTag(string _tag) { return owner.CompareTag(_tag); }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }

        public Component GetComponent(Type _type) { return owner.GetComponent(_type); }

        public Component GetComponent(string _type) { return owner.GetComponent(_type); }

        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }

        public Component[] GetComponents(Type _type) { return owner.GetComponents(_type); }

        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }

        public T GetComponentInChildren<T>(bool _includeInactive) { return owner.GetComponentInChildren<T>(_includeInactive); }

        public Component GetComponentInChildren(Type _type) { return owner.GetComponentInChildren(_type); }

        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }

        public T[] GetComponentsInChildren<T>(bool _includeInactive) { return owner.GetComponentsInChildren<T>(_includeInactive); }

        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }

        public Component GetComponentInParent(Type _type) { return owner.GetComponentInParent(_type); }

        public T[] GetComponentsInParent<T>() { return owner.GetComponentsInParent<T>(); }

        public T[] GetComponentsInParent<T>(bool _includeInactive) { return owner.GetComponentsInParent<T>(_includeInactive); }

        public void SendMessage(string _methodName) { owner.SendMessage(_methodName); }

        public void SendMessage(string _methodName, object _value) { owner.SendMessage(_methodName, _value); }

        public void SendMessage(string _methodName, SendMessageOptions _options) { owner.SendMessage(_methodName, _options); }

        public void SendMessage(string _methodName, object _value, SendMessageOptions _options) { owner.SendMessage(_methodName, _value, _options); }

        public void BroadcastMessage(string _methodName) { owner.BroadcastMessage(_methodName); }

        public void BroadcastMessage(string _methodName, object _parameter) { owner.BroadcastMessage(_methodName, _parameter); }

        public void BroadcastMessage(string _methodName, object _parameter, SendMessageOptions _options) { owner.BroadcastMessage(_methodName, _parameter, _options); }

        public void SendMessageUpwards(string _methodName, object _value = null, SendMessageOptions _options = SendMessageOptions.RequireReceiver) { owner.SendMessageUpwards(_methodName, _value, _options); }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            Host.DestroyComponent(this);
        }
    }

    public class Behaviour : Component
    {
        bool is_enabled = true;

        public bool enabled
        {
            get { return is_enabled; }
            set
            {
                if (value == is_enabled) return;
                is_enabled = value;
                Host.EnabledChanged(this);
            }
        }

        internal bool EnabledRaw { set { is_enabled = value; } }

        public bool isActiveAndEnabled { get { return is_enabled && (object)owner != null && owner.activeInHierarchy; } }
    }
}
