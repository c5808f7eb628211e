// Stand-in for the Unity engine: assets, devices and the application. The art is missing, so
// Resources hands out blank placeholders named after their path; audio sources and cameras keep
// their settings and render or play nothing.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Material : Object
    {
        public Color color { get; set; }
    }

    public class Renderer : Component
    {
        Material material;

        public bool enabled { get; set; } = true;
        public Material sharedMaterial
        {
            get => material ??= new Material { name = name };
            set => material = value;
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Never null: a path with no asset still gives a new object named after it, where Unity
        /// returns null.
        /// </summary>
        public static Object Load(string path) => new Object { name = path };

        public static T Load<T>(string path) where T : Object, new() => new T { name = path };
    }

    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;
        /// <summary>
        /// Fixed false; in Unity it is true while the source is playing.
        /// </summary>
        public bool isPlaying => false;
        // The stand-in's own: the clip last given to PlayOneShot.
        public AudioClip lastPlayedClip { get; set; }

        public void PlayOneShot(AudioClip clip) => lastPlayedClip = clip;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Any Camera in the scene, where Unity returns the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();

        public Matrix4x4 projectionMatrix { get; set; } = Matrix4x4.identity;

        /// <summary>
        /// Ignores the position: each ray starts at the camera and runs along its forward axis,
        /// where Unity casts through the given screen point.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position, transform.forward);

        // The camera looks along its forward axis; the projection maps what it sees to -1..1.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float[] view = { local.x, local.y, -local.z, 1f };
            float[] clip = new float[4];
            for (int row = 0; row < 4; row++)
            {
                for (int column = 0; column < 4; column++)
                {
                    clip[row] += projectionMatrix[row, column] * view[column];
                }
            }
            float w = clip[3] == 0f ? 1f : clip[3];
            return new Vector3((clip[0] / w + 1f) / 2f, (clip[1] / w + 1f) / 2f, local.z);
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 960 by 540, where Unity reports the real screen or window size.
        /// </summary>
        public static int width => 960;
        public static int height => 540;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class RenderSettings
    {
        public static Color ambientEquatorColor { get; set; }
    }

    public static class Application
    {
        // The stand-in's own: the addresses the game opened, in order, and whether it asked to quit.
        public static List<string> openedURLs { get; } = new List<string>();
        public static bool quitRequested { get; private set; }

        public static void OpenURL(string url) => openedURLs.Add(url);
        public static void Quit() => quitRequested = true;

        internal static void Restart()
        {
            openedURLs.Clear();
            quitRequested = false;
        }
    }

    // Kept in PlayerPrefs.json in the working folder and written on every change.
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;

        static string FilePath => Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.json");

        static Store Data => store ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();

        internal static void Reload() => store = null;

        static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));

        public static bool HasKey(string key) => Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Data.ints.TryGetValue(key, out int value) ? value : defaultValue;
        public static float GetFloat(string key, float defaultValue) => Data.floats.TryGetValue(key, out float value) ? value : defaultValue;
        public static string GetString(string key, string defaultValue) => Data.strings.TryGetValue(key, out string value) ? value : defaultValue;

        public static void SetInt(string key, int value) => Set(key, () => Data.ints[key] = value);
        public static void SetFloat(string key, float value) => Set(key, () => Data.floats[key] = value);
        public static void SetString(string key, string value) => Set(key, () => Data.strings[key] = value);

        static void Set(string key, System.Action write)
        {
            Data.ints.Remove(key);
            Data.floats.Remove(key);
            Data.strings.Remove(key);
            write();
            Save();
        }

        public static void DeleteAll()
        {
            store = new Store();
            Save();
        }
    }
}
