// Stand-in for the Unity engine (UnityEngine GameObject, Component, Behaviour, MonoBehaviour, Transform): plain state, not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool keep;
        // Placeholder art (missing art from Resources or an asset bundle, its copies and its parts): Transform.Find
        // makes the named part it is asked for.
        internal bool placeholder;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            this.tag = "Untagged";
            // Every object gets a RectTransform, unlike Unity, which gives a plain Transform to
            // objects that are not UI.
            this.transform = new RectTransform();
            this.transform.owner = this;
            this.components.Add(this.transform);
            EngineLoop.objects.Add(this);
        }

        internal static GameObject Placeholder(string name)
        {
            return new GameObject(name) { placeholder = true };
        }

        public Transform transform { get; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag { get; set; }

        public bool activeSelf
        {
            get { return this.active; }
        }

        public bool activeInHierarchy
        {
            get { return this.active && !this.destroyed && (this.transform.parent == null || this.transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (this.active != value)
            {
                this.active = value;
                this.Refresh();
            }
        }

        // Runs Awake/OnEnable/OnDisable on the behaviours of this object and its children as their state asks.
        internal void Refresh()
        {
            foreach (Component c in this.components.ToArray())
            {
                (c as MonoBehaviour)?.Refresh();
            }
            foreach (Transform child in this.transform.children.ToArray())
            {
                child.gameObject.Refresh();
            }
        }

        internal override void DestroyNow()
        {
            if (this.destroyed)
            {
                return;
            }
            foreach (Transform child in this.transform.children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            foreach (Component c in this.components.ToArray())
            {
                c.Detach();
            }
            this.transform.parent?.children.Remove(this.transform);
            this.destroyed = true;
            EngineLoop.objects.Remove(this);
        }

        public static GameObject Find(string name)
        {
            // A name with slashes is matched here as one whole name, unlike Unity, which reads it
            // as a path down the hierarchy.
            return EngineLoop.objects.Find(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            return EngineLoop.objects.Find(g => g.tag == tag && g.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindWithTag(tag);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)this.AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.owner = this;
            this.components.Add(c);
            (c as MonoBehaviour)?.Refresh();
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in this.components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return this.components.Find(type.IsInstanceOfType);
        }

        public Component GetComponent(string type)
        {
            return this.components.Find(c => c.GetType().Name == type);
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in this.components)
            {
                if (c is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            if (!this.activeInHierarchy)
            {
                return default(T);
            }
            T found = this.GetComponent<T>();
            for (int i = 0; found == null && i < this.transform.children.Count; i++)
            {
                found = this.transform.children[i].gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        public void SendMessage(string methodName)
        {
            this.SendMessage(methodName, null);
        }

        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            // Components are called even when the object is inactive, unlike Unity, which sends no
            // message to inactive objects.
            foreach (Component c in this.components.ToArray())
            {
                if (c is MonoBehaviour mb && MonoBehaviour.FindMethod(mb.GetType(), methodName) != null)
                {
                    received = true;
                    mb.Call(methodName, value);
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject
        {
            get { return this.owner; }
        }

        public Transform transform
        {
            get { return this.owner.transform; }
        }

        public override string name
        {
            get { return this.owner.name; }
            set { this.owner.name = value; }
        }

        internal override void DestroyNow()
        {
            // A Transform is left in place with nothing logged, unlike Unity, which logs an error
            // and tells you to destroy the GameObject instead.
            if (!(this is Transform) && !this.destroyed)
            {
                this.Detach();
                this.owner.components.Remove(this);
            }
        }

        internal virtual void Detach()
        {
            this.destroyed = true;
        }

        public T GetComponent<T>()
        {
            return this.owner.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return this.owner.GetComponent(type);
        }

        public Component GetComponent(string type)
        {
            return this.owner.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return this.owner.GetComponents<T>();
        }

        public void SendMessage(string methodName)
        {
            this.owner.SendMessage(methodName, null);
        }

        public void SendMessage(string methodName, object value)
        {
            this.owner.SendMessage(methodName, value);
        }
    }

    public class Behaviour : Component
    {
        private bool enabledState = true;

        public bool enabled
        {
            get { return this.enabledState; }
            set
            {
                if (this.enabledState != value)
                {
                    this.enabledState = value;
                    (this as MonoBehaviour)?.Refresh();
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;
        [NonSerialized] internal bool running;

        internal void Refresh()
        {
            if (this.destroyed)
            {
                return;
            }
            bool active = this.owner.activeInHierarchy;
            if (active && !this.awoken)
            {
                this.awoken = true;
                this.Call("Awake");
                if (this.destroyed)
                {
                    return;
                }
            }
            bool run = active && this.enabled;
            if (run != this.running)
            {
                this.running = run;
                this.Call(run ? "OnEnable" : "OnDisable");
            }
            if (!active)
            {
                this.StopAllCoroutines();
            }
        }

        internal override void Detach()
        {
            if (this.running)
            {
                this.running = false;
                this.Call("OnDisable");
            }
            if (this.awoken)
            {
                this.Call("OnDestroy");
            }
            this.StopAllCoroutines();
            base.Detach();
        }

        // A Unity message: a method of that name, public or not, with no parameter or one.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo found))
            {
                for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length <= 1)
                        {
                            found = m;
                            break;
                        }
                    }
                }
                methods[(type, name)] = found;
            }
            return found;
        }

        // Calls a message; an exception is logged, as Unity does, and the caller goes on.
        internal object Call(string name, object arg = null)
        {
            MethodInfo m = FindMethod(this.GetType(), name);
            try
            {
                return m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            catch (ArgumentException e)
            {
                Debug.LogError(e);
            }
            return null;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutine.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return this.StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            return Coroutine.Start(this, this.Call(methodName, value) as IEnumerator, methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
            }
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in EngineLoop.coroutines)
            {
                if (c.owner == this && c.method == methodName)
                {
                    c.done = true;
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in EngineLoop.coroutines)
            {
                if (ReferenceEquals(c.owner, this))
                {
                    c.done = true;
                }
            }
        }

        public void Invoke(string methodName, float time)
        {
            EngineLoop.invokes.Add(new KeyValuePair<MonoBehaviour, (string, float)>(this, (methodName, Time.time + time)));
        }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 localEulerAngles
        {
            get { return this.localRotation.eulerAngles; }
            set { this.localRotation = Quaternion.Euler(value); }
        }

        // World values: the position adds the parents' positions; rotation is kept plain.
        public Vector3 position
        {
            // Parents' rotation and scale are not applied, unlike Unity, so a child of a rotated
            // or scaled parent reports a position different from
            // parent.TransformPoint(localPosition).
            get { return this.parentTransform == null ? this.localPosition : this.parentTransform.position + this.localPosition; }
            set { this.localPosition = this.parentTransform == null ? value : value - this.parentTransform.position; }
        }

        public Quaternion rotation
        {
            get { return this.localRotation; }
            set { this.localRotation = value; }
        }

        public Transform parent
        {
            get { return this.parentTransform; }
            set { this.SetParent(value); }
        }

        public Transform root
        {
            get { return this.parentTransform == null ? this : this.parentTransform.root; }
        }

        public int childCount
        {
            get { return this.children.Count; }
        }

        public void SetParent(Transform parent)
        {
            this.SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 world = this.position;
            this.parentTransform?.children.Remove(this);
            this.parentTransform = parent;
            parent?.children.Add(this);
            // Only the world position is kept, unlike Unity, which keeps the world rotation and
            // scale as well.
            if (worldPositionStays)
            {
                this.position = world;
            }
            this.owner.Refresh();
        }

        public Transform GetChild(int index)
        {
            return this.children[index];
        }

        // A local point to world space: scaled, rotated and moved by this transform, then by each parent.
        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = this.localRotation * new Vector3(position.x * this.localScale.x, position.y * this.localScale.y, position.z * this.localScale.z) + this.localPosition;
            return this.parentTransform == null ? p : this.parentTransform.TransformPoint(p);
        }

        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform child = t?.children.Find(c => c.name == part);
                if (child == null && t != null && t.owner.placeholder)
                {
                    // The art's named parts are not known here: a blank part of that name is made on the first ask and kept.
                    child = GameObject.Placeholder(part).transform;
                    child.SetParent(t, false);
                }
                t = child;
            }
            return t;
        }

        public Transform FindChild(string name)
        {
            return this.Find(name);
        }

        public IEnumerator GetEnumerator()
        {
            return this.children.ToArray().GetEnumerator();
        }

        public void SetAsFirstSibling()
        {
            this.parentTransform?.children.Remove(this);
            this.parentTransform?.children.Insert(0, this);
        }

        public void SetAsLastSibling()
        {
            this.parentTransform?.children.Remove(this);
            this.parentTransform?.children.Add(this);
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        // Plain values with the pivot in the middle: the offsets are the corners around anchoredPosition.
        public Vector2 offsetMin
        {
            // Anchors and the real pivot are not read, unlike Unity, whose offsets are measured
            // from the anchor corners.
            get { return this.anchoredPosition - this.sizeDelta * 0.5f; }
            set { this.SetCorners(value, this.offsetMax); }
        }

        public Vector2 offsetMax
        {
            get { return this.anchoredPosition + this.sizeDelta * 0.5f; }
            set { this.SetCorners(this.offsetMin, value); }
        }

        public Rect rect
        {
            get { return new Rect(-this.sizeDelta.x * 0.5f, -this.sizeDelta.y * 0.5f, this.sizeDelta.x, this.sizeDelta.y); }
        }

        private void SetCorners(Vector2 min, Vector2 max)
        {
            this.sizeDelta = max - min;
            this.anchoredPosition = (min + max) * 0.5f;
        }
    }
}
