/*
 * Connects the game's character screens to the server's character system. Public send methods push
 * requests through the character handler, and the callbacks registered in initialize bring results
 * back into the private receive methods. Start runs initialize, which must happen before any send.
 * Choosing a character runs in a fixed order: refresh the server time, send the request, update
 * the local roster, then run a coroutine that resumes pending cash purchases, tutorial progress,
 * guild and chat state and loads the scene that matches the server's saved stage. Completion
 * flags, the last chosen id and several PlayerPrefs keys carry state between these coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using com.pelroFen.chaosSphere.client;
using com.pelroFen.chaosSphere.client.messageHandler;
using com.pelroFen.chaosSphere.client.messageHandler.characterSystem;
using com.pelroFen.chaosSphere.common.networkObject;

public class CharacterSystem_Service : MonoBehaviour
{
	/// <summary>
	/// Only sendCreateCharacter sets this to create. On Class_select, ReconnectCharacterData sees
	/// create, resets it to none and spawns the new character instead of running the full data
	/// check.
	/// </summary>
	private ServiceType characterServiceType = ServiceType.none;
	
	private enum ServiceType
	{
		none = 0,
		create = 1, 
	}
	
	/// <summary>
	/// Outgoing side of the character system; every send method depends on initialize having set
	/// this.
	/// </summary>
	private CharacterSystemHandler csh;
	
	/// <summary>
	/// Incoming side; initialize hands it the receive methods below as result callbacks.
	/// </summary>
	private CharacterSystemListener csl;
	
	private NetworkManager nwMgr;
	
	private PopupPanel_Setting Popup_Setting;
	
	#region Object_In_Inspector
	
	public DungeonSystem_Service dungeon_service;
	
	public GuildSystem_Service guild_service;
	
	public LearnSkillSystem_Service skill_service;
	
	public CharacterManager character_manager;
	
	public Game_Analytic_Manager Analytic_Controller;
	
	/// <summary>
	/// Its server-time coroutine must finish before a choose request is sent.
	/// </summary>
	public Game_Time_Manager time_manager;
	
	public bool isSkipMoveToHome;
	
	#endregion
	
	private void Start()
	{
		initialize();
	}
	
	/// <summary>
	/// Public as well as called from Start, so the handler lookup and callback wiring can be run
	/// again on demand.
	/// </summary>
	public void initialize()
	{
		nwMgr = NetworkManager.getSingleton();
		
		csh =(CharacterSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.CHARACTER_SYSTEM_HANDLER);
		csl = (CharacterSystemListener)nwMgr.getSystemListener(SystemListenerType.CHARACTER_SYSTEM_LISTENER);
		
		csl.setOnCreateCharacterRs(receiveCreateCharacterResult);
		csl.setOnGetCharacterListResult(recieveCharacterListResult);
		csl.setOnDeleteCharacterRs(receiveDeleteCharacterResult);
		csl.setOnChooseCharacterRs(receiveChooseCharacterResult);
		csl.setOnBuyCharacterSlotRs(receiveBuyCharacterSlotResult);
		csl.setOnGetUpdateEnergyRs(receiveUpdateEnergy);
		csl.setOnRefillEnergyRs(receiveRefillEnergyResult);
	}
	
	/// <summary>
	/// Any value other than 1 hides the overlay, so callers pass 1 to show it and 0 to hide it.
	/// </summary>
	private void Loading (int value)
	{
		if (value == 1)
		{
			GameSceneUtility.CallLoading(true);
		}
		else
		{
			GameSceneUtility.CallLoading(false);
		}
	}
	
	#region CharacterCRUD
	//Send Message
	public void sendRequestCharacterList()
	{
		Loading(1);
		csh.sendGetCharacterList();
	}
	
	public void sendCreateCharacter(string name, string gender, string job)
	{
		Loading(1);
		characterServiceType = ServiceType.create;
		csh.sendCreateCharacter(name, gender, job);
	}
	
	public void sendChooseCharacter(int characterId)
	{
		// Inside the Battle scene the overlay is not raised, though receiveChooseCharacterResult
		// still hides it when the reply comes.
		if(GameSceneUtility.GetCurrentSceneName() != "Battle")
		{
			Loading(1);
		}
		
		StartCoroutine(sendChooseCharacterWithWait(characterId));
	}
	
	/// <summary>
	/// Sends only after the server time has been refreshed. The id is stored so that a
	/// "stillProcessing" reply can resend the same character.
	/// </summary>
	private IEnumerator sendChooseCharacterWithWait(int characterId)
	{
		yield return StartCoroutine(time_manager.Get_NewServerTime());
		
		currentChooseCharacterId = characterId;
		csh.sendChooseCharacter(characterId);
	}
	
	/// <summary>
	/// Looks up the tutorial service at call time, asks it to move progress to the given id, and
	/// holds the caller until Get_UpdateTutorial reports true.
	/// </summary>
	private IEnumerator UpdateTutorial(string newTutorialId)
	{
		TutorialSystem_Service tutorial_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<TutorialSystem_Service>();
		tutorial_service.sendSkipTutorialProgress(newTutorialId);
		yield return new WaitUntil(() => tutorial_service.Get_UpdateTutorial() == true);
	}
	
	/// <summary>
	/// Cancels the pack reservation saved in PlayerPrefs, then polls every frame until the saved
	/// status reads empty. Only then does it set the flag that releases CheckBuyIAPData.
	/// </summary>
	public IEnumerator CancelReserveItem()
	{
		ShopSystem_Service shop_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<ShopSystem_Service> ();
        shop_service.sendCancelReserveItem(PlayerPrefs.GetInt("BuyItemPackWithCashProcess_ItemPackIdValue"), PlayerPrefs.GetInt("BuyItemPackWithCashProcess_ShopIdValue"));
        yield return new WaitUntil(() => PlayerPrefs.GetString("BuyItemPackWithCashProcess_Status") == string.Empty);
		isFinishCancelReserve = true;
	}
	
	/// <summary>
	/// Finds the cash shop controller by a fixed hierarchy path in Class_select and Cash_Shop, and
	/// by the diamondshop tag elsewhere. Only the tag case passes true. If no controller is found,
	/// the flag is set at once so the waiting coroutine is not stuck.
	/// </summary>
	public IEnumerator BuyItemPack()
	{
		CashShop_Controller cashShop_controller = null;
		
		if (GameSceneUtility.GetCurrentSceneName() == "Class_select")
		{
			cashShop_controller = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Left_Anchor/Left_Panel/ItemPackIcon")
				.GetComponent<CashShop_Controller>();
			cashShop_controller.AutoBuyItemPackWhenComebackToGame();
		}
		else if (GameSceneUtility.GetCurrentSceneName() == "Cash_Shop")
		{
			cashShop_controller = GameObject.Find("UI Root/Camera/UI_Panel/Cash_Shop").GetComponent<CashShop_Controller>();
			cashShop_controller.AutoBuyItemPackWhenComebackToGame();
		}
		else
		{
			if (GameObject.FindGameObjectWithTag("diamondshop") != null)
			{
				cashShop_controller = GameObject.FindGameObjectWithTag("diamondshop").GetComponent<CashShop_Controller>();
				cashShop_controller.AutoBuyItemPackWhenComebackToGame(true);
			}
		}
		
		if (cashShop_controller != null)
		{
			yield return new WaitUntil(() => cashShop_controller.Get_IsBuyingCashItem() == false);
		}
		
		isFinishBuyItemPack = true;
	}
	
	/// <summary>
	/// Acts only when the saved purchase belongs to the current character. A "reserve" status
	/// offers cancellation and a "buy" status offers to finish the pack. The wait ends only after
	/// the popup's cancel button has started the matching coroutine and that coroutine sets its
	/// flag. Any other status or character returns at once.
	/// </summary>
	private IEnumerator CheckBuyIAPData()
	{
		string buyItemPackStatus = PlayerPrefs.GetString("BuyItemPackWithCashProcess_Status");
		string buyItemPackCharacterId = PlayerPrefs.GetString("BuyItemPackWithCashProcess_CharacterIdValue");
		
		if (buyItemPackStatus == "reserve" && buyItemPackCharacterId == character_manager.GetCurrentPlayerCharacter()._id)
		{
			isFinishCancelReserve = false;
			
			Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
			Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage("cancelReserve"), false);
			Popup_Setting.SettingCancelButton_OnClickEvent(delegate()
			{
				StartCoroutine(CancelReserveItem());
			});
			Popup_Setting.PlayTweenScale(true);
			
			yield return new WaitUntil(() => isFinishCancelReserve == true);
		}
		else if (buyItemPackStatus == "buy" && buyItemPackCharacterId == character_manager.GetCurrentPlayerCharacter()._id)
		{
			isFinishBuyItemPack = false;
			
			Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
			Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage("reservedItemPack"), false);
			Popup_Setting.SettingCancelButton_OnClickEvent(delegate()
			{
				StartCoroutine(BuyItemPack());
			});
			Popup_Setting.PlayTweenScale(true);
			
			yield return new WaitUntil(() => isFinishBuyItemPack == true);
		}
	}
	
	/// <summary>
	/// The purchase check starts without being awaited, so its popup runs alongside the skill
	/// check, which is awaited before the tutorial, guild, chat, dungeon and camera steps follow in
	/// order.
	/// </summary>
	private IEnumerator CheckCharacterData()
	{
		StartCoroutine(CheckBuyIAPData());
		
		skill_service.CheckLearnSkill();
		
		yield return new WaitUntil(() => skill_service.Get_FinishLearnSkill() == true);
		
		//tutorial check
		List<string> checkClearStageList = character_manager.GetCurrentPlayerCharacter()._clearStageList;
		string tutorialId = character_manager.GetCurrentPlayerCharacter()._tutorialProgress;
		// An empty progress string is skipped before parsing, and progress at or above 3401 skips
		// every branch. The clear list is checked from the highest stage pair down, and only the
		// first match can raise progress. Example: progress "00500" with "1010200" cleared and no
		// higher pair cleared gives 500 < 801, so progress becomes "00801". With "00950", 950 <
		// 801 is false and nothing is sent.
		if (tutorialId != string.Empty && int.Parse(tutorialId) < 3401)
		{
			if (checkClearStageList.Contains("1010700") || checkClearStageList.Contains("1010701"))
			{
				if (int.Parse(tutorialId) < 2501)
				{
					yield return UpdateTutorial("02501");
				}
			}
			else if (checkClearStageList.Contains("1010300") || checkClearStageList.Contains("1010301"))
			{
				if (int.Parse(tutorialId) < 1101)
				{
					yield return UpdateTutorial("01101");
				}
			}
			else if (checkClearStageList.Contains("1010200") || checkClearStageList.Contains("1010201"))
			{
				if (int.Parse(tutorialId) < 801)
				{
					yield return UpdateTutorial("00801");
				}
			}
			else if (checkClearStageList.Contains("1010100") || checkClearStageList.Contains("1010101"))
			{
				if (int.Parse(tutorialId) < 401)
				{
					yield return UpdateTutorial("00401");
				}
			}
		}
		
		//guild
		if (character_manager.GetCurrentPlayerCharacter()._guild != null)
		{
			guild_service.SetGuildId(character_manager.GetCurrentPlayerCharacter()._guild.getGuildId());
			guild_service.sendGetGuildMemberList(true);
			yield return new WaitUntil(() => guild_service.Get_FinishGetMember() == true);
			guild_service.sendGetGuildRequesterList();
			yield return new WaitUntil(() => guild_service.Get_FinishGetRequest() == true);
			ChatUIController chatUIController = GameObject.FindWithTag("Chat").GetComponent<ChatUIController>();
			yield return StartCoroutine(chatUIController.UseNewChat(true));
		}
		else
		{
			ChatUIController chatUIController = GameObject.FindWithTag("Chat").GetComponent<ChatUIController>();
			yield return StartCoroutine(chatUIController.UseNewChat(false));
		}
		
		//dungeon reset
		dungeon_service.ResetCurrentDungeon();
		
		//player animation
		HomeCameraController HMController = GameObject.Find ("MainCamera").GetComponent<HomeCameraController>();
		// Not awaited, so CheckCharacterData ends while the home transition is still playing.
		StartCoroutine (HMController.TransitionToHome());
	}

	/// <summary>
	/// Runs after the roster holds the chosen character. It first does scene-specific setup on
	/// Class_select, then sends the player to the tutorial popup, the saved dungeon or battle, or
	/// back to selection, based on stillPlayTutorial and the server's current stage.
	/// </summary>
	private IEnumerator ReconnectCharacterData(FullCharacterData chooseCharacter, bool stillPlayTutorial, TutorialController Tutorial_Controller, string playMode)
	{
		if(GameSceneUtility.GetCurrentSceneName() == "Class_select")
		{
			if (characterServiceType == ServiceType.create)
			{
				characterServiceType = ServiceType.none;
				//spawn create player
				Select_char select_char_controller = GameObject.Find("UI_Root/Camera/Anchor/Create_Character_Panel/PlayerNameFrame/CONFIRM_Button").GetComponent<Select_char>();
				select_char_controller.CreateCharacter_ServerResult();
			}
			else
			{
				Debug.Log(PlayerPrefs.GetInt("ReconnectCheck"));
				// A ReconnectCheck of 0 runs the full data check, and any other value skips it.
				// The key is written back to 0 below, so the next choose runs the check again.
				if (PlayerPrefs.GetInt("ReconnectCheck") == 0)
				{
					yield return StartCoroutine("CheckCharacterData");
				}
			}
		}
		
		// Awaited in every scene, including outside Class_select, so a pending purchase is offered
		// before any scene change below.
		yield return StartCoroutine("CheckBuyIAPData");
		
		PlayerPrefs.SetInt("ReconnectCheck", 0);
		
		//reconnect
		if(stillPlayTutorial && PlayerPrefs.GetInt("ReconnectProcess") == (int)GameConstants.GameConnection.InTutorial)
		{
			if (GameSceneUtility.GetCurrentSceneName() != "Movie" || PlayerPrefs.GetInt("StoryVideo") != (int)StoryVideo_Controller.StoryTime.before)
			{
				StartCoroutine(Tutorial_Controller.RemoveOldTutorial());
				Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
				Popup_Setting.SettingPopup(string.Empty, Localization.Get("label_server_disconecting_tutorial"), false);
				Popup_Setting.SettingCancelButton_OnClickEvent(delegate() 
				{
					Popup_Setting.transform.localScale = new Vector3(1, 0, 1);
				});
				Popup_Setting.SettingCancelButton_OnClickEvent(delegate()
				{
					Tutorial_Controller.StopOldTutorial();
				});
				if (GameSceneUtility.GetCurrentSceneName() == "Dungeon")
				{
					Popup_Setting.SettingCancelButton_OnClickEvent(delegate()
					{
						GameObject.FindWithTag("Chat").GetComponent<ChatUIController>().ReturnChatToParent();
					});
				}
				Popup_Setting.SettingCancelButton_OnClickEvent(delegate()
				{
					GameSceneUtility.LoadScene("Class_select");
				});
				Popup_Setting.SetLayerToInFrontTutorial();
				Popup_Setting.PlayTweenScale(true);
			}
		}
		else if(chooseCharacter.getCurrentStage() != null)
		{
			// A nonzero sub-stage means play was inside a stage. The dungeon and stage come from
			// PlayerPrefs, while the sub-stage, revive count and remaining steps come from the
			// server.
			if(chooseCharacter.getCurrentStage().getSubStageId() != 0)
			{
				character_manager._playerList[character_manager.characterIndex]._currentDungeon = PlayerPrefs.GetString("CurrentDungeon");
				character_manager._playerList[character_manager.characterIndex]._currentStage = PlayerPrefs.GetString("CurrentStage");
				character_manager._playerList[character_manager.characterIndex]._currentSubStage = chooseCharacter.getCurrentStage().getSubStageId().ToString();
				character_manager._playerList[character_manager.characterIndex]._currentReviveCount = chooseCharacter.getCurrentStage().getReviveCount();
				PlayerPrefs.SetInt("RemainMove", chooseCharacter.getCurrentStage().getRemainingWalkStep());
				string tempBlockId = chooseCharacter.getCurrentStage().getBlockId();
				// The block id holds two three-character fields, row then column, so it needs at
				// least six characters. In each field a leading "1" marks a negative value and the
				// last two digits give the size. Example: "105003" gives row "-5" and column "3",
				// stored as "Walkway(-5,3)".
				string tempBlockRowStr = tempBlockId.Substring(0, 3);
				string tempBlockColStr = tempBlockId.Substring(3, 3);
				
				if (tempBlockRowStr.Substring(0, 1) == "1")
				{
					tempBlockRowStr = "-" + int.Parse(tempBlockRowStr.Substring(1, 2));
				}
				else
				{
					tempBlockRowStr = int.Parse(tempBlockRowStr.Substring(1, 2)).ToString();
				}
				
				if (tempBlockColStr.Substring(0, 1) == "1")
				{
					tempBlockColStr = "-" + int.Parse(tempBlockColStr.Substring(1, 2));
				}
				else
				{
					tempBlockColStr = int.Parse(tempBlockColStr.Substring(1, 2)).ToString();
				}
				
				PlayerPrefs.SetString("Current_Floor", "Walkway(" + tempBlockRowStr + "," + tempBlockColStr + ")");
				
				// Records whether the local state was battle before it is overwritten. A local
				// battle is then kept against other non-walk server states, and a server
				// "done_battle" still routes to Battle.
				var tempStateCheck = false;
				if (PlayerPrefs.GetString("Current_State") == "battle")
				{
					tempStateCheck = true;
				}
				
				if (chooseCharacter.getCurrentStage().getPlayState() != "walk")
				{
					if(!tempStateCheck)
					PlayerPrefs.SetString("Current_State", chooseCharacter.getCurrentStage().getPlayState());
				}
				else
				{
					PlayerPrefs.SetString("Current_State", "walk");
				}
				
				// Battle is loaded only from another scene. Otherwise Dungeon is loaded with the
				// loading screen, or reloaded directly if it is already open.
				if (chooseCharacter.getCurrentStage().getPlayState() == "battle" || 
					(tempStateCheck && chooseCharacter.getCurrentStage().getPlayState() == "done_battle"))
				{
					if(GameSceneUtility.GetCurrentSceneName() != "Battle")
					{
						GameObject.FindWithTag("Chat").GetComponent<ChatUIController>().ReturnChatToParent();
						GameSceneUtility.LoadSceneWithLoading("Battle");
					}
				}
				else
				{
					if(GameSceneUtility.GetCurrentSceneName() != "Dungeon")
					{
						GameObject.FindWithTag("Chat").GetComponent<ChatUIController>().ReturnChatToParent();
						GameSceneUtility.LoadSceneWithLoading("Dungeon");
					}
					else
					{
						GameObject.FindWithTag("Chat").GetComponent<ChatUIController>().ReturnChatToParent();
						GameSceneUtility.LoadScene("Dungeon");
					}
				}
				
			}
			else
			{
				// With no active sub-stage the saved state is cleared. Status reloads itself.
				// Dungeon or Battle return to Class_select unless the PVP or Tower scene is loaded
				// or the play mode is pvp or tournament. GetSceneByName only yields the matching
				// name when that scene is loaded.
				PlayerPrefs.SetString("Current_State", string.Empty);
				if (GameSceneUtility.GetCurrentSceneName() == "Status")
				{
					GameSceneUtility.LoadScene("Status");
				}
				else if (GameSceneUtility.GetCurrentSceneName() == "Dungeon" || GameSceneUtility.GetCurrentSceneName() == "Battle")
				{
					if (SceneManager.GetSceneByName ("PVP").name != "PVP")
					{
						if (SceneManager.GetSceneByName ("Tower").name != "Tower" && playMode != "pvp" && playMode != "tournament")
						{
							GameObject.FindWithTag("Chat").GetComponent<ChatUIController>().ReturnChatToParent();
							GameSceneUtility.LoadScene("Class_select");
						}
					}
				}
			}
		}
		else
		{
			// Same handling as a zero sub-stage when the server reports no current stage at all.
			PlayerPrefs.SetString("Current_State", string.Empty);
			if (GameSceneUtility.GetCurrentSceneName() == "Status")
			{
				GameSceneUtility.LoadScene("Status");
			}
			else if (GameSceneUtility.GetCurrentSceneName() == "Dungeon" || GameSceneUtility.GetCurrentSceneName() == "Battle")
			{
				if (SceneManager.GetSceneByName ("PVP").name != "PVP")
				{
					if (SceneManager.GetSceneByName ("Tower").name != "Tower" && playMode != "pvp" && playMode != "tournament")
					{
						GameObject.FindWithTag("Chat").GetComponent<ChatUIController>().ReturnChatToParent();
						GameSceneUtility.LoadScene("Class_select");
					}
				}
			}	
		}
	}

	public void sendDeleteCharacter(int characterId)
	{
		Loading(1);
		csh.sendDeleteCharacter(characterId);
	}

	public void buyCharacterSlot()
	{
		Loading(1);
		csh.sendBuyCharacterSlot();
	}
	#endregion CharacterCRUD
	
	#region Energy
	/// <summary>
	/// Last id passed to a choose request; a "stillProcessing" reply resends it.
	/// </summary>
	private int currentChooseCharacterId;
	
	/// <summary>
	/// Cleared before the cancel-reservation popup and set by CancelReserveItem; CheckBuyIAPData
	/// waits on it.
	/// </summary>
	private bool isFinishCancelReserve;
	
	/// <summary>
	/// Cleared before the buy popup and set by BuyItemPack; CheckBuyIAPData waits on it.
	/// </summary>
	private bool isFinishBuyItemPack;
	
	/// <summary>
	/// The roster id string must parse as an int. No overlay is raised, and receiveUpdateEnergy
	/// ignores failures.
	/// </summary>
	public void sendUpdateEnergy()
	{
		int characterId = int.Parse(character_manager._playerList[character_manager.characterIndex]._id);
		csh.sendGetUpdateEnergy(characterId);
	}
	
	public void sendRefillEnergy()
	{
		Loading(1);
		int characterId = int.Parse(character_manager._playerList[character_manager.characterIndex]._id);
		csh.sendRefillEnergy(characterId);
	}
	#endregion Energy
	
	#region ResultReceiverFunction
	/// <summary>
	/// On success the new character joins the roster and is chosen at once, so the overlay stays up
	/// until the choose reply. On failure the server description selects the popup text.
	/// </summary>
	private void receiveCreateCharacterResult(bool result, string description, int characterId)
	{
		if (result)
		{
			character_manager.createAndAddPlayerCharacterToListWithCharacterId(characterId.ToString());
			sendChooseCharacter(characterId);

		}
		else {
			Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
			Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false);
			Popup_Setting.PlayTweenScale(true);
			Loading(0);
		}
	}

	/// <summary>
	/// The overlay is hidden whether or not the delete succeeded.
	/// </summary>
	private void receiveDeleteCharacterResult(bool result, string description, int characterId)
	{
		if(result)
		{
			character_manager.removePlayerCharacterWithCharacterId(characterId.ToString());
			
			HomeCameraController HMController = GameObject.Find ("MainCamera").GetComponent<HomeCameraController>();
			HMController.DeleteCharacterResult();
		}
		else
		{
			Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
			Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false);
			Popup_Setting.PlayTweenScale(true);
		}
		Loading(0);
	}

	/// <summary>
	/// On success the selection index resets to 0 and Class_select loads with the current scene
	/// recorded as the previous one. A "stillProcessing" reply resends the request with no popup.
	/// </summary>
	private void recieveCharacterListResult(bool result, string description, List<DisplayCharacter> characterList)
	{
		if(result)
		{
			character_manager.createAndAddPlayerCharacterToListWithDisplayCharacter(characterList);
			character_manager.characterIndex = 0;
			
			Analytic_Controller.ChangeScene(Game_Analytic_Manager.Scene.Character_Select, string.Empty);
			
			GameSceneUtility.LoadSceneWithPreviousScene("Class_select", GameSceneUtility.GetCurrentSceneName());
		}
		else
		{
			if(description == "stillProcessing")
			{
				sendRequestCharacterList();
			}
			else
			{
				Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
				Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false);
				Popup_Setting.PlayTweenScale(true);
				Loading(0);
			}
		}
	}

	/// <summary>
	/// Any ReconnectProcess value other than notInteracted becomes InTutorial, which
	/// ReconnectCharacterData later tests together with the tutorial flag.
	/// </summary>
	private void receiveChooseCharacterResult(bool result, string description, FullCharacterData chooseCharacter, int power)
	{
		if(result)
		{
			if(PlayerPrefs.GetInt("ReconnectProcess") != (int)GameConstants.GameConnection.notInteracted)
			{
				PlayerPrefs.SetInt("ReconnectProcess", (int)GameConstants.GameConnection.InTutorial);
			}
			
			bool check_tutorial = false;
			TutorialController Tutorial_Controller = GameObject.Find("Game_System_Manager").GetComponent<TutorialController>();
			check_tutorial = Tutorial_Controller.isActiveTutorial;
			
			//Character choise arrangement
			int changePosition = 0;
			
			if (check_tutorial && chooseCharacter.getTutorialProgress() == "00101")
			{
				character_manager.SwapLegendCharacterWithCurrentCharacter(false);
			}
			// FindIndex gives -1 when no roster entry has the chosen id. The result becomes
			// characterIndex before the roster entry is edited.
			changePosition = character_manager._playerList.FindIndex(x => x._id.Equals(chooseCharacter.getCharacterId().ToString()));
			
			character_manager.characterIndex = changePosition;
			// Read before the roster edit and passed on, so the scene routing can skip returning
			// to selection in pvp or tournament modes.
			string battleTypeValue = chooseCharacter.getActiveBattleType();
			character_manager.editPlayerCharacterWithCharacter(chooseCharacter);
			character_manager.editPlayerCharacterPower(power);
			//Character choise arrangement
			AutoPlayController auto_controller = GameObject.Find("Game_System_Manager").GetComponent<AutoPlayController>();
			if (auto_controller.Get_ActiveAuto())
			{
				auto_controller.StopOldAuto(false);
			}
			
			
			// The overlay is hidden below right after this starts, so scene loading in the
			// coroutine runs without it.
			StartCoroutine(ReconnectCharacterData(chooseCharacter, check_tutorial, Tutorial_Controller, battleTypeValue));
		}
		else 
		{
			if(description == "stillProcessing")
			{
				sendChooseCharacter(currentChooseCharacterId);
			}
			else
			{
				Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
				Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false);
				Popup_Setting.PlayTweenScale(true);
			}
		}
		Loading(0);
	}

	/// <summary>
	/// A failure shows no popup and only hides the overlay. Success stores the new slot count and
	/// gems, then rebuilds the home characters and spawn points.
	/// </summary>
	private void receiveBuyCharacterSlotResult(bool result, string description, int currentGem, int maxCharacterSlot)
	{
		if(result)
		{
			UserDataManager userData = GameObject.Find("Game_System_Manager").GetComponentInChildren<UserDataManager>();
			userData.editMaxCharacterSlot(maxCharacterSlot);
			userData.editGemAmount(currentGem);

			HomeCameraController homeCameraController = GameObject.Find("MainCamera").GetComponent<HomeCameraController>();
			homeCameraController.RemoveAllCharacterAndSpawnPoint();
			StartCoroutine(homeCameraController.CreateCharacterAndSpawnPoint());
		}
		
		Loading(0);
	}
	
	/// <summary>
	/// Failures are dropped without a popup or overlay change.
	/// </summary>
	private void receiveUpdateEnergy(bool result, string description, int currentEnergy, string lastUpdateEnergy)
	{
		if (result)
		{
			character_manager.editPlayerCharacterEnergy(currentEnergy, lastUpdateEnergy);
		}
	}
	
	/// <summary>
	/// Energy and gems are stored first, then the Energy_Tab and Diamond_Tab displays refresh only
	/// if they exist in the current scene.
	/// </summary>
	private void receiveRefillEnergyResult(bool result, string description, int currentGem, int currentEnergy, string lastUpdateEnergy)
	{
		if (result)
		{
			character_manager.editPlayerCharacterEnergy(currentEnergy, lastUpdateEnergy);
			UserDataManager userData = GameObject.Find("Game_System_Manager").GetComponentInChildren<UserDataManager>();
			userData.editGemAmount(currentGem);
			
			var energyGameObject = GameObject.Find("Energy_Tab");
			
			if (energyGameObject != null)
			{
				energyGameObject.GetComponent<ShowMoneyAndDiamond>().SetValue();
			}

			var diamondGameObject = GameObject.Find("Diamond_Tab");
			
			if (diamondGameObject != null)
			{
				diamondGameObject.GetComponent<ShowMoneyAndDiamond>().SetValue();
			}
		}
		else
		{
			Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
			Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false);
			Popup_Setting.PlayTweenScale(true);
		}
		
		Loading(0);
	}
	#endregion ResultReceiverFunction
}
