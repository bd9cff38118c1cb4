// Stand-in for the Unity engine, not the engine: UnityEngine.Mathf, float maths with Unity's rules.
using System;

namespace UnityEngine
{
    /// <summary>Float maths helpers; Lerp and InverseLerp clamp t to 0..1 as Unity's do.</summary>
    public static class Mathf
    {
        public const float PI = MathF.PI;
        public const float Deg2Rad = MathF.PI / 180f;

        public static float Sin(float f) => MathF.Sin(f);
        public static float Cos(float f) => MathF.Cos(f);
        public static float Pow(float f, float p) => MathF.Pow(f, p);
        public static float Log(float f, float p) => (float)Math.Log(f, p);
        public static float Log10(float f) => MathF.Log10(f);
        public static float Min(float a, float b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;

        /// <summary>Rounds half to even, as Unity does (2.5 gives 2).</summary>
        public static int RoundToInt(float f) => (int)Math.Round(f);

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float InverseLerp(float a, float b, float value) => a != b ? Clamp01((value - a) / (b - a)) : 0f;

        /// <summary>True when a and b differ by less than a millionth of the larger, or by a few denormals near zero.</summary>
        public static bool Approximately(float a, float b) => MathF.Abs(b - a) < Max(1e-6f * Max(MathF.Abs(a), MathF.Abs(b)), float.Epsilon * 8);

        /// <summary>Moves current towards target by at most maxDelta, never past it.</summary>
        public static float MoveTowards(float current, float target, float maxDelta)
        {
            if (MathF.Abs(target - current) <= maxDelta)
            {
                return target;
            }
            return current + (target >= current ? maxDelta : -maxDelta);
        }

        /// <summary>Wraps t into 0..length (also for negative t).</summary>
        public static float Repeat(float t, float length) => Clamp(t - MathF.Floor(t / length) * length, 0f, length);

        /// <summary>Bounces t between 0 and length.</summary>
        public static float PingPong(float t, float length)
        {
            t = Repeat(t, length * 2f);
            return length - MathF.Abs(t - length);
        }

        /// <summary>Smooth gradient noise in 0..1 along x; the same x always gives the same value.</summary>
        public static float PerlinNoise1D(float x)
        {
            var i = (int)MathF.Floor(x);
            var f = x - i;
            var u = f * f * f * (f * (f * 6f - 15f) + 10f);
            var n0 = Gradient(i) * f;
            var n1 = Gradient(i + 1) * (f - 1f);
            return 0.5f + n0 + (n1 - n0) * u;
        }

        // A hashed slope in -1..1 for each whole-number lattice point.
        private static float Gradient(int i)
        {
            var h = unchecked((uint)i * 0x9E3779B1u);
            h ^= h >> 15;
            h = unchecked(h * 0x85EBCA77u);
            h ^= h >> 13;
            return (h & 0xFFFF) / 32767.5f - 1f;
        }
    }
}
