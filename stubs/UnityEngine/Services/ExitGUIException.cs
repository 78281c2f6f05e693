// Stand-in for UnityEngine.ExitGUIException: thrown by GUIUtility.ExitGUI.
using System;

namespace UnityEngine
{
    public sealed class ExitGUIException : Exception
    {
    }
}
