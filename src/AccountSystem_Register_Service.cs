/*
 * Handles in-game account registration, password recovery and Facebook account linking against the
 * game server. initialize gets the account handler and listener from the NetworkManager singleton
 * and binds this object's result callbacks, so requests go out through the handler and answers
 * come back through the listener. Registration and forgot-password requests need a pre-zone login
 * first, and nextProcess and the im* fields record which request to resume once that login
 * succeeds. After a successful registration or password reset the code sends a logout, and after a
 * registration the logout callback passes the new credentials to the login popup. Requests turn
 * the loading overlay on, and the last callback of a flow turns it off.
 */
using UnityEngine;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;
using com.pelroFen.chaosSphere.client.messageHandler.accountSystem;
using com.pelroFen.chaosSphere.client;
using Facebook.Unity;

public class AccountSystem_Register_Service : MonoBehaviour
{

	AccountSystemHandler ash;
	AccountSystemListener asl;
	NetworkManager nwMgr;

	private PopupPanel_Setting Popup_Setting;
	private Option_Controller optionController;

	enum NextProcess
	{
		none,
		register,
		forget
	}
	/// <summary>
	/// Set before a pre-zone login so onPreZoneLoginResult knows which request to resume. It is
	/// never set back to none, so later logout results still read the last value.
	/// </summary>
	private NextProcess nextProcess = NextProcess.none;
	private string socialId;
	private string socialToken;
	private string imUsername;
	private string imPassword;
	private string imEmail;

	/// <summary>
	/// Becomes true after a successful pre-zone login and false after a successful logout. While it
	/// is true, registration is sent directly.
	/// </summary>
	public bool isLogin = false;

	void Start ()
	{
		initialize ();
		// Placeholder value until LogInFB or AuthCallback stores the Facebook access token string
		// here.
		socialToken = "token"; 
	}

	public void initialize ()
	{
		
		nwMgr = NetworkManager.getSingleton ();

		ash = (AccountSystemHandler)nwMgr.getSystemHandler (com.pelroFen.chaosSphere.client.messageHandler.SystemHandlerType.ACCOUNT_SYSTEM_HANDLER);
		asl = (AccountSystemListener)nwMgr.getSystemListener (com.pelroFen.chaosSphere.client.messageHandler.SystemListenerType.ACCOUNT_SYSTEM_LISTENER);

		// The listener calls each bound method when the server answers the matching request.
		asl.setOnPreZoneLoginRs (new AccountSystemListener.OnPreZoneLoginRs (onPreZoneLoginResult));
		asl.setOnPreZoneLogoutRs (new AccountSystemListener.OnPreZoneLogoutRs (onPreZoneLogoutResult));
		asl.setOnImAccRegisterRs (new AccountSystemListener.OnImAccRegisterRs (onRegisterImAccResult));
		asl.setOnImAccForgetPwdRs (new AccountSystemListener.OnImAccForgetPwdRs (onForgetPwdResult));
		asl.setOnLinkSocialRs (new AccountSystemListener.OnLinkSocialRs (onLinkSocialResult));
	}

	void Loading (int value)
	{
		// A value of 1 shows the loading overlay, and any other value hides it.
		GameSceneUtility.CallLoading (value == 1, true);
	}

	// ***** For Im Account *****
	public void OnClickImAccRegister (string username, string password, string email)
	{
		Loading (1);
		imUsername = username;
		imPassword = password;
		imEmail = email;

		// If not yet logged in, the pending registration is stored and a pre-zone login is sent.
		// The success callback calls this method again with isLogin true, so the second pass takes
		// the direct branch.
		if (isLogin) { 
			ash.sendImAccRegister (username, password, email);
		} else {
			nextProcess = NextProcess.register;
			ash.sendPreZoneLogin ();
		}
	}

	public void OnClickForgetPwdButton (string username)
	{
		Loading (1);
		imUsername = username;
		nextProcess = NextProcess.forget;
		// Forgot-password always starts a new pre-zone login, whatever isLogin holds.
		ash.sendPreZoneLogin ();
	}

	void sendForgetPwd (string username)
	{
		Loading (1);
		ash.sendImAccForgetPwd (username);
	}

	// ***** For Link Accout *****
	public void OnclickLinkSocial (Option_Controller newController)
	{
		Loading (1);
		optionController = newController;
		LogInFB ();
	}

	public void LinkSocial_Confirm ()
	{
		// Sends the socialId and socialToken last stored by LogInFB or AuthCallback.
		ash.sendLinkSocial (socialId, "facebook", socialToken);
	}

