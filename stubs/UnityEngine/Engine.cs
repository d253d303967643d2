// The small runtime behind the Unity stand-in (not Unity's API): scene loading, the frame, script
// messages, coroutines, trigger events and delayed network events. The player stand-in and the
// tests drive it through this internal hosting API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Player")]
[assembly: InternalsVisibleTo("Game.Tests")]

namespace UnityEngine
{
    internal static class Engine
    {
        internal const float FixedStep = 0.02f;
        /// <summary>
        /// Each Step advances game time by this fixed amount times timeScale, whatever the wall
        /// clock does; Unity's deltaTime follows the real frame time.
        /// </summary>
        internal const float FrameTime = 0.02f;

        sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double wakeAt;
            public int frame;
            public bool endOfFrame, dead;
        }

        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Camera> cameras = new List<Camera>();
        static readonly List<Collider> colliders = new List<Collider>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly List<(int frame, Action deliver)> events = new List<(int, Action)>();
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        internal static Action<string> Output = Console.WriteLine;
        internal static string resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        internal static readonly List<string> guiLabels = new List<string>();
        internal static List<string> lastGuiLabels = new List<string>();
        internal static int errors;
        internal static bool quitRequested, inFixedUpdate;
        internal static int loadedIndex = -1, frameCount;
        internal static string loadedName = "";
        internal static double time, levelLoadTime;
        internal static float frameDelta = FrameTime;
        static double fixedTime;
        static int nextId, building;
        static bool buildingPrefab;
        static string pendingLoad;

        internal static void Print(string line) => Output(line);

        // ---- hosting ----

        internal static void RegisterScene(string name, Action build) => scenes.Add((name.ToLowerInvariant(), build));
        internal static void RegisterPrefab(string path, Func<GameObject> build) => prefabBuilders[path] = build;
        internal static string SceneName(int index) => scenes[index].name;

        internal static void Reset()
        {
            foreach (GameObject go in objects) go.destroyed = true;
            objects.Clear(); behaviours.Clear(); cameras.Clear(); colliders.Clear(); routines.Clear();
            doomed.Clear(); events.Clear(); contacts.Clear(); scenes.Clear(); prefabBuilders.Clear(); prefabs.Clear();
            guiLabels.Clear(); lastGuiLabels = new List<string>();
            errors = 0; quitRequested = false; loadedIndex = -1; loadedName = ""; pendingLoad = null;
            time = levelLoadTime = fixedTime = 0; frameCount = 0; Time.timeScale = 1;
            Input.Clear(); Input.mouse = Vector3.zero; Screen.fullScreen = false; Screen.showCursor = true;
            Network.Reset();
        }

        internal static void Begin(string scene) => LoadScene(scene);

