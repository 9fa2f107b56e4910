/*
 * Loads and edits player options that are kept as PlayerPrefs strings. Start reads each key once
 * and applies it: button highlight, frame rate, quality and resolution, sleep timeout, language,
 * HP slider and link button. PressButton matches the clicked object's name, writes the same key
 * and applies the change at once. Each option is a pair of buttons: the chosen one tweens to alpha
 * 1 and the other to 0.5. For most keys an empty value takes the same branch as the default, so a
 * fresh install shows 60 fps, high graphics, music and sound on, and English. Account and
 * item-code actions go to service components found under the Game_Service_Manager object.
 */
using System.Collections;
using UnityEngine;

public class Option_Controller : MonoBehaviour
{
	//Frame Rate
	public GameObject FR_Button_Normal;
	public GameObject FR_Button_High;
	//Graphic
	public GameObject GR_Button_Normal;
	public GameObject GR_Button_High;
	//Music
	public GameObject MU_Button_OFF;
	public GameObject MU_Button_ON;
	//Sound Effect
	public GameObject SFX_Button_OFF;
	public GameObject SFX_Button_ON;
	//Screen Timeout
	public GameObject TO_Button_OFF;
	public GameObject TO_Button_ON;
	//Language
	public GameObject LAN_Button_TH;
	public GameObject LAN_Button_EN;
	//Auto Potion
	public GameObject AP_Button_OFF;
	public GameObject AP_Button_ON;
	//Block Noti
	public GameObject Block_Noti_Button_OFF;
	public GameObject Block_Noti_Button_ON;
	
	//MENU
	public GameObject SYSTEM_Panel;
	public GameObject BATTLE_Panel;
	public GameObject TUTORIAL_Panel;
	public GameObject ACCOUNT_Panel;

	public GameObject Credit;

    public Collider Facebook_Button;
    
    public UISlider HPSlider;
    public UILabel HPValue_Text;
    public int HPValue;
	
	/// <summary>
	/// Both managers are found by object name in Start, and PressButton's music and sound branches
	/// call into them. Start must therefore run, and both scene objects must exist, before those
	/// buttons are pressed.
	/// </summary>
	private Game_Sound_Manager SoundManager;
	private Game_Music_Manager MusicManager;
	
	/// <summary>
	/// The base resolution comes from the PlayerPrefs keys "OriginalScreenWidth" and
	/// "OriginalScreenHeight". PlayerPrefs.GetInt returns 0 when a key is missing. With "normal"
	/// graphics both values are halved by integer division, so 1920x1080 becomes 960x540 and 1081
	/// becomes 540.
	/// </summary>
	private int ScreenWidth;
	private int ScreenHeight;

	/// <summary>
	/// Set to true when CheckItemCodeProcess finishes or HideItemCode runs, and never reset.
	/// CheckItemCodeButton therefore starts at most one status request for each instance.
	/// </summary>
	private bool isCheckItemCode;

	/// <summary>
	/// True while a status request is waiting, so repeated clicks cannot start a second coroutine.
	/// </summary>
	private bool isClick;
	