	// ***** callback ***** 
	private void onPreZoneLoginResult (bool result, string description)
	{
		if (result == true) {
			isLogin = true;

			if (nextProcess == NextProcess.register) {
				OnClickImAccRegister (imUsername, imPassword, imEmail);
			} else if (nextProcess == NextProcess.forget) {
				sendForgetPwd (imUsername);
			}
		} else {
			Popup_Setting = GameObject.Find ("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting> ();
			Popup_Setting.SettingPopup (string.Empty, Notification_Popup_Message.CheckMessage (description), false, false);
			Popup_Setting.PlayTweenScale (true);
			Loading (0);
		}
	}

	private void onPreZoneLogoutResult (bool result, string description)
	{
		if (result == true) {
			// After a registration, the logout result starts an automatic login with the username
			// and password just registered.
			if (nextProcess == NextProcess.register && isLogin ) {
				Login_Extra loginExtra = GameObject.Find ("Login_Popup").GetComponent<Login_Extra> ();
				loginExtra.SetImData (imUsername, imPassword);
				loginExtra.Call_ImlLogin_Service ();
			}
			isLogin = false;
		}

		Loading (0);
	}

	private void onRegisterImAccResult (bool result, string description)
	{
		if (result == true) {	
			Popup_Setting = GameObject.Find ("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting> ();
			Popup_Setting.SettingPopup (string.Empty, Notification_Popup_Message.CheckMessage ("registerSuccess"), false, false);
			Popup_Setting.PlayTweenScale (true);
			// On success the overlay stays on and a logout request is sent.
			ash.sendLogout ();
		} else {
			Popup_Setting = GameObject.Find ("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting> ();
			Popup_Setting.SettingPopup (string.Empty, Notification_Popup_Message.CheckMessage (description), false, false);
			Popup_Setting.PlayTweenScale (true);
			Loading (0);
		}
	}

	private void onForgetPwdResult (bool result, string description)
	{
		if (result == true) {	
			Popup_Setting = GameObject.Find ("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting> ();
			Popup_Setting.SettingPopup (string.Empty, Notification_Popup_Message.CheckMessage ("forgetPasswordSuccess"), false, false);
			Popup_Setting.PlayTweenScale (true);
			ash.sendLogout ();
		} else {
			Popup_Setting = GameObject.Find ("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting> ();
			Popup_Setting.SettingPopup (string.Empty, Notification_Popup_Message.CheckMessage (description), false, false);
			Popup_Setting.PlayTweenScale (true);
			Loading (0);
		}
	}

	private void onLinkSocialResult (bool result, string description, string socialId)
	{

		if (result == true) {	
			// Stores the linked identity in PlayerPrefs. socialId here is the parameter returned
			// with the result, which hides the field of the same name.
			PlayerPrefs.SetString ("LoginType", "facebook");
			PlayerPrefs.SetString ("SocialId", socialId);
			PlayerPrefs.SetString ("SocialToken", socialToken);
			optionController.Facebook_Connect_Result (true);
		} else {
			Popup_Setting = GameObject.Find ("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting> ();
			Popup_Setting.SettingPopup (string.Empty, Notification_Popup_Message.CheckMessage (description), false, false);
			Popup_Setting.PlayTweenScale (true);
			optionController.Facebook_Connect_Result (false);
		}
		Loading (0);
	}

	public void LogInFB ()
	{

		// With no Facebook session, asks only for the email read permission and continues in
		// AuthCallback. Otherwise the current token is used at once.
		if (!FB.IsLoggedIn) {

			List<string> permissionsFB = new List<string> ();
			permissionsFB.Add ("email");

			FB.LogInWithReadPermissions (permissionsFB, AuthCallback);
		} else {
			AccessToken aToken = AccessToken.CurrentAccessToken;
			socialId = aToken.UserId;
			socialToken = aToken.TokenString;
			

			LinkSocial_Confirm ();
		}
	}

	void AuthCallback (ILoginResult result) 
	{
		if (FB.IsLoggedIn) {
			AccessToken aToken = AccessToken.CurrentAccessToken;
			socialId = aToken.UserId;
			socialToken = aToken.TokenString;
			LinkSocial_Confirm ();

		}else {
			// A failed or cancelled Facebook login reports failure to the controller stored by
			// OnclickLinkSocial and hides the overlay.
			optionController.Facebook_Connect_Result (false);
			Loading (0);
		}
	}


}
