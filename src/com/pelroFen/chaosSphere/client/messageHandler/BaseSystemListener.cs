/*
 * Holds the SmartFox connection and the NetworkManager that every server-message listener shares,
 * and routes their debug and text-box logging through them. Subclasses call registerEventListener
 * to store the connection, and each must implement onExtensionResponse for its own commands.
 */
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X;
using com.pelroFen.chaosSphere.client.utility;
using System;
using UnityEngine;

namespace com.pelroFen.chaosSphere.client.messageHandler
{
	public abstract class BaseSystemListener
	{
		protected SmartFox smartFox;

		protected NetworkManager nwMgr = null;

		private Boolean debugMode = false;
	

		protected BaseSystemListener() 
		{
			// Each listener starts with the NetworkManager singleton; setNetworkManager can
			// replace it later.
			nwMgr = NetworkManager.getSingleton();
		}
		
		public void setNetworkManager(NetworkManager nwMgr) 
		{
			this.nwMgr = nwMgr;
		}
		
		
		public void setDebugMode(Boolean debugMode) 
		{
			this.debugMode = debugMode;
		}
		
		
		public Boolean isDebugMode()
		{
			return debugMode;
		}


		/// <summary>
		/// Subclasses that override this call the base first, so smartFox is set before any of
		/// their handlers read it.
		/// </summary>
		public virtual void registerEventListener(SmartFox smartFox) 
		{
			this.smartFox = smartFox;			
		}
		
		
		public abstract void onExtensionResponse(BaseEvent evt);
		

		
		public void writeDebugLog(String log)
		{
			if (debugMode) 
			{
				
				Debug.Log(LogUtility.getCurrentDateTimeString() + log);
			}
		}
		
		
		public void LogMsgInTextbox(String logMsg) 
		{
			nwMgr.LogMsgInTextbox(logMsg);
		}


		public void LogMsgInTextbox(ISFSObject obj)
		{
			// Builds one line from a timestamp, the name returned by
			// getCurrentClassAndMethodName(2) and the serialized object, then passes it to the
			// string overload.
			LogMsgInTextbox (LogUtility.getCurrentDateTimeString () + ": " + LogUtility.getCurrentClassAndMethodName (2) + " params=" + LogUtility.sfsObjectToString (obj));
		}


		public void LogErrorInTextbox(String errorMsg) 
		{
			nwMgr.LogErrorInTextbox(errorMsg);
		}
		
		
		public void LogWarningInTextbox(String warningMsg) 
		{
			nwMgr.LogWarningInTextbox(warningMsg);
		}


    }
}
