// Stand-in for the Unity engine (UnityEngine): Random, Debug, Time, Input, PlayerPrefs and Application.
// The host (the example or a test) sets the input and the saved-data file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random();

        public static void InitState(int seed) { rng = new System.Random(seed); }

        /// <summary>An int in [min, max): max is exclusive.</summary>
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);

        /// <summary>A float in [min, max]: max is inclusive.</summary>
        public static float Range(float min, float max) => min + (max - min) * (float)(rng.Next(0, (1 << 24) + 1) / (double)(1 << 24));
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);

        public static void LogError(object message)
        {
            Engine.Errors.Add(message?.ToString());
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception e)
        {
            Engine.Errors.Add(e.ToString());
            Console.Error.WriteLine("Error: " + e);
        }
    }

    public static class Time
    {
        public const float step = 0.02f;

        /// <summary>
        /// Always 0.02, the fixed step, unlike Unity, where deltaTime is the measured length of the
        /// last frame.
        /// </summary>
        public static float deltaTime => step;

        public static float fixedDeltaTime => step;

        /// <summary>Game time: the frames run so far × 0.02 s.</summary>
        public static float time => Engine.frameCount * step;
    }

    public enum KeyCode { None, Escape }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        private static bool touching;
        private static Vector2 touchPosition;
        private static KeyCode keyDown;

        public static Vector3 mousePosition;

        public static int touchCount => touching ? 1 : 0;

        /// <summary>
        /// The index is ignored, so any index gives the held touch, unlike Unity, which throws for
        /// an index outside touchCount.
        /// </summary>
        public static Touch GetTouch(int index) => new Touch { position = touchPosition };

        public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && key == keyDown;

        // Host side.
        public static void Hold(Vector2 position) { touching = true; touchPosition = position; }

        public static void Release() { touching = false; }

        public static void Press(KeyCode key) { keyDown = key; }

        internal static void EndFrame() { keyDown = KeyCode.None; }
    }

    /// <summary>Kept in memory; Save writes them, one `key=value` a line, to the file the host names.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private static string filePath;

        public static string FilePath
        {
            get => filePath;
            set
            {
                filePath = value;
                values.Clear();
                if (value == null || !File.Exists(value)) return;
                foreach (var line in File.ReadAllLines(value))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
                }
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
            => values.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : defaultValue;

        public static void SetInt(string key, int value) => values[key] = value.ToString(CultureInfo.InvariantCulture);

        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) ? v : defaultValue;

        public static void SetString(string key, string value) => values[key] = value;

        public static void DeleteAll() => values.Clear();

        public static void Save()
        {
            if (filePath == null) return;
            File.WriteAllLines(filePath, values.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Application
    {
        /// <summary>Sends OnApplicationQuit to every object; the host then ends.</summary>
        public static void Quit() => Engine.Quit();
    }
}
