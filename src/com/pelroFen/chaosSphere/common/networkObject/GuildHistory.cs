/*
 * Holds one guild history entry as two strings, a time and a message, with getters, setters and a
 * bracketed toString.
 */
namespace com.pelroFen.chaosSphere.common.networkObject
{
    using Sfs2X.Protocol.Serialization;

    public class GuildHistory : SerializableSFSType
    {
        /// <summary>
        /// time is kept as raw text; nothing in this class parses, validates or orders it.
        /// </summary>
        private string time;
        private string message;

        /// <summary>
        /// Both fields start as empty strings rather than null, so callers can use them straight
        /// away.
        /// </summary>
        public GuildHistory()
        {
            this.time = string.Empty;
            this.message = string.Empty;
        }

        public GuildHistory(string time, string message)
        {
            this.time = time;
            this.message = message;
        }

        public string getTime()
        {
            return this.time;
        }

        public void setTime(string time)
        {
            this.time = time;
        }

        public string getMessage()
        {
            return this.message;
        }

        public void setMessage(string message)
        {
            this.message = message;
        }

        public string toString()
        {
            return "GuildHistory [time=" + time + ", message=" + message + "]";
        }

        public override string ToString()
        {
            return toString();
        }
    }
}
