// Stand-in for the debug-graph library's global DebugGraph: Log and MultiLog add a value to the
// graph of that name (made on first use), Log to its white series, MultiLog to the series of the
// colour given; GetGraphEnumerator lists the graphs in the order made. It draws nothing. Host.Reset
// drops the graphs.
using System.Collections.Generic;
using Mystery.Graphing;
using UnityEngine;

public static class DebugGraph
{
    private static readonly List<GraphConsole> graphs = new List<GraphConsole>();

    static DebugGraph()
    {
        Host.Resetting += () => graphs.Clear();
    }

    public static void Log(string name, float value)
    {
        Graph(name).Add(Color.white, value);
    }

    public static void MultiLog(string name, Color color, float value)
    {
        Graph(name).Add(color, value);
    }

    public static IEnumerable<IGraphConsole> GetGraphEnumerator()
    {
        return graphs.ToArray();
    }

    private static GraphConsole Graph(string name)
    {
        foreach (GraphConsole graph in graphs)
        {
            if (graph.Name == name)
            {
                return graph;
            }
        }
        GraphConsole made = new GraphConsole(name);
        graphs.Add(made);
        return made;
    }
}
