/*
 * Turns SmartFox login, login-error and logout events, plus three account extension replies, into
 * calls on callbacks that the game code sets one at a time. registerEventListener must run first:
 * it stores the connection through the base class and subscribes the handlers. On login success,
 * the handler updates the connection state and picks a callback by the zone SmartFox reports.
 * Login errors and logouts pick a callback by the zone AccountSystemHandler recorded in
 * NetworkManager, then reset that zone to "none". Every callback is optional; when its field is
 * null, the event is still logged and the state still changes.
 */
using System;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using UnityEngine;
using Sfs2X;
using Sfs2X.Entities.Variables;
using com.pelroFen.chaosSphere.client.utility;

using com.pelroFen.chaosSphere.common.networkObject;

#pragma warning disable 0219

namespace com.pelroFen.chaosSphere.client.messageHandler.accountSystem {
	public class AccountSystemListener : BaseSystemListener{
		
		// define delegate method to handle callback
		public delegate void OnLoginRs(Boolean result, String description, LoginResultData loginResultData, Boolean isReview);
		public delegate void OnPreZoneLoginRs(Boolean result, String description);
		
		public delegate void OnLogoutRs(Boolean result, String description);
		public delegate void OnPreZoneLogoutRs(Boolean result, String description);
		
		public delegate void OnImAccRegisterRs(Boolean result, String description);
		public delegate void OnGetServerTime(Boolean result, String description, String serverTime);
		public delegate void OnImAccForgetPwdRs(Boolean result, String description);
		public delegate void OnLinkSocialRs(Boolean result, String description, String socialId);

		
		// declare local field to keep delegate method
		private OnLoginRs onLoginRs;
		
		private OnPreZoneLoginRs onPreZoneLoginRs;
		
		private OnLogoutRs onLogoutRs;
		
		private OnPreZoneLogoutRs onPreZoneLogoutRs;
		
		private OnImAccRegisterRs onImAccRegisterRs;
		
		private OnImAccForgetPwdRs onImAccForgetPwdRs;
		
		private OnLinkSocialRs onLinkSocialRs;

		
		/// <summary>
		/// Internal, so code in other assemblies cannot construct it directly. Callbacks start
		/// empty, so responses are processed but nobody is told until a setter runs.
		/// </summary>
		internal AccountSystemListener() 
		{
			onLoginRs = null;
			onPreZoneLoginRs = null;
			
			onLogoutRs = null;
			onPreZoneLogoutRs = null;
			
			onImAccRegisterRs = null;
			onLinkSocialRs = null;
		}
		
		
		public override void registerEventListener(SmartFox smartFox) 
		{
			// Must come first: onLogin reads smartFox.CurrentZone, so the connection has to be
			// stored before a LOGIN event can be handled.
			base.registerEventListener(smartFox);
			
			smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, onExtensionResponse);
			smartFox.AddEventListener(SFSEvent.LOGIN, onLogin);
			smartFox.AddEventListener(SFSEvent.LOGIN_ERROR, onLoginError);
			smartFox.AddEventListener(SFSEvent.LOGOUT, onLogout);
		}
		
		
		/// <summary>
		/// Picks the parser by the "cmd" value. Commands other than the three listed fall through
		/// with no effect.
		/// </summary>
		public override void onExtensionResponse(BaseEvent evt) 
		{
			String cmd = (String) evt.Params["cmd"];
			
			if (cmd == "imAccRegisterRs") 
			{
				parseImAccRegisterRs(evt);
			} 
			else if (cmd == "imAccForgetPwdRs") 
			{
				parseImAccForgetPwdRs(evt);
			} 
			else if (cmd == "linkSocialRs") 
			{
				parseLinkSocialRs(evt);
			} 

		}
		
		
		private void onLogin(BaseEvent evt) 
		{
			ISFSObject responseParams = (ISFSObject) evt.Params["data"];
			
			// The state becomes LOGGED_IN before the zone is checked, so it is set even for an
			// unexpected zone that only gets a warning.
			nwMgr.setConnectionState(ConnectionState.LOGGED_IN);
			
			if (smartFox.CurrentZone == "PreChaosSphere") 
			{
				if (isDebugMode()) 
				{
					LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":AccountSystemListener.onLogin success");
				}
				
				if (onPreZoneLoginRs != null) 
				{
					onPreZoneLoginRs(true, String.Empty);
				}
			} 
			else if (smartFox.CurrentZone == "ChaosSphere") 
			{
				// A main-zone login reply carries a LoginResultData object under "loginResultData"
				// and a reviewer flag under "isReviewer"; both go to onLoginRs.
				LoginResultData loginResultData = (LoginResultData) responseParams.GetClass("loginResultData");
				Boolean isReviewer = responseParams.GetBool("isReviewer");
				
				if (isDebugMode()) 
				{
					LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":AccountSystemListener.onLogin [loginResultData=" + loginResultData.toString() +"] [isReview = "+isReviewer+"]");
				}
				
