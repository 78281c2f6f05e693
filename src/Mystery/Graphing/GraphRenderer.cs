/*
 * Hands the renderer base whatever GraphConsole is assigned, as is, which may be null.
 */
namespace Mystery.Graphing
{
    public class GraphRenderer : IGraphConsoleRenderer
    {
        /// <summary> graph to render </summary>
        public GraphConsole GraphConsole;

        protected override IGraphConsole LoadGraph()
        {
            return GraphConsole;
        }
    }
}
