// Stand-in for the Sfs2X client API (SmartFoxServer 2X): connection settings, byte wrapper and
// log levels, as the game's network library uses them.
namespace Sfs2X.Util
{
    public class ConfigData
    {
        public string Host = "127.0.0.1";
        public int Port = 9933;
        public string UdpHost = "127.0.0.1";
        public int UdpPort = 9933;
        public string Zone;
        public bool Debug;
        public int HttpPort = 8080;
        public int HttpsPort = 8443;
        public bool UseBlueBox = true;
        public int BlueBoxPollingRate = 750;
    }

    public class ByteArray
    {
        public ByteArray(byte[] bytes)
        {
            Bytes = bytes ?? new byte[0];
        }

        public byte[] Bytes { get; private set; }

        public int Length
        {
            get { return Bytes.Length; }
        }
    }
}

namespace Sfs2X.Logging
{
    public enum LogLevel
    {
        DEBUG = 100,
        INFO = 200,
        WARN = 300,
        ERROR = 400
    }
}
