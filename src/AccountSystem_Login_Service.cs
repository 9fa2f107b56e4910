/*
 * Signs a player in as a guest, with a Facebook identity or with a username and password, and
 * signs them out again, using an account handler for requests and a listener for the server's
 * replies. Each login method records the login type and credentials in fields, and the login reply
 * callback uses them to save credentials to PlayerPrefs or to retry. A successful login then runs
 * a coroutine that fetches server time, gifts and the character to play. Logout completes when the
 * server confirms it or after a 15 second real-time timeout, whichever comes first, and then
 * returns to the Menu scene.
 */
using UnityEngine;
using System.Collections;
using com.pelroFen.chaosSphere.common.networkObject;
using com.pelroFen.chaosSphere.client.messageHandler.accountSystem;
using com.pelroFen.chaosSphere.client;
using com.pelroFen.chaosSphere.client.notification;
using Facebook.Unity;

public class AccountSystem_Login_Service : MonoBehaviour {

	AccountSystemHandler ash;
	AccountSystemListener asl;
	NetworkManager nwMgr;
	NotificationManager notiMgr;

	public enum LoginType {
		guest,
		social,
		im
	}
	/// <summary>
	/// Chooses which saved credentials the login reply writes to PlayerPrefs, and which login
	/// method it calls again when it retries.
	/// </summary>
	public LoginType loginType = LoginType.guest;

	public bool isSkipMoveToHome = false;

	private PopupPanel_Setting Popup_Setting;
	private Game_Notification_Manager gameNotiManger;
	private Login_Extra loginController;
	/// <summary>
	/// The running logout timeout coroutine, or null; it is kept so that ForceLogout can stop it
	/// and so that a second logout click does not start another one.
	/// </summary>
	private IEnumerator currentLogout;

	private string deviceId;
	private string socialId;
	private string socialToken;

	private string imUsername;
	private string imPassword;

	private string oneSignalId;

	private bool isClearLoginType;
	/// <summary>
	/// True from a logout request until ForceLogout runs, so the logout work runs only once whether
	/// the server reply or the timeout arrives first.
	/// </summary>
	private bool isLogout;

	public UserDataManager userDataManager;

	void Start () {
		// initialize must run before any login, because it binds the reply callbacks. The
		// notification manager found on the next line is also needed, since every login calls
		// SetOneSignalId, which uses it.
		initialize();

		gameNotiManger = GameObject.Find("Game_Notification").GetComponent<Game_Notification_Manager>();
		socialToken = "token"; 
	}
	
	public void initialize()
	{
		notiMgr = NotificationManager.getSingleton();
		nwMgr = NetworkManager.getSingleton ();

		ash = (AccountSystemHandler)nwMgr.getSystemHandler (com.pelroFen.chaosSphere.client.messageHandler.SystemHandlerType.ACCOUNT_SYSTEM_HANDLER);
		asl = (AccountSystemListener)nwMgr.getSystemListener (com.pelroFen.chaosSphere.client.messageHandler.SystemListenerType.ACCOUNT_SYSTEM_LISTENER);

		// Registers this instance's handlers with the shared listener. Calling initialize again
		// re-registers the same methods.
		asl.setOnLoginRs ( new AccountSystemListener.OnLoginRs (onLoginResult));
		asl.setOnLogoutRs ( new AccountSystemListener.OnLogoutRs (onLogoutResult));
	}

	/// <summary>
	/// A value of 1 shows the loading indicator and any other value hides it; nothing is shown or
	/// hidden in the Battle scene.
	/// </summary>
	void Loading (int value, bool isCounting = true) {
		if (GameSceneUtility.GetCurrentSceneName () != "Battle") {
			GameSceneUtility.CallLoading (value == 1, isCounting);
		}
	}

	public string GetOneSignalId () {
		return oneSignalId;
	}

	private void SetOneSignalId () {
		this.oneSignalId = notiMgr.getOneSignalId();
		this.gameNotiManger.GetOnesignalId ();
	}

