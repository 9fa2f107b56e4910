/*
 * Bridges the shop screens and the game server's shop, cash-shop and common message systems. A
 * controller calls a send method, which shows the loading overlay, records context such as the
 * current shop id, shop type and event type, clears the matching finish flag, and sends a request
 * tagged with the current player character's id. Server replies arrive on the listener callbacks
 * registered in initialize. These update character and user data through the manager objects, pass
 * results to whichever controller was registered through its setter, and hide the overlay.
 * Controllers poll the Get_Finish* flags to learn that a reply has arrived, and cash purchases
 * keep their progress in PlayerPrefs until the server confirms or cancels them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using com.pelroFen.chaosSphere.common;
using com.pelroFen.chaosSphere.client.messageHandler;
using com.pelroFen.chaosSphere.client.messageHandler.shopSystem;
using com.pelroFen.chaosSphere.client.messageHandler.cashShopSystem;
using com.pelroFen.chaosSphere.client.messageHandler.commonSystem;

/// <summary>
/// All public manager fields must be assigned before any send method or callback runs, because
/// every request parses the player character id from character_manager.
/// </summary>
public class ShopSystem_Service : MonoBehaviour
{
    #region Easy Access

    /// <summary>
    /// Used only by onExchangeRandomItemBc, to queue the announcement text it builds.
    /// </summary>
    public Game_Notification_Manager gameNotiManager;
    /// <summary>
    /// Receives gem totals, changed gift lists and the Plutus-day lookup for cash item packs.
    /// </summary>
    public UserDataManager user_manager;
    /// <summary>
    /// Supplies the current player character, whose _id is parsed as an int for every request and
    /// whose gold, medal and inventory are overwritten from replies.
    /// </summary>
    public CharacterManager character_manager;
    /// <summary>
    /// Static shop table; a lookup result of 0 is treated as "not found" by GetCashShopId and
    /// GetNormalShopId.
    /// </summary>
    public ShopManager shop_manager;
    /// <summary>
    /// Resolves broadcast item ids to names and levels for announcements.
    /// </summary>
    public ItemManager item_manager;

	#endregion

	#region NetworkPart

	//NetworkPart
	private com.pelroFen.chaosSphere.client.NetworkManager nwMgr;

    /// <summary>
    /// Each handler and listener pair is fetched from the network singleton in initialize. Handlers
    /// send requests, and listeners deliver replies to the callbacks registered there.
    /// </summary>
    private ShopSystemHandler ssh;
    private ShopSystemListener ssl;

    private CashShopSystemHandler cssh;
    private CashShopSystemListener cssl;

    private CommonSystemHandler cmh;
    private CommonSystemListener cml;

    //-----------------------------

    private PopupPanel_Setting Popup_Setting;

    /// <summary>
    /// Controllers are assigned through the Set* methods below. Several callbacks call into them
    /// without a null check, so the matching controller must be registered before its reply
    /// arrives.
    /// </summary>
    private Shop_Controller shop_controller;
    private All_Inventory_Controller inventory_controller;
    private Alchemy_Controller alchemy_controller;
    private Craft_Controller craft_controller;
    private CashShop_Controller cashShop_controller;

    private EventShop_Controller eventShop_controller;
    /// <summary>
    /// Receives the available event shop id list when an event shop list is requested with an empty
    /// event type.
    /// </summary>
    private Event_Controller eventShop_button;

    private Special_Dungeon_TradeItem specialDungeonTradeItem_controller;
    private CollabEventShop_Controller collabEventShop_controller;

    /// <summary>
    /// Collects item packs across every shop in the list for the "pop_up" shop type. It is
    /// recreated on each successful non-empty shop list reply.
    /// </summary>
    private List<com.pelroFen.chaosSphere.common.networkObject.ShopItemPack> currentShopItemPackList;
    /// <summary>
    /// Collects items across every shop for the "item" shop type. For "event" it is replaced with
    /// the latest shop's items.
    /// </summary>
    private List<com.pelroFen.chaosSphere.common.networkObject.ShopItem> currentShopItemList;
    /// <summary>
    /// Holds the shop ids from the last non-empty available-shop reply and stays null until one
    /// arrives. FindShopByLevel, FindShopById and the chained item-list requests read it.
    /// </summary>
    private List<int> currentShopIdList;

    /// <summary>
    /// Maps an item pack id to the first shop it was seen in. Later shops with the same pack do not
    /// overwrite the entry, and this class never clears it.
    /// </summary>
    private Dictionary<int, int> itemPackIdWithShopIdList;

    /// <summary>
    /// Maps a shop id to the remaining time from that shop's most recent item-list reply.
    /// </summary>
    private Dictionary<int, int> shopIdWithRemainingTime;
    /// <summary>
    /// The last collab random exchange result. It is set to null after a failed exchange.
    /// </summary>
    private com.pelroFen.chaosSphere.common.networkObject.ItemAmount currentExchangeRandomItem;

    /// <summary>
    /// Default shop for requests given shop id 0, and the shop that an item-list reply is recorded
    /// under. sendGetShopItemList and onGetAvailabelShopList update it.
    /// </summary>
    private int currentShopId;
    /// <summary>
    /// Position in currentShopIdList of the next shop to request while chaining item-list requests.
    /// A new list resets it to 0, and each successful item-list reply advances it by one.
    /// </summary>
    private int currentShopIdListIndex;
    /// <summary>
    /// Item pack of the latest gem or cash purchase or reservation. onBuyItemPackWithCashRs reads
    /// it for the Plutus-day check.
    /// </summary>
    private int currentItemPackId;
    
    /// <summary>
    /// Gift id taken from the first changed gift of an auto-get cash purchase. It is 0 until such a
    /// purchase succeeds.
    /// </summary>
    private long autoGetItemGiftId;

    /// <summary>
    /// Chooses how the list and item replies are routed: "item", "pvp", "costume", "event", "cash"
    /// or "pop_up".
    /// </summary>
    private string currentShopType;
    /// <summary>
    /// Sub-route for event shops and exchanges. The code checks for empty, "trading", "collab" and
    /// "specialdungeon".
    /// </summary>
    private string currentShopEventType;
    /// <summary>
    /// Empty while a reservation is pending. It becomes "success" or the server's failure
    /// description.
    /// </summary>
    private string reserveItemPackResult;

    /// <summary>
    /// Cleared only by sendBuyItem and set only by a successful gold purchase.
    /// </summary>
    private bool finishSendBuyItem;

    /// <summary>
    /// Each of these flags is cleared by its send method and set when the reply arrives, on success
    /// or failure unless noted in the callback.
    /// </summary>
    private bool finishGetShop;
    private bool finishGetItem;
    private bool finishExchangeItem;
    private bool finishExchangeRandomItem;

    /// <summary>
    /// Set per cash purchase. When it is true, the first changed gift's id is stored for
    /// Get_GiftId.
    /// </summary>
    private bool isAutoGetItem;
    /// <summary>
    /// True after any successful item-list reply and false after a failed one.
    /// </summary>
    private bool haveItemInShop;

    #endregion

    #region initialize constructor

    /// <summary>
    /// initialize registers the callbacks before the dictionaries exist. This is harmless only
    /// because the dictionaries are first touched by an item-list reply, which cannot arrive within
    /// this same call.
    /// </summary>
    void Start()
    {
        initialize();

        itemPackIdWithShopIdList = new Dictionary<int, int>();
        shopIdWithRemainingTime = new Dictionary<int, int>();
    }

    /// <summary>
    /// The casts assume the network manager returns these concrete types for each enum value. Each
    /// set call points a listener's callback at a method of this instance.
    /// </summary>
    public void initialize()
    {
		nwMgr = com.pelroFen.chaosSphere.client.NetworkManager.getSingleton();

		ssh = (ShopSystemHandler) nwMgr.getSystemHandler(SystemHandlerType.SHOP_SYSTEM_HANDLER);
		ssl = (ShopSystemListener) nwMgr.getSystemListener(SystemListenerType.SHOP_SYSTEM_LISTENER);

        cssh = (CashShopSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.CASH_SHOP_SYSTEM_HANDLER);
        cssl = (CashShopSystemListener)nwMgr.getSystemListener(SystemListenerType.CASH_SHOP_SYSTEM_LISTENER);

        cmh = (CommonSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.COMMON_SYSTEM_HANDLER);
        cml = (CommonSystemListener)nwMgr.getSystemListener(SystemListenerType.COMMON_SYSTEM_LISTENER);

        // Shop system replies: shop list, shop items, gold and medal purchases, exchange and sell.
        ssl.setOnGetAvailableShopList(new ShopSystemListener.OnGetAvailableShopList(onGetAvailabelShopList));
        ssl.setOnGetShopItemListRs(new ShopSystemListener.OnGetShopItemListRs(onGetShopItemRs));
        ssl.setOnBuyItemWithGoldRs(new ShopSystemListener.OnBuyItemWithGoldRs(onBuyItemWithGoldRs));
        ssl.setOnBuyItemWithMedalRs(new ShopSystemListener.OnBuyItemWithMedalRs(onBuyItemWithMedalRs));
        ssl.setOnExchangeItemRs(new ShopSystemListener.OnExchangeItemRs(onExchangeItemRs));
        ssl.setOnSellItemRs(new ShopSystemListener.OnSellItemRs(onSellItemRs));

        // Rs answers this client's own random exchange. Bc carries another player's result, which
        // is turned into an announcement.
        ssl.setOnExchangeRandomItemRs(new ShopSystemListener.OnExchangeRandomItemRs(onExchangeRandomItemRs));
        ssl.setOnExchangeRandomItemBc(new ShopSystemListener.OnExchangeRandomItemBc(onExchangeRandomItemBc));

        // Cash-shop replies for gem purchases of items, packs and missing ingredients, and for
        // real-money pack purchases.
        cssl.setOnBuyItemWithGemRs(new CashShopSystemListener.OnBuyItemWithGemRs(onBuyItemWithGemRs));
        cssl.setOnBuyItemPackWithGemRs(new CashShopSystemListener.OnBuyItemPackWithGemRs(onBuyItemPackWithGemRs));
        cssl.setOnBuyItemPackWithCashRs(new CashShopSystemListener.OnBuyItemPackWithCashRs(onBuyItemPackWithCashRs));
        cssl.setOnBuyLackIngredientWithGemRs(new CashShopSystemListener.OnBuyLackIngredientWithGemRs(onBuyLackIngredientWithGemRs));

        // Reservation and cancellation of cash item packs, which work with the
        // BuyItemPackWithCashProcess_* PlayerPrefs keys.
        cssl.setOnReserveCashItemPackRs(new CashShopSystemListener.OnReserveCashItemPackRs(onReserveCashItemPack));
        cssl.setOnCancelBuyCashItemRs(new CashShopSystemListener.OnCancelBuyCashItemRs(onCancelBuyCashItemRs));

        //others
        cml.setOnClientLogMessageRs(new CommonSystemListener.OnClientLogMessageRs(onSendLogMessageRs));
    }

    /// <summary>
    /// A value of 1 shows the overlay, and any other value hides it.
    /// </summary>
    void Loading(int value)
    {   
        GameSceneUtility.CallLoading((value == 1) ? true : false);
    }

    #endregion

    #region Public - For controller to get

    /// <summary>
    /// Looks up the shop that owns a pack in the static table and falls back to currentShopId when
    /// the table returns 0. For example, if pack 42 is unmapped and currentShopId is 3, the result
    /// is 3.
    /// </summary>
    public int GetCashShopId(int checkItemPackId)
    {
        int shopId;

        shopId = shop_manager.Get_ShopIdWithItemPackId(checkItemPackId.ToString());

        if(shopId == 0)
        {
            shopId = currentShopId;
        }
        return shopId;
    }

    /// <summary>
    /// Same fallback as GetCashShopId, keyed by item id instead of item pack id.
    /// </summary>
    public int GetNormalShopId(int checkItemId)
    {
        int shopId;
        
        shopId = shop_manager.Get_ShopIdWithItemId(checkItemId.ToString());
        
        if(shopId == 0)
        {
            shopId = currentShopId;
        }
        
        return shopId;
    }

    /// <summary>
    /// Callers should first wait for Get_FinishExchangeRandomItem, because the value is null before
    /// any collab exchange succeeds and after a failed one.
    /// </summary>
    public com.pelroFen.chaosSphere.common.networkObject.ItemAmount GetCurrentExchangeRandomItem()
    {
        return currentExchangeRandomItem;
    }

    /// <summary>
    /// Collab event shops are the listed shops whose level string is "5" or "6".
    /// </summary>
    public Shop FindCollabEventShop()
    {
        return FindShopByLevel(new List<string>() { "5", "6" });
    }

    /// <summary>
    /// Walks currentShopIdList in order and stops at the first table shop whose id matches and
    /// whose _level is in levelList. For example, with ids [10, 20], shop 10 at level "1" and shop
    /// 20 at level "5", the list {"5","6"} returns shop 20. It returns null when nothing matches.
    /// </summary>
    public Shop FindShopByLevel(List<string> levelList)
    {
        Shop shop = null;
        
        for (int i = 0; shop == null && i < currentShopIdList.Count; i++)
        {
            shop = shop_manager._list.Find(x => x._id == (currentShopIdList[i].ToString()) && levelList.Contains(x._level));
        }

        return shop;
    }

    /// <summary>
    /// Returns a shop only if it appeared in the last available-shop list, even when the static
    /// table has it.
    /// </summary>
    public Shop FindShopById(int shopId)
    {
        Shop shop = null;

        if (currentShopIdList.Contains(shopId))
        {
            shop = shop_manager._list.Find(x => x._id == (shopId.ToString()));
        }
        return shop;
    }

    /// <summary>
    /// Returns the list object itself, so the caller sees later AddRange calls and replacements
    /// only if it fetches it again.
    /// </summary>
    public List<com.pelroFen.chaosSphere.common.networkObject.ShopItem> GetCurrentShopItemList()
    {
        return currentShopItemList;
    }

    //Getter receive
    public bool Get_HaveItemInShop()
    {
        return haveItemInShop;
    }

    public long Get_GiftId()
    {
        return autoGetItemGiftId;
    }
    
    /// <summary>
    /// Lets controllers reset or force the flag they are polling.
    /// </summary>
    public void Set_FinishGetItem(bool newValue)
    {
        finishGetItem = newValue;
    }

    public void Set_FinishGetShop(bool newValue)
    {
        finishGetShop = newValue;
    }

    public string Get_ReserveItemPackResult()
    {
        return reserveItemPackResult;
    }

    public bool Get_FinishExchangeRandomItem()
    {
        return finishExchangeRandomItem;
    }

    public bool Get_FinishExchangeItem()
    {
        return finishExchangeItem;
    }

    public bool Get_FinishGetItem()
    {
        return finishGetItem;
    }

    public bool Get_FinishGetShop()
    {
        return finishGetShop;
    }

    public bool Get_FinishBuyItem()
    {
        return finishSendBuyItem;
    }

    /// <summary>
    /// Returns 0 for a shop that has had no item-list reply, which cannot be told apart from a real
    /// remaining time of 0.
    /// </summary>
    public int Get_RemainingTimeWithShopId(int shopId)
    {
        if (shopIdWithRemainingTime.ContainsKey(shopId))
        {
            return shopIdWithRemainingTime[shopId];
        }
        return 0;
    }

    /// <summary>
    /// Returns the live dictionary, not a copy.
    /// </summary>
    public Dictionary<int, int> Get_CurrentItemPackIdWithShopIdList()
    {
        return itemPackIdWithShopIdList;
    }
    
    public List<int> Get_CurrentShopIdList()
    {
        return currentShopIdList;
    }

    public int Get_CurrentShopId()
    {
        return currentShopId;
    }

    //Setter Class Controller
	public void SetCollabEventShopController(CollabEventShop_Controller newTrade)
	{
		collabEventShop_controller = newTrade;
	}
    public void SetSpecialDungeonTradeItemController(Special_Dungeon_TradeItem newTrade)
    {
        specialDungeonTradeItem_controller = newTrade;
    }
    
    public void SetCraftController(Craft_Controller newShop)
    {
        craft_controller = newShop;
    }

    public void SetAlchemyController(Alchemy_Controller newShop)
    {
        alchemy_controller = newShop;
    }

    public void SetInventoryController(All_Inventory_Controller newInventory)
    {
        inventory_controller = newInventory;
    }

    public void SetShopController(Shop_Controller newShop)
    {
        shop_controller = newShop;
    }

    public void SetCashShopController(CashShop_Controller newShop)
    {
        cashShop_controller = newShop;
    }

    public void SetEventShopController(EventShop_Controller newShop)
    {
        eventShop_controller = newShop;
    }

    public void SetEventShopButton(Event_Controller newShop)
    {
        eventShop_button = newShop;
    }

    //Special Setter

    public void SetCurrentShopId(int shopId)
    {
        currentShopId = shopId;
    }

    /// <summary>
    /// Fixes currentShopId to 7101. sendBuyLackIngredientWithGem and the shop-id-0 fallbacks then
    /// use that value.
    /// </summary>
    public void SetMaterialShopId()
    {
        currentShopId = 7101;
    }
    #endregion

    #region send Command : For Other classes to send

    /// <summary>
    /// Shop and event type are stored before sending because onGetAvailabelShopList routes on them.
    /// With the default empty eventType, an "event" list is handed to eventShop_button.
    /// </summary>
    public void sendGetAvailableShopList(string shopType, string eventType = "")
    {
        Loading(1);
        finishGetShop = false;
        currentShopType = shopType;
        currentShopEventType = eventType;

		ssh.sendGetAvailableShopList(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), shopType);

    }

    /// <summary>
    /// Used by the callbacks to request the next shop in a chain while the overlay from the first
    /// request is still showing. It leaves the shop and event type unchanged.
    /// </summary>
    public void sendGetShopItemList(int shopId)
    {
        finishGetItem = false;
        currentShopId = shopId;

		ssh.sendGetShopItemList(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), shopId);
    }

    /// <summary>
    /// Entry point for asking for one shop's items directly. It sets the type context that
    /// onGetShopItemRs routes on.
    /// </summary>
    public void sendGetShopItemList(int shopId,string shopType,string eventType)
    {
        Loading(1);
        finishGetItem = false;
        currentShopId = shopId;
        currentShopType = shopType;
        currentShopEventType = eventType;

		ssh.sendGetShopItemList(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), shopId);
    }

    /// <summary>
    /// An empty or "trading" event type makes onExchangeItemRs notify the event shop controller.
    /// </summary>
    public void sendExchangeItem(List<com.pelroFen.chaosSphere.common.networkObject.ItemAmount> exchangeItemList, int shopId, string newEventType = "")
    {
        Loading(1);
        finishExchangeItem = false;
        currentShopEventType = newEventType;

		ssh.sendExchangeItem(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), shopId, exchangeItemList);
    }

    /// <summary>
    /// No finish flag is used; onSellItemRs reports the result to a controller chosen by the
    /// current scene name.
    /// </summary>
    public void sendSellItem(List<com.pelroFen.chaosSphere.common.networkObject.InventoryAmount> sellItemList)
    {
        Loading(1);

		ssh.sendSellItem(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), sellItemList);
    }

    /// <summary>
    /// A shopId of 0 means "use currentShopId". This is the only purchase path that clears
    /// finishSendBuyItem.
    /// </summary>
    public void sendBuyItem(List<com.pelroFen.chaosSphere.common.networkObject.ItemAmount> buyItemList, int shopId)
    {
        Loading(1);
        finishSendBuyItem = false;
        if (shopId == 0)
        {
            shopId = currentShopId;
        }
		ssh.sendBuyItemWithGold(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), shopId, buyItemList);
    }

    /// <summary>
    /// Sends shopId exactly as given, with no 0 fallback.
    /// </summary>
    public void sendBuyItemWithMedal(List<com.pelroFen.chaosSphere.common.networkObject.ItemAmount> buyItemList, int shopId)
    {
        Loading(1);
		ssh.sendBuyItemWithMedal(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), shopId, buyItemList);
    }

    public void sendBuyItemWithGem(List<com.pelroFen.chaosSphere.common.networkObject.ItemAmount> buyItemList, int shopId)
    {
        Loading(1);
		cssh.sendBuyItemWithGem(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), shopId, buyItemList);
    }

    /// <summary>
    /// A shopId of 0 is resolved through GetCashShopId. The pack id is remembered for the reply.
    /// </summary>
    public void sendBuyItemPackWithGem(int itemPackId, int shopId)
    {
        Loading(1);
        if (shopId == 0)
        {
            shopId = GetCashShopId(itemPackId);
        }
        currentItemPackId = itemPackId;
		cssh.sendBuyItemPackWithGem(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), shopId, itemPackId);
    }

    /// <summary>
    /// The five PlayerPrefs keys record the purchase as "buy" with character, pack, shop and
    /// receipt before sending. They stay until onBuyItemPackWithCashRs succeeds or a cancel
    /// succeeds, and the RecipeIdValue key holds the receipt id.
    /// </summary>
    public void sendBuyItemPackWithCash(int itemPackId, string receiptId, int shopId, bool autoGetItem = false)
    {
        Loading(1);
        if (shopId == 0)
        {
            shopId = GetCashShopId(itemPackId);
        }
        currentItemPackId = itemPackId;
        isAutoGetItem = autoGetItem;

        PlayerPrefs.SetString("BuyItemPackWithCashProcess_Status", "buy");
        PlayerPrefs.SetString("BuyItemPackWithCashProcess_CharacterIdValue", character_manager.GetCurrentPlayerCharacter()._id);
        PlayerPrefs.SetInt("BuyItemPackWithCashProcess_ItemPackIdValue", itemPackId);
        PlayerPrefs.SetInt("BuyItemPackWithCashProcess_ShopIdValue", shopId);
        PlayerPrefs.SetString("BuyItemPackWithCashProcess_RecipeIdValue", receiptId);

		cssh.sendBuyItemPackWithCash(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), shopId, itemPackId, receiptId);
    }

    /// <summary>
    /// Uses currentShopId, so the caller must set it first, for example through SetMaterialShopId
    /// or SetCurrentShopId.
    /// </summary>
    public void sendBuyLackIngredientWithGem(List<com.pelroFen.chaosSphere.common.networkObject.ItemAmount> buyItemList)
    {
        Loading(1);
        cssh.sendBuyLackIngredientWithGem(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), currentShopId, buyItemList);
    }

    /// <summary>
    /// An event type of "specialdungeon" or "collab" decides where onExchangeRandomItemRs delivers
    /// the won item.
    /// </summary>
    public void sendExchangeRandomItem(int shopId, List<com.pelroFen.chaosSphere.common.networkObject.ItemAmount> buyItemList, string newEventType)
    {
        Loading(1);
        finishExchangeRandomItem = false;
        currentShopEventType = newEventType;

		ssh.sendExchangeRandomItem(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), shopId, buyItemList);
    }

    /// <summary>
    /// The empty result marks the reservation as pending. The stored pack and shop ids let
    /// onReserveCashItemPack cancel an existing reservation; no receipt key is written on this
    /// path.
    /// </summary>
    public void sendReserveItem(int itemPackId, int shopId)
    {
        Loading(1);
        reserveItemPackResult = string.Empty;
        if (shopId == 0)
        {
            shopId = GetCashShopId(itemPackId);
        }
        currentItemPackId = itemPackId;

        PlayerPrefs.SetString("BuyItemPackWithCashProcess_Status", "reserve");
        PlayerPrefs.SetString("BuyItemPackWithCashProcess_CharacterIdValue", character_manager.GetCurrentPlayerCharacter()._id);
        PlayerPrefs.SetInt("BuyItemPackWithCashProcess_ItemPackIdValue", itemPackId);
        PlayerPrefs.SetInt("BuyItemPackWithCashProcess_ShopIdValue", shopId);
        
		cssh.sendReserveCashItemPack(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), shopId, itemPackId);
    }

    /// <summary>
    /// A shopId of 0 is resolved the same way as in the purchase methods. A successful reply
    /// deletes the PlayerPrefs purchase keys.
    /// </summary>
    public void sendCancelReserveItem(int itemPackId, int shopId)
    {
        Loading(1);
        if (shopId == 0)
        {
            shopId = GetCashShopId(itemPackId);
        }
        
		cssh.sendCancelReserveCashItemPack(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), shopId, itemPackId);
    }

    /// <summary>
    /// Fire-and-forget: the reply is only logged by onSendLogMessageRs.
    /// </summary>
    public void sendClientLogMessageButton(string log)
    {
        cmh.sendClientLogMessage(log);
    }
    #endregion

    #region ListenFunction

    /// <summary>
    /// On success, finishGetShop becomes true before any item requests start, so callers that need
    /// items must also wait for finishGetItem.
    /// </summary>
    void onGetAvailabelShopList(bool result, string description, List<int> shopIdList)
    {
        if (result)
        {
            finishGetShop = true;
            if (shopIdList.Count > 0)
            {
                // A new non-empty list restarts the chain at its first shop and empties both
                // accumulators.
                currentShopIdListIndex = 0;
                currentShopIdList = shopIdList;
                currentShopId = shopIdList[0];
                currentShopItemPackList = new List<com.pelroFen.chaosSphere.common.networkObject.ShopItemPack>();
                currentShopItemList = new List<com.pelroFen.chaosSphere.common.networkObject.ShopItem>();
                // For event shops with no event type, the id list goes to the event button
                // coroutine. With an event type set, nothing more is requested here, and the
                // caller picks a shop itself.
                if (currentShopType == "event")
                {
                    if (currentShopEventType == string.Empty)
                    {
                        StartCoroutine(eventShop_button.GetEventShopResult(shopIdList));
                    }
                    else
                    {
                        Loading(0);
                    }
                }
                else
                {
                    // Example: type "item" with ids [11, 12] requests shop 11 here, and
                    // onGetShopItemRs then requests 12 before delivering the combined list.
                    sendGetShopItemList(currentShopId);
                }
            }
            else
            {
                // An empty list still ends the wait: event button lookups receive 0, pvp shops
                // receive an empty item list, and other types set finishGetItem.
                if (currentShopType == "event")
                {
                    if (currentShopEventType == string.Empty)
                    {
                        eventShop_button.GetEventShopResult(0);
                    }
                    else
                    {
                        Loading(0);
                    }
                }
                else if (currentShopType == "pvp")
                {
                    shop_controller.Set_BuyItemList(new List<com.pelroFen.chaosSphere.common.networkObject.ShopItem>(), currentShopId);
                    Loading(0);
                }
                else
                {
                    finishGetItem = true;
                    Loading(0);
                }
            }            
        }
        else
        {
            // A failure shows the server message in the shared popup and sets finishGetShop so
            // pollers stop waiting.
            addLog("GetAvailabelShopList fail:" + description);
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
            finishGetShop = true;
            Loading(0);
        }
    }

    /// <summary>
    /// currentShopId still names the shop this reply answers, because sendGetShopItemList set it
    /// just before sending.
    /// </summary>
    void onGetShopItemRs(bool result, string description, int remainingTime, List<com.pelroFen.chaosSphere.common.networkObject.ShopItem> shopItemList, List<com.pelroFen.chaosSphere.common.networkObject.ShopItemPack> shopItemPackList)
    {
        if (result)
        {
            haveItemInShop = true;
            // Advanced before routing, so the index now points at the next shop to request.
            currentShopIdListIndex++;

            // Overwrites an existing entry, because Dictionary.Add would throw on a key that is
            // already present.
            if (shopIdWithRemainingTime.ContainsKey(currentShopId))
            {
                shopIdWithRemainingTime[currentShopId] = remainingTime;
            }
            else
            {
                shopIdWithRemainingTime.Add(currentShopId, remainingTime);
            }

            // "item" and "pop_up" collect every listed shop. For example, with ids [11, 12, 13],
            // the index reaches 1 and 2 while shops 12 and 13 are requested, and at 3 it equals
            // Count, so the combined result is delivered.
            if (currentShopType == "item")
            {
                currentShopItemList.AddRange(shopItemList);

                if (currentShopIdListIndex < currentShopIdList.Count)
                {
                    sendGetShopItemList(currentShopIdList[currentShopIdListIndex]);
                }
                else
                {
                    // The combined list is labelled with the last shop requested.
                    shop_controller.Set_BuyItemList(currentShopItemList, currentShopId);
                    Loading(0);
                    finishGetItem = true;
                }
            }
            else if (currentShopType == "pvp" || currentShopType == "costume")
            {
                shop_controller.Set_BuyItemList(shopItemList, currentShopId);
                Loading(0);
                finishGetItem = true;
            }
            else if (currentShopType == "event")
            {
                // Event shops keep only this shop's items. Only "trading" pushes them to the
                // controller; other event types read them through GetCurrentShopItemList once
                // finishGetItem is true.
                currentShopItemList = new List<com.pelroFen.chaosSphere.common.networkObject.ShopItem>();
                currentShopItemList.AddRange(shopItemList);
                if (currentShopEventType == "trading")
                {
                    eventShop_controller.Set_EventItemList(currentShopItemList);
                }
                finishGetItem = true;
                Loading(0);
            }
            else if (currentShopType == "cash")
            {
                // Cash shops deliver one shop's packs and record each new pack's shop for later
                // lookups.
                cashShop_controller.Set_ItemPackList(shopItemPackList);
                foreach (com.pelroFen.chaosSphere.common.networkObject.ShopItemPack itemPack in shopItemPackList)
                {
                    if (!itemPackIdWithShopIdList.ContainsKey(itemPack.getItemPackId()))
                    {
                        itemPackIdWithShopIdList.Add(itemPack.getItemPackId(), currentShopId);
                    }
                }
                Loading(0);
                finishGetItem = true;
            }
            else if (currentShopType == "pop_up")
            {
                // Pop-up packs accumulate until the last listed shop has answered.
                currentShopItemPackList.AddRange(shopItemPackList);
                foreach (com.pelroFen.chaosSphere.common.networkObject.ShopItemPack itemPack in shopItemPackList)
                {
                    if (!itemPackIdWithShopIdList.ContainsKey(itemPack.getItemPackId()))
                    {
                        itemPackIdWithShopIdList.Add(itemPack.getItemPackId(), currentShopId);
                    }
                }

                if (currentShopIdListIndex < currentShopIdList.Count)
                {
                    sendGetShopItemList(currentShopIdList[currentShopIdListIndex]);
                }
                else
                {
                    cashShop_controller.Set_ItemPackList(currentShopItemPackList);
                    Loading(0);
                    finishGetItem = true;
                }
            }
        }
        else
        {
            // The flags are set before the popup so pollers stop waiting. Collab event shops skip
            // the popup, leaving haveItemInShop false for the caller to check.
            finishGetItem = true;
            haveItemInShop = false;
            if (currentShopType == "event" && currentShopEventType == "collab")
            {
                //do Nothing
            }
            else
            {
                Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
                Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
                Popup_Setting.PlayTweenScale(true);
            }
            Loading(0);
        }
    }

    /// <summary>
    /// The server's gold total replaces the stored value as a string. The changed inventory list is
    /// wrapped in an ArrayList for the character manager.
    /// </summary>
    void onBuyItemWithGoldRs(bool result, string description, int currentGold, List<com.pelroFen.chaosSphere.common.networkObject.Inventory> changedInventoryList)
    {
        if (result)
        {
            // finishSendBuyItem becomes true only on success; a failure shows the popup instead.
            finishSendBuyItem = true;
            character_manager.GetCurrentPlayerCharacter()._gold = currentGold.ToString();
			character_manager.editPlayerCharacterInventoryWithChangedInventoryList(new ArrayList(changedInventoryList));
            shop_controller.BuyOrSellItemResult();
        }
        else
        {
            addLog("BuyItemRs fail:" + description);
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }
        Loading(0);
    }

    /// <summary>
    /// Medal purchases deliver their items as gifts, so the user's gift list is updated, not the
    /// inventory.
    /// </summary>
    void onBuyItemWithMedalRs(bool result, string description, int currentMedal, List<com.pelroFen.chaosSphere.common.networkObject.Gift> changedGiftList)
    {
        if (result)
        {
            character_manager.GetCurrentPlayerCharacter()._pvpMedal = currentMedal.ToString();
            user_manager.editUserGiftWithChangedGiftList(changedGiftList);
            shop_controller.BuyOrSellItemResult();
        }
        else
        {
            addLog("BuyItemWithMedalRs fail:" + description);
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }
        Loading(0);
    }

    /// <summary>
    /// Exchanged items can change both the inventory and the gifts. finishExchangeItem is set
    /// whether or not the exchange succeeded.
    /// </summary>
    void onExchangeItemRs(bool result, string description, List<com.pelroFen.chaosSphere.common.networkObject.Inventory> changedInventoryList, List<com.pelroFen.chaosSphere.common.networkObject.Gift> changedGiftList)
    {
        if (result)
        {
			character_manager.editPlayerCharacterInventoryWithChangedInventoryList(new ArrayList(changedInventoryList));
            user_manager.editUserGiftWithChangedGiftList(changedGiftList);
            
            if(currentShopEventType == string.Empty || currentShopEventType == "trading")
            {
                eventShop_controller.ExchangeItemResult();
            }
        }
        else
        {
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }
        finishExchangeItem = true;
        Loading(0);
    }

    /// <summary>
    /// The result is routed by scene name, with "Shop" going to the shop controller and "Status"
    /// going to the inventory controller. In other scenes only the character data is updated.
    /// </summary>
    void onSellItemRs(bool result, string description, int currentGold, List<com.pelroFen.chaosSphere.common.networkObject.Inventory> changedInventoryList)
    {
        if (result)
        {
            character_manager.GetCurrentPlayerCharacter()._gold = currentGold.ToString();
			character_manager.editPlayerCharacterInventoryWithChangedInventoryList(new ArrayList(changedInventoryList));
            if (GameSceneUtility.GetCurrentSceneName() == "Shop")
            {
                shop_controller.BuyOrSellItemResult();
            }
            else if (GameSceneUtility.GetCurrentSceneName() == "Status")
            {
                inventory_controller.SellInventoryItemResult();
            }
        }
        else
        {
            addLog("SellItemRs fail:" + description);
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }
        Loading(0);
    }

    /// <summary>
    /// In the "Alchemy" scene the alchemy controller gets the result, and in any other scene the
    /// shop controller does.
    /// </summary>
    void onBuyItemWithGemRs(bool result, string description, int currentGem, List<com.pelroFen.chaosSphere.common.networkObject.Gift> changedGiftList)
    {
        if (result)
        {
            user_manager.editGemAmount(currentGem);
            user_manager.editUserGiftWithChangedGiftList(changedGiftList);
            if (GameSceneUtility.GetCurrentSceneName() == "Alchemy")
            {
                alchemy_controller.PrepareAlchemyResult(result);
            }
            else
            {
                shop_controller.BuyOrSellItemResult();
            }
        }
        else
        {
            addLog("BuyItemWithGemRs fail,description= "+description);
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
            // On failure, a registered alchemy controller is told regardless of the current scene.
            if (alchemy_controller != null)
            {
                alchemy_controller.PrepareAlchemyResult(result);
            }
        }
        Loading(0);
    }

    /// <summary>
    /// On success, the cash shop controller runs its result coroutine tagged "gem".
    /// </summary>
    void onBuyItemPackWithGemRs(bool result, string description, int currentGem, List<com.pelroFen.chaosSphere.common.networkObject.Gift> changedGiftList)
    {
        if (result)
        {
            user_manager.editGemAmount(currentGem);
            user_manager.editUserGiftWithChangedGiftList(changedGiftList);

            StartCoroutine(cashShop_controller.BuyItemPackResult("gem"));
        }
        else
        {
            addLog("BuyItemPackWithGemRs fail,description= " + description);
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }
        Loading(0);
    }

    /// <summary>
    /// Success removes all five purchase keys, so no stored purchase remains. The Plutus-day return
    /// value is passed on as an alert flag.
    /// </summary>
    void onBuyItemPackWithCashRs(bool result, string description, List<com.pelroFen.chaosSphere.common.networkObject.Gift> changedGiftList)
    {
        if (result)
        {
            PlayerPrefs.DeleteKey("BuyItemPackWithCashProcess_Status");
            PlayerPrefs.DeleteKey("BuyItemPackWithCashProcess_CharacterIdValue");
            PlayerPrefs.DeleteKey("BuyItemPackWithCashProcess_ItemPackIdValue");
            PlayerPrefs.DeleteKey("BuyItemPackWithCashProcess_ShopIdValue");
            PlayerPrefs.DeleteKey("BuyItemPackWithCashProcess_RecipeIdValue");

			bool checkPlutusDayAlert = user_manager.SetPlutusDayWithItemPackId(currentItemPackId);

            // The gift id is taken only when auto-get was requested and at least one gift changed.
            if (isAutoGetItem == true && changedGiftList.Count > 0)
            {
                autoGetItemGiftId = (int)changedGiftList[0].getGiftId();
            }
            user_manager.editUserGiftWithChangedGiftList(changedGiftList);

            if (cashShop_controller != null)
            {
                StartCoroutine(cashShop_controller.BuyItemPackResult("cash", checkPlutusDayAlert));
            }
        }
        else
        {
            addLog("BuyItemPackWithCashRs fail,description= " + description);
			// Failures other than "internalError" are reported to a registered cash shop
			// controller as a "fail" purchase status through the normal result coroutine.
			// "internalError" shows the popup instead, and the PlayerPrefs keys are kept on both
			// failure paths.
			if(description != "internalError")
			{
				if (cashShop_controller != null) 
				{
					bool checkPlutusDayAlert = user_manager.SetPlutusDayWithItemPackId(currentItemPackId);
					cashShop_controller.SetMonetizePurchaseStatus("fail");
					StartCoroutine (cashShop_controller.BuyItemPackResult ("cash", checkPlutusDayAlert));
				}
			}
			else
			{
	            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
	            Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
	            Popup_Setting.PlayTweenScale(true);
			}
        }
        Loading(0);
    }

    /// <summary>
    /// The result goes to the alchemy controller in "Alchemy" and to the craft controller in
    /// "BlackSmith".
    /// </summary>
    void onBuyLackIngredientWithGemRs(bool result, string description, int currentGem, List<com.pelroFen.chaosSphere.common.networkObject.Inventory> changedInventoryList)
    {
        if (result)
        {
            user_manager.editGemAmount(currentGem);
			character_manager.editPlayerCharacterInventoryWithChangedInventoryList(new ArrayList(changedInventoryList));
            if (GameSceneUtility.GetCurrentSceneName() == "Alchemy")
            {
                alchemy_controller.PrepareAlchemyResult(result);
            }
            else if (GameSceneUtility.GetCurrentSceneName() == "BlackSmith")
            {
                craft_controller.PrepareCraftResult(result);
            }
        }
        else
        {
            addLog("onBuyLackIngredientWithGemRs fail,description= " + description);
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }
        Loading(0);
    }

    void onExchangeRandomItemRs(bool result, string description, List<com.pelroFen.chaosSphere.common.networkObject.Inventory> changedInventoryList, List<com.pelroFen.chaosSphere.common.networkObject.Gift> changedGiftList)
    {
        if (result)
        {
			character_manager.editPlayerCharacterInventoryWithChangedInventoryList(new ArrayList(changedInventoryList));
            user_manager.editUserGiftWithChangedGiftList(changedGiftList);

            // With an empty gift list these stay 0. With several gifts the loop leaves the last
            // one; for example, gifts (301,1) then (502,3) yield item 502 and amount 3.
            int itemId = 0;
            int amount = 0;

            foreach (com.pelroFen.chaosSphere.common.networkObject.Gift changeItem in changedGiftList)
            {
                itemId = changeItem.getItemId();
                amount = changeItem.getAmount();
            }

            //Result  on success
            if (currentShopEventType == "specialdungeon")
            {
                if (specialDungeonTradeItem_controller != null)
                {
                    specialDungeonTradeItem_controller.SelectTradeItemResult(itemId.ToString(), amount);
                }
            }
            else if (currentShopEventType == "collab")
            {
                com.pelroFen.chaosSphere.common.networkObject.ItemAmount changeItem = new com.pelroFen.chaosSphere.common.networkObject.ItemAmount(itemId, amount);
                currentExchangeRandomItem = changeItem;
            }
        }
        else
        {
            currentExchangeRandomItem = null;
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }
        // Set on both paths so pollers of Get_FinishExchangeRandomItem stop waiting.
        finishExchangeRandomItem = true;
        Loading(0);
    }

    /// <summary>
    /// Builds a localized announcement with the player name and item wrapped in [FFFF00]...[-]
    /// colour tags. An item id the item manager cannot find is only logged.
    /// </summary>
    void onExchangeRandomItemBc(string characterName, int itemId)
    {
        addLog("ExchangeRandomItemBc response : Player = " + characterName + " got itemId : " + itemId + " from exchange");
        Item item = item_manager.Find_Item(itemId.ToString());
        string itemName = string.Empty;
        string itemLevel = string.Empty;

        if (item != null)
        {
            itemName = item._name;
            itemLevel = item._lv;
            string message = GameWordingUtility.Get_NormalLocalize("label_congrants") + " [FFFF00]" + characterName + " [-]" + GameWordingUtility.Get_NormalLocalize("label_receive") + " [FFFF00]" + GameWordingUtility.Get_ItemLocalize(itemName, itemLevel) + "[-] " + GameWordingUtility.Get_NormalLocalize("label_fromevent");
            gameNotiManager.AddAnnounceToList(message);
        }
    }

    /// <summary>
    /// Success only records "success". Failure stores the server description for
    /// Get_ReserveItemPackResult.
    /// </summary>
    void onReserveCashItemPack(bool result, string description, int reserveAmount)
    {
        if (result)
        {
            addLog("ReserveCashItemPack success.");
            reserveItemPackResult = "success";
        }
        else
        {
            reserveItemPackResult = description;

            // An existing reservation is cancelled using the pack and shop ids that
            // sendReserveItem saved in PlayerPrefs. Other failures show the popup.
            if (description == "alreadyReserve")
            {
                sendCancelReserveItem(PlayerPrefs.GetInt("BuyItemPackWithCashProcess_ItemPackIdValue"), PlayerPrefs.GetInt("BuyItemPackWithCashProcess_ShopIdValue"));
            }
            else
            {
                Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
                Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
                Popup_Setting.PlayTweenScale(true);
            }
            Loading(0);
        }
    }

    /// <summary>
    /// A successful cancel removes all purchase keys, the same as a completed cash purchase.
    /// </summary>
    void onCancelBuyCashItemRs(bool result, string description)
    {
        if (result)
        {
            addLog("CancelBuyCashItemRs success.");
            PlayerPrefs.DeleteKey("BuyItemPackWithCashProcess_Status");
            PlayerPrefs.DeleteKey("BuyItemPackWithCashProcess_CharacterIdValue");
            PlayerPrefs.DeleteKey("BuyItemPackWithCashProcess_ItemPackIdValue");
            PlayerPrefs.DeleteKey("BuyItemPackWithCashProcess_ShopIdValue");
            PlayerPrefs.DeleteKey("BuyItemPackWithCashProcess_RecipeIdValue");
        }
        else
        {
            addLog("CancelBuyCashItemRs fail,description= " + description);
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }
        Loading(0);
    }

    //others
    void onSendLogMessageRs(bool result, string description)
    {
        if(result)
        {
            addLog("clientLogMessageRs success.");
        }
        else
        {
            addLog("clientLogMessageRs fail:" + description);
        }
    }
    #endregion

    #region PrintLog

    /// <summary>
    /// Sends a message to the Unity console through Debug.Log.
    /// </summary>
    void addLog(string log)
    {
        Debug.Log(log);
    }
    #endregion
}
