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
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float unscaledDeltaTime { get; private set; }
        public static float deltaTime => inFixed ? fixedDeltaTime : unscaledDeltaTime * timeScale;
        /// <summary>The unscaled length of one host frame.</summary>
        public static float frameTime => Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 60f;

        internal static void Reset()
        {
            time = realtimeSinceStartup = fixedAccumulator = 0;
            frameCount = 0; timeScale = 1; fixedDeltaTime = 0.02f; unscaledDeltaTime = 0; inFixed = false;
        }
        internal static void BeginFrame()
        {
            frameCount++;
            unscaledDeltaTime = frameTime;
            // realtimeSinceStartup advances by one nominal frame length each frame, not by the
            // wall clock as in Unity. Real-time waits therefore count host frames; at 60 frames
            // per second, 0.5 s takes 30 frames.
            realtimeSinceStartup += unscaledDeltaTime;
            time += unscaledDeltaTime * timeScale;
            fixedAccumulator += unscaledDeltaTime * timeScale;
        }
        internal static bool ConsumeFixed()
        {
            if (fixedAccumulator + 1e-6f < fixedDeltaTime) return false;
            fixedAccumulator -= fixedDeltaTime;
            return true;
        }
    }

    public enum KeyCode
    {
        None = 0, Space = 32,
        A = 97, D = 100, E = 101, I = 105, J = 106, K = 107, L = 108, O = 111, P = 112, Q = 113, R = 114, S = 115, W = 119,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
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
        public static bool GetMouseButtonDown(int b) => mouseNow[b] && !mouseBefore[b];
    }

    public enum RuntimePlatform { LinuxPlayer = 13, WebGLPlayer = 17 }
    public enum FullScreenMode { FullScreenWindow = 1, Windowed = 3 }
    public enum CursorMode { ForceSoftware = 1 }

    public static class Application
    {
        /// <summary>Host hook: the folder that stands for the install folder.</summary>
        public static string dataPath { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-data");
        /// <summary>
        /// The platform is always LinuxPlayer here, whatever the host runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>The URLs the game asked to open.</summary>
        public static readonly List<string> OpenedURLs = new List<string>();
        /// <summary>
        /// The URL is only recorded in OpenedURLs; unlike Unity, nothing is opened.
        /// </summary>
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
        /// <summary>
        /// Always reports 1920×1200 at 60 Hz, rather than the display's real mode.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1200, refreshRate = 60 };
        /// <summary>
        /// The refresh rate is ignored here.
        /// </summary>
        public static void SetResolution(int w, int h, FullScreenMode mode, int refresh) { width = w; height = h; fullScreenMode = mode; }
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
            if (Engine.EchoLog) Console.Error.WriteLine(kind + m);
        }
        public static void Log(object message) => Add("", message);
        public static void LogError(object message) => Add("error: ", message);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
