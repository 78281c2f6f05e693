// Stand-in for Mystery.Graphing.GraphConsole: a named graph that keeps the last 256 values logged
// to each of its series (one series per colour, in the order first logged). It draws nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Mystery.Graphing
{
    public class GraphConsole : IGraphConsole
    {
        public const int MaxValues = 256;

        private readonly List<Color> colors = new List<Color>();
        private readonly List<List<float>> series = new List<List<float>>();

        public GraphConsole(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public IReadOnlyList<Color> Colors
        {
            get { return colors; }
        }

        // The values logged to that colour's series, oldest first (empty if none).
        public IReadOnlyList<float> GetValues(Color color)
        {
            int index = IndexOf(color);
            return index >= 0 ? series[index] : new List<float>();
        }

        public void Add(Color color, float value)
        {
            int index = IndexOf(color);
            if (index < 0)
            {
                colors.Add(color);
                series.Add(new List<float>());
                index = colors.Count - 1;
            }
            List<float> values = series[index];
            if (values.Count == MaxValues)
            {
                values.RemoveAt(0);
            }
            values.Add(value);
        }

        private int IndexOf(Color color)
        {
            for (int i = 0; i < colors.Count; i++)
            {
                Color c = colors[i];
                if (c.r == color.r && c.g == color.g && c.b == color.b && c.a == color.a)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
