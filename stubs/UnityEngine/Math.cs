// Stand-in for the Unity engine's value types and maths (namespace UnityEngine): vectors, rects,
// colours, bounds, Mathf and Random, with only the members that the project calls.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

        /// <summary>
        /// Any index other than 0 or 1 gives z, while Unity's indexer throws for an index outside 0
        /// to 2.
        /// </summary>
        public float this[int index] { get { return index == 0 ? x : index == 1 ? y : z; } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp01(t); }
        public static float Distance(Vector3 a, Vector3 b) { Vector3 d = a - b; return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        // A rect of negative size holds no point.
        public bool Contains(Vector2 point) { return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height; }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Bounds
    {
        public Vector3 center, size;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

        public Vector3 min { get { return center - size * 0.5f; } }
        public Vector3 max { get { return center + size * 0.5f; } }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static float Abs(float f) { return Math.Abs(f); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Clamp01(float value) { return value < 0 ? 0 : value > 1 ? 1 : value; }
    }

    // Seeded, so runs repeat: InitState sets the seed.
    public static class Random
    {
        private static System.Random random = new System.Random(0);

        /// <summary>
        /// Numbers come from System.Random, so a seed gives a different sequence than the same seed
        /// gives in Unity.
        /// </summary>
        public static void InitState(int seed) { random = new System.Random(seed); }

        // The top is left out; an empty range gives min.
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }

        // The top is included.
        public static float Range(float min, float max) { return min + (max - min) * (random.Next(0x1000001) / (float)0x1000000); }
    }
}
