/*
 * A clickable item slot shared by the craft, refine, shop, PVP shop, costume shop, fusion and
 * alchemy panels, where panelType picks which controller it talks to, which price it shows and
 * what a click does. Each Set... entry point stores its source object (recipe, inventory item,
 * shop item or bare id) and calls SetCraftItemSlot, which on first use looks up the child widgets
 * and scene controllers and then fills icon, frame, type icon, name, description, amount, price
 * and notice icon. GetExtraComponent switches between the equipment and misc detail panels when
 * the item type changes. OnClick later pushes the stored data into the matching controller and
 * detail panel.
 */
using UnityEngine;
using com.pelroFen.chaosSphere.common.networkObject;

public class Craft_Controller_Item : MonoBehaviour
{
    public enum PanelType
    {
        Craft, Refine, Shop, PVPShop, CostumeShop, Fusion, Alchemy
    }
    /// <summary>
    /// Decides which controllers GetAllComponent fetches, which price field and icon are shown, and
    /// which OnClick branch runs.
    /// </summary>
    public PanelType panelType;

    /// <summary>
    /// Null marks a buy entry in the shop branches and hides the stack count; set marks a sell or
    /// refine entry.
    /// </summary>
    private InventoryItem inventoryItem;
    private CraftItem craftItem;
    private ShopItem shopItem;

    private Atlas_ItemIcon_Controller atlas_controller;
    private Shop_Controller shop_controller;
    private Craft_Controller craft_controller;
    private Alchemy_Controller alchemy_controller;
    private ItemDetail_Setting itemDetailSetting;
    private ItemDetail_Setting equipDetailSetting;
    private ItemDetail_Setting miscDetailSetting;
    private SelectItemAmount itemAmountSetting;

    private UILabel itemName;
    private UILabel itemDesc;
    private UILabel itemPriceAmount;
    private UILabel itemAmount;
    private UISprite itemSprite;
    private UISprite itemRank;
    private UISprite itemPriceIcon;
    private UISprite itemTypeIcon;
    private GameObject noticeIcon;

    /// <summary>
    /// The id shown in the slot; GetExtraComponent reads it to choose the detail panel.
    /// </summary>
    public string currentItemId;
    /// <summary>
    /// The last type (or subtype, for Craft) used to pick the detail panel, so the panel is only
    /// re-chosen when it differs.
    /// </summary>
    public string currentItemType;

    /// <summary>
    /// Set at the end of GetAllComponent so the lookups run once per slot.
    /// </summary>
    private bool isGetComponent;
    private bool haveItem;
    /// <summary>
    /// Drives the notice icon on Craft, Refine and Alchemy slots.
    /// </summary>
    private bool canCraft;

    void Start()
    {

    }