	public void OnClickGuestLoginButton (string id, Login_Extra newController = null) {
		Loading (1);
		if (newController != null) {
			loginController = newController;
		}
		loginType = LoginType.guest;

		deviceId = id;

		SetOneSignalId();
		string clientVersion = "1.0.0";

		// The flag passed to sendGuestLogin is true only when the saved PlayerStatus is "online"
		// and no tutorial is active. For example, when the status is "offline", or when it is
		// "online" during a tutorial, false is sent.
		if (PlayerPrefs.GetString("PlayerStatus") == "online" ) {
			TutorialController tutorialController = GameObject.Find("Game_System_Manager").GetComponent<TutorialController>();
			if(tutorialController.isActiveTutorial)
				ash.sendGuestLogin (deviceId,false, oneSignalId, clientVersion);
			else
				ash.sendGuestLogin (deviceId,true, oneSignalId, clientVersion);
		} 
		else {
			ash.sendGuestLogin (deviceId,false, oneSignalId, clientVersion);
		}
	}

	public void OnClickSocialLoginButton (string id, string token, Login_Extra newController = null) {
		Loading (1);
		if (newController != null) {
			loginController = newController;
		}

		loginType = LoginType.social;
		socialToken = token;
		socialId = id;

		SetOneSignalId();
		string clientVersion = "1.0.0";

		if (PlayerPrefs.GetString("PlayerStatus") == "online" ) {
			TutorialController tutorialController = GameObject.Find("Game_System_Manager").GetComponent<TutorialController>();
			if(tutorialController.isActiveTutorial)
				ash.sendSocialLogin (socialId, "facebook", socialToken,false, oneSignalId, clientVersion);
			else
				ash.sendSocialLogin (socialId, "facebook", socialToken,true, oneSignalId, clientVersion);
		} 
		else {
			ash.sendSocialLogin (socialId, "facebook", socialToken,false, oneSignalId, clientVersion);
		}
	}

	public void OnClickImAccLoginButton (string username, string password, Login_Extra newController = null) {
		Loading (1);
		if (newController != null) {
			loginController = newController;
		}

		loginType = LoginType.im;
		imUsername = username;
		imPassword = password;

		SetOneSignalId();
		string clientVersion = "1.0.0";

		if (PlayerPrefs.GetString("PlayerStatus") == "online" ) {
			TutorialController tutorialController = GameObject.Find("Game_System_Manager").GetComponent<TutorialController>();
			if(tutorialController.isActiveTutorial)
				ash.sendImAccLogin (username, password,false, oneSignalId, clientVersion);
			else
				ash.sendImAccLogin (username, password,true, oneSignalId, clientVersion);
		} 
		else {
			ash.sendImAccLogin (username, password, false, oneSignalId, clientVersion);
		}
	}

	/// <summary>
	/// Sends the logout request and starts the timeout. If the server reports a failure, isLogout
	/// stays true, so the timeout still forces the local logout 15 seconds later.
	/// </summary>
	public void OnClickLogoutButton (bool isClear = true) {
		
		Loading (1,false);
		isClearLoginType = isClear;

		isLogout = true;

		if (currentLogout == null) {
			currentLogout = CountdownLogout();
			StartCoroutine(currentLogout);
		}

		ash.sendLogout ();
	}

	IEnumerator CountdownLogout()
	{
		// Real-time seconds, so the timeout still elapses when Time.timeScale is 0.
		yield return new WaitForSecondsRealtime(15);

		ForceLogout();
	}

	/// <summary>
	/// Clears local session state in a fixed order: user data, the register service's login flag,
	/// the saved PlayerStatus, the optional LoginType, and guild chat. It then hides loading, sends
	/// a disconnect when the network is no longer connected, and loads Menu.
	/// </summary>
	void ForceLogout()
	{
		if(isLogout)
		{
			isLogout = false;

			if (currentLogout != null) {
				// Stops the timeout when the server reply arrives first, so the coroutine does not
				// call this method again later.
				StopCoroutine(currentLogout);
				currentLogout = null;
			}


			userDataManager.ClearUserdataList();

			AccountSystem_Register_Service register_service = GameObject.Find ("Game_Service_Manager").GetComponentInChildren<AccountSystem_Register_Service>();
			register_service.isLogin = false;
			SetPlayerStatus (false);

			if (isClearLoginType) {
				PlayerPrefs.SetString ("LoginType", string.Empty);
			}

			if(GameObject.FindWithTag("Chat")!=null)
			{
				ChatUIController chatController = GameObject.FindWithTag ("Chat").GetComponent<ChatUIController> ();
				chatController.ClearGuildChat ();
			}
			Loading (0);
			if(!nwMgr.isConnected())
			{
				MainSystem_Service main_service = GameObject.Find ("Game_Service_Manager").GetComponent<MainSystem_Service>();
				main_service.sendDisconnect();
			}
			GameSceneUtility.LoadScene ("Menu");

		}

	}

