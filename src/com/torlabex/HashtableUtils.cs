/*
 * Helpers for untyped Hashtables. ToHashtable builds a table from alternating keys and values, and
 * AddIf grows a table step by step. Get<T> reads a value and casts or converts it, using CanCast
 * to decide whether a primitive or enum conversion is worth trying. Each failure path logs a Unity
 * warning and returns default(T) rather than throwing. ContainAllKeys checks keys the same way the
 * dictionary helper does.
 */
using System;
using System.Collections;
using UnityEngine;

namespace com.torlabex
{
    public static class HashtableUtils
    {
        public static Hashtable ToHashtable(this object[] p_list)
        {
            // Expects an even-length array of alternating keys and values, e.g. {"a", 1, "b", 2}
            // gives a→1 and b→2; Hashtable.Add throws on a repeated key.
            Hashtable p_h = new Hashtable();
            for (int i = 0; i < p_list.Length; i += 2)
                p_h.Add(p_list[i], p_list[i + 1]);

            return p_h;
        }
        public static Hashtable AddIf(this Hashtable p_h, bool p_condition, object p_key, object p_value)
        {
            // A null table is created here, so a chain of AddIf calls can start from null; a key
            // already present makes Add throw.
            if (p_h == null) p_h = new Hashtable();
            if (p_condition) p_h.Add(p_key, p_value);
            return p_h;
        }

        public static T Get<T>(this Hashtable p_h, string p_key)
        {
            if (p_h == null)
            {
                Debug.LogWarning(string.Format("Hashtable.Get<{0}> error - Can not get key={1} from a null Hashtable",typeof(T), p_key));
                return default(T);
            }

            if (!p_h.ContainsKey(p_key))
            {
                Debug.LogWarning(string.Format("Hashtable.Get<{0}> error - Hashtable does not contains key={1}",typeof(T), p_key));
                return default(T);
            }

            object v = p_h[p_key];
            // A stored null reads back as default(T), without a warning.
            if (v == null)
            {
                return default(T);
            }
            Type t = v.GetType();

            // Example: a stored int 5 read as long is not assignable, but both types are
            // primitive, so ChangeType turns it into 5L.
            if (t.CanCast(typeof(T)))
            {
                // Unboxing needs the exact type, so another primitive or enum type is converted; a
                // failed conversion falls through to the warning below.
                try
                {
                    return typeof(T).IsAssignableFrom(t) ? (T)v : (T)Convert.ChangeType(v, Type.GetTypeCode(typeof(T)));
                }
                catch (Exception)
                {
                }
            }

            Debug.LogWarning(string.Format("Hashtable.Get<{0}> Error - Can not cast from a value of type {1}", typeof(T), v.GetType()));
            return default(T);
        }

        /// <summary>
        /// True when p_to accepts p_from directly, or when both sides are primitive or enum types,
        /// e.g. int to float or an enum to int.
        /// </summary>
        public static bool CanCast(this Type p_from, Type p_to)
        {
            if (p_to.IsAssignableFrom(p_from)) return true;
            return (p_from.IsPrimitive || p_from.IsEnum) && (p_to.IsPrimitive || p_to.IsEnum);
        }

        public static bool ContainAllKeys(this Hashtable p_h, params string[] p_list)
        {
            if (p_h == null)
            {
                Debug.LogWarning("Hashtable should not be null");
                return false;
            }

            // Stops and logs at the first missing key; an empty key list returns true.
            foreach (string k in p_list)
            {
                if (!p_h.ContainsKey(k))
                {
                    Debug.LogWarning(string.Format("Key{0} not found in Hashtable", k));
                    return false;
                }
            }

            return true;
        }
    }
}
