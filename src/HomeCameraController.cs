/*
 * Builds the camp's character slots and moves the camera between camp, character creation and home
 * lobby. Start finds the character and user managers, then a coroutine lays one slot per frame
 * onto the named spawn points. slotList keeps the slots so their colliders can be switched off
 * while the camera is away and so they can be rebuilt after a deletion. Transitions tween the
 * camera with iTween and fade the target panel with TweenAlpha over transitionTime.
 * TransitionToHome then sets finishTranToHome and, in SERVER mode, asks for events and possibly
 * the daily login reward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// MainCamera of Class_select: the camp (one slot per character, with HomeButtonController), the
/// character creation view and the home lobby (UI_Root/Camera/Anchor/Home_Panel). Slots past the
/// characters are free (a click opens character creation) up to the user's slot count, and the
/// rest are locked (a click offers to buy a slot with diamonds). Four slots in all.
/// </summary>
public class HomeCameraController : MonoBehaviour {

	public const int MAX_SLOT = 4;
	public CharacterManager character_manager;
	public int playerAmount;
	public PlayerCharacter select_characterData;
	public int select_characterIndex;
	/// <summary>
	/// False from the start of a move to or from home until TransitionToHome has waited
	/// transitionTime.
	/// </summary>
	public bool finishTranToHome = false;

	public Vector3 campPosition = new Vector3(0.0f, 2.0f, -10.0f);
	public Vector3 createCharacterPosition = new Vector3(10.0f, 2.0f, -6.0f);
	public Vector3 homePosition = new Vector3(0.0f, 2.0f, 20.0f);
	public float transitionTime = 0.5f;

	private UserDataManager user_manager;
	private List<GameObject> slotList = new List<GameObject>();

	void Start () {
		character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
		user_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<UserDataManager>();
		StartCoroutine(CreateCharacterAndSpawnPoint());
	}

	private bool IsServerMode () {
		return PlayerPrefs.GetString("GAME_MODE") == "SERVER";
	}

	public IEnumerator CreateCharacterAndSpawnPoint () {
		// Characters past the fourth get no slot: with six characters, playerAmount is 4.
		playerAmount = System.Math.Min(character_manager._playerList.Count, MAX_SLOT);
		// _maxCharacterSlot is stored as text and parsed with int.Parse, which throws on a
		// non-number.
		int maxSlot = int.Parse(user_manager.GetCurrentUserData()._maxCharacterSlot);
		// Character slots take precedence over the slot count. Two characters and
		// _maxCharacterSlot "3" give Character1, Character2, Empty_Slot3 and Lock_Slot4.
		for (int i = 0; i < MAX_SLOT; i++) {
			GameObject spawnPoint = GameObject.Find("Spawn_Point" + (i + 1));
			GameObject slot;
			if (i < playerAmount) {
				slot = new GameObject("Character" + (i + 1));
				HomeButtonController button = slot.AddComponent<HomeButtonController>();
				button.ButtonNum = 1;
				button.characterIndex = i;
				button.characterData = character_manager._playerList[i];
			}
			else if (i < maxSlot) {
				slot = new GameObject("Empty_Slot" + (i + 1));
				slot.AddComponent<HomeButtonController>().ButtonNum = 3;
			}
			else {
				slot = new GameObject("Lock_Slot" + (i + 1));
				EventDelegate.Add(slot.AddComponent<UIButton>().onClick, BuyCharacterSlot);
			}
			// Every slot gets a BoxCollider, which SetSpawnCollider relies on when it switches
			// them all.
			slot.AddComponent<BoxCollider>();
			// Without a Spawn_Point of that number, the slot stays unparented at the scene root.
			if (spawnPoint != null) {
				slot.transform.parent = spawnPoint.transform;
				slot.transform.localPosition = Vector3.zero;
			}
			slotList.Add(slot);
			// One slot per frame, so the list is complete only after four frames.
			yield return null;
		}
	}

	public List<GameObject> Get_SlotList () {
		return slotList;
	}

	/// <summary>
	/// Destroy takes effect at the end of the frame, but the list is emptied at once so a rebuild
	/// starts from an empty slotList.
	/// </summary>
	public void RemoveAllCharacterAndSpawnPoint () {
		foreach (GameObject slot in slotList) {
			Destroy(slot);
		}
		slotList.Clear();
		playerAmount = 0;
	}

	public void SetSpawnCollider (bool isEnable) {
		foreach (GameObject slot in slotList) {
			// Skips slots that are already destroyed.
			if (slot != null) {
				slot.GetComponent<BoxCollider>().enabled = isEnable;
			}
		}
	}

	public void ShowSelectCharPopUI () {
		ScaleObject("Select_Character_Panel", Vector3.one);
		ScaleObject("Delete_Button", Vector3.one);
	}

	public void HideSelectCharPopUI () {
		// A zero x and y scale hides the panel without deactivating it, so GameObject.Find still
		// reaches it for the next show.
		ScaleObject("Select_Character_Panel", new Vector3(0.0f, 0.0f, 1.0f));
		ScaleObject("Delete_Button", new Vector3(0.0f, 0.0f, 1.0f));
	}

	private void ScaleObject (string objectName, Vector3 scale) {
		GameObject target = GameObject.Find(objectName);
		if (target != null) {
			iTween.ScaleTo(target, iTween.Hash("scale", scale, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
		}
	}

	private void MoveCamera (Vector3 position) {
		iTween.MoveTo(gameObject, iTween.Hash("position", position, "time", transitionTime, "easetype", iTween.EaseType.easeInOutQuad));
	}

	private void SetPanel (string path, bool isShow) {
		GameObject panel = GameObject.Find(path);
		if (panel != null) {
			TweenAlpha.Begin(panel, transitionTime, isShow ? 1.0f : 0.0f);
		}
	}

	public void TransitionToCreateCharacter () {
		HideSelectCharPopUI();
		MoveCamera(createCharacterPosition);
		SetPanel("UI_Root/Camera/Anchor/Create_Character_Panel", true);
	}

	public void TransitionToCampFromCC () {
		MoveCamera(campPosition);
		SetPanel("UI_Root/Camera/Anchor/Create_Character_Panel", false);
		SetSpawnCollider(true);
	}

	public void TransitionToCampFromHome () {
		finishTranToHome = false;
		MoveCamera(campPosition);
		SetPanel("UI_Root/Camera/Anchor/Home_Panel", false);
		SetSpawnCollider(true);
	}

	public IEnumerator TransitionToHome () {
		finishTranToHome = false;
		HideSelectCharPopUI();
		// The colliders go off before the camera leaves, so camp slots cannot be clicked on the
		// way.
		SetSpawnCollider(false);
		MoveCamera(homePosition);
		SetPanel("UI_Root/Camera/Anchor/Home_Panel", true);
		// WaitForSeconds uses scaled time, so finishTranToHome is set once transitionTime has
		// passed at the current time scale.
		yield return new WaitForSeconds(transitionTime);
		finishTranToHome = true;
		if (IsServerMode() && GameTimeUtility.WantGetDailyLogin()) {
			CreateDailyLogin();
		}
		if (IsServerMode()) {
			CreateEvent();
		}
		GameObject home = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel");
		foreach (ShowMoneyAndDiamond tab in home.GetComponentsInChildren<ShowMoneyAndDiamond>()) {
			tab.SetValue();
		}
		// The banner shows unless the stored close date equals today's date as ToShortDateString
		// writes it, in the current culture's format.
		if (PlayerPrefs.GetString("NoticeBoardCloseDate") != System.DateTime.Now.ToShortDateString()) {
			home.GetComponentInChildren<NoticeBannerController>(true).gameObject.SetActive(true);
		}
	}

	public void CreateEvent () {
		Event_Controller event_controller = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel").GetComponentInChildren<Event_Controller>();
		event_controller.Get_EventList();
		event_controller.GetEventShop();
	}

	public void CreateDailyLogin () {
		DailyLogInSystem_Service daily_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<DailyLogInSystem_Service>();
		daily_service.sendRandomDailyLoginReward();
	}

	/// <summary>
	/// The name typed in the delete box must be the selected character's.
	/// </summary>
	public void DeleteCharacter (string confirmName) {
		// The comparison is exact, so case and spaces must match.
		if (confirmName != select_characterData._name) {
			ShowPopup(Notification_Popup_Message.CheckMessage("invalidName"));
			return;
		}
		CharacterSystem_Service character_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<CharacterSystem_Service>();
		character_service.sendDeleteCharacter(int.Parse(select_characterData._id));
	}

	/// <summary>
	/// Rebuilds the slots from character_manager._playerList, so the deleted character must be gone
	/// from that list first, as RemoveCharacter does.
	/// </summary>
	public void DeleteCharacterResult () {
		HideSelectCharPopUI();
		RemoveAllCharacterAndSpawnPoint();
		StartCoroutine(CreateCharacterAndSpawnPoint());
	}

	public void RemoveCharacter () {
		character_manager.removePlayerCharacterWithCharacterId(select_characterData._id);
		DeleteCharacterResult();
	}

	public void BuyCharacterSlot () {
		PopupPanel_Setting popup = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
		popup.SettingPopup(string.Empty, Localization.Get("label_msg_buycharacterslot"), true, false);
		// The purchase request is sent only on OK; the slots are not rebuilt here.
		popup.SettingOKButton_OnClickEvent(() => {
			CharacterSystem_Service character_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<CharacterSystem_Service>();
			character_service.buyCharacterSlot();
		});
		popup.PlayTweenScale(true);
	}

	private void ShowPopup (string message) {
		PopupPanel_Setting popup = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
		popup.SettingPopup(string.Empty, message, false, false);
		popup.PlayTweenScale(true);
	}
}
