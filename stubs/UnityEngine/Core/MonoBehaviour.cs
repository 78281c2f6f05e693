// Stand-in for UnityEngine.MonoBehaviour: the game's scripts. The loop (Host) calls their messages
// (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, physics messages)
// by name, as Unity does; coroutines and Invoke run on the loop's clock.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool enable_called;

        public bool useGUILayout { get; set; }

        public static void print(object _message) { Debug.Log(_message); }

        public Coroutine StartCoroutine(IEnumerator _routine) { return Coroutines.Start(this, _routine, null); }

        public Coroutine StartCoroutine(string _methodName) { return StartCoroutine(_methodName, null); }

        public Coroutine StartCoroutine(string _methodName, object _value)
        {
            object r = MessageTable.Call(this, _methodName, _value, true);
            IEnumerator routine = r as IEnumerator;
            if (routine == null)
            {
                Debug.LogError("Coroutine '" + _methodName + "' couldn't be started!");
                return null;
            }
            return Coroutines.Start(this, routine, _methodName);
        }

        public void StopCoroutine(Coroutine _routine) { Coroutines.Stop(this, _routine); }

        public void StopCoroutine(IEnumerator _routine) { Coroutines.Stop(this, _routine); }

        public void StopCoroutine(string _methodName) { Coroutines.Stop(this, _methodName); }

        public void StopAllCoroutines() { Coroutines.StopAll(this); }

        public void Invoke(string _methodName, float _time) { Invoker.Add(this, _methodName, _time, -1f); }

        public void InvokeRepeating(string _methodName, float _time, float _repeatRate) { Invoker.Add(this, _methodName, _time, _repeatRate); }

        public void CancelInvoke() { Invoker.Cancel(this, null); }

        public void CancelInvoke(string _methodName) { Invoker.Cancel(this, _methodName); }

        public bool IsInvoking() { return Invoker.IsInvoking(this, null); }

        public bool IsInvoking(string _methodName) { return Invoker.IsInvoking(this, _methodName); }
    }
}
