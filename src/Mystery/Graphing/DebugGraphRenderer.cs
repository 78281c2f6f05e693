/*
 * Supplies the renderer base with a graph by name, searching DebugGraph's enumerated graphs for
 * the first whose Name equals GraphName, or null when none matches.
 */
using UnityEngine;

namespace Mystery.Graphing
{
    public class DebugGraphRenderer : IGraphConsoleRenderer
    {
        /// <summary>
        /// Defaults to "Double", the runtime type name of double.
        /// </summary>
        public string GraphName = typeof(double).Name;

        protected override IGraphConsole LoadGraph()
        {
            foreach (IGraphConsole gc in global::DebugGraph.GetGraphEnumerator())
            {
                if (gc.Name == GraphName)
                    return gc;
            }
            return null;
        }
    }
}
