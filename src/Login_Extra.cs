/*
 * Start finds the login and register services under Game_Service_Manager and starts AutoLogin.
 * AutoLogin waits for the connection, then replays the stored LoginType through the same paths a
 * button would use. Each login path sets isLogin before passing its credentials and this object to
 * the login service, so the service can report back through SetIsLogin. Register and forgot
 * password go straight to the register service without checking isLogin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.client;
using Facebook.Unity;

/// <summary>
/// The login popup (Login_Popup) in Menu: guest, account (ID and password), register, forgot
/// password and Facebook. Its buttons call the OnClick methods; the inputs are read from the
/// UIInput fields. A login kept in PlayerPrefs (LoginType) is done again by itself once connected.
/// isLogin blocks a second login while one is on its way; the login service clears it on failure.
/// </summary>
public class Login_Extra : MonoBehaviour {

	public UIInput usernameInput;
	public UIInput passwordInput;
	public UIInput registerUsernameInput;
	public UIInput registerPasswordInput;
	public UIInput registerEmailInput;
	public UIInput forgetUsernameInput;

	/// <summary>
	/// Both are only set in Start, which must run before any OnClick method that uses them.
	/// </summary>
	private AccountSystem_Login_Service login_service;
	private AccountSystem_Register_Service register_service;
	private bool isLogin = false;
	private string imUsername;
	private string imPassword;

	void Start () {
		login_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<AccountSystem_Login_Service>();
		register_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<AccountSystem_Register_Service>();
		StartCoroutine(AutoLogin());
	}

	private IEnumerator AutoLogin () {
		string loginType = PlayerPrefs.GetString("LoginType");
		if (loginType == string.Empty) {
			yield break;
		}
		// This checks once per frame until connected; a LoginType other than the three below does
		// nothing after the wait.
		yield return new WaitUntil(() => NetworkManager.getSingleton().isConnected());
		if (loginType == "guest") {
			OnClickGuestLogin();
		}
		else if (loginType == "im") {
			SetImData(PlayerPrefs.GetString("Username"), PlayerPrefs.GetString("Password"));
			Call_ImlLogin_Service();
		}
		else if (loginType == "facebook") {
			// The Facebook replay sets isLogin without checking it first, unlike the button paths.
			SetIsLogin(true);
			login_service.OnClickSocialLoginButton(PlayerPrefs.GetString("SocialId"), PlayerPrefs.GetString("SocialToken"), this);
		}
	}

	public void SetIsLogin (bool value) {
		isLogin = value;
	}

	public void OnClickGuestLogin () {
		if (isLogin) {
			return;
		}
		string deviceId = PlayerPrefs.GetString("DeviceId");
		if (deviceId == string.Empty) {
			// A fresh id is made when none is stored, but it is not written back to PlayerPrefs
			// here.
			deviceId = System.Guid.NewGuid().ToString("N");
		}
		SetIsLogin(true);
		login_service.OnClickGuestLoginButton(deviceId, this);
	}

	public void OnClickImAccLogin () {
		// Call_ImlLogin_Service reads imUsername and imPassword, so SetImData has to come first.
		SetImData(usernameInput.value, passwordInput.value);
		Call_ImlLogin_Service();
	}

	public void SetImData (string username, string password) {
		imUsername = username;
		imPassword = password;
	}

	public void Call_ImlLogin_Service () {
		if (isLogin) {
			return;
		}
		SetIsLogin(true);
		login_service.OnClickImAccLoginButton(imUsername, imPassword, this);
	}

	public void OnClickRegister () {
		// This overwrites the stored account name and password, so a later Call_ImlLogin_Service
		// would send the registered ones.
		SetImData(registerUsernameInput.value, registerPasswordInput.value);
		register_service.OnClickImAccRegister(imUsername, imPassword, registerEmailInput.value);
	}

	public void OnClickForgetPassword () {
		register_service.OnClickForgetPwdButton(forgetUsernameInput.value);
	}

	public void OnClickFacebookLogin () {
		if (isLogin) {
			return;
		}
		// An open Facebook session skips the dialog.
		if (FB.IsLoggedIn) {
			SocialLogin();
		}
		else {
			FB.LogInWithReadPermissions(new List<string>() { "email" }, FacebookLoginCallback);
		}
	}

	private void FacebookLoginCallback (ILoginResult result) {
		// A cancelled or failed Facebook login leaves isLogin false, so the button stays usable.
		if (FB.IsLoggedIn) {
			SocialLogin();
		}
	}

	private void SocialLogin () {
		AccessToken aToken = AccessToken.CurrentAccessToken;
		PlayerPrefs.SetString("UserIDName", aToken.UserId);
		SetIsLogin(true);
		login_service.OnClickSocialLoginButton(aToken.UserId, aToken.TokenString, this);
	}
}
