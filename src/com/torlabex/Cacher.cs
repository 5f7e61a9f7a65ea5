using System;
using UnityEngine;
using System.Collections.Generic;

namespace com.torlabex
{
    /// <summary>
    /// Keeps up to cacheSize strong references, most recent last. Evicted objects fall back to a
    /// weak reference and can still be returned until the garbage collector reclaims them.
    /// </summary>
    public class Cacher<T> where T : UnityEngine.Object
    {
        private Dictionary<string, WeakReference> _cacheDict;
        public List<string> listId;
        public List<T> listObj;

        private int cacheSize;
        private string name;

        public Cacher(string name, int size)
        {
            cacheSize = size;
            this.name = name;
            _cacheDict = new Dictionary<string, WeakReference>();
            listObj = new List<T>();
            listId = new List<string>();
        }

        // Call this to get the item from cache
        public T Get(string id)
        {
            // A hit in the strong list moves the entry to the most-recent end.
            var idx = listId.IndexOf(id);
            if (idx != -1)
            {
                var result = listObj[idx];
                Prioritize(idx, id, listObj[idx]);
                return result;
            }

            if (!_cacheDict.ContainsKey(id))
            {
                return null;
            }

            var weakRef = _cacheDict[id];
            if (!weakRef.IsAlive)
            {
                _cacheDict.Remove(id);
                return null;
            }

            var retValObj = (T)weakRef.Target;
            // A weak hit goes back into the strong list, which may evict the oldest strong entry.
            Prioritize(0, id, retValObj);
            return retValObj;
        }

        // Push this to top of queue
        public void Cache(string id, T obj)
        {
            if (listId.Count > 0)
            {
                var idx = listId.IndexOf(id);
                if (idx != -1)
                {
                    // The most recent id keeps its place and takes the new object.
                    if (idx == listId.Count - 1)
                    {
                        listObj[idx] = obj;
                        return;
                    }
                    if (listId.Count == 1)
                    {
                        return;
                    }
                }

                Prioritize(idx != -1 ? idx : 0, id, obj);
            }
            else
                Prioritize(0, id, obj);
        }

        void Prioritize(int idx, string id, T obj)
        {
            // If the entry at idx has this id it is moved to the end. Otherwise a full list evicts
            // index 0 into the weak map, replacing any weak entry already there. Size 2, [a,b],
            // cache c gives [b,c], with a held weakly.
            var isReplace = idx >= 0 && idx < listId.Count && listId[idx] == id;
            if (isReplace)
            {
                listId.RemoveAt(idx);
                listObj.RemoveAt(idx);
            }
            else if (listId.Count >= cacheSize)
            {
                var itemName = listId[0];
                var item = listObj[0];
                _cacheDict[itemName] = new WeakReference(item);
                listObj.RemoveAt(0);
                listId.RemoveAt(0);
            }
            listId.Add(id);
            listObj.Add(obj);
        }
    }
}
