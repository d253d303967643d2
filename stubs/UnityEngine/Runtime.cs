// Stand-in for Unity's runtime classes that the scripts call: Application, Time, Input, Screen,
// Resources, Debug, GUI, Event and the coroutine yields. Written from what src/ calls; not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// A fixed relative path in this stub, unlike Unity, which gives a per-platform user data
        /// folder.
        /// </summary>
        public static string persistentDataPath { get; internal set; } = "save";
        public static int loadedLevel => Engine.loadedIndex;
        public static string loadedLevelName => Engine.loadedName;
        public static void LoadLevel(string name) => Engine.RequestLoad(name);
        public static void LoadLevel(int index) => Engine.RequestLoad(Engine.SceneName(index));
        public static void Quit() => Engine.quitRequested = true;
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime => Engine.inFixedUpdate ? fixedDeltaTime : Engine.frameDelta;
        public static float fixedDeltaTime => Engine.FixedStep;
        public static float time => (float)Engine.time;
        public static float timeSinceLevelLoad => (float)(Engine.time - Engine.levelLoadTime);
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        public static bool fullScreen;
        public static bool showCursor = true;
    }

    public enum KeyCode { Tab, Escape, Z, K, F2, Menu }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
        public Vector2 position, deltaPosition;
        public float deltaTime;
    }

    // Fed by the host for the frame about to run.
    public static class Input
    {
        internal static Vector3 mouse;
        internal static readonly bool[] held = new bool[3], pressed = new bool[3], released = new bool[3];
        internal static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysPressed = new HashSet<KeyCode>();
        internal static readonly List<Touch> touches = new List<Touch>();

        public static Vector3 mousePosition => mouse;
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => pressed[button];
        public static bool GetMouseButtonUp(int button) => released[button];
        public static bool GetKey(KeyCode key) => keysHeld.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysPressed.Contains(key);
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];

        internal static void Clear()
        {
            Array.Clear(pressed); Array.Clear(released); Array.Clear(held);
            keysHeld.Clear(); keysPressed.Clear(); touches.Clear();
        }
    }

    public static class Resources
    {
        // A prefab registered under the path, else a text file, else a sound file in Resources.
        public static Object Load(string path)
        {
            GameObject prefab = Engine.Prefab(path);
            if (prefab) return prefab;
            string file = Path.Combine(Engine.resourcesPath, path);
            if (File.Exists(file + ".txt")) return new TextAsset(path, File.ReadAllText(file + ".txt"));
            return new[] { ".wav", ".ogg", ".mp3" }.Any(e => File.Exists(file + e)) ? new AudioClip(path) : null;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message?.ToString() ?? "Null");
        /// <summary>
        /// The text gets a "[warning] " prefix in the output, which Unity does not add to the
        /// message.
        /// </summary>
        public static void LogWarning(object message) => Engine.Print("[warning] " + message);
        /// <summary>
        /// Empty body: nothing is drawn, where Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public class Event
    {
        public Vector2 mousePosition;
        /// <summary>
        /// Always the same shared instance here, while Unity's Event.current is null outside OnGUI.
        /// </summary>
        public static Event current { get; internal set; } = new Event();
    }

    public static class GUI
    {
        public static void Label(Rect position, string text) => Engine.guiLabels.Add(text);
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }
}
