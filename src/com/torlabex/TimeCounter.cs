/*
 * Wraps one persistent, endlessly repeating Async callback as a ticker that can be started,
 * stopped and re-initialised without leaving the Async queue.
 */
using UnityEngine;
using System;

namespace com.torlabex
{
    public class TimeCounter
    {
        private Callback m_cb;

        public int count
        {
            get
            {
                return m_cb != null ? m_cb._count : 0;
            }
        }

        public bool isCounting
        {
            get
            {
                return m_cb != null && m_cb.isAlive;
            }
        }

        public TimeCounter Init(float p_everySeconds, Action p_onTick, bool startNow = true)
        {
            if (m_cb == null)
            {
                // The callback is made persistent and stopped at once, so it stays queued. Start
                // then makes it due immediately with a fresh count, and it ticks every
                // p_everySeconds after that.
                m_cb = Async.Call(p_onTick, p_everySeconds).Persist().Repeat(-1, p_everySeconds).Stop();
            }
            else
            {
                m_cb.SetAction(p_onTick, null);
                m_cb.Repeat(-1, p_everySeconds).Stop();
            }
            if (startNow)
            {
                Start();
            }
            return this;
        }

        public void Stop()
        {
            if (m_cb != null && m_cb.isAlive)
            {
                m_cb.Stop();
            }
        }

        public void Start()
        {
            if (m_cb != null && !m_cb.isAlive)
            {
                m_cb.Start();
            }
        }
    }
}
