// Stand-in for Unity's coroutines: each StartCoroutine runs at once to its first yield, then resumes
// where Unity would (null: next Update; WaitForSeconds: scaled time; WaitForFixedUpdate: after the
// fixed step; WaitForEndOfFrame: end of the frame; a nested IEnumerator, Coroutine or AsyncOperation:
// when it ends; a WWW: on a later frame once it is done). Deactivating or destroying the owner's
// GameObject stops them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string method_name;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool finished;
        internal object waiting_on;
        internal float resume_time;
        internal int yield_frame;
    }

    internal static class Coroutines
    {
        internal enum Phase { UPDATE, FIXED, END_OF_FRAME }

        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static void Reset() { running.Clear(); }

        internal static Coroutine Start(MonoBehaviour _owner, IEnumerator _routine, string _name)
        {
            if (_routine == null) throw new NullReferenceException("routine is null");
            if (!_owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + _owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = _owner, root = _routine, method_name = _name };
            c.stack.Push(_routine);
            running.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(MonoBehaviour _owner, Coroutine _c)
        {
            if (_c != null && _c.owner == (object)_owner) Finish(_c);
        }

        internal static void Stop(MonoBehaviour _owner, IEnumerator _routine)
        {
            foreach (Coroutine c in running.ToArray())
                if ((object)c.owner == _owner && c.root == _routine) Finish(c);
        }

        internal static void Stop(MonoBehaviour _owner, string _name)
        {
            foreach (Coroutine c in running.ToArray())
                if ((object)c.owner == _owner && c.method_name == _name) Finish(c);
        }

        internal static void StopAll(MonoBehaviour _owner)
        {
            foreach (Coroutine c in running.ToArray())
                if ((object)c.owner == _owner) Finish(c);
        }

        internal static void StopAllOn(GameObject _go)
        {
            foreach (Coroutine c in running.ToArray())
                if ((object)c.owner.owner == _go) Finish(c);
        }

        static void Finish(Coroutine _c)
        {
            _c.finished = true;
            running.Remove(_c);
        }

        // Runs the coroutines whose wait ends at this point of the frame.
        internal static void Run(Phase _phase)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.finished) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
                if (Ready(c, _phase)) Advance(c);
            }
        }

        static bool Ready(Coroutine _c, Phase _phase)
        {
            object w = _c.waiting_on;
            if (w is WaitForEndOfFrame) return _phase == Phase.END_OF_FRAME;
            if (w is WaitForFixedUpdate) return _phase == Phase.FIXED;
            if (_phase != Phase.UPDATE) return false;
            if (Time.frameCount <= _c.yield_frame) return false;
            if (w is WaitForSeconds) return Time.time >= _c.resume_time;
            if (w is Coroutine) return ((Coroutine)w).finished;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (w is WWW) return !((WWW)w).keepWaiting;
            return true;
        }

        static void Advance(Coroutine _c)
        {
            while (!_c.finished)
            {
                IEnumerator top = _c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Host.ReportException(e, _c.owner);
                    Finish(_c);
                    return;
                }
                if (_c.finished) return;
                if (!more)
                {
                    _c.stack.Pop();
                    if (_c.stack.Count == 0) { Finish(_c); return; }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator && !(current is WWW))
                {
                    _c.stack.Push((IEnumerator)current);
                    continue;
                }
                Wait(_c, current);
                return;
            }
        }

        static void Wait(Coroutine _c, object _on)
        {
            _c.waiting_on = _on;
            _c.yield_frame = Time.frameCount;
            if (_on is WaitForSeconds) _c.resume_time = Time.time + ((WaitForSeconds)_on).seconds;
        }
    }
}
