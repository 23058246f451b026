// Stand-in for the game engine (UnityEngine), which is not on these machines: objects, components,
// messages, the frame loop, timers, coroutines and scene loading, run on the stand-in's own clock
// by a host (the example or a test). Written from the scripts' calls, not from the engine's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's side: the world, the clock and the frame loop. One Frame is 1/60 s of game time.
    /// </summary>
    public static class Engine
    {
        class Timer { public MonoBehaviour owner; public GameObject target; public Animator anim; public string name; public double due; public float rate; }
        class Routine { public MonoBehaviour owner; public IEnumerator it; public int frame; public double until; }

        internal static readonly List<GameObject> world = new List<GameObject>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static double fixedTime;
        static int frame;
        internal static bool building;
        internal static int pendingScene = -1;

        /// <summary>Every object of the world, in the order they were made.</summary>
        public static IReadOnlyList<GameObject> Objects => world;
        /// <summary>Every line printed since the reset: sounds, animations, scenes, ads, logs.</summary>
        public static readonly List<string> Log = new List<string>();
        public static int Scene { get; private set; } = -1;
        public static double Time { get; private set; }

        public static void Print(string line)
        {
            Log.Add(line);
            Console.WriteLine(line);
        }

        /// <summary>An empty world at time 0, as at process start.</summary>
        public static void Reset()
        {
            world.Clear(); timers.Clear(); routines.Clear(); scenes.Clear(); Log.Clear();
            fixedTime = 0; frame = 0; Time = 0; building = false; pendingScene = -1; Scene = -1;
            Input.Clear(); Resources.Clear(); PlayerPrefs.Unload(); Physics2D.Clear();
            Screen.width = 0; Screen.height = 0;
            Advertisements.Advertisement.Reset(); Vungle.Reset(); Obberel.AppLogger.Reset();
        }

        /// <summary>Registers the builder that makes scene index when it is loaded.</summary>
        public static void AddScene(int index, Action build) => scenes[index] = build;

        public static void Frame()
        {
            frame++;
            Time = frame / 60.0;
            RunStarts();
            while (fixedTime + 0.02 <= Time + 1e-9)
            {
                fixedTime += 0.02;
                Call("FixedUpdate");
                Physics2D.Step(0.02f);
            }
            RunStarts();
            // No LateUpdate message is ever sent in this stub, unlike Unity, which calls
            // LateUpdate after every frame's Update.
            Call("Update");
            RunTimers();
            RunRoutines(false);
            RunRoutines(true);
            if (pendingScene >= 0) LoadNow(pendingScene);
            Input.Clear();
        }

        /// <summary>Runs the frames of the given seconds of game time.</summary>
        public static void Run(double seconds)
        {
            for (int i = 0; i < (int)Math.Round(seconds * 60); i++) Frame();
        }

        static IEnumerable<MonoBehaviour> Behaviours() =>
            world.ToArray().Where(g => g.Live).SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray());

        static void Call(string message)
        {
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && b.gameObject.Live) b.Call(message);
        }

        static void RunStarts()
        {
            while (true)
            {
                MonoBehaviour[] waiting = Behaviours().Where(b => b.awoken && !b.started).ToArray();
                if (waiting.Length == 0) return;
                foreach (MonoBehaviour b in waiting)
                {
                    b.started = true;
                    b.Call("Start");
                }
            }
        }

        internal static void Invoke(MonoBehaviour owner, string name, float delay, float rate) =>
            timers.Add(new Timer { owner = owner, name = name, due = Time + delay, rate = rate });

        internal static void CancelInvoke(MonoBehaviour owner, string name) =>
            timers.RemoveAll(t => t.owner == owner && t.name == name);

        internal static void AnimEvents(Animator anim, IEnumerable<(string message, float time)> events)
        {
            timers.RemoveAll(t => t.anim == anim);
            foreach (var e in events)
                timers.Add(new Timer { anim = anim, target = anim.gameObject, name = e.message, due = Time + e.time });
        }

        static void RunTimers()
        {
            foreach (Timer t in timers.Where(t => t.due <= Time + 1e-6).OrderBy(t => t.due).ToList())
            {
                if (!timers.Contains(t)) continue;
                if (t.rate > 0) t.due += t.rate; else timers.Remove(t);
                if (t.target != null)
                {
                    if (t.target.Live) t.target.SendMessage(t.name);
                }
                else t.owner.Call(t.name);
            }
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator it) => Step(new Routine { owner = owner, it = it });

        static void Step(Routine r)
        {
            try
            {
                if (!r.it.MoveNext()) return;
            }
            catch (Exception e)
            {
                Print($"exception in {r.owner.GetType().Name}: {e.GetType().Name}: {e.Message}");
                return;
            }
            r.frame = frame;
            // WaitForSecondsRealtime is timed on the stub's game clock, which advances 1/60 s per
            // Frame call, unlike Unity, where it waits on unscaled real time.
            if (r.it.Current is WaitForSecondsRealtime w) r.until = Time + w.seconds;
            routines.Add(r);
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (Routine r in routines.ToArray())
            {
                if (!r.owner.gameObject.Live)
                {
                    routines.Remove(r);
                    continue;
                }
                object wait = r.it.Current;
                bool ready = endOfFrame ? wait is WaitForEndOfFrame
                    : wait is WaitForSecondsRealtime ? Time >= r.until - 1e-6
                    : !(wait is WaitForEndOfFrame) && frame > r.frame;
                if (!ready) continue;
                routines.Remove(r);
                Step(r);
            }
        }

        static void LoadNow(int index)
        {
            pendingScene = -1;
            if (!scenes.TryGetValue(index, out Action build))
            {
                Print($"scene {index} is not registered");
                return;
            }
            GameObject[] dropped = world.Where(g => !g.Root.kept).ToArray();
            foreach (GameObject g in dropped)
                if (g.Live) g.Disable();
            foreach (GameObject g in dropped) g.destroyed = true;
            world.RemoveAll(g => g.destroyed);
            timers.RemoveAll(t => (t.owner ?? (Component)t.anim).gameObject.destroyed);
            routines.RemoveAll(r => r.owner.gameObject.destroyed);

            building = true;
            try { build(); }
            finally { building = false; }
            Scene = index;
            GameObject[] made = world.Where(g => g.pending).ToArray();
            foreach (GameObject g in made) g.pending = false;
            foreach (GameObject g in made)
                if (g.Live) g.Awaken();
            Print($"scene {index} loaded");
        }
    }

    public class Object
    {
        string objectName;
        public virtual string name { get => objectName; set => objectName = value; }

        /// <summary>
        /// Only a GameObject can be copied here: the cast throws InvalidCastException for any other
        /// Object. In Unity, instantiating a component copies its whole object and returns the
        /// copied component.
        /// </summary>
        public static Object Instantiate(Object original) => ((GameObject)original).Clone();

        /// <summary>Frees a texture; the stand-in's textures hold no engine memory.</summary>
        public static void Destroy(Object obj) { }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.Root.kept = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset, pending, destroyed, kept;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        /// <summary>The prefab this object was instantiated from, else null.</summary>
        public GameObject prefab { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { go = this };
            components.Add(transform);
            pending = Engine.building;
            Engine.world.Add(this);
        }

        internal bool Live => !asset && !pending && !destroyed && activeInHierarchy;
        internal GameObject Root => transform.parent == null ? this : transform.parent.gameObject.Root;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        IEnumerable<GameObject> Tree() =>
            new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));

        /// <summary>Runs a change and sends Awake/OnEnable or OnDisable to the objects it switched.</summary>
        internal void Change(Action change)
        {
            var before = Tree().Select(g => (g, g.Live)).ToArray();
            change();
            foreach (var (g, was) in before)
            {
                if (!was && g.Live) g.Awaken();
                else if (was && !g.Live) g.Disable();
            }
        }

        internal void Awaken()
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) b.Wake();
        }

        internal void Disable()
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) b.Call("OnDisable");
        }

        public void SetActive(bool value)
        {
            if (activeSelf != value) Change(() => activeSelf = value);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { go = this };
            components.Add(c);
            if (Live && c is MonoBehaviour b) b.Wake();
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T[] GetComponentsInChildren<T>() =>
            Tree().Where(g => g == this || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        public static GameObject Find(string name) => Engine.world.FirstOrDefault(g => g.Live && g.name == name);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.world.Where(g => g.Live && g.tag == tag).ToArray();

        public void SendMessage(string methodName) => Message(methodName, null, false);
        public void SendMessage(string methodName, object value) => Message(methodName, value, true);

        /// <summary>
        /// A message that no component has a method for is dropped silently here, unlike Unity,
        /// whose SendMessage by default requires a receiver and logs an error when there is none.
        /// </summary>
        internal void Message(string methodName, object value, bool hasValue)
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) b.Call(methodName, value, hasValue);
        }

        /// <summary>Instantiate: a copy with its children and each component's fields.</summary>
        internal GameObject Clone()
        {
            var map = new Dictionary<object, object>();
            GameObject copy = Copy(null, map);
            copy.prefab = this;
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (Type t = pair.Key.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(pair.Key);
                        f.SetValue(pair.Value, v != null && map.TryGetValue(v, out object mapped) ? mapped : v);
                    }
            }
            foreach (GameObject g in copy.Tree())
                if (g.Live) g.Awaken();
            return copy;
        }

        GameObject Copy(Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.parent = parent;
            parent?.children.Add(copy.transform);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.rotation = transform.rotation;
            foreach (Component c in components.Where(c => !(c is Transform)))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType());
                cc.go = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Copy(copy.transform, map);
            return copy;
        }

        internal void MakeAsset()
        {
            foreach (GameObject g in Tree())
            {
                g.asset = true;
                Engine.world.Remove(g);
            }
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
            return methods[(type, name)] = m;
        }

        /// <summary>Awake the first time the object is active, then OnEnable.</summary>
        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
            Call("OnEnable");
        }

        /// <summary>Calls a message by name, public or not; an exception is printed, as the engine logs it.</summary>
        internal void Call(string name, object value = null, bool hasValue = false)
        {
            MethodInfo m = Method(GetType(), name);
            if (m == null) return;
            try
            {
                m.Invoke(this, m.GetParameters().Length == 1 ? new[] { hasValue ? value : null } : null);
            }
            catch (TargetInvocationException e)
            {
                Engine.Print($"exception in {GetType().Name}.{name}: {e.InnerException.GetType().Name}: {e.InnerException.Message}");
            }
            catch (ArgumentException)
            {
                Engine.Print($"{GetType().Name}.{name} does not take {value.GetType().Name}");
            }
        }

        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time, 0);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.Invoke(this, methodName, time, repeatRate);
        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
        public void StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
    }

    public class Transform : Component
    {
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            // A child's world position is its parent's position plus its local position, with no
            // parent rotation or scale applied, unlike Unity, which transforms the local position
            // by the parent's rotation and scale.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>Keeps the world position, as the engine does by default.</summary>
        public void SetParent(Transform p)
        {
            gameObject.Change(() =>
            {
                Vector3 world = position;
                parent?.children.Remove(this);
                parent = p;
                p?.children.Add(this);
                position = world;
            });
        }
    }

    public sealed class WaitForEndOfFrame { }

    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message?.ToString());
    }
}
