/*
 * Queues web requests for text, textures, audio, bytes and asset bundles, and limits how many run
 * at once. Each public method builds a LoaderItem through _enqueue, which puts it on the pending
 * list and registers Update with BehaviourX when nothing was outstanding. Each frame Update moves
 * pending items into the active queue up to MaxConnection, calling construct on each as it moves.
 * It then reports progress for running requests, dispatches completion or error for finished ones,
 * and unregisters itself once both lists are empty. LoaderGroup gathers several items and reports
 * their combined progress and results once all have finished.
 */
using System;
using System.Collections.Generic;
using Hashtable = System.Collections.Hashtable;
using UnityEngine;

namespace com.torlabex
{
    public static class Loader
    {
        /// <summary>
        /// Upper bound on active requests; further items wait in _pending in the order they were
        /// added.
        /// </summary>
        public static int MaxConnection = 10;

        static int _requestCount;

        static List<LoaderItem> _queue;
        static List<LoaderItem> _pending;

        public static int totalPending
        {
            get
            {
                return (null == _queue ? 0 : _queue.Count) + (null == _pending ? 0 : _pending.Count);
            }
        }

        static bool skippingUpdate { get { return (null == _queue || _queue.Count == 0) && (null == _pending || _pending.Count == 0); } }

        static void AddPending(LoaderItem item)
        {
            if (null == _pending)
            {
                _pending = new List<LoaderItem>();
            }
            _pending.Add(item);
        }

        static void ExecPending()
        {
            if (_queue.Count >= MaxConnection || _pending.Count <= 0)
            {
                return;
            }
            // Pending items are started first in, first out.
            var nextItem = _pending[0];
            _pending.RemoveAt(0);
            nextItem.construct();
            _queue.Add(nextItem);
        }

        public static LoaderItem<string> Post(string p_url, params object[] p_list)
        {
            if (p_list.Length == 0)
            {
                // With no pairs the request goes out with a null form.
                return _post(null, p_url);
            }
            return Post(p_url, new WWWForm(), p_list);
        }

        public static LoaderItem<string> Post(string p_url, WWWForm p_form, params object[] p_list)
        {
            // p_list alternates keys and values, so it needs an even length. A pair with a null
            // key is skipped and a null value is sent as an empty string; both parts go through
            // ToString, so Post(url, "id", 5) adds the field id with value 5.
            for (int i = 0; i < p_list.Length; i += 2)
            {
                var k = p_list[i];
                var v = p_list[i + 1];
                if (null == k)
                {
                    Debug.LogWarning("key should not be null or empty, skipping ... ");
                    continue;
                }

                if (null == v)
                {
                    Debug.LogWarning("value should not be null, sending empty instead ... ");
                    v = string.Empty;
                }
                p_form.AddField(k.ToString(), v.ToString());
            }
            return _post(p_form, p_url);
        }

        public static LoaderItem<string> Post(string p_url, Hashtable p_h)
        {
            var form = new WWWForm();
            foreach (System.Collections.DictionaryEntry entry in p_h)
            {
                // Keys go through ToString, and null values become empty strings.
                form.AddField(entry.Key.ToString(), entry.Value != null ? entry.Value.ToString() : string.Empty);
            }
            return _post(form, p_url);
        }

        static LoaderItem<string> _post(WWWForm p_form, string p_url)
        {
            return _enqueue<string>(p_url, p_form, LoaderType.Text);
        }

        public static Texture2D GetTexture(string p_url, int p_w, int p_h)
        {
            // The texture is created at the requested size before loading starts and is passed to
            // the request as its data; the caller gets it back at once, without waiting for the
            // download.
            var result = new Texture2D(p_w, p_h, TextureFormat.ARGB32, false);
            _enqueue<Texture2D>(p_url, result, LoaderType.Texture2D);

            return result;
        }


        public static LoaderItem<Texture2D> LoadTexture(string p_url)
        {
            return _enqueue<Texture2D>(p_url, null, LoaderType.Texture2D);
        }

        public static LoaderItem<AudioClip> LoadAudio(string p_url)
        {
            return _enqueue<AudioClip>(p_url, null, LoaderType.AudioClip);
        }


        public static LoaderItem<byte[]> LoadBinary(string p_url)
        {
            return _enqueue<byte[]>(p_url, null, LoaderType.Binary);
        }


        public static LoaderItem<AssetBundle> LoadAssetBundle(string p_url, int p_version = 0, uint p_crc = 0)
        {
            // Version and CRC reach the item in a dictionary keyed "version" and "crc".
            return _enqueue<AssetBundle>(p_url, new Dictionary<string, object> { { "version", p_version }, { "crc", p_crc } }, LoaderType.AssetBundle);
        }

        static LoaderItem<T> _enqueue<T>(string p_url, object p_data, LoaderType p_type, string p_debug = null)
        {
            if (null == _queue)
            {
                _queue = new List<LoaderItem>();
            }
            // This is checked before the item is added, so Update is registered only when the
            // loader goes from idle to busy.
            if (skippingUpdate)
            {
                BehaviourX.AddEveryFrameListener(Update);
            }

            var item = new LoaderItem<T>
            {
                type = p_type,
                index = _requestCount++,
                _wwwURL = p_url,
                _wwwData = p_data
            };
            AddPending(item);
            Debug.LogWarning(string.Format("LoadRequest[Id={0} Type={1} URL={2}]{3}", _requestCount, p_type, p_url, p_debug ?? string.Empty));
            return item;
        }

