// Stand-in for SimplexNoise.Noise: real gradient noise, smooth and the same for the same input in
// every run (a fixed permutation table). It is lattice gradient noise (Perlin's construction:
// pseudo-random gradients at integer points, blended with a quintic fade), not the simplex grid.
// ScaledNoise samples it at the coordinates times scale and answers in 0..1 (0.5 on average), the
// range its callers read (IslandGenerator cuts below 0.2; IslandsManager reads 0..100 after * 100;
// IslandChunk uses it as a colour channel).
using System;

namespace SimplexNoise
{
    public static class Noise
    {
        // Gradients: 12 directions towards the edges of a cube (3D) and 8 directions of a square (2D).
        private static readonly int[,] gradients3 =
        {
            { 1, 1, 0 }, { -1, 1, 0 }, { 1, -1, 0 }, { -1, -1, 0 },
            { 1, 0, 1 }, { -1, 0, 1 }, { 1, 0, -1 }, { -1, 0, -1 },
            { 0, 1, 1 }, { 0, -1, 1 }, { 0, 1, -1 }, { 0, -1, -1 }
        };

        private static readonly float[,] gradients2 =
        {
            { 1f, 0f }, { -1f, 0f }, { 0f, 1f }, { 0f, -1f },
            { 0.70710678f, 0.70710678f }, { -0.70710678f, 0.70710678f },
            { 0.70710678f, -0.70710678f }, { -0.70710678f, -0.70710678f }
        };

        // Factors that bring each kind to about -1..1 (its largest values reach near that).
        private const float Normalize3 = 1.0f;
        private const float Normalize2 = 1.41421356f;

        private static readonly int[] permutation = BuildPermutation();

        public static float ScaledNoise(float x, float y, float z, float scale)
        {
            return ToUnit(Generate(x * scale, y * scale, z * scale) * Normalize3);
        }

        public static float ScaledNoise(float x, float y, float scale)
        {
            return ToUnit(Generate(x * scale, y * scale) * Normalize2);
        }

        private static float ToUnit(float value)
        {
            if (value < -1f)
            {
                value = -1f;
            }
            else if (value > 1f)
            {
                value = 1f;
            }
            return (value + 1f) * 0.5f;
        }

        private static float Generate(float x, float y, float z)
        {
            int xi = (int)Math.Floor(x);
            int yi = (int)Math.Floor(y);
            int zi = (int)Math.Floor(z);
            float xf = x - xi;
            float yf = y - yi;
            float zf = z - zi;
            float u = Fade(xf);
            float v = Fade(yf);
            float w = Fade(zf);

            float x00 = Lerp(Corner3(xi, yi, zi, xf, yf, zf), Corner3(xi + 1, yi, zi, xf - 1f, yf, zf), u);
            float x10 = Lerp(Corner3(xi, yi + 1, zi, xf, yf - 1f, zf), Corner3(xi + 1, yi + 1, zi, xf - 1f, yf - 1f, zf), u);
            float x01 = Lerp(Corner3(xi, yi, zi + 1, xf, yf, zf - 1f), Corner3(xi + 1, yi, zi + 1, xf - 1f, yf, zf - 1f), u);
            float x11 = Lerp(Corner3(xi, yi + 1, zi + 1, xf, yf - 1f, zf - 1f), Corner3(xi + 1, yi + 1, zi + 1, xf - 1f, yf - 1f, zf - 1f), u);
            return Lerp(Lerp(x00, x10, v), Lerp(x01, x11, v), w);
        }

        private static float Generate(float x, float y)
        {
            int xi = (int)Math.Floor(x);
            int yi = (int)Math.Floor(y);
            float xf = x - xi;
            float yf = y - yi;
            float u = Fade(xf);
            float v = Fade(yf);

            float y0 = Lerp(Corner2(xi, yi, xf, yf), Corner2(xi + 1, yi, xf - 1f, yf), u);
            float y1 = Lerp(Corner2(xi, yi + 1, xf, yf - 1f), Corner2(xi + 1, yi + 1, xf - 1f, yf - 1f), u);
            return Lerp(y0, y1, v);
        }

        // The dot product of a lattice corner's gradient with the offset from that corner.
        private static float Corner3(int xi, int yi, int zi, float dx, float dy, float dz)
        {
            int g = Hash(xi, yi, zi) % 12;
            return gradients3[g, 0] * dx + gradients3[g, 1] * dy + gradients3[g, 2] * dz;
        }

        private static float Corner2(int xi, int yi, float dx, float dy)
        {
            int g = Hash(xi, yi, 0) & 7;
            return gradients2[g, 0] * dx + gradients2[g, 1] * dy;
        }

        private static int Hash(int xi, int yi, int zi)
        {
            return permutation[(permutation[(permutation[xi & 255] + yi) & 255] + zi) & 255];
        }

        private static float Fade(float t)
        {
            return t * t * t * (t * (t * 6f - 15f) + 10f);
        }

        private static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        // 0..255 shuffled by a fixed xorshift sequence, so every run gets the same table.
        private static int[] BuildPermutation()
        {
            int[] table = new int[256];
            for (int i = 0; i < 256; i++)
            {
                table[i] = i;
            }
            uint state = 2463534242u;
            for (int i = 255; i > 0; i--)
            {
                state ^= state << 13;
                state ^= state >> 17;
                state ^= state << 5;
                int j = (int)(state % (uint)(i + 1));
                int swap = table[i];
                table[i] = table[j];
                table[j] = swap;
            }
            return table;
        }
    }
}
