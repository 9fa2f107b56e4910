/*
 * Runs a collab event shop screen with four parts: dungeon entry, a random draw shop, a trade shop
 * and a collection book of voucher items. Shop data comes from the shop service in a fixed order:
 * send a request, wait in a coroutine until the service's finish flag is set, then copy its
 * current item list. That data feeds UI rows that are built from asset bundle prefabs and kept for
 * reuse. SetShopId must be called first, because it caches every service and manager reference the
 * other methods use. Draws and trades re-fetch their shop after each exchange so that counts stay
 * current. Voucher use is a confirm step followed by a timed reveal.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.pelroFen.chaosSphere.common.networkObject;
using UnityEngine;

public class CollabEventShop_Controller : MonoBehaviour
{
	/// <summary>
	/// Entry i is the number of collection ids read for book i. Entry i-1 is also used as book i's
	/// start offset in collectionIdList.
	/// </summary>
	public int[] collectionIdAmountList;
	/// <summary>
	/// Indexes 0, 1 and 2 are used by the normal, hard and elite entry methods. Each id needs at
	/// least three characters, because its first three become the dungeon id.
	/// </summary>
	public string[] stageGroupIdList;
	/// <summary>
	/// Read in parallel with ownDrawTokenAmountTextList, so it needs at least as many entries as
	/// that label list.
	/// </summary>
	public string[] drawTokenIdList;
	/// <summary>
	/// Read in parallel with ownTradeItemAmountTextList, so it needs at least as many entries as
	/// that label list.
	/// </summary>
	public string[] tradeItemIdList;
	/// <summary>
	/// Flat list of every collection item id. Each book reads a slice of it, using the offsets and
	/// counts in collectionIdAmountList.
	/// </summary>
	public string[] collectionIdList;
	/// <summary>
	/// One label per draw token, filled with the player's owned amount of drawTokenIdList[i].
	/// </summary>
	public List<UILabel> ownDrawTokenAmountTextList;
	public List<UILabel> ownTradeItemAmountTextList;
	/// <summary>
	/// One badge label per collection book, read in order with collectionIdAmountList.
	/// </summary>
	public List<UILabel> collectionNotiTextList;
	/// <summary>
	/// Token slots inside the draw button, one per distinct exchange item. The parent of element 0
	/// carries the draw button's collider.
	/// </summary>
	public List<GameObject> useDrawTokenObjectInButtonList;
	public Dungeon_Detail dungeonDetail;
	public ItemDetail_Setting itemDetail_Equipment;
	public ItemDetail_Setting itemDetail_Other;
	public UIGrid tradeRewardGrid;
	public UIPanel tradeRewardPanel;
	public UISprite revealDrawItem_frame;
	public UISprite revealDrawItem_whiteFade;
	public UISprite revealDrawItem_header;
	public UISprite revealDrawItem_button;

	public UILabel eventShopDurationText;
	public UILabel eventShopNameText;
	public UILabel drawRewardCloseShopTimeText;
	public UILabel revealDrawItem_warning;
	public UILabel collectionNotiAllText;
	public UILabel revealCollectionItem_code;
	public UILabel revealCollectionItem_timer;
	public GameObject drawRewardLevel6PanelParent;
	public GameObject drawRewardLevel5PanelParent;
	public GameObject drawRewardLockPanel;
	public GameObject drawRewardResultPanel;
	public GameObject revealDrawItem_particle;

	public GameObject collectionPanelParent;
	public GameObject collectionWarningPanel;
	public GameObject collectionUsePanel;
	public GameObject revealCollectionItem_frame;
	public GameObject revealCollectionItem_button;
	public GameObject revealCollectionItem_warning;

	/// <summary>
	/// Parking parent for pooled trade rows that the current trade list does not need.
	/// </summary>
	public Transform tradeRewadBackupList;
	/// <summary>
	/// Parking parent for collection items of books that are not being shown.
	/// </summary>
	public Transform collectionBackupList;

	//system
	private ShopSystem_Service shop_service;
	private InventorySystem_Service inventory_service;
	private CharacterManager character_manager;
	private InventoryManager inventory_manager;
	private Game_Time_Manager time_manager;

	private Shop drawShop;
	private Shop tradeShop;

	private Atlas_ItemIcon_Controller atlasItemIcon_controller;
	private GameInstantiateUtility gameInstantiateUtility;
	private PopupPanel_Setting popup_setting;
	private GiftboxNotificationIcon giftBoxNoti;

	/// <summary>
	/// Exchange cost of the first draw item, keyed by item id string, with the amounts of duplicate
	/// ids summed.
	/// </summary>
	private Dictionary<string, int> exchangeItemList;
	/// <summary>
	/// Collection items per book number, built on the first visit to a book and reused when it is
	/// visited again.
	/// </summary>
	private Dictionary<int, List<CollabEventShop_DrawRewardDetail_Setting>> allCollectionList;

	//networkData
	private List<ShopItem> drawItemList;
	private List<ShopItem> tradeRewardItemList;
	private List<Item> drawItemPrototypeList;
	/// <summary>
	/// Pool of trade rows. Entries below tradeRewardListInGridIndex are in use; the rest are
	/// parked.
	/// </summary>
	private List<CollabEventShop_TradeRewardDetail_Setting> tradeRewardListInGrid;
	private List<CollabEventShop_DrawRewardDetail_Setting> drawRewardLevel6;
	private List<CollabEventShop_DrawRewardDetail_Setting> currentCollectionListInGrid;
	/// <summary>
	/// Level 5 reward slots, reused by index across refreshes until updateNewDrawRewardItem forces
	/// a rebuild.
	/// </summary>
	private List<GameObject> drawRewardLevel5;
	private UISprite revealDrawItem_rewardItem;
	private UISprite revealCollectionItem_useItem;
	private GameObject tradeRewardItemPrototype;
	private Collider drawButtonInDrawShop;
	/// <summary>
	/// Handle of the running voucher countdown, kept so that closing the window early can stop it.
	/// </summary>
	private IEnumerator currentRevealCollectionItemCountdown;

	private int tradeShopId;
	private int drawShopId;
	private int tradeRewardListInGridIndex;
	/// <summary>
	/// Book currently shown. It starts at -1, so the first request for any real book differs from
	/// it and builds that book.
	/// </summary>
	private int currentShowCollectionNumeber;
	/// <summary>
	/// Collection item waiting for confirmation. Zero means none is pending.
	/// </summary>
	private int currentUseCollectionItemId;

	private bool isGetComponent;
	/// <summary>
	/// Set by SetShopId and after each trade. It is cleared only once trade items have loaded, so
	/// an empty fetch lets the next SetTradeShopId retry.
	/// </summary>
	private bool isGetNewTradeShop;
	/// <summary>
	/// Tells ShowDrawReward to destroy and rebuild the existing reward slots instead of reusing
	/// them.
	/// </summary>
	private bool updateNewDrawRewardItem;
	/// <summary>
	/// True while the voucher code window is open. It guards CloseUseCollectionItem against closing
	/// twice and ends the countdown loop.
	/// </summary>
	private bool isOpenVoucherCode;

	void GetAllComponent()
	{
		// The lookups run once per instance. Later calls return at once, with the cached
		// references and containers left in place.
		if (!isGetComponent)
		{
			shop_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<ShopSystem_Service>();
			inventory_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<InventorySystem_Service>();
			character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
			inventory_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<InventoryManager>();
			time_manager = GameObject.Find("Game_System_Manager").GetComponent<Game_Time_Manager>();
			gameInstantiateUtility = GameObject.Find("Game_System_Manager").GetComponent<GameInstantiateUtility>();
			atlasItemIcon_controller = GameObject.Find("MainCamera").GetComponent<Atlas_ItemIcon_Controller>();
			popup_setting = GameObject.Find("UI_Root/Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
			giftBoxNoti = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Right_Panel/Button_Inbox").GetComponent<GiftboxNotificationIcon>();

			// The draw button is found through the first token slot's parent, so
			// useDrawTokenObjectInButtonList must contain at least one element.
			drawButtonInDrawShop = useDrawTokenObjectInButtonList[0].transform.parent.GetComponent<Collider>();

			tradeRewardListInGrid = new List<CollabEventShop_TradeRewardDetail_Setting>();
			allCollectionList = new Dictionary<int, List<CollabEventShop_DrawRewardDetail_Setting>>();
			currentCollectionListInGrid = new List<CollabEventShop_DrawRewardDetail_Setting>();
			currentShowCollectionNumeber = -1;
			isGetComponent = true;
		}
	}

	private void ShowPopup(string wording)
	{
		// The wording argument is a result key such as "invalidAmount" or "noItem", turned into
		// display text through the message lookup.
		popup_setting.SettingPopup("", Notification_Popup_Message.CheckMessage(wording), false, false);
		popup_setting.PlayTweenScale(true);
	}

	public void ClosePanel()
	{
	}

	public void EnterNormalDungeon()
	{
		PreEnterDungeon(0);
	}

	public void EnterHardDungeon()
	{
		PreEnterDungeon(1);
	}

	public void EnterEliteDungeon()
	{
		PreEnterDungeon(2);
	}

	public void PreEnterDungeon(int index)
	{
		// The player's current dungeon fields are set before the detail panel is scaled into view
		// and filled.
		EnterDungeon(index);
		dungeonDetail.transform.localScale = Vector3.one;
		dungeonDetail.Set_DungeonDetail();
	}

	private void EnterDungeon(int index)
	{
		string chooseStageGroupId = stageGroupIdList[index];
		// Example: the group id "ABC05" gives dungeon "ABC", stage "ABC05" and sub-stage
		// "ABC0501". Ids shorter than three characters make Substring throw.
		string chooseDungeonId = chooseStageGroupId.Substring(0, 3);
		character_manager.GetCurrentPlayerCharacter()._currentDungeon = chooseDungeonId;
		character_manager.GetCurrentPlayerCharacter()._currentStage = chooseStageGroupId;
		character_manager.GetCurrentPlayerCharacter()._currentSubStage = chooseStageGroupId + "01";
	}

	public void SetShopId(int newShopId)
	{
		GetAllComponent();

		tradeShopId = newShopId;
		// A new shop id marks both the draw rewards and the trade list as stale, so their next
		// display rebuilds them.
		updateNewDrawRewardItem = true;
		isGetNewTradeShop = true;
		SetCollectionNoti();
		shop_service.sendGetAvailableShopList("event", "collab");

		// The lookup reads the shop manager's list as it is right after the request is sent. If no
		// shop has this id, the duration and name labels keep their previous text.
		Shop newTradeShop = shop_service.shop_manager._list.Find(x => x._id == tradeShopId.ToString());
		if (newTradeShop != null)
		{
			// Convert.ToDateTime parses with the current culture and throws FormatException on a
			// string it cannot read.
			System.DateTime endDate = System.Convert.ToDateTime(newTradeShop._endDate);
			eventShopDurationText.text = GameWordingUtility.Get_NormalLocalize("label_eventendon") + " " + endDate.ToString("dd/MM/yyyy");
			eventShopNameText.text = GameWordingUtility.Get_NormalLocalize(newTradeShop._name);
		}
	}

	public void SetDrawShopId()
	{
		drawShop = shop_service.FindCollabEventShop();

		if (drawShop != null)
		{
			// If parsing fails, drawShopId becomes 0. If no shop is found at all, it keeps its
			// previous value.
			int.TryParse(drawShop._id, out drawShopId);
		}

		StartCoroutine(GetDrawShopItem());
	}

	private IEnumerator GetDrawShopItem()
	{
		if (drawShop != null)
		{
			shop_service.sendGetShopItemList(drawShopId, "event", "collab");
			// Polls the service every frame until it reports that the item request has finished.
			yield return new WaitUntil(() => shop_service.Get_FinishGetItem() == true);

			if (shop_service.Get_HaveItemInShop())
			{
				// Unlocking hides both level panels. ShowDrawReward then turns the right one back
				// on.
				LockDrawReward(false);
				drawItemList = new List<ShopItem>();
				drawItemList.AddRange(shop_service.GetCurrentShopItemList());

				drawItemPrototypeList = new List<Item>();
				// The shop's own item list sets which rewards are shown and in what order, while
				// drawItemList supplies the remaining counts.
				drawItemPrototypeList.AddRange(drawShop._itemList);

				SetDrawUI(true);
			}
			else
			{
				// With no items, or no shop, the lock overlay is shown and the draw button's
				// collider is disabled. Token counts are still refreshed, but the reward slots are
				// not.
				LockDrawReward(true);
				SetDrawUI(false);
			}
		}
		else
		{
			LockDrawReward(true);
			SetDrawUI(false);
		}
	}

	private void LockDrawReward(bool isShow)
	{
		drawRewardLockPanel.SetActive(isShow);
		drawButtonInDrawShop.enabled = !isShow;

		if (!isShow)
		{
			drawRewardLevel5PanelParent.SetActive(false);
			drawRewardLevel6PanelParent.SetActive(false);
		}
	}

	private void GetDrawExchangeItemList()
	{
		// Rebuilt on every call, so an empty or missing draw list leaves it empty and
		// ShowDrawToken then hides every token slot.
		exchangeItemList = new Dictionary<string, int>();
		if (drawItemList != null && drawItemList.Count > 0)
		{
			ShopItem shopItem = drawItemList[0];
			ArrayList exchangeItemListInServer = shopItem.getExchangeItemList();
			// Only the first draw item's cost is read. Example: entries (101, 1) and (101, 2) give
			// a single key "101" with value 3.
			for (int i = 0; i <= exchangeItemListInServer.Count - 1; i++)
			{
				ItemAmount newItem = (ItemAmount)exchangeItemListInServer[i];
				if (exchangeItemList.ContainsKey(newItem.getItemId().ToString()))
				{
					exchangeItemList[newItem.getItemId().ToString()] = exchangeItemList[newItem.getItemId().ToString()] + newItem.getAmount();
				}
				else
				{
					exchangeItemList.Add(newItem.getItemId().ToString(), newItem.getAmount());
				}
			}
		}
	}

	private void SetDrawUI(bool isShowAll)
	{
		GetDrawExchangeItemList();
		ShowDrawToken();

		if (isShowAll)
		{
			ShowDrawReward();
		}
	}

	private void ShowDrawToken()
	{
		//data
		for (int i = 0; i < ownDrawTokenAmountTextList.Count; i++)
		{
			int amount = inventory_manager.FindAllItemAmount(drawTokenIdList[i], character_manager.GetCurrentPlayerCharacter()._inventoryItemList);
			ownDrawTokenAmountTextList[i].text = amount.ToString();
		}

		//button
		List<string> exchangeItemNameList = exchangeItemList.Keys.ToList();
		// One slot per distinct exchange item. More exchange items than slots would index past
		// useDrawTokenObjectInButtonList.
		for (int i = 0; i <= exchangeItemNameList.Count - 1; i++)
		{
			UISprite useTokenSprite = useDrawTokenObjectInButtonList[i].transform.Find("Token").GetComponent<UISprite>();
			UILabel useTokenAmountText = useDrawTokenObjectInButtonList[i].transform.Find("Token/Label").GetComponent<UILabel>();

			Item currentItem = atlasItemIcon_controller.Get_ItemWithItemId(exchangeItemNameList[i]);
			// The atlas arrives from an asset bundle later through the callback. The sprite name
			// is set right away and only shows correctly once the atlas is assigned.
			StartCoroutine(atlasItemIcon_controller.SelectItemIconAtlasFromAssetBundle(currentItem, delegate (UIAtlas newAtlas)
			{
				useTokenSprite.atlas = newAtlas;
			}));
			useTokenSprite.spriteName = atlasItemIcon_controller.SelectItemIconSpriteName(currentItem);
			useTokenAmountText.text = exchangeItemList[exchangeItemNameList[i]].ToString();

			useDrawTokenObjectInButtonList[i].SetActive(true);
		}

		// Slots beyond the number of exchange items are hidden, so a cheaper cost shows fewer
		// tokens.
		for (int i = exchangeItemNameList.Count; i <= useDrawTokenObjectInButtonList.Count - 1; i++)
		{
			useDrawTokenObjectInButtonList[i].SetActive(false);
		}
	}

	private void ShowDrawReward()
	{
		if (drawShop._level == "5")
		{
			// On the first call the list is only created. Existing slots are destroyed only on a
			// later call while updateNewDrawRewardItem is set, and that is also the only place the
			// flag is cleared.
			if (drawRewardLevel5 == null)
			{
				drawRewardLevel5 = new List<GameObject>();
			}
			else if (updateNewDrawRewardItem)
			{
				for (int i = 0; i <= drawRewardLevel5.Count - 1; i++)
				{
					Destroy(drawRewardLevel5[i]);
				}

				drawRewardLevel5 = new List<GameObject>();
				updateNewDrawRewardItem = false;
			}
		}
		else if (drawShop._level == "6")
		{
			if (drawRewardLevel6 == null)
			{
				drawRewardLevel6 = new List<CollabEventShop_DrawRewardDetail_Setting>();
			}
			else if (updateNewDrawRewardItem)
			{
				for (int i = 0; i <= drawRewardLevel6.Count - 1; i++)
				{
					Destroy(drawRewardLevel6[i].gameObject);
				}

				drawRewardLevel6 = new List<CollabEventShop_DrawRewardDetail_Setting>();
				updateNewDrawRewardItem = false;
			}
		}

		// One coroutine per reward, all started at once. Each either reuses the slot at its index
		// or loads a new prefab.
		for (int i = 0; i <= drawItemPrototypeList.Count - 1; i++)
		{
			if (drawShop._level == "5")
			{
				StartCoroutine(CreateDrawRewardLevel5Item(drawItemPrototypeList[i]._id, i));
			}
			else if (drawShop._level == "6")
			{
				StartCoroutine(CreateDrawRewardLevel6Item(drawItemPrototypeList[i]._id, i));
			}
		}

		// Any level other than "6" shows the level 5 panel.
		if (drawShop._level == "6")
		{
			drawRewardLevel6PanelParent.SetActive(true);
			drawRewardLevel5PanelParent.SetActive(false);
		}
		else
		{
			drawRewardLevel6PanelParent.SetActive(false);
			drawRewardLevel5PanelParent.SetActive(true);
		}

		System.DateTime endDate = System.Convert.ToDateTime(drawShop._endDate);
		// Only the hour and minute of the shop's end are shown.
		drawRewardCloseShopTimeText.text = GameWordingUtility.Get_NormalLocalize("label_thisdrawend") + " " + endDate.ToString("HH:mm");
	}

	private IEnumerator CreateDrawRewardLevel6Item(string itemId, int index)
	{
		string currentAssetBundleName = "eventdungeonshopreward_prefab_bundle";
		// Level 6 rewards load a prefab named after the item id, so each reward id needs a
		// matching asset in the bundle.
		string currentAssetName = "Event_CollabReward_" + itemId;
		bool isOldItem = false;
		CollabEventShop_DrawRewardDetail_Setting newReward = null;

		// An index inside the existing list reuses that slot. Otherwise a new prefab is created
		// under the level 6 panel.
		if (index < drawRewardLevel6.Count)
		{
			isOldItem = true;
			newReward = drawRewardLevel6[index];
		}
		else
		{
			GameObject tempNewReward = null;
			yield return StartCoroutine(gameInstantiateUtility.CreateObjectWithParentFromAssetbundle(currentAssetBundleName, currentAssetName, drawRewardLevel6PanelParent, delegate (GameObject item)
			{
				tempNewReward = item;
			}));

			if (tempNewReward != null)
			{
				// If the load fails or the prefab lacks the setting component, newReward stays
				// null and nothing is added or positioned.
				newReward = tempNewReward.GetComponent<CollabEventShop_DrawRewardDetail_Setting>();
			}
		}

		if (newReward != null)
		{
			if (!isOldItem)
			{
				drawRewardLevel6.Add(newReward);
			}

			newReward.name = "Event_Reward_" + itemId;
			newReward.SetDrawRewardWithLevel6(GetRemainDrawItemAmount(itemId));

			newReward.transform.localPosition = SetDrawRewardPosition("6", index);
		}
	}

	private IEnumerator CreateDrawRewardLevel5Item(string itemId, int index)
	{
		string currentAssetBundleName = "eventdungeonshopreward_prefab_bundle";
		// All level 5 slots share one generic prefab and are filled with item data by
		// SetDrawRewardLevel5.
		string currentAssetName = "Event_NormalReward_0";
		bool isOldItem = false;
		GameObject newReward = null;

		if (index < drawRewardLevel5.Count)
		{
			isOldItem = true;
			newReward = drawRewardLevel5[index];
		}
		else
		{
			yield return StartCoroutine(gameInstantiateUtility.CreateObjectWithParentFromAssetbundle(currentAssetBundleName, currentAssetName, drawRewardLevel5PanelParent, delegate (GameObject item)
			{
				newReward = item;
			}));
		}

		if (newReward != null)
		{
			newReward.name = "Event_Reward_" + itemId;
			if (!isOldItem)
			{
				drawRewardLevel5.Add(newReward);
			}

			newReward.transform.localScale = Vector3.one;
			SetDrawRewardLevel5(newReward, itemId, GetRemainDrawItemAmount(itemId));
			newReward.transform.localPosition = SetDrawRewardPosition("5", index);
		}
	}

	/// <summary>
	/// Returns 0 when the item is not in the draw list.
	/// </summary>
	private int GetRemainDrawItemAmount(string itemId)
	{
		int remainAmount = 0;
		ShopItem remainItem = drawItemList.Find(x => x.getItemId().ToString() == itemId);
		if (remainItem != null)
		{
			remainAmount = remainItem.getRemainingAmountInServer();
		}
		return remainAmount;
	}

	/// <summary>
	/// With isHideAmount set, the whole Frame child is hidden. The reveal animation uses this, so
	/// the popped item shows no remaining count.
	/// </summary>
	private void SetDrawRewardLevel5(GameObject newReward, string itemId, int remainAmount, bool isHideAmount = false)
	{
		Item currentItem = atlasItemIcon_controller.Get_ItemWithItemId(itemId);

		//reward
		UISprite itemSprite = newReward.transform.Find("Icon").GetComponent<UISprite>();
		StartCoroutine(atlasItemIcon_controller.SelectItemIconAtlasFromAssetBundle(currentItem, delegate (UIAtlas newAtlas)
		{
			itemSprite.atlas = newAtlas;
		}));
		itemSprite.spriteName = atlasItemIcon_controller.SelectItemIconSpriteName(currentItem);

		//slot
		UISprite itemSlotSprite = newReward.transform.GetComponent<UISprite>();
		itemSlotSprite.spriteName = atlasItemIcon_controller.Get_ItemSlotSpriteName(currentItem);

		//frame
		if (isHideAmount)
		{
			newReward.transform.Find("Frame").gameObject.SetActive(false);
		}
		else
		{
			UILabel itemAmountText = newReward.transform.Find("Frame/Amount").GetComponent<UILabel>();
			itemAmountText.text = GameWordingUtility.Get_NormalLocalize("label_amountLeft") + " " + remainAmount;
			itemAmountText.transform.parent.gameObject.SetActive(true);
		}

		//detail
		UIButton itemButton = newReward.GetComponent<UIButton>();
		// Cleared before adding, so a reused slot does not keep the handler from its previous
		// item.
		itemButton.onClick.Clear();
		EventDelegate.Add(itemButton.onClick, delegate
		{
			// The id is parsed when the slot is clicked, so a non-numeric id throws at that point.
			SetCallItemDetail(int.Parse(itemId));
		});
	}

	private Vector3 SetDrawRewardPosition(string shopLevel, int index)
	{
		// Lays items out in a grid: columns step right from firstPosX and rows step down from
		// firstPosY.
		int firstPosX;
		int firstPosY;
		int posXAmount;
		int posXBalance;
		int posYBalance;

		if (shopLevel == "6")
		{
			firstPosX = -165;
			firstPosY = 75;
			posXAmount = 2;
			posXBalance = 330;
			posYBalance = 115;
		}
		else
		{
			firstPosX = -220;
			firstPosY = 50;
			posXAmount = 3;
			posXBalance = 220;
			posYBalance = 170;
		}
		// Level 6 uses two columns: index 3 gives x = -165 + 1 * 330 = 165 and y = 75 - 115 * 1 =
		// -40. Level 5 uses three columns: index 4 gives x = -220 + 1 * 220 = 0 and y = 50 - 170 *
		// 1 = -120.
		return new Vector3(firstPosX + (index % posXAmount) * posXBalance, firstPosY - posYBalance * Mathf.FloorToInt(index / posXAmount), 0);
	}

	public void DrawItem()
	{
		string chooseItemSituation;
		if (drawItemList != null && drawItemList.Count > 0)
		{
			// Every draw uses the first draw item's cost, the same cost shown on the button
			// tokens.
			chooseItemSituation = CheckHaveExchangeItem(drawItemList[0].getExchangeItemList());
		}
		else
		{
			chooseItemSituation = "invalidItemId";
		}

		if (chooseItemSituation == "success")
		{
			// The untyped ArrayList from the server item is copied into a typed list for the
			// exchange request.
			ArrayList tempExchangeItemList = drawItemList[0].getExchangeItemList();
			List<ItemAmount> tempExchangeItemAmountList = new List<ItemAmount>();
			for (int i = 0; i <= tempExchangeItemList.Count - 1; i++)
			{
				ItemAmount tempItem = (ItemAmount)tempExchangeItemList[i];
				tempExchangeItemAmountList.Add(tempItem);
			}

			StartCoroutine(DrawItemProcess(tempExchangeItemAmountList));
		}
		else
		{
			ShowPopup(chooseItemSituation);
		}
	}

	private IEnumerator DrawItemProcess(List<ItemAmount> tempExchangeItemAmountList)
	{
		shop_service.sendExchangeRandomItem(drawShopId, tempExchangeItemAmountList, "collab");
		yield return new WaitUntil(() => shop_service.Get_FinishExchangeRandomItem() == true);
		// The inbox badge is refreshed once the exchange finishes, whether or not a reward came
		// back. With a null reward, no reveal runs.
		giftBoxNoti.ShowNotiIcon();
		ItemAmount randomItemReward = shop_service.GetCurrentExchangeRandomItem();
		if (randomItemReward != null)
		{
			StartCoroutine(RevealDrawRewardItem(randomItemReward.getItemId().ToString(), drawShop._level));
		}
	}

	private IEnumerator CreateRevealDrawRewardItem(string itemId, string shopLevel)
	{
		string currentAssetBundleName = "eventdungeonshopreward_prefab_bundle";
		string currentAssetName = "Event_NormalReward_0";

		if (shopLevel == "6")
		{
			// Level 6 reveals use the item-specific prefab. Every other level uses the generic
			// slot prefab.
			currentAssetName = "Event_CollabReward_" + itemId;
		}

		GameObject newReward = null;
		yield return StartCoroutine(gameInstantiateUtility.CreateObjectWithParentFromAssetbundle(currentAssetBundleName, currentAssetName, drawRewardResultPanel, delegate (GameObject item)
		{
			newReward = item;
		}));

		if (newReward != null)
		{
			newReward.name = "Reveal_Reward_" + itemId;

			if (shopLevel == "6")
			{
				CollabEventShop_DrawRewardDetail_Setting rankSetting = newReward.GetComponent<CollabEventShop_DrawRewardDetail_Setting>();
				rankSetting.SetDrawRewardEffect();
			}
			else
			{
				newReward.transform.localScale = Vector3.one;
				SetDrawRewardLevel5(newReward, itemId, GetRemainDrawItemAmount(itemId), true);
			}

			newReward.transform.localPosition = Vector3.zero;

			// The reveal and close sequences animate the root UISprite stored here. If the load
			// fails, the field keeps whatever it held before.
			revealDrawItem_rewardItem = newReward.GetComponent<UISprite>();
		}
	}

	private IEnumerator RevealDrawRewardItem(string itemId, string shopLevel)
	{
		// Waits for the prefab to exist before touching revealDrawItem_rewardItem.
		yield return StartCoroutine(CreateRevealDrawRewardItem(itemId, shopLevel));

		if (shopLevel == "5")
		{
			// The white flash matches the reward's shape: 114 by 114 for a level 5 slot, and 352
			// by 114 for any other level.
			revealDrawItem_whiteFade.width = 114;
			revealDrawItem_whiteFade.height = 114;
		}
		else
		{
			revealDrawItem_whiteFade.width = 352;
			revealDrawItem_whiteFade.height = 114;
		}

		// Every reveal element starts hidden or at zero scale, so repeated draws replay the full
		// sequence.
		revealDrawItem_frame.alpha = 0;
		revealDrawItem_whiteFade.transform.localScale = new Vector3(2.5f, 2.5f, 1);
		revealDrawItem_whiteFade.alpha = 0;
		revealDrawItem_warning.gameObject.SetActive(false);
		revealDrawItem_rewardItem.alpha = 0;
		revealDrawItem_header.transform.localScale = new Vector3(0, 0, 1);
		revealDrawItem_button.transform.localScale = new Vector3(0, 0, 1);

		//start
		TweenAlpha.Begin(revealDrawItem_frame.gameObject, 0.1f, 1);

		// Timeline: the frame fades in, then after 0.2 s the flash appears and shrinks from 2.5
		// toward 1.8. After another 0.2 s the particle and shake run for 2.2 s, so the item pops
		// about 2.6 s after the start.
		yield return new WaitForSeconds(0.2f);

		//cracked
		TweenAlpha.Begin(revealDrawItem_whiteFade.gameObject, 0.1f, 1);
		TweenScale.Begin(revealDrawItem_whiteFade.gameObject, 2f, new Vector3(1.8f, 1.8f, 1));

		yield return new WaitForSeconds(0.2f);

		//effect
		Instantiate(revealDrawItem_particle, new Vector3(-5.375732f, 6.571875f, -0.88f), Quaternion.identity);//particle
		iTween.ShakePosition(revealDrawItem_whiteFade.gameObject, iTween.Hash("amount", new Vector3(0.1f, 0.1f, 0f), "time", 2.2f));

		yield return new WaitForSeconds(2.2f);

		//reveal
		iTween.ScaleTo(revealDrawItem_whiteFade.gameObject, iTween.Hash("scale", new Vector3(2.4f, 2.4f, 1), "time", 0.15f, "easetype", iTween.EaseType.easeOutBack));
		iTween.ScaleTo(revealDrawItem_rewardItem.gameObject, iTween.Hash("scale", new Vector3(2.4f, 2.4f, 1), "time", 0.15f, "easetype", iTween.EaseType.easeOutBack));
		TweenAlpha.Begin(revealDrawItem_whiteFade.gameObject, 0.1f, 0);
		// A zero-length color tween makes the reward fully opaque at once as the flash fades.
		TweenColor.Begin(revealDrawItem_rewardItem.gameObject, 0f, new Color(1, 1, 1, 1));

		if (shopLevel == "6")
		{
			// The warning label is shown only for level 6 rewards.
			revealDrawItem_warning.gameObject.SetActive(true);
			TweenAlpha.Begin(revealDrawItem_warning.gameObject, 0.1f, 1);
		}

		//button
		iTween.ScaleTo(revealDrawItem_header.gameObject, iTween.Hash("scale", new Vector3(1.2f, 1.2f, 1), "time", 0.1f, "easetype", iTween.EaseType.easeOutBack));
		iTween.ScaleTo(revealDrawItem_button.gameObject, iTween.Hash("scale", new Vector3(1.5f, 1.5f, 1), "time", 0.1f, "easetype", iTween.EaseType.easeOutBack));
	}

	public void CloseDrawItemReward()
	{
		StartCoroutine(CloseDrawItemProcess());
	}

	private IEnumerator CloseDrawItemProcess()
	{
		// Fades reward and warning first, then frame, header and button, each step given 0.2 s
		// before the next.
		TweenColor.Begin(revealDrawItem_rewardItem.gameObject, 0.1f, new Color(1, 1, 1, 0));
		TweenAlpha.Begin(revealDrawItem_warning.gameObject, 0.1f, 0f);

		yield return new WaitForSeconds(0.2f);

		TweenAlpha.Begin(revealDrawItem_frame.gameObject, 0.1f, 0);
		iTween.ScaleTo(revealDrawItem_header.gameObject, iTween.Hash("scale", new Vector3(0, 0, 1), "time", 0.1f, "easetype", iTween.EaseType.easeInBack));
		iTween.ScaleTo(revealDrawItem_button.gameObject, iTween.Hash("scale", new Vector3(0, 0, 1), "time", 0.1f, "easetype", iTween.EaseType.easeInBack));

		yield return new WaitForSeconds(0.2f);

		Destroy(revealDrawItem_rewardItem.gameObject);
		// Re-fetches the draw shop, so remaining counts and owned tokens reflect the draw just
		// made.
		SetDrawShopId();
	}

	private string CheckHaveExchangeItem(ArrayList checkExchangeItemList)
	{
		string checkResult = "success";
		// Returns "invalidAmount" at the first item the player owns fewer of than required. An
		// empty list returns "success".
		for (int i = 0; i <= checkExchangeItemList.Count - 1; i++)
		{
			ItemAmount checkExchangeItem = (ItemAmount)checkExchangeItemList[i];
			if (inventory_manager.FindAllItemAmount(checkExchangeItem.getItemId().ToString(), character_manager.GetCurrentPlayerCharacter()._inventoryItemList) < checkExchangeItem.getAmount())
			{
				checkResult = "invalidAmount";
				break;
			}
		}

		return checkResult;
	}

	public void SetTradeShopId()
	{
		// Does nothing unless the trade data is marked stale. This avoids re-requesting and
		// rebuilding the list on every call.
		if (isGetNewTradeShop)
		{
			tradeShop = shop_service.FindShopById(tradeShopId);
			if (tradeShop != null)
			{
				StartCoroutine(GetTradeShopItem());
			}
		}
	}

	private IEnumerator GetTradeShopItem()
	{
		shop_service.sendGetShopItemList(tradeShopId, "event", "collab");
		yield return new WaitUntil(() => shop_service.Get_FinishGetItem() == true);

		if (shop_service.Get_HaveItemInShop())
		{
			isGetNewTradeShop = false;
			tradeRewardItemList = new List<ShopItem>();
			tradeRewardItemList.AddRange(shop_service.GetCurrentShopItemList());
			SetTradeUI();
		}
	}

	private void SetTradeUI()
	{
		ShowTradeItem();
		StartCoroutine(ShowTradeReward());
	}

	private void ShowTradeItem()
	{
		for (int i = 0; i < ownTradeItemAmountTextList.Count; i++)
		{
			int amount = inventory_manager.FindAllItemAmount(tradeItemIdList[i], character_manager.GetCurrentPlayerCharacter()._inventoryItemList);
			ownTradeItemAmountTextList[i].text = amount.ToString();
		}
	}

	private IEnumerator ShowTradeReward()
	{
		if (tradeRewardItemPrototype == null)
		{
			yield return StartCoroutine(CreateTradeRewardItemPrototype());
		}

		tradeRewardListInGridIndex = 0;
		// Each item claims the next pooled row, or a new one, through
		// AddTradeRewardItemToListAndGrid. tradeRewardListInGridIndex counts the rows in use.
		for (int i = 0; i < tradeRewardItemList.Count; i++)
		{
			CollabEventShop_TradeRewardDetail_Setting rewardDetail = AddTradeRewardItemToListAndGrid();
			rewardDetail.Init(atlasItemIcon_controller);

			// Declared inside the loop, so each row's trade and detail callbacks capture their own
			// item id.
			int tradeItemId = tradeRewardItemList[i].getItemId();
			// _exchangeItemAmountList is read at the same index as _itemList. Items not found
			// there default to a cost of 1.
			int exchangeItemIndex = tradeShop._itemList.FindIndex(x => x._id == tradeItemId.ToString());
			int exchangeItemAmount = 1;
			if (exchangeItemIndex != -1)
			{
				exchangeItemAmount = tradeShop._exchangeItemAmountList[exchangeItemIndex];
			}

			rewardDetail.SetTradeItemWithShopItem(tradeRewardItemList[i], exchangeItemAmount, delegate
			{
				TradeItem(tradeItemId);
			}, delegate
			{
				SetCallItemDetail(tradeItemId);
			}
			);
		}

		// Rows left over from a longer earlier list are parked under the backup transform instead
		// of destroyed.
		for (int i = tradeRewardListInGridIndex; i <= tradeRewardListInGrid.Count - 1; i++)
		{
			tradeRewardListInGrid[i].transform.parent = tradeRewadBackupList;
			tradeRewardListInGrid[i].transform.localPosition = Vector3.zero;
		}

		// Enabling the grid lets it lay out the new rows. The panel position and clip offset are
		// then reset, scrolling the list back to its top.
		tradeRewardGrid.enabled = true;
		tradeRewardPanel.transform.localPosition = new Vector3(tradeRewardPanel.transform.localPosition.x, -120, tradeRewardPanel.transform.localPosition.z);
		tradeRewardPanel.clipOffset = new Vector2(tradeRewardPanel.clipOffset.x, 2.5f);
	}

	private IEnumerator CreateTradeRewardItemPrototype()
	{
		string currentAssetBundleName = "eventdungeonshopreward_prefab_bundle";
		string currentAssetName = "Event_TradingReward_0";

		// Loads the prefab once, without placing it in the scene. Rows are then cloned from it
		// with NGUITools.AddChild.
		yield return StartCoroutine(gameInstantiateUtility.LoadObjectFromAssetbundle(currentAssetBundleName, currentAssetName, delegate (GameObject item)
		{
			tradeRewardItemPrototype = item;
		}));
	}

	private CollabEventShop_TradeRewardDetail_Setting AddTradeRewardItemToListAndGrid()
	{
		CollabEventShop_TradeRewardDetail_Setting rewardDetail;
		// Reuses a pooled row when one is free, moving it back under the grid. The post-increment
		// advances the in-use count in both branches.
		if (tradeRewardListInGridIndex < tradeRewardListInGrid.Count)
		{
			tradeRewardListInGrid[tradeRewardListInGridIndex].gameObject.name = "TradeItemReward-" + tradeRewardListInGridIndex;
			tradeRewardListInGrid[tradeRewardListInGridIndex].transform.parent = tradeRewardGrid.transform;
			rewardDetail = tradeRewardListInGrid[tradeRewardListInGridIndex++];
		}
		else
		{
			GameObject itemObject = NGUITools.AddChild(tradeRewardGrid.gameObject, tradeRewardItemPrototype);
			// New rows are scaled to 0.76, matching the size the grid expects.
			itemObject.transform.localScale = new Vector3(0.76f, 0.76f, 1);
			itemObject.name = "TradeItemReward-" + tradeRewardListInGridIndex++;
			rewardDetail = itemObject.GetComponent<CollabEventShop_TradeRewardDetail_Setting>();
			tradeRewardListInGrid.Add(rewardDetail);
		}

		return rewardDetail;
	}

	public void TradeItem(int tradeItemId)
	{
		string chooseItemSituation = "success";
		// A trade for an id that is not in the current list gives "invalidItemId" without checking
		// the inventory.
		ShopItem chooseShopItem = tradeRewardItemList.Find(x => x.getItemId() == tradeItemId);
		if (chooseShopItem != null)
		{
			chooseItemSituation = CheckHaveExchangeItem(chooseShopItem.getExchangeItemList());
		}
		else
		{
			chooseItemSituation = "invalidItemId";
		}

		if (chooseItemSituation == "success")
		{
			StartCoroutine(TradeItemProcess(tradeItemId));
		}
		else
		{
			ShowPopup(chooseItemSituation);
		}
	}

	private IEnumerator TradeItemProcess(int tradeItemId)
	{
		// Each trade requests exactly one unit of the chosen item.
		ItemAmount tempItem = new ItemAmount(tradeItemId, 1);
		shop_service.sendExchangeItem(new List<ItemAmount>() { tempItem }, tradeShopId, "collab");
		yield return new WaitUntil(() => shop_service.Get_FinishExchangeItem() == true);

		// The success popup shows once the exchange reports finished. The list is then marked
		// stale and fetched again.
		ShowPopup("buySuccess_giftbox");
		isGetNewTradeShop = true;
		giftBoxNoti.ShowNotiIcon();
		SetTradeShopId();
	}

	public void SetCallItemDetail(int itemId)
	{
		// The equipment panel decides the item type. Non-equipment items use the other panel.
		ItemDetail_Setting.ItemType itemType = itemDetail_Equipment.ChooseItemTypeWithNotSet(itemId.ToString());

		if (itemType == ItemDetail_Setting.ItemType.Other)
		{
			itemDetail_Other.Set_ItemDetailWithItemId(itemId.ToString());
			// The 0.01 s tween is close to an instant move to the panel's on-screen spot.
			TweenPosition.Begin(itemDetail_Other.gameObject, 0.01f, new Vector3(-170, -100, 0));
		}
		else
		{
			itemDetail_Equipment.Set_ItemDetailWithItemId(itemId.ToString());
			TweenPosition.Begin(itemDetail_Equipment.gameObject, 0.01f, new Vector3(-170, 5, 0));
		}
	}

	private void SetCollectionNoti()
	{
		// The badge for all collection items is hidden when the player owns none of them.
		int stampSum = GetSumOwnItemAmountFromItemIdList(collectionIdList, 0, collectionIdList.Length);
		collectionNotiAllText.transform.parent.gameObject.SetActive(stampSum != 0);
		collectionNotiAllText.text = stampSum.ToString();

		// Example: with amounts {4, 4}, book 0 sums ids 0 to 3 and book 1 starts at offset 4 and
		// sums ids 4 to 7.
		for (int i = 0; i <= collectionNotiTextList.Count - 1; i++)
		{
			int startIndex;
			if (i == 0)
			{
				startIndex = 0;
			}
			else
			{
				startIndex = collectionIdAmountList[i - 1];
			}

			int eachStampSum = GetSumOwnItemAmountFromItemIdList(collectionIdList, startIndex, collectionIdAmountList[i]);
			collectionNotiTextList[i].transform.parent.gameObject.SetActive(eachStampSum != 0);
			collectionNotiTextList[i].text = eachStampSum.ToString();
		}
	}

	private int GetSumOwnItemAmountFromItemIdList(string[] itemIdList, int startIndex, int amount)
	{
		int sum = 0;
		// An amount of 0 gives 0. A range past the end of itemIdList throws
		// IndexOutOfRangeException.
		for (int i = startIndex; i <= startIndex + amount - 1; i++)
		{
			sum += inventory_manager.FindAllItemAmount(itemIdList[i], character_manager.GetCurrentPlayerCharacter()._inventoryItemList);
		}
		return sum;
	}

	public void ChooseCollection(GameObject buttonObj)
	{
		// Takes the digits after the word "Collection" in the button's name. Example:
		// "Btn_Collection3" gives "3", which shows book index 2.
		int nameLength = buttonObj.name.IndexOf("Collection") + "Collection".Length;
		string chooseCollectionNumberString = buttonObj.name.Substring(nameLength, buttonObj.name.Length - nameLength);
		int chooseCollectionNumber = 0;
		// A name with nothing after the word gives number 0, so book index -1. A non-numeric
		// suffix makes int.Parse throw.
		if (chooseCollectionNumberString != string.Empty)
		{
			chooseCollectionNumber = int.Parse(chooseCollectionNumberString);
		}

		ShowCollectionInBook(chooseCollectionNumber - 1);
	}

	public void UseCollectionItem(string itemId)
	{
		currentUseCollectionItemId = int.Parse(itemId);
		// Only shows the confirmation panel. The item is used later, in ConfirmUseCollectionItem.
		TweenAlpha.Begin(collectionWarningPanel, 0.05f, 1);
	}

	public void ConfirmUseCollectionItem()
	{
		string chooseItemSituation;
		string selectInvId = string.Empty;
		if(currentUseCollectionItemId != 0)
		{
			ItemAmount checkNeedItem = new ItemAmount(currentUseCollectionItemId, 1);
			// Requires at least one of the item. Then an inventory slot holding it must be found,
			// and an empty slot id gives "noItem".
			chooseItemSituation = CheckHaveExchangeItem(new ArrayList() { checkNeedItem });
			if (chooseItemSituation == "success")
			{
				selectInvId = inventory_manager.FindInvSlotWithItemIdInInventory(currentUseCollectionItemId.ToString());
				if(selectInvId == string.Empty)
				{
					chooseItemSituation = "noItem";
				}
			}
		}
		else
		{
			chooseItemSituation = "invalidItemId";
		}


		if (chooseItemSituation == "success")
		{
			StartCoroutine(UseCollectionItemProcess(selectInvId));
		}
		else
		{
			ShowPopup(chooseItemSituation);
		}
	}

	private IEnumerator UseCollectionItemProcess(string selectInvId)
	{
		// The voucher is used by inventory slot id, not by item id.
		inventory_service.sendUseItemVoucher(int.Parse(selectInvId));
		yield return new WaitUntil(() => inventory_service.Get_FinishUseVoucher() == true);
		// An empty code means nothing is revealed, and the pending item id is kept.
		if(inventory_service.Get_VoucherCode() != string.Empty)
		{
			// The item id is passed by value before the field is reset to 0, so the reveal still
			// receives the used item.
			StartCoroutine(RevealUseCollectionItem(currentUseCollectionItemId, inventory_service.Get_VoucherCode()));
			currentUseCollectionItemId = 0;
		}
	}

	private IEnumerator CreateRevealCollectionItem(string itemId)
	{
		string currentAssetBundleName = "eventdungeonshopreward_prefab_bundle";
		string currentAssetName = "Event_CollabReward_" + itemId;

		GameObject newReward = null;
		yield return StartCoroutine(gameInstantiateUtility.CreateObjectWithParentFromAssetbundle(currentAssetBundleName, currentAssetName, collectionUsePanel, delegate (GameObject item)
		{
			newReward = item;
		}));

		if (newReward != null)
		{
			newReward.name = "Reveal_CollectionItem_" + itemId;
			CollabEventShop_DrawRewardDetail_Setting rankSetting = newReward.GetComponent<CollabEventShop_DrawRewardDetail_Setting>();
			rankSetting.SetDrawRewardEffect();
			newReward.transform.localPosition = Vector3.zero;
			revealCollectionItem_useItem = newReward.GetComponent<UISprite>();
		}
	}

	private IEnumerator RevealUseCollectionItem(int itemId, string voucherCode)
	{
		yield return StartCoroutine(CreateRevealCollectionItem(itemId.ToString()));

		revealCollectionItem_code.text = voucherCode;

		//reveal
		iTween.ScaleTo(revealCollectionItem_frame, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.3f, "easetype", iTween.EaseType.easeOutQuint));
		yield return new WaitForSeconds(0.3f);

		TweenAlpha.Begin(revealCollectionItem_useItem.gameObject, 0.2f, 1);
		TweenAlpha.Begin(revealCollectionItem_code.transform.parent.gameObject, 0.2f, 1);
		TweenAlpha.Begin(revealCollectionItem_warning, 0.2f, 1);
		TweenAlpha.Begin(revealCollectionItem_timer.gameObject, 0.2f, 1);
		TweenAlpha.Begin(revealCollectionItem_button, 0.2f, 1);
		TweenScale.Begin(revealCollectionItem_button, 0.1f, new Vector3(1, 1, 1));
		// The flag is set before the countdown starts, because the countdown loop runs only while
		// it is true.
		isOpenVoucherCode = true;
		currentRevealCollectionItemCountdown = RevealCollectionItemCountdown();
		StartCoroutine(currentRevealCollectionItemCountdown);
	}

	IEnumerator RevealCollectionItemCountdown()
	{
		// Ten minutes, counted in real seconds so that Time.timeScale does not affect it. Example:
		// 125 seconds left shows "02:05".
		int timer = 600;
		while (timer > 0 && isOpenVoucherCode)
		{
			revealCollectionItem_timer.text = string.Format(GameWordingUtility.Get_NormalLocalize("label_windowClosedIn") + " {0:D2}:{1:D2}", Mathf.FloorToInt(timer / 60), timer % 60);
			yield return new WaitForSecondsRealtime(1f);
			timer--;
		}
		// Runs when the timer reaches zero. If the window was already closed, the flag is false
		// and the call does nothing.
		CloseUseCollectionItem();
	}

	public void CloseUseCollectionItem()
	{
		if (isOpenVoucherCode)
		{
			isOpenVoucherCode = false;
			StartCoroutine(CloseUseCollectionItemProcess());
			// Stops the countdown so it cannot call close again later.
			if (currentRevealCollectionItemCountdown != null)
			{
				StopCoroutine(currentRevealCollectionItemCountdown);
				currentRevealCollectionItemCountdown = null;
			}
		}
	}

	IEnumerator CloseUseCollectionItemProcess()
	{
		TweenAlpha.Begin(revealCollectionItem_useItem.gameObject, 0.2f, 0);
		TweenAlpha.Begin(revealCollectionItem_code.transform.parent.gameObject, 0.2f, 0);
		TweenAlpha.Begin(revealCollectionItem_warning, 0.2f, 0);
		TweenAlpha.Begin(revealCollectionItem_timer.gameObject, 0.2f, 0);
		TweenScale.Begin(revealCollectionItem_button, 0.1f, new Vector3(0, 0, 1));

		yield return new WaitForSeconds(0.2f);

		iTween.ScaleTo(revealCollectionItem_frame, iTween.Hash("scale", new Vector3(1, 0, 1), "time", 0.3f, "easetype", iTween.EaseType.easeInQuint));

		yield return new WaitForSeconds(0.4f);

		// After the window closes, the used item's object is destroyed. The badges and current
		// book page are then refreshed to show the smaller counts.
		Destroy(revealCollectionItem_useItem.gameObject);
		SetCollectionNoti();
		// Passing the current book number takes the same-book branch, which only refreshes counts.
		ShowCollectionInBook(currentShowCollectionNumeber);
	}

	private void ShowCollectionInBook(int chooseCollectionNumber)
	{
		// Switching books parks the shown items and brings in the target book's cached items, or
		// creates them on its first visit. Re-selecting the same book only refreshes counts.
		if (currentShowCollectionNumeber != chooseCollectionNumber)
		{
			currentShowCollectionNumeber = chooseCollectionNumber;
			for (int i = 0; i < currentCollectionListInGrid.Count; i++)
			{
				currentCollectionListInGrid[i].transform.parent = collectionBackupList;
				currentCollectionListInGrid[i].transform.localPosition = Vector3.zero;
			}

			if (allCollectionList.ContainsKey(chooseCollectionNumber))
			{
				currentCollectionListInGrid = allCollectionList[chooseCollectionNumber];
				SetCurrentCollectionDetail();
			}
			else
			{
				// The list is registered before its items load. Each CreateCollectionItem
				// coroutine adds its item when its own prefab is ready.
				allCollectionList.Add(chooseCollectionNumber, new List<CollabEventShop_DrawRewardDetail_Setting>());
				int startIndex;
				if (chooseCollectionNumber == 0)
				{
					startIndex = 0;
				}
				else
				{
					startIndex = collectionIdAmountList[chooseCollectionNumber - 1];
				}

				for (int i = 0; i <= collectionIdAmountList[chooseCollectionNumber] - 1; i++)
				{
					// Book k reads collectionIdAmountList[k] ids starting at the offset given by
					// entry k-1.
					StartCoroutine(CreateCollectionItem(collectionIdList[startIndex + i], i, allCollectionList[chooseCollectionNumber]));
				}
				currentCollectionListInGrid = allCollectionList[chooseCollectionNumber];
			}
		}
		else
		{
			SetCurrentCollectionDetail();
		}
	}

	private void SetCurrentCollectionDetail()
	{
		int startIndex;
		if (currentShowCollectionNumeber == 0)
		{
			startIndex = 0;
		}
		else
		{
			startIndex = collectionIdAmountList[currentShowCollectionNumeber - 1];
		}

		// Reapplies parent, grid position, owned amount and use callback to every item. This
		// brings parked items back and shows current counts.
		for (int i = 0; i <= currentCollectionListInGrid.Count - 1; i++)
		{
			// Each iteration captures its own itemId, so every item's use callback targets its own
			// item.
			string itemId = collectionIdList[startIndex + i];
			int itemAmount = inventory_manager.FindAllItemAmount(itemId, character_manager.GetCurrentPlayerCharacter()._inventoryItemList);

			currentCollectionListInGrid[i].transform.parent = collectionPanelParent.transform;
			currentCollectionListInGrid[i].transform.localPosition = SetCollectionItemPosition(i);
			currentCollectionListInGrid[i].SetDrawRewardCoupon(itemAmount, delegate
			{
				UseCollectionItem(itemId);
			});
		}
	}

	private IEnumerator CreateCollectionItem(string itemId, int index, List<CollabEventShop_DrawRewardDetail_Setting> newCollectionList)
	{
		string currentAssetBundleName = "eventdungeonshopreward_prefab_bundle";
		string currentAssetName = "Event_CollabReward_" + itemId;
		CollabEventShop_DrawRewardDetail_Setting newReward = null;
		GameObject tempNewReward = null;

		yield return StartCoroutine(gameInstantiateUtility.CreateObjectWithParentFromAssetbundle(currentAssetBundleName, currentAssetName, collectionPanelParent, delegate (GameObject item)
		{
			tempNewReward = item;
		}));

		if (tempNewReward != null)
		{
			newReward = tempNewReward.GetComponent<CollabEventShop_DrawRewardDetail_Setting>();
			newCollectionList.Add(newReward);
			tempNewReward.name = "Event_Reward_" + itemId;
			newReward.SetDrawRewardCoupon(inventory_manager.FindAllItemAmount(itemId, character_manager.GetCurrentPlayerCharacter()._inventoryItemList), delegate
			{
				UseCollectionItem(itemId);
			});

			// Placed in the book grid by its index in the book, not by its load order.
			newReward.transform.localPosition = SetCollectionItemPosition(index);
		}
	}

	private Vector3 SetCollectionItemPosition(int index)
	{
		int firstPosX = -165;
		int firstPosY = 95;
		int posXAmount = 2;
		int posXBalance = 330;
		int posYBalance = 115;

		// Two columns starting at (-165, 95), spaced 330 across and 115 down. Example: index 2
		// gives x = -165 and y = 95 - 115 = -20.
		return new Vector3(firstPosX + (index % posXAmount) * posXBalance, firstPosY - posYBalance * Mathf.FloorToInt(index / posXAmount), 0);
	}
}
