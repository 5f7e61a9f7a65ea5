// Stand-in for the SmartFoxServer 2X client API (Sfs2X): JSON lines over a loopback TCP connection to stubs/GameServer, not the real protocol.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Facebook.MiniJSON;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace Sfs2X.Core
{
    public delegate void EventListenerDelegate(BaseEvent evt);

    public class BaseEvent
    {
        public BaseEvent(string type, IDictionary<string, object> args)
        {
            this.Type = type;
            this.Params = args ?? new Dictionary<string, object>();
        }

        public string Type { get; private set; }

        public IDictionary<string, object> Params { get; set; }
    }

    public class SFSEvent : BaseEvent
    {
        public const string CONNECTION = "connection";
        public const string CONNECTION_LOST = "connectionLost";
        public const string LOGIN = "login";
        public const string LOGIN_ERROR = "loginError";
        public const string ROOM_JOIN = "roomJoin";
        public const string ROOM_JOIN_ERROR = "roomJoinError";
        public const string EXTENSION_RESPONSE = "extensionResponse";

        public SFSEvent(string type, IDictionary<string, object> args) : base(type, args)
        {
        }
    }
}

namespace Sfs2X
{
    /// <summary>
    /// The socket is read on a background thread; its events wait in a queue until ProcessEvents
    /// hands them to the listeners on the caller's (main) thread.
    /// </summary>
    public class SmartFox
    {
        private readonly Queue<BaseEvent> _events = new Queue<BaseEvent>();
        private readonly Dictionary<string, List<EventListenerDelegate>> _listeners = new Dictionary<string, List<EventListenerDelegate>>();
        private TcpClient _client;
        private StreamWriter _writer;
        private volatile bool _connected;
        private volatile bool _closing;

        public void AddEventListener(string eventType, EventListenerDelegate listener)
        {
            if (!this._listeners.ContainsKey(eventType))
            {
                this._listeners[eventType] = new List<EventListenerDelegate>();
            }
            this._listeners[eventType].Add(listener);
        }

        public void RemoveAllEventListeners()
        {
            this._listeners.Clear();
        }

        public void Connect(string host, int port)
        {
            this._closing = false;
            var thread = new Thread(() => this.Run(host, port));
            thread.IsBackground = true;
            thread.Start();
        }

        public void Disconnect()
        {
            if (!this._connected)
            {
                return;
            }
            this._closing = true;
            this._connected = false;
            this._client.Close();
            this.Enqueue(SFSEvent.CONNECTION_LOST, "reason", "manual");
        }

        public void Send(IRequest request)
        {
            var line = Json.Serialize(((BaseRequest)request).Message);
            lock (this._writer)
            {
                this._writer.WriteLine(line);
            }
        }

        /// <summary>
        /// Events are taken one at a time, so when a listener throws, the events after it wait for the next call.
        /// </summary>
        public void ProcessEvents()
        {
            int count;
            lock (this._events)
            {
                count = this._events.Count;
            }
            for (; count > 0; count--)
            {
                BaseEvent evt;
                lock (this._events)
                {
                    evt = this._events.Dequeue();
                }
                List<EventListenerDelegate> listeners;
                if (this._listeners.TryGetValue(evt.Type, out listeners))
                {
                    foreach (var listener in listeners.ToArray())
                    {
                        listener(evt);
                    }
                }
            }
        }

        private void Run(string host, int port)
        {
            StreamReader reader;
            try
            {
                this._client = new TcpClient();
                this._client.Connect(host, port);
                var stream = this._client.GetStream();
                this._writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
                reader = new StreamReader(stream, new UTF8Encoding(false));
                this._connected = true;
            }
            catch (Exception e)
            {
                this.Enqueue(SFSEvent.CONNECTION, "success", false, "errorMessage", e.Message);
                return;
            }
            this.Enqueue(SFSEvent.CONNECTION, "success", true);
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    this.OnMessage((Dictionary<string, object>)Json.Deserialize(line));
                }
            }
            catch (Exception)
            {
            }
            if (!this._closing)
            {
                this._connected = false;
                this.Enqueue(SFSEvent.CONNECTION_LOST, "reason", "unknown");
            }
        }

        private void OnMessage(Dictionary<string, object> values)
        {
            var ok = values.ContainsKey("ok") && (bool)values["ok"];
            switch ((string)values["t"])
            {
                case "login":
                    if (ok)
                    {
                        // Only "data" is given here, and it is always an empty SFSObject. The real
                        // LOGIN event also carries "user", the logged-in User.
                        this.Enqueue(SFSEvent.LOGIN, "data", new SFSObject());
                    }
                    else
                    {
                        // Only the error message is passed on. The real LOGIN_ERROR event also
                        // carries an "errorCode".
                        this.Enqueue(SFSEvent.LOGIN_ERROR, "errorMessage", values["error"]);
                    }
                    break;
                case "join":
                    if (ok)
                    {
                        // "room" holds the raw JSON value from the reply, not a Room object as in
                        // the real client.
                        this.Enqueue(SFSEvent.ROOM_JOIN, "room", values["room"]);
                    }
                    else
                    {
                        this.Enqueue(SFSEvent.ROOM_JOIN_ERROR, "errorMessage", values["error"]);
                    }
                    break;
                case "ext":
                    this.Enqueue(SFSEvent.EXTENSION_RESPONSE, "cmd", values["cmd"], "params", ToSFS(values["params"]));
                    break;
            }
        }

        /// <summary>
        /// JSON objects become SFSObject and arrays SFSArray, as the real client hands them on.
        /// </summary>
        private static object ToSFS(object value)
        {
            var values = value as Dictionary<string, object>;
            if (values != null)
            {
                var obj = new SFSObject();
                foreach (var pair in values)
                {
                    obj.Values[pair.Key] = ToSFS(pair.Value);
                }
                return obj;
            }
            var list = value as List<object>;
            if (list == null)
            {
                return value;
            }
            var array = new SFSArray();
            array.Values.AddRange(list.Select(ToSFS));
            return array;
        }

        private void Enqueue(string type, params object[] keyValues)
        {
            var args = new Dictionary<string, object>();
            for (int i = 0; i + 1 < keyValues.Length; i += 2)
            {
                args[(string)keyValues[i]] = keyValues[i + 1];
            }
            lock (this._events)
            {
                this._events.Enqueue(new SFSEvent(type, args));
            }
        }
    }
}