	// Use this for initialization
	void Start ()
	{
		SoundManager = GameObject.Find ("Game_Sound_Manager").GetComponent<Game_Sound_Manager> ();
		MusicManager = GameObject.Find ("Game_Music_Manager").GetComponent<Game_Music_Manager> ();

        Debug.Log("sleep" + Screen.sleepTimeout);

        ScreenWidth = PlayerPrefs.GetInt ("OriginalScreenWidth");
        ScreenHeight = PlayerPrefs.GetInt ("OriginalScreenHeight");

        Debug.Log("WIDTH : " + ScreenWidth);
        Debug.Log("HEIGHT : " + ScreenHeight);
		
			#region FrameRate Settings
			// "normal" caps the frame rate at 30 fps, and "high" or an unset key gives 60. Any
			// other stored value matches neither branch and leaves both the buttons and the frame
			// rate as they were.
			if(PlayerPrefs.GetString("option_framerate") == "normal")
			{
				TweenAlpha.Begin(FR_Button_Normal, 0f, 1f);
				TweenAlpha.Begin(FR_Button_High, 0f, 0.5f);
				Application.targetFrameRate = 30;
                Debug.Log("Framerate " + Application.targetFrameRate);
			}
			else if(PlayerPrefs.GetString("option_framerate") == "high" 
			|| PlayerPrefs.GetString("option_framerate") == string.Empty)
			{
				TweenAlpha.Begin(FR_Button_Normal, 0f, 0.5f);
				TweenAlpha.Begin(FR_Button_High, 0f, 1f);
				Application.targetFrameRate = 60;
                Debug.Log("Framerate " + Application.targetFrameRate);
			}
			#endregion
			
			#region Graphic Settings
			// "normal" selects quality level 7 at half resolution, while "high" or unset selects
			// level 6 at full resolution. The second argument to SetQualityLevel applies the
			// expensive changes immediately.
			if(PlayerPrefs.GetString("option_graphic") == "normal")
			{
				TweenAlpha.Begin(GR_Button_Normal, 0f, 1f);
				TweenAlpha.Begin(GR_Button_High, 0f, 0.5f);
				QualitySettings.SetQualityLevel(7, true);
				Screen.SetResolution(ScreenWidth / 2, ScreenHeight / 2, true);
            }
			else if(PlayerPrefs.GetString("option_graphic") == "high"
			|| PlayerPrefs.GetString("option_graphic") == string.Empty)
			{
				TweenAlpha.Begin(GR_Button_Normal, 0f, 0.5f);
				TweenAlpha.Begin(GR_Button_High, 0f, 1f);
				QualitySettings.SetQualityLevel(6, true);
                Screen.SetResolution(ScreenWidth, ScreenHeight, true);
            }
			#endregion
			
			#region Music Settings
			// Here only the button alphas are set. The volumes themselves are pushed to the
			// managers only from PressButton.
			if(PlayerPrefs.GetString("option_music") == "off")
			{
				TweenAlpha.Begin(MU_Button_OFF, 0f, 1f);
				TweenAlpha.Begin(MU_Button_ON, 0f, 0.5f);
			}
			else if(PlayerPrefs.GetString("option_music") == "on"
			|| PlayerPrefs.GetString("option_music") == string.Empty)
			{
				TweenAlpha.Begin(MU_Button_OFF, 0f, 0.5f);
				TweenAlpha.Begin(MU_Button_ON, 0f, 1f);
			}
			#endregion

            #region Sound Effect Settings
            if (PlayerPrefs.GetString("option_sfx") == "off")
            {
                TweenAlpha.Begin(SFX_Button_OFF, 0f, 1f);
                TweenAlpha.Begin(SFX_Button_ON, 0f, 0.5f);
            }
            else if (PlayerPrefs.GetString("option_sfx") == "on" || PlayerPrefs.GetString("option_sfx") == string.Empty)
            {
                TweenAlpha.Begin(SFX_Button_OFF, 0f, 0.5f);
                TweenAlpha.Begin(SFX_Button_ON, 0f, 1f);
            }
            #endregion

			#region Screen Timeout Settings
			// -2 is Unity's SleepTimeout.SystemSetting and -1 is SleepTimeout.NeverSleep. The
			// "off" choice therefore lets the device sleep as the system decides.
			if(PlayerPrefs.GetString("option_timeout") == "off")
			{
				TweenAlpha.Begin(TO_Button_OFF, 0f, 1f);
				TweenAlpha.Begin(TO_Button_ON, 0f, 0.5f);
				Screen.sleepTimeout = -2; 
			}
			else if(PlayerPrefs.GetString("option_notification") == "on"
			|| PlayerPrefs.GetString("option_notification") == string.Empty)
			{
				TweenAlpha.Begin(TO_Button_OFF, 0f, 0.5f);
				TweenAlpha.Begin(TO_Button_ON, 0f, 1f);
				Screen.sleepTimeout = -1; 
            }
            #endregion

			#region Auto Potion Settings
			if(PlayerPrefs.GetString("autopotion") == "off")
			{
				TweenAlpha.Begin(AP_Button_OFF, 0f, 1f);
				TweenAlpha.Begin(AP_Button_ON, 0f, 0.5f);
			}
			else if(PlayerPrefs.GetString("autopotion") == "on"
			|| PlayerPrefs.GetString("autopotion") == string.Empty)
			{
				TweenAlpha.Begin(AP_Button_OFF, 0f, 0.5f);
				TweenAlpha.Begin(AP_Button_ON, 0f, 1f);
			}
			#endregion

			#region Block Noti Settings
			if(PlayerPrefs.GetString("blocknoti") == "off")
			{
				TweenAlpha.Begin(Block_Noti_Button_OFF, 0f, 1f);
				TweenAlpha.Begin(Block_Noti_Button_ON, 0f, 0.5f);
			}
			else if(PlayerPrefs.GetString("blocknoti") == "on"
			|| PlayerPrefs.GetString("blocknoti") == string.Empty)
			{
				TweenAlpha.Begin(Block_Noti_Button_OFF, 0f, 0.5f);
				TweenAlpha.Begin(Block_Noti_Button_ON, 0f, 1f);
			}
			#endregion

            #region Auto Combo Setting
            // The single key "autocombo" holds three states. For "atk", SetAutoBattleCombo(true)
            // first writes "on" and highlights all-combo. SetComboSetting(false) then rewrites the
            // key as "atk" and highlights no-buff, so the stored value ends where it began.
            // Swapping these two calls would leave "on" stored.
            if (PlayerPrefs.GetString("autocombo") == string.Empty || PlayerPrefs.GetString("autocombo") == "on")
            {
                // On all combo
                SetAutoBattleCombo(true);
            }
            else if (PlayerPrefs.GetString("autocombo") == "atk")
            {
                SetAutoBattleCombo(true);
                // On no buff
                SetComboSetting(false);
            }
            else if (PlayerPrefs.GetString("autocombo") == "off")
            {
                SetAutoBattleCombo(false);
            }
            #endregion      

			#region Language Settings
			if(PlayerPrefs.GetString("option_localize") == "thai")
			{
				TweenAlpha.Begin(LAN_Button_TH, 0f, 1f);
				TweenAlpha.Begin(LAN_Button_EN, 0f, 0.5f);
				Localization.language = "THAI";
			}
			else if(PlayerPrefs.GetString("option_localize") == "eng"
			|| PlayerPrefs.GetString("option_localize") == string.Empty)
			{
				TweenAlpha.Begin(LAN_Button_TH, 0f, 0.5f);
				TweenAlpha.Begin(LAN_Button_EN, 0f, 1f);
				Localization.language = "ENGLISH";
			}
			#endregion

            #region HP Settings
            // The value is stored as a string percentage. For example "30" gives HPValue 30 and a
            // slider value of 0.3, while an unset key defaults to 50 and 0.5. int.Parse throws if
            // the stored text is not a whole number.
            if (HPSlider != null)
            {
                if (PlayerPrefs.GetString("autopotion_hp_value") == string.Empty)
                {
                    HPValue = 50;
                    HPSlider.value = 0.5f;
                }
                else
                {
                    HPValue = int.Parse(PlayerPrefs.GetString("autopotion_hp_value"));
                    HPSlider.value = HPValue / 100f;
                }
            }
            #endregion

            #region SetFacebook
            // Only a "guest" login keeps the link button bright with its collider enabled. Every
            // other login type gets it dimmed with the collider disabled.
            if (PlayerPrefs.GetString("LoginType") == "guest")
            {
                TweenAlpha.Begin(Facebook_Button.gameObject,0f,1f);
                Facebook_Button.enabled = true;
            }
            else
            {
                TweenAlpha.Begin(Facebook_Button.gameObject, 0f, 0.5f);
                Facebook_Button.enabled = false;
            }
            #endregion
    }
	
