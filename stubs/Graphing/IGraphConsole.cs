// Stand-in for Mystery.Graphing.IGraphConsole: a named graph whose logged values a renderer reads,
// one series of values per colour (see GraphConsole).
using System.Collections.Generic;
using UnityEngine;

namespace Mystery.Graphing
{
    public interface IGraphConsole
    {
        string Name { get; }

        IReadOnlyList<Color> Colors { get; }

        IReadOnlyList<float> GetValues(Color color);
    }
}
