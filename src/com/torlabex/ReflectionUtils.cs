/*
 * Reflection helpers that read, write, test and invoke members by name. Every member lookup
 * defaults to ALL_FLAGS, so private and static members are found unless the caller passes narrower
 * flags. Most methods accept an optional Type to search in place of the object's runtime type. A
 * null object or empty name returns null or false, and a member that is not found logs a Unity
 * warning. GetTypeByName resolves a class name through Unity and keeps each resolved type in a
 * static cache.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace com.torlabex
{
    public static class ReflectionUtils
    {
        #region Private properties

        /// <summary>
        /// Covers public and non-public, instance and static members; FlattenHierarchy also finds
        /// public and protected static members declared on base types.
        /// </summary>
        private const BindingFlags ALL_FLAGS = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy;
        /// <summary>
        /// Created on first use and keyed by class name alone, so a later call with a different
        /// package gets the type cached by the first call.
        /// </summary>
        private static Dictionary<string, Type> TypeDict;

        #endregion

        public static T ChangeType<T>(this object p_value)
        {
            // Convert.ChangeType needs an IConvertible source, e.g. "42".ChangeType<int>() gives
            // 42.
            return (T)Convert.ChangeType(p_value, typeof(T));
        }

        public static bool HasMethod(this Type p_type, string p_methodName, BindingFlags? p_flags = null)
        {
            // The name must not be overloaded under these flags, since GetMethod(string,
            // BindingFlags) throws AmbiguousMatchException when more than one method matches.
            return p_type.GetMethod(p_methodName, p_flags ?? ALL_FLAGS) != null;
        }

        public static bool HasMethod(this object p_obj, string p_methodName, BindingFlags? p_flags = null)
        {
            if (p_obj == null || string.IsNullOrEmpty(p_methodName)) return false;

            Type type = p_obj.GetType();

            return type.GetMethod(p_methodName, p_flags ?? ALL_FLAGS) != null;
        }

        public static Type GetTypeByName(this string p_className, string p_pck = "UnityEditor")
        {
            if (TypeDict == null)
            {
                TypeDict = new Dictionary<string, Type>();
            }

            // Only non-null types are ever stored, and a null entry found under a key is removed
            // before the lookup is retried.
            bool keyExist = TypeDict.ContainsKey(p_className);
            Type t = keyExist ? TypeDict[p_className] : null;

            if (keyExist)
            {
                if (t != null)
                {
                    return t;
                }
                else
                {
                    TypeDict.Remove(p_className);
                }
            }

            // A failed lookup is not cached, so each later call with that name queries Unity
            // again.
            t = UnityEngine.Types.GetType(p_className, p_pck);

            if (t != null)
            {
                TypeDict.Add(p_className, t);
            }
            else
            {
                Debug.LogWarning(string.Format("Type <{0}> not found in package <{1}>", p_className, p_pck));
            }

            return t;
        }

        public static object CallFunc(this object p_obj, string p_methodName, params object[] p_parameters)
        {
            if (p_obj is Type)
            {
                // A Type argument means a static call: GetMethod(string) searches only public
                // members, and the method is invoked with no target.
                return ((Type)p_obj).GetMethod(p_methodName).Invoke(null, p_parameters);
            }
            // Forwards with the runtime type and ALL_FLAGS, so non-public instance methods are
            // reachable here.
            return CallFunc(p_obj, null, p_methodName, null, p_parameters);
        }

        public static object CallFunc(this object p_obj, Type p_type, string p_methodName, BindingFlags? p_flags = null, params object[] p_parameters)
        {
            if (p_obj == null || string.IsNullOrEmpty(p_methodName)) return null;

            // Passing a base type lets a caller reach private members declared there, which the
            // runtime type's lookup does not return.
            if (p_type == null) p_type = p_obj.GetType();

            MethodInfo m = p_type.GetMethod(p_methodName, p_flags ?? ALL_FLAGS);

            if (m != null)
            {
                // A void method also returns null, so callers cannot tell it apart from a missing
                // method or a null object.
                return m.Invoke(p_obj, p_parameters);
            }

            Debug.LogWarning(string.Format("Invoke Error : <{0}> is not a method of type <{1}>", p_methodName, p_type));

            return null;
        }

        public static bool HasField(this object p_obj, string p_name, BindingFlags? p_flags = null, Type p_type = null)
        {
            if (p_obj == null || string.IsNullOrEmpty(p_name)) return false;

            if (p_type == null) p_type = p_obj.GetType();

            FieldInfo info = p_type.GetField(p_name, p_flags ?? ALL_FLAGS);

            return info != null;
        }

        public static object GetField(this object p_obj, string p_name, BindingFlags? p_flags = null, Type p_type = null)
        {
            if (p_obj == null || string.IsNullOrEmpty(p_name)) return null;

            if (p_type == null)
            {
                p_type = p_obj.GetType();
            }

            FieldInfo info = p_type.GetField(p_name, p_flags ?? ALL_FLAGS);

            if (info == null)
            {
                string errorString = string.Format("GetField Error : <{0}> does not contains a field with name <{1}>", p_type, p_name);
                Debug.LogWarning(errorString);
                return null;
            }

            return info.GetValue(p_obj);
        }

        public static void SetField(this object p_obj, string p_name, object p_value, BindingFlags? p_flags = null, Type p_type = null)
        {
            if (p_obj == null || string.IsNullOrEmpty(p_name)) return;

            if (p_type == null) p_type = p_obj.GetType();

            FieldInfo info = p_type.GetField(p_name, p_flags ?? ALL_FLAGS);

            if (info == null)
            {
                Debug.LogWarning(string.Format("SetField Error : <{0}> does not contains a field with name <{1}>", p_type, p_name));
                return;
            }

            // For a struct, p_obj is a boxed copy, so the caller's variable is unchanged.
            info.SetValue(p_obj, p_value);
        }

        public static bool HasProperty(this object p_obj, string p_name, BindingFlags? p_flags = null)
        {
            if (p_obj == null || string.IsNullOrEmpty(p_name)) return false;

            Type p_type = p_obj.GetType();
            // Unlike the other property helpers, this one always searches the object's runtime
            // type.
            PropertyInfo info = p_type.GetProperty(p_name, p_flags ?? ALL_FLAGS);

            return info != null;
        }

        public static void SetProperty(this object p_obj, string p_name, object p_value, BindingFlags? p_flags = null, Type p_type = null)
        {
            if (p_obj == null || string.IsNullOrEmpty(p_name)) return;

            if (p_type == null) p_type = p_obj.GetType();

            PropertyInfo info = p_type.GetProperty(p_name, p_flags ?? ALL_FLAGS);

            if (info == null)
            {
                Debug.LogWarning(string.Format("SetProperty Error : <{0}> does not contains a property with name <{1}>", p_obj, p_name));
                return;
            }

            // The null index argument limits this to non-indexed properties.
            info.SetValue(p_obj, p_value, null);
        }

        public static object GetProperty(this object p_obj, string p_name, BindingFlags? p_flags = null, Type p_type = null)
        {
            if (p_obj == null || string.IsNullOrEmpty(p_name)) return null;

            if (p_type == null) p_type = p_obj.GetType();

            PropertyInfo info = p_type.GetProperty(p_name, p_flags ?? ALL_FLAGS);

            if (info != null)
                return info.GetValue(p_obj, null);

            Debug.LogWarning(string.Format("GetProperty Error : <{0}> does not contains a property with name <{1}>", p_type, p_name));
            return null;
        }
    }
}
