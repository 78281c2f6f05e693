// Stand-in for UnityEngine.SerializeField: marks a non-public field that Unity saves and loads.
using System;

namespace UnityEngine
{
    public sealed class SerializeField : Attribute
    {
    }
}
