// Stand-in for the Unity engine's value types and static services (not the engine itself): vectors,
// rotations, colours, time, randomness, input, logging and saved preferences, as the game calls them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's value types and static services, with just the members the game calls; the
    /// host sets the time and the pointer, and preferences are kept in a JSON file.
    /// </summary>
    public struct Vector2
    {
        public float x, y;
        public Vector2(float p_x, float p_y) { x = p_x; y = p_y; }
        public static implicit operator Vector3(Vector2 p_v) => new Vector3(p_v.x, p_v.y, 0);
        public static implicit operator Vector2(Vector3 p_v) => new Vector2(p_v.x, p_v.y);
        public override string ToString() => $"({x:0.##}, {y:0.##})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float p_x, float p_y, float p_z) { x = p_x; y = p_y; z = p_z; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);

        /// <summary>
        /// Any index other than 0 or 1 gives z in this stub, where Unity throws for an index
        /// outside 0 to 2.
        /// </summary>
        public float this[int p_index] => p_index == 0 ? x : p_index == 1 ? y : z;
        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => MathF.Sqrt(sqrMagnitude);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float p_x, float p_y, float p_z, float p_w) { x = p_x; y = p_y; z = p_z; w = p_w; }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        static Quaternion Axis(float p_x, float p_y, float p_z, float p_degrees)
        {
            float half = p_degrees * Mathf.Deg2Rad / 2, s = MathF.Sin(half);
            return new Quaternion(p_x * s, p_y * s, p_z * s, MathF.Cos(half));
        }

        // As in the engine: about z, then x, then y.
        public static Quaternion Euler(float p_x, float p_y, float p_z) => Axis(0, 1, 0, p_y) * Axis(1, 0, 0, p_x) * Axis(0, 0, 1, p_z);

        public Vector3 eulerAngles
        {
            get
            {
                float ax = MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1));
                float ay = MathF.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
                float az = MathF.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
                return new Vector3(Degrees(ax), Degrees(ay), Degrees(az));
            }
        }

        static float Degrees(float p_radians) => ((p_radians * Mathf.Rad2Deg) % 360 + 360) % 360;

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }

        public override string ToString() => eulerAngles.ToString();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float p_r, float p_g, float p_b, float p_a = 1) { r = p_r; g = p_g; b = p_b; a = p_a; }
        public static Color white => new Color(1, 1, 1);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);
        public override string ToString() => $"RGBA({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})";
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float p_x, float p_y, float p_width, float p_height) { x = p_x; y = p_y; width = p_width; height = p_height; }
        public bool Overlaps(Rect p_other) => p_other.x + p_other.width > x && p_other.x < x + width && p_other.y + p_other.height > y && p_other.y < y + height;
    }

    public static class Mathf
    {
        public const float PI = MathF.PI, Infinity = float.PositiveInfinity, Deg2Rad = PI / 180, Rad2Deg = 180 / PI;
        public static float Sin(float p_f) => MathF.Sin(p_f);
        public static float Max(float p_a, float p_b) => MathF.Max(p_a, p_b);
        public static float Min(float p_a, float p_b) => MathF.Min(p_a, p_b);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int p_seed) => random = new System.Random(p_seed);
        // The int max is left out; the float max is in.
        public static int Range(int p_min, int p_max) => p_max > p_min ? random.Next(p_min, p_max) : p_min;
        public static float Range(float p_min, float p_max) => p_min + (float)random.NextDouble() * (p_max - p_min);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Input
    {
        // Set by the host: the pointer's pixel on a 1600 x 900 screen, (0, 0) at the bottom left.
        public static Vector3 mousePosition;
    }

    public struct LayerMask
    {
        static readonly List<string> layers = new List<string> { "Default" };
        public int value;
        public static implicit operator int(LayerMask p_mask) => p_mask.value;
        public static implicit operator LayerMask(int p_value) => new LayerMask { value = p_value };

        // Each layer name gets its own index, and so its own bit, the first time it is asked for.
        public static int NameToLayer(string p_name)
        {
            // Unity returns -1 for a name that is not in the project's layer list; this stub never
            // does.
            if (!layers.Contains(p_name)) layers.Add(p_name);
            return layers.IndexOf(p_name);
        }

        public static int GetMask(params string[] p_names) => p_names.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));
        public override string ToString()
        {
            int mask = value;
            return string.Join("|", layers.Where((n, i) => (mask & 1 << i) != 0));
        }
    }

    public static class Debug
    {
        public static void Log(object p_message) => Console.WriteLine(p_message);
    }

    public static class Application
    {
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AthensSparta");
        public static void Quit() => Engine.quitRequested = true;
    }

    // Kept as a JSON file under Application.persistentDataPath.
    public static class PlayerPrefs
    {
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Read() =>
            System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, string>();

        public static string GetString(string p_key, string p_default = "") => Read().GetValueOrDefault(p_key, p_default);

        /// <summary>
        /// Unity keeps preferences in memory and writes them on Save or on quit; this stub reads
        /// and rewrites the whole file on every call.
        /// </summary>
        public static void SetString(string p_key, string p_value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[p_key] = p_value;
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(prefs));
        }
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string p_header) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string p_tooltip) { } }
    public class HideInInspector : Attribute { }
}
