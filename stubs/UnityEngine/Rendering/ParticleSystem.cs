// Stand-in for UnityEngine.ParticleSystem: keeps its play state and settings; no particles are made.
// A system with playOnAwake plays while its object is active until code stops, pauses or simulates it
// (it loops, as a new Unity system does). Play/Stop act on the child systems too by default; Simulate
// leaves the systems paused, as in Unity. The modules are handles that read and write the values kept
// in the system; a module not taken from a system throws, as in Unity.
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        enum State { AUTO, PLAYING, PAUSED, STOPPED }

        State state = State.AUTO;
        float system_duration = 5f;
        bool emission_enabled = true;
        MinMaxCurve emission_rate = new MinMaxCurve { constantMax = 10f };
        float shape_radius = 1f;
        Vector3 shape_box = new Vector3(1f, 1f, 1f);

        public bool playOnAwake { get; set; } = true;

        public float duration { get { return system_duration; } }

        public bool isPlaying
        {
            get
            {
                if ((object)gameObject == null || !gameObject.activeInHierarchy) return false;
                return state == State.PLAYING || state == State.AUTO && playOnAwake;
            }
        }

        public bool isStopped { get { return !isPlaying && state != State.PAUSED; } }

        ParticleSystem[] Systems(bool _withChildren)
        {
            return _withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        public void Play() { Play(true); }

        public void Play(bool _withChildren)
        {
            foreach (ParticleSystem ps in Systems(_withChildren)) ps.state = State.PLAYING;
        }

        public void Stop() { Stop(true); }

        public void Stop(bool _withChildren)
        {
            foreach (ParticleSystem ps in Systems(_withChildren)) ps.state = State.STOPPED;
        }

        public void Simulate(float _t) { Simulate(_t, true, true); }

        public void Simulate(float _t, bool _withChildren, bool _restart)
        {
            foreach (ParticleSystem ps in Systems(_withChildren)) ps.state = State.PAUSED;
        }

        // ---- modules ----

        static ParticleSystem Check(ParticleSystem _system)
        {
            if ((object)_system == null) throw new NullReferenceException("Do not create your own module instances, get them from a ParticleSystem instance");
            return _system;
        }

        public MainModule main { get { return new MainModule(this); } }

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem _system) { system = _system; }

            public float duration { get { return Check(system).system_duration; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem _system) { system = _system; }

            public bool enabled
            {
                get { return Check(system).emission_enabled; }
                set { Check(system).emission_enabled = value; }
            }

            public MinMaxCurve rate
            {
                get { return Check(system).emission_rate; }
                set { Check(system).emission_rate = value; }
            }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem system;

            internal ShapeModule(ParticleSystem _system) { system = _system; }

            public float radius
            {
                get { return Check(system).shape_radius; }
                set { Check(system).shape_radius = value; }
            }

            public Vector3 box
            {
                get { return Check(system).shape_box; }
                set { Check(system).shape_box = value; }
            }
        }

        public struct MinMaxCurve
        {
            public float constantMax { get; set; }
        }
    }
}
