/*
 * Owns the game's connection to the server: it sets up the shared NetworkManager, drives it every
 * frame, connects, fetches server time and runs the reconnect sequence when the link drops or a
 * connect fails. The connection state lives in reconnectCount, forceReconnectCount,
 * isStartForceReconnect and lostConnectionResult, which the listener callbacks and Reconnect
 * share. A dropped connection first retries a plain connect, then makes up to two full restarts
 * that reinitialise every service and reconnect, and then asks the player through a popup whether
 * to retry. A ban or kick skips the retries and returns to the Menu scene. After a successful
 * reconnect it logs in again with the stored credentials if the player was online.
 */
using UnityEngine;
using System.Collections;
using com.pelroFen.chaosSphere.client;
using com.pelroFen.chaosSphere.common.networkObject;
using com.pelroFen.chaosSphere.client.messageHandler;
using com.pelroFen.chaosSphere.client.messageHandler.commonSystem;

public class MainSystem_Service : MonoBehaviour {
	CommonSystemHandler csh;
	CommonSystemListener csl;
	NetworkManager nwMgr;
	
	/// <summary>
	/// Counts automatic attempts since the last successful connection; onConnectionResult resets it
	/// to 0.
	/// </summary>
	public int reconnectCount;
	/// <summary>
	/// Counts the popups that asked the player to retry.
	/// </summary>
	public int forceReconnectCount;
	/// <summary>
	/// While true, a failed connect doesn't schedule another automatic retry, which leaves the next
	/// step to the player's answer in the popup.
	/// </summary>
	public bool isStartForceReconnect;

	public bool isLogInTextbox;

	/// <summary>
	/// False while a server time request is outstanding.
	/// </summary>
	public bool isFinishGetServerTime;
	public float waitingTime;
	string serverTime;
	/// <summary>
	/// Description from the last connection-lost callback; "ban" and "kick" select the popup
	/// branches in Reconnect.
	/// </summary>
	string lostConnectionResult;

	/// <summary>
	/// Runs before Start, so the NetworkManager is set up and the callbacks are bound before Start
	/// connects; the ReconnectProcess preference is cleared whenever this component wakes.
	/// </summary>
	void Awake () {
		PlayerPrefs.SetInt("ReconnectProcess", 0);
		this.initialize (false);
	}

	void Start () {
		csh = (CommonSystemHandler) nwMgr.getSystemHandler (SystemHandlerType.COMMON_SYSTEM_HANDLER);
		csl = (CommonSystemListener) nwMgr.getSystemListener (SystemListenerType.COMMON_SYSTEM_LISTENER);
		
		csl.setOnInvalidMessageRs (new CommonSystemListener.OnInvalidMessageRs (this.onInvalidMessageResult));
		csl.setOnConnectionLostRs (new CommonSystemListener.OnConnectionLostRs (this.onConnectionLostResult));
		csl.setOnConnectionRs (new CommonSystemListener.OnConnectionRs (this.onConnectionResult));
		csl.setOnGetserverTimeRs (new CommonSystemListener.OnGetServerTimeRs (this.onGetServerTime));
		
		csh.connect ();
				
	}

	/// <summary>
	/// Drives the NetworkManager once per frame.
	/// </summary>
	void Update () {
		nwMgr.Update ();
	}

	public void sendDisconnect(){
		Debug.Log ("Disconnect");
		csh.disconnect ();
	}
	
	public string Get_NewServerTime(){
		return serverTime;
	}

	/// <summary>
	/// The loading overlay is skipped in the Battle scene, although onGetServerTime hides it in
	/// every scene.
	/// </summary>
	public void sendGetServerTime(){
		if(GameSceneUtility.GetCurrentSceneName() != "Battle"){Loading (1);}
		isFinishGetServerTime = false;
		csh.sendGetServerTime ();
	}

	/// <summary>
	/// Restores the time scale for the current scene; it runs after reconnecting because the
	/// force-reconnect popup sets the scale to 0 in Battle.
	/// </summary>
	public void SetTimeScale(){
		if(GameSceneUtility.GetCurrentSceneName() == "Battle"){Time.timeScale = GameTimeUtility.GetBattleTimeScale();}
		else if(GameSceneUtility.GetCurrentSceneName() == "Dungeon"){Time.timeScale = GameTimeUtility.GetDungeonTimeScale();} 
		else {Time.timeScale = 1;}
	}

	/// <summary>
	/// Stops and removes the running tutorial when a ban or kick ends the session.
	/// </summary>
	void CheckTutorial(){
		TutorialController tc = GameObject.Find("Game_System_Manager").GetComponent<TutorialController>();
		
		StartCoroutine(tc.RemoveOldTutorial());
		tc.StopOldTutorial();
	}

