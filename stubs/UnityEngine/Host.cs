// Stand-in for the Unity engine's player loop: the host registers scenes and assets and advances frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        internal sealed class Invocation
        {
            public MonoBehaviour owner;
            public string name;
            public Action act;
            public double due;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly List<Component> toAwake = new List<Component>();
        internal static int defer, frame;
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<(string path, Object asset)> resources = new List<(string, Object)>();
        static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Type[] blankTypes = { typeof(GameObject), typeof(Transform), typeof(Text), typeof(Image), typeof(Scrollbar) };
        static string pendingScene;
        static double fixedTime;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static GameObject Prefab(string name) => new GameObject(name) { asset = true };

        public static void RegisterResource(string path, Object asset) => resources.Add((Normalise(path), asset));

        public static void SetMouse(Vector3 worldPos, bool down, bool up) => Input.Set(worldPos, down, up);

        public static void SetDataPath(string dir)
        {
            Application.persistentDataPath = dir;
            PlayerPrefs.Unload();
        }

        public static GameObject[] Roots() => objects.Where(g => g.transform.p is null && !g.asset && !g.destroyed).ToArray();

        public static GameObject Find(string path)
        {
            string[] parts = path.Split(new[] { '/' }, 2);
            List<GameObject> live = objects.Where(g => !g.destroyed && !g.IsAsset).ToList();
            GameObject start = live.FirstOrDefault(g => g.transform.p is null && g.name == parts[0]);
            if (start is null)
            {
                List<GameObject> named = live.Where(g => g.name == parts[0]).ToList();
                if (named.Count != 1) return null;
                start = named[0];
            }
            return parts.Length == 1 ? start : start.transform.Find(parts[1])?.gameObject;
        }

        public static void Run(float seconds)
        {
            // Unity frames vary in length, but here each frame is 1/60 s and the count rounds up.
            // So 0.5 s gives 30 frames and 0.51 s gives 31, and the small epsilon stops float
            // error just above a whole number from adding a frame.
            int frames = (int)Math.Ceiling(seconds * 60 - 1e-3);
            for (int i = 0; i < frames; i++) Step();
        }

        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray()) Kill(g);
            Purge();
            coroutines.Clear();
            invokes.Clear();
            toDestroy.Clear();
            toAwake.Clear();
            touching.Clear();
            loading.Clear();
            scenes.Clear();
            resources.Clear();
            pendingScene = null;
            defer = frame = 0;
            fixedTime = Time.now = 0;
            Time.deltaTime = 0;
            Time.timeScale = 1;
            Input.Clear();
            Application.openedUrls.Clear();
        }

        public static void Step(float dt = 1f / 60)
        {
            frame++;
            float delta = dt * Time.timeScale;
            Time.now += delta;
            fixedTime += delta;
            Time.deltaTime = Time.fixedDeltaTime;
            while (fixedTime >= Time.fixedDeltaTime - 1e-6)
            {
                fixedTime -= Time.fixedDeltaTime;
                foreach (MonoBehaviour b in behaviours.ToArray())
                    if (b.started && Runs(b)) Call(b, "FixedUpdate", null);
                Physics2D.Step(Time.fixedDeltaTime, touching);
            }
            Time.deltaTime = delta;
            Input.NextFrame();
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && Runs(b)) Call(b, "Update", null);
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.stopped && c.Ready()) c.Step();
            foreach (Invocation i in invokes.Where(i => i.due <= Time.now + 1e-6).OrderBy(i => i.due).ToList())
            {
                if (!invokes.Remove(i) || (i.owner is not null && i.owner.destroyed)) continue;
                if (i.act != null) Safe(i.act);
                else
                {
                    MethodInfo m = Method(i.owner.GetType(), i.name, null);
                    if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
                    else Safe(() => Invoke(m, i.owner, null));
                }
            }
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            DestroyPending();
            foreach (AsyncOperation op in loading.ToArray())
            {
                // Unity's progress follows the real load. Here the scene is built at the fourth
                // end of frame after the call, with progress 0.3, 0.6 and 0.9 at the first three.
                if (++op.frames < 4)
                {
                    op.progress = Math.Min(0.9f, 0.3f * op.frames);
                    continue;
                }
                loading.Remove(op);
                Load(op.scene);
                op.progress = 1;
                op.isDone = true;
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                Load(name);
            }
            // What the new scene's Awake destroyed (duplicate singletons) goes before its Start.
            DestroyPending();
        }

        static void DestroyPending()
        {
            foreach (Object o in toDestroy.ToArray()) Kill(o);
            toDestroy.Clear();
            Purge();
        }

        internal static void LoadScene(string name)
        {
            Check(name);
            pendingScene = name;
        }

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            Check(name);
            AsyncOperation op = new AsyncOperation { scene = name };
            loading.Add(op);
            return op;
        }

        static void Check(string name)
        {
            if (!scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not registered with the host.");
        }

        // Clears the loaded scene (not DontDestroyOnLoad objects nor assets) and builds the new one.
        static void Load(string name)
        {
            foreach (GameObject g in objects.ToArray())
                if (g.transform.p is null && !g.ddol && !g.asset) Kill(g);
            Purge();
            defer++;
            try
            {
                scenes[name]();
            }
            finally
            {
                defer--;
            }
            if (defer == 0) Flush();
        }

        // After a scene build or a clone: blank fields are filled, then Awake runs on active objects in creation order.
        internal static void Flush()
        {
            Component[] list = toAwake.ToArray();
            toAwake.Clear();
            foreach (Component c in list)
                if (c is MonoBehaviour b && !b.destroyed) Fill(b);
            // Unity gives no such guarantee of Awake order across objects.
            foreach (Component c in list)
                if (!c.destroyed && c.gameObject.activeInHierarchy && !c.gameObject.IsAsset) Wake(c);
        }

        internal static T[] LoadAll<T>(string path) where T : Object
        {
            string p = Normalise(path);
            return resources.Where(r => r.asset is T && (r.path == p || r.path.StartsWith(p + "/"))).Select(r => (T)r.asset).ToArray();
        }

        static string Normalise(string path) => path.Trim('/');

        static bool Runs(MonoBehaviour b) => !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;

        /// <summary>
        /// Only Awake is called here. Unity also calls OnEnable when a behaviour wakes or becomes
        /// active, and this host never calls OnEnable or OnDisable.
        /// </summary>
        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour b) || b.awoken) return;
            b.awoken = true;
            Fill(b);
            Call(b, "Awake", null);
        }

        internal static void Activate(GameObject g)
        {
            if (defer > 0 || !g.activeInHierarchy || g.IsAsset) return;
            foreach (Component c in g.components.ToArray())
                if (!c.destroyed && g.activeInHierarchy) Wake(c);
            foreach (Transform child in g.transform.children.ToArray()) Activate(child.gameObject);
        }

        // A hierarchy going inactive stops its behaviours' coroutines.
        internal static void Deactivate(GameObject g)
        {
            foreach (Coroutine c in coroutines.ToArray())
                for (Transform t = c.owner.transform; t is not null; t = t.p)
                    if (t == g.transform)
                    {
                        c.Stop();
                        break;
                    }
        }

        // No scene ships: unset public GameObject/Transform/Text/Image/Scrollbar fields of game components get a blank child.
        static void Fill(MonoBehaviour b)
        {
            if (b.GetType().Assembly == typeof(Host).Assembly) return;
            foreach (FieldInfo f in b.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (Array.IndexOf(blankTypes, f.FieldType) < 0 || f.GetValue(b) is not null) continue;
                GameObject g = new GameObject(f.Name);
                g.transform.SetParent(b.transform, false);
                f.SetValue(b, f.FieldType == typeof(GameObject) ? g : f.FieldType == typeof(Transform) ? g.transform : g.Add(f.FieldType));
            }
        }

        internal static void Collide(GameObject g, Collision2D collision)
        {
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed) Call(b, "OnCollisionEnter2D", collision);
        }

        static void Call(MonoBehaviour b, string name, object arg)
        {
            if (!methods.TryGetValue((b.GetType(), name), out MethodInfo m)) methods[(b.GetType(), name)] = m = Method(b.GetType(), name, arg);
            if (m != null) Safe(() =>
            {
                if (Invoke(m, b, arg) is IEnumerator routine) b.StartCoroutine(routine);
            });
        }

        static object Invoke(MethodInfo m, object target, object arg)
        {
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                return null;
            }
        }

        static void Safe(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        // A method by name, public or private, declared on the type or a base below MonoBehaviour; with an argument, one taking it.
        internal static MethodInfo Method(Type type, string name, object arg)
        {
            MethodInfo none = null, one = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0) none ??= m;
                    else if (ps.Length == 1 && (arg == null || ps[0].ParameterType.IsInstanceOfType(arg))) one ??= m;
                }
            return arg != null ? one ?? none : none ?? one;
        }

        /// <summary>
        /// No OnDestroy is called, unlike Unity. The object is only marked destroyed at once and is
        /// dropped from the host's lists by the next Purge.
        /// </summary>
        static void Kill(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToArray()) Kill(child.gameObject);
                foreach (Component c in g.components) c.destroyed = true;
                g.destroyed = true;
                g.transform.p?.children.Remove(g.transform);
            }
            else
            {
                o.destroyed = true;
                if (o is Component c) c.gameObject?.components.Remove(c);
            }
        }

        static void Purge()
        {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            bodies.RemoveAll(b => b.destroyed);
            foreach (Coroutine c in coroutines.Where(c => c.owner.destroyed).ToList()) c.Stop();
            invokes.RemoveAll(i => i.owner is not null && i.owner.destroyed);
            touching.RemoveWhere(p => p.Item1.destroyed || p.Item2.destroyed);
        }
    }
}
