// Stand-in for UnityEngine.Animator: keeps its parameters (by name or by hash; a parameter the
// controller did not declare is made on its first write, typed by that write), layer weights, speed
// and, per layer, the state last entered through Play (the base layer starts in the controller's
// default state, the other layers in an unnamed one). A state's normalized time runs with Time.time
// (times speed) while the Animator is enabled on an active object, plus what Update(dt) adds; a state's
// length is that of the controller's clip of the same name, or 1 s. No state machine or transition runs,
// so triggers stay set until ResetTrigger, and no animation events or StateMachineBehaviours fire.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // ---- hashes ----

        static readonly uint[] crc_table = MakeTable();
        static readonly Dictionary<int, string> hash_names = new Dictionary<int, string>();

        static uint[] MakeTable()
        {
            uint[] t = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                t[i] = c;
            }
            return t;
        }

        // The CRC-32 of the UTF-8 name: the same name always gives the same hash.
        public static int StringToHash(string _name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(_name ?? ""))
                crc = crc_table[(crc ^ b) & 0xFF] ^ (crc >> 8);
            int hash = (int)(crc ^ 0xFFFFFFFFu);
            lock (hash_names) hash_names[hash] = _name ?? "";
            return hash;
        }

        // ---- parameters ----

        class Parameter
        {
            public int hash;
            public string name;
            public AnimatorControllerParameterType type;
            public float value;
        }

        readonly List<Parameter> parameter_list = new List<Parameter>();
        RuntimeAnimatorController controller;
        float[] layer_weights = new float[0];
        LayerState[] layer_states = new LayerState[0];
        float animator_speed = 1f;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set
            {
                if (ReferenceEquals(controller, value)) return;
                controller = value;
                parameter_list.Clear();
                Rebind();
            }
        }

        public bool applyRootMotion { get; set; }

        public int parameterCount { get { return parameter_list.Count; } }

        public AnimatorControllerParameter[] parameters
        {
            get { return parameter_list.Select(p => new AnimatorControllerParameter { name = p.name, type = p.type }).ToArray(); }
        }

        Parameter Find(int _hash)
        {
            foreach (Parameter p in parameter_list)
                if (p.hash == _hash) return p;
            return null;
        }

        Parameter Write(int _hash, AnimatorControllerParameterType _type)
        {
            Parameter p = Find(_hash);
            if (p == null)
            {
                string name;
                lock (hash_names) hash_names.TryGetValue(_hash, out name);
                p = new Parameter { hash = _hash, name = name ?? "", type = _type };
                parameter_list.Add(p);
            }
            return p;
        }

        float Read(int _hash)
        {
            Parameter p = Find(_hash);
            return p == null ? 0f : p.value;
        }

        public void SetBool(string _name, bool _value) { SetBool(StringToHash(_name), _value); }

        public void SetBool(int _id, bool _value) { Write(_id, AnimatorControllerParameterType.Bool).value = _value ? 1f : 0f; }

        public bool GetBool(string _name) { return GetBool(StringToHash(_name)); }

        public bool GetBool(int _id) { return Read(_id) != 0f; }

        public void SetFloat(string _name, float _value) { SetFloat(StringToHash(_name), _value); }

        public void SetFloat(int _id, float _value) { Write(_id, AnimatorControllerParameterType.Float).value = _value; }

        public float GetFloat(string _name) { return GetFloat(StringToHash(_name)); }

        public float GetFloat(int _id) { return Read(_id); }

        public void SetInteger(string _name, int _value) { SetInteger(StringToHash(_name), _value); }

        public void SetInteger(int _id, int _value) { Write(_id, AnimatorControllerParameterType.Int).value = _value; }

        public int GetInteger(string _name) { return GetInteger(StringToHash(_name)); }

        public int GetInteger(int _id) { return (int)Read(_id); }

        public void SetTrigger(string _name) { SetTrigger(StringToHash(_name)); }

        public void SetTrigger(int _id) { Write(_id, AnimatorControllerParameterType.Trigger).value = 1f; }

        public void ResetTrigger(string _name) { ResetTrigger(StringToHash(_name)); }

        public void ResetTrigger(int _id) { Write(_id, AnimatorControllerParameterType.Trigger).value = 0f; }

        // ---- layers ----

        string[] LayerNames { get { return (object)controller == null ? new string[0] : controller.layers; } }

        public int layerCount { get { return LayerNames.Length; } }

        public string GetLayerName(int _layerIndex)
        {
            string[] names = LayerNames;
            return _layerIndex >= 0 && _layerIndex < names.Length ? names[_layerIndex] : "";
        }

        public void SetLayerWeight(int _layerIndex, float _weight)
        {
            if (_layerIndex > 0 && _layerIndex < layer_weights.Length) layer_weights[_layerIndex] = _weight;
        }

        public float GetLayerWeight(int _layerIndex)
        {
            if (_layerIndex == 0) return 1f;
            return _layerIndex > 0 && _layerIndex < layer_weights.Length ? layer_weights[_layerIndex] : 0f;
        }

        // ---- states ----

        class LayerState
        {
            public string name = "";
            public int short_hash;
            public int full_hash;
            public float elapsed;
            public float length = 1f;
        }

        float last_time;

        public float speed
        {
            get { return animator_speed; }
            set
            {
                Advance();
                animator_speed = value;
            }
        }

        // Folds the time passed since the last look into every layer's state.
        void Advance()
        {
            float dt = Time.time - last_time;
            last_time = Time.time;
            if (dt <= 0f || !isActiveAndEnabled) return;
            foreach (LayerState s in layer_states) s.elapsed += dt * animator_speed;
        }

        LayerState State(int _layerIndex)
        {
            Advance();
            return _layerIndex >= 0 && _layerIndex < layer_states.Length ? layer_states[_layerIndex] : null;
        }

        public void Play(string _stateName, int _layer, float _normalizedTime)
        {
            int layer = _layer < 0 ? 0 : _layer;
            LayerState s = State(layer);
            if (s != null) Enter(s, layer, _stateName, _normalizedTime);
        }

        void Enter(LayerState s, int layer, string _stateName, float _normalizedTime)
        {
            string layer_name = GetLayerName(layer);
            s.name = _stateName ?? "";
            s.short_hash = StringToHash(s.name);
            s.full_hash = StringToHash(layer_name + "." + s.name);
            AnimationClip clip = (object)controller == null ? null : controller.clips.FirstOrDefault(c => c.name == s.name);
            s.length = (object)clip != null && clip.length > 0f ? clip.length : 1f;
            s.elapsed = float.IsNegativeInfinity(_normalizedTime) ? 0f : _normalizedTime * s.length;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int _layerIndex)
        {
            LayerState s = State(_layerIndex);
            AnimatorStateInfo info = new AnimatorStateInfo();
            if (s == null) return info;
            info.short_hash = s.short_hash;
            info.full_hash = s.full_hash;
            info.normalized_time = s.elapsed / s.length;
            return info;
        }

        // No transition ever runs, so there is no next state and no clip in it.
        public AnimatorClipInfo[] GetNextAnimatorClipInfo(int _layerIndex) { return new AnimatorClipInfo[0]; }

        public void Update(float _deltaTime)
        {
            Advance();
            foreach (LayerState s in layer_states) s.elapsed += _deltaTime * animator_speed;
        }

        // Back to the start: parameters at their defaults (0 / false), the base layer in the controller's
        // default state and the others in an unnamed one, weights 0 beyond the base layer.
        public void Rebind()
        {
            foreach (Parameter p in parameter_list) p.value = 0f;
            if ((object)controller != null)
                foreach (AnimatorControllerParameter p in controller.declared)
                    if (Find(StringToHash(p.name)) == null)
                        parameter_list.Add(new Parameter { hash = StringToHash(p.name), name = p.name, type = p.type });
            int n = LayerNames.Length;
            layer_weights = new float[n];
            if (n > 0) layer_weights[0] = 1f;
            layer_states = new LayerState[n];
            for (int i = 0; i < n; i++) layer_states[i] = new LayerState();
            if (n > 0 && controller.default_state != "") Enter(layer_states[0], 0, controller.default_state, 0f);
            last_time = Time.time;
        }
    }
}
