// Stand-in for UnityEngine.SceneManagement: scenes are builders that the host registers (build index,
// name, builder). LoadScene happens at the start of the next frame, LoadSceneAsync over a few frames
// (held at 0.9 while allowSceneActivation is false). Single mode first destroys every object that is not
// under DontDestroyOnLoad; then the builder runs, its scripts wake, and sceneLoaded fires.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    internal sealed class SceneData
    {
        static int next_handle;
        internal readonly int handle = ++next_handle;
        internal string name;
        internal int build_index;
        internal bool is_loaded;
    }

    public struct Scene
    {
        internal readonly SceneData data;

        internal Scene(SceneData _data) { data = _data; }

        public string name { get { return data == null ? null : data.name; } }
        public int buildIndex { get { return data == null ? -1 : data.build_index; } }
        public bool isLoaded { get { return data != null && data.is_loaded; } }
        /// <summary>
        /// The folder is fixed in this stub, while Unity reports the scene's real asset path.
        /// </summary>
        public string path { get { return data == null ? null : "Assets/Scenes/" + data.name + ".unity"; } }
        public int handle { get { return data == null ? 0 : data.handle; } }
        public int rootCount { get { return GetRootGameObjects().Length; } }

        public bool IsValid() { return data != null; }

        public GameObject[] GetRootGameObjects()
        {
            SceneData d = data;
            return Host.LiveObjects().Where(g => g.scene_data == d && (object)g.transform.parent == null).ToArray();
        }

        public static bool operator ==(Scene _a, Scene _b) { return _a.data == _b.data; }
        public static bool operator !=(Scene _a, Scene _b) { return _a.data != _b.data; }
        public override bool Equals(object _o) { return _o is Scene && ((Scene)_o).data == data; }
        public override int GetHashCode() { return data == null ? 0 : data.handle; }
    }

    public static class SceneManager
    {
        class Registered
        {
            internal int index;
            internal string name;
            internal Action builder;
        }

        class Pending
        {
            internal Registered scene;
            internal LoadSceneMode mode;
            internal AsyncOperation op;
            internal int frames;
            internal SceneData data;
        }

        static readonly List<Registered> registered = new List<Registered>();
        static readonly List<SceneData> loaded = new List<SceneData>();
        static readonly List<Pending> pending = new List<Pending>();
        static SceneData active;
        static SceneData building;
        static SceneData dont_destroy;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static int sceneCount { get { return loaded.Count; } }
        public static int sceneCountInBuildSettings { get { return registered.Count; } }

        internal static void Register(int _index, string _name, Action _builder)
        {
            registered.RemoveAll(r => r.index == _index || r.name == _name);
            registered.Add(new Registered { index = _index, name = _name, builder = _builder });
        }

        internal static void ResetLoaded()
        {
            loaded.Clear();
            pending.Clear();
            dont_destroy = new SceneData { name = "DontDestroyOnLoad", build_index = -1, is_loaded = true };
            active = new SceneData { name = "Untitled", build_index = -1, is_loaded = true };
            loaded.Add(active);
            building = null;
        }

        static SceneManager() { ResetLoaded(); }

        internal static SceneData DontDestroyScene { get { return dont_destroy; } }

        internal static SceneData SceneForNewObjects { get { return building ?? active; } }

        public static Scene GetActiveScene() { return new Scene(active); }

        public static bool SetActiveScene(Scene _scene)
        {
            if (_scene.data == null || !_scene.data.is_loaded) return false;
            Scene old = new Scene(active);
            active = _scene.data;
            if (activeSceneChanged != null) activeSceneChanged(old, _scene);
            return true;
        }

        public static Scene GetSceneAt(int _index) { return new Scene(loaded[_index]); }

        // A scene that is still loading is found too (valid, not loaded yet), as Unity lists it.
        public static Scene GetSceneByName(string _name) { return new Scene(loaded.Concat(pending.Select(p => p.data)).FirstOrDefault(s => s.name == _name)); }

        public static Scene GetSceneByBuildIndex(int _index) { return new Scene(loaded.FirstOrDefault(s => s.build_index == _index)); }

        public static void LoadScene(int _index) { LoadScene(_index, LoadSceneMode.Single); }

        public static void LoadScene(string _name) { LoadScene(_name, LoadSceneMode.Single); }

        public static void LoadScene(int _index, LoadSceneMode _mode) { Queue(Find(_index), _mode, 0); }

        public static void LoadScene(string _name, LoadSceneMode _mode) { Queue(Find(_name), _mode, 0); }

        public static AsyncOperation LoadSceneAsync(int _index) { return LoadSceneAsync(_index, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string _name) { return LoadSceneAsync(_name, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(int _index, LoadSceneMode _mode) { return Queue(Find(_index), _mode, 3); }

        public static AsyncOperation LoadSceneAsync(string _name, LoadSceneMode _mode) { return Queue(Find(_name), _mode, 3); }

        public static AsyncOperation UnloadSceneAsync(string _name) { return UnloadSceneAsync(GetSceneByName(_name)); }

        public static AsyncOperation UnloadSceneAsync(int _index) { return UnloadSceneAsync(GetSceneByBuildIndex(_index)); }

        public static AsyncOperation UnloadSceneAsync(Scene _scene)
        {
            // This stub unloads at once and finishes the operation before returning it, while
            // Unity unloads over later frames; it also lets the last loaded scene go, which Unity
            // refuses.
            if (_scene.data == null || !_scene.data.is_loaded) return null;
            Unload(_scene.data);
            AsyncOperation op = new AsyncOperation();
            op.Finish();
            return op;
        }

        public static bool UnloadScene(string _name) { return UnloadSceneAsync(_name) != null; }

        public static bool UnloadScene(int _index) { return UnloadSceneAsync(_index) != null; }

        public static bool UnloadScene(Scene _scene) { return UnloadSceneAsync(_scene) != null; }

        static Registered Find(int _index)
        {
            Registered r = registered.FirstOrDefault(s => s.index == _index);
            if (r == null) Debug.LogError("Scene with build index " + _index + " couldn't be loaded because it has not been added to the build settings.");
            return r;
        }

        static Registered Find(string _name)
        {
            Registered r = registered.FirstOrDefault(s => s.name == _name || s.name.EndsWith("/" + _name));
            if (r == null) Debug.LogError("Scene '" + _name + "' couldn't be loaded because it has not been added to the build settings.");
            return r;
        }

        internal static string ScenePath(int _index)
        {
            Registered r = registered.FirstOrDefault(s => s.index == _index);
            return r == null ? "" : r.name + ".unity";
        }

        static AsyncOperation Queue(Registered _scene, LoadSceneMode _mode, int _frames)
        {
            if (_scene == null) return null;
            Pending p = new Pending { scene = _scene, mode = _mode, op = new AsyncOperation(), frames = _frames, data = new SceneData { name = _scene.name, build_index = _scene.index } };
            pending.Add(p);
            return p.op;
        }

        internal static bool ProcessPending()
        {
            bool any = false;
            foreach (Pending p in pending.ToArray())
            {
                if (p.frames > 0)
                {
                    p.frames--;
                    p.op.progress_value = Mathf.Min(0.9f, p.op.progress_value + 0.3f);
                    continue;
                }
                if (!p.op.allowSceneActivation)
                {
                    p.op.progress_value = 0.9f;
                    continue;
                }
                pending.Remove(p);
                Load(p.scene, p.mode, p.data);
                p.op.Finish();
                any = true;
            }
            return any;
        }

        static void Load(Registered _scene, LoadSceneMode _mode, SceneData _data)
        {
            if (_mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in Host.LiveObjects())
                    if (go.scene_data != dont_destroy && (object)go.transform.parent == null) Object.DestroyImmediate(go);
                foreach (SceneData s in loaded.ToArray()) Unload(s);
                Time.level_load_time = Time.time;
            }
            SceneData data = _data;
            data.is_loaded = true;
            loaded.Add(data);
            if (_mode == LoadSceneMode.Single || active == null) active = data;
            SceneData before = building;
            building = data;
            try { Host.Build(_scene.builder); }
            finally { building = before; }
            Debug.Log("Scene loaded: " + data.name + " (" + _mode + ")");
            if (sceneLoaded != null) sceneLoaded(new Scene(data), _mode);
        }

        static void Unload(SceneData _scene)
        {
            foreach (GameObject go in Host.LiveObjects())
                if (go.scene_data == _scene && (object)go.transform.parent == null) Object.DestroyImmediate(go);
            _scene.is_loaded = false;
            loaded.Remove(_scene);
            if (active == _scene) active = loaded.FirstOrDefault();
            if (sceneUnloaded != null) sceneUnloaded(new Scene(_scene));
        }
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int _index) { return SceneManager.ScenePath(_index); }
    }
}