        // One frame: Update, network events, FixedUpdate per 0.02 s of scaled time with trigger events, coroutines,
        // LateUpdate, OnGUI, end-of-frame coroutines, destroys and the scene load.
        internal static void Step()
        {
            frameCount++;
            frameDelta = FrameTime * Time.timeScale;
            time += frameDelta;
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (!b.started && b.awoken && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            // Update runs before this frame's FixedUpdate steps and trigger messages; Unity runs
            // FixedUpdate and its physics first, then Update.
            CallAll("Update");
            foreach (var e in events.Where(e => e.frame < frameCount).ToList())
            {
                events.Remove(e);
                e.deliver();
            }
            while (fixedTime + FixedStep <= time + 1e-6)
            {
                fixedTime += FixedStep;
                inFixedUpdate = true;
                CallAll("FixedUpdate");
                inFixedUpdate = false;
                Triggers();
            }
            Resume(false);
            CallAll("LateUpdate");
            guiLabels.Clear();
            Event.current = new Event { mousePosition = new Vector2(Input.mouse.x, Screen.height - Input.mouse.y) };
            // OnGUI is called once per frame, and Event.current carries only a mouse position;
            // Unity calls OnGUI once per GUI event, at least once for layout and once for repaint.
            CallAll("OnGUI");
            lastGuiLabels = guiLabels.ToList();
            Resume(true);
            Kill(doomed.ToList());
            doomed.Clear();
            if (pendingLoad != null)
            {
                string next = pendingLoad;
                pendingLoad = null;
                LoadScene(next);
            }
        }

        // Builds prefabs and scene objects without waking them.
        internal static T Build<T>(Func<T> build)
        {
            building++;
            try { return build(); }
            finally { building--; }
        }

        // ---- scenes ----

        internal static void RequestLoad(string name) => pendingLoad = name;

        static void LoadScene(string name)
        {
            int index = scenes.FindIndex(s => string.Equals(s.name, name, StringComparison.OrdinalIgnoreCase));
            if (index < 0) throw new ArgumentException("no scene named " + name);
            Kill(objects.Where(o => !o.transform.parent && !o.kept).ToList());
            contacts.Clear();
            routines.RemoveAll(r => r.dead);
            loadedIndex = index;
            loadedName = scenes[index].name;
            levelLoadTime = time;
            Print("[scene] " + loadedName);
            int first = objects.Count;
            Build(() => { scenes[index].build(); return 0; });
            foreach (GameObject go in objects.GetRange(first, objects.Count - first).ToList())
                if (go.activeInHierarchy && !go.destroyed) Wake(go, false);
        }

        // ---- objects ----

        internal static int Register(GameObject go)
        {
            if (buildingPrefab) go.asset = true;
            else objects.Add(go);
            return nextId++;
        }

        internal static void Added(Component c)
        {
            if (c.gameObject.asset) return;
            if (c is Camera cam) cameras.Add(cam);
            if (c is Collider col) colliders.Add(col);
            if (c is MonoBehaviour b)
            {
                behaviours.Add(b);
                if (building == 0 && b.gameObject.activeInHierarchy) WakeOne(b);
            }
        }

        internal static GameObject Prefab(string path)
        {
            if (prefabs.TryGetValue(path, out GameObject p)) return p;
            if (!prefabBuilders.TryGetValue(path, out Func<GameObject> build)) return null;
            buildingPrefab = true;
            try { p = Build(build); }
            finally { buildingPrefab = false; }
            return prefabs[path] = p;
        }

        /// <summary>
        /// A name containing '/' is compared whole here; Unity's GameObject.Find reads it as a
        /// hierarchy path.
        /// </summary>
        internal static GameObject Find(string name) =>
            objects.FirstOrDefault(o => !o.destroyed && o.name == name && o.activeInHierarchy);

        internal static Camera MainCamera() =>
            cameras.FirstOrDefault(c => !c.destroyed && c.enabled && c.CompareTag("MainCamera") && c.gameObject.activeInHierarchy);

        internal static List<Collider> Colliders() =>
            colliders.Where(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy).ToList();

        static void WakeOne(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        // Awake (once) and OnEnable on the behaviours of an object that became active, then its children.
        static void Wake(GameObject go, bool children)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
                if (!b.awoken || children) WakeOne(b);
            if (children)
                foreach (Transform child in go.transform.children.ToList())
                    if (child.gameObject.active) Wake(child.gameObject, true);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.active == value) return;
            bool was = go.activeInHierarchy;
            go.active = value;
            if (go.asset || building > 0 || was == go.activeInHierarchy) return;
            // Deactivating sends no OnDisable here, unlike Unity; the only effect is to end
            // coroutines whose owners sit under the object.
            if (value) Wake(go, true);
            else foreach (Routine r in routines) if (Under(r.owner.transform, go.transform)) r.dead = true;
        }

        static bool Under(Transform t, Transform root)
        {
            for (; t; t = t.parent) if (t == root) return true;
            return false;
        }

        internal static void Destroy(Object o)
        {
            if (o) doomed.Add(o);
        }

        // Destroys the objects with their children, then drops them from the lists the frame walks.
        static void Kill(IEnumerable<Object> doomedObjects)
        {
            // No OnDisable or OnDestroy message reaches the destroyed behaviours, unlike in Unity.
            foreach (Object o in doomedObjects) Mark(o);
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            cameras.RemoveAll(c => c.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            foreach (Routine r in routines) if (r.owner.destroyed) r.dead = true;
        }

        static void Mark(Object o)
        {
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) Mark(child.gameObject);
                go.transform.parent?.children.Remove(go.transform);
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
            }
            else if (o is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        // A copy of the object tree: new components with public and serialized fields copied, and
        // references inside the tree pointing at the copies. Awake runs at once.
        internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Build(() => Clone(original, null, map));
            copy.name = original.name + "(Clone)";
            copy.transform.localPosition = position;
            copy.transform.localRotation = rotation;
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                CopyFields(pair.Key, pair.Value, map);
            if (copy.activeInHierarchy) Wake(copy, true);
            return copy;
        }

