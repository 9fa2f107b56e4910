/*
 * Fixed connection settings for the client: host paths, zone names, the keep-alive timings that
 * NetworkManager reads, and a builder for the SmartFox connection config.
 */
using UnityEngine;

namespace com.pelroFen.chaosSphere.client
{
    public class NetworkConstant
    {
        public const string UPDATEFILE_HOST_MAINPATH = "https://www.gamehost.example";
        public const string STATUSSERVER_SUBPATH = "/status/";
        public const bool isRealServer = true;
        public const string UPDATEFILE_HOST_SUBPATH = "/chaossphere/data/";
        public const string PRE_CHAOS_SPHERE_ZONE = "PreChaosSphere";
        public const string CHAOS_SPHERE_GAME_ZONE = "ChaosSphere";
        public const string NO_ZONE = "none";
        /// <summary>
        /// NetworkManager sends a keep-alive after this many seconds pass with no message sent
        /// while logged in.
        /// </summary>
        public const float KEEP_ALIVE_INTERVAL = 30; /*seconds*/
        /// <summary>
        /// Seconds NetworkManager waits for a keep-alive reply before it asks the common handler to
        /// disconnect.
        /// </summary>
        public const float KEEP_ALIVE_NO_RESULT_DISCONNECT_TIME = 30; /*seconds*/
        
		public const string ONESIGNAL_APP_ID = "YOUR_ONESIGNAL_APP_ID";
		
        /// <summary>
        /// Builds a new ConfigData on each call, so a caller can change it without affecting other
        /// callers. It starts in the pre-game zone with BlueBox turned off.
        /// </summary>
        public static Sfs2X.Util.ConfigData getNetworkConfigData()
        {
            Sfs2X.Util.ConfigData networkConfigData = new Sfs2X.Util.ConfigData();
            networkConfigData.Host = "game.gamehost.example";
            networkConfigData.Port = 9933;
            networkConfigData.UdpHost = "game.gamehost.example";
            networkConfigData.UdpPort = 9933;
            networkConfigData.UseBlueBox = false;
            networkConfigData.HttpPort = 8080;
            networkConfigData.HttpsPort = 8443;
            networkConfigData.Zone = PRE_CHAOS_SPHERE_ZONE;
            networkConfigData.BlueBoxPollingRate = 750;
            networkConfigData.Debug = false;

            return networkConfigData;
        }
    }
}
