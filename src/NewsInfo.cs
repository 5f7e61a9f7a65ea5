using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One news entry: {facebookId, plname, newsKey, time}, where time is the entry's age in seconds
/// when it was sent.
/// </summary>
public class NewsInfo
{
    public string FacebookId;
    public string PlayerName;
    public string NewsKey;
    /// <summary>
    /// Client side only: set once the news list has shown the entry.
    /// </summary>
    public bool IsRead;

    private int _time;
    private float _timeReceived;

    public NewsInfo(Dictionary<string, object> data)
    {
        FacebookId = Utils.Get<string>(data, "facebookId");
        PlayerName = Utils.Get<string>(data, "plname");
        NewsKey = Utils.Get<string>(data, "newsKey");
        _time = Utils.Get<int>(data, "time");
        _timeReceived = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Age in seconds, counting on from when the entry arrived.
    /// </summary>
    public float GetTime()
    {
        return _time + (Time.realtimeSinceStartup - _timeReceived);
    }
}
