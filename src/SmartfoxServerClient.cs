/*
 * Api creates a single instance on first use and keeps it across scene loads until Reset destroys
 * it. Handlers given to RegisterDispatchEvent are stored and checked for null at each use, so
 * events processed before registration are dropped. Init starts a chain driven by SmartFox events:
 * connection success sends the login, login success sends the room join. A failed connection, a
 * login or join error, or a lost connection all end the same way: the connection is torn down,
 * then the disconnect handler runs once.
 */
using System;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;

/// <summary>
/// Wraps the SmartFox connection: connects, logs in to the zone, joins the room, sends extension
/// requests, and hands replies and pushes to the registered handler as plain dictionaries on the
/// main thread (Update runs ProcessEvents).
/// </summary>
public class SmartfoxServerClient : MonoBehaviour
{
    /// <summary>
    /// The single instance; null before the first Api access and again after Reset.
    /// </summary>
    private static SmartfoxServerClient _api;

    /// <summary>
    /// Null before Init and after Disconnect; Update and Disconnect check it before use.
    /// </summary>
    private SmartFox _smartFox;
    private Action<string, Dictionary<string, object>> _onResponse;
    private Action _onDisconnect;
    private string _userName;
    private string _password;
    private string _zoneName;
    private string _roomName;

    public static SmartfoxServerClient Api
    {
        get
        {
            // The GameObject is marked DontDestroyOnLoad, so the instance survives scene changes.
            if (_api == null)
            {
                GameObject go = new GameObject();
                go.name = "SmartfoxServerClient";
                DontDestroyOnLoad(go);
                _api = go.AddComponent<SmartfoxServerClient>();
            }

            return _api;
        }
    }

    public void RegisterDispatchEvent(Action<string, Dictionary<string, object>> onResponse, Action onDisconnect)
    {
        _onResponse = onResponse;
        _onDisconnect = onDisconnect;
    }

    public void Init(string serverIp, int serverPort, string userName, string password, string zoneName, string roomName)
    {
        _userName = userName;
        _password = password;
        _zoneName = zoneName;
        _roomName = roomName;

        _smartFox = new SmartFox();
        _smartFox.AddEventListener(SFSEvent.CONNECTION, OnConnection);
        _smartFox.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
        _smartFox.AddEventListener(SFSEvent.LOGIN, OnLogin);
        _smartFox.AddEventListener(SFSEvent.LOGIN_ERROR, OnError);
        _smartFox.AddEventListener(SFSEvent.ROOM_JOIN, OnRoomJoin);
        _smartFox.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, OnError);
        _smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
        _smartFox.Connect(serverIp, serverPort);
    }

    /// <summary>
    /// keyValueHash alternates key and value; each value goes in with its own type.
    /// </summary>
    public void Send(string cmd, object[] keyValueHash)
    {
        ISFSObject data = new SFSObject();
        // Reads pairs while a value still follows its key, so an odd trailing key is skipped; e.g.
        // {"id", 5, "name", "x"} puts Int id=5 and UtfString name="x".
        for (int i = 0; i + 1 < keyValueHash.Length; i += 2)
        {
            string key = (string)keyValueHash[i];
            object value = keyValueHash[i + 1];
            if (value is int)
            {
                data.PutInt(key, (int)value);
            }
            else if (value is long)
            {
                data.PutLong(key, (long)value);
            }
            else if (value is float)
            {
                data.PutFloat(key, (float)value);
            }
            else if (value is double)
            {
                data.PutDouble(key, (double)value);
            }
            else if (value is bool)
            {
                data.PutBool(key, (bool)value);
            }
            else
            {
                // Any value of another type is cast to string, so callers must pass strings (or
                // null) here.
                data.PutUtfString(key, (string)value);
            }
        }
        _smartFox.Send(new ExtensionRequest(cmd, data));
    }

    /// <summary>
    /// Listeners are removed first, so a chosen disconnect does not reach the disconnect handler.
    /// </summary>
    public void Disconnect()
    {
        if (_smartFox == null)
        {
            return;
        }
        _smartFox.RemoveAllEventListeners();
        _smartFox.Disconnect();
        _smartFox = null;
    }

    public void Reset()
    {
        // Clearing _api after destroying the object makes the next Api access build a fresh
        // instance.
        Disconnect();
        Destroy(gameObject);
        _api = null;
    }

    void Update()
    {
        if (_smartFox != null)
        {
            _smartFox.ProcessEvents();
        }
    }

    private void OnConnection(BaseEvent evt)
    {
        // A failed connection attempt is handled exactly like a lost connection.
        if (!(bool)evt.Params["success"])
        {
            OnConnectionLost(evt);
            return;
        }
        // Credentials and zone were stored by Init for this step.
        _smartFox.Send(new LoginRequest(_userName, _password, _zoneName));
    }

    private void OnLogin(BaseEvent evt)
    {
        // The room name comes from Init as well; OnRoomJoin only logs the result.
        _smartFox.Send(new JoinRoomRequest(_roomName));
    }

    private void OnRoomJoin(BaseEvent evt)
    {
        Debug.Log("Smartfox joined room " + _roomName);
    }

    private void OnError(BaseEvent evt)
    {
        Debug.Log("Smartfox " + evt.Type + ": " + evt.Params["errorMessage"]);
        // Login and room join errors both end here, closing the connection.
        OnConnectionLost(evt);
    }

    private void OnConnectionLost(BaseEvent evt)
    {
        // Disconnect removes the listeners first, so no further event can call back into this
        // handler.
        Disconnect();
        if (_onDisconnect != null)
        {
            _onDisconnect();
        }
    }

    private void OnExtensionResponse(BaseEvent evt)
    {
        string cmd = (string)evt.Params["cmd"];
        Dictionary<string, object> data = ToDictionary((ISFSObject)evt.Params["params"]);
        if (_onResponse != null)
        {
            // Handlers receive the command name and a dictionary holding only plain values.
            _onResponse(cmd, data);
        }
    }

    private static Dictionary<string, object> ToDictionary(ISFSObject obj)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        foreach (string key in obj.GetKeys())
        {
            // Each value is converted recursively, so nested SmartFox objects become dictionaries
            // and arrays become lists.
            result[key] = ToPlain(obj.GetData(key).Data);
        }
        return result;
    }

    private static object ToPlain(object value)
    {
        if (value is ISFSObject)
        {
            return ToDictionary((ISFSObject)value);
        }
        if (value is ISFSArray)
        {
            ISFSArray array = (ISFSArray)value;
            List<object> list = new List<object>();
            for (int i = 0; i < array.Size(); i++)
            {
                list.Add(ToPlain(array.GetElementAt(i)));
            }
            return list;
        }
        // Anything else is returned as SmartFox stored it.
        return value;
    }
}