    void OnClick()
    {
        // The recipe is looked up by currentItemId; when the controller returns none,
        // CannotCraftItem(true) runs instead of showing details.
        if (panelType == PanelType.Craft)
        {
            CraftItem craftItem = craft_controller.GetCraftItemByRecipeId(currentItemId);
            if (craftItem != null)
            {
                itemDetailSetting.Set_ItemDetailWithCraftItem(craftItem);
                craft_controller.SetCraftItemData(craftItem, string.Empty);
                craft_controller.SetCraftMaterial(craftItem, string.Empty);
                // The shop, craft, refine, fusion and costume branches all place the detail panel
                // at local (200, -20, 0).
                itemDetailSetting.transform.localPosition = new Vector3(200, -20, 0);
            }
            else
            {
                craft_controller.CannotCraftItem(true);
            }
        }

        if (panelType == PanelType.Refine)
        {
            CraftItem craftItem = craft_controller.GetCraftItemByRecipeId(currentItemId);
            if (craftItem != null)
            {
                // Unlike Craft, the selected inventory item's slot id and item id are passed on
                // instead of empty strings, and CannotCraftItem gets false.
                itemDetailSetting.Set_ItemDetailWithRefineItem(craftItem, inventoryItem);
                craft_controller.SetCraftItemData(craftItem, inventoryItem._slot_id);
                craft_controller.SetCraftMaterial(craftItem, inventoryItem._item_id);
                itemDetailSetting.transform.localPosition = new Vector3(200, -20, 0);
            }
            else
            {
                craft_controller.CannotCraftItem(false);
            }
        }

        if (panelType == PanelType.Shop || panelType == PanelType.PVPShop)
        {
            // A null inventoryItem is a buy entry, so details come from the shop item's id and the
            // amount picker caps at 30; otherwise it is a sell entry capped at the owned amount
            // parsed from _amount.
            if (inventoryItem == null)
            {
                itemDetailSetting.Set_ItemDetailWithItemIdAndIsSell(shopItem.getItemId().ToString());
                if (itemAmountSetting != null)
                {
                    itemAmountSetting.SetMaxItemAmount(30);
                }
            }
            else
            {
                itemDetailSetting.Set_ItemDetailWithInventoryItemAndIsSell(inventoryItem);
                if (itemAmountSetting != null)
                {
                    itemAmountSetting.SetMaxItemAmount(int.Parse(inventoryItem._amount));
                }
            }
            shop_controller.SelectSetItemData(shopItem, inventoryItem);
            itemDetailSetting.transform.localPosition = new Vector3(200, -20, 0);
        }

        if (panelType == PanelType.Fusion)
        {
            // The fusion recipe is looked up by treating currentItemId as a sphere id.
            CraftItem craftItem = alchemy_controller.GetCraftItemBySphereId(currentItemId);
            alchemy_controller.SetCraftItemData(craftItem, inventoryItem);
            alchemy_controller.SetCraftMaterial(craftItem);
            itemDetailSetting.Set_ItemDetailWithFusionItem(craftItem, currentItemId);
            itemDetailSetting.transform.localPosition = new Vector3(200, -20, 0);
        }

        if (panelType == PanelType.Alchemy)
        {
            // Passes the stored recipe only; no detail panel is set or moved here.
            alchemy_controller.SetAlchemyItemData(craftItem);
        }

        if (panelType == PanelType.CostumeShop)
        {
            // Also selects the costume by id and tells the detail panel whether the player already
            // owns it.
            shop_controller.SelectSetItemData(shopItem, inventoryItem);
            shop_controller.ChooseCostumeByItemId(shopItem.getItemId().ToString());
            itemDetailSetting.Set_ItemDetailWithItemIdAndHaveItem(shopItem.getItemId().ToString(), haveItem);
            itemDetailSetting.transform.localPosition = new Vector3(200, -20, 0);
        }
    }

