// Stand-in for Unity's yield instructions and AsyncOperation: what a coroutine may wait on. The loop
// (Coroutines) resumes each one at the point of the frame where Unity would.
using System;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float _seconds) { seconds = _seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : System.Collections.IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float _time) { until = Time.realtimeSinceStartup + _time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> _predicate) { predicate = _predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> _predicate) { predicate = _predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal float progress_value;
        internal bool done;
        internal Action on_activate;
        bool allow_activation = true;

        public bool isDone { get { return done; } }
        public float progress { get { return progress_value; } }
        public int priority { get; set; }

        public bool allowSceneActivation
        {
            get { return allow_activation; }
            set { allow_activation = value; }
        }

        /// <summary>
        /// A handler added after Finish has run is never called in this stub. Unity calls a handler
        /// at once when it is added to an operation that has already completed.
        /// </summary>
        public event Action<AsyncOperation> completed;

        internal void Finish()
        {
            progress_value = 1f;
            done = true;
            if (completed != null) completed(this);
        }
    }
}
