// Stand-in for the Unity engine: value types, assets, resources, audio and animator state,
// logging, the application folder and PlayerPrefs. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public float magnitude => (float)Math.Sqrt(x * x + y * y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color operator *(Color x, Color y) => new Color(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", r, g, b, a);
    }

    public static class Mathf
    {
        public static int Min(int a, int b) => Math.Min(a, b);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static int Max(int a, int b) => Math.Max(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        /// <summary>
        /// The result stays below max here; Unity's float Range can return max itself.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("log: " + message);
    }

    public enum RuntimePlatform { LinuxPlayer, WebGLPlayer }

    public static class Application
    {
        /// <summary>The save folder: the GAME_DATA_DIR environment setting, else a folder in the user's data.</summary>
        public static string persistentDataPath
        {
            get {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "compound-game");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        /// <summary>
        /// Always LinuxPlayer here, whatever the machine; Unity reports the platform it runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        /// <summary>There is no browser here: the URL is printed.</summary>
        public static void OpenURL(string url) => Console.WriteLine("url: " + url);
    }

    /// <summary>Kept in a file in persistentDataPath, read and written on each call.</summary>
    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");
        static Dictionary<string, string> Read() => File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();
        public static bool HasKey(string key) => Read().ContainsKey(key);
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Read().TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        public static void SetFloat(string key, float value)
        {
            var prefs = Read();
            prefs[key] = value.ToString(CultureInfo.InvariantCulture);
            // Each set writes the file at once; Unity keeps prefs in memory and writes them on
            // Save or on quit.
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            var o = new T();
            Engine.SetSerializedDefaults(o);
            return o;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    /// <summary>Loads from the Resources folder beside the program, by path without extension.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly Dictionary<Type, string[]> extensions = new Dictionary<Type, string[]> {
            [typeof(Sprite)] = new[] { ".png" },
            [typeof(AudioClip)] = new[] { ".wav", ".ogg" },
            [typeof(TextAsset)] = new[] { ".json", ".txt" },
        };

        public static T Load<T>(string path) where T : Object
        {
            string key = typeof(T).Name + ":" + path;
            if (!loaded.TryGetValue(key, out Object asset)) {
                string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                // A type missing from the extension table throws here, where Unity's
                // Resources.Load returns the asset or null.
                string file = Path.GetFileName(path) == "" ? null : extensions[typeof(T)].Select(e => basePath + e).FirstOrDefault(File.Exists);
                if (file != null) {
                    asset = Activator.CreateInstance<T>();
                    asset.name = Path.GetFileName(path);
                    if (asset is TextAsset text) text.text = File.ReadAllText(file);
                }
                loaded[key] = asset;
            }
            return (T)asset;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>The last clip played as a one-shot, for the host to show.</summary>
        public AudioClip lastOneShot { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, since no clip ever ends in this stub; Unity clears it
        /// when the clip finishes.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip oneShot) => lastOneShot = oneShot;
    }

    /// <summary>Keeps the parameters set; the host reads them back.</summary>
    public class Animator : Behaviour
    {
        public Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public List<string> triggers = new List<string>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
        public void SetTrigger(string name) => triggers.Add(name);
    }
}
