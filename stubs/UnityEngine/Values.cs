// Stand-in for Unity's value types and static services (Vector2, Vector3, Color, Mathf, Random, Time,
// Input, PlayerPrefs, Screen, Application): not Unity.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        internal static Vector3 Unscale(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));

        static float Div(float a, float b) => b == 0 ? 0 : a / b;
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color blue => new Color(0, 0, 1);
        public static Color cyan => new Color(0, 1, 1);
        public static Color magenta => new Color(1, 0, 1);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
        public static Color white => new Color(1, 1, 1);

        public static Color Lerp(Color from, Color to, float t)
        {
            t = t < 0 ? 0 : t > 1 ? 1 : t;
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }

        /// <summary>
        /// Prints three components with up to two decimals and no alpha. Unity's Color.ToString
        /// prints RGBA with four components.
        /// </summary>
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", r, g, b);
    }

    public static class Mathf
    {
        public static float Abs(float f) => System.Math.Abs(f);
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed) => generator = new System.Random(seed);

        // The upper bound is excluded; Range(0, 0) gives 0.
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : generator.Next(minInclusive, maxExclusive);

        /// <summary>
        /// Unlike Unity, the maximum itself is never returned, because NextDouble stays below 1.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1;
        internal static float realtime;
    }

    public enum KeyCode
    {
        RightArrow = 275,
        LeftArrow = 276,
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> Down = new HashSet<KeyCode>(), Up = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => Down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => Up.Contains(key);
    }

    /// <summary>
    /// Kept in a plain file, one key a line, so that the values last from one start to the next.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>();
        static string filePath;

        internal static string Path
        {
            get => filePath;
            set
            {
                filePath = value;
                values.Clear();
                if (!File.Exists(value)) return;
                foreach (var line in File.ReadAllLines(value))
                {
                    var parts = line.Split('\t');
                    if (parts.Length != 3) continue;
                    values[parts[0]] = parts[1] == "int" ? int.Parse(parts[2], CultureInfo.InvariantCulture) : (object)float.Parse(parts[2], CultureInfo.InvariantCulture);
                }
            }
        }

        internal static IEnumerable<KeyValuePair<string, object>> All => values;

        public static int GetInt(string key) => values.TryGetValue(key, out var v) && v is int i ? i : 0;
        public static float GetFloat(string key) => values.TryGetValue(key, out var v) && v is float f ? f : 0;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);

        static void Set(string key, object value)
        {
            values[key] = value;
            if (filePath == null) return;
            var lines = new List<string>();
            foreach (var pair in values)
                lines.Add(pair.Key + "\t" + (pair.Value is int ? "int" : "float") + "\t" + string.Format(CultureInfo.InvariantCulture, "{0}", pair.Value));
            // The whole file is rewritten on every set. Unity writes PlayerPrefs on quit or on
            // PlayerPrefs.Save.
            File.WriteAllLines(filePath, lines);
        }
    }

    public static class Screen
    {
        public static int height { get; private set; } = 1920;

        /// <summary>
        /// The width and fullscreen arguments are ignored, and height takes the new value at once.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) => Screen.height = height;
    }

    public static class Application
    {
        /// <summary>
        /// Starts at 0 here, while Unity's default is -1. Setting it has no effect on any frame
        /// timing.
        /// </summary>
        public static int targetFrameRate { get; set; }
    }
}
