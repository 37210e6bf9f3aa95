// The host's part of what Unity does: makes the main camera, builds a scene, runs the frame loop and
// turns input lines into pointer, button, text and app events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>Extra commands a scene adds ("name ARGS" usage -> handler of the words after the name).</summary>
    public static readonly Dictionary<string, Action<string[]>> Commands = new Dictionary<string, Action<string[]>>();
    /// <summary>Extra lines for `look` (e.g. the board).</summary>
    public static readonly List<Func<string>> Looks = new List<Func<string>>();
    const float FrameSeconds = 0.3f;

    static readonly Dictionary<string, Action<string[]>> scenes = new Dictionary<string, Action<string[]>>
    {
        { "gameplay", GameplayScene.Build }, { "payment", PaymentScene.Build }, { "menu", MenuScene.Build },
    };
    const string Help = "commands: press X Y | move X Y | release X Y | click PATH | type PATH TEXT | wait SECONDS | pause | resume | scene NAME [args] | look | quit";

    /// <summary>Resets the engine and builds the scene named by --scene (default gameplay).</summary>
    public static void Start(string[] args)
    {
        string scene = "gameplay";
        var rest = new List<string>();
        var platform = RuntimePlatform.WindowsEditor;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
            else if (args[i] == "--platform" && i + 1 < args.Length)
            {
                if (!Enum.TryParse(args[++i], true, out platform))
                    throw new ArgumentException("unknown platform " + args[i] + " (" + string.Join(", ", Enum.GetNames<RuntimePlatform>()) + ")");
            }
            else rest.Add(args[i]);
        }
        if (!scenes.ContainsKey(scene)) throw new ArgumentException("unknown scene " + scene + " (" + string.Join(", ", scenes.Keys) + ")");
        Engine.Reset();
        Application.platform = platform;
        Commands.Clear();
        Looks.Clear();
        Add<Camera>("Main Camera").tag = "MainCamera";
        scenes[scene](rest.ToArray());
        Engine.Run(FrameSeconds);
    }

    /// <summary>Reads commands until EOF or quit.</summary>
    public static void Loop(TextReader input)
    {
        string line;
        while ((line = input.ReadLine()) != null && line.Trim() != "quit") Execute(line);
    }

    /// <summary>Runs one command line and returns what it printed.</summary>
    public static string Execute(string line)
    {
        var old = Console.Out;
        var sw = new StringWriter();
        Console.SetOut(new Tee(old, sw));
        var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        try { Run(words); }
        catch (IndexOutOfRangeException) { Console.WriteLine("error: " + words[0] + " needs more words; " + HelpLine()); }
        catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        finally { Console.SetOut(old); }
        return sw.ToString();
    }

    static void Run(string[] w)
    {
        if (w.Length == 0) return;
        string[] a = w.Skip(1).ToArray();
        var custom = Commands.FirstOrDefault(c => c.Key.Split(' ')[0] == w[0]).Value;
        if (custom != null) custom(a);
        else switch (w[0])
        {
            case "press": Pointer(GameEnum.InputState.BEGIN, a); break;
            case "move": Pointer(GameEnum.InputState.MOVE, a); break;
            case "release": Pointer(GameEnum.InputState.END, a); break;
            case "click":
                var b = GameObject.Find(a[0])?.GetComponent<Button>();
                Console.WriteLine(b == null ? "no active button at " + a[0] : b.Click() ? "clicked " + a[0] : a[0] + " is not clickable");
                break;
            case "type":
                var f = GameObject.Find(a[0])?.GetComponent<InputField>();
                if (f == null) Console.WriteLine("no active input field at " + a[0]);
                else f.text = string.Join(" ", a.Skip(1));
                break;
            case "wait": Engine.Run(float.Parse(a[0], System.Globalization.CultureInfo.InvariantCulture)); return;
            case "pause": Engine.ApplicationPause(true); break;
            case "resume": Engine.ApplicationPause(false); break;
            case "scene": Start(new[] { "--scene", a[0] }.Concat(a.Skip(1)).ToArray()); return;
            case "look": Console.Write(Look()); return;
            case "quit": return;
            default: Console.WriteLine(HelpLine()); return;
        }
        Engine.Run(FrameSeconds);
    }

    static string HelpLine() { return Help + (Commands.Count == 0 ? "" : "; this scene: " + string.Join(" | ", Commands.Keys)); }

    /// <summary>Pointer at a world position: the engine's mouse messages, then the game's input controls.</summary>
    static void Pointer(GameEnum.InputState state, string[] a)
    {
        var c = System.Globalization.CultureInfo.InvariantCulture;
        var p = new Vector3(float.Parse(a[0], c), float.Parse(a[1], c), 0);
        if (state == GameEnum.InputState.BEGIN) Input.PointerDown(p);
        else if (state == GameEnum.InputState.MOVE) Input.PointerMove(p);
        else Input.PointerUp(p);
        var hit = Physics2D.OverlapPoint(p);
        foreach (var ctl in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().OfType<IGameInputControl>().ToList())
            ctl.UpdateInput(p, hit ? hit.gameObject : null, state);
    }

    /// <summary>The active texts and input fields with their paths, then the scene's own looks.</summary>
    public static string Look()
    {
        var sb = new StringBuilder();
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Text>()) sb.AppendLine(PathOf(t.transform) + ": " + t.text);
        foreach (var f in UnityEngine.Object.FindObjectsOfType<InputField>()) sb.AppendLine(PathOf(f.transform) + " [input]: " + f.text);
        foreach (var l in Looks.Select(f => f()).Where(l => l != "")) sb.AppendLine(l);
        return sb.ToString();
    }

    static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

    /// <summary>A new object under parent (a RectTransform one under a RectTransform, or if ui).</summary>
    public static GameObject Make(string name, Transform parent = null, bool ui = false)
    {
        var g = ui || parent is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        return g;
    }

    /// <summary>A new object carrying a new T; init (if given) sets its fields before its Awake, as a
    /// loaded scene's would be.</summary>
    public static T Add<T>(string name, Transform parent = null, bool ui = false, Action<T> init = null) where T : Component
    {
        var g = Make(name, parent, ui);
        if (init == null) return g.AddComponent<T>();
        g.SetActive(false);
        var c = g.AddComponent<T>();
        init(c);
        g.SetActive(true);
        return c;
    }

    /// <summary>The SoundController and the MusicController, each with its AudioSource. Sound clips are
    /// named after their fields; the music plays the named clips at their volumes, win and lose at theirs.</summary>
    public static void Audio(string[] music, float[] volumes, float winVolume, float loseVolume)
    {
        var sound = Add<SoundController>("SoundController");
        sound.audioSource = sound.gameObject.AddComponent<AudioSource>();
        foreach (var field in typeof(SoundController).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            field.SetValue(sound, AudioClip.Create(field.Name));

        var m = Add<MusicController>("MusicController");
        m.audioSource = m.gameObject.AddComponent<AudioSource>();
        m.musicClips = music.Select(n => AudioClip.Create(n)).ToArray();
        m.bg_Volume = volumes;
        m.Win = AudioClip.Create("win");
        m.Win_Volume = winVolume;
        m.Lose = AudioClip.Create("lose");
        m.Lose_Volume = loseVolume;
    }

    sealed class Tee : TextWriter
    {
        readonly TextWriter a, b;
        public Tee(TextWriter a, TextWriter b) { this.a = a; this.b = b; }
        public override Encoding Encoding { get { return a.Encoding; } }
        public override void Write(char value) { a.Write(value); b.Write(value); }
        public override void Write(string value) { a.Write(value); b.Write(value); }
    }
}