        static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = go;
            map[source.transform] = go.transform;
            Transform t = go.transform, s = source.transform;
            t.localPosition = s.localPosition;
            t.localRotation = s.localRotation;
            t.localScale = s.localScale;
            t.Attach(parent);
            foreach (Component c in source.components.Where(c => !(c is Transform)))
                map[c] = go.AddComponent(c.GetType());
            foreach (Transform child in s.children) Clone(child.gameObject, t, map);
            return go;
        }

        static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.GetCustomAttribute<NonSerializedAttribute>() != null || f.IsInitOnly) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(target, CopyValue(f.GetValue(source), map));
                }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case Material mat: return new Material(mat);
                case AnimationState s: return s.Copy();
                case Array a:
                    Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IList list when v.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object item in list) copy.Add(CopyValue(item, map));
                    return copy;
                // Any other reference, such as a dictionary or a plain class instance, ends up
                // shared by the original and the copy; Unity's Instantiate deep-copies
                // serializable class fields and leaves fields it cannot serialize at their initial
                // values.
                default: return v;
            }
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return methods[(type, name, args)] = m;
        }

        // Runs a script method; an exception is logged and the frame goes on, as in Unity.
        internal static object Call(MonoBehaviour b, string name, params object[] args)
        {
            MethodInfo m = FindMethod(b.GetType(), name, args.Length);
            if (m == null) return null;
            try { return m.Invoke(b, args); }
            catch (TargetInvocationException e) { Fail(e.InnerException); }
            return null;
        }

        static void Fail(Exception e)
        {
            errors++;
            Print($"[error] {e.GetType().Name}: {e.Message} {e.StackTrace?.Split('\n').FirstOrDefault()?.Trim()}");
        }

        static void CallAll(string name)
        {
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, name);
            }
        }

        // Sends a message to every active script that has a method of that name.
        internal static void SendToAll(string name, params object[] args)
        {
            foreach (MonoBehaviour b in behaviours.ToList())
                if (b.awoken && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, name, args);
        }

        // Runs on a later frame, never inside the call that asked.
        internal static void Later(Action deliver) => events.Add((frameCount, deliver));

        // ---- coroutines ----

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            if (Advance(r)) routines.Add(r);
        }

        static bool Advance(Routine r)
        {
            try
            {
                if (!r.body.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Fail(e);
                return false;
            }
            r.frame = frameCount;
            // Any yielded value other than WaitForEndOfFrame and WaitForSeconds, a nested
            // IEnumerator included, waits only one frame here; Unity runs a yielded IEnumerator as
            // a nested coroutine and waits for it to finish.
            r.endOfFrame = r.body.Current is WaitForEndOfFrame;
            r.wakeAt = r.body.Current is WaitForSeconds w ? time + w.seconds : 0;
            return true;
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Routine r in routines.ToList())
            {
                if (r.dead || r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) r.dead = true;
                else if (r.endOfFrame == endOfFrame && (endOfFrame || r.frame < frameCount && time >= r.wakeAt - 1e-6))
                    r.dead = !Advance(r);
            }
            routines.RemoveAll(r => r.dead);
        }

        // ---- physics ----

        static void Triggers()
        {
            List<Collider> live = Colliders();
            var bounds = live.Select(c => c.Bounds()).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    // A pair counts whenever either side is a trigger, with no rigidbody needed,
                    // and world-aligned bounds stand in for the shapes; Unity needs a Rigidbody on
                    // one side, tests the real shapes and also sends OnTriggerStay.
                    if (!live[i].isTrigger && !live[j].isTrigger) continue;
                    var (a, b) = (bounds[i], bounds[j]);
                    if (a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z)
                        now.Add(Order(live[i], live[j]));
                }
            var gone = contacts.Where(p => !now.Contains(p)).ToList();
            var fresh = now.Where(p => !contacts.Contains(p)).ToList();
            contacts = now;
            foreach (var (a, b) in gone)
                if (live.Contains(a) && live.Contains(b)) Touch(a, b, "OnTriggerExit");
            foreach (var (a, b) in fresh) Touch(a, b, "OnTriggerEnter");
        }

        static (Collider, Collider) Order(Collider a, Collider b) =>
            a.gameObject.id < b.gameObject.id || a.gameObject.id == b.gameObject.id && a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);

        static void Touch(Collider a, Collider b, string message)
        {
            foreach (MonoBehaviour s in a.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(s, message, b);
            foreach (MonoBehaviour s in b.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(s, message, a);
        }
    }
}
