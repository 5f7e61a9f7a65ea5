/*
 * Schedules actions to run after a delay, repeat on an interval, or wait until a condition holds,
 * all driven by a static Update that is registered with BehaviourX only while work is queued.
 * Async.Call and Async.Wait create or reuse a Callback, put it in the shared queue and, when given
 * an id, in the id map, then start it against BehaviourX.realTime. Update orders live entries
 * before dead ones by due time, fires those that are due and drops non-persistent dead ones, while
 * the Kill methods remove entries directly. Callback's chainable setters configure an entry after
 * it is queued.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.torlabex
{
    public static class Async
    {
        /// <summary>
        /// Update sets these to the firing entry's data and fire count just before its action runs,
        /// so the action can read which call it is; they keep the last values afterwards.
        /// </summary>
        public static object tempData;
        public static int counter;
        internal static List<Callback> _queue;
        internal static Dictionary<String, Callback> _idMap;

        static bool _dirty;

        internal static bool Dirty
        {
            get
            {
                return _dirty;
            }
            set
            {
                // Update is registered only when the flag rises from false while entries exist.
                // Only Update clears the flag, on finding the queue empty, so once set the queue
                // is re-sorted on every Update until then.
                if (!_dirty && value && null != _queue && _queue.Count > 0)
                {
                    BehaviourX.AddEveryFrameListener(Update);
                }
                _dirty = value;
            }
        }

        internal static void Update()
        {
            if (null == _queue || _queue.Count == 0)
            {
                Dirty = false;
                BehaviourX.RemoveEveryFrameListener(Update);
                return;
            }
            if (_dirty)
            {
                // Live entries come before dead ones, and earlier due times come first; this
                // ordering lets the loop below stop at the first entry that is not yet due.
                _queue.Sort(
                delegate (Callback p_item1, Callback p_item2)
                {
                    if (p_item1.isAlive != p_item2.isAlive)
                    {
                        return p_item1.isAlive ? -1 : 1;
                    }
                    return p_item1._time < p_item2._time ? -1 : 1;
                });
            }
            var hasDeadItems = false;
            for (var i = 0; i < _queue.Count; i++)
            {
                var item = _queue[i];
                // Nothing after this entry is due either, so dead entries sorted behind a pending
                // live one are left for a later frame.
                if (item._time > BehaviourX.realTime)
                {
                    break;
                }
                if (item.isAlive)
                {
                    var isWaiting = false;
                    var waitCB = item as WaitCB;
                    if (null != waitCB)
                    {
                        // A due WaitCB re-checks its predicate each frame without firing or
                        // advancing its time; once the predicate returns true it is cleared, so
                        // later repeats follow the timer alone.
                        var callback = waitCB.Wait;
                        if (null != callback)
                        {
                            isWaiting = !callback();
                            if (!isWaiting)
                            {
                                waitCB.Wait = null;
                            }
                        }
                    }
                    if (!isWaiting)
                    {
                        // With Repeat(2, 1) started at time 10, the action runs at 10, 11 and 12;
                        // after the third call _count is 3, which exceeds 2, so isAlive turns
                        // false.
                        item._count++;
                        item._time += item._delay;
                        Dirty = true;
                        tempData = item._tempData;
                        counter = item._count;
                        if (null != item._callback)
                        {
                            item._callback();
                        }

                    }
                }
                else
                {
                    // Non-persistent dead entries are unregistered and nulled in place so this
                    // loop's indexes stay valid; persistent ones stay queued and can be revived
                    // with Start.
                    item._die = true;
                    if (!item._persist)
                    {
                        if (!String.IsNullOrEmpty(item._id))
                        {
                            _idMap.Remove(item._id);
                        }
                        _queue[i] = null;
                        hasDeadItems = true;
                    }
                }

            }
            if (hasDeadItems)
            {
                _queue.RemoveAll(p_item => p_item == null);
            }
        }

        /// <summary>
        /// A non-empty id that is already registered reuses that callback, even a stopped one, and
        /// restarts it with the new action and delay instead of adding a second entry. Null or empty
        /// means no id.
        /// </summary>
        public static Callback Call(Action p_action, float p_delay = 0, string p_id = null, object p_tempData = null)
        {
            if (null == _queue)
            {
                _queue = new List<Callback>();
            }

            if (null == _idMap)
            {
                _idMap = new Dictionary<string, Callback>();
            }

            // Without an id nothing is stored in the map, so every such call queues a separate
            // entry.
            var hasId = !String.IsNullOrEmpty(p_id);
            var isExisting = hasId && _idMap.ContainsKey(p_id);

            var item = isExisting ? _idMap[p_id] : new Callback { _id = p_id };
            // One stopped but not yet dropped by Update is revived, so the new action still runs.
            item._die = false;

            if (!isExisting)
            {
                if (hasId)
                {
                    _idMap.Add(p_id, item);
                }
                _queue.Add(item);
            }
            Dirty = true;

            // SetAction runs after _die is cleared so its dead-entry guard accepts the new action;
            // Start then resets the count and the due time.
            item.SetAction(p_action, p_tempData)
                .Start(p_delay);

            return item;
        }

        public static WaitCB Wait(Func<bool> p_wait, Action p_action, float p_delay = 0, string p_id = null,
            object p_tempData = null)
        {
            if (null == _queue)
            {
                _queue = new List<Callback>();
            }

            if (null == _idMap)
            {
                _idMap = new Dictionary<string, Callback>();
            }

            var hasId = !String.IsNullOrEmpty(p_id);
            var isExisting = hasId && _idMap.ContainsKey(p_id);

            // If the id already belongs to an entry created through Call, this cast throws
            // InvalidCastException.
            var item = isExisting ? (WaitCB)_idMap[p_id] : new WaitCB { _id = p_id };
            // One stopped but not yet dropped by Update is revived, so the new action still runs.
            item._die = false;
            item.Wait = p_wait;
            if (!isExisting)
            {
                if (hasId)
                {
                    _idMap.Add(p_id, item);
                }
                _queue.Add(item);
            }
            Dirty = true;

            item.SetAction(p_action, p_tempData)
                .Start(p_delay);

            return item;
        }

        /// <summary>
        /// Persistent entries survive. All others leave the queue and the id map at once without
        /// being marked dead, and the list is compacted after the loop so indexes stay valid.
        /// </summary>
        public static void KillAllCalls()
        {
            if (null == _queue || _queue.Count == 0)
            {
                return;
            }
            bool isSetDead = false;
            for (var i = 0; i < _queue.Count; i++)
            {
                var item = _queue[i];
                if (item._persist)
                {
                    continue;
                }
                _queue[i] = null;
                isSetDead = true;
                if (!String.IsNullOrEmpty(item._id) && _idMap.ContainsKey(item._id))
                {
                    _idMap.Remove(item._id);
                }
            }
            if (isSetDead)
            {
                _queue.RemoveAll(p_item => p_item == null);
            }
        }

        /// <summary>
        /// Null, unknown and persistent ids are ignored.
        /// </summary>
        public static void KillCallById(string p_id)
        {
            if (null == p_id || null == _idMap || !_idMap.ContainsKey(p_id))
            {
                return;
            }
            var item = _idMap[p_id];
            if (item._persist)
            {
                return;
            }
            _idMap.Remove(p_id);
            if (null != _queue && _queue.Contains(item))
            {
                _queue.Remove(item);
            }
        }

        /// <summary>
        /// Entries whose group is null never match; persistent members are kept.
        /// </summary>
        public static void KillCallByGroup(string p_group)
        {
            if (null == p_group || null == _queue)
            {
                return;
            }

            var items = _queue.FindAll(p_item => p_item._group == p_group && !p_item._persist);
            foreach (var item in items)
            {
                if (null != item._id)
                {
                    _idMap.Remove(item._id);
                }

                _queue.Remove(item);
            }
        }
    }
    /// <summary>
    /// One scheduled action with its due time, repeat settings and registration keys. The setters
    /// return the same instance; on a dead non-persistent entry they only log a warning.
    /// </summary>
    public class Callback
    {

        internal Action _callback;
        internal int _count;
        internal float _delay;
        internal bool _die;

        internal string _group;
        internal string _id;
        internal bool _persist;

        internal float _repeat;

        internal object _tempData;
        internal float _time;

        public bool isAlive
        {
            get
            {
                // A _repeat of 0, the default, allows a single call; a negative value repeats
                // until the entry is stopped.
                return !_die && (_repeat < 0 || _count <= _repeat);
            }
        }

        public Callback Id(string p_id)
        {
            if (_die && !_persist)
            {
                return returnDie();
            }
            var map = Async._idMap;
            if (_id == p_id || null == map)
            {
                return this;
            }

            // Moves the registration from the old id to the new one; another entry that held the
            // new id loses its map slot but stays queued.
            if (_id != null && map.ContainsKey(_id))
            {
                map.Remove(_id);
            }
            if (p_id != null)
            {
                if (map.ContainsKey(p_id))
                {
                    map[p_id] = this;
                }
                else
                {
                    map.Add(p_id, this);
                }
            }
            _id = p_id;
            return this;
        }

        public Callback Group(string p_group)
        {
            if (_die && !_persist)
            {
                return returnDie();
            }

            _group = p_group;
            return this;
        }

        /// <summary>
        /// Persistent entries stay in the queue and the map after dying or during Kill calls, and
        /// their setters keep working after death.
        /// </summary>
        public Callback Persist(bool p_value = true)
        {
            _persist = p_value;
            return this;
        }

        internal Callback SetAction(Action p_action, object p_tempData)
        {
            if (_die && !_persist)
            {
                return returnDie();
            }

            _callback = p_action;
            _tempData = p_tempData;
            return this;
        }

        public Callback Start(float p_delay = 0)
        {
            if (_die && !_persist)
            {
                return returnDie();
            }
            // Clearing _die revives a persistent entry, and the count restarts at 0, so a repeat
            // limit counts from this start.
            _die = false;
            _time = BehaviourX.realTime + p_delay;
            _count = 0;
            Async.Dirty = true;
            return this;
        }

        public Callback Repeat(int p_repeat, float p_repeatDelay = 0)
        {
            if (_die && !_persist)
            {
                return returnDie();
            }

            _repeat = p_repeat;
            _delay = p_repeatDelay;

            return this;
        }

        /// <summary>
        /// Update drops a stopped entry once it reaches it, unless the entry is persistent.
        /// </summary>
        public Callback Stop()
        {
            _die = true;
            _count = 0;
            return this;
        }

        Callback returnDie()
        {
            Debug.LogWarning("Callback is die, consider make it persitent by calling MakePersistent() before being destroyed");
            return this;
        }
    }

    /// <summary>
    /// A Callback whose Wait predicate must return true before its action first fires.
    /// </summary>
    public class WaitCB : Callback
    {
        public Func<bool> Wait;
    }
}
