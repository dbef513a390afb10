// Stand-in for Unity's SceneManager: scenes are built by name from the host's scene list
// (Engine.Scenes); a load happens at the start of the next frame, as in Unity.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal readonly int handle;
        internal Scene(int handle) { this.handle = handle; }
        public string name => SceneManager.names.TryGetValue(handle, out var n) ? n : "";
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        internal static int activeHandle;
        static int next;
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> queue = new List<(string, LoadSceneMode, AsyncOperation)>();
        /// <summary>Every scene loaded so far, in order (for the host).</summary>
        public static readonly List<string> History = new List<string>();

        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void Reset() { names.Clear(); queue.Clear(); History.Clear(); activeHandle = 0; next = 0; names[0] = ""; }
        internal static int NewScene(string name) { names[++next] = name; return next; }

        public static Scene GetActiveScene() => new Scene(activeHandle);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => queue.Add((sceneName, mode, new AsyncOperation()));
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            // Progress reads 0.9 from the start, where Unity's climbs from 0 as the load runs.
            var op = new AsyncOperation { progress = 0.9f };
            queue.Add((sceneName, mode, op));
            return op;
        }

        internal static void ProcessLoads()
        {
            foreach (var item in queue.ToList())
            {
                queue.Remove(item);
                var old = GetActiveScene();
                History.Add(item.name);
                Engine.BuildScene(item.name, item.mode == LoadSceneMode.Additive);
                if (item.mode == LoadSceneMode.Single && old.handle != activeHandle) names.Remove(old.handle);
                item.op.Finish();
            }
        }

        internal static void RaiseLoaded(int handle, bool additive) => sceneLoaded?.Invoke(new Scene(handle), additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
    }
}