    /// <summary>
    /// Sets currentItemId before GetAllComponent so its own GetExtraComponent call sees the new id;
    /// later calls rerun GetExtraComponent only for a changed, non-empty id.
    /// </summary>
    private void SetCraftItemSlot(string newItemId)
    {
        if (isGetComponent)
        {
            if (currentItemId != newItemId && newItemId != string.Empty)
            {
                currentItemId = newItemId;
                GetExtraComponent();
            }
        }
        else
        {
            currentItemId = newItemId;
            GetAllComponent();
        }

        Item craftItem = atlas_controller.Get_ItemWithItemId(newItemId);
        // The atlas is loaded by coroutine from an asset bundle and assigned in the callback,
        // while the sprite name is set at once.
        StartCoroutine(atlas_controller.SelectItemIconAtlasFromAssetBundle(craftItem, delegate(UIAtlas atlas) { itemSprite.atlas = atlas; }));
        itemSprite.spriteName = atlas_controller.SelectItemIconSpriteName(craftItem);
        itemRank.spriteName = atlas_controller.Get_ItemSlotSpriteName(craftItem);
        // Only these six types get a type icon, at half scale; other types hide it by zero scale
        // rather than deactivating it.
        if (craftItem._type.ToLower() == "weapon" || craftItem._type.ToLower() == "armor" || craftItem._type.ToLower() == "accessory" || craftItem._type.ToLower() == "costume" || craftItem._type.ToLower() == "sphere" || craftItem._type.ToLower() == "recipe")
        {
            itemTypeIcon.spriteName = atlas_controller.Get_ItemTypeIconSpriteName(craftItem);
            itemTypeIcon.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        }
        else
        {
            itemTypeIcon.transform.localScale = Vector3.zero;
        }
        itemName.text = GameWordingUtility.Get_ItemLocalize(craftItem._name, craftItem._lv);
        atlas_controller.SetGradientLabelByRank(itemName, craftItem._rarity);
        itemDesc.text = GameWordingUtility.Get_NormalLocalize(craftItem._desc);
        // Text that still contains "_desc_" after localization is cleared rather than shown.
        if (itemDesc.text.Contains("_desc_"))
        {
            itemDesc.text = string.Empty;
        }
        if (inventoryItem != null)
        {
            // The count only shows for stackable items, e.g. _max_slot "99" with amount "5" shows
            // "x5"; with _max_slot "1" it is hidden.
            if (int.Parse(craftItem._max_slot) > 1)
            {
                itemAmount.text = "x" + inventoryItem._amount;
                itemAmount.alpha = 1;
            }
            else
            {
                itemAmount.text = string.Empty;
                itemAmount.alpha = 0;
            }
            if (inventoryItem._equipStatus)
            {
                // Equipped items get "(E) " appended to the name.
                itemName.text += "(E) ";
            }
        }
        else
        {
            itemAmount.text = string.Empty;
            itemAmount.alpha = 0;
        }

        if (panelType == PanelType.Shop)
        {
            // Buying shows the full gold price; selling shows a quarter rounded half away from
            // zero, e.g. 10 * 0.25 = 2.5 shows 3.
            if (inventoryItem == null)
            {
                itemPriceAmount.text = craftItem._goldPrice;
            }
            else
            {
                itemPriceAmount.text = System.Math.Round(int.Parse(craftItem._goldPrice) * 0.25f, System.MidpointRounding.AwayFromZero).ToString();
            }
        }

        if (panelType == PanelType.PVPShop)
        {
            itemPriceAmount.text = craftItem._pvpMedalPrice;
        }

        if (panelType == PanelType.CostumeShop)
        {
            itemPriceAmount.text = craftItem._gemPrice;
        }

        // The notice icon can only appear on Alchemy, Craft and Refine slots, and only when
        // canCraft is true.
        if (panelType == PanelType.Alchemy || panelType == PanelType.Craft || panelType == PanelType.Refine)
        {
            if (canCraft)
            {
                noticeIcon.SetActive(true);
            }
            else
            {
                noticeIcon.SetActive(false);
            }
        }
        else
        {
            noticeIcon.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the recipe's result item; inventoryItem is not touched here.
    /// </summary>
    public void SetCraftItemSlotWithCraftItem(CraftItem newItem, bool newCanCraft = false)
    {
        craftItem = newItem;
        canCraft = newCanCraft;
        SetCraftItemSlot(newItem._result_item_id);
    }

    public void SetCraftItemSlotWithInventoryItem(InventoryItem newItem, bool newCanCraft = false)
    {
        inventoryItem = newItem;
        canCraft = newCanCraft;
        SetCraftItemSlot(inventoryItem._item_id);
    }

    /// <summary>
    /// Clearing inventoryItem hides the stack count.
    /// </summary>
    public void SetCraftItemSlotWithItemId(string itemId, bool newCanCraft = false)
    {
        inventoryItem = null;
        canCraft = newCanCraft;
        SetCraftItemSlot(itemId);
    }

    /// <summary>
    /// The ownership flag is kept for the CostumeShop branch of OnClick.
    /// </summary>
    public void SetBuyCostumeWithItem(ShopItem buyItem, bool _haveItem)
    {
        shopItem = buyItem;
        inventoryItem = null;
        haveItem = _haveItem;
        SetCraftItemSlot(shopItem.getItemId().ToString());
    }

    /// <summary>
    /// Clearing inventoryItem makes the shop show the full price and OnClick treat the slot as a
    /// buy.
    /// </summary>
    public void SetBuyItemWithItem(ShopItem buyItem)
    {
        shopItem = buyItem;
        inventoryItem = null;
        SetCraftItemSlot(shopItem.getItemId().ToString());
    }

    /// <summary>
    /// canCraft keeps its previous value here.
    /// </summary>
    public void SetSellItemWithInventoryItem(InventoryItem sellItem)
    {
        inventoryItem = sellItem;
        SetCraftItemSlot(inventoryItem._item_id);
    }

    /// <summary>
    /// Controllers are fetched only for the panel types that use them, so the others stay null;
    /// child widgets are found by fixed child names under this slot.
    /// </summary>
    public void GetAllComponent()
    {
        if (panelType == PanelType.Craft || panelType == PanelType.Refine)
        {
            craft_controller = GameObject.Find("CraftFunction").GetComponentInChildren<Craft_Controller>();
        }

        if (panelType == PanelType.Shop || panelType == PanelType.PVPShop || panelType == PanelType.CostumeShop)
        {
            shop_controller = GameObject.Find("UI Root/Camera").GetComponent<Shop_Controller>();
        }

        if (panelType == PanelType.Fusion || panelType == PanelType.Alchemy)
        {
            alchemy_controller = GameObject.Find("AlchemyFunction").GetComponentInChildren<Alchemy_Controller>();
        }

        atlas_controller = GameObject.Find("UI Root/Camera").GetComponent<Atlas_ItemIcon_Controller>();
        itemRank = transform.Find("ItemFrame").GetComponent<UISprite>();
        itemSprite = transform.Find("ItemSprite").GetComponent<UISprite>();
        itemPriceIcon = transform.Find("GoldIcon").GetComponent<UISprite>();
        itemTypeIcon = transform.Find("ItemTypeIcon").GetComponent<UISprite>();
        itemName = transform.Find("ItemName").GetComponent<UILabel>();
        itemDesc = transform.Find("Desc").GetComponent<UILabel>();
        itemPriceAmount = transform.Find("GoldIcon/price").GetComponent<UILabel>();
        itemAmount = transform.Find("Amount").GetComponent<UILabel>();
        noticeIcon = transform.Find("Notice").gameObject;

        // PVP and costume shops swap the price icon sprite; the plain Shop keeps its default.
        if (panelType == PanelType.PVPShop)
        {
            itemPriceIcon.spriteName = "PVP_medal";
        }
        if (panelType == PanelType.CostumeShop)
        {
            itemPriceIcon.spriteName = "diamond";
        }
        // The price icon shows only on the shop types (Shop, PVPShop, CostumeShop).
        if (panelType != PanelType.Shop && panelType != PanelType.PVPShop && panelType != PanelType.CostumeShop)
        {
            itemPriceIcon.gameObject.SetActive(false);
        }

        equipDetailSetting = GameObject.Find("UI Root/Camera/Inventory_Equipment_Detail_Panel").GetComponent<ItemDetail_Setting>();
        // Costume shop slots skip the misc panel lookup and only get the equipment panel.
        if (panelType != PanelType.CostumeShop)
        {
            miscDetailSetting = GameObject.Find("UI Root/Camera/Inventory_Misc_Detail_Panel").GetComponent<ItemDetail_Setting>();
        }

        // GetExtraComponent needs atlas_controller and the detail panels found above, so it runs
        // only after them and only when an id is set.
        if (currentItemId != string.Empty)
        {
            GetExtraComponent();
        }

        isGetComponent = true;
    }

    /// <summary>
    /// Craft slots choose the panel from the item's _subType; all others use its lowercased _type.
    /// </summary>
    private void GetExtraComponent()
    {
        Item craftItem = atlas_controller.Get_ItemWithItemId(currentItemId);
        string currentItem = craftItem._type.ToLower();
        if (panelType == PanelType.Craft)
        {
            string craftItemType = craftItem._subType;
            if (currentItemType != craftItemType)
            {
                if (CheckItemType(craftItemType))
                {
                    itemDetailSetting = equipDetailSetting;
                }
                else
                {
                    itemDetailSetting = miscDetailSetting;
                }
                currentItemType = craftItemType;
            }
        }
        else
        {
            if (currentItemType != currentItem)
            {
                if (CheckItemType(currentItem))
                {
                    itemDetailSetting = equipDetailSetting;
                }
                else
                {
                    // The misc panel's SelectAmountFrame child, when present, becomes the amount
                    // picker used by the shop click; choosing the equipment panel leaves any
                    // earlier picker in place.
                    itemDetailSetting = miscDetailSetting;
                    if (itemDetailSetting.transform.Find("SelectAmountFrame") != null)
                    {
                        itemAmountSetting = itemDetailSetting.transform.Find("SelectAmountFrame").GetComponent<SelectItemAmount>();
                    }
                }
                currentItemType = currentItem;
            }
        }
    }

    /// <summary>
    /// Substring match, so any type containing one of these words counts as equipment; "recipe" is
    /// not listed, so recipes use the misc panel.
    /// </summary>
    private bool CheckItemType(string itemType)
    {
        return itemType.Contains("weapon") || itemType.Contains("armor") || itemType.Contains("accessory") || itemType.Contains("costume") || itemType.Contains("sphere");
    }
}