	/// <summary>
	/// Dispatches on the GameObject's name, so renaming a scene button disconnects it, and a name
	/// that matches no branch does nothing. Each option branch sets the alpha pair, writes the key
	/// that Start reads, and applies the effect immediately.
	/// </summary>
	public void PressButton (GameObject Button)
	{
		if (Button.name == "Framerate_Button01") {
			TweenAlpha.Begin (FR_Button_Normal, 0f, 1f);
			TweenAlpha.Begin (FR_Button_High, 0f, 0.5f);
			PlayerPrefs.SetString ("option_framerate", "normal");
			Application.targetFrameRate = 30;
            Debug.Log("Framerate " + Application.targetFrameRate);
		} else if (Button.name == "Framerate_Button02") {
			TweenAlpha.Begin (FR_Button_Normal, 0f, 0.5f);
			TweenAlpha.Begin (FR_Button_High, 0f, 1f);
			PlayerPrefs.SetString ("option_framerate", "high");
			Application.targetFrameRate = 60;
            Debug.Log("Framerate " + Application.targetFrameRate);
		} else if (Button.name == "Graphic_Button01") {
			TweenAlpha.Begin (GR_Button_Normal, 0f, 1f);
			TweenAlpha.Begin (GR_Button_High, 0f, 0.5f);
			PlayerPrefs.SetString ("option_graphic", "normal");
			QualitySettings.SetQualityLevel (7, true);
			Screen.SetResolution (ScreenWidth / 2, ScreenHeight / 2, true);
		} else if (Button.name == "Graphic_Button02") {
			TweenAlpha.Begin (GR_Button_Normal, 0f, 0.5f);
			TweenAlpha.Begin (GR_Button_High, 0f, 1f);
			PlayerPrefs.SetString ("option_graphic", "high");
			QualitySettings.SetQualityLevel (6, true);
			Screen.SetResolution (ScreenWidth, ScreenHeight, true);
		} else if (Button.name == "Music_Button01") {
			TweenAlpha.Begin (MU_Button_OFF, 0f, 1f);
			TweenAlpha.Begin (MU_Button_ON, 0f, 0.5f);
			PlayerPrefs.SetString ("option_music", "off");
			MusicManager.Update_MUSIC_Volume (false);
		} else if (Button.name == "Music_Button02") {
			TweenAlpha.Begin (MU_Button_OFF, 0f, 0.5f);
			TweenAlpha.Begin (MU_Button_ON, 0f, 1f);
			PlayerPrefs.SetString ("option_music", "on");
			MusicManager.Update_MUSIC_Volume (true);
		} else if (Button.name == "SFX_Button01") {
            TweenAlpha.Begin (SFX_Button_OFF, 0f, 1f);
            TweenAlpha.Begin (SFX_Button_ON, 0f, 0.5f);
            PlayerPrefs.SetString ("option_sfx", "off");
            SoundManager.Update_SFX_Volume (false);
		} else if (Button.name == "SFX_Button02") {
            TweenAlpha.Begin (SFX_Button_OFF, 0f, 0.5f);
            TweenAlpha.Begin (SFX_Button_ON, 0f, 1f);
            PlayerPrefs.SetString ("option_sfx", "on");
            SoundManager.Update_SFX_Volume (true);
		} else if (Button.name == "Stimeout_Button01") {
			TweenAlpha.Begin (TO_Button_OFF, 0f, 1f);
			TweenAlpha.Begin (TO_Button_ON, 0f, 0.5f);
			PlayerPrefs.SetString ("option_timeout", "off");
			Screen.sleepTimeout = -2;
		} else if (Button.name == "Stimeout_Button02") {
			TweenAlpha.Begin (TO_Button_OFF, 0f, 0.5f);
			TweenAlpha.Begin (TO_Button_ON, 0f, 1f);
			PlayerPrefs.SetString ("option_timeout", "on");
			Screen.sleepTimeout = -1;
		} else if (Button.name == "Language_Button01") {
			TweenAlpha.Begin (LAN_Button_TH, 0f, 1f);
			TweenAlpha.Begin (LAN_Button_EN, 0f, 0.5f);
			PlayerPrefs.SetString ("option_localize", "thai");
			Localization.language = "THAI";
            // A language change also logs out, passing false for the clear flag, while Logout
            // passes the default true.
            SendLogOut(false);
		} else if (Button.name == "Language_Button02") {
			TweenAlpha.Begin (LAN_Button_TH, 0f, 0.5f);
			TweenAlpha.Begin (LAN_Button_EN, 0f, 1f);
			PlayerPrefs.SetString ("option_localize", "eng");
			Localization.language = "ENGLISH";
            SendLogOut(false);
		} else if (Button.name == "Guard_Noti_01") {
			TweenAlpha.Begin (Block_Noti_Button_OFF, 0f, 1f);
			TweenAlpha.Begin (Block_Noti_Button_ON, 0f, 0.5f);
			PlayerPrefs.SetString ("blocknoti", "off");
		} else if (Button.name == "Guard_Noti_02") {
			TweenAlpha.Begin (Block_Noti_Button_OFF, 0f, 0.5f);
			TweenAlpha.Begin (Block_Noti_Button_ON, 0f, 1f);
			PlayerPrefs.SetString ("blocknoti", "on");
		} else if (Button.name == "Auto_Potion_01") {
			TweenAlpha.Begin (AP_Button_OFF, 0f, 1f);
			TweenAlpha.Begin (AP_Button_ON, 0f, 0.5f);
			PlayerPrefs.SetString ("autopotion", "off");
		} else if (Button.name == "Auto_Potion_02") {
			TweenAlpha.Begin (AP_Button_OFF, 0f, 0.5f);
			TweenAlpha.Begin (AP_Button_ON, 0f, 1f);
			PlayerPrefs.SetString ("autopotion", "on");
		} else if (Button.name == "Button_Tutorial") {
		} else if (Button.name == "Credit") {
			Credit.SetActive (true);
			Credit.gameObject.transform.localScale = new Vector3 (1f, 1f, 1f);
		} else if (Button.name == "AutoBattle_ComboOption_01") {
            // Turning auto combo back on always writes "on" and highlights all-combo, so an
            // earlier no-buff choice is dropped.
            SetAutoBattleCombo(false);
		}
		else if(Button.name == "AutoBattle_ComboOption_02") {
            SetAutoBattleCombo(true);
        }
        else if(Button.name == "Combo_Setting_01") {
            SetComboSetting(true);
        }
        else if(Button.name == "Combo_Setting_02") {
            SetComboSetting(false);
        }
    }