	/// <summary>
	/// forceRestart is passed on to the NetworkManager; when it is true, every service is also
	/// reinitialised and a connect follows, while false only rebinds this class's callbacks.
	/// </summary>
	public void initialize(bool forceRestart){
		nwMgr = NetworkManager.getSingleton ();
		nwMgr.initialize (forceRestart);
		nwMgr.setDebugMode(true);
		nwMgr.setLogInTextBoxMode(isLogInTextbox);
		csh = (CommonSystemHandler) nwMgr.getSystemHandler (SystemHandlerType.COMMON_SYSTEM_HANDLER);
		csl = (CommonSystemListener) nwMgr.getSystemListener (SystemListenerType.COMMON_SYSTEM_LISTENER);
		
		csl.setOnInvalidMessageRs (new CommonSystemListener.OnInvalidMessageRs (this.onInvalidMessageResult));
		csl.setOnConnectionLostRs (new CommonSystemListener.OnConnectionLostRs (this.onConnectionLostResult));
		csl.setOnConnectionRs (new CommonSystemListener.OnConnectionRs (this.onConnectionResult));
		csl.setOnGetserverTimeRs (new CommonSystemListener.OnGetServerTimeRs (this.onGetServerTime));

		if (forceRestart) {
			InitializeAllService();
		}

		Debug.Log ("initialize");
	}

	/// <summary>
	/// Each service fetches its handler again and rebinds its callbacks on the restarted
	/// NetworkManager, and connect is called only after all of them so that replies find their
	/// callbacks bound. Clearing isStartForceReconnect here lets a failed connect reach Reconnect
	/// again.
	/// </summary>
	void InitializeAllService(){
		GetComponentInChildren<AccountSystem_Register_Service>().initialize();
		GetComponentInChildren<AccountSystem_Login_Service>().initialize();
		GetComponentInChildren<BattleSystem_Service>().initialize();
		GetComponentInChildren<CharacterSystem_Service>().initialize();
		GetComponentInChildren<CraftSystem_Service>().initialize();
		GetComponentInChildren<DailyLogInSystem_Service>().initialize();
		GetComponentInChildren<DungeonSystem_Service>().initialize();
		GetComponentInChildren<EventSystem_Service>().initialize();
		GetComponentInChildren<FriendSystem_Service>().initialize();
		GetComponentInChildren<GiftSystem_Service>().initialize();
		GetComponentInChildren<ImmortalBossSystem_Service>().initialize();
		GetComponentInChildren<InventorySystem_Service>().initialize();
		GetComponentInChildren<LearnSkillSystem_Service>().initialize();
		GetComponentInChildren<NotificationSystem_Service>().initialize();
		GetComponentInChildren<OfferingSystem_Service>().initialize();
		GetComponentInChildren<QuestSystem_Service>().initialize();
		GetComponentInChildren<ShopSystem_Service>().initialize();
		GetComponentInChildren<TutorialSystem_Service>().initialize();
		GetComponentInChildren<ItemCodeSystem_Service>().initialize();
		GetComponentInChildren<FileContentSystem_Service>().initialize();
		GetComponentInChildren<GuildSystem_Service>().initialize();
		GetComponentInChildren<ChatSystem_Service>().initialize();
		
		isStartForceReconnect = false;
		csh.connect();
	}

	/// <summary>
	/// Used for the automatic retries; passing true skips the plain-connect branch in Reconnect, so
	/// each delayed retry is a full restart.
	/// </summary>
	IEnumerator ReconnectWithDelay(){
		yield return new WaitForSeconds(1f);

		this.Reconnect (true);
	}

	/// <summary>
	/// Runs when the player agrees to retry; the overlay stays up through the five-second wait
	/// until the connect reply hides it.
	/// </summary>
	IEnumerator InitializeWithDelay(){
		Loading (1);
		yield return new WaitForSeconds(5f);
		
		this.initialize (true);
	}

	/// <summary>
	/// Returns null when the popup panel isn't in the scene; callers then skip the popup but still
	/// update their state.
	/// </summary>
	private PopupPanel_Setting GetPopupComponent(){
		PopupPanel_Setting result = null;
		
		GameObject popup = GameObject.Find("Camera/Message_Popup_Panel");
		
		if(popup != null){
			result = popup.GetComponent<PopupPanel_Setting>();
		}
		
		return result;
	}

