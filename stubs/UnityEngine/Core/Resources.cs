// Stand-in for UnityEngine.Resources: loads from the Resources folder copied beside the program
// (src/Resources/). Data ships in its plainest form: .json for a ScriptableObject (read with
// JsonUtility), .txt/.xml/.bytes/.json/.csv for a TextAsset, .png/.jpg for a texture or sprite. Missing
// art (prefabs, meshes, materials, clips, controllers...) loads as a blank placeholder of the asked type,
// named after its path; missing data loads as null. The host may register an asset under a path
// (Host.Asset builds a prefab that belongs to no scene).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Func<Object>> registered = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        static readonly string[] text_ext = { ".txt", ".xml", ".bytes", ".json", ".csv", ".html", ".htm", ".yaml" };
        static readonly string[] image_ext = { ".png", ".jpg", ".jpeg" };

        /// <summary>The folder that holds the resources (non-Unity; the host may point it elsewhere).</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Registers an asset under a Resources path (non-Unity; for the host's prefabs).</summary>
        public static void Register(string _path, Func<Object> _factory)
        {
            registered[Normalize(_path)] = _factory;
            cache.Keys.Where(k => k.Item1 == Normalize(_path)).ToList().ForEach(k => cache.Remove(k));
        }

        internal static void ResetCache() { cache.Clear(); }

        static string Normalize(string _path) { return _path.Replace('\\', '/').Trim('/'); }

        public static Object Load(string _path) { return Load(_path, typeof(Object)); }

        public static T Load<T>(string _path) where T : Object { return (T)Load(_path, typeof(T)); }

        public static Object Load(string _path, Type _type)
        {
            if (Path.IsPathRooted(_path)) return null;
            string path = Normalize(_path);
            Object found;
            if (cache.TryGetValue((path, _type), out found) && found) return found;
            found = LoadUncached(path, _type, true);
            if ((object)found != null) cache[(path, _type)] = found;
            return found;
        }

        public static ResourceRequest LoadAsync(string _path) { return LoadAsync(_path, typeof(Object)); }

        public static ResourceRequest LoadAsync<T>(string _path) where T : Object { return LoadAsync(_path, typeof(T)); }

        public static ResourceRequest LoadAsync(string _path, Type _type)
        {
            // The load runs in full before the request is returned, so it is already finished,
            // while Unity completes the request over later frames.
            ResourceRequest r = new ResourceRequest { asset = Load(_path, _type) };
            r.Finish();
            return r;
        }

        public static Object[] LoadAll(string _path) { return LoadAll(_path, typeof(Object)); }

        public static T[] LoadAll<T>(string _path) where T : Object { return LoadAll(_path, typeof(T)).Cast<T>().ToArray(); }

        public static Object[] LoadAll(string _path, Type _type)
        {
            string folder = Normalize(_path);
            List<Object> list = new List<Object>();
            HashSet<string> seen = new HashSet<string>();
            string dir = Path.Combine(Root, folder);
            if (Directory.Exists(dir))
            {
                foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                {
                    string rel = Path.GetRelativePath(Root, file).Replace('\\', '/');
                    string key = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                    if (!seen.Add(key)) continue;
                    Object o = Load(key, _type);
                    if ((object)o != null && _type.IsInstanceOfType(o) && !IsPlaceholder(o)) list.Add(o);
                }
            }
            foreach (string key in registered.Keys.ToArray())
                if ((folder.Length == 0 || key.StartsWith(folder + "/")) && seen.Add(key))
                {
                    Object o = Load(key, _type);
                    if ((object)o != null && _type.IsInstanceOfType(o)) list.Add(o);
                }
            return list.ToArray();
        }

        /// <summary>
        /// The body is empty, so nothing is freed, unlike Unity, which unloads the asset from
        /// memory.
        /// </summary>
        public static void UnloadAsset(Object _asset) { }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // The operation is finished before it is returned, while Unity unloads the unused
            // assets over later frames.
            AsyncOperation op = new AsyncOperation();
            op.Finish();
            return op;
        }

        /// <summary>
        /// Only components on live GameObjects are returned here, while Unity's version also lists
        /// assets and other loaded objects.
        /// </summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return Host.LiveObjects().SelectMany(g => g.GetComponents<T>()).ToArray();
        }

        // ---- engine side ----
        static readonly HashSet<Object> placeholders = new HashSet<Object>();

        static bool IsPlaceholder(Object _o) { return placeholders.Contains(_o); }

        static Object LoadUncached(string _path, Type _type, bool _placeholder)
        {
            Func<Object> factory;
            if (registered.TryGetValue(_path, out factory))
            {
                Object o = factory();
                return _type.IsInstanceOfType(o) ? o : ((o is GameObject && typeof(Component).IsAssignableFrom(_type)) ? ((GameObject)o).GetComponent(_type) : null);
            }
            string file = FindFile(_path);
            if (file != null)
            {
                Object o = FromFile(file, _path, _type);
                if ((object)o != null) return o;
            }
            if (!_placeholder || IsData(_type)) return null;
            // For any other type a missing asset comes back as a placeholder, where Unity's
            // Resources.Load returns null.
            return Placeholder(_path, _type);
        }

        static bool IsData(Type _type)
        {
            return typeof(TextAsset).IsAssignableFrom(_type) || typeof(ScriptableObject).IsAssignableFrom(_type);
        }

        static string FindFile(string _path)
        {
            string full = Path.Combine(Root, _path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(full);
            return Directory.GetFiles(dir, name + ".*").Where(f => Path.GetFileNameWithoutExtension(f) == name).OrderBy(f => f).FirstOrDefault();
        }

        static Object FromFile(string _file, string _path, Type _type)
        {
            string ext = Path.GetExtension(_file).ToLowerInvariant();
            string name = Path.GetFileName(_path);
            Object result = null;
            if (typeof(ScriptableObject).IsAssignableFrom(_type) && ext == ".json" && !_type.IsAbstract)
            {
                ScriptableObject so = (ScriptableObject)Activator.CreateInstance(_type, true);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(_file), so);
                so.name = name;
                so.Created();
                result = so;
            }
            else if (ext == ".json" && (_type == typeof(Object) || _type == typeof(ScriptableObject)))
            {
                result = null;
            }
            else if (text_ext.Contains(ext) && _type.IsAssignableFrom(typeof(TextAsset)))
            {
                result = new TextAsset(File.ReadAllBytes(_file));
            }
            else if (image_ext.Contains(ext) && (_type.IsAssignableFrom(typeof(Texture2D)) || _type == typeof(Sprite)))
            {
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(File.ReadAllBytes(_file));
                tex.name = name;
                result = _type == typeof(Sprite) ? (Object)Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : tex;
            }
            if ((object)result != null) result.name = name;
            return result;
        }

        internal static T Placeholder<T>(string _path) where T : Object { return (T)Placeholder(_path, typeof(T)); }

        internal static Object Placeholder(string _path, Type _type)
        {
            string name = Path.GetFileName(_path);
            Object o;
            if (_type == typeof(Object) || _type == typeof(GameObject)) o = Host.Asset(() => new GameObject(name));
            else if (typeof(Component).IsAssignableFrom(_type)) o = Host.Asset(() => new GameObject(name).AddComponent(_type));
            else if (_type == typeof(Sprite)) o = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
            else if (_type == typeof(Texture) || _type == typeof(Texture2D)) o = new Texture2D(2, 2);
            else if (_type.IsAbstract) return null;
            else o = (Object)Activator.CreateInstance(_type, true);
            o.name = name;
            placeholders.Add(o);
            return o;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}
