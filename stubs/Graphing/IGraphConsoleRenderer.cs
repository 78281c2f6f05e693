// Stand-in for Mystery.Graphing.IGraphConsoleRenderer: the component that shows a graph, the one
// its subclass's LoadGraph gives. It draws nothing: each frame it loads the graph, which Graph
// then answers.
using UnityEngine;

namespace Mystery.Graphing
{
    public abstract class IGraphConsoleRenderer : MonoBehaviour
    {
        public IGraphConsole Graph { get; private set; }

        protected abstract IGraphConsole LoadGraph();

        private void Update()
        {
            Graph = LoadGraph();
        }
    }
}
