// Stands in for the rest of UnityEngine the game touches: Application, SystemInfo, Debug, PlayerPrefs,
// attributes, WWWForm, Input, Camera, Physics2D and the box collider, renderers, sprites, audio,
// Resources, plus UnityEngine.Android, UnityEngine.SceneManagement and an empty UnityEngine.Networking.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxEditor = 16 }
    public enum SystemLanguage { English = 10 }

    public static class Application
    {
        /// <summary>
        /// A settable field, fixed at WindowsEditor until a host changes it, while Unity's
        /// Application.platform is read-only and reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.WindowsEditor;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static string version { get { return "1.0"; } }
        public static string unityVersion { get { return "2019.4.0f1"; } }
        /// <summary>Every URL opened since the last Engine.Reset (stand-in only).</summary>
        public static readonly List<string> openedUrls = new List<string>();
        /// <summary>
        /// Records and prints the URL instead of opening it, as Unity does.
        /// </summary>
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
        public static string GetString(string key, string defaultValue = "") { return prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static void DeleteKey(string key) { prefs.Remove(key); }
        public static void DeleteAll() { prefs.Clear(); }
        /// <summary>
        /// Does nothing, so preferences end with the process, while Unity writes them to disk here.
        /// </summary>
        public static void Save() { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public class WWWForm
    {
        /// <summary>
        /// These ignore their arguments, while Unity's WWWForm adds each field to the form data it
        /// sends.
        /// </summary>
        public void AddField(string fieldName, string value) { }
        public void AddField(string fieldName, int i) { }
        public void AddBinaryData(string fieldName, byte[] contents) { }
    }

    /// <summary>The pointer: the host presses, moves and releases it (stand-in helpers).</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        static GameObject pressed;

        public static void PointerDown(Vector3 p)
        {
            mousePosition = p;
            var hit = Physics2D.OverlapPoint(p);
            pressed = hit ? hit.gameObject : null;
            if (pressed) pressed.SendMessage("OnMouseDown");
        }
        public static void PointerMove(Vector3 p)
        {
            mousePosition = p;
            if (pressed) pressed.SendMessage("OnMouseDrag");
        }
        public static void PointerUp(Vector3 p)
        {
            mousePosition = p;
            if (pressed) pressed.SendMessage("OnMouseUp");
            pressed = null;
        }
        internal static void Reset() { mousePosition = Vector3.zero; pressed = null; }
    }

    /// <summary>Screen units are world units: the conversion keeps the point.</summary>
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
        }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        /// <summary>
        /// Knows only the built-in layer names listed, so any other name gives -1, while Unity also
        /// finds layers named in the project settings.
        /// </summary>
        public static int NameToLayer(string name) { return Array.IndexOf(names, name); }
    }

    public abstract class Collider2D : Behaviour
    {
        internal abstract bool Contains(Vector2 p);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override bool Contains(Vector2 p)
        {
            var s = transform.lossyScale;
            var c = transform.position;
            // The box is axis-aligned and centred on transform.position, ignoring rotation and
            // with no offset, while Unity's BoxCollider2D turns with its object and has an offset.
            return Math.Abs(p.x - c.x) <= Math.Abs(size.x * s.x) / 2 && Math.Abs(p.y - c.y) <= Math.Abs(size.y * s.y) / 2;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform { get { return collider ? collider.transform : null; } }
    }

    /// <summary>Point queries: the active collider containing the point, topmost (smallest z) first.</summary>
    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = -1)
        {
            // Direction and distance are ignored: only the origin point is tested, while Unity
            // casts a ray along the direction.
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
    }

    /// <summary>Blank placeholder art: a sprite is its name.</summary>
    public class Sprite : Object
    {
        public static Sprite Create(string name) { return new Sprite { name = name }; }
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name) { return new AudioClip { name = name }; }
    }

    /// <summary>Plays nothing; keeps what is playing so hosts and tests can see it.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute, loop;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop because nothing really plays, while in Unity it turns
        /// false when a clip that does not loop ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip c) { }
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
            // A type T that a TextAsset can't be assigned to always gives null, while Unity loads
            // any asset type found under a Resources folder.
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
    }

    public static class SceneManager
    {
        static Scene active;
        public static Scene GetActiveScene() { return active; }
        /// <summary>Stand-in helper: the host says which scene is loaded.</summary>
        public static void SetActiveScene(int buildIndex) { active = new Scene { buildIndex = buildIndex }; }
        /// <summary>Unloads the scene's objects (DontDestroyOnLoad ones stay) and records the request.</summary>
        public static void LoadScene(int sceneBuildIndex) { Engine.UnloadScene(); active = new Scene { buildIndex = sceneBuildIndex }; }
    }
}

namespace UnityEngine.Networking
{
    // Imported by the network code; nothing in it is used.
    static class NetworkingNamespace { }
}
