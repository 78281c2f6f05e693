// The engine stand-in's player loop and the host's side of it (not a Unity type). The host (start/,
// tests) registers scenes, runs frames and reads what happened; the stand-in's classes call in here.
// Each frame, as Unity orders it: pending scene loads; Start; FixedUpdate, the physics step and
// WaitForFixedUpdate at the fixed step; Update, Invoke, coroutines; LateUpdate; WaitForEndOfFrame;
// then the Destroy calls that are due. Awake and OnEnable run when a script's object is (or becomes)
// active; objects that a scene builder or Instantiate creates wake only once all of them are made, with
// their fields set, as Unity's loader does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<GameObject> live = new List<GameObject>();
        static readonly List<GameObject> pending_wake = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> pending_destroy = new List<KeyValuePair<Object, float>>();
        static readonly HashSet<string> loop_messages = new HashSet<string> { "Start", "OnCollisionEnter", "OnCollisionExit", "OnCollisionStay", "OnTriggerEnter", "OnTriggerExit", "OnTriggerStay" };
        static int defer_depth;
        static int asset_depth;
        static float fixed_accumulator;

        /// <summary>Exceptions that scripts threw (logged, and the loop went on, as in Unity).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Raised by Reset, so that other stand-ins clear their state for a new run.</summary>
        public static event Action Resetting;

        /// <summary>The frame length that Frame() uses when none is given.</summary>
        public static float FrameTime = 1f / 60f;

        // ---------------- host API ----------------

        /// <summary>Registers a scene for the build settings: its index, name and the builder that creates its objects.</summary>
        public static void RegisterScene(int _buildIndex, string _name, Action _builder)
        {
            SceneManager.Register(_buildIndex, _name, _builder);
        }

        /// <summary>Destroys every object, clears loaded scenes, clocks, coroutines and invokes (registrations stay).</summary>
        public static void Reset()
        {
            foreach (GameObject go in live.ToArray()) go.destroyed = true;
            live.Clear();
            pending_wake.Clear();
            pending_destroy.Clear();
            Exceptions.Clear();
            defer_depth = asset_depth = 0;
            fixed_accumulator = 0f;
            Coroutines.Reset();
            Invoker.Reset();
            Time.Reset();
            SceneManager.ResetLoaded();
            Resources.ResetCache();
            if (Resetting != null) Resetting();
        }

        /// <summary>Runs one frame of the given length in unscaled seconds.</summary>
        public static void Frame() { Frame(FrameTime); }

        public static void Frame(float _dt)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = _dt;
            Time.unscaledTime += _dt;
            Time.realtimeSinceStartup += _dt;
            Time.deltaTime = Mathf.Min(_dt, Time.maximumDeltaTime) * Time.timeScale;
            Time.time += Time.deltaTime;

            // A scene load takes time: the frame that follows it runs the fixed step at least once.
            bool loaded = SceneManager.ProcessPending();
            StartPass();

            fixed_accumulator += Time.deltaTime;
            if (loaded) fixed_accumulator = Mathf.Max(fixed_accumulator, Time.fixedDeltaTime);
            float frame_delta = Time.deltaTime;
            while (Time.fixedDeltaTime > 0f && fixed_accumulator >= Time.fixedDeltaTime)
            {
                fixed_accumulator -= Time.fixedDeltaTime;
                Time.inFixedTimeStep = true;
                Time.deltaTime = Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                CallAll("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Coroutines.Run(Coroutines.Phase.FIXED);
                Time.inFixedTimeStep = false;
                Time.deltaTime = frame_delta;
            }

            StartPass();
            CallAll("Update");
            Invoker.Run();
            Coroutines.Run(Coroutines.Phase.UPDATE);
            StartPass();
            CallAll("LateUpdate");
            RenderCameras();
            Coroutines.Run(Coroutines.Phase.END_OF_FRAME);
            RunDestroys();
        }

        /// <summary>Runs frames for the given seconds of unscaled time.</summary>
        public static void RunSeconds(float _seconds)
        {
            int frames = Mathf.Max(1, Mathf.CeilToInt(_seconds / FrameTime - 1e-4f));
            for (int i = 0; i < frames; i++) Frame(FrameTime);
        }

        public static void RunFrames(int _count)
        {
            for (int i = 0; i < _count; i++) Frame(FrameTime);
        }

        /// <summary>Creates objects as a scene load does: their scripts wake once the builder is done.</summary>
        public static void Build(Action _builder)
        {
            defer_depth++;
            try { _builder(); }
            finally { EndDefer(); }
        }

        /// <summary>Creates an asset (a prefab): its objects belong to no scene and never wake; Instantiate copies it.</summary>
        public static T Asset<T>(Func<T> _factory)
        {
            asset_depth++;
            try { return _factory(); }
            finally { asset_depth--; }
        }

        /// <summary>The live components of a type on active objects, in creation order.</summary>
        public static IEnumerable<T> Components<T>()
        {
            foreach (GameObject go in live.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is T && !c.destroyed) yield return (T)(object)c;
            }
        }

        /// <summary>Every live GameObject, active or not, in creation order.</summary>
        public static IEnumerable<GameObject> LiveObjects() { return live.Where(g => !g.destroyed).ToArray(); }

        /// <summary>Calls a message on every script of the target's GameObject that declares it, as Unity does.</summary>
        public static bool SendMessage(Component _target, string _method, object _arg)
        {
            return SendMessageToObject(_target.gameObject, _method, _arg);
        }

        // ---------------- engine side ----------------

        internal static void ReportException(Exception _e, Object _context)
        {
            Exceptions.Add(_e);
            Console.WriteLine(_e.GetType().Name + ": " + _e.Message + ((object)_context == null ? "" : " (in " + _context.name + ")"));
            Console.WriteLine(_e.StackTrace);
        }

        internal static bool IsLoopMessage(string _name) { return loop_messages.Contains(_name); }

        internal static bool Deferred { get { return defer_depth > 0; } }

        internal static void BeginDefer() { defer_depth++; }

        internal static void EndDefer()
        {
            defer_depth--;
            if (defer_depth > 0) return;
            GameObject[] wake = pending_wake.ToArray();
            pending_wake.Clear();
            foreach (GameObject go in wake)
                if (!go.destroyed && go.activeInHierarchy) EnableTree(go);
        }

        internal static void RegisterGameObject(GameObject _go)
        {
            if (asset_depth > 0)
            {
                _go.is_asset = true;
                return;
            }
            live.Add(_go);
            _go.scene_data = SceneManager.SceneForNewObjects;
            if (defer_depth > 0) pending_wake.Add(_go);
        }

        internal static void ComponentAdded(Component _c)
        {
            GameObject go = _c.gameObject;
            if (go.is_asset) return;
            if (defer_depth > 0) { pending_wake.Add(go); return; }
            MonoBehaviour mb = _c as MonoBehaviour;
            if ((object)mb != null && go.activeInHierarchy) Wake(mb);
        }

        internal static void Activated(GameObject _go)
        {
            if (_go.is_asset) return;
            if (defer_depth > 0) { pending_wake.Add(_go); return; }
            EnableTree(_go);
        }

        internal static void Deactivating(GameObject _go)
        {
            if (_go.is_asset) return;
            DisableTree(_go);
        }

        internal static void ParentChanged(GameObject _go, bool _wasActive)
        {
            if (_go.is_asset) return;
            bool now = _go.activeInHierarchy;
            if (_wasActive && !now) DisableTree(_go);
            else if (!_wasActive && now) Activated(_go);
        }

        internal static void EnabledChanged(Behaviour _b)
        {
            MonoBehaviour mb = _b as MonoBehaviour;
            if ((object)mb == null || (object)mb.gameObject == null || mb.gameObject.is_asset) return;
            if (!mb.gameObject.activeInHierarchy || !mb.awoken) return;
            if (mb.enabled && !mb.enable_called)
            {
                mb.enable_called = true;
                MessageTable.Call(mb, "OnEnable", null, false);
            }
            else if (!mb.enabled && mb.enable_called)
            {
                mb.enable_called = false;
                MessageTable.Call(mb, "OnDisable", null, false);
            }
        }

        static void Wake(MonoBehaviour _mb)
        {
            if (!_mb.awoken)
            {
                _mb.awoken = true;
                MessageTable.Call(_mb, "Awake", null, false);
            }
            if (!_mb.destroyed && _mb.enabled && !_mb.enable_called && _mb.gameObject.activeInHierarchy)
            {
                _mb.enable_called = true;
                MessageTable.Call(_mb, "OnEnable", null, false);
            }
        }

        static void EnableTree(GameObject _go)
        {
            if (_go.destroyed || !_go.activeInHierarchy) return;
            foreach (Component c in _go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb != null && !mb.destroyed && _go.activeInHierarchy) Wake(mb);
            }
            foreach (Transform child in _go.transform.children.ToArray()) EnableTree(child.gameObject);
        }

        static void DisableTree(GameObject _go)
        {
            foreach (Component c in _go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb != null && mb.enable_called)
                {
                    mb.enable_called = false;
                    MessageTable.Call(mb, "OnDisable", null, false);
                }
            }
            Coroutines.StopAllOn(_go);
            foreach (Transform child in _go.transform.children.ToArray()) DisableTree(child.gameObject);
        }

        static List<MonoBehaviour> Scripts()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in live.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb != null) list.Add(mb);
                }
            }
            return list;
        }

        static void StartPass()
        {
            foreach (MonoBehaviour mb in Scripts())
            {
                if (mb.started || !mb.enable_called || mb.destroyed) continue;
                mb.started = true;
                MessageTable.Call(mb, "Start", null, false);
            }
        }

        // Each enabled camera on an active object renders once a frame: its enabled scripts' OnRenderImage
        // get a source and a destination of the screen's size (nothing is drawn into them).
        static void RenderCameras()
        {
            foreach (Camera cam in Components<Camera>().ToArray())
            {
                if (!cam.enabled) continue;
                foreach (MonoBehaviour mb in cam.GetComponents<MonoBehaviour>())
                {
                    System.Reflection.MethodInfo m = mb.GetType().GetMethod("OnRenderImage",
                        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                    if (m == null || !mb.enabled || mb.destroyed) continue;
                    object[] args = { new RenderTexture(Screen.width, Screen.height, 24), new RenderTexture(Screen.width, Screen.height, 24) };
                    try { m.Invoke(mb, args); }
                    catch (System.Reflection.TargetInvocationException e) { ReportException(e.InnerException, mb); }
                }
            }
        }

        static void CallAll(string _message)
        {
            foreach (MonoBehaviour mb in Scripts())
                if (mb.started && mb.enable_called && !mb.destroyed && mb.gameObject.activeInHierarchy)
                    MessageTable.Call(mb, _message, null, false);
        }

        internal static bool SendMessageToObject(GameObject _go, string _method, object _arg)
        {
            bool any = false;
            foreach (Component c in _go.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                bool found;
                MessageTable.Call(c, _method, _arg, true, out found);
                any |= found;
            }
            return any;
        }

        // ---------------- destruction ----------------

        internal static void ScheduleDestroy(Object _obj, float _delay)
        {
            pending_destroy.Add(new KeyValuePair<Object, float>(_obj, Time.time + _delay));
        }

        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> p in pending_destroy.ToArray())
            {
                if (Time.time < p.Value) continue;
                pending_destroy.Remove(p);
                if (!p.Key.destroyed) p.Key.DestroyNow();
            }
        }

        internal static void DestroyGameObject(GameObject _go)
        {
            if (_go.activeInHierarchy && !_go.is_asset) DisableTree(_go);
            CallOnDestroy(_go);
            Transform parent = _go.transform.parent;
            if ((object)parent != null) parent.children.Remove(_go.transform);
            _go.transform.parent_transform = null;
        }

        static void CallOnDestroy(GameObject _go)
        {
            foreach (Transform child in _go.transform.children.ToArray()) CallOnDestroy(child.gameObject);
            foreach (Component c in _go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb != null && mb.awoken && !mb.destroyed) MessageTable.Call(mb, "OnDestroy", null, false);
                c.destroyed = true;
                if ((object)mb != null)
                {
                    Coroutines.StopAll(mb);
                    Invoker.Cancel(mb, null);
                }
            }
            _go.destroyed = true;
            live.Remove(_go);
        }

        internal static void DestroyComponent(Component _c)
        {
            if (_c is Transform) return;
            MonoBehaviour mb = _c as MonoBehaviour;
            if ((object)mb != null)
            {
                if (mb.enable_called)
                {
                    mb.enable_called = false;
                    MessageTable.Call(mb, "OnDisable", null, false);
                }
                if (mb.awoken) MessageTable.Call(mb, "OnDestroy", null, false);
                Coroutines.StopAll(mb);
                Invoker.Cancel(mb, null);
            }
            _c.destroyed = true;
            if ((object)_c.gameObject != null) _c.gameObject.components.Remove(_c);
        }
    }

    public static partial class Physics
    {
        static partial void Simulate(float _dt);

        internal static void Step(float _dt) { Simulate(_dt); }
    }
}
