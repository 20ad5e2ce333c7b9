// Stand-in for the Unity engine: coroutine yields, Time, Debug, Application, PlayerPrefs, Input, GUI and audio.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { internal YieldInstruction() { } }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int waitFrame;
        internal double waitTime = -1;
        internal Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction { internal AsyncOperation() { } }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = Engine.FrameTime;
    }

    public static class Debug
    {
        /// <summary>
        /// Always false in this stub, as in a release build.
        /// </summary>
        public static bool isDebugBuild => false;
        /// <summary>
        /// Messages go to an in-memory list rather than to Unity's console.
        /// </summary>
        public static void Log(object message) => Engine.log.Add(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Engine.log.Add("Warning: " + (message?.ToString() ?? "Null"));
        public static void LogError(object message) => Engine.log.Add("Error: " + (message?.ToString() ?? "Null"));
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.CurrentDirectory, "save");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Only logs the URL; Unity opens it in a browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> prefs;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, int> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, int>();
                foreach (var (key, value) in ReadLines(FilePath))
                    if (int.TryParse(value, out int v)) prefs[key] = v;
                return prefs;
            }
        }

        internal static void Reload() => prefs = null;

        // The "key=value" lines of a data file (PlayerPrefs' and Social's); none if it is missing.
        internal static IEnumerable<(string key, string value)> ReadLines(string path)
        {
            if (!File.Exists(path)) yield break;
            foreach (var line in File.ReadAllLines(path))
            {
                int eq = line.LastIndexOf('=');
                if (eq > 0) yield return (line.Substring(0, eq), line.Substring(eq + 1));
            }
        }

        public static int GetInt(string key) => GetInt(key, 0);
        internal static int GetInt(string key, int defaultValue) => Prefs.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Prefs[key] = value;
        public static void Save() => File.WriteAllLines(FilePath, Prefs.Select(p => p.Key + "=" + p.Value));
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3 }

    public enum KeyCode { None = 0, K = 107 }

    public struct Touch
    {
        internal Touch(Vector2 position, TouchPhase phase) { this.position = position; this.phase = phase; }
        public Vector2 position { get; }
        public TouchPhase phase { get; }
    }

    public static class Input
    {
        internal static readonly List<Touch> touches = new List<Touch>();
        internal static readonly Dictionary<KeyCode, int> keyFrames = new Dictionary<KeyCode, int>();
        internal static int mouseFrame = -1;
        static Vector3 mouse;

        internal static void Reset() { touches.Clear(); keyFrames.Clear(); mouseFrame = -1; mouse = Vector3.zero; }
        internal static void PressMouse(Vector3 pos) { mouse = pos; mouseFrame = Engine.frame + 1; }

        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
        public static Vector3 mousePosition => mouse;
        /// <summary>
        /// Only button 0 is known here; any other button always gives false.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseFrame == Engine.frame;
        public static bool GetKeyDown(KeyCode key) => keyFrames.TryGetValue(key, out int f) && f == Engine.frame;
    }

    public static class GUI
    {
        public static bool enabled { get; set; } = true;
        /// <summary>
        /// Always false in this stub, so no button is ever clicked, whereas Unity returns true on
        /// the frame it is clicked.
        /// </summary>
        public static bool Button(Rect position, string text) => false;
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip() { }

        internal float clipLength;
        public float length => clipLength;
    }

    public sealed class AudioSource : Behaviour
    {
        internal AudioSource() { }

        AudioClip clipValue;
        bool loopValue;
        bool playOnAwake = true;
        [NonSerialized] internal bool playing;
        internal static string lastSound;

        public AudioClip clip { get => clipValue; set => clipValue = value; }
        public bool loop { get => loopValue; set => loopValue = value; }

        /// <summary>
        /// Only marks the source as playing when it has a clip; no sound is produced, and
        /// PlayOneShot just records the clip's name in lastSound.
        /// </summary>
        public void Play()
        {
            playing = clipValue != null;
        }

        public void Stop() => playing = false;

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null) lastSound = clip.name;
        }

        internal override void EnableChanged(bool on)
        {
            if (!on) playing = false;
            else if (playOnAwake && clipValue != null) Play();
        }
    }
}
