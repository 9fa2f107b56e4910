/*
 * Drives one currency or energy widget chosen by type: 0 gem, 1 gold, 2 energy, 3 PvP medal, 4 PvP
 * energy, 5 tower energy, 6 daily energy. GetAllComponent caches only the references its type
 * needs, and SetValue is the refresh entry point. For types 2, 4 and 5, SetValue first runs
 * CalculateEnergyAndWaitTime, which adds units regenerated since the stored timestamp, writes
 * energy and timestamp back to the current character and sets the countdown. Clicking an energy
 * widget opens a refill popup whose OK button sends the matching request in SERVER mode.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Logging;

public class ShowMoneyAndDiamond : MonoBehaviour {

	//GemGold = 0, GoldOnly = 1, Energy = 2, PvpMedal = 3, Pvp_Energy = 4, Tower_Energy = 5, Daily_Energy = 6
	public int type;
	
	//GemGold = 0
	private UserDataManager userdataManager;
	//GoldOnly = 1, Energy = 2, PvpMedal = 3, Pvp_Energy = 4, Tower_Energy = 5, Daily_Energy = 6
	private CharacterManager characterManager;
	
	//Energy = 2, Pvp_Energy = 4, Tower_Energy = 5
	private Game_Time_Manager timeManager;
	
	//Energy = 2, Pvp_Energy = 4, Tower_Energy = 5
	private CharacterSystem_Service character_service;
	/// <summary>
	/// Shared by PvP and tower energy, and fetched from the scene the first time either one needs
	/// it.
	/// </summary>
	private EventSystem_Service event_service;
	// Energy Time
	private ShowEnergyTime energyTime;
	
	//Pvp_Energy = 4, Tower_Energy = 5
	private UISprite[] spriteEnergyAmount;
	
	/// <summary>
	/// Not found for types 4 and 5, which show energy as icons instead of text.
	/// </summary>
	private UILabel amount;
	
	//Energy Only
	private int addEnergy;
	/// <summary>
	/// Filled by GetEnergy and GetMaxEnergy before each calculation, so they hold the values from
	/// the last refresh.
	/// </summary>
	private int currentEnergy;
	private int maxEnergy;
	
	private bool isGetComponent;
	//Energy Only
	private bool isSendUpdateEnergy;
	// Use this for initialization
	void Start () {
		GetAllComponent();
	}
	
	private void GetAllComponent()
	{
		// UserData
		if(!isGetComponent)
		{
			// A type outside 0 to 6 caches nothing.
			if(type == 0)
			{
				userdataManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<UserDataManager>();
				amount = transform.Find("Label").GetComponent<UILabel>();
			}
			// Character
			else if(type == 1 || type == 3 || type == 6)
			{
				characterManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
				amount = transform.Find("Label").GetComponent<UILabel>();
			}
			//Energy
			else if(type == 2)
			{
				characterManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
				timeManager = GameObject.Find("Game_System_Manager").GetComponent<Game_Time_Manager>();
				energyTime = transform.Find("Time_Frame/Time_Label").GetComponent<ShowEnergyTime>();
				amount = transform.Find("Label").GetComponent<UILabel>();
			}
			// Pvp_Energy and Tower_Energy
			else if(type == 4 || type == 5)
			{
				characterManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
				timeManager = GameObject.Find("Game_System_Manager").GetComponent<Game_Time_Manager>();
				energyTime = transform.Find("Time_Frame/Time_Label").GetComponent<ShowEnergyTime>();
				// Pvp
				if(type == 4)
				{
					// One sprite per energy unit, found as Icon_Energy_1_Active up to
					// Icon_Energy_N_Active, where N is the type's maximum.
					spriteEnergyAmount = new UISprite[GameConstantUtility.MAXPVPENERGY];
				}
				// Tower
				else
				{
					spriteEnergyAmount = new UISprite[GameConstantUtility.MAXTOWERENERGY];
				}
				for(int i=0;i<spriteEnergyAmount.Length;i++)
				{
					spriteEnergyAmount[i] = transform.Find("Icon_Energy_"+(i+1)+"_Active").GetComponent<UISprite>();
				}
			}
			isGetComponent = true;
		}
	}
	//Energy Only
	private void GetEnergy()
	{
		// Energy
		if(type == 2)
		{
			// An empty stored value counts as 0; any other non-numeric text makes int.Parse throw.
			if(characterManager.GetCurrentPlayerCharacter()._current_energy != string.Empty)
			{
				currentEnergy = int.Parse(characterManager.GetCurrentPlayerCharacter()._current_energy);
			}
			else
			{
				currentEnergy = 0;
			}
		}
		// Pvp_Energy
		else if(type == 4)
		{
			if(characterManager.GetCurrentPlayerCharacter()._currentPvpEnergy != string.Empty)
			{
				currentEnergy = int.Parse(characterManager.GetCurrentPlayerCharacter()._currentPvpEnergy);
			}
			else
			{
				currentEnergy = 0;
			}
		}
		// Tower_Energy
		else if(type == 5)
		{
			if(characterManager.GetCurrentPlayerCharacter()._currentTowerEnergy != string.Empty)
			{
				currentEnergy = int.Parse(characterManager.GetCurrentPlayerCharacter()._currentTowerEnergy);
			}
			else
			{
				currentEnergy = 0;
			}
		}
		// Daily_Energy
		else if(type == 6)
		{
			// Daily energy is already stored as an int and has no timestamp.
			currentEnergy = characterManager.GetCurrentPlayerCharacter()._currentDailyEnergy;
		}
	}
	//Energy Only
	private void GetMaxEnergy()
	{
		// Energy
		if(type == 2)
		{
			if(characterManager.GetCurrentPlayerCharacter()._max_energy != string.Empty)
			{
				maxEnergy = int.Parse(characterManager.GetCurrentPlayerCharacter()._max_energy);
			}
			else
			{
				maxEnergy = 0;
			}
		}
		// Pvp_Energy
		else if(type == 4)
		{
			// The PvP, tower and daily maximums come from constants; only normal energy reads its
			// maximum from the character.
			maxEnergy = GameConstantUtility.MAXPVPENERGY;
		}
		// Tower_Energy
		else if(type == 5)
		{
			maxEnergy = GameConstantUtility.MAXTOWERENERGY;
		}
		// Daily_Energy
		else if(type == 6)
		{
			maxEnergy = GameConstantUtility.MAXDAILYENERGY;
		}
	}
	//Energy Only
	private string GetLastUpdateEnergy()
	{
		string lastUpdateEnergy = string.Empty;
		//Energy
		if(type == 2)
		{
			lastUpdateEnergy = characterManager.GetCurrentPlayerCharacter()._last_update_energy;
		}
		//Pvp_Energy
		else if(type == 4)
		{
			lastUpdateEnergy = characterManager.GetCurrentPlayerCharacter()._last_updatePvpEnergy;
		}
		// Tower_Energy
		else if(type == 5)
		{
			lastUpdateEnergy = characterManager.GetCurrentPlayerCharacter()._lastUpdateTowerEnergy;
		}
		// Types without a timestamp return an empty string.
		return lastUpdateEnergy;
	}
	//Energy Only
	private int GetWaitTime()
	{
		int waitTime = 0;
		//Energy
		if(type == 2)
		{
			waitTime = GameConstantUtility.WAITSEC;
		}
		//Pvp_Energy & Tower_Energy
		else if(type == 4 || type == 5)
		{
			waitTime = GameConstantUtility.WAITTOWERSEC;
		}
		// Stays 0 for other types; the calculation that divides by it runs only for types 2, 4 and
		// 5.
		return waitTime;
	}
	//Energy Only
	// Set Energy
	private void SetEnergy(int newEnergy, string lastUpdateEnergy)
	{
		// Energy
		if(type == 2)
		{
			characterManager.GetCurrentPlayerCharacter()._current_energy = newEnergy.ToString();
			characterManager.GetCurrentPlayerCharacter()._last_update_energy = lastUpdateEnergy;
		}
		// Pvp_Energy
		else if(type == 4)
		{
			characterManager.GetCurrentPlayerCharacter()._currentPvpEnergy = newEnergy.ToString();
			characterManager.GetCurrentPlayerCharacter()._last_updatePvpEnergy = lastUpdateEnergy;
		}
		// Tower_Energy
		else if(type == 5)
		{
			characterManager.GetCurrentPlayerCharacter()._currentTowerEnergy = newEnergy.ToString();
			characterManager.GetCurrentPlayerCharacter()._lastUpdateTowerEnergy = lastUpdateEnergy;
		}
		// Daily_Energy
		else
		{
			// Any type other than 2, 4 and 5 lands here and writes daily energy.
			characterManager.GetCurrentPlayerCharacter()._currentDailyEnergy = newEnergy;
		}
	}
	//Energy Only
	private void CalculateEnergyAndWaitTime()
	{
		GetEnergy();
		GetMaxEnergy();
		string lastUpdateEnergy = GetLastUpdateEnergy();
		int waitTime = GetWaitTime();
		
		// Regeneration needs a stored timestamp and room below the maximum. Otherwise the else
		// branch below resets the timestamp to now, which also starts the timer when the timestamp
		// was empty.
		if(lastUpdateEnergy != string.Empty && currentEnergy < maxEnergy)
		{
		// Calculate Time
			DateTime lastSec = Convert.ToDateTime(lastUpdateEnergy);
			DateTime nowSec = timeManager.Get_CurrentGameTime();
			
			TimeSpan distanceTime = nowSec.Subtract(lastSec);
			
			// Example with waitTime 300: a last update of 10:00:00 and a now of 10:12:30 give 750
			// s elapsed, addEnergy = floor(750/300) = 2, and 150 s left over. A game time earlier
			// than the timestamp gives a negative count, which is reset to 0 below.
			addEnergy = Mathf.FloorToInt((float)(distanceTime.TotalSeconds/waitTime));
			distanceTime = distanceTime.Subtract(TimeSpan.FromSeconds(waitTime * addEnergy));

			//At least 1 Energy Refresh
			if(addEnergy > 0)
			{
				//If User Play Game on SERVER
				if(PlayerPrefs.GetString("GAME_MODE") == "SERVER" && !isSendUpdateEnergy)
				{
					// The flag stops repeated refreshes during the coroutine's 5 s wait from
					// starting more requests.
					StartCoroutine(SendUpdateEnergy());
				}
			}
			//There is no Energy Refresh
			else
			{
				addEnergy = 0;
			}
			//Combine Energy
			//currentEnergy + addEnergy < maxEnergy
			if(currentEnergy + addEnergy < maxEnergy)
			{
				// Continuing the example with 5 of 30 energy: energy becomes 7, and the countdown
				// is set to 300 - 150 = 150 s.
				currentEnergy += addEnergy;
				// Set Energy Time
				energyTime.SetDifferenceTime(TimeSpan.FromSeconds(waitTime).Subtract(distanceTime), this, true);
				// Set Update Energy to the last refill time
				string updateSec = lastSec.AddSeconds(waitTime * addEnergy).ToString();
				// The timestamp advances by whole refill periods only, to 10:10:00 in the example,
				// so the leftover 150 s still counts toward the next unit.
				SetEnergy(currentEnergy, updateSec);
			}
			//currentEnergy + addEnergy >= maxEnergy
			else
			{
				// Reaching the cap discards surplus units and restarts the timestamp from now, so
				// time spent full earns nothing later.
				currentEnergy = maxEnergy;
				// Set Energy Time == 00:00
				energyTime.SetDifferenceTime(TimeSpan.FromSeconds(0), this, false);
				// Set Update Energy to NOW
				SetEnergy(currentEnergy, nowSec.ToString());
			}
		}
		//currentEnergy >= maxEnergy
		else
		{
			DateTime nowSec = timeManager.Get_CurrentGameTime();
			// Set Energy Time == 00:00
			energyTime.SetDifferenceTime(TimeSpan.FromSeconds(0), this, false);
			// Set Update Energy to NOW
			SetEnergy(currentEnergy, nowSec.ToString());
		}
	}
	public void SetValue()
	{
		GetAllComponent();
		//GemGold
		if(type == 0)
		{
			// The format adds digit grouping, so 1234567 shows as 1,234,567 under a comma-grouping
			// culture.
			amount.text = string.Format("{0:#,###0}", int.Parse(userdataManager._list[userdataManager.userIndex]._gem));
		}
		//GoldOnly
		else if(type == 1)
		{
			amount.text = string.Format("{0:#,###0}", int.Parse(characterManager.GetCurrentPlayerCharacter()._gold));
		}
		//Energy
		else if(type == 2)
		{
			CalculateEnergyAndWaitTime();
			//7/30
			amount.text = currentEnergy+"/"+maxEnergy;
		}
		// Pvp_Medal
		else if(type == 3)
		{
			amount.text = characterManager.GetCurrentPlayerCharacter()._pvpMedal;
		}
		// Pvp_Energy
		else if(type == 4)
		{
			CalculateEnergyAndWaitTime();

			// Reads back the value the calculation just wrote. With 3 units and 5 icons, the first
			// three are shown and the rest hidden.
			int amountEnergy = int.Parse(characterManager.GetCurrentPlayerCharacter()._currentPvpEnergy);
			for(int i=0;i<spriteEnergyAmount.Length;i++)
			{
				if(i < amountEnergy)
				{
					spriteEnergyAmount[i].alpha = 1.0f;
				}
				else
				{
					spriteEnergyAmount[i].alpha = 0.0f;
				}
			}
		}
		// Tower_Energy
		else if(type == 5)
		{
			CalculateEnergyAndWaitTime();
			
			int amountEnergy = int.Parse(characterManager.GetCurrentPlayerCharacter()._currentTowerEnergy);
			for(int i=0;i<spriteEnergyAmount.Length;i++)
			{
				if(i < amountEnergy)
				{
					spriteEnergyAmount[i].alpha = 1.0f;
				}
				else
				{
					spriteEnergyAmount[i].alpha = 0.0f;
				}
			}
		}
		// Daily_Energy
		else if(type == 6)
		{
			// Daily energy has no regeneration here, so it is only read and shown.
			GetEnergy();
			GetMaxEnergy();
			amount.text = currentEnergy+"/"+maxEnergy;
		}
	}
	private System.Collections.IEnumerator SendUpdateEnergy()
	{
		// The flag is set for the 5 s wait and cleared just before sending, so at most one request
		// is pending per component at a time.
		isSendUpdateEnergy = true;
		yield return new WaitForSeconds(5.0f);
		isSendUpdateEnergy = false;
		//Energy
		if(type == 2)
		{
			if(character_service == null)
			{
				character_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<CharacterSystem_Service>();
			}
			character_service.sendUpdateEnergy();
		}
		// Pvp_Energy
		else if(type == 4)
		{
			if(event_service == null)
			{
				event_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<EventSystem_Service>();
			}
			event_service.sendGetUpdatePvpEnergy();
		}
		// Tower_Energy
		else if(type == 5)
		{
			if(event_service == null)
			{
				event_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<EventSystem_Service>();
			}
			event_service.sendGetUpdateTournamentEnergy();
		}
	}
	/// <summary>
	/// Refill partial object
	/// 1) Energy
	/// 2) Pvp_Energy
	/// 3) Tower_Energy
	/// 4) Daily_Energy
	/// </summary>
	///
	private void OnClick()
	{
		// NGUI sends OnClick here; only the energy types open the refill popup.
		if(type == 2 || type == 4 || type == 5 || type == 6)
		{
			ShowPopUp();
		}
	}
	public void ShowPopUp()
	{
		PopupPanel_Setting popupPanel;
		// Popup UI
		if(GameSceneUtility.GetCurrentSceneName() == "Battle")
		{
			// In the Battle scene, the plain popup is used when a PVP or Tower scene is also
			// loaded, and the extra popup otherwise.
			if(SceneManager.GetSceneByName("PVP").name == "PVP" || SceneManager.GetSceneByName("Tower").name == "Tower")
			{
				popupPanel = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
			}
			else
			{
				popupPanel = GameObject.Find("Camera/Message_Popup_Panel_Extra").GetComponent<PopupPanel_Setting>();
				
				ShowMoneyAndDiamond showMoney = popupPanel.transform.Find("Diamond_Tab").GetComponent<ShowMoneyAndDiamond>();
				// The extra popup carries its own gem tab, refreshed here so it shows the current
				// balance before the player confirms.
				showMoney.SetValue();
			}
		}
		else
		{
			popupPanel = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
		}
		string bodyMessage = string.Empty;
		//Energy
		if(type == 2)
		{
			// The body is a localized prefix, then the maximum being restored, then a localized
			// suffix.
			bodyMessage = Localization.Get("label_use30diamond")+characterManager.GetCurrentPlayerCharacter()._max_energy+
				Localization.Get("label_energy");
		}
		//Pvp_Energy
		else if(type == 4)
		{
			bodyMessage = Localization.Get("label_use100diamond")+GameConstantUtility.MAXPVPENERGY+
				Localization.Get("label_energy");
		}
		//Tower_Energy
		else if(type == 5)
		{
			bodyMessage = Localization.Get("label_use100diamond")+GameConstantUtility.MAXTOWERENERGY+
				Localization.Get("label_energy");
		}
		//Daily_Energy
		else if(type == 6)
		{
			bodyMessage = Localization.Get("label_use50diamondResetDaily");
		}
		// Display messagePopup
		if(GameSceneUtility.GetCurrentSceneName() == "Battle")
		{
			if(SceneManager.GetSceneByName("PVP").name == "PVP" || SceneManager.GetSceneByName("Tower").name == "Tower")
			{
				popupPanel.SettingPopup(string.Empty, bodyMessage, true, false);
			}
			else
			{
				// The fourth flag is true only for the extra popup used in battle outside PVP and
				// Tower.
				popupPanel.SettingPopup(string.Empty, bodyMessage, true, true);
			}
		}
		else
		{
			popupPanel.SettingPopup(string.Empty, bodyMessage, true, false);
		}
		popupPanel.PlayTweenScale(true);
		// PopUp Event
		popupPanel.SettingOKButton_OnClickEvent(delegate() {
			RefillEnergy();
		});
	}
	public void RefillEnergy()
	{
		// RefillEnergy does nothing outside SERVER mode.
		if(PlayerPrefs.GetString("GAME_MODE") == "SERVER")
		{
			//Energy
			if(type == 2)
			{
				//Get Service
				if(character_service == null)
				{
					character_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<CharacterSystem_Service>();
				}
				character_service.sendRefillEnergy();
			}
			//Pvp_Energy
			else if(type == 4)
			{
				//Get Service
				if(event_service == null)
				{
					event_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<EventSystem_Service>();
				}
				event_service.sendRefillPvPEnergy();
			}
			//Tower_Energy
			else if(type == 5)
			{
				//Get Service
				if(event_service == null)
				{
					event_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<EventSystem_Service>();
				}
				event_service.sendRefillTournamentEnergy();
			}
			//Daily_Energy
			else if(type == 6)
			{
				//Get Service
				DungeonSystem_Service dungeon_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<DungeonSystem_Service>();
				dungeon_service.sendResetEnterDailyDungeonQuota();
			}
		}
	}
}
