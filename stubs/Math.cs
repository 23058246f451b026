// Stand-in for the game engine (UnityEngine): vectors, rotations about z, maths helpers, random
// numbers, colours, rectangles and bounds. Written from the scripts' calls.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => a + (b - a) * Mathf.Clamp01(t);
        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;

        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            Vector2 gap = target - current;
            float d = gap.magnitude;
            return d <= maxDistanceDelta || d == 0 ? target : current + gap * (maxDistanceDelta / d);
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one => new Vector3(1, 1, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
    }

    /// <summary>A rotation; only rotations about z are modelled, as the scripts use no other.</summary>
    public struct Quaternion
    {
        public float z, w;
        public static Quaternion identity => new Quaternion { w = 1 };

        /// <summary>
        /// Euler ignores its x and y arguments and builds only the z rotation, unlike Unity, which
        /// combines all three angles.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            float half = z * Mathf.PI / 360f;
            return new Quaternion { z = MathF.Sin(half), w = MathF.Cos(half) };
        }

        public Vector3 eulerAngles
        {
            get
            {
                float deg = MathF.Atan2(2 * w * z, 1 - 2 * z * z) * 180f / Mathf.PI;
                return new Vector3(0, 0, deg < 0 ? deg + 360 : deg);
            }
        }

        static float Dot(Quaternion a, Quaternion b) => a.z * b.z + a.w * b.w;

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            float s = Dot(a, b) < 0 ? -1 : 1;
            float z = a.z + (s * b.z - a.z) * t, w = a.w + (s * b.w - a.w) * t;
            float n = MathF.Sqrt(z * z + w * w);
            return new Quaternion { z = z / n, w = w / n };
        }

        public static float Angle(Quaternion a, Quaternion b) =>
            2 * MathF.Acos(Math.Min(Math.Abs(Dot(a, b)), 1)) * 180f / Mathf.PI;
    }

    public static class Mathf
    {
        public const float PI = MathF.PI;
        public static float Sin(float f) => MathF.Sin(f);
        public static float Cos(float f) => MathF.Cos(f);
        public static float Abs(float f) => Math.Abs(f);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Ceil(float f) => MathF.Ceiling(f);
        public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
        public static float Clamp01(float t) => t < 0 ? 0 : t > 1 ? 1 : t;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float MoveTowards(float current, float target, float maxDelta) =>
            Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
    }

    public static class Random
    {
        static System.Random rng = new System.Random();

        /// <summary>Seeds the generator, so a test sees the same numbers each run.</summary>
        public static void InitState(int seed) => rng = new System.Random(seed);

        /// <summary>A float in [min, max].</summary>
        public static float Range(float min, float max) => min + (max - min) * (float)rng.NextDouble();
        /// <summary>An int in [min, max).</summary>
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = rng.NextDouble() * 2 * Math.PI, r = Math.Sqrt(rng.NextDouble());
                return new Vector2((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)));
            }
        }

        /// <summary>
        /// Only a random angle about z comes back here, whereas Unity's Random.rotation is a
        /// uniformly random rotation in three dimensions.
        /// </summary>
        public static Quaternion rotation => Quaternion.Euler(0, 0, Range(0f, 360f));
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public bool Contains(Vector2 p) => p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

        public void Encapsulate(Bounds b)
        {
            Vector3 min = Min(center - size * 0.5f, b.center - b.size * 0.5f);
            Vector3 max = Max(center + size * 0.5f, b.center + b.size * 0.5f);
            center = (min + max) * 0.5f;
            size = max - min;
        }

        static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
        static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }
}
