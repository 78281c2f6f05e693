// Stand-in for Mystery.Graphing.ComponentMonitorBase: the component that graphs another component's
// values. Nothing in src sets what it watches, so it watches and logs nothing.
using UnityEngine;

namespace Mystery.Graphing
{
    public abstract class ComponentMonitorBase : MonoBehaviour
    {
    }
}
