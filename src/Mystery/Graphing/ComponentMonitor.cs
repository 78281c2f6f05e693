/*
 * Declares a concrete, empty subclass of ComponentMonitorBase with no members of its own.
 */
using UnityEngine;

namespace Mystery.Graphing
{
    public class ComponentMonitor : ComponentMonitorBase
    {
    }
}
