// Stand-in for Steamworks.Callback<T>: Create(handler) registers a handler for callbacks of type T
// for the rest of the process. The stand-in SteamUserStats sends its callbacks at once, from inside
// the call that causes them (src never calls SteamAPI.RunCallbacks), to every registered handler.
// Host.Reset drops the registrations.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public sealed class Callback<T> where T : struct
    {
        public delegate void DispatchDelegate(T param);

        private static readonly List<Callback<T>> registered = new List<Callback<T>>();

        private readonly DispatchDelegate handler;

        static Callback()
        {
            Host.Resetting += () => registered.Clear();
        }

        private Callback(DispatchDelegate handler)
        {
            this.handler = handler;
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            Callback<T> callback = new Callback<T>(func);
            registered.Add(callback);
            return callback;
        }

        internal static void Send(T param)
        {
            foreach (Callback<T> callback in registered.ToArray())
            {
                callback.handler(param);
            }
        }
    }
}
