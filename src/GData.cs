/*
 * Observable value: the Data setter keeps the previous value in LastData and calls the listeners
 * with the new one, but only when the value actually changes.
 */
using System;
using UnityEngine;

public class GData<T>
{
    public string debugName = null;

    protected T _data;
    protected T _lastData;
    protected Action<T> _onChange = null;

    public GData(){
    }
    
    /// <summary>
    /// Drops all listeners without notifying them.
    /// </summary>
    public GData<T> Reset(T value){
        _data = value;
        _lastData = value;

        _onChange = null;

        return this;
    }

    public GData<T> AddLsn(Action<T> lsn, bool dispatch=false){
        // Removing the listener first stops it from being registered twice.
        _onChange -= lsn;
        _onChange += lsn;

        if (dispatch) lsn(_data);

        return this;
    }
    
    public GData<T> RemoveLsn(Action<T> lsn){
        _onChange -= lsn;

        return this;
    }

    public T Data{
        get { return _data; }
        set {
            if (!String.IsNullOrEmpty(debugName)) Debug.Log("set data ---> "+value);

            if (Equals(_data, value)) return;

            _lastData = _data;
            _data = value;
            if(_onChange !=null)
                _onChange(_data);
        }
    }

    public T LastData{
        get { return _lastData; }
    }
	
	/// <summary>
	/// Assigns and notifies even when the value is unchanged; passing dispatchChange false skips
	/// the listeners.
	/// </summary>
	public void SetData(T value, bool dispatchChange = true)
	{
		_lastData = Data;
        _data = value;

		if(_onChange !=null && dispatchChange)
            _onChange(_data);
	}
}
