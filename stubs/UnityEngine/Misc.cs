// Stands in for the rest of UnityEngine the game touches: Application, SystemInfo, Debug, PlayerPrefs,
// attributes, WWWForm, Input, Camera, Physics2D and 2D colliders, renderers, sprites, audio, Animator,
// Resources, plus UnityEngine.Android, UnityEngine.SceneManagement and an empty UnityEngine.Networking.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Portuguese = 28, Spanish = 34, Unknown = 42 }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.WindowsEditor;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static string version { get { return "1.0"; } }
        public static string unityVersion { get { return "2019.4.0f1"; } }
        public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor; } }
        /// <summary>Every URL opened since the last Engine.Reset (stand-in only).</summary>
        public static readonly List<string> openedUrls = new List<string>();
        public static void OpenURL(string url)
        {
            openedUrls.Add(url);
            Console.WriteLine("[OpenURL] " + url);
        }
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static string deviceModel { get { return "Console host"; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogFormat(string format, params object[] args) { Console.WriteLine(format, args); }
        public static void LogWarning(object message) { Console.WriteLine("[Warning] " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("[Error] " + message); }
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer = "";
    }

    /// <summary>Preferences in memory for the process.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) { return prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static float GetFloat(string key, float defaultValue = 0f) { return prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static void SetFloat(string key, float value) { prefs[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { prefs.Remove(key); }
        public static void DeleteAll() { prefs.Clear(); }
        public static void Save() { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    public abstract class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }

    public class WWWForm
    {
        public readonly Dictionary<string, object> fields = new Dictionary<string, object>();
        public void AddField(string fieldName, string value) { fields[fieldName] = value; }
        public void AddField(string fieldName, int i) { fields[fieldName] = i.ToString(); }
        public void AddBinaryData(string fieldName, byte[] contents) { fields[fieldName] = contents; }
    }

    /// <summary>The pointer: the host presses, moves and releases it (stand-in helpers).</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        static bool held;
        static int downFrame = -1, upFrame = -1;
        static GameObject pressed;

        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && downFrame == Time.frameCount; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && upFrame == Time.frameCount; }

        public static void PointerDown(Vector3 p)
        {
            mousePosition = p; held = true; downFrame = Time.frameCount + 1;
            var hit = Physics2D.OverlapPoint(p);
            pressed = hit ? hit.gameObject : null;
            if (pressed) pressed.SendMessage("OnMouseDown");
        }
        public static void PointerMove(Vector3 p)
        {
            mousePosition = p;
            if (held && pressed) pressed.SendMessage("OnMouseDrag");
        }
        public static void PointerUp(Vector3 p)
        {
            mousePosition = p; held = false; upFrame = Time.frameCount + 1;
            if (pressed) pressed.SendMessage("OnMouseUp");
            pressed = null;
        }
        internal static void Reset() { mousePosition = Vector3.zero; held = false; downFrame = upFrame = -1; pressed = null; }
    }

    /// <summary>Screen units are world units: the screen/world conversions keep the point.</summary>
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public static int NameToLayer(string name) { return Array.IndexOf(names, name); }
        public static int GetMask(params string[] layerNames) { return layerNames.Select(NameToLayer).Where(i => i >= 0).Sum(i => 1 << i); }
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        internal abstract bool Contains(Vector2 p);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override bool Contains(Vector2 p)
        {
            var s = transform.lossyScale;
            var c = transform.position + Vector3.Scale(s, offset);
            return Math.Abs(p.x - c.x) <= Math.Abs(size.x * s.x) / 2 && Math.Abs(p.y - c.y) <= Math.Abs(size.y * s.y) / 2;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override bool Contains(Vector2 p)
        {
            var s = transform.lossyScale;
            var c = transform.position + Vector3.Scale(s, offset);
            return Vector2.Distance(p, c) <= radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform { get { return collider ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider; }
    }

    /// <summary>Point queries: the active collider containing the point, topmost (smallest z) first.</summary>
    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = -1)
        {
            return new RaycastHit2D { collider = OverlapPoint(origin, layerMask) };
        }
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = -1)
        {
            return Object.FindObjectsOfType<Collider2D>()
                .Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Contains(point))
                .OrderBy(c => c.transform.position.z).FirstOrDefault();
        }
    }

    public class Material : Object
    {
    }

    public class Renderer : Component
    {
        [SerializeField] bool enabledFlag = true;
        public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
        public Material sharedMaterial;
        /// <summary>Stand-in: the same material as sharedMaterial (no per-renderer copy).</summary>
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    /// <summary>Blank placeholder art: a sprite is its name.</summary>
    public class Sprite : Object
    {
        public static Sprite Create(string name) { return new Sprite { name = name }; }
    }

    public class AudioClip : Object
    {
        public float length;
        public static AudioClip Create(string name, float length = 1f) { return new AudioClip { name = name, length = length }; }
    }

    /// <summary>Plays nothing; keeps what is playing so hosts and tests can see it.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute, loop;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip c) { }
    }

    /// <summary>Keeps the last state asked for.</summary>
    public class Animator : Behaviour
    {
        public string state;
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void Play(string stateName) { state = stateName; }
        public void SetTrigger(string name) { state = name; }
        public void SetBool(string name, bool value) { bools[name] = value; }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    /// <summary>Reads text assets from the Resources/ folder next to the program.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
                .FirstOrDefault(f => Path.ChangeExtension(Path.GetRelativePath(dir, f), null).Replace('\\', '/') == path) : null;
            if (file == null || !typeof(T).IsAssignableFrom(typeof(TextAsset))) return null;
            return new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) } as T;
        }
    }
}

namespace UnityEngine.Android
{
    /// <summary>Permissions: none granted until requested; a request grants it.</summary>
    public struct Permission
    {
        internal static readonly HashSet<string> granted = new HashSet<string>();
        public static bool HasUserAuthorizedPermission(string permission) { return granted.Contains(permission); }
        public static void RequestUserPermission(string permission) { granted.Add(permission); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    public static class SceneManager
    {
        static Scene active;
        public static Scene GetActiveScene() { return active; }
        /// <summary>Stand-in helper: the host says which scene is loaded.</summary>
        public static void SetActiveScene(int buildIndex, string name) { active = new Scene { buildIndex = buildIndex, name = name }; }
        /// <summary>Unloads the scene's objects (DontDestroyOnLoad ones stay) and records the request.</summary>
        public static void LoadScene(string sceneName) { Engine.UnloadScene(); active = new Scene { buildIndex = -1, name = sceneName }; }
        public static void LoadScene(int sceneBuildIndex) { Engine.UnloadScene(); active = new Scene { buildIndex = sceneBuildIndex, name = "" }; }
    }
}

namespace UnityEngine.Networking
{
    // Imported by the network code; nothing in it is used.
    static class NetworkingNamespace { }
}