	public void TempLogout () {
	}

	/// <summary>
	/// Waits for a fresh server time, then for the gift list, before it touches characters, so
	/// later steps can rely on both. In Menu it only requests the character list and resets
	/// ReconnectCheck. In other scenes it first waits for the daily login popup when one is due,
	/// but only in Class_select.
	/// </summary>
	public IEnumerator GetPlayerList() {

		Game_Time_Manager time_manager = GameObject.Find ("Game_System_Manager").GetComponent<Game_Time_Manager> ();
		yield return StartCoroutine (time_manager.Get_NewServerTime());

		time_manager.Set_HaveServerTime(true);

		GiftSystem_Service gift_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<GiftSystem_Service>();
		gift_service.sendGetGiftList();
		yield return new WaitUntil (() => gift_service.Get_FinishGetGift ());

		CharacterSystem_Service character_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<CharacterSystem_Service>();
		if (GameSceneUtility.GetCurrentSceneName () == "Menu") {
			PlayerPrefs.SetInt ("ReconnectCheck", 0);
			character_service.sendRequestCharacterList ();
		}
		else {
			if (GameSceneUtility.GetCurrentSceneName () == "Class_select") {
				Debug.Log ("check daily");
				if (GameTimeUtility.WantGetDailyLogin()) {
					Debug.Log ("get daily");
					DailyLogInSystem_Service daily_service = GameObject.Find ("Game_Service_Manager").GetComponentInChildren<DailyLogInSystem_Service>();
					daily_service.SetFinishDailyLogin(false);
					HomeCameraController homeController = GameObject.Find ("MainCamera").GetComponent<HomeCameraController>();
					homeController.CreateDailyLogin();
					yield return new WaitUntil (() => daily_service.GetFinishDailyLogin());

				}
			}

			Debug.Log ("Choose Current Character");
			CharacterManager character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();

			// Character choice falls back in order: the legend at index 1 when swapping to a
			// legend, then the current characterIndex if it is in range and not null, then the
			// first player. For example, with characterIndex 3 and two players, player 0 is
			// chosen. With no players, no choice is sent.
			if (character_manager.CheckIsSwapToLegend ())
			{
				character_service.sendChooseCharacter (int.Parse (character_manager.legendList[1]._id));
			}
			else if (character_manager.characterIndex < character_manager._playerList.Count && character_manager._playerList [character_manager.characterIndex] != null) {
				character_service.sendChooseCharacter (int.Parse (character_manager._playerList [character_manager.characterIndex]._id));
			} else if (character_manager._playerList.Count > 0) {
				character_service.sendChooseCharacter (int.Parse (character_manager._playerList [0]._id));
			}
		}
	}

