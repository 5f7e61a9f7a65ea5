/*
 * Unity scene-graph helpers. They accept any Transform, GameObject or Component, turn it into its
 * Transform through _GetTransform, and then re-parent, detach, reset, activate, search or measure
 * in local space. Lookups take two kinds of path: dotted child paths under a given object, walked
 * one level per segment, or slash-separated hierarchy paths that start at a root object found by
 * name. TransformInfo snapshots local position, rotation and scale so that re-parenting can
 * restore them. Most methods log a warning and return null, false or an empty array on bad input
 * rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A snapshot of a transform's local position, rotation and scale; Apply writes the three values
/// back as local values.
/// </summary>
public class TransformInfo
{
    public Vector3 position;
    public Quaternion rotation;
    public Vector3 scale;

    public void Apply(Transform p_target)
    {
        p_target.localPosition = position;
        p_target.localScale = scale;
        p_target.localRotation = rotation;
    }
}

namespace com.torlabex
{
    public static class UnityX
    {
        #region Private methods cache

        /// <summary>
        /// Maps hierarchy paths, in the form made by hierarchyName, to their Transforms for
        /// GetTransform.
        /// </summary>
        private static Dictionary<string, Transform> tCache;

        private static Transform _GetTransform(UnityEngine.Object p_obj)
        {
            // Unity's overloaded == treats a destroyed object as null, so destroyed objects also
            // return null here.
            if (p_obj == null) return null;

            if (p_obj is Transform)
            {
                return p_obj as Transform;
            }

            if (p_obj is GameObject)
            {
                return (p_obj as GameObject).transform;
            }

            if (p_obj is Component)
            {
                return (p_obj as Component).transform;
            }

            // Other Unity objects, such as assets, have no transform and give null.
            return null;
        }

        #endregion

        #region Local Transform

        public static TransformInfo GetLocalTransformInfo(this Transform p_t)
        {
            // Returns null for a null transform; otherwise a new snapshot that later changes to
            // the transform do not affect.
            return p_t == null ? null : new TransformInfo()
            {
                position = p_t.localPosition,
                rotation = p_t.localRotation,
                scale = p_t.localScale
            };
        }

        #endregion

        #region Private methods

        private static void _AddChild(Transform p_parent, Transform p_child, bool p_active = true, bool p_keepLocalTransform = true)
        {
            if (p_child == null)
            {
                Debug.LogWarning("UnityUtils._GetChildByName() error - child should not be null");
                return;
            }

            if (p_parent == null)
            {
                Debug.LogWarning("UnityUtils._GetChildByName() error - parent should not be null");
                return;
            }

            // Setting parent keeps the child's world pose, which changes its local values; the
            // snapshot restores the old local values relative to the new parent.
            if (p_keepLocalTransform)
            {
                TransformInfo t = p_child.GetLocalTransformInfo();
                p_child.parent = p_parent.transform;
                t.Apply(p_child);
            }
            else
            {
                p_child.parent = p_parent.transform;
            }

            // A false value leaves the child's active state unchanged and does not deactivate it.
            if (p_active)
            {
                p_child.gameObject.SetActive(true);
            }
        }

        private static Transform _GetChildByName(Transform p_parent, string p_childName)
        {
            if (string.IsNullOrEmpty(p_childName))
            {
                Debug.LogWarning("UnityUtils._GetChildByName() error - childName should not be null");
                return null;
            }

            // Each dot is one level down, e.g. "Body.Arm.Hand" finds Body, then Arm under it, then
            // Hand; a child whose own name contains a dot cannot be reached.
            string[] childNames = p_childName.Split(new char[] { '.' });

            Transform current = p_parent;

            foreach (string childName in childNames)
            {
                current = current.FindChild(childName);

                if (current == null)
                {
                    Debug.LogWarning("UnityUtils._GetChildByName() error - Can not find child <" + childName + ":::::" + p_childName + "> in transform<" + p_parent + ">");
                    return null;
                }
            }

            return current.transform;
        }

        private static Transform[] _GetChildren(Transform p_parent, bool p_deep = false, bool p_includeMe = false)
        {
            if (p_parent == null)
            {
                return new Transform[] { };
            }

            List<Transform> list = new List<Transform>();

            if (p_includeMe)
            {
                list.Add(p_parent);
            }

            foreach (Transform child in p_parent)
            {
                if (p_deep)
                {
                    // The recursive call includes the child itself, so the order is depth-first
                    // preorder, e.g. A with child B, whose child is C, gives [B, C], or [A, B, C]
                    // with p_includeMe.
                    list.AddRange(_GetChildren(child, true, true));
                }
                else
                {
                    list.Add(child);
                }
            }

            return list.ToArray();
        }

        private static void _ResetTransform(Transform p_target)
        {
            if (p_target == null) return;

            p_target.transform.localPosition = Vector3.zero;
            p_target.transform.localScale = Vector3.one;
            p_target.transform.localRotation = Quaternion.identity;
        }

        #endregion

        /// <summary>
        /// Object.Destroy may not be used in edit mode, so outside play mode the object is removed
        /// at once with DestroyImmediate; in play mode removal is deferred to the end of the frame.
        /// </summary>
        public static void Destroy(this UnityEngine.Object p_target)
        {
            if (Application.isPlaying)
            {
                UnityEngine.Object.Destroy(p_target);
            }
            else
            {
                UnityEngine.Object.DestroyImmediate(p_target);
            }
        }

        /// <summary>
        /// Merges sharedMesh bounds, each taken to world space through its mesh's transform. With no
        /// mesh, the result is default(Bounds): origin and zero size.
        /// </summary>
        public static Bounds GetBound(this UnityEngine.Object p_go, bool p_deep = false)
        {
            if (p_go == null)
            {
                return default(Bounds);
            }

            Bounds? b = null;
            // The object itself is included, along with its direct children, or all descendants
            // with p_deep.
            MeshFilter[] filters = p_go.GetChildren<MeshFilter>(p_deep, true);
            foreach (MeshFilter filter in filters.Where(p_mf => p_mf.sharedMesh != null))
            {
                // The eight corners of the mesh's local bounds, moved through its transform.
                Bounds local = filter.sharedMesh.bounds;
                // The first corner, local.min, seeds a zero-size box so that the world origin is
                // never encapsulated.
                Bounds world = new Bounds(filter.transform.TransformPoint(local.min), Vector3.zero);
                // The bits of c choose min or max per axis, e.g. c = 5 (binary 101) gives max.x,
                // min.y and max.z. The loop visits the other seven corners.
                for (int c = 1; c < 8; c++)
                {
                    world.Encapsulate(new Bounds(filter.transform.TransformPoint(new Vector3((c & 1) == 0 ? local.min.x : local.max.x,
                        (c & 2) == 0 ? local.min.y : local.max.y, (c & 4) == 0 ? local.min.z : local.max.z)), Vector3.zero));
                }
                // The nullable b stays empty until the first mesh, so that default(Bounds) at the
                // origin is never merged in.
                if (!b.HasValue)
                {
                    b = world;
                }
                else
                {
                    Bounds bounds = b.Value;
                    bounds.Encapsulate(world);
                    b = bounds;
                }
            }

            return b.HasValue ? b.Value : default(Bounds);
        }

        public static void ResetTransform(this UnityEngine.Object p_c)
        {
            // Sets local position to zero, scale to one and rotation to identity; objects without
            // a transform are ignored.
            _ResetTransform(_GetTransform(p_c));
        }

        public static void SetActive(this UnityEngine.Object[] p_list, bool p_active)
        {
            // Entries with no transform, including null or destroyed ones, are skipped.
            foreach (UnityEngine.Object obj in p_list)
            {
                Transform t = _GetTransform(obj);
                if (t != null)
                {
                    t.gameObject.SetActive(p_active);
                }
            }
        }


        #region Extension methods

        public static T[] GetChildren<T>(this UnityEngine.Object p_parent, bool p_deep = false, bool p_includeMe = false) where T : Component
        {
            // GetComponent<T> takes only the first T on each transform; transforms without one are
            // dropped, and the order of _GetChildren is kept.
            return _GetChildren(_GetTransform(p_parent), p_deep, p_includeMe).Select(p_child => p_child.GetComponent<T>()).ToList().FindAll(item => item != null).ToArray();
        }

        /// <summary>
        /// Matches by type name through GetComponent(string) and returns at the first hit.
        /// </summary>
        public static bool HasComponent(this UnityEngine.Object p_parent, string type, bool p_deep = false, bool p_includeMe = false)
        {
            Transform tParent = _GetTransform(p_parent);
            if (tParent == null)
            {
                return false;
            }

            if (p_includeMe)
            {
                Component c = tParent.GetComponent(type);
                if (c != null)
                {
                    return true;
                }
            }

            foreach (Transform child in tParent)
            {
                if (child == tParent)
                {
                    continue;
                }

                // A child with its own children is searched recursively with includeMe, so the
                // child itself is checked before its descendants; a leaf child is checked
                // directly.
                if (p_deep && child.childCount > 0)
                {
                    if (child.HasComponent(type, true, true))
                    {
                        return true;
                    }
                }
                else
                {
                    Component c = child.GetComponent(type);
                    if (c != null)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        static public string hierarchyName(this GameObject go)
        {
            // Walks up to the root and prefixes each parent name, e.g. Hand under Arm under Body
            // gives "Body/Arm/Hand", the form GetTransform takes.
            string path = go.name;
            Transform trans = go.transform;

            while (trans.parent != null)
            {
                trans = trans.parent;
                path = trans.name + "/" + path;
            }

            return path;
        }
        static public Transform GetTransform(this string hName, bool validate = false)
        {
            if (string.IsNullOrEmpty(hName))
            {
                return null;
            }

            if (tCache == null)
            {
                tCache = new Dictionary<string, Transform>();
            }

            Transform result = tCache.ContainsKey(hName) ? tCache[hName] : null;
            // A cached entry is returned as it stands, or, when validate is set, only if its
            // current hierarchy path still equals hName; otherwise the path is resolved again.
            if (result != null)
            {
                if (!validate || result.gameObject.hierarchyName() == hName)
                {
                    return result;
                }
            }

            List<string> names = hName.Split('/').ToList();
            string parentName = names[0];

            // GameObject.Find returns only active objects, so an inactive root makes the lookup
            // fail.
            GameObject parent = GameObject.Find(parentName);

            if (parent == null)
            {
                Debug.LogWarning("Can not find GameObject <" + parentName + "> It might be deactivated, not yet found a workaround");
                return null;
            }

            names.RemoveAt(0);

            // Example: "Canvas/Panel/Button" finds Canvas, then looks up "Panel/Button" under it
            // with FindChild; a single-segment path returns the root's transform.
            string childName = ArrayUtils.Join(names.ToArray(), "/");
            return string.IsNullOrEmpty(childName) ? parent.transform : parent.transform.FindChild(childName);
        }

        /// <summary>
        /// Same search as the string overload, with GetComponent(Type) matching by type.
        /// </summary>
        public static bool HasComponent(this UnityEngine.Object p_parent, Type type, bool p_deep = false, bool p_includeMe = false)
        {
            Transform tParent = _GetTransform(p_parent);
            if (tParent == null)
            {
                return false;
            }

            if (p_includeMe)
            {
                Component c = tParent.GetComponent(type);
                if (c != null)
                {
                    return true;
                }
            }

            foreach (Transform child in tParent)
            {
                if (p_deep && child.childCount > 0)
                {
                    if (child.HasComponent(type, true, true))
                    {
                        return true;
                    }
                }
                else
                {
                    Component c = child.GetComponent(type);
                    if (c != null)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public static GameObject[] GetChildren(this UnityEngine.Object p_parent, bool p_deep = false, bool p_includeMe = false)
        {
            // Uses the same order as _GetChildren and maps each transform to its GameObject.
            return _GetChildren(_GetTransform(p_parent), p_deep, p_includeMe).Select(p_child => p_child.gameObject).ToArray();
        }

        #region T

        public static T GetChildByName<T>(this UnityEngine.Object p_target, string p_childName) where T : Component
        {
            Transform tChild = _GetChildByName(_GetTransform(p_target), p_childName);
            // Null when the dotted path is not found or the child has no T component.
            return tChild == null ? null : tChild.GetComponent<T>();
        }

        public static T[] GetChildrenByNames<T>(this UnityEngine.Object p_target, params string[] p_childNames) where T : Component
        {
            // The results line up with the names by index, with null wherever a lookup failed.
            T[] tList = new T[p_childNames.Length];

            for (int i = 0; i < p_childNames.Length; i++)
            {
                tList[i] = p_target.GetChildByName<T>(p_childNames[i]);
            }

            return tList;
        }
        #endregion

        #region GameObject

        public static GameObject GetChildByName(this UnityEngine.Object p_target, string p_childName)
        {
            Transform tChild = _GetChildByName(_GetTransform(p_target), p_childName);
            return tChild == null ? null : tChild.gameObject;
        }

        public static GameObject[] GetChildrenByNames(this UnityEngine.Object p_target, params string[] p_childNames)
        {
            // Index-aligned with p_childNames, holding null for each path that was not found.
            GameObject[] tList = new GameObject[p_childNames.Length];

            for (int i = 0; i < p_childNames.Length; i++)
            {
                tList[i] = p_target.GetChildByName(p_childNames[i]);
            }

            return tList;
        }

        #endregion

        public static UnityEngine.Object RemoveInHierachy(this UnityEngine.Object p_target, bool p_autoActive = true)
        {
            Transform tChild = _GetTransform(p_target);

            // A null parent moves the object to the scene root.
            tChild.parent = null;

            // When p_autoActive is true the detached object is deactivated.
            if (p_autoActive)
            {
                tChild.gameObject.SetActive(false);
            }

            // Returns the same object to allow chaining.
            return p_target;
        }

        public static Transform RemoveChildByName(this UnityEngine.Object p_target, string p_childName, bool p_autoActive = true)
        {
            // Returns the detached Transform, or null when the dotted path is not found.
            Transform tChild = _GetChildByName(_GetTransform(p_target), p_childName);

            if (tChild != null)
            {
                tChild.RemoveInHierachy(p_autoActive);
            }

            return tChild;
        }

        public static UnityEngine.Object AddChild(this UnityEngine.Object p_parent, UnityEngine.Object p_child, bool p_autoActive = true, bool p_keepLocalTransform = true)
        {
            if (p_child == null)
            {
                Debug.LogWarning("UnityUtils.AddChild() error - child should not be nul");
                return null;
            }

            if (p_parent == null)
            {
                Debug.LogWarning("UnityUtils.AddChild() error - parent should not be null");
                return null;
            }

            // Both objects are turned into Transforms here; one with no transform is logged and
            // skipped by _AddChild.
            _AddChild(_GetTransform(p_parent), _GetTransform(p_child), p_autoActive, p_keepLocalTransform);

            return p_child;
        }

        public static UnityEngine.Object[] AddChildren(this UnityEngine.Object p_parent, bool p_autoActive = true, bool p_keepLocalTransform = true, params UnityEngine.Object[] p_children)
        {
            if (p_children == null)
            {
                Debug.LogWarning("UnityUtils.AddChildren() error - children should not be null");
                return null;
            }

            if (p_parent == null)
            {
                Debug.LogWarning("UnityUtils.AddChildren() error - parent should not be null");
                return null;
            }

            Transform tParent = _GetTransform(p_parent);

            // Each child goes through _AddChild separately, so an entry with no transform is
            // logged and skipped while the rest are still attached.
            foreach (UnityEngine.Object child in p_children)
            {
                Transform tChild = _GetTransform(child);

                _AddChild(tParent, tChild, p_autoActive, p_keepLocalTransform);
            }

            // Returns the same array that was passed in, including any entries that were skipped.
            return p_children;
        }
        #endregion
    }
}
