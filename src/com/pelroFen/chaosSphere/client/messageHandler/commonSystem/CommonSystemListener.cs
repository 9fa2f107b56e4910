/*
 * Receives connection events, Sfs2X log messages and the common extension replies, updates the
 * connection state in nwMgr, and passes each outcome to one callback supplied by the caller.
 * Nothing arrives until registerEventListener has been called with the Sfs2X instance. Extension
 * replies reach onExtensionResponse, which picks a parse method by the "cmd" string. Each parse
 * method reads "result" and "description" from the "params" object, logs in debug mode, and then
 * calls its delegate if one is set. Each setter replaces the earlier callback, so only one
 * subscriber per event is kept.
 */
using Sfs2X.Entities.Data;
using Sfs2X.Core;
using Sfs2X.Logging;
using com.pelroFen.chaosSphere.client.utility;


namespace com.pelroFen.chaosSphere.client.messageHandler.commonSystem
{
	public class CommonSystemListener : BaseSystemListener
	{
		public delegate void OnConnectionRs(bool result,string description);
		public delegate void OnConnectionLostRs(string description);
		public delegate void OnSocketErrorRs(string description);
		public delegate void OnInvalidMessageRs(string description);
		public delegate void OnGetServerTimeRs(bool result,string description,string serverTime);
		public delegate void OnKeepAliveMessageRs();
		public delegate void OnClientLogMessageRs(bool result,string description);
		
		private OnConnectionRs onConnectionRs;
		private OnConnectionLostRs onConnectionLostRs;
		private OnSocketErrorRs onSocketErrorRs;
		private OnInvalidMessageRs onInvalidMessageRs;
		private OnGetServerTimeRs onGetServerTimeRs;
		private OnKeepAliveMessageRs onKeepAliveMessageRs;
		private OnClientLogMessageRs onClientLogMessageRs;

		internal CommonSystemListener ()
		{
			onConnectionRs=null;
			onConnectionLostRs = null;
			onSocketErrorRs = null;
		}

		/// <summary>
		/// Calls the base registration first and then subscribes the handlers. DEBUG log entries
		/// reach the textbox only in debug mode, as onDebugLogMessage checks, while WARN and ERROR
		/// entries are always written.
		/// </summary>
		public override void registerEventListener (Sfs2X.SmartFox smartFox) {
			base.registerEventListener (smartFox);

			smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, onExtensionResponse);
			smartFox.AddEventListener (SFSEvent.CONNECTION,onConnection);
			smartFox.AddEventListener(SFSEvent.CONNECTION_LOST, onConnectionLost);
			smartFox.AddEventListener (SFSEvent.SOCKET_ERROR, onSocketError);

			smartFox.AddLogListener(LogLevel.DEBUG,onDebugLogMessage);
			smartFox.AddLogListener (LogLevel.WARN,onWarnLogMessage);
			smartFox.AddLogListener(LogLevel.ERROR,onWarnLogMessage);
		}

		/// <summary>
		/// Only the four listed commands are handled. Any other cmd, such as the craft replies,
		/// falls through with no action, so several listeners can subscribe to the same
		/// EXTENSION_RESPONSE event and each picks out its own commands.
		/// </summary>
		public override void onExtensionResponse(BaseEvent evt)
		{
			string cmd = (string)evt.Params["cmd"];
			
			if(cmd=="invalidMessageRs") {
				parseInvalidMessageRs(evt);
			} else if(cmd=="getServerTimeRs") {
				parseGetServerTimeRs(evt);
			} else if(cmd=="keepAliveMessageRs") {
				parseKeepAliveMessageRs(evt);
			} else if(cmd=="clientLogMessageRs") {
				parseClientLogMessageRs(evt);
			}
		}

		public void setOnGetserverTimeRs(OnGetServerTimeRs onGetServerTimeRs) {
			this.onGetServerTimeRs = onGetServerTimeRs;
		}

