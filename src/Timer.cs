/*
 * Runs named countdowns from one singleton object that survives scene loads. NewTimer stores a
 * TimerInfo under a tag, and each frame Timer.Update removes and stops every expired entry and
 * ticks the others. TimerInfo measures time with Time.realtimeSinceStartup, so Time.timeScale does
 * not slow it. The tag is the only key: reusing it replaces the old timer, and IsActiveTimer and
 * Stop look timers up by it.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class Timer : MonoBehaviour {

    //singleton
    private static Timer _api;
	private Dictionary<string, TimerInfo> _data;
    /// <summary>
    /// The timer dictionary is only created here, so timers must go through Api rather than a Timer
    /// component added by hand.
    /// </summary>
    public static Timer Api
    {
        get
        {
            if (_api == null)
            {
                GameObject go = new GameObject();
                go.name = "Timer";
                DontDestroyOnLoad(go);
                _api = go.AddComponent<Timer>();
				_api._data = new Dictionary<string, TimerInfo>();
            }

            return _api;
        }
    }

    public void Reset()
    {
        // The object and its timers are destroyed; the next Api access builds a new object with no
        // timers.
        Destroy(gameObject);
        _api = null;
    }

	/// <summary>
    /// 
    /// </summary>
    /// <param name="timerTag"></param>
    /// <param name="totalTime"></param>
    /// <param name="onUpdate"></param>
    /// <param name="onStop"></param>
    public void NewTimer(string timerTag, float totalTime, System.Action<float> onUpdate, System.Action onStop = null)
    {
        // Zero is a valid length. A negative total creates no timer and calls onStop at once.
        // Reusing a tag drops the old timer without calling its onStop.
        if (totalTime >= 0)
        {
			if(_data.ContainsKey(timerTag))
			{
				_data.Remove(timerTag);
			}

            TimerInfo info = new TimerInfo(timerTag, totalTime, onUpdate, onStop);
			_data.Add(timerTag, info);
        }
        else
        {
            if (onStop != null)
            {
                onStop();
            }
        }
    }

    void Update()
    {
		if (_data.Count <= 0 || _data == null)
        {
            return;
        }

		// The value list is rebuilt on every pass, so after a removal the index, stepped back by
		// i--, points at the entry that moved into the freed place. An expired timer is removed
		// before its onStop runs, so onStop may start a new timer under the same tag.
		for (int i = 0; i < _data.Count; i++)
        {
			// because foreach sucks
			List<TimerInfo> values = _data.Values.ToList();
			if (values[i].IsStop())
            {
				TimerInfo info = values[i];
				_data.Remove(values[i].TagTimer);
                info.Stop();
                i--;
                continue;
            }

			// Expiry is checked before ticking. With totalTime 0, the first frame passes a small
			// negative time to onUpdate, and the next frame removes the timer and calls onStop.
			values[i].Update();
        }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="timerTag"></param>
    /// <returns></returns>
    public bool IsActiveTimer(string timerTag)
    {
		return _data.ContainsKey(timerTag);
    }

	/// <summary>
	/// 
	/// </summary>
	/// <param name="timerTag"></param>
	/// <param name="isStopDispatch"></param>
	public void Stop(string timerTag, bool isStopDispatch = false)
    {
		if (!_data.ContainsKey(timerTag))
		{
			return;
        }

		TimerInfo info = _data[timerTag];
		_data.Remove(timerTag);
        // By default the timer is dropped silently; onStop runs only when isStopDispatch is true.
        if (isStopDispatch)
        {
            info.Stop();
        }
    }
}

public class TimerInfo
{
    public float CurrentTime;
    public string TagTimer;

    private float _startTime;
    private float _totalTime;

    private Action<float> _onUpdate;
    private Action _onStop;

    public TimerInfo(string timerTag, float totalTime, Action<float> onUpdate, Action onStop)
    {
        CurrentTime = totalTime;
        _startTime = Time.realtimeSinceStartup;
        _totalTime = totalTime;
        TagTimer = timerTag;

        _onUpdate += onUpdate;
        if (onStop != null)
        {
            _onStop += onStop;
        }
    }

    public void Update()
    {
        // The remaining time is recomputed from the start stamp rather than decremented. For
        // example, a total of 10 read 3.5 seconds after creation gives 6.5.
        CurrentTime = _totalTime - (Time.realtimeSinceStartup - _startTime);
        if (_onUpdate != null)
        {
            _onUpdate(CurrentTime);
        }
    }

    public void Stop()
    {
        if (_onStop != null)
        {
            _onStop();
        }
    }
    //--check out time return complete
    public bool IsStop()
    {
        return CurrentTime < 0;
    }
}
