// Stand-in for the maths helpers of Unity's engine API (Mathf, Random), written for this project.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        internal const float PI = (float)Math.PI;
        internal const float Deg2Rad = (float)(Math.PI / 180.0);
        internal const float Rad2Deg = (float)(180.0 / Math.PI);
        internal const float Infinity = float.PositiveInfinity;
        internal const float NegativeInfinity = float.NegativeInfinity;
        internal static readonly float Epsilon = float.Epsilon;

        public static float Abs(float f) => Math.Abs(f);
        internal static int Abs(int value) => Math.Abs(value);

        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);

        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
        // Halves round to the even neighbour, like Math.Round.
        public static int RoundToInt(float f) => (int)Math.Round(f);
        internal static float Floor(float f) => (float)Math.Floor(f);
        internal static float Ceil(float f) => (float)Math.Ceiling(f);
        internal static float Round(float f) => (float)Math.Round(f);

        public static float Clamp(float value, float min, float max)
        {
            if (value < min) value = min;
            else if (value > max) value = max;
            return value;
        }

        public static int Clamp(int value, int min, int max)
        {
            if (value < min) value = min;
            else if (value > max) value = max;
            return value;
        }

        internal static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        internal static float LerpUnclamped(float a, float b, float t) => a + (b - a) * t;
        internal static float InverseLerp(float a, float b, float value) => a != b ? Clamp01((value - a) / (b - a)) : 0f;

        internal static float Min(float a, float b) => a < b ? a : b;
        internal static float Max(float a, float b) => a > b ? a : b;
        internal static int Min(int a, int b) => a < b ? a : b;
        internal static int Max(int a, int b) => a > b ? a : b;
        internal static float Sign(float f) => f >= 0f ? 1f : -1f;

        internal static float Sin(float f) => (float)Math.Sin(f);
        internal static float Cos(float f) => (float)Math.Cos(f);
        internal static float Tan(float f) => (float)Math.Tan(f);
        internal static float Asin(float f) => (float)Math.Asin(f);
        internal static float Acos(float f) => (float)Math.Acos(f);
        internal static float Atan(float f) => (float)Math.Atan(f);
        internal static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
        internal static float Exp(float f) => (float)Math.Exp(f);
        internal static float Log(float f) => (float)Math.Log(f);
        internal static float Log10(float f) => (float)Math.Log10(f);

        internal static bool Approximately(float a, float b) =>
            Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8f);

        internal static float Repeat(float t, float length) => Clamp(t - (float)Math.Floor(t / length) * length, 0f, length);

        internal static float PingPong(float t, float length)
        {
            t = Repeat(t, length * 2f);
            return length - Math.Abs(t - length);
        }

        internal static float DeltaAngle(float current, float target)
        {
            float d = Repeat(target - current, 360f);
            if (d > 180f) d -= 360f;
            return d;
        }

        internal static float LerpAngle(float a, float b, float t) => a + DeltaAngle(a, b) * Clamp01(t);

        internal static float MoveTowards(float current, float target, float maxDelta) =>
            Math.Abs(target - current) <= maxDelta ? target : current + Sign(target - current) * maxDelta;

        internal static float SmoothStep(float from, float to, float t)
        {
            t = Clamp01(t);
            t = -2f * t * t * t + 3f * t * t;
            return to * t + from * (1f - t);
        }
    }

    public static class Random
    {
        private static System.Random rng = new System.Random(0);

        internal static void InitState(int seed) { rng = new System.Random(seed); }

        // In [0, 1], both ends included.
        public static float value => (float)(rng.Next() / (double)(int.MaxValue - 1));

        // Both ends included.
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * value;

        // max is excluded; gives min when max <= min.
        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive);
    }
}
