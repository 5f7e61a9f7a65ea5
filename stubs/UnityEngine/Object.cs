// Stand-in for the Unity engine (UnityEngine.Object): plain state, not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private static int nextId;
        [NonSerialized] private int id = ++nextId;
        [NonSerialized] private string objectName;
        [NonSerialized] internal bool destroyed;

        public virtual string name
        {
            get { return this.objectName; }
            set { this.objectName = value; }
        }

        public int GetInstanceID()
        {
            return this.id;
        }

        public override string ToString()
        {
            return this.name + " (" + this.GetType().FullName + ")";
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        // Unity's rule: a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return this.id;
        }

        internal virtual void DestroyNow()
        {
            this.destroyed = true;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
            {
                EngineLoop.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
            {
                obj.DestroyNow();
            }
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.keep = true;
            }
        }

        /// <summary>
        /// Unity copies only serialized fields (public ones or those marked [SerializeField]). This
        /// stub's clone gets every instance field that is neither [NonSerialized] nor readonly,
        /// private ones included, as CopyFields walks the declared fields of each type up to
        /// Object.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                Object copy = (Object)original.MemberwiseClone();
                copy.id = ++nextId;
                CopyFields(original, copy, typeof(Object), new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(go, null, map);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, typeof(Object), map);
                }
            }
            root.name = go.name + "(Clone)";
            root.Refresh();
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name);
            go.tag = src.tag;
            go.active = src.active;
            go.placeholder = src.placeholder;
            map[src] = go;
            map[src.transform] = go.transform;
            if (parent != null)
            {
                go.transform.parentTransform = parent;
                parent.children.Add(go.transform);
            }
            foreach (Component c in src.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.owner = go;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform.children)
            {
                CloneTree(child.gameObject, go.transform, map);
            }
            return go;
        }

        // Copies the fields of src into dst; objects of the copied tree are mapped to their copies,
        // arrays, lists and [Serializable] classes are copied, delegates and other references are left as dst made them.
        private static void CopyFields(object src, object dst, Type stop, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && t != stop; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && CloneValue(f.GetValue(src), map, out object v))
                    {
                        f.SetValue(dst, v);
                    }
                }
            }
        }

        private static bool CloneValue(object v, Dictionary<object, object> map, out object result)
        {
            result = v;
            Type t = v?.GetType();
            if (v == null || v is string || t.IsValueType)
            {
                return true;
            }
            if (v is Object)
            {
                result = map.TryGetValue(v, out object m) ? m : v;
                return true;
            }
            if (map.TryGetValue(v, out object done))
            {
                result = done;
                return true;
            }
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++)
                {
                    CloneValue(a.GetValue(i), map, out object e);
                    na.SetValue(e, i);
                }
                result = na;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                map[v] = list;
                foreach (object item in (IList)v)
                {
                    CloneValue(item, map, out object e);
                    list.Add(e);
                }
                result = list;
                return true;
            }
            if (v is Delegate || !t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(object).Assembly)
            {
                return false;
            }
            result = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            map[v] = result;
            CopyFields(v, result, null, map);
            return true;
        }
    }
}
