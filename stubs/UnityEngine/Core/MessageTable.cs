// Stand-in for Unity's message dispatch: finds a script's method by name (any visibility, declared on
// the class or a base class) and calls it with no argument or with one. An exception is logged and
// the loop goes on, as in Unity.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class MessageTable
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();
        const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static MethodInfo[] Lookup(Type _type, string _name)
        {
            MethodInfo[] found;
            if (cache.TryGetValue((_type, _name), out found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = _type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(FLAGS))
                    if (m.Name == _name && m.GetParameters().Length <= 1 && !m.IsGenericMethod) list.Add(m);
                if (list.Count > 0) break;
            }
            found = list.ToArray();
            cache[(_type, _name)] = found;
            return found;
        }

        internal static bool Has(object _target, string _name) { return Lookup(_target.GetType(), _name).Length > 0; }

        // Calls the method; returns what it returned (or null). `_found` tells whether one was there.
        internal static object Call(object _target, string _name, object _arg, bool _passArgAlways, out bool _found)
        {
            MethodInfo[] methods = Lookup(_target.GetType(), _name);
            _found = methods.Length > 0;
            if (!_found) return null;
            MethodInfo m = Pick(methods, _arg);
            object[] args = m.GetParameters().Length == 0 ? null : new[] { Coerce(_arg, m.GetParameters()[0].ParameterType) };
            try
            {
                object result = m.Invoke(_target, args);
                IEnumerator_Start(_target, result, _name);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Host.ReportException(e.InnerException ?? e, _target as Object);
                return null;
            }
        }

        internal static object Call(object _target, string _name, object _arg, bool _passArgAlways)
        {
            bool found;
            return Call(_target, _name, _arg, _passArgAlways, out found);
        }

        // Messages of the player loop and physics that return IEnumerator run as coroutines, as in Unity.
        static void IEnumerator_Start(object _target, object _result, string _name)
        {
            MonoBehaviour mb = _target as MonoBehaviour;
            if (mb != null && _result is System.Collections.IEnumerator && Host.IsLoopMessage(_name))
                Coroutines.Start(mb, (System.Collections.IEnumerator)_result, _name);
        }

        static MethodInfo Pick(MethodInfo[] _methods, object _arg)
        {
            foreach (MethodInfo m in _methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (_arg != null && ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(_arg)) return m;
            }
            foreach (MethodInfo m in _methods)
                if (m.GetParameters().Length == 0) return m;
            return _methods[0];
        }

        static object Coerce(object _arg, Type _type)
        {
            if (_arg == null) return _type.IsValueType ? Activator.CreateInstance(_type) : null;
            if (_type.IsInstanceOfType(_arg)) return _arg;
            if (_arg is IConvertible && typeof(IConvertible).IsAssignableFrom(_type) && !_type.IsEnum) return Convert.ChangeType(_arg, _type);
            return _arg;
        }
    }
}
