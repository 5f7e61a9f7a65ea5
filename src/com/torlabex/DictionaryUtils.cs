/*
 * Key checks and typed reads for string-keyed dictionaries. ContainsAllKeys checks the given names
 * and reports the first one missing to the Unity log, and Get reads a Json entry through its
 * As<T>(false) call or returns the caller's default when the key is absent.
 */
using System.Collections.Generic;
using UnityEngine;
using welralia;

namespace com.torlabex
{
    public static class DictionaryUtils
    {
        public static bool ContainsAllKeys<T>(this Dictionary<string, T> p_dict, params string[] p_list)
        {
            if (p_dict == null)
            {
                Debug.LogWarning("Dictionary should not be null");
                return false;
            }

            // Stops at the first missing key, so only that key is logged. An empty key list
            // returns true.
            foreach (string k in p_list)
            {
                if (!p_dict.ContainsKey(k))
                {
                    Debug.LogWarning(string.Format("Key<{0}> not found in Dictionary", k));
                    return false;
                }
            }

            return true;
        }

        public static T Get<T>(this Dictionary<string, Json> p_dict, string p_key, T p_defaultValue)
        {
            // The default is used only when the key is absent, not when the stored Json fails to
            // convert.
            return (p_dict.ContainsKey(p_key) ? p_dict[p_key].As<T>(false) : p_defaultValue);
        }
    }
}
