// Stand-in for the Unity engine (UnityEngine player loop, Time, coroutines): a plain loop that the host and the tests step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<MonoBehaviour, (string, float)>> invokes = new List<KeyValuePair<MonoBehaviour, (string, float)>>();
        internal static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        internal static int requests;

        public static event Action<string> LevelRequested;

        // Web requests (WWW) in flight.
        public static int PendingRequests
        {
            get { return Volatile.Read(ref requests); }
        }

        // One frame: Start, Update, Invoke, coroutines, LateUpdate, then the destroys that are due.
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            // Moves with the step's deltaTime rather than wall-clock time, unlike Unity's
            // realtimeSinceStartup, so tests see it equal to the sum of the steps.
            Time.realtimeSinceStartup += deltaTime;
            Time.frameCount++;
            var behaviours = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                behaviours.AddRange(go.GetComponents<MonoBehaviour>());
            }
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.running && !mb.started)
                {
                    mb.started = true;
                    if (mb.Call("Start") is IEnumerator routine)
                    {
                        mb.StartCoroutine(routine);
                    }
                }
            }
            Send(behaviours, "Update");
            foreach (KeyValuePair<MonoBehaviour, (string, float)> invoke in invokes.ToArray())
            {
                if (invoke.Value.Item2 <= Time.time)
                {
                    invokes.Remove(invoke);
                    if (invoke.Key)
                    {
                        invoke.Key.Call(invoke.Value.Item1);
                    }
                }
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && !c.owner)
                {
                    c.done = true;
                }
                if (!c.done && c.frame < Time.frameCount && c.Ready())
                {
                    c.Advance();
                }
            }
            coroutines.RemoveAll(c => c.done);
            Send(behaviours, "LateUpdate");
            foreach (KeyValuePair<Object, float> d in destroys.ToArray())
            {
                if (d.Value <= Time.time)
                {
                    destroys.Remove(d);
                    Object.DestroyImmediate(d.Key);
                }
            }
        }

        private static void Send(List<MonoBehaviour> behaviours, string message)
        {
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.running && mb.started)
                {
                    mb.Call(message);
                }
            }
        }

        // Destroys every object and clears time, PlayerPrefs and the level asked for (for tests).
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                Object.DestroyImmediate(go);
            }
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            PlayerPrefs.values.Clear();
            Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0f;
            Time.frameCount = 0;
            Application.platform = RuntimePlatform.Android;
            LevelRequested = null;
        }

        // Destroys every object not kept by DontDestroyOnLoad, as loading a level does.
        public static void UnloadScene()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.keep)
                {
                    Object.DestroyImmediate(go);
                }
            }
        }

        internal static void RequestLevel(string name)
        {
            Debug.Log("LoadLevel " + name);
            LevelRequested?.Invoke(name);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }

        public static float realtimeSinceStartup { get; internal set; }

        internal static int frameCount { get; set; }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }

        public float progress
        {
            // Only ever 0 or 1, unlike Unity, which also reports values in between while the
            // operation runs.
            get { return this.isDone ? 1f : 0f; }
        }
    }

    // A running coroutine: a stack of enumerators (nested IEnumerators run inside it) and what it waits for.
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int frame;
        private object waiting;
        private float resumeAt;

        private Coroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            this.owner = owner;
            this.method = method;
            this.stack.Push(routine);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine " + (method ?? "") + " couldn't be started on " + owner.name + "!");
                return null;
            }
            var c = new Coroutine(owner, routine, method);
            EngineLoop.coroutines.Add(c);
            c.Advance();
            return c;
        }

        internal bool Ready()
        {
            switch (this.waiting)
            {
                case WaitForSeconds _:
                    return Time.time >= this.resumeAt;
                case WWW w:
                    return w.isDone;
                case AsyncOperation op:
                    return op.isDone;
                case Coroutine c:
                    return c.done;
                default:
                    return true;
            }
        }

        internal void Advance()
        {
            this.frame = Time.frameCount;
            while (!this.done)
            {
                if (this.stack.Count == 0)
                {
                    this.done = true;
                    return;
                }
                IEnumerator e = this.stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex);
                    this.done = true;
                    return;
                }
                if (!more)
                {
                    this.stack.Pop();
                    continue;
                }
                if (e.Current is IEnumerator nested)
                {
                    this.stack.Push(nested);
                    continue;
                }
                this.waiting = e.Current;
                if (this.waiting is WaitForSeconds w)
                {
                    this.resumeAt = Time.time + w.seconds;
                }
                return;
            }
        }
    }
}
