// Stand-in for UnityEngine's built-in components and services the game uses: camera and canvas, sprites,
// 2D bodies and contacts, particles, audio, vibration, Resources with TextAsset, PlayerPrefs kept in a
// file, WWW as a real GET, and the editor attributes. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// Returns whatever Camera FindObjectOfType finds, with no tag check; Unity's Camera.main
        /// gives only an enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return FindObjectOfType<Camera>(); } }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public bool simulated = true;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public struct ContactPoint2D
    {
        public Vector2 normal;
    }

    public class Collision2D
    {
        public Collision2D(GameObject other, Vector2 normal)
        {
            gameObject = other;
            contacts = new[] { new ContactPoint2D { normal = normal } };
        }

        public GameObject gameObject { get; private set; }
        public ContactPoint2D[] contacts { get; private set; }
    }

    public class ParticleSystem : Component
    {
        public float startLifetime = 1f;
        public void Play() { }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void Play() { Debug.Log("sound " + (clip == null ? "none" : clip.name)); }
    }

    public static class Handheld
    {
        public static void Vibrate() { Console.WriteLine("vibrate"); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>Loads text assets from the Resources folder beside the build, by name without extension.</summary>
    public static class Resources
    {
        /// <summary>
        /// Only TextAsset loads, from a file on disk matched by name with any extension; other
        /// types give null here, while Unity loads any asset type built into Resources.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null || typeof(T) != typeof(TextAsset)) return null;
            return new TextAsset { name = path, text = File.ReadAllText(file) } as T;
        }
    }

    public static class RectTransformUtility
    {
        private static readonly Vector2 screenCentre = new Vector2(540, 960);
        private const float pixelsPerUnit = 100f;

        /// <summary>
        /// Ignores the camera and scales by a fixed 100 pixels per unit about a fixed centre, so
        /// world (1, 2) gives screen (640, 1160); Unity projects through the given camera.
        /// </summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return screenCentre + (Vector2)worldPoint * pixelsPerUnit;
        }

        /// <summary>
        /// Always returns true and ignores the camera and the rect's size, pivot and rotation;
        /// Unity returns false when the point misses the rectangle's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - screenCentre - (Vector2)rect.position;
            return true;
        }
    }

    /// <summary>
    /// Kept in a JSON file so that a later start sees this one's state: the file named by the environment
    /// variable PLAYERPREFS_FILE, else playerprefs.json in the user's local application data folder.
    /// </summary>
    public static class PlayerPrefs
    {
        public static string filePath = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game", "playerprefs.json");

        private static Dictionary<string, JsonElement> values;
        private static string loadedFrom;

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null || loadedFrom != filePath)
                {
                    loadedFrom = filePath;
                    string saved = File.Exists(filePath) ? File.ReadAllText(filePath) : "";
                    values = saved.Trim().Length > 0
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(saved)
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, JsonSerializer.SerializeToElement(value)); }
        public static void SetString(string key, string value) { Set(key, JsonSerializer.SerializeToElement(value)); }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        private static void Set(string key, JsonElement value)
        {
            // Each set writes the file at once; Unity keeps changes in memory until Save or quit.
            Values[key] = value;
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filePath)));
            File.WriteAllText(filePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    /// <summary>A GET of an http(s) or file address; yielding it in a coroutine waits until it is done.</summary>
    public class WWW
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly Task<string> request;

        public WWW(string url)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) request = Task.FromException<string>(new ArgumentException("bad address " + url));
            else if (uri.IsFile) request = ReadFile(uri.LocalPath);
            else request = client.GetStringAsync(uri);
        }

        private static Task<string> ReadFile(string path)
        {
            try { return Task.FromResult(File.ReadAllText(path)); }
            catch (Exception e) { return Task.FromException<string>(e); }
        }

        public bool isDone { get { return request.IsCompleted; } }
        public string text { get { return request.Status == TaskStatus.RanToCompletion ? request.Result : ""; } }
        public string error { get { return request.IsFaulted ? request.Exception.InnerException.Message : null; } }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
}
