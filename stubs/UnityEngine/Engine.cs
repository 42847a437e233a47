// Stand-in for the Unity engine's player loop: script life cycle by reflection, coroutines,
// deferred destruction, prefab instantiation and the frame order (Start, FixedUpdate, physics,
// Update, coroutines, LateUpdate, end of frame, destruction). Time is a fixed 60 frames a second.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Exception> errors = new List<Exception>();
        static readonly List<Object> toDestroy = new List<Object>();
        static List<Component> deferred;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        public static bool quit;

        /// <summary>Exceptions that scripts threw (Unity logs them and goes on).</summary>
        public static IReadOnlyList<Exception> Errors => errors;

        internal class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object wait;
            public double resumeAt;
            public bool done;
        }

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void Added(Component c)
        {
            if (c.go.asset) return;
            if (deferred != null) deferred.Add(c);
            else if (c.go.activeInHierarchy) Activate(c);
        }

        /// <summary>Runs build with Awake and OnEnable held back until it has finished, as for a loaded scene.</summary>
        public static T Build<T>(Func<T> build)
        {
            var outer = deferred;
            var mine = deferred = new List<Component>();
            T result;
            try { result = build(); }
            finally { deferred = outer; }
            foreach (var c in mine)
                if (!c.go.asset && c.go.activeInHierarchy) Activate(c);
            return result;
        }

        /// <summary>Builds a prefab asset: it takes no part in the frame loop and Find does not see it.</summary>
        public static GameObject Prefab(Func<GameObject> build) => Build(() =>
        {
            var go = build();
            foreach (var t in Tree(go.transform)) { t.gameObject.asset = true; objects.Remove(t.gameObject); }
            return go;
        });

        static IEnumerable<Transform> Tree(Transform t) => new[] { t }.Concat(t.children.ToList().SelectMany(Tree));
        static IEnumerable<Transform> ActiveTree(Transform t) => new[] { t }.Concat(t.children.Where(c => c.gameObject.active).ToList().SelectMany(ActiveTree));

        static void Activate(Component c)
        {
            if (!(c is Behaviour b) || c.destroyed) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabled && !b.onEnabled && b.go.activeInHierarchy) { b.onEnabled = true; Call(b, "OnEnable"); }
        }

        static void Deactivate(Component c)
        {
            if (c is Behaviour b && b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable"); }
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (go.asset || was == go.activeInHierarchy) return;
            foreach (var t in ActiveTree(go.transform).ToList())
                foreach (var c in t.gameObject.components.ToList())
                    if (was) Deactivate(c);
                    else if (deferred == null || !deferred.Contains(c)) Activate(c);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.go.asset || !b.go.activeInHierarchy) return;
            if (b.enabled) Activate(b); else Deactivate(b);
        }

        internal static void Destroy(Object obj)
        {
            if (obj && !toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                var tree = Tree(go.transform).ToList();
                if (go.activeInHierarchy) foreach (var t in tree) foreach (var c in t.gameObject.components.ToList()) Deactivate(c);
                foreach (var t in tree)
                {
                    foreach (var c in t.gameObject.components.ToList())
                    {
                        if (c is Behaviour b && b.awoken) Call(b, "OnDestroy");
                        c.destroyed = true;
                    }
                    t.gameObject.destroyed = true;
                    objects.Remove(t.gameObject);
                }
                go.transform.SetParent(null);
            }
            else if (obj is Component c)
            {
                Deactivate(c);
                if (c is Behaviour b && b.awoken) Call(b, "OnDestroy");
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        // ---- Instantiate ----
        internal static Dictionary<Object, Object> Clone(GameObject source, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            Build(() =>
            {
                var root = CloneTree(source, map);
                root.name = source.name + "(Clone)";
                if (parent) root.transform.SetParent(parent, false);
                foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                    CopyFields(pair.Key, pair.Value, map);
                return root;
            });
            return map;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active };
            map[src] = go;
            map[src.transform] = go.transform;
            if (src.transform is RectTransform rs)
            {
                var rt = new RectTransform { go = go, offsetMin = rs.offsetMin, offsetMax = rs.offsetMax };
                go.components[0] = rt;
                map[src.transform] = rt;
            }
            var t = go.transform;
            t.localPosition = src.transform.localPosition; t.localRotation = src.transform.localRotation; t.localScale = src.transform.localScale;
            foreach (var c in src.components.Skip(1)) map[c] = go.AddComponent(c.GetType());
            foreach (var child in src.transform.children.ToList()) CloneTree(child.gameObject, map).transform.SetParent(t, false);
            return go;
        }

        static IEnumerable<FieldInfo> Serialized(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly) yield return f;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in Serialized(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var copy) ? copy : o;
                case string _: return v;
                case Array a when a.Rank == 1:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case Array a: return a.Clone();
                // A dictionary field is shared by reference between the original and the clone
                // here. Unity does not serialize dictionaries, so its clone keeps whatever its own
                // field initializer created.
                case IDictionary _: return v;
                case IList list when v.GetType().IsGenericType:
                    var l = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in list) l.Add(CopyValue(e, map));
                    return l;
            }
            var type = v.GetType();
            // Delegates and classes without [Serializable] keep the same reference in the clone
            // here. Unity does not serialize such fields, so its clone keeps the value set by its
            // own initializer.
            if (type.IsValueType || !type.IsSerializable || typeof(Delegate).IsAssignableFrom(type)) return v;
            var clone = Activator.CreateInstance(type, true);
            CopyFields(v, clone, map);
            return clone;
        }

        // ---- Reflection calls ----
        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(Component); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        internal static object Call(Component c, string name)
        {
            var m = Method(c.GetType(), name);
            return m == null ? null : Invoke(c, m, null);
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        // ---- Coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator e)
        {
            var r = new Routine { owner = owner };
            r.stack.Push(e);
            routines.Add(r);
            Advance(r);
            return new Coroutine { routine = r };
        }

        static void Advance(Routine r)
        {
            try
            {
                while (r.stack.Count > 0)
                {
                    var top = r.stack.Peek();
                    if (!top.MoveNext()) { r.stack.Pop(); continue; }
                    r.wait = top.Current;
                    if (r.wait is IEnumerator nested && !(r.wait is CustomYieldInstruction)) { r.stack.Push(nested); continue; }
                    if (r.wait is WaitForSeconds w) r.resumeAt = Time.timeAsDouble + w.seconds - 1e-6;
                    return;
                }
            }
            catch (Exception ex) { Debug.LogException(ex); }
            r.done = true;
        }

        static bool Ready(Routine r, bool endOfFrame)
        {
            switch (r.wait)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.timeAsDouble >= r.resumeAt;
                case CustomYieldInstruction y: return !endOfFrame && !y.keepWaiting;
                case Coroutine c: return !endOfFrame && c.routine.done;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                // Any other yield, null included, resumes in the next RunRoutines(false) pass,
                // which runs right after Update. So a coroutine started from Update that yields
                // null resumes in the same frame here, whereas Unity resumes it in the next frame.
                default: return !endOfFrame;
            }
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (var r in routines.ToList())
            {
                if (r.done) continue;
                if (!r.owner || !r.owner.go.activeInHierarchy) { r.done = true; continue; }
                if (Ready(r, endOfFrame)) Advance(r);
            }
            routines.RemoveAll(r => r.done);
        }

        // ---- Frame ----
        static void Each(string method)
        {
            foreach (var c in objects.ToList().SelectMany(o => o.components.ToList()))
                if (c is Behaviour b && b.started && b.onEnabled && !c.destroyed) Call(c, method);
        }

        /// <summary>Runs one frame of 1/60 s.</summary>
        public static void Step()
        {
            Time.frameCount++;
            foreach (var c in objects.ToList().SelectMany(o => o.components.ToList()))
                if (c is MonoBehaviour b && !b.started && b.onEnabled && !c.destroyed)
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator e) StartCoroutine(b, e);
                }
                else if (c is Behaviour s && s.onEnabled) s.started = true;
            // Exactly one FixedUpdate and one physics step run per frame here, because both steps
            // are 1/60 s. Unity runs FixedUpdate zero or more times per frame, depending on the
            // time that has passed.
            Each("FixedUpdate");
            Physics.Step();
            Each("Update");
            RunRoutines(false);
            Each("LateUpdate");
            RunRoutines(true);
            foreach (var o in toDestroy.ToList()) DestroyNow(o);
            toDestroy.Clear();
            SceneManagement.SceneManager.LoadPending();
            Input.EndFrame();
        }

        /// <summary>Runs frames for that much game time.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds * 60); i < n && !quit; i++) Step();
        }

        /// <summary>Destroys everything, kept objects too, and starts time again (for tests).</summary>
        public static void Reset()
        {
            foreach (var o in objects.Where(o => !o.transform.parent).ToList()) DestroyNow(o);
            objects.Clear(); routines.Clear(); toDestroy.Clear(); errors.Clear();
            Time.frameCount = 0; quit = false;
            Input.Clear();
            Random.InitState(1);
            SceneManagement.SceneManager.ClearPending();
        }
    }
}
