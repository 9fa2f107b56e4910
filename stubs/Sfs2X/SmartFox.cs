// Stand-in for the Sfs2X client API (SmartFoxServer 2X): the client object. There is no socket:
// the host (the Player, a test) sets SmartFox.Server to a game server in the same process, and
// requests and replies cross that link as bytes, so client and server share no object. Replies
// and pushes are queued and raised to the listeners inside ProcessEvents, on the caller's thread.
using System;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Logging;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Sfs2X
{
    /// <summary>A game server reachable from SmartFox.Connect (the stand-in's own link).</summary>
    public interface ISFSServer
    {
        /// <summary>Opens a session for a client; the server sends its messages to deliver.</summary>
        ISFSSession Open(Action<byte[]> deliver);
    }

    /// <summary>One client's session on an ISFSServer.</summary>
    public interface ISFSSession
    {
        /// <summary>A request message (an SFSObject as bytes) from the client.</summary>
        void Receive(byte[] message);

        void Close();
    }

    public class SmartFox
    {
        /// <summary>Server message key: the SFSEvent type to raise; the other keys are its parameters.</summary>
        public const string EVENT_KEY = "event";

        private readonly Dictionary<string, List<EventListenerDelegate>> listeners = new Dictionary<string, List<EventListenerDelegate>>();
        private readonly Dictionary<LogLevel, List<EventListenerDelegate>> logListeners = new Dictionary<LogLevel, List<EventListenerDelegate>>();
        private readonly Queue<BaseEvent> eventQueue = new Queue<BaseEvent>();
        private ISFSSession session;

        public SmartFox() : this(false)
        {
        }

        public SmartFox(bool debug)
        {
            Debug = debug;
        }

        /// <summary>The server that Connect reaches; null means no server can be reached.</summary>
        public static ISFSServer Server { get; set; }

        public bool Debug { get; set; }

        public bool UseBlueBox { get; set; }

        public bool IsConnected
        {
            get { return session != null; }
        }

        public string CurrentZone { get; private set; }

        public ConfigData Config { get; private set; }

        public void AddEventListener(string eventType, EventListenerDelegate listener)
        {
            if (!listeners.ContainsKey(eventType))
            {
                listeners[eventType] = new List<EventListenerDelegate>();
            }
            listeners[eventType].Add(listener);
        }

        public void AddLogListener(LogLevel logLevel, EventListenerDelegate eventListener)
        {
            if (!logListeners.ContainsKey(logLevel))
            {
                logListeners[logLevel] = new List<EventListenerDelegate>();
            }
            logListeners[logLevel].Add(eventListener);
        }

        public void Connect(ConfigData cfg)
        {
            if (IsConnected)
            {
                throw new InvalidOperationException("Already connected");
            }
            Config = cfg;
            ISFSServer server = Server;
            if (server == null)
            {
                Log(LogLevel.WARN, "No server at " + cfg.Host + ":" + cfg.Port);
                Enqueue(SFSEvent.CONNECTION, "success", false, "errorMessage", "Connection refused");
                return;
            }
            ISFSSession opened = null;
            opened = server.Open(delegate (byte[] message) { OnServerMessage(opened, message); });
            session = opened;
            Log(LogLevel.INFO, "Connected to " + cfg.Host + ":" + cfg.Port);
            Enqueue(SFSEvent.CONNECTION, "success", true);
        }

        public void Disconnect()
        {
            CloseSession("manual");
        }

        public void KillConnection()
        {
            CloseSession("unknown");
        }

        private void CloseSession(string reason)
        {
            if (session == null)
            {
                return;
            }
            ISFSSession closing = session;
            session = null;
            CurrentZone = null;
            closing.Close();
            Log(LogLevel.INFO, "Disconnected: " + reason);
            Enqueue(SFSEvent.CONNECTION_LOST, "reason", reason);
        }

        public void Send(IRequest request)
        {
            if (session == null)
            {
                Log(LogLevel.WARN, "Not connected: request dropped");
                return;
            }
            session.Receive(request.Message.ToBinary());
        }

        /// <summary>Raises the queued events to their listeners, in the order they came.</summary>
        public void ProcessEvents()
        {
            while (true)
            {
                BaseEvent evt;
                lock (eventQueue)
                {
                    if (eventQueue.Count == 0)
                    {
                        return;
                    }
                    evt = eventQueue.Dequeue();
                }
                Dispatch(evt);
            }
        }

        private void Dispatch(BaseEvent evt)
        {
            List<EventListenerDelegate> registered;
            if (evt is LoggerEvent)
            {
                if (logListeners.TryGetValue(((LoggerEvent)evt).Level, out registered))
                {
                    foreach (EventListenerDelegate listener in registered.ToArray())
                    {
                        listener(evt);
                    }
                }
                return;
            }
            if (evt.Type == SFSEvent.LOGIN)
            {
                CurrentZone = (string)evt.Params["zone"];
            }
            else if (evt.Type == SFSEvent.LOGOUT)
            {
                CurrentZone = null;
            }
            if (listeners.TryGetValue(evt.Type, out registered))
            {
                foreach (EventListenerDelegate listener in registered.ToArray())
                {
                    listener(evt);
                }
            }
        }

        private void OnServerMessage(ISFSSession from, byte[] message)
        {
            if (from != session)
            {
                return;
            }
            ISFSObject obj = SFSObject.NewFromBinaryData(message);
            Hashtable args = new Hashtable();
            foreach (string key in obj.GetKeys())
            {
                if (key != EVENT_KEY)
                {
                    args[key] = obj.GetData(key).Data;
                }
            }
            string type = obj.GetUtfString(EVENT_KEY);
            if (type == SFSEvent.CONNECTION_LOST)
            {
                session = null;
                from.Close();
            }
            lock (eventQueue)
            {
                eventQueue.Enqueue(new SFSEvent(type, args));
            }
        }

        private void Enqueue(string type, params object[] keysAndValues)
        {
            Hashtable args = new Hashtable();
            for (int i = 0; i < keysAndValues.Length; i += 2)
            {
                args[keysAndValues[i]] = keysAndValues[i + 1];
            }
            lock (eventQueue)
            {
                eventQueue.Enqueue(new SFSEvent(type, args));
            }
        }

        private void Log(LogLevel level, string message)
        {
            Hashtable args = new Hashtable();
            args["message"] = message;
            lock (eventQueue)
            {
                eventQueue.Enqueue(new LoggerEvent(level, args));
            }
        }
    }
}