	/// <summary>
	/// Chooses the next step from lostConnectionResult and the counters. For a plain drop, the lost
	/// callback calls Reconnect(false), the count goes from 0 to 1 and a plain connect follows.
	/// Each failure then waits a second and calls Reconnect(true), taking the count to 2 and then 3
	/// with a full restart each time. The next failure, at count 3, calls Reconnect directly and
	/// shows the retry popup.
	/// </summary>
	private void Reconnect(bool isRestart){
		if(GameSceneUtility.GetCurrentSceneName() != "Battle"){Loading (1);}
		
		PlayerPrefs.SetInt("ReconnectProcess", 1);
		PlayerPrefs.SetInt("ReconnectCheck", 1);
		
		// A ban or kick shows a message-only popup. Closing it marks the player offline so no
		// auto-login follows, restarts the network, restores the time scale, returns the chat in
		// Dungeon and loads the Menu scene.
		if(lostConnectionResult == "ban"){
			Loading (0);
			
			PopupPanel_Setting Popup_Setting = GetPopupComponent();
			
			if(Popup_Setting != null){
				Popup_Setting.SettingPopup(string.Empty, GameWordingUtility.Get_NormalLocalize("label_msg_bannedaccount") , false, false);
				Popup_Setting.SettingCancelButton_OnClickEvent(() => {PlayerPrefs.SetString("PlayerStatus", "offline");});
				Popup_Setting.SettingCancelButton_OnClickEvent(() => {this.initialize(true);});
				Popup_Setting.SettingCancelButton_OnClickEvent(() => {this.SetTimeScale();});

				if(GameSceneUtility.GetCurrentSceneName() == "Dungeon"){
				  	Popup_Setting.SettingCancelButton_OnClickEvent(() => {
						GameObject.FindWithTag("Chat").GetComponent<ChatUIController>().ReturnChatToParent();
					});
				}
				Popup_Setting.SettingCancelButton_OnClickEvent(() => {GameSceneUtility.LoadScene("Menu");});
				
				Popup_Setting.SettingPopupLayer(5);
				Popup_Setting.SettingPopupDepth(300);
				Popup_Setting.PlayTweenScale(true);	
			}

			this.CheckTutorial();
		}else if(lostConnectionResult == "kick"){
			Loading (0);
			
			PopupPanel_Setting Popup_Setting = GetPopupComponent();
			
			if(Popup_Setting != null){
				Popup_Setting.SettingPopup(string.Empty, GameWordingUtility.Get_NormalLocalize("label_msg_disconnectfromserver"), false, false);
				Popup_Setting.SettingCancelButton_OnClickEvent(() => {PlayerPrefs.SetString("PlayerStatus", "offline");});
				Popup_Setting.SettingCancelButton_OnClickEvent(() => {this.initialize(true);});
				Popup_Setting.SettingCancelButton_OnClickEvent(() => {this.SetTimeScale();});

				if(GameSceneUtility.GetCurrentSceneName() == "Dungeon"){
					Popup_Setting.SettingCancelButton_OnClickEvent(() => {
						GameObject.FindWithTag("Chat").GetComponent<ChatUIController>().ReturnChatToParent();
					});
				}
				
				Popup_Setting.SettingCancelButton_OnClickEvent(() => {GameSceneUtility.LoadScene("Menu");});
				
				Popup_Setting.SettingPopupLayer(5);
				Popup_Setting.SettingPopupDepth(300);
				Popup_Setting.PlayTweenScale(true);	
			}

			this.CheckTutorial();
		}else if (reconnectCount < 1 && !isRestart){
			reconnectCount++;
			Debug.Log("Reconnect "+reconnectCount);
			csh.connect ();
		}else if(reconnectCount < 3){
			reconnectCount++;
			Debug.Log("Force auto Reconnect "+reconnectCount);
			this.initialize (true);
		}else if(forceReconnectCount < 2 || reconnectCount >= 3){
			if(GameSceneUtility.GetCurrentSceneName() == "Battle"){
				GameTimeUtility.SetTimeScale(0);
			}
			
			Loading (0);
			// Stops onConnectionResult from retrying on its own until InitializeAllService clears
			// this flag.
			isStartForceReconnect = true;
			
			forceReconnectCount++;
			Debug.Log("Force Reconnect "+forceReconnectCount);

			PopupPanel_Setting Popup_Setting = GetPopupComponent();
			
			if(Popup_Setting != null){
				string message = string.Empty;
				
				// Falls back to built-in English text when the localisation key is missing.
				if(Localization.Exists("label_msg_connectionfailretry") == true){
					message = GameWordingUtility.Get_NormalLocalize("label_msg_connectionfailretry");
				}
				else{
					message = "Connection Error.\nReconnect?";
				}
				
				Popup_Setting.SettingPopup(string.Empty, message, true, false);
				// OK waits and then fully restarts; cancel quits the application.
				Popup_Setting.SettingOKButton_OnClickEvent(() => {this.StartCoroutine(this.InitializeWithDelay());});
				Popup_Setting.SettingOKButton_OnClickEvent(() => {this.SetTimeScale();});
				Popup_Setting.SettingOKButton_OnClickEvent(() => {Popup_Setting.SettingPopupToOldLayer();});
				Popup_Setting.SettingCancelButton_OnClickEvent(() => {Application.Quit();});
				Popup_Setting.SettingPopupLayer(5);
				Popup_Setting.SettingPopupDepth(300);
				Popup_Setting.PlayTweenScale(true);		
			}
		}else{
			// A final popup whose only action is quitting.
			Loading (0);
			
			PopupPanel_Setting Popup_Setting = GetPopupComponent();
			
			if(Popup_Setting != null){
				string message = string.Empty;
				
				if(Localization.Exists("label_msg_connectionfailnoretry") == true){
					message = GameWordingUtility.Get_NormalLocalize("label_msg_connectionfailnoretry");
				}
				else{
					message = "Connection Error.\nCannot Reconnect.";
				}
				Popup_Setting.SettingPopup(string.Empty, message, false, false);
				Popup_Setting.SettingCancelButton_OnClickEvent(() => {Application.Quit();});
				Popup_Setting.PlayTweenScale(true);		
			}
		}
	}

