// Stand-in for Unity's Time, Input, Application, Screen, Cursor, Debug and Gizmos: time follows the
// host's frame loop, input answers from the key and mouse state the host sets between frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static bool inFixed;
        static float fixedAccumulator;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad => time;
        public static float fixedTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float unscaledDeltaTime { get; private set; }
        public static float deltaTime => inFixed ? fixedDeltaTime : unscaledDeltaTime * timeScale;
        public static float smoothDeltaTime => deltaTime;
        /// <summary>The unscaled length of one host frame.</summary>
        public static float frameTime => Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 60f;

        internal static void Reset()
        {
            time = unscaledTime = realtimeSinceStartup = fixedTime = fixedAccumulator = 0;
            frameCount = 0; timeScale = 1; fixedDeltaTime = 0.02f; unscaledDeltaTime = 0; inFixed = false;
        }
        internal static void BeginFrame()
        {
            frameCount++;
            unscaledDeltaTime = frameTime;
            unscaledTime += unscaledDeltaTime;
            realtimeSinceStartup += unscaledDeltaTime;
            time += unscaledDeltaTime * timeScale;
            fixedAccumulator += unscaledDeltaTime * timeScale;
        }
        internal static bool ConsumeFixed()
        {
            if (fixedAccumulator + 1e-6f < fixedDeltaTime) return false;
            fixedAccumulator -= fixedDeltaTime;
            fixedTime += fixedDeltaTime;
            return true;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        static readonly bool[] mouseHeld = new bool[3], mouseNow = new bool[3], mouseBefore = new bool[3];

        /// <summary>Host hook: press or release a key; the game sees it from the next frame on.</summary>
        public static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
        /// <summary>Host hook: press or release a mouse button.</summary>
        public static void SetMouseButton(int button, bool down) => mouseHeld[button] = down;
        public static Vector3 mousePosition { get; set; }

        internal static void Reset() { held.Clear(); now.Clear(); before.Clear(); Array.Clear(mouseHeld, 0, 3); Array.Clear(mouseNow, 0, 3); Array.Clear(mouseBefore, 0, 3); }
        internal static void BeginFrame()
        {
            before.Clear(); before.UnionWith(now);
            now.Clear(); now.UnionWith(held);
            for (int i = 0; i < 3; i++) { mouseBefore[i] = mouseNow[i]; mouseNow[i] = mouseHeld[i]; }
        }

        public static bool GetKey(KeyCode key) => now.Contains(key);
        public static bool GetKeyDown(KeyCode key) => now.Contains(key) && !before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !now.Contains(key) && before.Contains(key);
        public static bool GetMouseButton(int b) => mouseNow[b];
        public static bool GetMouseButtonDown(int b) => mouseNow[b] && !mouseBefore[b];
        public static bool GetMouseButtonUp(int b) => !mouseNow[b] && mouseBefore[b];
        public static bool anyKey => now.Count > 0;
        public static bool anyKeyDown { get { foreach (var k in now) if (!before.Contains(k)) return true; return false; } }
    }

    public enum RuntimePlatform { WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13, WebGLPlayer = 17 }
    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }
    public enum CursorMode { Auto = 0, ForceSoftware = 1 }

    public static class Application
    {
        /// <summary>Host hook: the folder that stands for the install folder.</summary>
        public static string dataPath { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-data");
        public static string persistentDataPath => dataPath;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; } = -1;
        public static bool isPlaying => true;
        /// <summary>The URLs the game asked to open.</summary>
        public static readonly List<string> OpenedURLs = new List<string>();
        public static void OpenURL(string url) => OpenedURLs.Add(url);
        public static void Quit() => Engine.QuitRequested = true;
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 800;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.Windowed;
        public static bool fullScreen => fullScreenMode != FullScreenMode.Windowed;
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1200, refreshRate = 60 };
        public static void SetResolution(int w, int h, FullScreenMode mode, int refresh) { width = w; height = h; fullScreenMode = mode; }
        public static void SetResolution(int w, int h, bool full) => SetResolution(w, h, full ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed, 60);
    }

    public static class Cursor
    {
        public static Texture2D current { get; private set; }
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => current = texture;
    }

    public static class Debug
    {
        static void Add(string kind, object m)
        {
            Engine.Log.Add(kind + m);
            if (Engine.EchoLog) Console.Error.WriteLine(kind + m);
        }
        public static void Log(object message) => Add("", message);
        public static void LogWarning(object message) => Add("warning: ", message);
        public static void LogError(object message) => Add("error: ", message);
        public static void LogException(Exception e) => Engine.Report(e, null, "");
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
