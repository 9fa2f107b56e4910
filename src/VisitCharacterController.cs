/*
 * Shows another player's character on a visit screen. It finds the UI widgets under this object
 * once, then fills the header and status labels, spawns a 3D model and lays out four equipment
 * slots from a PlayerCharacter in CharacterManager's friend list. The widget lookup is lazy and
 * guarded by isGetComponent, so Start, ShowFriendData or SetAllButton may run first. The GAME_MODE
 * preference picks the data source: "CLIENT" or empty uses a fixed friend entry, and other modes
 * use FriendSystem_Service's current friend id. SelectEquipment stores the chosen equipment, which
 * SelectSphere then reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VisitCharacterController : MonoBehaviour
{
	/// <summary>
	/// Widget references for the weapon, armor, accessory and costume slots, in that index order.
	/// GetAllConponent replaces this with a fresh four-element array, so anything assigned in the
	/// inspector is discarded.
	/// </summary>
	public VisitCharacterController.EquipmentSlot[] equipmentSlotList;

	private FriendSystem_Service friend_service;

	private GameInstantiateUtility gameInstantiateUtility;

	private CharacterManager characterManager;

	/// <summary>
	/// Set by SelectEquipment and read by SelectSphere, so a sphere can only be looked up after an
	/// equipment slot has been selected.
	/// </summary>
	private InventoryItem selectEquipmentItem;

	private InventoryItem selectSphereItem;

	/// <summary>
	/// The friend being shown. It is chosen in ShowFriendData, and every status, model and
	/// equipment method reads it afterwards.
	/// </summary>
	private PlayerCharacter friendCharacter;

	private Atlas_ItemIcon_Controller atlas_controller;

	private ItemDetail_Setting equipmentDetailPanel;

	private ItemDetail_Setting sphereDetailPanel;

	private UISprite friendJobIcon;

	private UIButton addFriendButton;

	private UIButton deleteFriendButton;

	private UIButton pvpButton;

	private UILabel Label_Name;

	private UILabel Label_Level;

	private UILabel Label_Job_Level;

	private UILabel Label_Hitpoint;

	private UILabel Label_Manapoint;

	private UILabel Label_Attack;

	private UILabel Label_Defence;

	private UILabel Label_Critical_chance;

	private UILabel Label_Critical_damage;

	private UILabel Label_Fire_Chance;

	private UILabel Label_Water_Chance;

	private UILabel Label_Wind_Chance;

	private UILabel Label_Earth_Chance;

	private UILabel Label_Light_Chance;

	private UILabel Label_Dark_Chance;

	private UILabel Label_Fire_DMG;

	private UILabel Label_Water_DMG;

	private UILabel Label_Wind_DMG;

	private UILabel Label_Earth_DMG;

	private UILabel Label_Light_DMG;

	private UILabel Label_Dark_DMG;

	private UILabel Label_Fire_DEF;

	private UILabel Label_Water_DEF;

	private UILabel Label_Wind_DEF;

	private UILabel Label_Earth_DEF;

	private UILabel Label_Light_DEF;

	private UILabel Label_Dark_DEF;

	private UILabel Label_Poison_Resist;

	private UILabel Label_Stun_Resist;

	private UILabel Label_Silent_Resist;

	private UILabel Label_Sleep_Resist;

	private UILabel Label_WBreak_Resist;

	private UILabel Label_GBreak_Resist;

	private UILabel Label_Heart_Rate;

	private UILabel Label_Heart_Amount;

	private UILabel Label_Mana_Rate;

	private UILabel Label_Mana_Amount;

	/// <summary>
	/// True once GetAllConponent has run, so the widget lookups happen only once even though
	/// several entry points check it.
	/// </summary>
	private bool isGetComponent;

	/// <summary>
	/// Both branches show the friend's data. Only modes other than "CLIENT" or empty also set up
	/// the add, delete and PvP buttons, because those buttons act through the friend service.
	/// </summary>
	private void Start()
	{
		if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
		{
			ShowFriendData();
		}
		else
		{
			ShowFriendData();
			SetAllButton();
		}
	}

	/// <summary>
	/// Fills every widget field by hierarchy path under this transform and finds the shared
	/// managers by scene object name. If any path is renamed in the prefab, Find returns null and
	/// the chained GetComponent call throws, so the paths must match the scene exactly.
	/// </summary>
	private void GetAllConponent()
	{
		// Set before the lookups, so an exception partway through still leaves the flag set and
		// the lookup is not retried.
		isGetComponent = true;
		friend_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<FriendSystem_Service>();
		// Index order 0 to 3 must match Get_IndexByType, which maps weapon, armor, accessory and
		// costume to these same slots.
		equipmentSlotList = new VisitCharacterController.EquipmentSlot[4];
		GameObject mainSlot = base.transform.Find("Visit/All_Status/Status_Primary_Panel/EquipmentFrame/Weapon_Slot0/EquipmentSlot").gameObject;
		GameObject mainSlot2 = base.transform.Find("Visit/All_Status/Status_Primary_Panel/EquipmentFrame/Armor_Slot1/EquipmentSlot").gameObject;
		GameObject mainSlot3 = base.transform.Find("Visit/All_Status/Status_Primary_Panel/EquipmentFrame/Accessory_Slot2/EquipmentSlot").gameObject;
		GameObject mainSlot4 = base.transform.Find("Visit/All_Status/Status_Primary_Panel/EquipmentFrame/Costume_Slot3/EquipmentSlot").gameObject;
		GetEquipmentSlotComponent(mainSlot, 0, equipmentSlotList, false);
		GetEquipmentSlotComponent(mainSlot2, 1, equipmentSlotList, false);
		GetEquipmentSlotComponent(mainSlot3, 2, equipmentSlotList, false);
		GetEquipmentSlotComponent(mainSlot4, 3, equipmentSlotList, false);
		gameInstantiateUtility = GameObject.Find("Game_System_Manager").GetComponent<GameInstantiateUtility>();
		characterManager = GameObject.Find("Game_System_Manager/CharacterManager").GetComponent<CharacterManager>();
		atlas_controller = GameObject.Find("UI Root/Camera").GetComponent<Atlas_ItemIcon_Controller>();
		friendJobIcon = base.transform.Find("Visit/Left_UI_Panel/Header_Panel/Job_sprite").GetComponent<UISprite>();
		addFriendButton = base.transform.Find("Visit/Left_UI_Panel/Add_Friend_Button").GetComponent<UIButton>();
		deleteFriendButton = base.transform.Find("Visit/Left_UI_Panel/Delete_Button").GetComponent<UIButton>();
		pvpButton = base.transform.Find("Visit/Left_UI_Panel/PVP_Button").GetComponent<UIButton>();
		Label_Name = base.transform.Find("Visit/Left_UI_Panel/Header_Panel/CharacterName").GetComponent<UILabel>();
		Label_Level = base.transform.Find("Visit/Left_UI_Panel/Header_Panel/Level").GetComponent<UILabel>();
		Label_Job_Level = base.transform.Find("Visit/Left_UI_Panel/Header_Panel/JobLevel").GetComponent<UILabel>();
		Label_Hitpoint = base.transform.Find("Visit/All_Status/Status_Primary_Panel/Header/HP/Amount").GetComponent<UILabel>();
		Label_Manapoint = base.transform.Find("Visit/All_Status/Status_Primary_Panel/Header/MP/Amount").GetComponent<UILabel>();
		Label_Attack = base.transform.Find("Visit/All_Status/Status_Primary_Panel/Header/Attack/Amount").GetComponent<UILabel>();
		Label_Defence = base.transform.Find("Visit/All_Status/Status_Primary_Panel/Header/Defense/Amount").GetComponent<UILabel>();
		Label_Critical_chance = base.transform.Find("Visit/All_Status/Status_Primary_Panel/Header/CriticalChance/Amount").GetComponent<UILabel>();
		Label_Critical_damage = base.transform.Find("Visit/All_Status/Status_Primary_Panel/Header/CriticalDamage/Amount").GetComponent<UILabel>();
		Label_Heart_Rate = base.transform.Find("Visit/All_Status/Status_Primary_Panel/HearthC_Status/TextDropRate").GetComponent<UILabel>();
		Label_Heart_Amount = base.transform.Find("Visit/All_Status/Status_Primary_Panel/HearthC_Status/TextDropAmount").GetComponent<UILabel>();
		Label_Mana_Rate = base.transform.Find("Visit/All_Status/Status_Primary_Panel/ManaC_Status/TextDropRate").GetComponent<UILabel>();
		Label_Mana_Amount = base.transform.Find("Visit/All_Status/Status_Primary_Panel/ManaC_Status/TextDropAmount").GetComponent<UILabel>();
		Label_Fire_Chance = base.transform.Find("Visit/All_Status/Status_Element_Panel/FIRE_Element/Chance/Text").GetComponent<UILabel>();
		Label_Fire_DMG = base.transform.Find("Visit/All_Status/Status_Element_Panel/FIRE_Element/Damage/Text").GetComponent<UILabel>();
		Label_Fire_DEF = base.transform.Find("Visit/All_Status/Status_Element_Panel/FIRE_Element/Defence/Text").GetComponent<UILabel>();
		Label_Water_Chance = base.transform.Find("Visit/All_Status/Status_Element_Panel/WATER_Element/Chance/Text").GetComponent<UILabel>();
		Label_Water_DMG = base.transform.Find("Visit/All_Status/Status_Element_Panel/WATER_Element/Damage/Text").GetComponent<UILabel>();
		Label_Water_DEF = base.transform.Find("Visit/All_Status/Status_Element_Panel/WATER_Element/Defence/Text").GetComponent<UILabel>();
		Label_Earth_Chance = base.transform.Find("Visit/All_Status/Status_Element_Panel/EARTH_Element/Chance/Text").GetComponent<UILabel>();
		Label_Earth_DMG = base.transform.Find("Visit/All_Status/Status_Element_Panel/EARTH_Element/Damage/Text").GetComponent<UILabel>();
		Label_Earth_DEF = base.transform.Find("Visit/All_Status/Status_Element_Panel/EARTH_Element/Defence/Text").GetComponent<UILabel>();
		Label_Wind_Chance = base.transform.Find("Visit/All_Status/Status_Element_Panel/WIND_Element/Chance/Text").GetComponent<UILabel>();
		Label_Wind_DMG = base.transform.Find("Visit/All_Status/Status_Element_Panel/WIND_Element/Damage/Text").GetComponent<UILabel>();
		Label_Wind_DEF = base.transform.Find("Visit/All_Status/Status_Element_Panel/WIND_Element/Defence/Text").GetComponent<UILabel>();
		Label_Wind_Chance = base.transform.Find("Visit/All_Status/Status_Element_Panel/WIND_Element/Chance/Text").GetComponent<UILabel>();
		Label_Wind_DMG = base.transform.Find("Visit/All_Status/Status_Element_Panel/WIND_Element/Damage/Text").GetComponent<UILabel>();
		Label_Wind_DEF = base.transform.Find("Visit/All_Status/Status_Element_Panel/WIND_Element/Defence/Text").GetComponent<UILabel>();
		Label_Light_Chance = base.transform.Find("Visit/All_Status/Status_Element_Panel/LIGHT_Element/Chance/Text").GetComponent<UILabel>();
		Label_Light_DMG = base.transform.Find("Visit/All_Status/Status_Element_Panel/LIGHT_Element/Damage/Text").GetComponent<UILabel>();
		Label_Light_DEF = base.transform.Find("Visit/All_Status/Status_Element_Panel/LIGHT_Element/Defence/Text").GetComponent<UILabel>();
		Label_Dark_Chance = base.transform.Find("Visit/All_Status/Status_Element_Panel/DARK_Element/Chance/Text").GetComponent<UILabel>();
		Label_Dark_DMG = base.transform.Find("Visit/All_Status/Status_Element_Panel/DARK_Element/Damage/Text").GetComponent<UILabel>();
		Label_Dark_DEF = base.transform.Find("Visit/All_Status/Status_Element_Panel/DARK_Element/Defence/Text").GetComponent<UILabel>();
		Label_Poison_Resist = base.transform.Find("Visit/All_Status/Status_Resistant_Panel/POISON_Resist/Chance/Text").GetComponent<UILabel>();
		Label_Stun_Resist = base.transform.Find("Visit/All_Status/Status_Resistant_Panel/STUN_Resist/Chance/Text").GetComponent<UILabel>();
		Label_Silent_Resist = base.transform.Find("Visit/All_Status/Status_Resistant_Panel/SILENT_Resist/Chance/Text").GetComponent<UILabel>();
		Label_Sleep_Resist = base.transform.Find("Visit/All_Status/Status_Resistant_Panel/SLEEP_Resist/Chance/Text").GetComponent<UILabel>();
		Label_WBreak_Resist = base.transform.Find("Visit/All_Status/Status_Resistant_Panel/EXHAUTED_Resist/Chance/Text").GetComponent<UILabel>();
		Label_GBreak_Resist = base.transform.Find("Visit/All_Status/Status_Resistant_Panel/VULNERABLE_Resist/Chance/Text").GetComponent<UILabel>();
	}

	/// <summary>
	/// Stores one slot's child widgets in itemSlot[index]. Because EquipmentSlot is a struct,
	/// assigning through the array element writes into the array itself rather than into a copy.
	/// </summary>
	private void GetEquipmentSlotComponent(GameObject obj, int index, VisitCharacterController.EquipmentSlot[] itemSlot, bool isExtra)
	{
		itemSlot[index].mainEquipmentSlot = obj;
		itemSlot[index].itemIcon = obj.transform.Find("ItemSprite").GetComponent<UISprite>();
		itemSlot[index].itemRank = obj.transform.Find("ItemFrame").GetComponent<UISprite>();
		itemSlot[index].itemTypeIcon = obj.transform.Find("ItemTypeIcon").GetComponent<UISprite>();
		itemSlot[index].itemRefine = obj.transform.Find("ItemRefineLevel").GetComponent<UILabel>();
		itemSlot[index].itemLevel = obj.transform.Find("ItemLevel").GetComponent<UILabel>();
		itemSlot[index].itemAmount = obj.transform.Find("ItemAmount").GetComponent<UILabel>();
		itemSlot[index].itemButton = obj.GetComponent<UIButton>();
		itemSlot[index].abilitySphereIconList = new UISprite[3];
		itemSlot[index].abilitySphereFrameList = new UISprite[3];
		// Three sphere frames, named SphereSlot1 to SphereSlot3, each with a "Sphere" child for
		// its icon. Set_EquipmentSlot loops over exactly these three.
		for (int j = 0; j < 3; j++)
		{
			itemSlot[index].abilitySphereFrameList[j] = obj.transform.Find("SphereSlot" + (j + 1)).GetComponent<UISprite>();
			itemSlot[index].abilitySphereIconList[j] = itemSlot[index].abilitySphereFrameList[j].transform.Find("Sphere").GetComponent<UISprite>();
		}
		itemSlot[index].itemFrameEffectList = new SetRenderQueue[3];
		// Frame effects 1 to 3 sit under a shared FrameEffectList parent. Set_EquipmentSlot
		// toggles both that parent and the individual effects by rarity.
		for (int k = 0; k < 3; k++)
		{
			itemSlot[index].itemFrameEffectList[k] = obj.transform.Find("FrameEffectList/FrameEffect" + (k + 1)).GetComponent<SetRenderQueue>();
		}
		// Lock and name widgets live beside the slot, not inside it. Every call in this class
		// passes false, so those two fields stay unset here.
		if (isExtra)
		{
			itemSlot[index].itemLock = obj.transform.parent.Find("Lock").GetComponent<UISprite>();
			itemSlot[index].itemName = obj.transform.parent.Find("ItemName").GetComponent<UILabel>();
		}
	}

	/// <summary>
	/// Shows either the add button or the delete and PvP buttons, depending on whether the current
	/// friend id is in the player's friend list.
	/// </summary>
	public void SetAllButton()
	{
		if (!isGetComponent)
		{
			GetAllConponent();
		}
		// Hands this controller to the service before any request is sent through it.
		friend_service.SetVisitController(this);
		// With no friend list loaded yet, it only requests the list, and the button states are
		// left unchanged by this call.
		if (characterManager.GetCurrentPlayerCharacter()._currentFriendList == null)
		{
			friend_service.sendGetFriendList();
		}
		else if (characterManager.CheckIsFriend(friend_service.GetCurrentFriendId()))
		{
			addFriendButton.gameObject.SetActive(false);
			deleteFriendButton.gameObject.SetActive(true);
			pvpButton.gameObject.SetActive(true);
		}
		else
		{
			addFriendButton.gameObject.SetActive(true);
			deleteFriendButton.gameObject.SetActive(false);
			pvpButton.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Sends a request only in "SERVER" mode. The button states are not changed here.
	/// </summary>
	public void AddFriend()
	{
		if (PlayerPrefs.GetString("GAME_MODE") == "SERVER")
		{
			friend_service.sendAddFriend(friend_service.GetCurrentFriendId());
		}
	}

	/// <summary>
	/// Both strings are parsed as integers, so the check is numeric and leading zeros do not count.
	/// Progress must be strictly greater than the parsed threshold; otherwise the message popup is
	/// shown instead. A non-numeric _tutorialProgress makes int.Parse throw.
	/// </summary>
	public void PvpWithFriend()
	{
        if (int.Parse(characterManager.GetCurrentPlayerCharacter()._tutorialProgress) > int.Parse("03201")) 
		{
            // In any mode other than "SERVER", an unlocked player gets neither the battle request
            // nor the popup.
            if (PlayerPrefs.GetString("GAME_MODE") == "SERVER")
            {
                friend_service.sendStartBattlePvpFriend(friend_service.GetCurrentFriendId());
            }
        }
        else
        {
            PopupPanel_Setting popup = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            popup.SettingPopup(string.Empty, "You must unlock PVP.", false, false);
            popup.PlayTweenScale(true);
        }
        
    }

	/// <summary>
	/// Prepares the player for a PvP battle and loads the Battle scene. It looks CharacterManager
	/// up again under Game_System_Manager's children instead of using the cached field, so it does
	/// not rely on GetAllConponent having run.
	/// </summary>
	public void BattleWithFriendResult()
	{
		PlayerPrefs.SetString("Place_name", string.Empty);
		CharacterManager characterMgr = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
		characterMgr.GetCurrentPlayerCharacter()._currentBattleType = string.Empty;
		// Play mode is set before editPlayerCharacterBasicDataBeforeBattle is called, so that call
		// sees "pvp".
		characterMgr.GetCurrentPlayerCharacter()._currentPlayMode = "pvp";
		characterMgr.editPlayerCharacterBasicDataBeforeBattle();
		// A comma-separated list of load steps, stored as a preference for the next scene to read.
		PlayerPrefs.SetString("LoadResourceType", "clearPvpCharacterBattleEffect,loadCharacterBattleEffect,loadPvpCharacterBattleEffect");
		GameSceneUtility.LoadSceneWithLoading("Battle");
	}

	/// <summary>
	/// Like AddFriend, this sends a request only in "SERVER" mode and leaves the buttons as they
	/// are.
	/// </summary>
	public void DeleteFriend()
	{
		if (PlayerPrefs.GetString("GAME_MODE") == "SERVER")
		{
			friend_service.sendDeleteFriend(friend_service.GetCurrentFriendId());
		}
	}

	/// <summary>
	/// Fills the given detail panel with the friend's item for the clicked slot, along with the
	/// item ids of the spheres attached to it.
	/// </summary>
	public void SelectEquipment(string obj_name, ItemDetail_Setting itemPanel)
	{
		// Takes the text before the first underscore, for example "Weapon_Slot0" gives "Weapon". A
		// name with no underscore makes IndexOf return -1, and Substring then throws.
		string slot_name = obj_name.Substring(0, obj_name.IndexOf('_'));
		this.equipmentDetailPanel = itemPanel;
		this.selectEquipmentItem = this.characterManager.Get_EquipmentInvItemofSpecificCharacter(slot_name, this.friendCharacter);
		itemPanel.Set_ItemDetailWithFriendInventoryItem(this.selectEquipmentItem, this.Get_ExtensionSlotItemIdList(this.selectEquipmentItem._extension_SlotList, this.friendCharacter));
		if (this.selectEquipmentItem != null)
		{
			// The panel is moved only when an item was found.
			this.equipmentDetailPanel.transform.localPosition = new Vector3(-175f, -30f, 0f);
		}
	}

	/// <summary>
	/// Shows the sphere in one extension slot of the equipment chosen by SelectEquipment.
	/// </summary>
	public void SelectSphere(string obj_name, ItemDetail_Setting itemPanel)
	{
		this.sphereDetailPanel = itemPanel;
		// The name's last character is read as a one-based digit. For example, "SphereSlot2" gives
		// index 1. A non-digit last character makes int.Parse throw.
		int i = int.Parse(obj_name.Substring(obj_name.Length - 1, 1)) - 1;
		// The index must fall inside the extension list and point to a non-empty slot id;
		// otherwise the panel and selectSphereItem keep their previous state.
		if (i < this.selectEquipmentItem._extension_SlotList.Count && this.selectEquipmentItem._extension_SlotList[i] != string.Empty)
		{
			this.selectSphereItem = this.characterManager.Get_EquipsphereInvItemofSpecificCharacter(this.selectEquipmentItem._extension_SlotList[i].ToString(), this.friendCharacter);
			Debug.Log(this.selectSphereItem);
			// Spheres are shown with an empty extension list, since only equipment lists attached
			// spheres.
			itemPanel.Set_ItemDetailWithFriendInventoryItem(this.selectSphereItem, new List<string>());
			this.sphereDetailPanel.transform.localPosition = new Vector3(250f, -30f, 0f);
		}
	}

	/// <summary>
	/// Entry point that picks the friend and refreshes the whole screen.
	/// </summary>
	public void ShowFriendData()
	{
		if (!isGetComponent)
		{
			GetAllConponent();
		}
		if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
		{
			// In "CLIENT" or empty mode the entry with _id "99" is used. In other modes the
			// service's current friend id is converted to a string for comparison.
			this.friendCharacter = characterManager.friendList.Find(delegate(PlayerCharacter x)
			{
				return x._id.Equals("99");
			});
		}
		else
		{
			this.friendCharacter = characterManager.friendList.Find(delegate(PlayerCharacter x)
			{
				return x._id.Equals(friend_service.GetCurrentFriendId().ToString());
			});
		}
		// The order is status labels, then the model coroutine (which runs until its first yield
		// during this call and finishes in later frames), then the equipment slots. The black
		// overlay then fades to alpha 0 over 0.5 seconds.
		UpdateStatus();
		StartCoroutine(UpdateModel());
		SetAllEquipment();
		TweenAlpha.Begin(GameObject.Find("Black_fade"), 0.5f, 0f);
	}

	/// <summary>
	/// Copies the friend's status strings into the labels. Level, skill level and MP are parsed as
	/// integers, so a non-numeric value throws.
	/// </summary>
	private void UpdateStatus()
	{
		this.friendJobIcon.spriteName = "class_icon_" + this.friendCharacter._job;
		this.Label_Name.text = this.friendCharacter._name;
		this.Label_Level.text = "Lv." + int.Parse(this.friendCharacter._lv);
		this.Label_Job_Level.text = "Skill Lv." + int.Parse(this.friendCharacter._lv_job);
		this.Label_Hitpoint.text = this.friendCharacter._status._hp;
		// MP is shown multiplied by 100. For example, "5" is shown as "500".
		this.Label_Manapoint.text = (int.Parse(this.friendCharacter._status._mp) * 100).ToString();
		this.Label_Attack.text = this.friendCharacter._status._atk_min;
		this.Label_Defence.text = this.friendCharacter._status._def;
		// Critical values are parsed as floats and rounded to whole percents. For example, "12.6"
		// becomes "13%".
		this.Label_Critical_chance.text = Mathf.RoundToInt(float.Parse(this.friendCharacter._status._cri_chance)) + "%";
		this.Label_Critical_damage.text = Mathf.RoundToInt(float.Parse(this.friendCharacter._status._cri_dmg)) + "%";
		this.Label_Heart_Rate.text = this.friendCharacter._status._hp_drop_rate;
		this.Label_Heart_Amount.text = this.friendCharacter._status._hp_drop_amount;
		this.Label_Mana_Rate.text = this.friendCharacter._status._mp_drop_rate;
		this.Label_Mana_Amount.text = this.friendCharacter._status._mp_drop_amount;
		this.Label_Fire_Chance.text = this.friendCharacter._status._fire_chance;
		this.Label_Fire_DMG.text = this.friendCharacter._status._fire_damage + "%";
		this.Label_Fire_DEF.text = this.friendCharacter._status._fire_defence + "%";
		this.Label_Water_Chance.text = this.friendCharacter._status._water_chance;
		this.Label_Water_DMG.text = this.friendCharacter._status._water_damage + "%";
		this.Label_Water_DEF.text = this.friendCharacter._status._water_defence + "%";
		this.Label_Wind_Chance.text = this.friendCharacter._status._wind_chance;
		this.Label_Wind_DMG.text = this.friendCharacter._status._wind_damage + "%";
		this.Label_Wind_DEF.text = this.friendCharacter._status._wind_defence + "%";
		this.Label_Earth_Chance.text = this.friendCharacter._status._earth_chance;
		this.Label_Earth_DMG.text = this.friendCharacter._status._earth_damage + "%";
		this.Label_Earth_DEF.text = this.friendCharacter._status._earth_defence + "%";
		this.Label_Light_Chance.text = this.friendCharacter._status._light_chance;
		this.Label_Light_DMG.text = this.friendCharacter._status._light_damage + "%";
		this.Label_Light_DEF.text = this.friendCharacter._status._light_defence + "%";
		this.Label_Dark_Chance.text = this.friendCharacter._status._dark_chance;
		this.Label_Dark_DMG.text = this.friendCharacter._status._dark_damage + "%";
		this.Label_Dark_DEF.text = this.friendCharacter._status._dark_defence + "%";
		this.Label_Poison_Resist.text = this.friendCharacter._status._poison_resis + "%";
		this.Label_Stun_Resist.text = this.friendCharacter._status._stun_resis + "%";
		this.Label_Silent_Resist.text = this.friendCharacter._status._silent_resis + "%";
		this.Label_Sleep_Resist.text = this.friendCharacter._status._sleep_resis + "%";
		this.Label_WBreak_Resist.text = this.friendCharacter._status._weapon_break_resis + "%";
		this.Label_GBreak_Resist.text = this.friendCharacter._status._shield_break_resis + "%";
	}

	/// <summary>
	/// Waits for the nested creation coroutine, which hands the model back through the callback. It
	/// then sets the idle animation, name, position, a uniform scale of 8 and a 180-degree turn
	/// about Y, and attaches the friend's equipment.
	/// </summary>
	private IEnumerator UpdateModel()
	{
		GameObject characterModel = null;
		yield return StartCoroutine(gameInstantiateUtility.CreateCharacterWithDataAnyType(this.friendCharacter, GameInstantiateUtility.CreateCharacterType.Status, delegate(GameObject x)
		{
			characterModel = x;
		}));
		// Runs only after the yield, because characterModel is assigned inside the callback.
		characterModel.GetComponent<Animation>().Play("Idle");
		characterModel.name = "Character";
		characterModel.transform.position = new Vector3(-0.5f, -0.96f, 1f);
		characterModel.transform.localScale = new Vector3(8f, 8f, 8f);
		characterModel.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
		gameInstantiateUtility.CreateEquipmentAtSpecificCharacter(this.friendCharacter, characterModel);
	}

	/// <summary>
	/// Hides all four slots first, so any slot with nothing equipped stays hidden. It then shows
	/// one slot per equipped item of a mapped type.
	/// </summary>
	private void SetAllEquipment()
	{
		for (int j = 0; j < this.equipmentSlotList.Length; j++)
		{
			this.equipmentSlotList[j].mainEquipmentSlot.SetActive(false);
		}
		for (int i = 0; i < this.friendCharacter._equipmentItemList.Count; i++)
		{
			// Entries with an empty item id are skipped. Types that Get_IndexByType does not map,
			// such as spheres, return -1 and are also skipped.
			if (this.friendCharacter._equipmentItemList[i]._item_id != string.Empty)
			{
				Item itemDetail = this.atlas_controller.Get_ItemWithItemId(this.friendCharacter._equipmentItemList[i]._item_id);
				int slot = -1;
				slot = this.Get_IndexByType(itemDetail);
				Debug.Log("Slot:" + slot);
				if (slot >= 0)
				{
					this.Set_EquipmentSlot(slot, this.equipmentSlotList, itemDetail, this.friendCharacter._equipmentItemList[i]);
				}
			}
		}
	}

	/// <summary>
	/// Fills one slot's widgets from the catalog item and the inventory entry. Text rules depend on
	/// the lower-cased item type, and the sphere frames and rarity effects are set at the end.
	/// </summary>
	private void Set_EquipmentSlot(int slot, VisitCharacterController.EquipmentSlot[] itemSlot, Item equipItemDetail, InventoryItem equipItem)
	{
		if (equipItem == null)
		{
			itemSlot[slot].mainEquipmentSlot.SetActive(false);
			return;
		}
		itemSlot[slot].mainEquipmentSlot.SetActive(true);
		itemSlot[slot].itemRank.spriteName = this.atlas_controller.Get_ItemSlotSpriteName(equipItemDetail);
		// The icon atlas arrives through a coroutine callback, while the sprite name is set at
		// once. The icon may show the wrong atlas for a frame or more until the callback runs.
		StartCoroutine(this.atlas_controller.SelectItemIconAtlasFromAssetBundle(equipItemDetail, delegate(UIAtlas x)
		{
			itemSlot[slot].itemIcon.atlas = x;
		}));
		itemSlot[slot].itemIcon.spriteName = this.atlas_controller.SelectItemIconSpriteName(equipItemDetail);
		itemSlot[slot].itemButton.normalSprite = itemSlot[slot].itemRank.spriteName;
		if (equipItemDetail._type.ToLower() == "weapon" || equipItemDetail._type.ToLower() == "armor")
		{
			// Weapons and armor show "+level" only when the level is not "0". For example, "3" is
			// shown as "+3". Spheres always show "Lv." and the level.
			if (equipItemDetail._lv != "0")
			{
				itemSlot[slot].itemRefine.text = "+" + equipItemDetail._lv;
				this.atlas_controller.SetGradientLabelByRank(itemSlot[slot].itemRefine, equipItemDetail._rarity);
			}
			else
			{
				itemSlot[slot].itemRefine.text = string.Empty;
			}
		}
		else if (equipItemDetail._type.ToLower() == "sphere")
		{
			itemSlot[slot].itemRefine.text = "Lv." + equipItemDetail._lv;
			this.atlas_controller.SetGradientLabelByRank(itemSlot[slot].itemRefine, equipItemDetail._rarity);
		}
		else
		{
			itemSlot[slot].itemRefine.text = string.Empty;
		}
		if (equipItemDetail._type.ToLower() == "weapon" || equipItemDetail._type.ToLower() == "armor" || equipItemDetail._type.ToLower() == "accessory" || equipItemDetail._type.ToLower() == "costume" || equipItemDetail._type.ToLower() == "sphere")
		{
			itemSlot[slot].itemTypeIcon.spriteName = this.atlas_controller.Get_ItemTypeIconSpriteName(equipItemDetail);
			itemSlot[slot].itemTypeIcon.gameObject.SetActive(true);
		}
		else
		{
			itemSlot[slot].itemTypeIcon.gameObject.SetActive(false);
		}
		// Costumes and any other type show the stack amount, such as "x2", instead of a required
		// level.
		if (equipItemDetail._type.ToLower() == "weapon" || equipItemDetail._type.ToLower() == "armor" || equipItemDetail._type.ToLower() == "accessory" || equipItemDetail._type.ToLower() == "sphere")
		{
			itemSlot[slot].itemAmount.text = string.Empty;
			itemSlot[slot].itemLevel.text = "Req." + this.atlas_controller.Get_RequireLevel(equipItemDetail._conditionList);
		}
		else
		{
			itemSlot[slot].itemLevel.text = string.Empty;
			itemSlot[slot].itemAmount.text = "x" + equipItem._amount;
			this.atlas_controller.SetGradientLabelByRank(itemSlot[slot].itemAmount, equipItemDetail._rarity);
		}
		// _sphere_flag gives the number of sphere frames to open, capped at three by the loop. For
		// example, with a flag of "2" and one extension entry, frame 1 shows that sphere (or an
		// empty frame if its id is empty), frame 2 shows an empty frame, and frame 3 is hidden.
		int sphereAvailable = int.Parse(equipItemDetail._sphere_flag);
		List<string> equipSpereList = this.Get_ExtensionSlotItemIdList(equipItem._extension_SlotList, this.friendCharacter);
		for (int j = 0; j < 3; j++)
		{
			if (j < sphereAvailable)
			{
				if (j < equipItem._extension_SlotList.Count)
				{
					if (equipSpereList[j] == string.Empty)
					{
						itemSlot[slot].abilitySphereFrameList[j].gameObject.SetActive(true);
						itemSlot[slot].abilitySphereIconList[j].gameObject.SetActive(false);
					}
					else
					{
						Item abilitySphere = this.atlas_controller.Get_ItemWithItemId(equipSpereList[j]);
						itemSlot[slot].abilitySphereFrameList[j].gameObject.SetActive(true);
						itemSlot[slot].abilitySphereIconList[j].gameObject.SetActive(true);
						// A local copy is captured because the callback may run after the loop has
						// finished. By then the shared loop variable j would be 3 and out of
						// range.
						UISprite tempAbility = itemSlot[slot].abilitySphereIconList[j];
						StartCoroutine(this.atlas_controller.SelectItemIconAtlasFromAssetBundle(abilitySphere, delegate(UIAtlas x)
						{
							tempAbility.atlas = x;
						}));
						itemSlot[slot].abilitySphereIconList[j].spriteName = this.atlas_controller.SelectItemIconSpriteName(abilitySphere);
					}
				}
				else
				{
					itemSlot[slot].abilitySphereFrameList[j].gameObject.SetActive(true);
					itemSlot[slot].abilitySphereIconList[j].gameObject.SetActive(false);
				}
			}
			else
			{
				itemSlot[slot].abilitySphereFrameList[j].gameObject.SetActive(false);
			}
		}
		// Effect 0 is for "rare", 1 for "special" and 2 for "legendary".
		string temp = equipItemDetail._rarity.ToLower();
		for (int i = 0; i < 3; i++)
		{
			if ((i == 0 && temp == "rare") || (i == 1 && temp == "special") || (i == 2 && temp == "legendary"))
			{
				itemSlot[slot].itemFrameEffectList[i].transform.parent.gameObject.SetActive(true);
				itemSlot[slot].itemFrameEffectList[i].gameObject.SetActive(true);
				StartCoroutine(this.SetEffectQueue(itemSlot[slot].itemFrameEffectList[i], itemSlot[slot]));
			}
			else
			{
				// Only index 0 hides the shared parent. Because the loop runs in ascending order,
				// a later match at index 1 or 2 turns the parent back on.
				if (i == 0)
				{
					itemSlot[slot].itemFrameEffectList[i].transform.parent.gameObject.SetActive(false);
				}
				itemSlot[slot].itemFrameEffectList[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// NGUI assigns a widget's draw call only after its panel has rendered, so this waits for it.
	/// It then puts the effect one render-queue step above the frame so it draws on top. refTarget
	/// is a struct copy, but its itemRank field still points to the live sprite.
	/// </summary>
	private IEnumerator SetEffectQueue(SetRenderQueue selectedEffect, VisitCharacterController.EquipmentSlot refTarget)
	{
		yield return new WaitUntil(() => refTarget.itemRank.drawCall != null);
		selectedEffect.SetRenderQueueWithAllChild(refTarget.itemRank.drawCall.renderQueue + 1);
	}

	/// <summary>
	/// Maps item types to slot indexes in the same order as equipmentSlotList. Any other type
	/// returns -1.
	/// </summary>
	private int Get_IndexByType(Item checkItem)
	{
		int result = -1;
		if (checkItem._type.ToLower() == "weapon")
		{
			result = 0;
		}
		else if (checkItem._type.ToLower() == "armor")
		{
			result = 1;
		}
		else if (checkItem._type.ToLower() == "accessory")
		{
			result = 2;
		}
		else if (checkItem._type.ToLower() == "costume")
		{
			result = 3;
		}
		return result;
	}

	/// <summary>
	/// Returns one item id per slot id, in the same order and with the same count as the input.
	/// Each id is found by matching _slot_id in the character's equipment list. Set_EquipmentSlot
	/// relies on that index match to line its sphere frames up with the extension slots.
	/// </summary>
	private List<string> Get_ExtensionSlotItemIdList(List<string> extensionSlotList, PlayerCharacter character)
	{
		List<string> extensionItemList = new List<string>();
		foreach (string slotId in extensionSlotList)
		{
			string extensionId = character._equipmentItemList.Find((InventoryItem x) => x._slot_id.Equals(slotId))._item_id;
			extensionItemList.Add(extensionId);
		}
		return extensionItemList;
	}

	/// <summary>
	/// References to the widgets of one equipment slot. GetEquipmentSlotComponent fills them, and
	/// Set_EquipmentSlot writes to them through the array element.
	/// </summary>
	public struct EquipmentSlot
	{
		public InventoryItem itemData;

		public GameObject mainEquipmentSlot;

		public UISprite itemIcon;

		public UISprite itemRank;

		public UISprite itemLock;

		public UISprite itemTypeIcon;

		public UILabel itemRefine;

		public UILabel itemLevel;

		public UILabel itemName;

		public UILabel itemAmount;

		public UISprite[] abilitySphereIconList;

		public UISprite[] abilitySphereFrameList;

		public SetRenderQueue[] itemFrameEffectList;

		public UIButton itemButton;
	}
}
