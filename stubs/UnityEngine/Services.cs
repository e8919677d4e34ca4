// Stand-in of the Unity engine: sprites, camera, input, time, logging, gizmos and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// A named blank placeholder: nothing is drawn.
    /// </summary>
    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public bool enabled { get; set; } = true;
        public Color color { get; set; }
    }

    /// <summary>
    /// Screen pixels map to world units by a fixed scale around the camera's position, which is
    /// the centre of an 800 by 600 screen.
    /// </summary>
    public class Camera : Behaviour
    {
        const float PixelsPerUnit = 50, Width = 800, Height = 600;

        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3(
            (p.x - Width / 2) / PixelsPerUnit, (p.y - Height / 2) / PixelsPerUnit, p.z);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            return new Vector3(d.x * PixelsPerUnit + Width / 2, d.y * PixelsPerUnit + Height / 2, d.z);
        }
    }

    public static class Input
    {
        internal static bool down, up;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButtonDown(int button) => button == 0 && down;

        public static bool GetMouseButtonUp(int button) => button == 0 && up;
    }

    public static class Time
    {
        // Every frame lasts the same.
        public static float deltaTime => 0.02f;
    }

    public static class Application
    {
        public static bool isPlaying => true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    /// <summary>
    /// Writes what is drawn as lines of text while the scene is described.
    /// </summary>
    public static class Gizmos
    {
        internal static StringBuilder output;

        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to)
            => output?.AppendLine($"gizmo line {from} -> {to} {color}");

        public static void DrawSphere(Vector3 center, float radius)
            => output?.AppendLine($"gizmo sphere {center} radius {radius:0.###} {color}");
    }

    /// <summary>
    /// Save writes the values to the file that Engine.Reset names, one key=value line each.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        static string file;

        internal static void Open(string path)
        {
            file = path;
            values.Clear();
            foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
            {
                string[] pair = line.Split('=');
                values[pair[0]] = int.Parse(pair[1]);
            }
        }

        public static void SetInt(string key, int value) => values[key] = value;

        public static int GetInt(string key, int defaultValue)
            => values.TryGetValue(key, out int value) ? value : defaultValue;

        public static void DeleteKey(string key) => values.Remove(key);

        public static void DeleteAll() => values.Clear();

        public static void Save() => File.WriteAllLines(file, values.Select(p => $"{p.Key}={p.Value}"));
    }
}