				if (onLoginRs != null) 
				{
					onLoginRs(true, String.Empty, loginResultData, isReviewer);
				}
			} 
			else 
			{
				LogWarningInTextbox(LogUtility.getCurrentDateTimeString() + ":AccountSystemListener.onLogin invalid zone: " + smartFox.CurrentZone);
			}
		}
		
		
		private void onLoginError(BaseEvent evt) 
		{
			String errorMessage = (String) evt.Params["errorMessage"];
			// A failed login returns the state to CONNECTED whichever zone it was for.
			nwMgr.setConnectionState(ConnectionState.CONNECTED);
			
			// The zone comes from NetworkManager, as recorded by AccountSystemHandler when the
			// request was sent, rather than from smartFox.CurrentZone as in onLogin.
			if (nwMgr.getCurrentZone() == "PreChaosSphere") 
			{
				if (isDebugMode()) 
				{
					LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":AccountSystemListener.onLoginError [description=" + errorMessage +"]");
				}
				
				if (onPreZoneLoginRs != null) 
				{
					onPreZoneLoginRs(false, errorMessage);
				}
			} 
			else if (nwMgr.getCurrentZone() == "ChaosSphere") 
			{
				if (isDebugMode()) 
				{
					LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":AccountSystemListener.onLoginError [description=" + errorMessage +"]");
				}
				
				if (onLoginRs != null) 
				{
					// A failure has no result data, so the main-zone callback gets null and a
					// false reviewer flag.
					onLoginRs(false, errorMessage,null,false);
				}
			} 
			else 
			{
				LogWarningInTextbox(LogUtility.getCurrentDateTimeString() + ":AccountSystemListener.onLoginError currentZone=" + nwMgr.getCurrentZone());
			}
			
			// Reset in every branch, including the unknown-zone warning, so a later error or
			// logout is not routed by the zone of this attempt.
			nwMgr.setCurrentZone("none");
		}
		
		
		public void onLogout(BaseEvent evt) 
		{
			// Unlike onLogin, the state goes back to CONNECTED only for the two known zones; for
			// any other zone, only the zone reset below happens. Both callbacks always receive
			// true and an empty description.
			if (nwMgr.getCurrentZone() == "PreChaosSphere") 
			{
				if (isDebugMode()) 
				{
					LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":AccountSystemListener.onLogout zone=" + nwMgr.getCurrentZone());
				}
				
				nwMgr.setConnectionState(ConnectionState.CONNECTED);
				
				if (onPreZoneLogoutRs != null) 
				{
					onPreZoneLogoutRs(true, String.Empty);
				}
			} 
			else if (nwMgr.getCurrentZone() == "ChaosSphere") 
			{
				if (isDebugMode()) 
				{
					LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":AccountSystemListener.onLogout zone=" + nwMgr.getCurrentZone());
				}
				
				nwMgr.setConnectionState(ConnectionState.CONNECTED);
				
				if (onLogoutRs != null) 
				{
					onLogoutRs(true, String.Empty);
				}
			}
			
			nwMgr.setCurrentZone("none");
		}
		
		
		/// <summary>
		/// Each setter replaces any earlier callback rather than adding to it; passing null turns
		/// that notification off.
		/// </summary>
		public void setOnLoginRs(OnLoginRs onLoginRs) 
		{
			this.onLoginRs = onLoginRs;
		}
		
		
		public void setOnPreZoneLoginRs(OnPreZoneLoginRs onPreZoneLoginRs) 
		{
			this.onPreZoneLoginRs = onPreZoneLoginRs;
		}
		
		
		public void setOnLogoutRs(OnLogoutRs onLogoutRs) 
		{
			this.onLogoutRs = onLogoutRs;
		}
		
		
		public void setOnPreZoneLogoutRs(OnPreZoneLogoutRs onPreZoneLogoutRs) 
		{
			this.onPreZoneLogoutRs = onPreZoneLogoutRs;
		}
		
		
		public void setOnImAccRegisterRs(OnImAccRegisterRs onImAccRegisterRs) 
		{
			this.onImAccRegisterRs = onImAccRegisterRs;
		}
		
		
		private void parseImAccRegisterRs(BaseEvent evt) 
		{
			
			ISFSObject dataResult = (SFSObject) evt.Params["params"];
			
			// Only the exact string "success" counts as true; any other result value gives false.
			// The description is passed on as the server sent it.
			Boolean result = dataResult.GetUtfString("result") == "success" ? true : false;
			String description = dataResult.GetUtfString("description");
			
			if (isDebugMode()) 
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":AccountSystemListener.parseImAccRegisterRs [result=" + result + " description=" + description + "]");
			}
			
			if (onImAccRegisterRs != null) 
			{
				onImAccRegisterRs(result, description);
			}
		}
		
		
		public void setOnImAccForgetPwdRs(OnImAccForgetPwdRs onImAccForgetPwdRs) 
		{
			this.onImAccForgetPwdRs = onImAccForgetPwdRs;
		}
		
		
		private void parseImAccForgetPwdRs(BaseEvent evt) 
		{
			
			ISFSObject dataResult = (SFSObject) evt.Params["params"];
			
			// Same rule as registration: result is true only for "success".
			Boolean result = dataResult.GetUtfString("result") == "success" ? true : false;
			String description = dataResult.GetUtfString("description");
			
			if (isDebugMode()) 
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":AccountSystemListener.parseImAccForgetPwdRs [result=" + result + ", description=" + description + "]");
			}
			
			if (onImAccForgetPwdRs != null) 
			{
				onImAccForgetPwdRs(result, description);
			}
		}
		
		
		public void setOnLinkSocialRs(OnLinkSocialRs onLinkSocialRs) 
		{
			this.onLinkSocialRs = onLinkSocialRs;
		}

		
		private void parseLinkSocialRs(BaseEvent evt) 
		{
			
			ISFSObject dataResult = (SFSObject) evt.Params["params"];
			
			Boolean result = dataResult.GetUtfString("result") == "success" ? true : false;
			String description = dataResult.GetUtfString("description");
			// The socialId is read from the reply itself rather than kept from the request that
			// sendLinkSocial sent.
			String socialId = dataResult.GetUtfString("socialId");
			
			if (isDebugMode()) 
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":AccountSystemListener.parseLinkSocialRs [result=" + result + " description=" + description + " socialId=" + socialId + "]");
			}
			
			if (onLinkSocialRs != null) 
			{
				onLinkSocialRs(result, description, socialId);
			}
		}
	}
}
