// Stand-in for UnityEngine.Random: one shared generator seeded at start; Range(int, int) excludes max,
// Range(float, float) includes both ends.
namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// Unity can reseed with Random.InitState or restore Random.state, but this stub offers
        /// neither, so a run's sequence cannot be replayed.
        /// </summary>
        static System.Random generator = new System.Random();

        // A float in 0..1 with both ends reachable.
        static float Unit()
        {
            return generator.Next(0, 16777217) / 16777216f;
        }

        public static int Range(int _min, int _max)
        {
            if (_min < _max)
            {
                return generator.Next(_min, _max);
            }
            if (_min > _max)
            {
                return _min - generator.Next(0, _min - _max);
            }
            return _min;
        }

        public static float Range(float _min, float _max)
        {
            return _min + (_max - _min) * Unit();
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Unit() * 2f - 1f, Unit() * 2f - 1f, Unit() * 2f - 1f);
                    if (p.sqrMagnitude <= 1f)
                    {
                        return p;
                    }
                }
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    Vector2 p = new Vector2(Unit() * 2f - 1f, Unit() * 2f - 1f);
                    if (p.sqrMagnitude <= 1f)
                    {
                        return p;
                    }
                }
            }
        }

        public static Color ColorHSV()
        {
            return Color.FromHSV(Unit(), Unit(), Unit());
        }
    }
}
