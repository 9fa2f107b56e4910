/*
 * Runs a Unity cash shop in two modes: a normal shop that behaves differently in the "Cash_Shop"
 * and "Class_select" scenes, and a standalone diamond shop panel. Components are found by scene
 * path. When GAME_MODE is "SERVER", the shop service is asked for the available shops and later
 * calls back Set_ItemPackList, which filters packs per tab and fills pooled grid slots. Buying
 * runs through a confirmation popup; for cash it then goes through a reservation, a store purchase
 * and a server call. The service then calls BuyItemPackResult to refresh currency, show a popup
 * and reload. The isBuyingCashItem flag and the monetize manager's purchaseStatus string link
 * these asynchronous steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.pelroFen.chaosSphere.common.networkObject;
using AssemblyCSharp;

public class CashShop_Controller : MonoBehaviour {

	/// <summary>
	/// Slot prefab loaded from Resources only in the Cash_Shop scene or for the diamond shop.
	/// AddItemToListAndGrid instantiates it when a tab's pool has no spare slot.
	/// </summary>
	private GameObject ITEMPACKSLOT;
	private EventSystem_Service event_service;
	private ShopSystem_Service shop_service;
	private ShopManager shop_manager;
	private global::ItemPackManager itemPack_manager;
	private UserDataManager user_manager;
	private GameInstantiateUtility gameInstantiateUtility;
	private PopupPanel_Setting popup_setting;
	private PopupPanel_Setting popup_setting_extra;				// For diamond shop
	private ShowMoneyAndDiamond moneyTab;
	private ShowMoneyAndDiamond diamondTab;
	private ShowMoneyAndDiamond extraDiamondTab;				// For diamond shop
	private BannerDetail_Setting currentBuyBanner;
	private GiftboxNotificationIcon giftboxNotiIcon;
	/// <summary>
	/// Packs for the tab currently shown; SetItemPackList rebuilds it on every call.
	/// </summary>
	private List<ShopItemPack> _itemPackList;
	/// <summary>
	/// Full pack list delivered by the shop service through Set_ItemPackList. It is filtered per
	/// tab here and handed whole to the banner shop controllers.
	/// </summary>
	private List<ShopItemPack> _allItemPackList;
	/// <summary>
	/// Each of these five lists is a slot pool for one tab. Slots are reused on later refreshes,
	/// and unused ones are parked under backupList.
	/// </summary>
	private List<ItemPackDetail_Setting> itemPackDiamondListInGrid;
	private List<ItemPackDetail_Setting> itemPackPotionListInGrid;
	private List<ItemPackDetail_Setting> itemPackBootsListInGrid;
	private List<ItemPackDetail_Setting> itemPackToolsListInGrid;
	private List<ItemPackDetail_Setting> itemPackEquipmentListInGrid;
	private Transform backupList;
	private GameObject bannerPanel;
	private GameObject plutusParent;
	private GameObject plutusPanelObject;
	private GameObject plutusBannerObject;
	private GameObject bannerShopPanelObject;
	private GameObject bannerShopParent;
	private GameObject specialBannerShopPanelObject;
	private GameObject extraEventShopButton;
	private GameObject shopMode;
	private CompleteProject.Monetize_Manager monetizeManager;
	/// <summary>
	/// Number of slots handed out during the current UpdateItemInList pass. It is reset to 0 there
	/// and advanced by AddItemToListAndGrid.
	/// </summary>
	private int itemListInGridIndex = 0;
	/// <summary>
	/// Ensures GetAllComponent runs once, from either Start or Get_ItemPackList, whichever comes
	/// first.
	/// </summary>
	private bool isGetComponent = false;
	/// <summary>
	/// This flag and the next three block a second tap from starting another coroutine while the
	/// first is still running. Each is cleared at the end of its coroutine.
	/// </summary>
	private bool isClickPlutus = false;
	private bool isClickBannerShop = false;
	private bool isBuyingCashItem = false;
	private bool isClickSpecialBannerShop = false;
	/// <summary>
	/// Set once any pack list has arrived. After that, the banner shop panels reuse
	/// _allItemPackList instead of requesting it again.
	/// </summary>
	private bool isGetItemPackFromShop = false;
	/// <summary>
	/// Cleared when a Class_select request is sent and set when the list arrives; GetFinishShop
	/// exposes it.
	/// </summary>
	private bool isFinishGetItemPackFromShop = false;
	/// <summary>
	/// Set by AutoBuyItemPackWhenComebackToGame; BuyItemPackResult reads it and clears it, then
	/// skips the normal reload.
	/// </summary>
	private bool isAutoBuyWhenComebackToGame = false;
	private string itemID;

	public enum CashShopType
	{
		normal = 0,
		diamondShop = 1
	}
	/// <summary>
	/// Public, so Unity serializes it; it selects which lookups, panel paths and popups every
	/// method uses.
	/// </summary>
	public CashShopType shopType;

	#region All control about inside cash shop

	void Start()
	{
		if (!isGetComponent)
		{
			GetAllComponent();
		}

		// Only the normal shop in the Cash_Shop scene loads a list on start. In CLIENT or unset
		// mode it builds the local list for "tab01_Panel" without the server. Otherwise it only
		// sends the request, and the grid is filled when the service calls Set_ItemPackList.
		if(shopType == CashShopType.normal && GameSceneUtility.GetCurrentSceneName() == "Cash_Shop")
		{
			if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty) 
			{
				SetItemPackList("tab01_Panel");
			}
			else
			{
				Get_ItemPackList();
			}
			UpdateCurrency();
		}
	}

	private void GetAllComponent()
	{
		// The flag is set before the lookups, so a second call is skipped even when the first one
		// is still running its lookups.
		isGetComponent = true;
		event_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<EventSystem_Service>();
		shop_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<ShopSystem_Service>();
		monetizeManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CompleteProject.Monetize_Manager>();
		Transform game_system_manager = GameObject.Find("Game_System_Manager").transform;
		shop_manager = game_system_manager.GetComponentInChildren<ShopManager>();
		itemPack_manager = game_system_manager.GetComponentInChildren<global::ItemPackManager>();
		user_manager = game_system_manager.GetComponentInChildren<UserDataManager>();
		gameInstantiateUtility = GameObject.Find("Game_System_Manager").GetComponent<GameInstantiateUtility>();
		// Scene checks differ: "Cash_Shop" is compared exactly, while class_select is compared
		// after lowercasing.
		if (shopType == CashShopType.normal)
		{
			if (GameSceneUtility.GetCurrentSceneName() == "Cash_Shop")
			{
				// The Cash_Shop scene needs both popups, the top-bar currency tabs, the mode
				// button and all five slot pools.
				ITEMPACKSLOT = (GameObject)Resources.Load("Prefabs/UI/ItemPackSlot", typeof(GameObject));
				Transform camera = GameObject.Find("UI Root/Camera").transform;
				popup_setting = camera.Find("Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
				popup_setting_extra = camera.Find("Message_Popup_Panel_Extra").GetComponent<PopupPanel_Setting>();
				backupList = transform.Find("Cash_Tab_Panel/List_BS_Panel/BackupList");
				bannerPanel = camera.Find("UI_Panel/Cash_Shop/Cash_Banner_Panel").gameObject;
				diamondTab = camera.Find("UI_Panel/Top_Panel/Diamond_Tab").GetComponent<ShowMoneyAndDiamond>();
				moneyTab = camera.Find("UI_Panel/Top_Panel/Money_Tab").GetComponent<ShowMoneyAndDiamond>();
				shopMode = camera.Find("UI_Panel/Top_Panel/Button_Mode").gameObject;
				itemPackDiamondListInGrid = new List<ItemPackDetail_Setting>();
				itemPackPotionListInGrid = new List<ItemPackDetail_Setting>();
				itemPackBootsListInGrid = new List<ItemPackDetail_Setting>();
				itemPackToolsListInGrid = new List<ItemPackDetail_Setting>();
				itemPackEquipmentListInGrid = new List<ItemPackDetail_Setting>();
			}
			else if (GameSceneUtility.GetCurrentSceneName().ToLower() == "class_select")
			{
				// In Class_select this object is itself the banner panel. The plutus and banner
				// shop panels are both created under Home_Panel. The extra event button stays
				// hidden until Set_ItemPackList finds a qualifying shop.
				bannerPanel = transform.gameObject;
				plutusParent = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel");
				bannerShopParent = plutusParent;
				extraEventShopButton = transform.Find("BannerSpecialShopButton").gameObject;
				giftboxNotiIcon = plutusParent.transform.Find("Right_Anchor/Right_Panel/Button_Inbox").GetComponent<GiftboxNotificationIcon>();
				// The money tab is found two parents above this object; the diamond tab is found
				// beside it.
				moneyTab = bannerPanel.transform.parent.parent.Find("Top_Panel/Money_Tab").GetComponent<ShowMoneyAndDiamond>();
				diamondTab = moneyTab.transform.parent.Find("Diamond_Tab").GetComponent<ShowMoneyAndDiamond>();
				popup_setting = GameObject.Find("UI_Root/Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
				extraEventShopButton.SetActive(false);
			}
		}
		else if (shopType == CashShopType.diamondShop)
		{
			// The diamond shop sets up only the tab01 pool and the main popup. popup_setting_extra
			// stays null, which is why BuyItemPack uses ShowPopup for this mode.
			ITEMPACKSLOT = (GameObject)Resources.Load("Prefabs/UI/ItemPackSlot", typeof(GameObject));
			popup_setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
			diamondTab = transform.Find("Diamond_Tab").GetComponent<ShowMoneyAndDiamond>();
			backupList = transform.Find("BackupList");
			itemPackDiamondListInGrid = new List<ItemPackDetail_Setting>();
		}
	}

	/// <summary>
	/// Get whether current client has buying cash item.
	/// </summary>
	/// <returns><c>true</c>, if an item is buying, <c>false</c> otherwise.</returns>
	public bool Get_IsBuyingCashItem()
	{
		return isBuyingCashItem;
	}

	/// <summary>
	/// Sets the buy banner.
	/// </summary>
	/// <param name="buyBanner">Buy banner.</param>
	public void SetBuyBanner(BannerDetail_Setting buyBanner)
	{
		currentBuyBanner = buyBanner;
	}

	#endregion All control about inside cash shop

	#region All control about buying item pack

	/// <summary>
	/// Preparations to buy item pack.
	/// </summary>
	/// <param name="buyItem">Buy item.</param>
	/// <param name="shopId">Shop identifier.</param>
	public void PreBuyItemPack(ShopItemPack buyItem, int shopId)
	{
		// Finds the ItemPack definition whose string _id parses to the pack's id; int.Parse throws
		// on any non-numeric _id in the list.
		ItemPack buyItemPack = itemPack_manager._list.Find(x=>int.Parse(x._id) == buyItem.getItemPackId());
		if (buyItem.getCurrencyType() == "cash")
		{
			// The cash price is stored in hundredths and divided by 100f for display; for example,
			// "199" shows as 1.99.
			popup_setting.SettingPopup(string.Empty, Localization.Get("label_wanttobuy") + " " + GameWordingUtility.Get_NormalLocalize(buyItemPack._name) + " " + Localization.Get("label_for") + " " + int.Parse(buyItemPack._cashPrice)/100f + string.Empty + Localization.Get("label_pricequestionmark"), true, false);
			// For cash, OK reserves the pack before buying; for gems, OK goes straight to
			// BuyItemPack.
			popup_setting.SettingOKButton_OnClickEvent(()=> 
			{
				StartCoroutine(ReserveItemPack(buyItem, shopId));
			});
			popup_setting.PlayTweenScale(true);
		}
		else
		{
			popup_setting.SettingPopup(string.Empty, Localization.Get("label_wanttobuy") + " " + GameWordingUtility.Get_NormalLocalize(buyItemPack._name) + " " + Localization.Get("label_for") + " " + buyItemPack._gemPrice + " " + Localization.Get("label_diamondquestionmark"), true, false);
			popup_setting.SettingOKButton_OnClickEvent(()=>
			{
				BuyItemPack(buyItem, shopId);
			});
			popup_setting.PlayTweenScale(true);
		}
	}

	/// <summary>
	/// Reserves the item pack.
	/// </summary>
	/// <returns>The item pack.</returns>
	/// <param name="buyItem">Buy item.</param>
	/// <param name="shopId">Shop identifier.</param>
	public IEnumerator ReserveItemPack(ShopItemPack buyItem, int shopId)
	{
		// Sends the reservation, then polls each frame until the service's result string is
		// non-empty. "success" continues to BuyItemPack; any other value cancels the reservation.
		shop_service.sendReserveItem(buyItem.getItemPackId(), shopId);
		yield return new WaitUntil(()=> shop_service.Get_ReserveItemPackResult() != string.Empty);
		if (shop_service.Get_ReserveItemPackResult() == "success")
		{
			BuyItemPack(buyItem, shopId);
		}
		else
		{
			shop_service.sendCancelReserveItem(buyItem.getItemPackId(), shopId);
		}
	}

	/// <summary>
	/// Buy item pack.
	/// </summary>
	/// <param name="buyItem">Buy item.</param>
	/// <param name="shopId">Shop identifier.</param>
	public void BuyItemPack(ShopItemPack buyItem, int shopId)
	{
		// Purchases are sent only in SERVER mode; a null pack does nothing.
		if (PlayerPrefs.GetString("GAME_MODE") == "SERVER" && buyItem != null)
		{
			// This flag stays true while the purchase request is in flight. BuyItemPackResult
			// clears it, as do the failure paths below.
			isBuyingCashItem = true;
			if (buyItem.getCurrencyType() == "cash")
			{
				// Registers this controller as the target of the service's later callbacks, such
				// as BuyItemPackResult.
				shop_service.SetCashShopController(this);
				ItemPack tempItemPack = itemPack_manager._list.Find(x=>int.Parse(x._id) == buyItem.getItemPackId());
				if (tempItemPack != null)
				{
					// The pack's store product id is what the monetize manager buys.
					string PID = tempItemPack._productId;
					StartCoroutine(ProcessingBuyingItem(PID, buyItem.getItemPackId(), shopId));
				}
				else
				{
					isBuyingCashItem = false;
					if (shopType == CashShopType.normal)
					{
						// The normal shop reports errors on the extra popup, and the diamond shop
						// reports them on its main popup.
						ShowPopupExtra("invalidItemPackId");
					}
					else
					{
						ShowPopup("invalidItemPackId");
					}
				}
			}
			else if (buyItem.getCurrencyType() == "gem")
			{
				// Gem affordability is checked locally against the sale price before the server is
				// asked.
				if (user_manager.CanMinusGem(buyItem.getSalePrice()))
				{
					shop_service.sendBuyItemPackWithGem(buyItem.getItemPackId(), shopId);
				}
				else
				{
					isBuyingCashItem = false;
					if (shopType == CashShopType.normal)
					{
						ShowPopupExtra("notEnoughGem");
					}
					else
					{
						ShowPopup("notEnoughGem");
					}
				}
			}
		}
	}

	/// <summary>
	/// Processings the buying item.
	/// </summary>
	/// <returns>The buying item.</returns>
	/// <param name="PID">PID.</param>
	/// <param name="itemPackId">Item pack identifier.</param>
	/// <param name="shopId">Shop identifier.</param>
	IEnumerator ProcessingBuyingItem(string PID, int itemPackId, int shopId)
	{
		// Starts the store purchase and waits until purchaseStatus is non-empty. On "success" the
		// receipt id is sent to the server, with the last argument true only for the diamond shop.
		// Any other status shows a failure, cancels the reservation and clears the buying flag.
		monetizeManager.BuyConsumable(PID);
		yield return new WaitUntil(()=> monetizeManager.purchaseStatus != string.Empty);
		if (monetizeManager.purchaseStatus == "success")
		{
			if (shopType == CashShopType.diamondShop)
			{
				shop_service.sendBuyItemPackWithCash(itemPackId, monetizeManager.receiptId, shopId, true);
			}
			else
			{
				shop_service.sendBuyItemPackWithCash(itemPackId, monetizeManager.receiptId, shopId, false);
			}
		}
		else
		{
			ShowPopup("buyFail");
			shop_service.sendCancelReserveItem(itemPackId, shopId);
			isBuyingCashItem = false;
		}
	}

	/// <summary>
	/// Auto buy item pack when comeback to game.
	/// </summary>
	/// <param name="isAutoGet">If set to <c>true</c> is auto get.</param>
	public void AutoBuyItemPackWhenComebackToGame(bool isAutoGet = false)
	{
		// Replays a cash purchase using the item pack id, receipt id and shop id saved under
		// PlayerPrefs keys, so no new store purchase is made.
		isBuyingCashItem = true;
		isAutoBuyWhenComebackToGame = true;
		shop_service.SetCashShopController(this);
		shop_service.sendBuyItemPackWithCash(PlayerPrefs.GetInt("BuyItemPackWithCashProcess_ItemPackIdValue"), 
			PlayerPrefs.GetString("BuyItemPackWithCashProcess_RecipeIdValue"), 
			PlayerPrefs.GetInt("BuyItemPackWithCashProcess_ShopIdValue"), isAutoGet);
	}

	/// <summary>
	/// Buys the item pack result.
	/// </summary>
	/// <returns>The item pack result.</returns>
	/// <param name="type">Type.</param>
	/// <param name="isPlutus">If set to <c>true</c> is plutus.</param>
	public IEnumerator BuyItemPackResult(string type, bool isPlutus = false)
	{
		// The gem path refreshes currency and shows the giftbox message. The cash path also
		// depends on purchaseStatus.
		if (type == "gem")
		{
			UpdateCurrency();
			ShowPopup("buySuccess_giftbox");     // Buy with diamond always give a gift in giftbox
		}
		else if (type == "cash")
		{
			// After a successful cash purchase, the activity reward is requested and awaited
			// before the popup; only the diamond shop shows the plain success message.
			if (monetizeManager.purchaseStatus == "success")
			{
				UpdateCurrency();
				event_service.sendGetActivityReward();
				yield return new WaitUntil(()=>event_service.Get_FinishGetActivityGift());
				if (shopType == CashShopType.diamondShop)
				{
					ShowPopup("buySuccess");
				}
				else
				{
					ShowPopup("buySuccess_giftbox");
				}
			}
			else
			{
				// Only "fail" aborts: it cancels the reservation with the ids saved in PlayerPrefs
				// and exits without destroying the banner or reloading. Any other non-success
				// status just refreshes currency and continues.
				if (monetizeManager.purchaseStatus == "fail")
				{
					ShowPopup("buyFail");
					shop_service.sendCancelReserveItem(PlayerPrefs.GetInt("BuyItemPackWithCashProcess_ItemPackIdValue"), 
						PlayerPrefs.GetInt("BuyItemPackWithCashProcess_ShopIdValue"));
					isBuyingCashItem = false;
					yield break;
				}
				UpdateCurrency();
			}
		}

		// The banner passed to SetBuyBanner is removed once the purchase completes.
		if (currentBuyBanner != null)
		{
			Destroy(currentBuyBanner.gameObject);
		}

		if (shopType == CashShopType.normal)
		{
			if (GameSceneUtility.GetCurrentSceneName().ToLower() == "class_select")
			{
				// A purchase replayed on return only lights the inbox icon and does not reload the
				// shop.
				if (isAutoBuyWhenComebackToGame)
				{
					isAutoBuyWhenComebackToGame = false;
					if (giftboxNotiIcon != null)
					{
						giftboxNotiIcon.ShowNotiIcon();
					}
				}
				else
				{
					// A normal purchase reloads the pop-up shop list; a plutus purchase reopens
					// the plutus panel instead.
					if (!isPlutus)
					{
						giftboxNotiIcon.ShowNotiIcon();
						Get_ItemPackList();
					}
					else
					{
						giftboxNotiIcon.ShowNotiIcon();
						ShowPlutusInHome();
					}
				}
			}
			else if (GameSceneUtility.GetCurrentSceneName().ToLower() == "cash_shop")
			{
				Get_ItemPackList();
			}
		}
		else if (shopType == CashShopType.diamondShop)
		{
			// The diamond shop claims the purchased gift through the gift service. That service
			// later calls GetGiftResult, which refreshes currency and reloads.
			GiftSystem_Service gift_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<GiftSystem_Service>();
			gift_service.Set_CashShopController(this);
			gift_service.sendTakeGift(shop_service.Get_GiftId(), "diamond");
		}


		// Reached on every path except the "fail" early exit, which clears the flag itself.
		isBuyingCashItem = false;
	}

	/// <summary>
	/// Gets the gift result.
	/// </summary>
	public void GetGiftResult()
	{
		UpdateCurrency();
		Get_ItemPackList();
	}

	/// <summary>
	/// Shows the banner in cash shop.
	/// </summary>
	/// <returns>The banner in shop.</returns>
	IEnumerator ShowBannerInCashShop()
	{
		// Loads the "Banner1" prefab from the asset bundle under bannerPanel. The callback hands
		// back the object, which is renamed only when it was created.
		string assetBundleName = "cashshopbanner_prefab_bundle";
		string assetName = "Banner1";
		GameObject newBanner = null;
		yield return StartCoroutine
			(gameInstantiateUtility.CreateObjectWithParentFromAssetbundle
				(assetBundleName, assetName, bannerPanel, x=>newBanner=x));
		if (newBanner != null)
		{
			newBanner.name = assetName;
		}
	}

	#endregion All control about buying item pack

	#region All control about banner in class select scene

	/// <summary>
	/// Shows the plutus in home.
	/// </summary>
	public void ShowPlutusInHome()
	{
		// Ignores taps while a previous ShowPlutusBanner coroutine is still running.
		if (!isClickPlutus)
		{
			isClickPlutus = true;
			StartCoroutine(ShowPlutusBanner());
		}
	}

	/// <summary>
	/// Shows the plutus banner.
	/// </summary>
	/// <returns>The plutus banner.</returns>
	IEnumerator ShowPlutusBanner()
	{
		// With plutusDay at 0 or below, the banner panel is shown; it is created once from the
		// asset bundle and reused. Otherwise the daily panel is shown, created once from
		// Resources. Either panel is shown by moving it to its parent's local origin.
		if (user_manager.GetCurrentUserData().plutusDay <= 0)
		{
			if (plutusBannerObject == null)
			{
				yield return StartCoroutine(CreatePlutusPanel());
			}
			plutusBannerObject.transform.localPosition = Vector3.zero;
		}
		else
		{
			if (plutusPanelObject == null)
			{
				GameObject temp_obj = (GameObject)Resources.Load("Prefabs/Class_Select_Scene/Plutus_Daily_Panel", typeof(GameObject));
				plutusPanelObject = NGUITools.AddChild(plutusParent, temp_obj);
				plutusPanelObject.name = "Plutus_Daily_Panel";
			}
			plutusPanelObject.transform.localPosition = Vector3.zero;
		}
		isClickPlutus = false;
	}

	/// <summary>
	/// Creates the plutus panel.
	/// </summary>
	/// <returns>The plutus panel.</returns>
	IEnumerator CreatePlutusPanel()
	{
		string assetBundleName = "bannershoppanel_prefab_bundle";
		string assetName = "Plutus_Banner_Panel";
		GameObject newBanner = null;
		GameInstantiateUtility gameInstantiateUtility = GameObject.Find("Game_System_Manager").GetComponent<GameInstantiateUtility>();
		yield return StartCoroutine(gameInstantiateUtility.CreateObjectWithParentFromAssetbundle
			(assetBundleName, assetName, plutusParent, x=>newBanner=x));
		if (newBanner != null)
		{
			plutusBannerObject = newBanner;
			// The asset-bundle banner is scaled down to 0.55 of its prefab size.
			plutusBannerObject.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);
			plutusBannerObject.name = "Plutus_Banner_Panel";
		}
	}

	/// <summary>
	/// Shows the special banner shop in home.
	/// </summary>
	public void ShowSpecialBannerShopInHome()
	{
		if (!isClickSpecialBannerShop)
		{
			isClickSpecialBannerShop = true;
			StartCoroutine(ShowSpecialBannerShopPanel());
		}
	}

	/// <summary>
	/// Shows the special banner shop panel.
	/// </summary>
	/// <returns>The special banner shop panel.</returns>
	IEnumerator ShowSpecialBannerShopPanel()
	{
		// The panel is created once and then reused. If no pack list has arrived yet, one is
		// requested, and the coroutine waits until the service reports that both its shop and item
		// fetches are finished. The full list is then passed to the panel's BannerShop_Controller.
		if (specialBannerShopPanelObject == null)
		{
			yield return StartCoroutine(CreateBannerShopPanel(true));
		}
		specialBannerShopPanelObject.transform.localPosition = Vector3.zero;
		specialBannerShopPanelObject.GetComponent<UIPanel>().alpha = 0.01f;
		BannerShop_Controller specialBannerShopController = specialBannerShopPanelObject.GetComponent<BannerShop_Controller>();
		if (!isGetItemPackFromShop)
		{
			Get_ItemPackList();
			yield return new WaitUntil(()=>shop_service.Get_FinishGetShop() && shop_service.Get_FinishGetItem());
		}
		specialBannerShopController.Set_AllItemPack(_allItemPackList, this);
		isClickSpecialBannerShop = false;
	}

	/// <summary>
	/// Shows the banner shop in home.
	/// </summary>
	public void ShowBannerShopInHome()
	{
		if (!isClickBannerShop)
		{
			isClickBannerShop = true;
			StartCoroutine(ShowBannerShopPanel());
		}
	}

	/// <summary>
	/// Shows the banner shop panel.
	/// </summary>
	/// <returns>The banner shop panel.</returns>
	IEnumerator ShowBannerShopPanel()
	{
		// Same flow as the special panel, but for the regular Package_Panel.
		if (bannerShopPanelObject == null)
		{
			yield return StartCoroutine(CreateBannerShopPanel());
		}
		bannerShopPanelObject.transform.localPosition = Vector3.zero;
		bannerShopPanelObject.GetComponent<UIPanel>().alpha = 0.01f;
		BannerShop_Controller bannerShopController = bannerShopPanelObject.GetComponent<BannerShop_Controller>();
		if (!isGetItemPackFromShop)
		{
			Get_ItemPackList();
			yield return new WaitUntil(()=>shop_service.Get_FinishGetShop() && shop_service.Get_FinishGetItem());
		}
		bannerShopController.Set_AllItemPack(_allItemPackList, this);
		isClickBannerShop = false;
	}

	/// <summary>
	/// Creates the banner shop panel.
	/// </summary>
	/// <returns>The banner shop panel.</returns>
	IEnumerator CreateBannerShopPanel(bool isSpecial = false)
	{
		string assetBundleName = "bannershoppanel_prefab_bundle";
		string assetName = "Package_Panel";
		// One coroutine builds both panels; isSpecial picks the prefab name and which field
		// receives the new object.
		if (isSpecial)
		{
			assetName = "SpecialPackage_Panel";
		}
		GameObject newBanner = null;
		GameInstantiateUtility gameInstantiateUtility = GameObject.Find("Game_System_Manager").GetComponent<GameInstantiateUtility>();
		yield return StartCoroutine(gameInstantiateUtility.CreateObjectWithParentFromAssetbundle
			(assetBundleName, assetName, bannerShopParent, x=>newBanner=x));
		if (newBanner != null)
		{
			if (isSpecial)
			{
				specialBannerShopPanelObject = newBanner;
				specialBannerShopPanelObject.transform.localScale = Vector3.one;
				specialBannerShopPanelObject.name = "SpecialPackage_Panel";
			}
			else
			{
				bannerShopPanelObject = newBanner;
				bannerShopPanelObject.transform.localScale = Vector3.one;
				bannerShopPanelObject.name = "Package_Panel";
			}
		}
	}

	#endregion All control about banner in class select scene

	#region All command to server

	/// <summary>
	/// Gets the item pack list.
	/// </summary>
	public void Get_ItemPackList()
	{
		// Sends requests only in SERVER mode, and initializes components lazily so it can be
		// called before Start. The "cash" list is requested for Cash_Shop and the diamond shop,
		// and "pop_up" for the exact scene name "Class_select". Any other scene sends nothing.
		if (PlayerPrefs.GetString("GAME_MODE") == "SERVER")
		{
			if (!isGetComponent)
			{
				GetAllComponent();
			}
			shop_service.SetCashShopController(this);
			if (shopType == CashShopType.normal)
			{
				if (GameSceneUtility.GetCurrentSceneName() == "Cash_Shop")
				{
					shop_service.sendGetAvailableShopList("cash", string.Empty);
				}
				else if (GameSceneUtility.GetCurrentSceneName() == "Class_select")
				{
					isFinishGetItemPackFromShop = false;
					shop_service.sendGetAvailableShopList("pop_up", string.Empty);
				}
			}
			else if (shopType == CashShopType.diamondShop)
			{
				UpdateCurrency();
				shop_service.sendGetAvailableShopList("cash", string.Empty);
			}
		}
	}

	#endregion All command to server

	#region All setting method about item pack in cash shop

	/// <summary>
	/// Sets the list of item packs.
	/// </summary>
	/// <param name="_newItemPackList">New item pack list.</param>
	public void Set_ItemPackList(List<ShopItemPack> _newItemPackList)
	{
		// Called back by the shop service with the full list. It fills the tab01 grid, or in
		// Class_select decides whether to show the extra event button. It then marks the list as
		// received.
		_allItemPackList = _newItemPackList;
		if (shopType == CashShopType.normal && GameSceneUtility.GetCurrentSceneName() == "Cash_Shop")
		{
			SetItemPackList("tab01_Panel");
		}
		else if (shopType == CashShopType.normal && GameSceneUtility.GetCurrentSceneName() == "Class_select")
		{
			// Conditions for banner event shop
			extraEventShopButton.SetActive(false);
			// The button is shown if any current shop id, compared as a string, matches a Shop
			// whose _level is "2".
			List<int> shopIdList = shop_service.Get_CurrentShopIdList();
			for (int i = 0; i < shopIdList.Count; i++)
			{
				Shop tempShop = shop_manager._list.Find(x=>x._id == shopIdList[i].ToString());
				if (tempShop != null && tempShop._level == "2")
				{
					extraEventShopButton.SetActive(true);
					break;
				}
			}
		}
		else if (shopType == CashShopType.diamondShop)
		{
			SetItemPackList("tab01_Panel");
		}
		isGetItemPackFromShop = true;
		isFinishGetItemPackFromShop = true;
		SwitchToOfferingShop();
	}

	/// <summary>
	/// Sets the list of item packs.
	/// </summary>
	/// <param name="panelName">Panel name.</param>
	public void SetItemPackList(string panelName)
	{
		// The tab name is the text before the first '_'; for example, "tab01_Panel" gives "tab01".
		// A name without '_' makes Substring throw.
		string tabName = panelName.Substring(0, panelName.IndexOf('_'));
		if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty) 
		{
			// The offline lists are keyed by names such as "Diamond" or "Home". Any other tab
			// name, including "tab01", leaves an empty list.
			TempSteItemPackList(tabName);
		}
		else
		{
			// In server mode, packs are kept by position key; for example, "tab01" becomes
			// "cash_shop_tab01".
			SelectItemPackListByTabName("cash_shop_" + tabName);
		}
		UpdateItemInList(_itemPackList, tabName);
	}

	/// <summary>
	/// Updates the item in list.
	/// </summary>
	/// <param name="newItemPackList">New item pack list.</param>
	/// <param name="tabName">Tab name.</param>
	private void UpdateItemInList(List<ShopItemPack> newItemPackList, string tabName)
	{
		this.itemListInGridIndex = 0;
		List<ItemPackDetail_Setting> itemListInGrid = new List<ItemPackDetail_Setting>();

		// Each known tab name selects that tab's slot pool.
		if (tabName == "tab01")
		{
			itemListInGrid = itemPackDiamondListInGrid;
		}
		else if (tabName == "tab02")
		{
			itemListInGrid = itemPackPotionListInGrid;
		}
		else if (tabName == "tab03")
		{
			itemListInGrid = itemPackBootsListInGrid;
		}
		else if (tabName == "tab04")
		{
			itemListInGrid = itemPackToolsListInGrid;
		}
		else if (tabName == "tab05")
		{
			itemListInGrid = itemPackEquipmentListInGrid;
		}

		UIPanel panel = null;
		if (shopType == CashShopType.normal)
		{
			// The normal shop's scroll view sits under Cash_Tab_Panel; the diamond shop's sits
			// directly under this object.
			panel = transform.Find("Cash_Tab_Panel/List_BS_Panel/" + tabName + "_Panel/Scroll_View").GetComponent<UIPanel>();
		}
		else if (shopType == CashShopType.diamondShop)
		{
			panel = transform.Find(tabName + "_Panel/Scroll_View").GetComponent<UIPanel>();
		}
		UIGrid grid = panel.transform.Find("UIGrid").GetComponent<UIGrid>();

		// Each pack takes the next pooled or new slot. The pack is copied into a local first so
		// that each click handler captures its own pack; shop id 0 is passed.
		for (int i = 0; i < newItemPackList.Count; i++)
		{
			ItemPackDetail_Setting newItemInGrid = AddItemToListAndGrid(
				newItemPackList[i].getItemPackId().ToString(), itemListInGrid, grid.transform);
			ShopItemPack tempItemPack = newItemPackList[i];
			newItemInGrid.SetPackItemWithShopItemPack(tempItemPack, 
				()=> PreBuyItemPack(tempItemPack, 0));
		}

		// Slots beyond this pass's count are parked under backupList at zero scale. For example,
		// with a pool of 7 and 4 packs, slots 4 to 6 are hidden.
		for (int i = this.itemListInGridIndex; i < itemListInGrid.Count; i++)
		{
			itemListInGrid[i].transform.parent = backupList;
			itemListInGrid[i].transform.localPosition = Vector3.zero;
			itemListInGrid[i].transform.localScale = Vector3.zero;
		}

		grid.enabled = true;

		// Stops any spring motion and resets the panel position and clip offset, so the list
		// starts from its origin.
		if (panel.GetComponent<SpringPanel>() != null)
		{
			panel.GetComponent<SpringPanel>().enabled = false;
		}
		panel.transform.localPosition = new Vector3(0f, 0f, 0f);
		panel.clipOffset = new Vector2(0f, 0f);
		panel.Refresh();
	}

	/// <summary>
	/// Adds the item to list and grid.
	/// </summary>
	/// <returns>The item to list and grid.</returns>
	/// <param name="itemId">Item identifier.</param>
	/// <param name="itemListInGrid">Item list in grid.</param>
	/// <param name="grid">Grid.</param>
	private ItemPackDetail_Setting AddItemToListAndGrid(string itemId, List<ItemPackDetail_Setting> itemListInGrid, Transform grid)
	{
		ItemPackDetail_Setting newItemInGrid;
		// A pooled slot is renamed "ItemPackSlot{index}-{id}", re-parented and rescaled, because
		// parked slots were shrunk to zero. The post-increment returns the current slot and then
		// advances the index.
		if (this.itemListInGridIndex < itemListInGrid.Count)
		{
			itemListInGrid[this.itemListInGridIndex].gameObject.name = "ItemPackSlot" + this.itemListInGridIndex + "-" + itemId.ToString();
			itemListInGrid[this.itemListInGridIndex].transform.parent = grid;
			if (shopType == CashShopType.diamondShop)
			{
				itemListInGrid[this.itemListInGridIndex].transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
			}
			else
			{
				itemListInGrid[this.itemListInGridIndex].transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
			}
			newItemInGrid = itemListInGrid[this.itemListInGridIndex++];
		} 
		else
		{
			// With no spare slot, the prefab is instantiated under the grid, given the same scale
			// and name rules, and added to the pool for reuse.
			GameObject newItemPack = NGUITools.AddChild(grid.gameObject, ITEMPACKSLOT);
			if (shopType == CashShopType.diamondShop)
			{
				newItemPack.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
			}
			else
			{
				newItemPack.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
			}
			newItemPack.name = "ItemPackSlot" + this.itemListInGridIndex++ + "-" + itemId.ToString();

			ItemPackDetail_Setting itemPackDetail = newItemPack.GetComponent<ItemPackDetail_Setting>();
			itemListInGrid.Add(itemPackDetail);
			newItemInGrid = itemPackDetail;
		}
		return newItemInGrid;
	}

	/// <summary>
	/// Temp sets the list of item packs.
	/// </summary>
	/// <param name="tabName">Tab name.</param>
	private void TempSteItemPackList(string tabName)
	{
		// Builds fixed offline lists by tab name. For example, "Diamond" adds 101 with third
		// argument 1, then 102 to 107 with -1.
		_itemPackList = new List<ShopItemPack>();
		if (tabName == "Diamond")
		{
			_itemPackList = new List<ShopItemPack>();
			_itemPackList.Add(new ShopItemPack(101, -1, 1, "cash", 0));
			for (int i = 2; i <= 7; i++)
			{
				_itemPackList.Add(new ShopItemPack(100+i, -1, -1, "cash", 0));
			}
		}
		else if (tabName == "Boot")
		{
			_itemPackList = new List<ShopItemPack>();
			for (int i = 13; i <= 17; i++)
			{
				_itemPackList.Add(new ShopItemPack(200+i, -1, -1, "gem", 0));
			}
		}
		else if (tabName == "Gold")
		{
			_itemPackList = new List<ShopItemPack>();
			for (int i = 1; i <= 5; i++)
			{
				_itemPackList.Add(new ShopItemPack(200+i, -1, -1, "gem", 0));
			}
		}
		else if (tabName == "Tools")
		{
			_itemPackList = new List<ShopItemPack>();
			for (int i = 6; i <= 8; i++)
			{
				_itemPackList.Add(new ShopItemPack(200+i, -1, -1, "gem", 0));
			}
		}
		else if (tabName == "Home")
		{
			_itemPackList = new List<ShopItemPack>();
			_itemPackList.Add(new ShopItemPack(109, -1, 1, "cash", 0));
			_itemPackList.Add(new ShopItemPack(110, -1, 1, "cash", 0));
			_itemPackList.Add(new ShopItemPack(301, -1, 1, "cash", 0));
			_itemPackList.Add(new ShopItemPack(108, -1, 1, "cash", 0));
		}
	}

	private void SelectItemPackListByTabName(string tabName)
	{
		// Keeps the packs for which the item pack manager returns an entry for that id and
		// position key.
		_itemPackList = _allItemPackList.FindAll(
			x=>itemPack_manager.SelectItemPackByIdAndPosition(x.getItemPackId().ToString(), tabName) != null
			);
	}

	#endregion All setting method about item pack in cash shop

	#region Other control methods

	private void UpdateCurrency()
	{
		// Every currency tab is optional; extraDiamondTab is supplied from outside through
		// Set_ExtraDiamondTab.
		if (moneyTab != null)
		{
			moneyTab.SetValue();
		}
		if (diamondTab != null)
		{
			diamondTab.SetValue();
		}
		if (extraDiamondTab != null)
		{
			extraDiamondTab.SetValue();
		}
	}

	private void ShowPopup(string wording)
	{
		// An information popup with no OK callback; the key is turned into message text by
		// Notification_Popup_Message.
		popup_setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(wording), false, false);
		popup_setting.PlayTweenScale(true);
	}

	private void ShowPopupExtra(string wording)
	{
		popup_setting_extra.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(wording), false, false);
		popup_setting_extra.PlayTweenScale(true);
	}

	#endregion Other control methods

	public void CloseDiamondShop()
	{
		Destroy(gameObject);
	}

	public void Set_ExtraDiamondTab(ShowMoneyAndDiamond newExtraDiamondTab)
	{
		extraDiamondTab = newExtraDiamondTab;
	}

	public bool GetFinishShop()
	{
		return isFinishGetItemPackFromShop;
	}

	/// <summary>
	/// Lets other code set purchaseStatus, which the waiting loops and BuyItemPackResult read.
	/// </summary>
	public void SetMonetizePurchaseStatus(string value)
	{
		monetizeManager.purchaseStatus = value;
	}

	public bool CheckMonetizePurchaseStatusSuccess()
	{
		return monetizeManager.purchaseStatus == "success";
	}

	private void SwitchToOfferingShop()
	{
		// When the mode button exists and CashShopMode is 1, the pref is reset to 0 and every
		// UIPlayTween on the button plays forward. shopMode is found only in the Cash_Shop scene,
		// so elsewhere nothing happens.
		int cashShopMode = PlayerPrefs.GetInt("CashShopMode");

		if (shopMode && cashShopMode == 1)
		{
			PlayerPrefs.SetInt("CashShopMode", 0);

			UIPlayTween[] tweens = shopMode.GetComponents<UIPlayTween>();
			foreach (UIPlayTween tween in tweens)
			{
				tween.Play(true);
			}
		}
	}
}
