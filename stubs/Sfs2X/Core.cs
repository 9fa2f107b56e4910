// Stand-in for the Sfs2X client API (SmartFoxServer 2X): events and their listeners.
using System.Collections;

namespace Sfs2X.Core
{
    public delegate void EventListenerDelegate(BaseEvent evt);

    public class BaseEvent
    {
        public BaseEvent(string type, IDictionary args)
        {
            Type = type;
            Params = args ?? new Hashtable();
        }

        public string Type { get; private set; }

        public IDictionary Params { get; set; }

        public override string ToString()
        {
            return Type + " " + Params.Count;
        }
    }

    public class SFSEvent : BaseEvent
    {
        public const string CONNECTION = "connection";
        public const string CONNECTION_LOST = "connectionLost";
        public const string SOCKET_ERROR = "socketError";
        public const string LOGIN = "login";
        public const string LOGIN_ERROR = "loginError";
        public const string LOGOUT = "logout";
        public const string EXTENSION_RESPONSE = "extensionResponse";

        public SFSEvent(string type, IDictionary args) : base(type, args)
        {
        }
    }

    /// <summary>Log event raised to the listeners added with SmartFox.AddLogListener.</summary>
    public class LoggerEvent : BaseEvent
    {
        public LoggerEvent(Sfs2X.Logging.LogLevel level, IDictionary args) : base(level.ToString(), args)
        {
            Level = level;
        }

        public Sfs2X.Logging.LogLevel Level { get; private set; }
    }
}
