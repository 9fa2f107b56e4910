/*
 * Base for the per-feature request senders. A subclass gets the shared NetworkManager at
 * construction and the SmartFox client through initialize, and it sends requests only while logged
 * in. A successful send pushes back the manager's keep-alive timer, and log calls are forwarded to
 * the manager's console and text-box logging.
 */
using com.pelroFen.chaosSphere.client.utility;
using Sfs2X ;
using Sfs2X.Entities ;
using Sfs2X.Requests ;

namespace com.pelroFen.chaosSphere.client.messageHandler {

    public abstract class BaseSystemHandler
    {
        /// <summary>
        /// Starts false and changes only through setDebugMode; writeDebugLog checks it.
        /// </summary>
        private bool debugMode;

        protected NetworkManager nwMgr;
        protected Sfs2X.SmartFox smartFox;

        /// <summary>
        /// Binds to the singleton manager; setNetworkManager can replace it.
        /// </summary>
        protected BaseSystemHandler()
        {
            nwMgr = NetworkManager.getSingleton();
        }

        public void setNetworkManager(NetworkManager nwMgr)
        {
            this.nwMgr = nwMgr;
        }

        public void setDebugMode(bool debugMode)
        {
            this.debugMode = debugMode;
        }

        public bool isDebugMode()
        {
            return debugMode;
        }

        /// <summary>
        /// Has to run before a send can reach the server, since smartFox is null until then.
        /// </summary>
        public virtual void initialize(Sfs2X.SmartFox smartFox)
        {
            this.smartFox = smartFox;
        }


        /// <summary>
        /// Sends only in LOGGED_IN. In any other state it logs a warning with the current state and
        /// returns false without sending. A successful send restarts the manager's keep-alive
        /// interval, so steady traffic postpones keep-alive messages.
        /// </summary>
        public bool sendMessage(IRequest iRequest)
        {
            if (nwMgr.isLoggedIn())
            {
                smartFox.Send(iRequest);
                nwMgr.resetKeepAliveTime();
                return true;
            }
            else
            {
                LogWarningInTextbox(LogUtility.getCurrentDateTimeString() + ":BaseSystemHandler.sendMessage invalid state: " + nwMgr.getConnectionState());
                return false;
            }
        }

        public void writeDebugLog(string log)
        {
            if (debugMode)
            {
                UnityEngine.Debug.Log(log);
            }
        }

        public void LogMsgInTextbox(string logMsg)
        {
            nwMgr.LogMsgInTextbox(logMsg);
        }
        public void LogErrorInTextbox(string errorMsg)
        {
            nwMgr.LogErrorInTextbox(errorMsg);
        }
        public void LogWarningInTextbox(string warningMsg)
        {
            nwMgr.LogWarningInTextbox(warningMsg);
        }

    }
}
