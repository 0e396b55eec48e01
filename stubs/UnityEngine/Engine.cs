// A stand-in for the Unity engine: the frame loop, time, input, resources, settings and the log.
// The host (the example, or a test) makes the scene's objects, calls Engine.Load once they exist,
// then Engine.Frame for every frame, pressing keys through Input.SetKey.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<IEnumerator> coroutines = new List<IEnumerator>();
        internal static readonly List<Object> destroyed = new List<Object>();
        private static bool loaded;

        // Drops the scene and its coroutines: what is made next is a new scene
        public static void Clear()
        {
            objects.Clear();
            coroutines.Clear();
            destroyed.Clear();
            loaded = false;
        }

        // The scene's objects exist: every script wakes
        public static void Load()
        {
            loaded = true;
            foreach (MonoBehaviour script in All<MonoBehaviour>())
            {
                Send(script, "Awake");
            }
        }

        // A script added once the scene is loaded wakes at once
        internal static void Awake(Component component)
        {
            if (loaded && component is MonoBehaviour script)
            {
                Send(script, "Awake");
            }
        }

        // One frame, in Unity's order
        public static void Frame()
        {
            Input.NextFrame();
            List<MonoBehaviour> scripts = All<MonoBehaviour>().Where(s => s.enabled && s.gameObject.activeInHierarchy).ToList();
            foreach (MonoBehaviour script in scripts.Where(s => !s.started))
            {
                script.started = true;
                Send(script, "Start");
            }
            foreach (MonoBehaviour script in scripts)
            {
                Send(script, "Update");
            }
            // The value a coroutine yields is never read, so a yielded WaitForSeconds or nested
            // coroutine resumes it on the next frame, where Unity would wait.
            foreach (IEnumerator routine in coroutines.ToList())
            {
                if (!routine.MoveNext())
                {
                    coroutines.Remove(routine);
                }
            }
            foreach (MonoBehaviour script in scripts)
            {
                Send(script, "LateUpdate");
            }
            foreach (Object o in destroyed.ToList())
            {
                Object.DestroyImmediate(o);
            }
            destroyed.Clear();
            foreach (AudioSource source in All<AudioSource>().Where(s => s.isPlaying))
            {
                source.Advance(Time.deltaTime);
            }
            foreach (GUIText text in All<GUIText>())
            {
                text.Print();
            }
        }

        internal static List<T> All<T>() where T : Component
        {
            return objects.SelectMany(o => o.components.OfType<T>()).ToList();
        }

        private static void Send(MonoBehaviour script, string message)
        {
            MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at a 60th of a second, whereas Unity's changes with each frame's real time.
        /// </summary>
        public static readonly float deltaTime = 1f / 60;
    }

    /// <summary>
    /// Only two of Unity's many key codes.
    /// </summary>
    public enum KeyCode { LeftArrow, RightArrow }

    // Keys by Unity's names: "a", "1", "return", "escape", "left", "right"
    public static class Input
    {
        private static readonly HashSet<string> held = new HashSet<string>();
        private static readonly HashSet<string> pressed = new HashSet<string>();
        private static readonly HashSet<string> down = new HashSet<string>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        // Pressed or released by the host; a key pressed is down in the next frame
        public static void SetKey(string key, bool hold)
        {
            if (hold && held.Add(key))
            {
                pressed.Add(key);
            }
            else if (!hold)
            {
                held.Remove(key);
            }
        }

        public static void SetAxis(string axis, float value)
        {
            axes[axis] = value;
        }

        internal static void NextFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }

        public static bool GetKey(string key) { return held.Contains(key); }

        public static bool GetKeyDown(string key) { return down.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return GetKeyDown(key.ToString().Replace("Arrow", "").ToLower()); }

        public static float GetAxis(string axis) { return axes.TryGetValue(axis, out float value) ? value : 0; }
    }

    public class UnityException : Exception { }

    public class TextAsset : Object
    {
        public string text;
    }

    // Loads from the Resources folder beside the program
    public static class Resources
    {
        /// <summary>
        /// Only TextAsset and GameObject load here; any other type gives null, whereas Unity loads
        /// assets of that type.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (type == typeof(TextAsset))
            {
                return File.Exists(file + ".txt") ? new TextAsset { name = path, text = File.ReadAllText(file + ".txt") } : null;
            }
            if (type != typeof(GameObject) || !File.Exists(file + ".obj"))
            {
                return null;
            }
            // A placeholder mesh: its "v" and "f" lines, for the collider
            List<Vector3> vertices = new List<Vector3>();
            List<int> triangles = new List<int>();
            foreach (string[] parts in File.ReadAllLines(file + ".obj").Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
            {
                if (parts.Length > 3 && parts[0] == "v")
                {
                    float[] v = parts.Skip(1).Select(p => float.Parse(p, CultureInfo.InvariantCulture)).ToArray();
                    vertices.Add(new Vector3(v[0], v[1], v[2]));
                }
                else if (parts.Length > 3 && parts[0] == "f")
                {
                    int[] f = parts.Skip(1).Select(p => int.Parse(p.Split('/')[0]) - 1).ToArray();
                    for (int i = 2; i < f.Length; i++)
                    {
                        triangles.AddRange(new[] { f[0], f[i - 1], f[i] });
                    }
                }
            }
            GameObject prefab = new GameObject(Path.GetFileName(path), false);
            MeshCollider collider = prefab.AddComponent<MeshCollider>();
            collider.vertices = vertices.ToArray();
            collider.triangles = triangles.ToArray();
            return prefab;
        }
    }

    // Kept in memory for as long as the program runs
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public static float GetFloat(string key) { return floats.TryGetValue(key, out float value) ? value : 0; }

        public static void SetFloat(string key, float value) { floats[key] = value; }
    }

    // Logs to the console; nothing is drawn
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogError(object message) { Console.Error.WriteLine(message); }

        public static void DrawRay(Vector3 start, Vector3 direction, Color color, float duration = 0) { }

        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }
}