	private void onLoginResult (bool result, string description, LoginResultData loginResultData,bool isReview) {
		
		if (result == true) {	

			// A nonzero ReconnectProcess means a reconnect is under way; 2 marks that the login
			// step has succeeded.
			if (PlayerPrefs.GetInt ("ReconnectProcess") != 0) {
				PlayerPrefs.SetInt ("ReconnectProcess", 2);
			}
			userDataManager.createAndAddToListWithLoginData (loginResultData,isReview);
			string userIDName = string.Empty; 

			if (loginType == LoginType.im) {
				PlayerPrefs.SetString ("LoginType", "im");
				PlayerPrefs.SetString ("Username", imUsername);
				PlayerPrefs.SetString ("Password", imPassword);
				userIDName = imUsername;
			} else if (loginType == LoginType.guest) {
				PlayerPrefs.SetString ("LoginType", "guest");
				PlayerPrefs.SetString ("DeviceId", deviceId);
				userIDName = "GUEST";
			} else if (loginType == LoginType.social) {
				PlayerPrefs.SetString ("LoginType", "facebook");
				PlayerPrefs.SetString ("SocialId", socialId);
				PlayerPrefs.SetString ("SocialToken", socialToken);
				// Social logins take the display name from the saved UserIDName preference. Guest
				// logins always use "GUEST".
				userIDName = PlayerPrefs.GetString ("UserIDName");

				FB.API ("/me/picture?type=square&height=128&width=128", HttpMethod.GET, ProfilePhotoCallback);
			}

			userDataManager.SetUserIDName (userIDName);

			// PlayerStatus is set to online after the coroutine starts. The next login reads this
			// value to pick the flag it sends.
			StartCoroutine(GetPlayerList());

			SetPlayerStatus (true);
		} else {
			Loading (0);
			// The retries for "unresumable" and "stillProcessing" log in again with credentials
			// saved by an earlier successful login of the same type. They pass no controller, so
			// the current loginController is kept. A server that keeps returning either reply
			// causes repeated attempts.
			if (description == "unresumable")
			{
				Debug.Log ("unresumable set online to false and reconnect");
				// Setting offline first makes the retry send false for the online flag.
				SetPlayerStatus (false);
				if (loginType == LoginType.im) {
					OnClickImAccLoginButton (PlayerPrefs.GetString ("Username"), PlayerPrefs.GetString ("Password"));
				} else if (loginType == LoginType.guest) {
					OnClickGuestLoginButton (PlayerPrefs.GetString ("DeviceId"));
				} else if (loginType == LoginType.social) {
					OnClickSocialLoginButton (PlayerPrefs.GetString ("SocialId"), PlayerPrefs.GetString ("SocialToken"));
				}
			} else if (description == "stillProcessing"){
				Debug.Log("stillProcessing when login and reconnect");
				if (loginType == LoginType.im) {
					OnClickImAccLoginButton (PlayerPrefs.GetString ("Username"), PlayerPrefs.GetString ("Password"));
				} else if (loginType == LoginType.guest) {
					OnClickGuestLoginButton (PlayerPrefs.GetString ("DeviceId"));
				} else if (loginType == LoginType.social) {
					OnClickSocialLoginButton (PlayerPrefs.GetString ("SocialId"), PlayerPrefs.GetString ("SocialToken"));
				}
			} else if (description.Contains ("Wrong password for user")){
				PlayerPrefs.SetString ("LoginType", string.Empty);
				if(loginController != null){
					loginController.SetIsLogin (false);
				}
				Popup_Setting = GameObject.Find ("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
				Popup_Setting.SettingPopup (string.Empty, Notification_Popup_Message.CheckMessage ("label_msg_invaliduser"), false, false);
				Popup_Setting.PlayTweenScale (true);
			} else {
				// Other failures clear the saved login type, reset the controller's login state,
				// and show the description as a message key.
				PlayerPrefs.SetString ("LoginType", string.Empty);
				if(loginController != null){
					loginController.SetIsLogin (false);
				}

				Debug.Log ("Login Fail " + description);
				Popup_Setting = GameObject.Find ("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
				Popup_Setting.SettingPopup (string.Empty, Notification_Popup_Message.CheckMessage (description), false, false);
				Popup_Setting.PlayTweenScale (true);
			}
		}
	}

	/// <summary>
	/// Loading is hidden after either outcome. A failed logout only shows a popup and leaves the
	/// timeout running.
	/// </summary>
	private void onLogoutResult (bool result, string description) {
		if (result == true) {	

			ForceLogout ();
		} else {
			Debug.Log ("Logout fail " + description);
			Popup_Setting = GameObject.Find ("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
			Popup_Setting.SettingPopup (string.Empty, Notification_Popup_Message.CheckMessage (description), false, false);
			Popup_Setting.PlayTweenScale (true);
		}
		Loading (0);


	}

	/// <summary>
	/// Stores the status read by every login method when it picks the online flag.
	/// </summary>
	public void SetPlayerStatus (bool isOnline) {
		if( isOnline ) {
			PlayerPrefs.SetString ("PlayerStatus", "online");
		}
		else {
			PlayerPrefs.SetString ("PlayerStatus", "offline");
		}
	}

	/// <summary>
	/// The sprite uses a fixed 128 by 128 region at 125 pixels per unit, which matches the size
	/// asked for in the picture request. Any exception, for example one from a missing texture,
	/// leaves the profile sprite null.
	/// </summary>
	void ProfilePhotoCallback(IGraphResult result){
		try{
			userDataManager.GetCurrentUserData ().FBProfileSprite = Sprite.Create (result.Texture, new Rect (0, 0, 128, 128), new Vector2 (0, 0), 125.0f);
		}catch{
			userDataManager.GetCurrentUserData ().FBProfileSprite = null;
		}
	}
}
