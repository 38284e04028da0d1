// Stand-in for the Unity engine (UnityEngine, .SceneManagement): scenes, preferences, resources, screen and log.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    // A load happens at the end of the frame: it destroys what DontDestroyOnLoad did not keep, then the host builds the scene.
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var operation = new AsyncOperation { sceneName = sceneName };
            Engine.asyncLoads.Add(operation);
            return operation;
        }

        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}

namespace UnityEngine
{
    // Loads once allowSceneActivation is true.
    public class AsyncOperation
    {
        internal string sceneName;
        /// <summary>
        /// Only the activation flag exists here, while Unity's AsyncOperation also reports progress
        /// and isDone.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
    }

    // In memory for the run.
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key) => values.TryGetValue(key, out var v) && v is int i ? i : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key) => values.TryGetValue(key, out var v) && v is string s ? s : "";
        public static void SetString(string key, string value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
    }

    // Sprites from Resources/<path>.png, clips from Resources/<path>.wav (beside the build), prefabs the host registered.
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject))
                return Engine.prefabs.TryGetValue(path, out var prefab) ? prefab as T : null;
            string file = Path.Combine(System.AppContext.BaseDirectory, "Resources", path + (typeof(T) == typeof(Sprite) ? ".png" : ".wav"));
            if (!loaded.TryGetValue(file, out var asset) && File.Exists(file))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                if (typeof(T) == typeof(Sprite))
                {
                    byte[] png = File.ReadAllBytes(file);
                    asset = new Sprite { name = name, rect = new Rect(0, 0, BigEndian(png, 16), BigEndian(png, 20)) };
                }
                else asset = new AudioClip { name = name };
                loaded[file] = asset;
            }
            return asset as T;
        }

        static int BigEndian(byte[] b, int at) => b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height can be set here, while in Unity they are read-only and change through
        /// Screen.SetResolution.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public static class Application
    {
        public static string persistentDataPath => Path.Combine(Path.GetTempPath(), "persistentData");
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Logs.Add(message?.ToString());
    }
}
