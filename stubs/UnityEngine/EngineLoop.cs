// Not a Unity type: the frame loop that the engine runs and the host drives. It keeps the scene's objects, calls the
// scripts' messages in Unity's order (Awake, OnEnable, Start, the physics, Update, coroutines and invokes, LateUpdate,
// OnGUI, Destroy at the end of the frame, OnDisable, OnDestroy), loads scenes through the start's builder and steps Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        static readonly List<string> s_levels = new List<string>();
        static string s_pendingLevel;
        static bool s_inFrame;

        internal static int BuildingAsset;
        static readonly List<GameObject> s_nestedAssets = new List<GameObject>();

        // Set by the game's start: builds the named scene's objects; and builds the prefab at a Resources path (or null).
        public static Action<string> SceneBuilder;
        public static Func<string, GameObject> PrefabBuilder;
        // Set by the game's start: the build's scenes in order, as Unity's build settings number the levels
        // (OnLevelWasLoaded); a scene not named there is numbered after them in the order it is first loaded.
        public static string[] Levels = new string[0];

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float rate;
        }

        internal static void Register(GameObject go)
        {
            s_objects.Add(go);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in s_objects.ToArray())
                if (!go.m_destroyed && !go.m_isAsset)
                    yield return go;
        }

        // Builds a prefab: the objects made inside are assets, outside the scene, until instantiated (also a prefab
        // that a scene being built makes).
        public static GameObject BuildAsset(Func<GameObject> build)
        {
            BuildingAsset++;
            int first = s_objects.Count;
            try
            {
                return build();
            }
            finally
            {
                if (--BuildingAsset > 0)
                    s_nestedAssets.AddRange(s_objects.GetRange(first, s_objects.Count - first));
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            string key = type.FullName + ":" + name + ":" + parameters;
            if (s_methods.TryGetValue(key, out MethodInfo found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && (parameters < 0 ? m.GetParameters().Length <= 1 : m.GetParameters().Length == parameters))
                    {
                        found = m;
                        break;
                    }
            s_methods[key] = found;
            return found;
        }

        // Calls a script's message by name, with its argument where the method takes one; returns whether one was found.
        internal static bool CallMessage(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, -1);
            if (m == null)
                return false;
            object result;
            try
            {
                result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " in " + mb.GetType().Name + "." + name + "\n" + e.InnerException.StackTrace);
                return true;
            }
            // Any message method that returns an IEnumerator runs as a coroutine here, even Awake
            // or Update, while Unity runs only some messages such as Start as coroutines and does
            // not run Awake or Update that way.
            if (result is IEnumerator routine && !mb.m_destroyed)
                StartCoroutine(mb, routine);
            return true;
        }

        internal static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.m_awoken || mb.m_destroyed)
                return;
            mb.m_awoken = true;
            CallMessage(mb, "Awake", null);
            if (mb.m_enabled && !mb.m_destroyed && mb.gameObject.activeInHierarchy)
                CallMessage(mb, "OnEnable", null);
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (Component c in go.m_components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_destroyed)
                    continue;
                if (!mb.m_awoken)
                    Awaken(mb);
                else if (mb.m_enabled)
                    CallMessage(mb, "OnEnable", null);
            }
            foreach (Transform child in go.transform.m_children.ToArray())
                if (child.gameObject.m_activeSelf)
                    Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Transform child in go.transform.m_children.ToArray())
                if (child.gameObject.m_activeSelf)
                    Deactivate(child.gameObject);
            foreach (Component c in go.m_components.ToArray())
                if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed)
                {
                    StopCoroutines(mb, null);
                    if (mb.m_enabled)
                        CallMessage(mb, "OnDisable", null);
                }
        }

        internal static void QueueDestroy(Object obj, float time)
        {
            s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, time));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
                return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                    Deactivate(go);
                DestroyTree(go);
                if (go.transform.m_parent != null)
                    go.transform.m_parent.m_children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && mb.m_awoken)
                {
                    StopCoroutines(mb, null);
                    if (mb.m_enabled && mb.gameObject.activeInHierarchy)
                        CallMessage(mb, "OnDisable", null);
                    CallMessage(mb, "OnDestroy", null);
                }
                c.m_destroyed = true;
                c.gameObject.m_components.Remove(c);
            }
            else
            {
                obj.m_destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.m_children.ToArray())
                DestroyTree(child.gameObject);
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.m_awoken)
                {
                    StopCoroutines(mb, null);
                    CancelInvoke(mb, null);
                    CallMessage(mb, "OnDestroy", null);
                }
                c.m_destroyed = true;
            }
            go.m_destroyed = true;
            s_objects.Remove(go);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { m_owner = owner, m_routine = routine };
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
                if (co.m_owner == (object)owner && (methodName == null || co.m_routine.GetType().Name.Contains("<" + methodName + ">")))
                {
                    co.m_done = true;
                    s_coroutines.Remove(co);
                }
        }

        static bool Ready(Coroutine co)
        {
            object w = co.m_waitingFor;
            if (w is WaitForSeconds)
                return Time.time >= co.m_resumeTime;
            if (w is WWW www)
                return www.isDone;
            if (w is Coroutine inner)
                return inner.m_done;
            // Any other yielded value, including null and WaitForEndOfFrame, resumes in the next
            // frame's coroutine pass, whereas Unity resumes WaitForEndOfFrame at the end of the
            // same frame.
            return true;
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try
            {
                more = co.m_routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e.GetType().Name + ": " + e.Message + " in coroutine of " + co.m_owner.GetType().Name + "\n" + e.StackTrace);
                more = false;
            }
            if (!more)
            {
                co.m_done = true;
                s_coroutines.Remove(co);
                return;
            }
            object current = co.m_routine.Current;
            if (current is IEnumerator nested)
                current = StartCoroutine(co.m_owner, nested);
            co.m_waitingFor = current;
            co.m_frame = Time.frameCount;
            if (current is WaitForSeconds wait)
                co.m_resumeTime = Time.time + wait.m_seconds;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            s_invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_invokes.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.m_components)
                        if (c is MonoBehaviour mb && mb.m_enabled && mb.m_awoken && !mb.m_destroyed)
                            list.Add(mb);
            return list;
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in LiveBehaviours()) // not before its Start: one made this frame waits for the next
                if (mb.m_started && !mb.m_destroyed && mb.m_enabled && mb.gameObject.activeInHierarchy)
                    CallMessage(mb, message, null);
        }

        static void StartNew()
        {
            foreach (MonoBehaviour mb in LiveBehaviours())
                if (!mb.m_started && !mb.m_destroyed && mb.m_enabled && mb.gameObject.activeInHierarchy)
                {
                    mb.m_started = true;
                    CallMessage(mb, "Start", null);
                }
        }

        // One frame: Start, physics, the host's input, Update, coroutines and invokes, LateUpdate, OnGUI, end-of-frame work.
        public static void Step(Action input = null)
        {
            WWW.WaitForPending();
            s_inFrame = true;
            Time.Advance();
            StartNew();
            // Each body steps once a frame by the frame's deltaTime, and no FixedUpdate is sent;
            // Unity steps physics on a fixed timestep, zero or more times a frame, and calls
            // FixedUpdate before each step.
            foreach (GameObject go in SceneObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.m_components.ToArray())
                        if (c is Rigidbody body)
                            body.Simulate(Time.deltaTime);
            input?.Invoke();
            StartNew(); // what the input made starts before its first Update
            Broadcast("Update");
            foreach (Coroutine co in s_coroutines.ToArray())
                if (!co.m_done && co.m_frame != Time.frameCount && Ready(co))
                {
                    if (co.m_owner.m_destroyed)
                        s_coroutines.Remove(co);
                    else
                        Advance(co);
                }
            foreach (InvokeEntry e in s_invokes.ToArray())
            {
                if (e.time > Time.time || !s_invokes.Contains(e))
                    continue;
                if (e.rate < 0f || e.owner.m_destroyed)
                    s_invokes.Remove(e);
                else
                    e.time += e.rate;
                if (!e.owner.m_destroyed)
                    CallMessage(e.owner, e.method, null);
            }
            Broadcast("LateUpdate");
            GUI.BeginFrame();
            // OnGUI is sent once a frame here, while Unity calls it several times a frame, once
            // for each GUI event such as layout, repaint and input.
            Broadcast("OnGUI");
            GUI.EndFrame();
            foreach (KeyValuePair<Object, float> d in s_destroyQueue.ToArray())
                if (d.Value <= Time.time)
                {
                    s_destroyQueue.Remove(d);
                    DestroyNow(d.Key);
                }
            s_inFrame = false;
            if (s_pendingLevel != null)
                LoadLevel(s_pendingLevel);
        }

        internal static void LoadLevel(string name)
        {
            if (s_inFrame)
            {
                s_pendingLevel = name;
                return;
            }
            s_pendingLevel = null;
            foreach (GameObject go in SceneObjects())
                if (go.transform.m_parent == null && !go.m_dontDestroyOnLoad && !go.m_destroyed)
                    DestroyNow(go);
            if (Array.IndexOf(Levels, name) < 0 && !s_levels.Contains(name))
                s_levels.Add(name);
            Application.loadedLevelName = name;
            int first = s_objects.Count;
            s_nestedAssets.Clear();
            BuildAsset(() => { SceneBuilder?.Invoke(name); return null; });
            List<GameObject> built = s_objects.GetRange(first, s_objects.Count - first);
            built.RemoveAll(s_nestedAssets.Contains);
            foreach (GameObject go in built)
                go.m_isAsset = false;
            foreach (GameObject go in built)
                if (go.transform.m_parent == null && !go.m_destroyed)
                    Activate(go);
            int level = Array.IndexOf(Levels, name) >= 0 ? Array.IndexOf(Levels, name) : Levels.Length + s_levels.IndexOf(name);
            foreach (MonoBehaviour mb in LiveBehaviours())
                if (!mb.m_destroyed)
                    CallMessage(mb, "OnLevelWasLoaded", level);
        }
    }
}
