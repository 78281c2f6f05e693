// Stand-in for UnityEngine.Events.UnityEventBase: keeps the runtime listeners of an event in order;
// no persistent (serialized) calls.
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

        // A copy of the listeners as they stand, so a listener may add or remove listeners while the
        // event runs.
        protected Delegate[] Snapshot()
        {
            return Listeners().ToArray();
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
