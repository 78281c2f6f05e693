// Stand-in for UnityEngine.ExecuteInEditMode: an editor hint. Named with the Attribute suffix so that
// both [ExecuteInEditMode] and [ExecuteInEditModeAttribute], which src writes, resolve to it.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditModeAttribute : Attribute
    {
    }
}
