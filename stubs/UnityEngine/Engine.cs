// Stand-in for the Unity player loop (not a Unity API): the objects of the loaded scenes, the
// messages in Unity's order, the frame loop that a host steps, delayed Destroy, scene loading, and
// the blank placeholders that stand for what unwritten scenes and prefabs would hold.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal enum Phase { Update, Fixed, EndOfFrame }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly HashSet<GameObject> registered = new HashSet<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<(Object obj, float at)> timedDestroy = new List<(Object, float)>();
        static int building;

        /// <summary>The scenes the host can build, by name.</summary>
        public static readonly Dictionary<string, System.Action> Scenes = new Dictionary<string, System.Action>();
        /// <summary>Host hook: inspector values a class's scene and prefab objects hold (applied before blanks fill the rest).</summary>
        public static readonly Dictionary<Type, Action<Component>> Presets = new Dictionary<Type, Action<Component>>();
        /// <summary>Host hook: serialized fields that the scenes leave empty (None in the inspector); no blank fills them.</summary>
        public static readonly HashSet<FieldInfo> Unset = new HashSet<FieldInfo>();
        /// <summary>Exceptions thrown by scripts (logged and survived, as Unity does).</summary>
        public static readonly List<string> Errors = new List<string>();
        public static bool EchoLog;
        public static bool QuitRequested;

        /// <summary>Forgets every object and resets time, input and preferences state: a fresh player.</summary>
        public static void Reset()
        {
            foreach (var r in roots.ToList()) { try { DestroyNow(r); } catch (Exception) { } }
            foreach (var g in registered) g.destroyed = true;
            roots.Clear(); registered.Clear(); behaviours.Clear(); pendingDestroy.Clear(); timedDestroy.Clear();
            Errors.Clear(); QuitRequested = false; building = 0;
            Presets.Clear(); Scenes.Clear(); Unset.Clear();
            // Random is always seeded with 1 on reset, so runs repeat exactly, whereas Unity
            // starts from a different seed each time the player starts.
            Time.Reset(); Input.Reset(); PlayerPrefs.Reload(); Random.InitState(1);
            SceneManagement.SceneManager.Reset();
            Physics2D.queriesStartInColliders = true;
            Physics2D.Reset();
            Application.targetFrameRate = -1;
            Application.OpenedURLs.Clear();
            Audio.AudioMixer.shared.Clear();
            AudioSource.Played.Clear();
            Resources.Clear();
            Steamworks.SteamAPI.Reset();
        }

        // ---------------------------------------------------------------- objects
        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (var r in roots.ToList())
                foreach (var g in Walk(r)) yield return g;
        }
        static IEnumerable<GameObject> Walk(GameObject g)
        {
            if (g.destroyed || g.asset) yield break;
            yield return g;
            foreach (var c in g.transform.children.ToList())
                foreach (var x in Walk(c.gameObject)) yield return x;
        }

        internal static void Register(GameObject go)
        {
            foreach (var g in Subtree(go)) registered.Add(g);
            if (go.transform.parent == null && !roots.Contains(go)) roots.Add(go);
            if (building > 0) return;
            FillTree(go);
            if (!go.asset && go.activeInHierarchy) Activate(go);
        }

        internal static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var c in go.transform.children.ToList())
                foreach (var x in Subtree(c.gameObject)) yield return x;
        }

        internal static Component AddComponent(GameObject go, Type type, bool blankFill)
        {
            blankFill |= building > 0 && go.blank;
            if (type == typeof(Transform) || type == typeof(RectTransform)) return go.transform;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (go.components.All(x => !rc.m_Type.IsInstanceOfType(x))) AddComponent(go, ConcreteFor(rc.m_Type) ?? rc.m_Type, blankFill);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go.components.Add(c);
            c.filled = !blankFill;
            if (building > 0 || !registered.Contains(go)) return c;
            Fill(c);
            if (c is MonoBehaviour mb && !go.asset && go.activeInHierarchy) Wake(mb);
            return c;
        }

        internal static Component AddBlankComponent(GameObject go, Type type) => AddComponent(go, type, true);
        /// <summary>Host helper: a component as a scene or prefab holds it (its empty serialized fields get blanks).</summary>
        public static Component AddBlank(GameObject go, Type type) => AddComponent(go, type, true);

        /// <summary>The class a blank stands in with when the code asks for an abstract one.</summary>
        internal static Type ConcreteFor(Type t)
        {
            if (t == typeof(Collider2D)) return typeof(BoxCollider2D);
            if (t == typeof(Renderer)) return typeof(SpriteRenderer);
            if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
            if (t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition) return null;
            return t;
        }

        // ---------------------------------------------------------------- host helpers
        /// <summary>A blank object in the loaded scene, as the host's scene list describes it.</summary>
        public static GameObject Blank(string name, params Type[] components) => Blank(name, null, components);
        public static GameObject Blank(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name, true) { blank = true };
            if (parent != null) { go.transform.SetParentInternal(parent, false); go.sceneHandle = parent.gameObject.sceneHandle; }
            go.SetAssetRecursive(parent != null && parent.gameObject.asset);
            Register(go);
            foreach (var t in components) AddBlankComponent(go, t);
            return go;
        }
        /// <summary>A blank prefab: an asset that is not in any scene until it is instantiated.</summary>
        public static GameObject Prefab(string name, params Type[] components)
        {
            var go = new GameObject(name, true) { blank = true, asset = true };
            Register(go);
            foreach (var t in components) AddBlankComponent(go, t);
            return go;
        }

        // ---------------------------------------------------------------- serialized fields and blanks
        static readonly Stack<Type> filling = new Stack<Type>();

        /// <summary>Gives the serialized fields that a scene would have set their values: a blank of the field's type.</summary>
        internal static void Fill(Component c)
        {
            if (c.filled) return;
            c.filled = true;
            var type = c.GetType();
            for (var t = type; t != null && t != typeof(Component); t = t.BaseType)
                if (Presets.TryGetValue(t, out var preset)) preset(c);
            if (Serial.IsEngineType(type)) return;
            filling.Push(type);
            try { FillFields(c, c.gameObject); }
            finally { filling.Pop(); }
        }

        /// <summary>The serialized fields of a component or of a [Serializable] value inside it.</summary>
        static void FillFields(object target, GameObject holder, int depth = 0)
        {
            if (depth > 7) return;
            foreach (var f in Serial.AllFields(target.GetType()))
            {
                if (Serial.IsEngineType(f.DeclaringType) || !Serial.IsSerialized(f) || f.IsDefined(typeof(HideInInspector), false) || Unset.Contains(f)) continue;
                var v = f.GetValue(target);
                // Unlike Unity, where an unassigned object reference stays null (None), an empty
                // serialized field here gets a blank from BlankFor: an empty string, an empty
                // array or list, a new blank prefab for a GameObject, a matching component from
                // GetComponentsInParent or a new child object holding one, a new ScriptableObject
                // or engine object, the shared mixer, or a new [Serializable] instance; fields in
                // Unset or marked HideInInspector get none.
                if (v is Object o ? o == null : v == null)
                {
                    v = BlankFor(f.FieldType, f.Name, holder);
                    if (v != null) f.SetValue(target, v);
                }
                if (v is System.Collections.IList list && !(v is Object))
                {
                    var et = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.IsGenericType ? f.FieldType.GetGenericArguments()[0] : null;
                    if (et == null || !IsPlain(et)) continue;
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i] == null) list[i] = Activator.CreateInstance(et);
                        FillFields(list[i], holder, depth + 1);
                    }
                }
                else if (v != null && IsPlain(v.GetType())) FillFields(v, holder, depth + 1);
            }
        }

        static bool IsPlain(Type t) => t.IsClass && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && !typeof(Events.UnityEventBase).IsAssignableFrom(t)
            && t.IsDefined(typeof(SerializableAttribute), false) && !Serial.IsEngineType(t) && t.GetConstructor(Type.EmptyTypes) != null;

        internal static object BlankFor(Type t, string name, GameObject holder)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (t == typeof(GameObject)) return Prefab(name);
            if (typeof(Component).IsAssignableFrom(t))
            {
                if (!Serial.IsEngineType(t))
                {
                    var near = holder.GetComponentsInParent<Component>().FirstOrDefault(x => t.IsInstanceOfType(x));
                    if (near != null) return near;
                }
                var concrete = ConcreteFor(t);
                if (concrete == null || filling.Contains(concrete)) return null;
                var go = new GameObject(name, true) { blank = true, asset = holder.asset, layer = holder.layer };
                go.transform.SetParentInternal(holder.transform, false);
                go.sceneHandle = holder.sceneHandle;
                Register(go);
                var comp = t == typeof(Transform) || t == typeof(RectTransform) ? go.transform : AddBlankComponent(go, concrete);
                return comp;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract) { var so = ScriptableObject.CreateInstance(t); so.name = name; return so; }
            if (t == typeof(Audio.AudioMixer)) return Audio.AudioMixer.shared;
            if (typeof(Object).IsAssignableFrom(t) && !t.IsAbstract)
            {
                var o = (Object)Activator.CreateInstance(t, true);
                o.name = name;
                return o;
            }
            if (typeof(Events.UnityEventBase).IsAssignableFrom(t) && !t.IsAbstract) return Activator.CreateInstance(t);
            if (t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null)
                return Activator.CreateInstance(t);
            return null;
        }

        // ---------------------------------------------------------------- messages
        sealed class Messages
        {
            public MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnGUI, OnDisable, OnDestroy;
            public MethodInfo TriggerEnter, TriggerStay, TriggerExit, CollisionEnter, CollisionStay, CollisionExit;
        }
        static readonly Dictionary<Type, Messages> messageCache = new Dictionary<Type, Messages>();
        static Messages For(Type t)
        {
            if (messageCache.TryGetValue(t, out var m)) return m;
            m = new Messages
            {
                Awake = FindMethod(t, "Awake", 0), OnEnable = FindMethod(t, "OnEnable", 0), Start = FindMethod(t, "Start", 0),
                Update = FindMethod(t, "Update", 0), FixedUpdate = FindMethod(t, "FixedUpdate", 0), LateUpdate = FindMethod(t, "LateUpdate", 0),
                OnGUI = FindMethod(t, "OnGUI", 0), OnDisable = FindMethod(t, "OnDisable", 0), OnDestroy = FindMethod(t, "OnDestroy", 0),
                TriggerEnter = FindMethod(t, "OnTriggerEnter2D", 1), TriggerStay = FindMethod(t, "OnTriggerStay2D", 1), TriggerExit = FindMethod(t, "OnTriggerExit2D", 1),
                CollisionEnter = FindMethod(t, "OnCollisionEnter2D", 1), CollisionStay = FindMethod(t, "OnCollisionStay2D", 1), CollisionExit = FindMethod(t, "OnCollisionExit2D", 1),
            };
            return messageCache[t] = m;
        }

        /// <summary>The most derived method of that name, at any access level.</summary>
        internal static MethodInfo FindMethod(Type t, string name, int args = -1)
        {
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && (args < 0 || m.GetParameters().Length == args)) return m;
            return null;
        }

        static object Call(MonoBehaviour mb, MethodInfo m, object arg = null)
        {
            if (m == null) return null;
            try { return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Report(e.InnerException, mb, m.Name); }
            catch (Exception e) { Report(e, mb, m.Name); }
            return null;
        }

        internal static void Report(Exception e, Object where, string what)
        {
            var msg = e.GetType().Name + " in " + where?.name + "." + what + ": " + e.Message + "\n" + e.StackTrace;
            Errors.Add(msg);
            if (EchoLog) Console.Error.WriteLine(msg);
        }

        internal static void Send(GameObject go, string method, object arg)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                var m = FindMethod(mb.GetType(), method, arg == null ? 0 : 1);
                // Only active, enabled behaviours get the message here; Unity's SendMessage also
                // calls the method on disabled behaviours of an active object.
                if (m != null && mb.isActiveAndEnabled) Call(mb, m, arg);
            }
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                Fill(mb);
                mb.awoken = true;
                behaviours.Add(mb);
                Call(mb, For(mb.GetType()).Awake);
            }
            if (mb.enabled && !mb.enabledCalled && mb.gameObject.activeInHierarchy && !mb.destroyed)
            {
                mb.enabledCalled = true;
                Call(mb, For(mb.GetType()).OnEnable);
            }
        }

        static void FillTree(GameObject root)
        {
            foreach (var go in Subtree(root).ToList())
                foreach (var c in go.components.ToList()) if (!c.destroyed) Fill(c);
        }

        /// <summary>Host helper: builds objects as a scene would hold them; they wake when all of them exist.</summary>
        public static void Build(System.Action build)
        {
            var before = new HashSet<GameObject>(registered);
            building++;
            try { build(); }
            finally { building--; }
            if (building > 0) return;
            var made = roots.Where(r => registered.Contains(r)).SelectMany(Subtree).Where(g => !before.Contains(g)).ToList();
            foreach (var g in made) foreach (var c in g.components.ToList()) if (!c.destroyed) Fill(c);
            foreach (var g in made)
                if (!g.asset && g.activeInHierarchy && (g.transform.parent == null || before.Contains(g.transform.parent.gameObject) || !made.Contains(g.transform.parent.gameObject))) Activate(g);
        }

        static void Activate(GameObject root)
        {
            foreach (var go in Subtree(root).ToList())
            {
                if (!go.activeInHierarchy || go.destroyed) continue;
                foreach (var c in go.components.ToList())
                {
                    if (c.destroyed) continue;
                    if (c is MonoBehaviour mb) Wake(mb); else Fill(c);
                    if (c is Animator a) a.Rewind();
                }
            }
        }

        static void Deactivate(GameObject root)
        {
            Physics2D.Detach(Subtree(root).SelectMany(g => g.components).OfType<Collider2D>().ToList());
            foreach (var go in Subtree(root).ToList())
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                {
                    foreach (var co in mb.coroutines.ToArray()) co.Stop();
                    if (mb.enabledCalled) { mb.enabledCalled = false; Call(mb, For(mb.GetType()).OnDisable); }
                }
        }

        internal static void ActiveChanged(GameObject go, bool now)
        {
            if (go.asset || !registered.Contains(go) || building > 0) return;
            if (now) Activate(go); else Deactivate(go);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.gameObject == null || mb.gameObject.asset || !mb.gameObject.activeInHierarchy || building > 0) return;
            if (mb.enabled) Wake(mb);
            else if (mb.enabledCalled) { mb.enabledCalled = false; Call(mb, For(mb.GetType()).OnDisable); }
        }

        // ---------------------------------------------------------------- destroy
        internal static void DestroyLater(Object obj, float t) => timedDestroy.Add((obj, Time.time + t));

        /// <summary>
        /// Destroying a Transform here destroys its whole GameObject, whereas Unity refuses to
        /// destroy a Transform component and logs an error.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                Physics2D.Detach(Subtree(go).SelectMany(g => g.components).OfType<Collider2D>().ToList());
                foreach (var g in Subtree(go).Reverse().ToList())
                    foreach (var c in g.components.ToList()) DestroyComponent(c);
                foreach (var g in Subtree(go).ToList()) { g.destroyed = true; registered.Remove(g); }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c) { DestroyComponent(c); c.gameObject.components.Remove(c); }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is Collider2D col) Physics2D.Detach(new[] { col });
            if (c is MonoBehaviour mb)
            {
                foreach (var co in mb.coroutines.ToArray()) co.Stop();
                mb.invokes.Clear();
                if (mb.enabledCalled) { mb.enabledCalled = false; Call(mb, For(mb.GetType()).OnDisable); }
                if (mb.awoken) Call(mb, For(mb.GetType()).OnDestroy);
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        static void FlushDestroy()
        {
            for (int i = timedDestroy.Count - 1; i >= 0; i--)
                if (Time.time >= timedDestroy[i].at) { pendingDestroy.Add(timedDestroy[i].obj); timedDestroy.RemoveAt(i); }
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToList();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        // ---------------------------------------------------------------- scenes
        /// <summary>Builds a scene from the host's list: its objects wake only when all of them exist.</summary>
        internal static void BuildScene(string name, bool additive)
        {
            if (!Scenes.TryGetValue(name, out var build)) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it is not in the host's scene list");
            if (!additive)
            {
                foreach (var r in roots.ToList()) if (!r.persistent && !r.asset) DestroyNow(r);
            }
            int handle = SceneManagement.SceneManager.NewScene(name);
            int previous = SceneManagement.SceneManager.activeHandle;
            SceneManagement.SceneManager.activeHandle = handle;
            Build(build);
            if (additive) SceneManagement.SceneManager.activeHandle = previous;
            SceneManagement.SceneManager.RaiseLoaded(handle, additive);
        }

        // ---------------------------------------------------------------- the frame loop
        internal sealed class Invocation
        {
            public readonly string method; public float at; public readonly float repeat;
            public Invocation(string m, float at, float repeat) { method = m; this.at = at; this.repeat = repeat; }
        }

        static IEnumerable<MonoBehaviour> Live() => behaviours.ToList().Where(b => !b.destroyed && b.isActiveAndEnabled);

        /// <summary>Runs one frame of the player loop, with the frame time that Application.targetFrameRate asks for.</summary>
        public static void Step()
        {
            Time.BeginFrame();
            Input.BeginFrame();
            SceneManagement.SceneManager.ProcessLoads();
            RunStarts();
            Time.inFixed = true;
            while (Time.ConsumeFixed())
            {
                foreach (var mb in Live()) if (mb.started) Call(mb, For(mb.GetType()).FixedUpdate);
                Physics2D.Simulate(Time.fixedDeltaTime);
                RunCoroutines(Phase.Fixed);
            }
            Time.inFixed = false;
            RunStarts();
            foreach (var mb in Live()) if (mb.started) Call(mb, For(mb.GetType()).Update);
            RunCoroutines(Phase.Update);
            RunInvokes();
            foreach (var a in Object.FindObjectsOfType<Animator>()) a.Tick();
            foreach (var mb in Live()) if (mb.started) Call(mb, For(mb.GetType()).LateUpdate);
            // OnGUI runs once per frame here, while Unity may call it several times in a frame,
            // once for each GUI event.
            foreach (var mb in Live()) if (mb.started) Call(mb, For(mb.GetType()).OnGUI);
            RunCoroutines(Phase.EndOfFrame);
            FlushDestroy();
        }

        public static void Step(int frames) { for (int i = 0; i < frames && !QuitRequested; i++) Step(); }
        /// <summary>Steps frames for this many seconds of unscaled time.</summary>
        public static void Run(float seconds) => Step(Mathf.CeilToInt(seconds / Time.frameTime));
        /// <summary>Steps frames until the condition holds; false if it never did within the limit.</summary>
        public static bool StepUntil(Func<bool> condition, int maxFrames = 3000)
        {
            for (int i = 0; i < maxFrames; i++) { if (condition()) return true; Step(); }
            return condition();
        }

        /// <summary>Whether the behaviour's Start has run.</summary>
        public static bool HasStarted(MonoBehaviour mb) => mb.started;

        static void RunStarts()
        {
            foreach (var mb in Live())
            {
                if (mb.started) continue;
                mb.started = true;
                var r = Call(mb, For(mb.GetType()).Start);
                if (r is IEnumerator e && mb.isActiveAndEnabled) mb.StartCoroutine(e);
            }
        }

        static void RunCoroutines(Phase phase)
        {
            foreach (var mb in behaviours.ToList())
            {
                if (mb.destroyed || mb.coroutines.Count == 0 || mb.gameObject == null || !mb.gameObject.activeInHierarchy) continue;
                foreach (var co in mb.coroutines.ToArray())
                    if (!co.done && co.Ready(phase)) co.Advance();
            }
        }

        static void RunInvokes()
        {
            foreach (var mb in behaviours.ToList())
            {
                if (mb.destroyed || mb.invokes.Count == 0 || !mb.isActiveAndEnabled) continue;
                foreach (var inv in mb.invokes.ToArray())
                {
                    if (Time.time < inv.at) continue;
                    if (inv.repeat >= 0) inv.at += Mathf.Max(inv.repeat, 0.0001f); else mb.invokes.Remove(inv);
                    Call(mb, FindMethod(mb.GetType(), inv.method, 0));
                }
            }
        }

        // ---------------------------------------------------------------- physics callbacks
        internal static void SendPhysics(GameObject go, string kind, object arg, bool leaving = false)
        {
            if (go == null || go.destroyed || (!go.activeInHierarchy && !leaving)) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!mb.enabled || (!mb.isActiveAndEnabled && !(leaving && mb.enabledCalled))) continue;
                var m = For(mb.GetType());
                var method = kind switch
                {
                    "TriggerEnter" => m.TriggerEnter, "TriggerStay" => m.TriggerStay, "TriggerExit" => m.TriggerExit,
                    "CollisionEnter" => m.CollisionEnter, "CollisionStay" => m.CollisionStay, _ => m.CollisionExit,
                };
                Call(mb, method, arg);
            }
        }
    }

    /// <summary>Unity's serialization rules, as far as copying and scene values need them.</summary>
    static class Serial
    {
        static readonly Assembly engine = typeof(Object).Assembly;
        internal static bool IsEngineType(Type t) => t.Assembly == engine;

        internal static IEnumerable<FieldInfo> AllFields(Type t)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly || IsEngineType(f.DeclaringType)) yield return f;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        internal static bool IsSerializableType(Type t)
        {
            // Every struct passes here, while Unity serializes a custom struct only when it
            // carries [Serializable].
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            // An array or list whose elements are themselves arrays or lists passes here, though
            // Unity does not serialize such nested collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || typeof(Events.UnityEventBase).IsAssignableFrom(t);
        }
    }
}
