/*
 * Starts, stops and kills the client's network connection and sends the common extension requests:
 * keep-alive, server time and client log. connect and disconnect check and set the connection
 * state held in nwMgr. The outcome of a connect or disconnect arrives later as an Sfs2X event,
 * which CommonSystemListener handles and uses to set the final state. The three send methods each
 * build an SFSObject payload and pass an ExtensionRequest to the inherited sendMessage, returning
 * its result.
 */
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using com.pelroFen.chaosSphere.client.utility;
using Sfs2X.Util;

namespace com.pelroFen.chaosSphere.client.messageHandler.commonSystem
{
	public class CommonSystemHandler : BaseSystemHandler
	{
		public CommonSystemHandler ()
		{

		}

		/// <summary>
		/// Starts an attempt only from the disconnected state. A true result means Connect was
		/// called without throwing, not that the link is up; success or failure comes later through
		/// the CONNECTION event, which CommonSystemListener.onConnection handles.
		/// </summary>
		public bool connect() {
			if (nwMgr.isDisconnected()) {
				var previousState = nwMgr.getConnectionState();
				// The state is set before Connect, so a second connect call made while this
				// attempt is pending fails the isDisconnected check and returns false.
				nwMgr.setConnectionState(ConnectionState.CONNECTING);

				ConfigData cfg=NetworkConstant.getNetworkConfigData();
				if(smartFox!=null) {
					try {
						if(isDebugMode()) {
							LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":CommonSystemHandler.connect [connect to: "+cfg.Host+":"+cfg.Port+"]");
						}
						smartFox.Connect(cfg);
						
						return true;
					} catch(System.Exception exception) {
						// On an exception the state returns to its prior value, so a later connect
						// call can start a new attempt.
						nwMgr.setConnectionState(previousState);
						LogErrorInTextbox(LogUtility.getCurrentDateTimeString()+":smartFox.Connect exception: "+exception);
						return false;
					}
				} else {
					LogErrorInTextbox(LogUtility.getCurrentDateTimeString()+":smartFox==null");
					return false;
				}
			} else {
				LogWarningInTextbox(LogUtility.getCurrentDateTimeString()+":CommonSystemHandler.connect invalid state: "+nwMgr.getConnectionState());
				return false;
			}
		}
		
		/// <summary>
		/// Allowed while connected, logging in or logged in. The state is not changed here;
		/// CommonSystemListener.onConnectionLost sets DISCONNECTED when the CONNECTION_LOST event
		/// arrives.
		/// </summary>
		public bool disconnect() {
			if (nwMgr.isConnected() || nwMgr.isLoggedIn() || nwMgr.isLoggingIn()) {
				if(isDebugMode()) {
					LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":CommonSystemHandler.disconnect");
				}
				smartFox.Disconnect ();

				return true;
			} else {
				LogWarningInTextbox(LogUtility.getCurrentDateTimeString()+":CommonSystemHandler.connect invalid state: "+nwMgr.getConnectionState());
				return false;
			}
			
		}

		/// <summary>
		/// Calls KillConnection with no state check and no state change.
		/// </summary>
		public void _killConnection() {
			smartFox.KillConnection();
		}

		public bool sendKeepAliveMessage() {
			// The keep-alive request carries an empty payload, and its "keepAliveMessageRs" reply
			// is routed to CommonSystemListener.parseKeepAliveMessageRs.
			ISFSObject senObj = new SFSObject();
			
			if(isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":CommonSystemHandler.sendKeepAliveMessage [sendKeepAliveMessage send keepAliveMessage message]");
			}

			return sendMessage (new ExtensionRequest("keepAliveMessage",senObj));
		}

		public bool sendGetServerTime() {
			ISFSObject senObj=SFSObject.NewInstance ();
						
			if(isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":CommonSystemHandler.sendGetServerTime []");
			}

			return sendMessage (new ExtensionRequest("getServerTime",senObj));
		}

		/// <summary>
		/// The text is sent under the key "log", and a "clientLogMessageRs" reply is parsed by
		/// CommonSystemListener.parseClientLogMessageRs.
		/// </summary>
		public bool sendClientLogMessage(string log) {
			ISFSObject senObj = SFSObject.NewInstance ();
			senObj.PutUtfString("log",log);

			if(isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":CommonSystemHandler [sendClientLogMessage send clientLogMessage message: log="+log+" ]");
			}
			
			return sendMessage (new ExtensionRequest ("clientLogMessage",senObj));
		}
	}
}
