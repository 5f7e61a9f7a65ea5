using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.torlabex
{
    /// <summary>
    /// Runs listeners once a frame from a MonoBehaviour on a GameObject kept across levels; the
    /// GameObject is made on the first listener (and again if it was destroyed).
    /// </summary>
    public static class BehaviourX
    {
        private static readonly List<Action> _listeners = new List<Action>();
        private static Runner _runner;

        /// <summary>
        /// Seconds since start-up, not scaled or paused.
        /// </summary>
        public static float realTime
        {
            get { return Time.realtimeSinceStartup; }
        }

        public static void AddEveryFrameListener(Action listener)
        {
            if (_runner == null)
            {
                GameObject go = new GameObject("BehaviourX");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<Runner>();
            }
            _listeners.Add(listener);
        }

        public static void RemoveEveryFrameListener(Action listener)
        {
            _listeners.Remove(listener);
        }

        private class Runner : MonoBehaviour
        {
            /// <summary>
            /// A listener may add or remove listeners; those changes count from the next frame.
            /// </summary>
            void Update()
            {
                foreach (Action listener in _listeners.ToArray())
                {
                    listener();
                }
            }
        }
    }
}
