using System;
using System.Collections.Generic;
using UnityEngine;

namespace welralia
{
    /// <summary>
    /// One node of a parsed JSON document. Objects are Dictionary&lt;string, object&gt;, arrays
    /// List&lt;object&gt;, whole numbers long, other numbers double, then string, bool and null.
    /// </summary>
    public class Json
    {
        private readonly object value;

        public Json(object value)
        {
            this.value = value;
        }

        /// <summary>
        /// A missing key, or a node that is not an object, gives a null node.
        /// </summary>
        public Json this[string key]
        {
            get
            {
                Dictionary<string, object> dict = this.value as Dictionary<string, object>;
                object child;
                return new Json(dict != null && dict.TryGetValue(key, out child) ? child : null);
            }
        }

        /// <summary>
        /// The value as T: itself when it is a T, else converted (a long read as int, ...). A null
        /// value, or one that cannot be converted, gives default(T).
        /// </summary>
        public T As<T>(bool logError = true)
        {
            if (this is T)
            {
                return (T)(object)this;
            }
            if (this.value == null)
            {
                return default(T);
            }
            if (this.value is T)
            {
                return (T)this.value;
            }
            try
            {
                return (T)Convert.ChangeType(this.value, typeof(T));
            }
            catch (Exception)
            {
                if (logError)
                {
                    Debug.LogWarning(string.Format("Json.As<{0}> error - Can not cast from a value of type {1}", typeof(T), this.value.GetType()));
                }
                return default(T);
            }
        }

        /// <summary>
        /// Each element of an array node as T; null when the node is not an array.
        /// </summary>
        public List<T> AsList<T>()
        {
            List<object> list = this.value as List<object>;
            if (list == null)
            {
                return null;
            }
            List<T> result = new List<T>();
            foreach (object item in list)
            {
                result.Add(new Json(item).As<T>());
            }
            return result;
        }

        public T Get<T>(string key)
        {
            return this[key].As<T>();
        }

        public static explicit operator Dictionary<string, object>(Json json)
        {
            return json.value as Dictionary<string, object>;
        }
    }

    public static class JsonUtils
    {
        /// <summary>
        /// The parsing is handed on to MiniJSON (the Facebook SDK's JSON reader in the project).
        /// </summary>
        public static Json ToJson(string json)
        {
            return new Json(Facebook.MiniJSON.Json.Deserialize(json));
        }
    }
}
