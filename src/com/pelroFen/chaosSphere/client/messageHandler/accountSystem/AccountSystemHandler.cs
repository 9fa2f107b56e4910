/*
 * Builds and sends the client's account requests: three kinds of login to the ChaosSphere zone
 * (guest, social, and username with password), a login to the PreChaosSphere zone, logout, account
 * registration, password reset and social linking. The login methods send only when the
 * NetworkManager reports a connection. Before sending, they mark the state LOGGING_IN, and after
 * sending they record the target zone, which AccountSystemListener later reads to route
 * LOGIN_ERROR and LOGOUT results. The other requests go through sendMessage, and their replies
 * come back as extension commands named with an "Rs" suffix.
 */
using System;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using Sfs2X;

using com.pelroFen.chaosSphere.common.networkObject;
using com.pelroFen.chaosSphere.client.utility;
using com.pelroFen.chaosSphere.client.messageHandler;
using com.pelroFen.chaosSphere.client.security;

#pragma warning disable 0219
namespace com.pelroFen.chaosSphere.client.messageHandler.accountSystem {
	public class AccountSystemHandler : BaseSystemHandler{

		public AccountSystemHandler() {

		}

		
		/// <summary>
		/// Logs in with the device id as the user name and loginType guest. A true result means
		/// only that the request went out; the login outcome arrives later through
		/// AccountSystemListener's onLogin or onLoginError.
		/// </summary>
		public Boolean sendGuestLogin(String uniqueDeviceId, Boolean resume, String onesignalId, String clientVersion)
		{	
			// When not connected, nothing is sent and the connection state is left unchanged; the
			// caller gets false and a warning is written.
			if (nwMgr.isConnected()) 
			{
				// send login request
				nwMgr.setConnectionState(ConnectionState.LOGGING_IN);

				ISFSObject userParam = SFSObject.NewInstance();
				userParam.PutUtfString("loginType", "guest");
				userParam.PutBool("resume", resume);
				userParam.PutUtfString("onesignalId", onesignalId);
				userParam.PutUtfString("clientVersion", clientVersion);
				
				if (isDebugMode()) {
					LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":AccountSystemHandler.sendGuestLogin [uniqueDeviceId=" + uniqueDeviceId + ", loginType=guest, resume=" + resume.ToString() +", onesignalId=" + onesignalId + ", clientVersion=" + clientVersion +"]");
				}

				LoginRequest loginRequest = new LoginRequest(uniqueDeviceId, string.Empty, "ChaosSphere", userParam); // the 2nd param (password) must be empty for zero security
				smartFox.Send(loginRequest);
				// Recorded so that onLoginError and onLogout can tell which zone's callback to
				// call; the listener resets it to "none" afterwards.
				nwMgr.setCurrentZone("ChaosSphere");
				
				return true;
			} 
			else 
			{
				LogWarningInTextbox(LogUtility.getCurrentDateTimeString() + ":AccountSystemHandler.sendGuestLogin invalid state: " + nwMgr.getConnectionState());

				return false;
			}
		}
				
		
		/// <summary>
		/// The social id becomes the SmartFox user name, while socialType and token travel in the
		/// parameter object; the debug line masks the token.
		/// </summary>
		public Boolean sendSocialLogin(String socialId, String socialType, String token, Boolean resume, string onesignalId, string clientVersion)
		{			
			if (nwMgr.isConnected()) 
			{
				nwMgr.setConnectionState(ConnectionState.LOGGING_IN);
				
				// send login request
				ISFSObject userParam = SFSObject.NewInstance();
				userParam.PutUtfString("loginType", "social");
				userParam.PutUtfString("socialType", socialType);
				userParam.PutUtfString("token", token);
				userParam.PutBool("resume", resume);
				userParam.PutUtfString("onesignalId", onesignalId);
				userParam.PutUtfString("clientVersion", clientVersion);

				if (isDebugMode()) {
					LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":AccountSystemHandler.sendSocialLogin [loginType= social, socialId=" + socialId + ", socialType=" + socialType + ", token=***, resume=" + resume.ToString() +", onesignalId=" + onesignalId + ", clientVersion=" + clientVersion +"]");
				}

				LoginRequest loginRequest = new LoginRequest(socialId, string.Empty, "ChaosSphere", userParam); // the 2nd param (password) must be empty for zero security
				smartFox.Send(loginRequest);
				nwMgr.setCurrentZone("ChaosSphere");
				
				return true;
			} 
			else 
			{
				LogWarningInTextbox(LogUtility.getCurrentDateTimeString() + ":AccountSystemHandler.sendSocialLogin invalid state: " + nwMgr.getConnectionState());

				return false;
			}
		}

		
		public Boolean sendImAccLogin(String imUsername, String imPassword, Boolean resume, string onesignalId, string clientVersion)
		{			
			if (nwMgr.isConnected()) 
			{
				nwMgr.setConnectionState(ConnectionState.LOGGING_IN);
				
				// send login request
				ISFSObject userParam = SFSObject.NewInstance();
				userParam.PutUtfString("loginType", "imAcc");
				
				// The password never goes into the LoginRequest itself. It is encrypted with
				// ChaosSphereSecurity.encryptRsa and carried as a byte array in the parameters,
				// and the debug line shows it as ***.
				byte[] encryptedPassword = ChaosSphereSecurity.encryptRsa(imPassword);
				userParam.PutByteArray("imPassword", new ByteArray(encryptedPassword));
				
				userParam.PutBool("resume", resume);
				userParam.PutUtfString("onesignalId", onesignalId);
				userParam.PutUtfString("clientVersion", clientVersion);
				
				if (isDebugMode()) {
					LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":AccountSystemHandler.sendImAccLogin [loginType=imAcc, imUsername=" + imUsername + ", imPassword=***, resume=" + resume.ToString() +", onesignalId=" + onesignalId + ", clientVersion=" + clientVersion +"]");
				}

				LoginRequest loginRequest = new LoginRequest(imUsername, string.Empty, "ChaosSphere", userParam); // the 2nd param (password) must be empty for zero security
				smartFox.Send(loginRequest);
				nwMgr.setCurrentZone("ChaosSphere");
				
				return true;
			} 
			else 
			{
				LogWarningInTextbox(LogUtility.getCurrentDateTimeString() + ":AccountSystemHandler.sendImAccLogin invalid state: " + nwMgr.getConnectionState());

				return false;
			}
		}
		
		
		public Boolean sendLogout() 
		{	
			if (isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":AccountSystemHandler.sendLogout");
			}
			
			// Unlike the login methods, this has no connection check of its own; the returned
			// value is whatever sendMessage reports. The resulting LOGOUT event is handled by
			// AccountSystemListener.onLogout.
			return sendMessage(new LogoutRequest());
		}
		

		public Boolean sendPreZoneLogin() 
		{			
			if (nwMgr.isConnected()) 
			{
				// send login request
				nwMgr.setConnectionState(ConnectionState.LOGGING_IN);

				// Logs in with an empty user name and no parameter object to the PreChaosSphere
				// zone; success is reported through onPreZoneLoginRs rather than onLoginRs.
				smartFox.Send(new LoginRequest(string.Empty, string.Empty, "PreChaosSphere"));
				nwMgr.setCurrentZone("PreChaosSphere");
				
				if (isDebugMode()) {
					LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":AccountSystemHandler.sendPreZoneLogin");
				}
				
				return true;
			} 
			else 
			{
				LogWarningInTextbox(LogUtility.getCurrentDateTimeString() + ":AccountSystemHandler.sendPreZoneLogin invalid state: " + nwMgr.getConnectionState());

				return false;
			}
		}
		

		public Boolean sendImAccRegister(String imUsername, String imPassword, String imEmail)
		{			
			ISFSObject dataObj = SFSObject.NewInstance();
			dataObj.PutUtfString("imUsername", imUsername);
			
			// Encrypted the same way as in sendImAccLogin, so the plain password is never put into
			// the request.
			byte[] encryptedPassword = ChaosSphereSecurity.encryptRsa(imPassword);
			dataObj.PutByteArray("imPassword", new ByteArray(encryptedPassword));
			
			dataObj.PutUtfString("imEmail", imEmail);
			
			if (isDebugMode()) 
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":AccountSystemHandler.sendImAccRegisterr [imUsername=" + imUsername + ", imPassword=***, imEmail=" + imEmail + "]");
			}
			
			// The reply comes back as the extension command imAccRegisterRs and is parsed by
			// AccountSystemListener.parseImAccRegisterRs.
			return sendMessage(new ExtensionRequest("imAccRegister", dataObj));
		}
		
		
		public Boolean sendImAccForgetPwd(String imUsername) 
		{			
			ISFSObject dataObj = SFSObject.NewInstance();
			dataObj.PutUtfString("imUsername", imUsername);
			
			if (isDebugMode()) 
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":AccountSystemHandler.sendImAccForgetPwd [imUsername=" + imUsername + "]");
			}
			
			// The reply is the command imAccForgetPwdRs, parsed by
			// AccountSystemListener.parseImAccForgetPwdRs.
			return sendMessage(new ExtensionRequest("imAccForgetPwd", dataObj));
		}
		
		
		public Boolean sendLinkSocial(String socialId, String socialType, String token) 
		{			
			ISFSObject dataObj = SFSObject.NewInstance();
			dataObj.PutUtfString("socialId", socialId);
			dataObj.PutUtfString("socialType", socialType);
			dataObj.PutUtfString("token", token);
			
			if (isDebugMode()) 
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":AccountSystemHandler.sendLinkSocial [socialId=" + socialId + ", socialType=" + socialType + ", token=***]");
			}
			
			// The reply is the command linkSocialRs, which returns a socialId that
			// AccountSystemListener passes to onLinkSocialRs.
			return sendMessage(new ExtensionRequest("linkSocial", dataObj));
		}
		
	}
}
