/*
 * Builds the banner shop's per-tab grids of item packs, shows a detail panel listing a selected
 * pack's contents, and runs gem or cash purchases through a CashShop_Controller. Set_AllItemPack
 * has to be called first, because it looks up the scene components, loads the slot prefabs, stores
 * the pack list and fills the tabs. Clicking a pack slot calls ShowPackDetail, which stores
 * currentSelectItemPack, and the buy methods read that field later. After a purchase, the selected
 * pack's remaining amount is reduced in the shared list and the current tab is rebuilt. Slot
 * objects are pooled per tab and reused between rebuilds; any extra slots are moved under
 * backupList instead of being destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AssemblyCSharp;

/// <summary>
/// Set shopType in the inspector before Set_AllItemPack runs, because it decides which pack slot
/// prefab gets loaded and which tabs are preloaded.
/// </summary>
public class BannerShop_Controller : MonoBehaviour
{
    /// <summary>
    /// Pack slot prefab, chosen in GetAllComponent from shopType; the special shop uses the variant
    /// that shows an amount.
    /// </summary>
    private GameObject ITEMPACKSLOT;
    private GameObject ITEMINPACKSLOT;

    private ShopSystem_Service shop_service;
    private ItemPackManager itemPack_manager;
    private ShopManager shop_manager;
    private Atlas_ItemPackIcon_Controller atlas_controller;
    private Atlas_ItemIcon_Controller atlasItem_controller;
    private PopupPanel_Setting popup_setting;
    private CashShop_Controller cashShop_controller;

    /// <summary>
    /// Packs for the tab being shown, rebuilt by SelectItemPackListByTabName as a filtered copy of
    /// _allItemPackList.
    /// </summary>
    private List<com.pelroFen.chaosSphere.common.networkObject.ShopItemPack> _itemPackList;
    /// <summary>
    /// Holds the same list object passed to Set_AllItemPack, so when UpdateAllItemPackAmount
    /// decrements or removes entries, the caller's list changes too.
    /// </summary>
    private List<com.pelroFen.chaosSphere.common.networkObject.ShopItemPack> _allItemPackList;

    /// <summary>
    /// Pooled slots for each tab; they are kept across rebuilds so slot objects are reused rather
    /// than created again each time.
    /// </summary>
    private List<BannerItemPackDetail_Setting> itemPackStarterListInGrid;
    private List<BannerItemPackDetail_Setting> itemPackDustListInGrid;
    private List<BannerItemPackDetail_Setting> itemPackCoreListInGrid;
    private List<BannerItemPackDetail_Setting> itemPackBlacksmithListInGrid;
    private List<BannerItemPackDetail_Setting> itemPackPromotionListInGrid;

    private List<ItemSlotDetail_Setting> itemInPackListInGrid;

    /// <summary>
    /// Maps item pack id to shop id. It is indexed directly, so a pack id missing from the map
    /// throws KeyNotFoundException.
    /// </summary>
    private Dictionary<int, int> itemPackIdWithShopIdList;
    private Game_Analytic_Manager Analytic_Controller;

    /// <summary>
    /// Set only by ShowPackDetail; the purchase methods and UpdateAllItemPackAmount depend on it
    /// being set first.
    /// </summary>
    private com.pelroFen.chaosSphere.common.networkObject.ShopItemPack currentSelectItemPack;

    public UIPanel confirmPanel;
    public UILabel packDetailName;
    public UILabel packDetailPrice;
    public UILabel packDetailTime;
    public UISprite packDetailSprite;
    /// <summary>
    /// Parent for pooled slots that the current fill did not need, which keeps them out of the
    /// grid's layout.
    /// </summary>
    public Transform backupList;

    /// <summary>
    /// Cursor for the next pool slot to fill. Every UpdateItemInList call shares it, which works
    /// because each coroutine resets and fills synchronously before its first yield.
    /// </summary>
    private int itemListInGridIndex;
    private int itemInPackListInGridIndex;
    private int maxIconInRow;
    private int maxRow;

    public enum BannerShopType
    {
        normal,
        special
    };
    public BannerShopType shopType;

    private float startPosX;
    private float startPosY;
    private float gapX;
    private float gapY;

    private string currentTabName;

    /// <summary>
    /// Guards GetAllComponent so lookups, prefab loads and pool creation happen only once per
    /// component.
    /// </summary>
    private bool isGetComponent;

    #region Equipment_Star_Setting
    public ItemDetail_Setting itemInPackDetail_Equipment;
    #endregion

    #region Other_Star_Setting
    public ItemDetail_Setting itemInPackDetail_Other;
    #endregion

    /// <summary>
    /// Finds components by scene object name or path. If an object is missing, GameObject.Find
    /// returns null and the chained call throws.
    /// </summary>
    private void GetAllComponent()
    {
        if (!isGetComponent)
        {
            shop_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<ShopSystem_Service>();
            itemPack_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<ItemPackManager>();
            shop_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<ShopManager>();
            atlas_controller = GameObject.Find("MainCamera").GetComponent<Atlas_ItemPackIcon_Controller>();
            atlasItem_controller = GameObject.Find("MainCamera").GetComponent<Atlas_ItemIcon_Controller>();
            popup_setting = GameObject.Find("UI_Root/Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();

            if (shopType == BannerShopType.normal)
            {
                ITEMPACKSLOT = (GameObject)Resources.Load("Prefabs/Banner/Banner_Item/BannerItemPackSlot", typeof(GameObject));
            }
            else if (shopType == BannerShopType.special)
            {
                ITEMPACKSLOT = (GameObject)Resources.Load("Prefabs/Banner/Banner_Item/BannerItemPackSlot_WithAmount", typeof(GameObject));
            }
            ITEMINPACKSLOT = (GameObject)Resources.Load("Prefabs/UI/BannerItemInPack_Slot", typeof(GameObject));

            Analytic_Controller = GameObject.Find("Game_Analytics_Manager").GetComponent<Game_Analytic_Manager>();

            itemPackStarterListInGrid = new List<BannerItemPackDetail_Setting>();
            itemPackDustListInGrid = new List<BannerItemPackDetail_Setting>();
            itemPackCoreListInGrid = new List<BannerItemPackDetail_Setting>();
            itemPackBlacksmithListInGrid = new List<BannerItemPackDetail_Setting>();
            itemPackPromotionListInGrid = new List<BannerItemPackDetail_Setting>();

            itemInPackListInGrid = new List<ItemSlotDetail_Setting>();

            // Layout of 3 rows by 4 icons, giving 12 positions that the SetItemIconPosition
            // helpers can place.
            maxRow = 3;
            maxIconInRow = 4;
            startPosX = 70f;
            startPosY = 60f;
            gapX = 110f;
            gapY = 110f;

            isGetComponent = true;
        }
    }

    /// <summary>
    /// Keeps the packs for which the item pack manager returns a non-null entry for the pack id and
    /// position string, such as "home_Dust", and stores the result in _itemPackList.
    /// </summary>
    private void SelectItemPackListByTabName(string tabName)
    {
        _itemPackList = _allItemPackList.FindAll
            (delegate (com.pelroFen.chaosSphere.common.networkObject.ShopItemPack x)
            {
                return itemPack_manager.SelectItemPackByIdAndPosition(
                    x.getItemPackId().ToString(), tabName
                    )
                == null ? false : true;
            });
    }

    /// <summary>
    /// Same filter, but it returns a new list and leaves _itemPackList untouched, so preloading
    /// tabs in the background does not replace the visible tab's list.
    /// </summary>
    private List<com.pelroFen.chaosSphere.common.networkObject.ShopItemPack> SelectItemPackListByTabNameWithReturn(string tabName)
    {
        return _allItemPackList.FindAll
            (delegate (com.pelroFen.chaosSphere.common.networkObject.ShopItemPack x)
            {
                return itemPack_manager.SelectItemPackByIdAndPosition(
                    x.getItemPackId().ToString(), tabName
                    )
                == null ? false : true;
            });
    }

    /// <summary>
    /// Reduces the stock of the selected pack after a successful purchase. A remaining amount of 3
    /// becomes 2; a value of 1 or less removes the pack, so the next rebuild no longer shows it.
    /// </summary>
    private void UpdateAllItemPackAmount()
    {
        com.pelroFen.chaosSphere.common.networkObject.ShopItemPack matchItemPack = _allItemPackList.Find(delegate (com.pelroFen.chaosSphere.common.networkObject.ShopItemPack x)
        {
            return x.getItemPackId() == currentSelectItemPack.getItemPackId();
        });
        if (matchItemPack != null)
        {
            int remainingAmount = matchItemPack.getRemainingAmount();
            if (remainingAmount > 1)
            {
                matchItemPack.setRemainingAmount(remainingAmount - 1);
            }
            else
            {
                _allItemPackList.Remove(matchItemPack);
            }
        }
    }

    /// <summary>
    /// Waits until the cash shop is no longer busy, then updates stock only on success. It always
    /// rebuilds the current tab and hides the detail panel, whatever the result.
    /// </summary>
    private IEnumerator BuyBannerItemPackResult()
    {
        yield return new WaitUntil(() => cashShop_controller.Get_IsBuyingCashItem() == false);

        if (cashShop_controller.CheckMonetizePurchaseStatusSuccess())
        {
            UpdateAllItemPackAmount();
        }

        // The "home_" prefix matches the position strings used when the tabs were preloaded.
        SelectItemPackListByTabName("home_" + currentTabName);
        StartCoroutine(UpdateItemInList(_itemPackList, currentTabName));
        HidePackDetail();
    }

    /// <summary>
    /// Gem purchase path. It hands the selected pack and its shop id to the cash shop, then waits
    /// for the result.
    /// </summary>
    public void BuyBannerItemPack()
    {
        cashShop_controller.BuyItemPack(currentSelectItemPack, itemPackIdWithShopIdList[currentSelectItemPack.getItemPackId()]);
        StartCoroutine(BuyBannerItemPackResult());
    }

    /// <summary>
    /// Cash purchase path. It starts the reservation, waits for a non-empty reservation result,
    /// then waits until buying has begun. Only after that does it start the result coroutine, whose
    /// wait for "not buying" would otherwise pass at once.
    /// </summary>
    public IEnumerator BuyBannerItemPackWithCash()
    {
        StartCoroutine(cashShop_controller.ReserveItemPack(currentSelectItemPack, itemPackIdWithShopIdList[currentSelectItemPack.getItemPackId()]));
        //Cancel
        yield return new WaitUntil(() => shop_service.Get_ReserveItemPackResult() != string.Empty);//This part is to make it cannot hit cancel
        //Complete
        yield return new WaitUntil(() => cashShop_controller.Get_IsBuyingCashItem());
        StartCoroutine(BuyBannerItemPackResult());
    }

    public void PreBuyBannerItemPack()
    {
        // Prices are read from the atlas item pack, while the branch is chosen by the server
        // pack's currency type.
        ItemPack itemPack = atlas_controller.Get_ItemPackWithId(currentSelectItemPack.getItemPackId().ToString());
        if (currentSelectItemPack.getCurrencyType() == "cash")
        {
            // The cash price string is divided by 100 for display, so "499" is shown as 4.99.
            popup_setting.SettingPopup(string.Empty
                , Localization.Get("label_wanttobuy") + " " + GameWordingUtility.Get_NormalLocalize(itemPack._name) + " "
                + Localization.Get("label_for") + " " + (int.Parse(itemPack._cashPrice) / 100f) + Localization.Get("label_pricequestionmark"), true, false);
            // The OK button starts the cash coroutine on this component, so the purchase follows
            // this object's lifetime.
            popup_setting.SettingOKButton_OnClickEvent(() =>
            {
                StartCoroutine(BuyBannerItemPackWithCash());
            });
            popup_setting.PlayTweenScale(true);
        }
        else
        {
            popup_setting.SettingPopup(string.Empty, Localization.Get("label_wanttobuy") + " " + GameWordingUtility.Get_NormalLocalize(itemPack._name) + " " + Localization.Get("label_for") + " " + 
                itemPack._gemPrice + " " + Localization.Get("label_diamondquestionmark"), true, false);
            popup_setting.SettingOKButton_OnClickEvent(() =>
            {
                BuyBannerItemPack();
            });
            popup_setting.PlayTweenScale(true);
        }
    }

    /// <summary>
    /// Entry point. It initialises the components, stores the pack list and cash shop, fetches the
    /// pack-to-shop id map and fills the tabs; every other public method depends on this having
    /// run.
    /// </summary>
    public void Set_AllItemPack(List<com.pelroFen.chaosSphere.common.networkObject.ShopItemPack> newItemPackList,
        CashShop_Controller newShop)
    {
        GetAllComponent();

        _allItemPackList = newItemPackList;
        cashShop_controller = newShop;
        itemPackIdWithShopIdList = shop_service.Get_CurrentItemPackIdWithShopIdList();

        PreloadBannerInHome();
    }

    /// <summary>
    /// Hides the panel by alpha only, so it stays active, and reports the main menu scene to
    /// analytics.
    /// </summary>
    public void HidePackDetail()
    {
        confirmPanel.alpha = 0f;

        Analytic_Controller.ChangeScene(Game_Analytic_Manager.Scene.Main_Menu, string.Empty);
    }

    /// <summary>
    /// Fills the detail panel for one pack and remembers it for buying. The confirm panel stays
    /// hidden until UpdateItemInPackInList finishes and turns it on.
    /// </summary>
    public void ShowPackDetail(com.pelroFen.chaosSphere.common.networkObject.ShopItemPack selectItemPack)
    {
        currentSelectItemPack = selectItemPack;

        ItemPack itemPack = atlas_controller.Get_ItemPackWithId(selectItemPack.getItemPackId().ToString());

        packDetailName.text = GameWordingUtility.Get_NormalLocalize(itemPack._name);

        Analytic_Controller.ChangeScene(Game_Analytic_Manager.Scene.Promotion, string.Empty + packDetailName.text);

        // A cash price is shown when it is non-empty and not "0"; otherwise the gem price is shown
        // with "Diamonds".
        if (itemPack._cashPrice != string.Empty && itemPack._cashPrice != "0")
        {
            packDetailPrice.text = (int.Parse(itemPack._cashPrice) / 100f) + "$";
        }
        else
        {
            packDetailPrice.text = itemPack._gemPrice + " Diamonds";
        }

        int remainingTime = shop_service.Get_RemainingTimeWithShopId(itemPackIdWithShopIdList[selectItemPack.getItemPackId()]);
        if (remainingTime > 0)
        {
            // Remaining seconds become days, hours and minutes, and leftover seconds are dropped.
            // For example, 93784 seconds shows "01D : 02H : 03M".
            TimeSpan t = new TimeSpan(0, 0, remainingTime);
            packDetailTime.text = string.Format("{0:D2}D : {1:D2}H : {2:D2}M",
            t.Days,
            t.Hours,
            t.Minutes);
            packDetailTime.alpha = 1f;
        }
        else
        {
            packDetailTime.alpha = 0f;
        }

        confirmPanel.alpha = 0f;
        StartCoroutine(UpdateItemInPackInList(itemPack._itemInPackList));
    }

    /// <summary>
    /// Uses the text before the first underscore as the tab name, so "Dust_Tab" gives "Dust". A
    /// name with no underscore makes IndexOf return -1 and Substring throw.
    /// </summary>
    public void ShowBannerInHome(string panelName)
    {
        string genericName = panelName.Substring(0, panelName.IndexOf('_'));

        currentTabName = genericName;
        SelectItemPackListByTabName("home_" + genericName);
        StartCoroutine(UpdateItemInList(_itemPackList, genericName));
    }

    /// <summary>
    /// Fills the hidden tabs with isShow false so their slots are ready, then fills the default tab
    /// with isShow true and makes it current. The special shop has only the Promotion tab.
    /// </summary>
    private void PreloadBannerInHome()
    {
        #region Banner in 'Preload'
        if (shopType == BannerShopType.special)
        {
            StartCoroutine(UpdateItemInList(SelectItemPackListByTabNameWithReturn("home_Promotion"), "Promotion", false));
            currentTabName = "Promotion";
            SelectItemPackListByTabName("home_Promotion");
            StartCoroutine(UpdateItemInList(_itemPackList, "Promotion"));
        }
        else
        {
            StartCoroutine(UpdateItemInList(SelectItemPackListByTabNameWithReturn("home_Dust"), "Dust", false));
            StartCoroutine(UpdateItemInList(SelectItemPackListByTabNameWithReturn("home_Core"), "Core", false));
            StartCoroutine(UpdateItemInList(SelectItemPackListByTabNameWithReturn("home_Blacksmith"), "Blacksmith", false));
            currentTabName = "Starter";
            SelectItemPackListByTabName("home_Starter");
            StartCoroutine(UpdateItemInList(_itemPackList, "Starter"));
        }
        #endregion
    }

    /// <summary>
    /// Rebuilds the detail panel's content grid. Each ItemInPack can produce up to three slots
    /// (gold, gem, item); for example, gold "100", gem "0" and item "12" give two slots.
    /// </summary>
    private IEnumerator UpdateItemInPackInList(List<ItemInPack> newItemInPackList)
    {
        itemInPackListInGridIndex = 0;

        UIPanel gridPanel = transform.Find("Confirm_UI/ItemList").GetComponent<UIPanel>();
        UIGrid grid = gridPanel.transform.Find("Grid").GetComponent<UIGrid>();

        #region Fill Item
        for (int i = 0; i < newItemInPackList.Count; i++)
        {
            if (newItemInPackList[i]._goldReceive != string.Empty
                && newItemInPackList[i]._goldReceive != "0")
            {
                ItemSlotDetail_Setting tempItemSlotDetailSetting = AddItemInPackToListAndGrid("gold", itemInPackListInGrid, grid.transform);
                tempItemSlotDetailSetting.SetBannerItemInPackSlotWithItemDetail("gold", newItemInPackList[i]._goldReceive, atlasItem_controller, null);
            }

            if (newItemInPackList[i]._gemReceive != string.Empty
                && newItemInPackList[i]._gemReceive != "0")
            {
                ItemSlotDetail_Setting tempItemSlotDetailSetting = AddItemInPackToListAndGrid("gem", itemInPackListInGrid, grid.transform);
                tempItemSlotDetailSetting.SetBannerItemInPackSlotWithItemDetail("gem", newItemInPackList[i]._gemReceive, atlasItem_controller, null);
            }

            if (newItemInPackList[i]._itemId != string.Empty
                && newItemInPackList[i]._itemId != "0")
            {
                Item item = atlasItem_controller.Get_ItemWithItemId(newItemInPackList[i]._itemId);
                ItemSlotDetail_Setting tempItemSlotDetailSetting = AddItemInPackToListAndGrid(newItemInPackList[i]._itemId, itemInPackListInGrid, grid.transform);
                // The equipment detail setting decides the item type; Other items are linked to
                // the Other detail setting, and every other type to the equipment one.
                ItemDetail_Setting.ItemType type = itemInPackDetail_Equipment.ChooseItemTypeWithNotSet(item);

                if (type == ItemDetail_Setting.ItemType.Other)
                {
                    tempItemSlotDetailSetting.SetBannerItemInPackSlotWithItemDetail(newItemInPackList[i]._itemId, newItemInPackList[i]._itemAmount, atlasItem_controller, itemInPackDetail_Other);
                }
                else
                {
                    tempItemSlotDetailSetting.SetBannerItemInPackSlotWithItemDetail(newItemInPackList[i]._itemId, newItemInPackList[i]._itemAmount, atlasItem_controller, itemInPackDetail_Equipment);
                }
            }
        }
        #endregion

        #region After filling item, the rest of the item will be returned back to the list
        // Slots past the cursor belong to an earlier, longer pack and are parked under backupList.
        for (int i = itemInPackListInGridIndex; itemInPackListInGrid != null && i < itemInPackListInGrid.Count; i++)
        {
            itemInPackListInGrid[i].transform.parent = backupList;
            itemInPackListInGrid[i].transform.localPosition = Vector3.zero;
        }
        #endregion

        grid.enabled = true;

        // Resets the panel position and clip offset and stops any SpringPanel, so the list opens
        // at its start instead of a spring moving it back to an old scroll position.
        gridPanel.transform.localPosition = new Vector3(0f, -45f, 0f);
        gridPanel.clipOffset = new Vector2(0f, 0f);
        if (gridPanel.GetComponent<SpringPanel>() != null)
        {
            gridPanel.GetComponent<SpringPanel>().enabled = false;
        }
        gridPanel.Refresh();

        // The confirm panel stays invisible for 0.5 s after filling before alpha is set to 1.
        yield return new WaitForSeconds(0.5f);

        confirmPanel.alpha = 1f;
    }

    /// <summary>
    /// Reuses the pooled slot at the cursor if there is one, otherwise creates one under the grid.
    /// New slots get UIDragScrollView so dragging on a slot scrolls the list. Names look like
    /// "ItemSlot2-gold".
    /// </summary>
    private ItemSlotDetail_Setting AddItemInPackToListAndGrid(string itemId, List<ItemSlotDetail_Setting> itemListInGrid, Transform grid)
    {
        ItemSlotDetail_Setting currentItemInPackSlotDetail;

        if (itemInPackListInGridIndex < itemListInGrid.Count)
        {
            itemInPackListInGrid[itemInPackListInGridIndex].name = "ItemSlot" + itemInPackListInGridIndex + "-" + itemId;
            itemInPackListInGrid[itemInPackListInGridIndex].transform.parent = grid;
            currentItemInPackSlotDetail = itemInPackListInGrid[itemInPackListInGridIndex];
        }
        else
        {
            GameObject tempObject = NGUITools.AddChild(grid.gameObject, ITEMINPACKSLOT);
            tempObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            tempObject.name = "ItemSlot" + itemInPackListInGridIndex + "-" + itemId;
            tempObject.AddComponent<UIDragScrollView>();

            ItemSlotDetail_Setting newItemInPackSlotDetail = tempObject.GetComponent<ItemSlotDetail_Setting>();
            itemListInGrid.Add(newItemInPackSlotDetail);
            currentItemInPackSlotDetail = newItemInPackSlotDetail;
        }

        itemInPackListInGridIndex++;

        return currentItemInPackSlotDetail;
    }

    /// <summary>
    /// Fills a tab's grid from the given packs, found by the child name tabName + "_Panel". An
    /// unknown tab name gets a fresh list, so any slots it creates are not kept in a pool.
    /// </summary>
    private IEnumerator UpdateItemInList(List<com.pelroFen.chaosSphere.common.networkObject.ShopItemPack> newItemPackList, string tabName, bool isShow = true)
    {
        itemListInGridIndex = 0;

        List<BannerItemPackDetail_Setting> itemPackListInGrid;

        if (tabName == "Starter")
        {
            itemPackListInGrid = itemPackStarterListInGrid;
        }
        else if (tabName == "Dust")
        {
            itemPackListInGrid = itemPackDustListInGrid;
        }
        else if (tabName == "Core")
        {
            itemPackListInGrid = itemPackCoreListInGrid;
        }
        else if (tabName == "Blacksmith")
        {
            itemPackListInGrid = itemPackBlacksmithListInGrid;
        }
        else if (tabName == "Promotion")
        {
            itemPackListInGrid = itemPackPromotionListInGrid;
        }
        else
        {
            itemPackListInGrid = new List<BannerItemPackDetail_Setting>();
        }

        UIPanel gridPanel = transform.Find(tabName + "_Panel").GetComponent<UIPanel>();
        UIGrid grid = gridPanel.transform.Find("Grid").GetComponent<UIGrid>();

        #region Fill Item
        for (int i = 0; i < newItemPackList.Count; i++)
        {
            // Packs whose remaining amount is 0 are skipped and get no slot.
            if (newItemPackList[i].getRemainingAmount() != 0)//Limited Offer
            {
                BannerItemPackDetail_Setting tempItemPackDetailSetting = AddItemToListAndGrid(newItemPackList[i].getItemPackId().ToString(), itemPackListInGrid, grid.transform);
                com.pelroFen.chaosSphere.common.networkObject.ShopItemPack tempItemPack = newItemPackList[i];
                // Both the shop id lookup and the manager's total amount are keyed by pack id, and
                // the total amount is passed to the slot together with the pack.
                int tempShopId = itemPackIdWithShopIdList[newItemPackList[i].getItemPackId()];
                int totalAmount = shop_manager.Get_ItemPackAmount(tempShopId, newItemPackList[i].getItemPackId());
                // tempItemPack is declared inside the loop, so each slot's click callback captures
                // its own pack.
                tempItemPackDetailSetting.SetBannerItemPackWithShopItemPack(tempItemPack, totalAmount, tabName, () =>
                {
                    ShowPackDetail(tempItemPack);
                });
            }
        }
        #endregion

        #region After filling item, the rest of the item will be returned back to the list
        // Pool entries past the number filled are parked under backupList so they leave the grid.
        for (int i = itemListInGridIndex; itemPackListInGrid != null && i < itemPackListInGrid.Count; i++)
        {
            itemPackListInGrid[i].transform.parent = backupList;
            itemPackListInGrid[i].transform.localPosition = Vector3.zero;
        }
        #endregion

        grid.enabled = true;

        if (gridPanel.GetComponent<SpringPanel>() != null)
        {
            gridPanel.GetComponent<SpringPanel>().enabled = false;
        }

        gridPanel.Refresh();
        // Keeps x and z but resets y to -60 and the clip offset y to 0, which returns the list to
        // its top.
        gridPanel.transform.localPosition = new Vector3(gridPanel.transform.localPosition.x, -60f, gridPanel.transform.localPosition.z);
        gridPanel.clipOffset = new Vector2(gridPanel.clipOffset.x, 0f);

        // Waits 0.8 s, then shows the whole controller panel unless this was a background preload.
        yield return new WaitForSeconds(0.8f);
        if (isShow)
        {
            transform.GetComponent<UIPanel>().alpha = 1f;
        }
    }

    /// <summary>
    /// Same pooling as AddItemInPackToListAndGrid, but it uses the pack slot prefab at scale 1.5
    /// and names slots like "BannerItemPackSlot0-105".
    /// </summary>
    private BannerItemPackDetail_Setting AddItemToListAndGrid(string itemId, List<BannerItemPackDetail_Setting> itemListInGrid, Transform grid)
    {
        BannerItemPackDetail_Setting currentItemPackDetailSetting;

        if (itemListInGridIndex < itemListInGrid.Count)
        {
            itemListInGrid[itemListInGridIndex].name = "BannerItemPackSlot" + itemListInGridIndex + "-" + itemId;
            itemListInGrid[itemListInGridIndex].transform.parent = grid;
            currentItemPackDetailSetting = itemListInGrid[itemListInGridIndex];
        }
        else
        {
            GameObject tempObject = NGUITools.AddChild(grid.gameObject, ITEMPACKSLOT);
            tempObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            tempObject.name = "BannerItemPackSlot" + itemListInGridIndex + "-" + itemId;
            BannerItemPackDetail_Setting newItemPackDetailSetting = tempObject.GetComponent<BannerItemPackDetail_Setting>();
            itemListInGrid.Add(newItemPackDetailSetting);
            currentItemPackDetailSetting = newItemPackDetailSetting;
        }

        itemListInGridIndex++;

        return currentItemPackDetailSetting;
    }

    /// <summary>
    /// Column-major placement: index / maxRow is the column and index % maxRow is the row. Index 4
    /// gives column 1, row 1, at (180, -50). Indices of 12 or more are left where they are.
    /// </summary>
    private void SetItemIconPosition_Y(GameObject currentIcon, int index)
    {
        if (index < (maxIconInRow * maxRow))
        {
            currentIcon.transform.localPosition = new Vector3(startPosX + Mathf.FloorToInt(index / maxRow) * gapX,
                startPosY - (gapY * (index % maxRow)), 0f);
        }
    }

    /// <summary>
    /// Row-major placement: index % maxIconInRow is the column and index / maxIconInRow is the row.
    /// Index 6 gives column 2, row 1, at (290, -50). Indices of 12 or more are left unchanged.
    /// </summary>
    private void SetItemIconPosition_X(GameObject currentIcon, int index)
    {
        if (index < (maxIconInRow * maxRow))
        {
            currentIcon.transform.localPosition = new Vector3(startPosX + (index % maxIconInRow) * gapX,
                startPosY - (gapY * Mathf.FloorToInt(index / maxIconInRow)), 0f);
        }
    }

    /// <summary>
    /// Shows a message popup with the given text, passing false for both flags that the purchase
    /// prompts set to true and false.
    /// </summary>
    private void ShowPopup(string wording)
    {
        popup_setting.SettingPopup(string.Empty, wording, false, false);
        popup_setting.PlayTweenScale(true);
    }
}