        static void OnLoadComplete(LoaderItem p_item)
        {
            // A null or empty error string counts as success.
            if (string.IsNullOrEmpty(p_item.www.error))
            {
                p_item.DispatchProgress(); // because done might be skipped last frame
                Debug.LogWarning(string.Format("LoadComplete[Id={0} Type={1} URL={2}]---> {3} bytes", p_item.index, p_item.type, p_item.www.url, p_item.www.bytesDownloaded));
                p_item.DispatchComplete();
            }
            else
            {
                Debug.LogWarning(string.Format("LoadError[Id={0} Type={1} URL={2}]--->{3}", p_item.index, p_item.type, p_item.www.url, p_item.www.error));
                p_item.DispatchError(p_item.www.error);
            }
        }

        public static void Update()
        {
            if (skippingUpdate)
            {
                BehaviourX.RemoveEveryFrameListener(Update);
                return;
            }
            // construct is first called here and not in _enqueue, so no request is started before
            // the next Update.
            while (_queue.Count < MaxConnection && _pending.Count > 0)
            {
                ExecPending();
            }
            for (var i = 0; i < _queue.Count; i++)
            {
                var item = _queue[i];
                if (item.www.isDone)
                {
                    // An exception from a completion or error handler is passed to the item as an
                    // error, so one failing handler does not stop the other finished requests this
                    // frame.
                    try
                    {
                        OnLoadComplete(item);
                    }
                    catch (Exception e)
                    {
                        item.DispatchError(e);
                        Debug.LogWarning(string.Format("Exception[Id={0} Type={1} URL={2}]--->{3}", item.index, item.type, item.www.url, "{" + e + "}"));
                    }
                    // Finished slots are nulled and compacted after the loop so the index stays
                    // valid while iterating.
                    _queue[i] = null;
                    continue;
                }
                item.DispatchProgress();
            }

            _queue.RemoveAll(p_item => p_item == null);

            return;
        }
    }

    /// <summary>
    /// Tracks a set of LoaderItems and counts each finish, success or error alike, calling its
    /// completion handler when the count reaches the number of items. An id registers the group in
    /// a static map so Get can find it again.
    /// </summary>
    public class LoaderGroup
    {
        internal int _completeCount;

        internal List<object> _data;
        internal string _id;
        internal List<LoaderItem> _items;
        internal Action<object[], LoaderGroup> _onComplete;
		internal Action<float, LoaderGroup> _onProgress;

        internal float _progress;

        static Dictionary<string, LoaderGroup> _map;

        public LoaderGroup(string pId = null)
        {
            if (pId != null)
            {
                if (_map == null)
                {
                    _map = new Dictionary<string, LoaderGroup>();
                }
                if (_map.ContainsKey(pId))
                {
                    Debug.LogWarning("Please Get instead, LoaderGroup with id <" + pId + "> aldready existed");
                }

                _id = pId;
                _map.Add(pId, this);
            }
        }

        public int completeCount
        {
            get
            {
                return _completeCount;
            }
        }

        public List<LoaderItem> items
        {
            get
            {
                return _items;
            }
        }

        public static LoaderGroup Get(string id, bool autoNew = true)
        {
            if (_map != null && _map.ContainsKey(id))
            {
                return _map[id];
            }
            // With autoNew false an unknown id gives null; otherwise a new group is made and
            // registered under that id.
            return autoNew ? new LoaderGroup(id) : null;
        }

        public LoaderGroup Add(params LoaderItem[] pItems)
        {
            if (null == _items)
            {
                _items = new List<LoaderItem>();
            }
            if (null == _data)
            {
                _data = new List<object>();
            }
            for (int i = 0; i < pItems.Length; i++)
            {
                var item = pItems[i];
                if (_items.Contains(item))
                {
                    continue;
                }
                _items.Add(item);
                // Removing each handler before adding it keeps it attached only once per item.
                item._onProgress -= _onItemProgress;
                item._onProgress += _onItemProgress;
                item._onError -= _onItemError;
                item._onError += _onItemError;
                item._onCompleteInternal -= _onItemComplete;
                item._onCompleteInternal += _onItemComplete;
            }
            return this;
        }

        void calculateProgress()
        {
            var totalLoaded = 0;
            var total = 0;
            for (int i = 0; i < _items.Count; i++)
            {
                totalLoaded += _items[i]._bytesLoaded;
                total += _items[i]._bytesTotal;
            }
            // Progress is measured in bytes across all items: 50 of 100 bytes on one and 0 of 300
            // on another give 50 / 400 = 0.125.
            _progress = (float)totalLoaded / (float)total;
        }

        void _onItemProgress(float progress, LoaderItem item)
        {
            // _onProgress receives byte progress from here, but from updateGroup it receives the
            // fraction of items finished.
            calculateProgress();
            if (null != _onProgress)
            {
                _onProgress(_progress, this);
            }
        }

        void updateGroup()
        {
            // Once every item has finished, the handler gets the results; until then progress is
            // finished items over total, so 1 of 4 gives 0.25.
            if (_completeCount == _items.Count)
            {
                if (null != _onComplete)
                {
                    _onComplete(_data.ToArray(), this);
                }
                return;
            }
            if (null != _onProgress)
            {
                _onProgress(((float)_completeCount) / ((float)_items.Count), this);
            }
        }

        void _onItemComplete(object obj, LoaderItem item)
        {
            // Results are stored in order of completion, not in the order items were added. An
            // earlier error leaves a null slot: if A errors and then B completes, the list pads to
            // two entries and B goes in slot 1 with slot 0 null.
            while (_data.Count <= completeCount)
            {
                _data.Add(null);
            }
            _data[completeCount] = item.rawData;
            _completeCount++;
            updateGroup();
        }

        void _onItemError(object error, LoaderItem item)
        {
            // An error counts toward completion but stores no result, so when the last item to
            // finish is an error the result array has fewer entries than there are items.
            _completeCount++;
            updateGroup();
        }
    }
}
