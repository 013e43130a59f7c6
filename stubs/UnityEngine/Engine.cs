// Stand-in for the Unity engine's player loop: scenes built by the host, the life-cycle messages,
// frames on a 0.02 s clock, Invoke timers, end-of-frame destruction and Instantiate's cloning.
// The host (example/) registers the scene builders, loads the first scene and runs the frames.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private class Timer
        {
            public MonoBehaviour target;
            public string method;
            public double due, rate;
            public bool done;
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly Dictionary<string, System.Action> scenes = new Dictionary<string, System.Action>();
        private static readonly List<Timer> timers = new List<Timer>();
        private static readonly List<Object> toDestroy = new List<Object>();
        private static readonly List<System.Action> nextFrame = new List<System.Action>();
        private static readonly Dictionary<(System.Type, string), MethodInfo> methods = new Dictionary<(System.Type, string), MethodInfo>();
        private static bool loading;
        private static string pendingScene;
        internal static long frame;

        /// <summary>Where the engine and the stand-ins print; the host sets it.</summary>
        public static System.Action<string> output = System.Console.WriteLine;
        public static bool quit;
        public static string sceneName;
        /// <summary>
        /// Time advances exactly 0.02 s per frame regardless of real time here, unlike Unity, where
        /// Time.time follows the actual frame times.
        /// </summary>
        public static double time { get { return frame * 0.02; } }

        public static void Log(string line) { output(line); }
        public static void RegisterScene(string name, System.Action build) { scenes[name] = build; }
        internal static void RequestScene(string name) { pendingScene = name; }
        internal static void NextFrame(System.Action action) { nextFrame.Add(action); }

        /// <summary>True while a component's constructor and field initializers run.</summary>
        internal static bool constructing;

        internal static Component Create(System.Type type)
        {
            constructing = true;
            try { return (Component)System.Activator.CreateInstance(type, true); }
            finally { constructing = false; }
        }

        /// <summary>Takes an object built by the host out of the scene: a prefab gets no messages.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.prefab = true;
            roots.Remove(go);
            return go;
        }

        /// <summary>Destroys every scene object but the kept ones, then builds the named scene.</summary>
        public static void LoadScene(string name)
        {
            foreach (var root in roots.ToArray()) if (!root.keep) DestroyNow(root);
            sceneName = name;
            loading = true;
            try { scenes[name](); }
            finally { loading = false; }
            foreach (var root in roots.ToArray()) if (root.active) Activate(root);
        }

        /// <summary>Ends every object, kept ones too, and every timer: a fresh start for a test.</summary>
        public static void Reset()
        {
            foreach (var root in roots.ToArray()) DestroyNow(root);
            timers.Clear();
            toDestroy.Clear();
            nextFrame.Clear();
            pendingScene = null;
            quit = false;
            Input.SetMouseButton(false);
            Input.EndFrame();
        }

        /// <summary>Runs one frame; the host's input, if any, is handled before Update.</summary>
        public static void Step(System.Action input = null)
        {
            if (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
            frame++;
            var answers = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (var answer in answers) answer();
            var behaviours = SceneObjects(true).SelectMany(go => go.components.OfType<Behaviour>()).ToList();
            foreach (var b in behaviours) if (b.live && !b.started) { b.started = true; Send(b, "Start"); }
            // FixedUpdate runs exactly once per frame here, unlike Unity, which may run it zero or
            // several times in a frame depending on elapsed time.
            foreach (var b in behaviours) if (b.live) Send(b, "FixedUpdate");
            if (input != null) input();
            foreach (var b in behaviours) if (b.live) Send(b, "Update");
            foreach (var timer in timers.ToArray())
            {
                if (timer.done || timer.due > time + 1e-6) continue;
                if (timer.rate < 0) timer.done = true;
                else timer.due += timer.rate;
                if (!timer.target.destroyed) Send(timer.target, timer.method);
            }
            timers.RemoveAll(timer => timer.done || timer.target.destroyed);
            Input.EndFrame();
            var doomed = toDestroy.ToArray();
            toDestroy.Clear();
            foreach (var obj in doomed) DestroyNow(obj);
        }

        public static void Run(float seconds)
        {
            for (int i = (int)System.Math.Round(seconds / 0.02); i > 0 && !quit; i--) Step();
        }

        /// <summary>The scene's objects in hierarchy order; only active ones when asked.</summary>
        public static IEnumerable<GameObject> SceneObjects(bool activeOnly = true)
        {
            var stack = new Stack<GameObject>(roots.AsEnumerable().Reverse());
            while (stack.Count > 0)
            {
                var go = stack.Pop();
                if (go.destroyed || (activeOnly && !go.active)) continue;
                yield return go;
                for (int i = go.transform.children.Count - 1; i >= 0; i--) stack.Push(go.transform.children[i].gameObject);
            }
        }

        internal static void Schedule(MonoBehaviour target, string method, float delay, float rate)
        {
            timers.Add(new Timer { target = target, method = method, due = time + delay, rate = rate });
        }

        internal static void Cancel(MonoBehaviour target, string method)
        {
            foreach (var timer in timers) if (timer.target == target && timer.method == method) timer.done = true;
        }

        /// <summary>Sends a parameterless message, public or private, to a component that has it.</summary>
        internal static void Send(Component target, string method)
        {
            var key = (target.GetType(), method);
            if (!methods.TryGetValue(key, out var info))
            {
                for (var type = target.GetType(); info == null && type != null; type = type.BaseType)
                {
                    info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
                }
                methods[key] = info;
            }
            if (info == null) return;
            try { info.Invoke(target, null); }
            catch (TargetInvocationException e)
            {
                Log("exception in " + target.GetType().Name + "." + method + ": " + e.InnerException);
            }
        }

        /// <summary>Awake, then OnEnable, for an object that has become active in a running scene.</summary>
        internal static void Activate(GameObject go)
        {
            if (loading || !go.InScene || !go.activeInHierarchy) return;
            foreach (var b in go.components.OfType<Behaviour>().ToArray())
            {
                if (!go.activeInHierarchy || b.destroyed) return;
                if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
                if (b.enabled && !b.live && go.activeInHierarchy) { b.live = true; Send(b, "OnEnable"); }
            }
            foreach (var child in go.transform.children.ToArray()) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var b in go.components.OfType<Behaviour>().ToArray())
            {
                if (b.live) { b.live = false; Send(b, "OnDisable"); }
            }
            foreach (var child in go.transform.children.ToArray()) Deactivate(child.gameObject);
        }

        internal static void Destroy(Object obj)
        {
            if (!(obj is null) && !obj.destroyed) toDestroy.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                Deactivate(go);
                if (go.transform.parentTransform == null) roots.Remove(go);
                else go.transform.parentTransform.children.Remove(go.transform);
                MarkDestroyed(go);
            }
            else if (obj is Component component)
            {
                if (component is Behaviour b && b.live) { b.live = false; Send(b, "OnDisable"); }
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var component in go.components) component.destroyed = true;
            foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        /// <summary>
        /// Clones a hierarchy: every component is made anew, public and [SerializeField] fields are
        /// copied, and references into the cloned hierarchy point at the copy.
        /// </summary>
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(original, null, map);
            foreach (var pair in map)
            {
                if (!(pair.Key is Transform) && pair.Key is Component source) CopyFields(source, (Component)pair.Value, map);
            }
            Activate(copy);
            return copy;
        }

        private static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            // The copy keeps the original's name here, unlike Unity's Instantiate, which appends
            // "(Clone)" to the root's name.
            var copy = new GameObject(original.name, parent) { active = original.active };
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.localEulerAngles = original.transform.localEulerAngles;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var component in original.components)
            {
                if (component is Transform) continue;
                var made = Create(component.GetType());
                made.gameObject = copy;
                copy.components.Add(made);
                map[component] = made;
            }
            foreach (var child in original.transform.children) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        private static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            for (var type = source.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Public fields marked [NonSerialized] are still copied here, unlike Unity's
                    // Instantiate, which leaves them at their defaults.
                    if (field.IsInitOnly || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false))) continue;
                    var value = field.GetValue(source);
                    if (value is Object obj) field.SetValue(target, map.TryGetValue(obj, out var mapped) ? mapped : obj);
                    else if (value is System.Array array)
                    {
                        var copy = (System.Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                        {
                            if (copy.GetValue(i) is Object item && map.TryGetValue(item, out var mappedItem)) copy.SetValue(mappedItem, i);
                        }
                        field.SetValue(target, copy);
                    }
                    else if (value == null || value is string || field.FieldType.IsValueType) field.SetValue(target, value);
                }
            }
        }
    }
}
