/*
 * Keeps named pools of copies of a sample GameObject so objects are reused rather than
 * instantiated and destroyed each time. GPool is the static registry: NewPool creates an APool
 * under an id, GetFromPool hands out an idle copy or a new one, and ReturnToPool gives an object
 * back to the pool that handed it out. Each APool holds idle objects in inList and handed-out ones
 * in outList. After a run of get and return calls, stabilization spreads over later frames, adding
 * or destroying one idle object at a time until every pool's idle count lies within its min and
 * max.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.torlabex
{
    public class GPool
    {
        const int maxAction = 10;
        static Dictionary<string, APool> _dict;

        public static int nActions;
        public static bool AutoStabilize = true;
        public static int StabilizeStep;
        public static bool AutoActive;

        public static GameObject GetFromPool(string poolId, Transform parent)
        {
            if (AutoStabilize)
            {
                // The old value is compared before the increment, so starting from 0 the twelfth
                // get or return triggers Stabilize, which resets the counter.
                if (nActions++ > maxAction)
                {
                    Stabilize();
                }
            }
            APool pool = GetPool(poolId);
            if (pool == null)
            {
                return null;
            }

            return pool.GetGO(parent);
        }

        public static void ReturnToPool(GameObject go, string poolId = null)
        {
            if (AutoStabilize)
            {
                if (nActions++ > maxAction)
                {
                    Stabilize();
                }
            }
            if (go == null)
            {

                Debug.LogWarning("Return to pool error - go should not be null");
                return;
            }
            // The named pool is tried first. If the id is empty or that pool did not hand out this
            // object, every pool is checked, and an object that no pool recognises is left as it
            // is.
            APool pool = string.IsNullOrEmpty(poolId) ? null : GetPool(poolId);


            if (pool != null)
            {
                if (pool.ReturnGO(go))
                {
                    return;
                }
            }

            foreach (var item in _dict)
            {
                pool = item.Value;
                if (pool.ReturnGO(go))
                    break;
            }
        }

        public static APool NewPool(string poolId, GameObject sample, Transform parent = null, bool overwrite = false)
        {
            if (_dict == null)
            {
                _dict = new Dictionary<string, APool>();
            }
            if (_dict.ContainsKey(poolId))
            {
                APool aPool = _dict[poolId];
                // Overwriting only removes the old pool from the registry; objects it created are
                // not destroyed here.
                if (overwrite)
                {
                    _dict.Remove(poolId);
                }
                else
                {
                    Debug.LogWarning("Pool <" + poolId + "> already created");
                    return aPool;
                }
            }

            var pool = new APool(poolId, sample, parent);
            _dict.Add(poolId, pool);
            return pool;
        }

        static APool GetPool(string poolId)
        {
            if (_dict == null || !_dict.ContainsKey(poolId))
            {
                Debug.LogWarning("Pool <" + poolId + "> not yet created, consider creating the pool first");
                return null;
            }
            return _dict[poolId];
        }

        public static void Stabilize()
        {
            nActions = 0;
            BehaviourX.AddEveryFrameListener(DoStabilize);
        }
        /// <summary>
        /// Runs each frame and works on at most one pool per frame. A pool whose stabilizeStep is
        /// behind StabilizeStep is visited once per round, and if it needs work one object is added
        /// or destroyed. A frame that finds work left but visits no pool starts a new round by
        /// raising StabilizeStep, so with a single pool that needs three more idle objects they are
        /// added on alternate frames. The listener is removed once no pool needs stabilizing.
        /// </summary>
        static void DoStabilize()
        {
            bool oneActive = false;
            bool needStable = false;
            if (_dict == null)
            {
                Debug.LogError("GPool -> DoStabilize -> _dict is null");
                return;

            }

            foreach (var item in _dict)
            {
                var pool = item.Value;
                if (!oneActive && pool.stabilizeStep < StabilizeStep)
                {
                    pool.stabilizeStep = StabilizeStep;
                    if (pool.needStabilize)
                    {
                        oneActive = true;
                        pool.StabilizeOne();
                    }
                }
                // Once one pool has been worked on and a need was already found, the scan stops
                // here; later pools are neither visited nor counted this frame.
                if (!needStable)
                {
                    needStable = pool.needStabilize;
                }
                else if (oneActive)
                {
                    break;
                }
            }
            if (needStable)
            {
                if (!oneActive)
                    StabilizeStep++;
            }
            else
            {
                BehaviourX.RemoveEveryFrameListener(DoStabilize);
            }
        }

    }

    /// <summary>
    /// One pool. min and max, 1 and 8 by default, bound the idle count only through stabilization;
    /// handing out never waits for an idle object, because a new copy is made when none is left.
    /// </summary>
    public class APool
    {
        internal string id;
        internal int stabilizeStep;

        internal GameObject sample;
        internal Transform parent;
        internal Action<GameObject> _onGet;
        internal Action<GameObject> _onReturn;
        internal List<GameObject> inList;
        internal List<GameObject> outList;

        internal int min = 1;
        internal int max = 8;

        public APool(string pid, GameObject psample, Transform pparent = null)
        {
            id = pid;
            sample = psample;
            parent = pparent;
            inList = new List<GameObject>();
            outList = new List<GameObject>();
        }

        public APool SetMin(int value)
        {
            min = value;
            return this;
        }

        public APool SetMax(int value)
        {
            max = value;
            return this;
        }

        public APool OnGet(Action<GameObject> cb)
        {
            _onGet = cb;
            return this;
        }

        public APool OnReturn(Action<GameObject> cb)
        {
            _onReturn = cb;
            return this;
        }

        internal GameObject CreateGO(bool isIn)
        {
            GameObject go = UnityEngine.Object.Instantiate(sample);
            // Copying the sample's name keeps the "(Clone)" suffix that Instantiate adds off the
            // copies.
            go.name = sample.name;
            var goTran = go.transform;
            var sampleTran = sample.transform;

            // With false, SetParent keeps local values, so after the sample's local transform is
            // copied each copy sits under its parent as the sample does under its own.
            goTran.SetParent(parent, false);
            goTran.localPosition = sampleTran.localPosition;
            goTran.localRotation = sampleTran.localRotation;
            goTran.localScale = sampleTran.localScale;
            if (GPool.AutoActive)
            {
                // With AutoActive, idle copies are created inactive and handed-out ones are
                // active.
                go.SetActive(!isIn);
            }
            return go;
        }

        internal GameObject RemoveLast()
        {
            var idx = inList.Count - 1;
            var lastGO = inList[idx];
            inList.RemoveAt(idx);
            return lastGO;
        }

        internal GameObject GetGO(Transform p)
        {
            // Idle objects are reused last in, first out.
            var result = (inList.Count > 0) ? RemoveLast() : CreateGO(false);
            outList.Add(result);
            var resultTran = result.transform;
            var sampleTran = sample.transform;

            resultTran.SetParent(p, false);
            resultTran.localPosition = sampleTran.localPosition;
            resultTran.localScale = sampleTran.localScale;
            resultTran.localRotation = sampleTran.localRotation;
            if (GPool.AutoActive)
            {
                result.SetActive(true);
            }
            if (null != _onGet)
            {
                _onGet(result);
            }

            // GPoolable is looked for only on components of the root object, and only after the
            // OnGet callback has run.
            var comps = resultTran.GetComponents<MonoBehaviour>();
            foreach (var comp in comps)
            {
                if (comp is GPoolable)
                {
                    (comp as GPoolable).OnGetFromPool();
                }
            }
            return result;
        }

        internal bool ReturnGO(GameObject go)
        {
            // Objects this pool did not hand out are refused with false, which lets GPool go on to
            // the other pools.
            if (null == outList || !outList.Contains(go))
            {
                return false;
            }
            outList.Remove(go);
            inList.Add(go);
            if (GPool.AutoActive)
            {
                go.SetActive(false);
            }
            var trans = go.transform;
            // Only the scale is reset on return; position and rotation are reset the next time the
            // object is handed out.
            trans.localScale = sample.transform.localScale;
            trans.SetParent(parent, false);
            if (null != _onReturn)
            {
                _onReturn(go);
            }
            var comps = trans.GetComponents<MonoBehaviour>();
            foreach (var comp in comps)
            {
                if (comp is GPoolable)
                {
                    (comp as GPoolable).OnReturnToPool();
                }
            }
            return true;
        }

        internal bool needStabilize
        {
            get
            {
                return inList.Count < min || inList.Count > max;
            }
        }

        internal void StabilizeOne()
        {
            // Each call moves the idle count by at most one, so a pool far outside its bounds
            // settles over several frames.
            if (inList.Count < min)
            {
                inList.Add(CreateGO(true));
            }
            if (inList.Count > max)
            {
                var go = RemoveLast();
                UnityEngine.Object.Destroy(go);
            }
        }

    }
}
