// Stands in for the Unity engine: the host side (frame loop, messages, coroutines, scenes, prefabs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal double due;
        internal bool done;
    }

    /// <summary>The program's side of the engine: scenes, prefabs, the frame loop and typed keys.</summary>
    public static class EngineHost
    {
        /// <summary>
        /// Every Step advances time by this fixed amount, with deltaTime scaled by timeScale, and
        /// runs FixedUpdate once per frame. Unity's frames vary in length, and it may run
        /// FixedUpdate zero or several times per frame at its own fixed step.
        /// </summary>
        public const float FrameTime = 1f / 30f;
        public static string ResourcesPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        /// <summary>The last URL given to Application.OpenURL.</summary>
        public static string LastOpenedUrl { get; set; }
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>The live objects at the top of the tree, for the host to show.</summary>
        public static IEnumerable<GameObject> Roots { get { return objects.Where(o => !o.destroyed && o.transform.parent == null); } }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<ScriptableObject> scriptables = new List<ScriptableObject>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(MonoBehaviour b, string name, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static List<MonoBehaviour> pendingWake;     // non-null while a scene is built
        internal static bool buildingPrefab;
        static string pendingLevel;
        internal static string loadedLevel = "";
        internal static double time, realtime;
        internal static float deltaTime, unscaledDeltaTime, timeScale = 1;
        internal static int frameCount;
        internal static HashSet<KeyCode> keysTyped = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            bool was = buildingPrefab;
            buildingPrefab = true;
            try { prefabs[path] = build(); }
            finally { buildingPrefab = was; }
        }

        public static void TypeKey(KeyCode key) { keysTyped.Add(key); }

        /// <summary>One frame, in Unity's order.</summary>
        public static void Step()
        {
            keysUp = keysDown; keysDown = keysTyped; keysTyped = new HashSet<KeyCode>();
            unscaledDeltaTime = FrameTime;
            deltaTime = FrameTime * timeScale;
            MonoBehaviour[] bs = behaviours.ToArray();
            foreach (var b in bs)
                if (b.on && !b.started && !b.destroyed) { b.started = true; Send(b, "Start"); }
            if (timeScale > 0)
            {
                Pass(bs, "FixedUpdate");
                Physics.Step();
            }
            Pass(bs, "Update");
            RunRoutines(false);
            RunInvokes();
            Pass(bs, "LateUpdate");
            // WaitForEndOfFrame resumes here, after LateUpdate and before OnGUI, whereas in Unity
            // it resumes after rendering and OnGUI.
            RunRoutines(true);
            Pass(bs, "OnGUI");
            while (toDestroy.Count > 0)
            {
                Object[] list = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            foreach (var op in loads.ToArray())
            {
                // A load takes a fixed number of frames: progress goes 0.3, 0.6 and 0.9 over three
                // Steps, and the scene is built on the fourth. In Unity, progress follows the real
                // load.
                if (op.progress < 0.9f) { op.progress = Math.Min(0.9f, op.progress + 0.3f); continue; }
                loads.Remove(op);
                LoadScene(op.level);
                op.progress = 1; op.isDone = true;
            }
            if (pendingLevel != null) { string l = pendingLevel; pendingLevel = null; LoadScene(l); }
            time += deltaTime;
            realtime += FrameTime;
            frameCount++;
        }

        public static void Reset()
        {
            foreach (var go in objects) MarkDestroyed(go);
            foreach (var p in prefabs.Values) MarkDestroyed(p);
            foreach (var s in scriptables) s.destroyed = true;
            objects.Clear(); scriptables.Clear(); prefabs.Clear(); scenes.Clear(); behaviours.Clear();
            routines.Clear(); invokes.Clear(); toDestroy.Clear(); loads.Clear();
            Physics.Clear();
            Resources.cache.Clear();
            pendingWake = null; buildingPrefab = false; pendingLevel = null; loadedLevel = "";
            time = realtime = 0; timeScale = 1; deltaTime = unscaledDeltaTime = 0; frameCount = 0;
            keysTyped.Clear(); keysDown.Clear(); keysUp.Clear();
            QuitRequested = false; LastOpenedUrl = null;
            PlayerPrefs.Reload();
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
            foreach (var t in go.transform.children) MarkDestroyed(t.go);
        }

        // ---- scenes ----

        internal static void RequestLevel(string name) { pendingLevel = name; }

        internal static AsyncOperation RequestLevelAsync(string name)
        {
            var op = new AsyncOperation { level = name };
            if (scenes.ContainsKey(name)) loads.Add(op);
            else { Debug.LogError("Scene '" + name + "' couldn't be loaded."); op.isDone = true; op.progress = 1; }
            return op;
        }

        static void LoadScene(string name)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded."); return; }
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.kept) DestroyNow(go);
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            loadedLevel = name;
            var wake = pendingWake = new List<MonoBehaviour>();
            try { build(); }
            finally { pendingWake = null; }
            Wake(wake);
        }

        // ---- lifecycle ----

        static void Wake(List<MonoBehaviour> list)
        {
            foreach (var b in list)
                if (!b.destroyed && !b.awoken && b.go.activeInHierarchy) { b.awoken = true; Send(b, "Awake"); }
            foreach (var b in list)
                if (!b.destroyed && b.awoken && !b.on && b.enabled && b.go.activeInHierarchy) { b.on = true; Send(b, "OnEnable"); }
        }

        static void Disable(MonoBehaviour b, bool stopRoutines)
        {
            if (stopRoutines) b.StopAllCoroutines();
            if (!b.on) return;
            b.on = false;
            Send(b, "OnDisable");
        }

        static void Subtree(GameObject go, List<MonoBehaviour> into)
        {
            foreach (var c in go.components) if (c is MonoBehaviour m && !m.destroyed) into.Add(m);
            foreach (var t in go.transform.children.ToArray()) Subtree(t.go, into);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (FindComponent(go, rc.type) == null) AddComponent(go, rc.type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            if (c is MonoBehaviour m && !go.isAsset)
            {
                behaviours.Add(m);
                if (pendingWake != null) pendingWake.Add(m);
                else Wake(new List<MonoBehaviour> { m });
            }
            return c;
        }

        static Component FindComponent(GameObject go, Type type)
        {
            foreach (var c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (go.isAsset || pendingWake != null) return;
            var list = new List<MonoBehaviour>();
            Subtree(go, list);
            if (nowActive) Wake(list);
            else foreach (var b in list) if (!b.go.activeInHierarchy) Disable(b, true);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            var m = b as MonoBehaviour;
            if (m == null || m.go == null || m.go.isAsset || pendingWake != null || m.destroyed || !m.go.activeInHierarchy) return;
            if (m.enabled) Wake(new List<MonoBehaviour> { m });
            else Disable(m, false);
        }

        internal static void DestroyLater(Object o)
        {
            // Destroy on a Transform is silently ignored here, while Unity logs an error for it.
            if (o == null || o is Transform) return;
            GameObject go = o as GameObject ?? (o as Component)?.go;
            if (go != null && go.isAsset) { Debug.LogError("Destroying assets is not permitted."); return; }
            if (!toDestroy.Contains(o)) toDestroy.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null || o is Transform) return;
            if (o is GameObject go)
            {
                var list = new List<MonoBehaviour>();
                Subtree(go, list);
                foreach (var b in list) Disable(b, true);
                foreach (var b in list) if (b.awoken) Send(b, "OnDestroy");
                Transform p = go.transform.parent;
                if (p != null) p.children.Remove(go.transform);
                go.transform.parentTr = null;
                MarkDestroyed(go);
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour b) { Disable(b, true); if (b.awoken) Send(b, "OnDestroy"); }
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else o.destroyed = true;
            invokes.RemoveAll(i => i.b.destroyed);
        }

        internal static Object FindObjectOfType(Type type)
        {
            foreach (var go in objects)
                if (!go.destroyed && go.activeInHierarchy)
                {
                    var c = FindComponent(go, type);
                    if (c != null) return c;
                }
            return null;
        }

        internal static GameObject Find(string path)
        {
            if (path.Contains("/"))
            {
                string[] parts = path.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var go in objects)
                    if (!go.destroyed && go.transform.parent == null && go.name == parts[0])
                    {
                        Transform t = go.transform.Find(parts[1]);
                        if (t != null && t.go.activeInHierarchy) return t.go;
                    }
                return null;
            }
            foreach (var go in objects)
                if (!go.destroyed && go.name == path && go.activeInHierarchy) return go;
            return null;
        }

        // ---- messages ----

        static readonly Dictionary<(Type, string, bool), (MethodInfo m, bool arg)> methods = new Dictionary<(Type, string, bool), (MethodInfo, bool)>();

        /// <summary>The method a message of that name reaches: public or private, the most derived first.</summary>
        internal static MethodInfo FindMethod(Type type, string name, bool hasArg) { return Lookup(type, name, hasArg).m; }

        static (MethodInfo m, bool arg) Lookup(Type type, string name, bool hasArg)
        {
            (MethodInfo m, bool arg) found;
            if (methods.TryGetValue((type, name, hasArg), out found)) return found;
            MethodInfo best = null, other = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object) && best == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == (hasArg ? 1 : 0)) { best = m; break; }
                    if (n == 0 && other == null) other = m;
                }
            best = best ?? other;
            found = (best, best != null && best.GetParameters().Length == 1);
            methods[(type, name, hasArg)] = found;
            return found;
        }

        static readonly object[] noArgs = new object[0];

        /// <summary>Calls the message on b if b has it; an exception is logged, as Unity does.</summary>
        internal static bool Send(MonoBehaviour b, string name, object arg = null, bool hasArg = false)
        {
            var found = Lookup(b.GetType(), name, hasArg);
            if (found.m == null) return false;
            try { found.m.Invoke(b, found.arg ? new[] { arg } : noArgs); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return true;
        }

        static void Pass(MonoBehaviour[] bs, string name)
        {
            foreach (var b in bs) if (b.on && b.started && !b.destroyed) Send(b, name);
        }

        internal static void SendMessage(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options)
        {
            bool got = false;
            if (!go.destroyed && go.activeInHierarchy)
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour b && !b.destroyed) got |= Send(b, name, arg, hasArg);
            if (!got && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartRoutine(MonoBehaviour b, IEnumerator e, string method)
        {
            if (e == null) return null;
            if (b.destroyed || !b.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + b.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = b, method = method };
            co.stack.Push(e);
            b.routines.Add(co);
            routines.Add(co);
            Advance(co);
            return co;
        }

        internal static void EndRoutine(Coroutine co)
        {
            co.done = true;
            co.owner.routines.Remove(co);
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); EndRoutine(co); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { EndRoutine(co); return; }
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = cur;
                co.waitFrame = frameCount;
                if (cur is WaitForSeconds w) co.due = time + w.seconds;
                return;
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (co.wait is WaitForSeconds) return frameCount > co.waitFrame && time + 1e-5 >= co.due;
            if (co.wait is Coroutine c) return c.done;
            if (co.wait is AsyncOperation op) return op.isDone;
            if (co.wait is WWW www) return www.isDone;
            return frameCount > co.waitFrame;
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (var co in routines.ToArray())
                if (!co.done && Ready(co, endOfFrame)) Advance(co);
            routines.RemoveAll(c => c.done);
        }

        internal static void AddInvoke(MonoBehaviour b, string name, float delay) { invokes.Add((b, name, time + delay)); }
        internal static void CancelInvoke(MonoBehaviour b, string name) { invokes.RemoveAll(i => i.b == b && i.name == name); }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (time + 1e-5 < i.due || !invokes.Remove(i)) continue;
                if (!i.b.destroyed) Send(i.b, i.name);
            }
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? ((Component)original).go;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(src, null, map);
            copy.name = src.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            if (!copy.isAsset)
            {
                var list = new List<MonoBehaviour>();
                Subtree(copy, list);
                behaviours.AddRange(list);
                if (pendingWake != null) pendingWake.AddRange(list); else Wake(list);
            }
            return original is GameObject ? copy : map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { active = src.active, layer = src.layer };
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.parentTr = parent;
            if (parent != null) parent.children.Add(go.transform);
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = go;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (var t in src.transform.children) if (!t.destroyed) CloneTree(t.go, go.transform, map);
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly FieldInfo enabledField = typeof(Behaviour).GetField("isEnabled", BindingFlags.Instance | BindingFlags.NonPublic);

        static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] fs;
            if (fieldCache.TryGetValue(type, out fs)) return fs;
            var list = new List<FieldInfo>();
            for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType)) list.Add(f);
            if (typeof(Behaviour).IsAssignableFrom(type)) list.Add(enabledField);
            return fieldCache[type] = list.ToArray();
        }

        /// <summary>Field values copied shallowly; references into the cloned tree point into the clone.</summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(from.GetType()))
            {
                object v = f.GetValue(from);
                // Object references, and the elements of Object arrays and of Lists, are remapped
                // into the clone. Every other value is copied as a reference, so an int[] field or
                // a class instance is shared between the original and the clone, whereas Unity
                // gives the clone its own copy of serialized arrays and classes.
                if (v is Object o) { Object m; if (map.TryGetValue(o, out m)) v = m; }
                else if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
                {
                    var na = (Array)a.Clone();
                    for (int i = 0; i < na.Length; i++) na.SetValue(Remap(na.GetValue(i), map), i);
                    v = na;
                }
                else if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                {
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) nl.Add(Remap(e, map));
                    v = nl;
                }
                f.SetValue(to, v);
            }
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            Object m;
            return v is Object o && map.TryGetValue(o, out m) ? m : v;
        }
    }
}