		public void setOnConnectionRs(OnConnectionRs onConnectionRs) {
			this.onConnectionRs = onConnectionRs;
		}
		/// <summary>
		/// Completes the attempt started by CommonSystemHandler.connect. On success the state moves
		/// from CONNECTING to CONNECTED and the callback gets an empty description; on failure the
		/// state moves to UN_INITIALIZE and the callback gets "connectionFailed".
		/// </summary>
		private void onConnection(BaseEvent evt) {					
			bool success = (bool) evt.Params["success"];

			if(isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":CommonSystemListener.onConnection [success="+success+"]");
			}
			if (success) {
				nwMgr.setConnectionState(ConnectionState.CONNECTED);

				if(onConnectionRs!=null) {
					onConnectionRs(success,string.Empty);
				}
			} else {
				nwMgr.setConnectionState(ConnectionState.UN_INITIALIZE);

				if(onConnectionRs!=null) {
					onConnectionRs(success,"connectionFailed");
				}
			}
		}

		private void onDebugLogMessage(BaseEvent evt) {
			if(isDebugMode()) {					
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":CommonSystemListener.OnDebugMessage [message="+(string)evt.Params["message"]+"]");
			}
		}
		
		private void onWarnLogMessage(BaseEvent evt) {
			LogWarningInTextbox(LogUtility.getCurrentDateTimeString()+":CommonSystemListener.onWarnLogMessage [message="+(string)evt.Params["message"]+"]");
		}
		
		private void onErrorLogMessage(BaseEvent evt) {
			LogWarningInTextbox(LogUtility.getCurrentDateTimeString()+":CommonSystemListener.onErrorLogMessage [message="+(string)evt.Params["message"]+"]");
		}

		public void setOnConnectionLostRs(OnConnectionLostRs onConnectionLostRs) {
			this.onConnectionLostRs = onConnectionLostRs;
		}

		/// <summary>
		/// Runs for every dropped connection. It sets DISCONNECTED, resets the keep-alive
		/// disconnect time in nwMgr, and then passes the event's "reason" string on.
		/// </summary>
		public void onConnectionLost(BaseEvent evt) {
			if(isDebugMode()) {
				LogWarningInTextbox(LogUtility.getCurrentDateTimeString()+":CommonSystemListener.onConnectionLost [reason="+(string) evt.Params["reason"]+"]");
			}			
			nwMgr.setConnectionState(ConnectionState.DISCONNECTED);
			nwMgr.resetDisconnectKeepAliveTime ();

			if(onConnectionLostRs!=null) {
				onConnectionLostRs((string) evt.Params["reason"]);
			}
		}

		/// <summary>
		/// Lets client code report a lost connection without an Sfs2X event. It sets DISCONNECTED
		/// and reports the reason "unsynch"; unlike onConnectionLost, it does not call
		/// resetDisconnectKeepAliveTime.
		/// </summary>
		public void fireManualConnectionLost() {
			if(isDebugMode()) {
				LogWarningInTextbox(LogUtility.getCurrentDateTimeString()+":CommonSystemListener.fireManualConnectionLost");
			}
			nwMgr.setConnectionState(ConnectionState.DISCONNECTED);

			if(onConnectionLostRs!=null) {
				onConnectionLostRs("unsynch");
			}
		}

		public void setOnSockerErrorRs(OnSocketErrorRs onSocketErrorRs) {
			this.onSocketErrorRs = onSocketErrorRs;
		}

		/// <summary>
		/// A socket error sets UN_INITIALIZE rather than DISCONNECTED, then forwards the event's
		/// "errorMessage".
		/// </summary>
		public void onSocketError(BaseEvent evt) {
			if(isDebugMode()) {
				LogWarningInTextbox(LogUtility.getCurrentDateTimeString()+":CommonSystemListener.onSocketError [errorMessage="+(string) evt.Params["errorMessage"]+"]");
			}
			nwMgr.setConnectionState(ConnectionState.UN_INITIALIZE);

			if(onSocketErrorRs!=null) {
				onSocketErrorRs((string) evt.Params["errorMessage"]);
			}
		}

		public void setOnInvalidMessageRs(OnInvalidMessageRs onInvalidMessageRs) {
			this.onInvalidMessageRs = onInvalidMessageRs;
		}

		/// <summary>
		/// result is derived only for the debug log, and the callback receives the description
		/// alone.
		/// </summary>
		private void parseInvalidMessageRs(BaseEvent evt) {
			ISFSObject param=(ISFSObject)evt.Params["params"];
			// Only the exact string "success" makes result true; for example, "failed" gives
			// false.
			bool result=param.GetUtfString("result")=="success";
			string description=param.GetUtfString ("description");

			if(isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":CommonSystemListener.parseInvalidMessageRs [result="+result.ToString()+", description: "+description+"]");
			}

			if(onInvalidMessageRs!=null) {
				onInvalidMessageRs(description);
			}
		}

		private void parseGetServerTimeRs(BaseEvent evt) {
			ISFSObject param=(ISFSObject)evt.Params["params"];
			bool result=param.GetUtfString("result")=="success";
			string description=param.GetUtfString ("description");
			// Stays empty when result is false, because "serverTime" is read only on success.
			string serverTime=string.Empty;
			
			if(result) {
				serverTime=param.GetUtfString ("serverTime");
			}

			if(isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":CommonSystemListener.parseGetServerTimeRs [result="+result+", description="+description+", serverTime="+serverTime+"]");
			}
			
			if (onGetServerTimeRs != null) {
				onGetServerTimeRs(result,description,serverTime);
			}
		}

		public void setOnKeepAliveMessageRs(OnKeepAliveMessageRs onKeepAliveMessageRs) {
			this.onKeepAliveMessageRs = onKeepAliveMessageRs;
		}

		private void parseKeepAliveMessageRs(BaseEvent evt) {
			// This line logs every keep-alive reply, whether or not debug mode is on. The callback
			// takes no arguments.
			LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":CommonSystemListener.parseKeepAliveMessageRs");

			if(onKeepAliveMessageRs != null) {
				onKeepAliveMessageRs();
			}
		}

		public void setOnClientLogMessageRs(OnClientLogMessageRs onClientLogMessageRs) {
			this.onClientLogMessageRs=onClientLogMessageRs;
		}

		/// <summary>
		/// Uses the same result and description decoding as the other replies. The log line before
		/// the debug check is written every time.
		/// </summary>
		private void parseClientLogMessageRs(BaseEvent evt) {
			ISFSObject param=(ISFSObject)evt.Params["params"];
			LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":CommonSystemListener.parseClientLogMessageRs");

			bool result=param.GetUtfString("result")=="success";
			string description=param.GetUtfString ("description");
			
			if(isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":CommonSystemListener.parseClientLogMessageRs [result="+result+", description="+description+ "]");
			}
			
			if (onClientLogMessageRs != null) {
				onClientLogMessageRs(result,description);
			}
		}
	}
}
