// Stand-in for UnityEngine.Transform: the hierarchy and local/world position, rotation and scale,
// computed for real from the parent chain (scale is applied per axis; no shear).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform parent_transform;
        Vector3 local_position = Vector3.zero;
        Quaternion local_rotation = Quaternion.identity;
        Vector3 local_scale = Vector3.one;

        public bool hasChanged { get; set; }

        public Vector3 localPosition
        {
            get { return local_position; }
            set { local_position = value; hasChanged = true; }
        }

        public Quaternion localRotation
        {
            get { return local_rotation; }
            set { local_rotation = value; hasChanged = true; }
        }

        public Vector3 localScale
        {
            get { return local_scale; }
            set { local_scale = value; hasChanged = true; }
        }

        public Vector3 position
        {
            get { return (object)parent_transform == null ? local_position : parent_transform.TransformPoint(local_position); }
            set { localPosition = (object)parent_transform == null ? value : parent_transform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)parent_transform == null ? local_rotation : parent_transform.rotation * local_rotation; }
            set { localRotation = (object)parent_transform == null ? value : Quaternion.Inverse(parent_transform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return local_rotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return (object)parent_transform == null ? local_scale : Vector3.Scale(parent_transform.lossyScale, local_scale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
            set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(local_position, local_rotation, local_scale);
                return (object)parent_transform == null ? local : parent_transform.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        // ---- hierarchy ----
        public Transform parent
        {
            get { return parent_transform; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while ((object)t.parent_transform != null) t = t.parent_transform;
                return t;
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int _index) { return children[_index]; }

        public void SetParent(Transform _parent) { SetParent(_parent, true); }

        /// <summary>
        /// Nothing here stops _parent from being this transform or one of its own descendants.
        /// Unity rejects such a parent.
        /// </summary>
        public void SetParent(Transform _parent, bool _worldPositionStays)
        {
            if ((object)_parent == (object)parent_transform) return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool was_active = gameObject.activeInHierarchy;
            if ((object)parent_transform != null) parent_transform.children.Remove(this);
            parent_transform = _parent;
            if ((object)_parent != null)
            {
                _parent.children.Add(this);
                if (!gameObject.is_asset) gameObject.MoveToScene(_parent.gameObject.scene_data);
            }
            if (_worldPositionStays)
            {
                position = pos;
                rotation = rot;
                if ((object)_parent != null)
                {
                    Vector3 ps = _parent.lossyScale;
                    localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
                }
                else localScale = scale;
            }
            Host.ParentChanged(gameObject, was_active);
        }

        static float Div(float _a, float _b) { return _b == 0f ? _a : _a / _b; }

        /// <summary>
        /// A transform with no parent gives 0 in this stub. Unity instead gives its index among the
        /// root objects of its scene.
        /// </summary>
        public int GetSiblingIndex() { return (object)parent_transform == null ? 0 : parent_transform.children.IndexOf(this); }

        public void SetSiblingIndex(int _index)
        {
            // On a transform with no parent this does nothing in this stub. Unity instead moves it
            // among the root objects of its scene.
            if ((object)parent_transform == null) return;
            List<Transform> list = parent_transform.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(_index, 0, list.Count), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public bool IsChildOf(Transform _parent)
        {
            for (Transform t = this; (object)t != null; t = t.parent_transform)
                if ((object)t == (object)_parent) return true;
            return false;
        }

        public void DetachChildren()
        {
            foreach (Transform child in children.ToArray()) child.SetParent(null, true);
        }

        public Transform Find(string _name)
        {
            string[] parts = _name.Split('/');
            Transform t = this;
            foreach (string part in parts)
            {
                Transform next = null;
                foreach (Transform child in t.children)
                    if (child.name == part) { next = child; break; }
                if ((object)next == null) return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string _name) { return Find(_name); }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        // ---- space conversions ----
        public Vector3 TransformPoint(Vector3 _position) { return position + rotation * Vector3.Scale(lossyScale, _position); }

        public Vector3 TransformPoint(float _x, float _y, float _z) { return TransformPoint(new Vector3(_x, _y, _z)); }

        public Vector3 InverseTransformPoint(Vector3 _position)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (_position - position);
            Vector3 s = lossyScale;
            return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
        }

        public Vector3 InverseTransformPoint(float _x, float _y, float _z) { return InverseTransformPoint(new Vector3(_x, _y, _z)); }

        public Vector3 TransformDirection(Vector3 _direction) { return rotation * _direction; }

        public Vector3 InverseTransformDirection(Vector3 _direction) { return Quaternion.Inverse(rotation) * _direction; }

        public Vector3 TransformVector(Vector3 _vector) { return rotation * Vector3.Scale(lossyScale, _vector); }

        public Vector3 InverseTransformVector(Vector3 _vector)
        {
            Vector3 local = Quaternion.Inverse(rotation) * _vector;
            Vector3 s = lossyScale;
            return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
        }

        // ---- movement ----
        public void SetPositionAndRotation(Vector3 _position, Quaternion _rotation)
        {
            position = _position;
            rotation = _rotation;
        }

        public void Translate(Vector3 _translation) { Translate(_translation, Space.Self); }

        public void Translate(Vector3 _translation, Space _relativeTo)
        {
            position += _relativeTo == Space.World ? _translation : TransformDirection(_translation);
        }

        public void Translate(float _x, float _y, float _z) { Translate(new Vector3(_x, _y, _z)); }

        public void Translate(Vector3 _translation, Transform _relativeTo)
        {
            position += (object)_relativeTo == null ? _translation : _relativeTo.TransformDirection(_translation);
        }

        public void Rotate(Vector3 _eulers) { Rotate(_eulers, Space.Self); }

        public void Rotate(Vector3 _eulers, Space _relativeTo)
        {
            Quaternion q = Quaternion.Euler(_eulers);
            if (_relativeTo == Space.Self) localRotation = local_rotation * q;
            else rotation = q * rotation;
        }

        public void Rotate(float _x, float _y, float _z) { Rotate(new Vector3(_x, _y, _z), Space.Self); }

        public void Rotate(float _x, float _y, float _z, Space _relativeTo) { Rotate(new Vector3(_x, _y, _z), _relativeTo); }

        public void Rotate(Vector3 _axis, float _angle) { Rotate(_axis, _angle, Space.Self); }

        public void Rotate(Vector3 _axis, float _angle, Space _relativeTo)
        {
            if (_relativeTo == Space.Self) localRotation = local_rotation * Quaternion.AngleAxis(_angle, _axis);
            else rotation = Quaternion.AngleAxis(_angle, _axis) * rotation;
        }

        public void RotateAround(Vector3 _point, Vector3 _axis, float _angle)
        {
            Quaternion q = Quaternion.AngleAxis(_angle, _axis);
            position = _point + q * (position - _point);
            rotation = q * rotation;
        }

        public void LookAt(Transform _target) { LookAt(_target.position, Vector3.up); }

        public void LookAt(Transform _target, Vector3 _worldUp) { LookAt(_target.position, _worldUp); }

        public void LookAt(Vector3 _worldPosition) { LookAt(_worldPosition, Vector3.up); }

        public void LookAt(Vector3 _worldPosition, Vector3 _worldUp)
        {
            Vector3 dir = _worldPosition - position;
            if (dir.sqrMagnitude < 1e-12f) return;
            rotation = Quaternion.LookRotation(dir, _worldUp);
        }

        internal void CopyLocal(Transform _from)
        {
            local_position = _from.local_position;
            local_rotation = _from.local_rotation;
            local_scale = _from.local_scale;
        }
    }
}