    /// <summary>
    /// These fields are used only by SetAutoBattleCombo and SetComboSetting. They must be assigned
    /// because Start calls SetAutoBattleCombo for any recognised autocombo value.
    /// </summary>
    public GameObject Auto_Combo_Button_OFF;
    public GameObject Auto_Combo_Button_ON;

    public GameObject Combo_Setting_Button_AllCombo;
    public GameObject Combo_Setting_Button_NoBuff;
    public GameObject Combo_Setting_Label;

    public Collider Combo_Setting_Collier_AllCombo;
    public Collider Combo_Setting_Collier_NoBuff;

    /// <summary>
    /// On: lights the on button, the label and the all-combo button, dims no-buff, and enables both
    /// choice colliders. Off: dims all three and disables those colliders, so the combo choice can
    /// be clicked only while auto combo is on. Both paths overwrite "autocombo", discarding a
    /// stored "atk".
    /// </summary>
    private void SetAutoBattleCombo(bool isOn)
    {
        if (isOn)
        {
            TweenAlpha.Begin(Auto_Combo_Button_OFF, 0f, 0.5f);
            TweenAlpha.Begin(Auto_Combo_Button_ON, 0f, 1);

            TweenAlpha.Begin(Combo_Setting_Label, 0f, 1);
            TweenAlpha.Begin(Combo_Setting_Button_AllCombo, 0f, 1);
            TweenAlpha.Begin(Combo_Setting_Button_NoBuff, 0f, 0.5f);

            Combo_Setting_Collier_AllCombo.enabled = true;
            Combo_Setting_Collier_NoBuff.enabled = true;
            PlayerPrefs.SetString("autocombo", "on");
        }
        else
        {
            TweenAlpha.Begin(Auto_Combo_Button_OFF, 0f, 1);
            TweenAlpha.Begin(Auto_Combo_Button_ON, 0f, 0.5f);

            TweenAlpha.Begin(Combo_Setting_Label, 0f, 0.5f);
            TweenAlpha.Begin(Combo_Setting_Button_AllCombo, 0f, 0.5f);
            TweenAlpha.Begin(Combo_Setting_Button_NoBuff, 0f, 0.5f);

            Combo_Setting_Collier_AllCombo.enabled = false;
            Combo_Setting_Collier_NoBuff.enabled = false;
            PlayerPrefs.SetString("autocombo", "off");
        }
    }

