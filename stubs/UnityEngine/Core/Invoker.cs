// Stand-in for MonoBehaviour.Invoke/InvokeRepeating: calls by method name on the loop's scaled clock.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds timed calls per script; Run, once a frame after Update, calls due ones by name and
    /// moves repeating ones on by their period.
    /// </summary>
    internal static class Invoker
    {
        class Entry
        {
            internal MonoBehaviour target;
            internal string method;
            internal float time;
            internal float repeat;
        }

        static readonly List<Entry> pending = new List<Entry>();

        internal static void Reset() { pending.Clear(); }

        internal static void Add(MonoBehaviour _target, string _method, float _time, float _repeat)
        {
            pending.Add(new Entry { target = _target, method = _method, time = Time.time + _time, repeat = _repeat });
        }

        internal static void Cancel(MonoBehaviour _target, string _method)
        {
            pending.RemoveAll(e => (object)e.target == _target && (_method == null || e.method == _method));
        }

        internal static bool IsInvoking(MonoBehaviour _target, string _method)
        {
            return pending.Exists(e => (object)e.target == _target && (_method == null || e.method == _method));
        }

        internal static void Run()
        {
            foreach (Entry e in pending.ToArray())
            {
                if (e.target.destroyed) { pending.Remove(e); continue; }
                if (Time.time < e.time || !e.target.gameObject.activeInHierarchy) continue;
                if (e.repeat > 0f) e.time += e.repeat;
                else pending.Remove(e);
                MessageTable.Call(e.target, e.method, null, false);
            }
        }
    }
}
