// Stand-in for the Unity player loop: the part of the engine stand-in that a host program (the
// example, the tests) uses to build a scene, run frames and feed input. Not a Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string activeScene = "";
        static string sceneToLoad;

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float next, rate;
        }

        /// <summary>Runs once a frame before the scripts' Update, for services such as networking.</summary>
        public static event Action BeforeUpdate;

        /// <summary>Everything in the scene, in creation order; prefabs are left out.</summary>
        public static IEnumerable<GameObject> SceneObjects() => all.Where(g => g.InScene).ToList();

        /// <summary>Takes a new object out of the scene, so it serves only as a prefab.</summary>
        public static GameObject Prefab(GameObject go)
        {
            ChangeState(go, () => go.prefab = true);
            return go;
        }

        /// <summary>Registers the builder of a scene and builds it; SceneManager.LoadScene builds it again.</summary>
        public static void LoadScene(string name, Action builder)
        {
            builders[name] = builder;
            activeScene = name;
            builder();
        }

        internal static void RequestLoad(string name) => sceneToLoad = name;

        /// <summary>Empties the scene and the engine's state, for a fresh start.</summary>
        public static void Reset()
        {
            // Reset only marks objects and components as destroyed, so no OnDisable or OnDestroy
            // runs, unlike Unity, which calls both on every enabled component when a scene is
            // unloaded; the scene load further down goes through here too.
            foreach (GameObject g in all.ToList())
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            all.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            Input.Clear();
            Time.time = 0;
            Time.frameCount = 0;
            sceneToLoad = null;
        }

        /// <summary>Runs one frame: Start, Update, invokes, coroutines, end of frame, destroys.</summary>
        public static void Step(float dt)
        {
            Time.deltaTime = dt;
            Time.time += dt;
            Time.frameCount++;
            BeforeUpdate?.Invoke();
            Behaviour[] behaviours = Object.FindObjectsOfType<Behaviour>();
            foreach (Behaviour b in behaviours.Where(b => !b.started))
            {
                if (!b.started && b.isActiveAndEnabled && !b.destroyed)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (Behaviour b in behaviours)
            {
                if (b.started && b.isActiveAndEnabled && !b.destroyed && b.gameObject.InScene) Call(b, "Update");
            }
            foreach (Invocation i in invokes.ToList())
            {
                if (invokes.Contains(i) && i.owner.gameObject.Live && Time.time >= i.next)
                {
                    i.next += i.rate;
                    Call(i.owner, i.method);
                }
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.endOfFrame && c.lastFrame < Time.frameCount && Time.time >= c.resumeAt) Resume(c);
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.endOfFrame) Resume(c);
            }
            Input.Clear();
            foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                Reset();
                activeScene = name;
                builders[name]();
            }
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                // Destroying a GameObject runs OnDisable on its live behaviours through
                // ChangeState but never OnDestroy, which Unity calls on every component of the
                // destroyed object and its children.
                ChangeState(go, () => go.destroyed = true);
                foreach (Transform t in go.transform.SelfAndDescendants())
                {
                    t.gameObject.destroyed = true;
                    foreach (Component c in t.gameObject.components) c.destroyed = true;
                    all.Remove(t.gameObject);
                }
                go.transform.parentTransform?.children.Remove(go.transform);
            }
            else if (o is Component c)
            {
                // A destroyed component gets OnDisable here but no OnDestroy, unlike Unity, which
                // calls OnDestroy as well.
                if (c is Behaviour b && b.isActiveAndEnabled && c.gameObject.Live) Call(b, "OnDisable");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        /// <summary>Makes a change to an object, then calls Awake, OnEnable and OnDisable on the
        /// objects of its tree whose live state (in the scene and active) changed.</summary>
        internal static void ChangeState(GameObject root, Action change)
        {
            List<(GameObject go, bool live)> before = root.transform.SelfAndDescendants().Select(t => (t.gameObject, t.gameObject.Live)).ToList();
            change();
            foreach ((GameObject go, bool live) in before)
            {
                bool now = go.Live;
                if (now == live) continue;
                foreach (Behaviour b in go.components.OfType<Behaviour>().ToList())
                {
                    if (now) Activate(b);
                    else
                    {
                        if (b.enabled) Call(b, "OnDisable");
                        coroutines.RemoveAll(c => c.owner == b);
                    }
                }
            }
        }

        internal static void Activate(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && b.gameObject.Live) Call(b, "OnEnable");
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[(type, name)] = m;
            }
            return m;
        }

        /// <summary>Calls a message method by name; an exception is logged and play goes on, as in Unity.</summary>
        internal static void Call(Object target, string name)
        {
            MethodInfo m = Method(target.GetType(), name);
            if (m == null) return;
            try
            {
                object result = m.Invoke(target, null);
                // Any message method that returns an IEnumerator is started as a coroutine, Awake
                // and Update included, whereas Unity does this for Start and some event messages
                // but never for Awake or Update.
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Resume(Coroutine c)
        {
            c.endOfFrame = false;
            c.lastFrame = Time.frameCount;
            while (c.stack.Count > 0)
            {
                bool more;
                try
                {
                    more = c.stack.Peek().MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    c.stack.Clear();
                }
                if (!more)
                {
                    if (c.stack.Count > 0) c.stack.Pop();
                    continue;
                }
                switch (c.stack.Peek().Current)
                {
                    case WaitForSeconds w:
                        c.resumeAt = Time.time + w.seconds;
                        return;
                    case WaitForEndOfFrame _:
                        c.endOfFrame = true;
                        return;
                    case IEnumerator nested:
                        c.stack.Push(nested);
                        continue;
                    default:
                        c.resumeAt = 0;
                        return;
                }
            }
            coroutines.Remove(c);
        }
    }
}