    //True for All combo
    //False for NoBuff
    private void SetComboSetting(bool isUseBuff)
    {
        if (isUseBuff)
        {
            TweenAlpha.Begin(Combo_Setting_Button_AllCombo, 0f, 1f);
            TweenAlpha.Begin(Combo_Setting_Button_NoBuff, 0f, 0.5f);
            PlayerPrefs.SetString("autocombo", "on");
        }
        else
        {
            TweenAlpha.Begin(Combo_Setting_Button_AllCombo, 0f, 0.5f);
            TweenAlpha.Begin(Combo_Setting_Button_NoBuff, 0f, 1f);
            PlayerPrefs.SetString("autocombo", "atk");
        }
    }

    /// <summary>
    /// Takes a slider fraction from 0 to 1 and rounds it to a whole percent, for example 0.347
    /// gives 34.7, which rounds to 35 and shows "35%". The value is saved on every call.
    /// </summary>
    public void UpdateHPValue(float value)
    {
        HPValue = Mathf.RoundToInt(value * 100);
        HPValue_Text.text = HPValue.ToString() + "%";
        SaveHPValue();
    }

    public void SaveHPValue()
    {
        // Written as a string to match the GetString and int.Parse read in Start.
        PlayerPrefs.SetString("autopotion_hp_value", HPValue.ToString());
    }

