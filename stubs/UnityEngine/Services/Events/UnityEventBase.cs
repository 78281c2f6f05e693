// Stand-in for UnityEngine.Events.UnityEventBase: keeps the runtime listeners of an event in order;
// no persistent (serialized) calls. As Unity does, a listener whose target UnityEngine.Object is
// destroyed is skipped.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized]
        private List<Delegate> listeners = new List<Delegate>();

        protected void AddCall(Delegate call)
        {
            if (call == null)
            {
                throw new ArgumentNullException("call");
            }
            Listeners().Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            Listeners().RemoveAll(d => d.Equals(call));
        }

        // The listeners as they stand (a copy, so a listener may add or remove listeners while the
        // event runs), each skipped if its target object is destroyed by the time its turn comes.
        protected IEnumerable<Delegate> Snapshot()
        {
            foreach (Delegate d in Listeners().ToArray())
            {
                Object target = d.Target as Object;
                if ((object)target == null || target != null) yield return d;
            }
        }

        public void RemoveAllListeners()
        {
            Listeners().Clear();
        }

        private List<Delegate> Listeners()
        {
            if (listeners == null)
            {
                listeners = new List<Delegate>();
            }
            return listeners;
        }
    }
}