	void Loading(int value){
		GameSceneUtility.CallLoading((value == 1), true);
	}
	


	private void onConnectionResult (bool result, string description) {
		if(result){

			// Only after reconnect attempts: the time scale is restored, the counters and the
			// force flag are reset, and the overlay is hidden.
			if(reconnectCount > 0 || forceReconnectCount > 0){
				this.SetTimeScale();
				reconnectCount = 0;
				forceReconnectCount = 0;
				isStartForceReconnect = false;
				Loading (0);// Loading off กรณีกดconnectหลายครั้งแล้วยังไม่ได้
			}

			// "online" means a session was in progress, so the login is repeated with the
			// credentials saved in PlayerPrefs for the current login type. The ban and kick popups
			// set the status to offline before restarting, which avoids this step.
			if(PlayerPrefs.GetString("PlayerStatus") == "online"){
				AccountSystem_Login_Service accountLoginService = GameObject.Find("Game_Service_Manager").GetComponentInChildren<AccountSystem_Login_Service>();
				
				if(accountLoginService.loginType == AccountSystem_Login_Service.LoginType.im){
					accountLoginService.OnClickImAccLoginButton(PlayerPrefs.GetString("Username"), PlayerPrefs.GetString("Password"), null);
				}
				else if(accountLoginService.loginType == AccountSystem_Login_Service.LoginType.guest){
					accountLoginService.OnClickGuestLoginButton(PlayerPrefs.GetString("DeviceId"), null);
				}
				else if(accountLoginService.loginType == AccountSystem_Login_Service.LoginType.social){
					accountLoginService.OnClickSocialLoginButton(PlayerPrefs.GetString("SocialId"), PlayerPrefs.GetString("SocialToken"), null);
				}
			}
		}else{
			Debug.Log("onConnectionResult [result="+result+", description="+description+"]");
			// While the retry popup is waiting, failures are ignored; below 3 attempts a delayed
			// restart follows, otherwise Reconnect shows the popup.
			if(!isStartForceReconnect){
				if(reconnectCount < 3){
					StartCoroutine("ReconnectWithDelay");
				}
				else{
					this.Reconnect (true);
				}
			}
		}
	}

	private void onInvalidMessageResult (string description) {
		Debug.Log ("onInvalidMessageResult [description=" + description + "]");
	}

	/// <summary>
	/// Stores the reason for Reconnect and clears the force flag so that later connect failures are
	/// handled again.
	/// </summary>
	private void onConnectionLostResult (string description) {
		Debug.Log ("onConnectionLostResult [description=" + description + "]");
		lostConnectionResult = description;
		isStartForceReconnect = false;
		this.Reconnect (false);
	}

	/// <summary>
	/// The flag is set even on failure, in which case serverTime keeps its previous value; callers
	/// read the result through Get_NewServerTime.
	/// </summary>
	private void onGetServerTime(bool result, string description, string newServerTime){
		isFinishGetServerTime = true;
		if(result){
			Debug.Log("[current time ="+ serverTime +"]");
			serverTime = newServerTime;
		}
		
		Loading (0);
	}

	//ReConnecting function
	public bool CheckReconnecting(){
		// True from the first reconnect attempt until a successful connection resets the count.
		return reconnectCount > 0;
	}

	/// <summary>
	/// Disconnects explicitly when the application closes.
	/// </summary>
	void OnApplicationQuit(){
		Debug.Log ("OnApplicationQuit");
		csh.disconnect ();
	}
}