    public void Facebook_Connect()
    {
        // The register service is looked up on every call, and this controller is passed to it.
        AccountSystem_Register_Service service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<AccountSystem_Register_Service>();
        service.OnclickLinkSocial(this);
    }

    /// <summary>
    /// Success dims the link button and disables its collider, matching the non-guest state set in
    /// Start. Failure re-enables it.
    /// </summary>
    public void Facebook_Connect_Result(bool isSuccess)
    {
        if (isSuccess)
        {
            TweenAlpha.Begin(Facebook_Button.gameObject, 0f, 0.5f);
            Facebook_Button.enabled = false;
        }
        else
        {
            TweenAlpha.Begin(Facebook_Button.gameObject, 0f, 1f);
            Facebook_Button.enabled = true;
        }
    }

    public void Logout()
    {
        SendLogOut();
    }

    /// <summary>
    /// Looks up the login service by object name on each call.
    /// </summary>
    private void SendLogOut(bool isClear = true)
    {
        AccountSystem_Login_Service logout_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<AccountSystem_Login_Service>();
        logout_service.OnClickLogoutButton(isClear);
    }

    public void ClosePanel ()
	{
	}

    /// <summary>
    /// A recognised name leaves exactly one of the four panels active. Any other name leaves all
    /// four unchanged.
    /// </summary>
    public void SwitchPanel (string objName)
	{
		if (objName == "System_Button") {
			SYSTEM_Panel.SetActive (true);
			BATTLE_Panel.SetActive (false);
			TUTORIAL_Panel.SetActive (false);
			ACCOUNT_Panel.SetActive (false);
			
		} else if (objName == "Battle_Button") {
			SYSTEM_Panel.SetActive (false);
			BATTLE_Panel.SetActive (true);
			TUTORIAL_Panel.SetActive (false);
			ACCOUNT_Panel.SetActive (false);
			
		} else if (objName == "Tutorial_Button") {
			SYSTEM_Panel.SetActive (false);
			BATTLE_Panel.SetActive (false);
			TUTORIAL_Panel.SetActive (true);
			ACCOUNT_Panel.SetActive (false);
		} else if (objName == "Account_Button") {
			SYSTEM_Panel.SetActive (false);
			BATTLE_Panel.SetActive (false);
			TUTORIAL_Panel.SetActive (false);
			ACCOUNT_Panel.SetActive (true);

        }
    }

    public void CheckItemCodeButton()
    {
        UserDataManager userDataManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<UserDataManager>();
        // A new check starts only when none has completed and none is in flight.
        if (!isCheckItemCode && !isClick)
        {
            isClick = true;
            StartCoroutine(CheckItemCodeProcess());
        }
        
    }

    IEnumerator CheckItemCodeProcess()
    {
        ItemCodeSystem_Service itemCode_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<ItemCodeSystem_Service>();
        itemCode_service.sendGetItemCodeStatus();
        // Polls once per frame until the service reports a non-empty status. While the status
        // stays empty the coroutine keeps waiting and isClick stays true.
        yield return new WaitUntil(() => itemCode_service.GetItemCodeStatus() != string.Empty);

        // Transform.Find with a plain name searches only the account panel's direct children, and
        // calling gameObject on a missing child throws.
        GameObject itemCodeButton = ACCOUNT_Panel.transform.Find("Itemcode").gameObject;

        // Only "available" or "open" shows the item-code button; any other status hides it.
        if (itemCode_service.GetItemCodeStatus() == "available" || itemCode_service.GetItemCodeStatus() == "open")
        {
            itemCodeButton.SetActive(true);
        }
        else
        {
            itemCodeButton.SetActive(false);
        }
        isCheckItemCode = true;
        isClick = false;
    }

    /// <summary>
    /// Hides the button and marks the check as done without asking the service, so later
    /// CheckItemCodeButton calls do nothing.
    /// </summary>
    private void HideItemCode()
    {
        GameObject itemCodeButton = ACCOUNT_Panel.transform.Find("Itemcode").gameObject;
        itemCodeButton.SetActive(false);
        isCheckItemCode = true;
        isClick = false;
    }
}
