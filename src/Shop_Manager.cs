/*
 * Checks and carries out shop sales and purchases against shared game system managers. Start finds
 * the item, inventory, character and user-data components under the "Game_System_Manager" object.
 * CanSell and CanBuy return "success" or a reason code, while SellItemProcess and BuyItemProcess
 * change inventory and currency without repeating those checks, so each is paired with a prior
 * "success". Prices come from the item catalog through GET_Item as strings, parsed to int and
 * multiplied by the amount.
 */
using System.Collections.Generic;
using UnityEngine;

public class Shop_Manager : MonoBehaviour
{
    private InventoryManager inventory_manager;
    private ItemManager item_manager;
    private CharacterManager character_manager;
    private UserDataManager user_manager;
    
    /// <summary>
    /// GET_Item resolves item_manager again if it is still null, so lookups can work even if they
    /// run before Start.
    /// </summary>
    void Start() {
        item_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<ItemManager>();
        inventory_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<InventoryManager>();
        character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
        user_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<UserDataManager>();
    }

    /// <summary>
    /// Checks run in a fixed order and the first failure decides the result: held amount, equip
    /// status, extension slot, then whether the slot allows removal. For example, _amount "3" with
    /// amount 5 returns "sellItemNotEnough" before anything else is checked.
    /// </summary>
    public string CanSell(InventoryItem sellItem, int amount)
    {
        string returnValue = "success";
        if (int.Parse(sellItem._amount) >= amount)
        {
            if (!sellItem._equipStatus)
            {
                if (inventory_manager.CheckInventoryItemExtensionSlotIsEmpty(sellItem))
                {
                    if (!inventory_manager.canRemoveItemWithSpecificSlot(sellItem._slot_id, sellItem._item_id, amount.ToString()))
                    {
                        returnValue = "noItem";
                    }
                }
                else
                {
                    returnValue = "equipSphere";
                }
            }
            else
            {
                returnValue = "equipItem";
            }
        }
        else
        {
            returnValue = "sellItemNotEnough";
        }

        return returnValue;
    }

    /// <summary>
    /// Removes the amount from the item's own slot, then pays its gold price times the amount, so a
    /// price of "40" sold 3 times credits 120 gold.
    /// </summary>
    public void SellItemProcess(InventoryItem sellItem, int amount)
    {
        inventory_manager.removeItemWithSpecificSlot(sellItem._slot_id, amount.ToString());
        var item = GET_Item(sellItem._item_id);
        character_manager.AddGoldProcess(int.Parse(item._goldPrice) * amount);
    }

    public string CanBuy(com.pelroFen.chaosSphere.common.networkObject.ItemAmount buyItem, int amount, int currencyType)
    {
        string returnValue = "success";

        // The catalog item is looked up only when buyItem is non-null.
        var item = buyItem != null ? GET_Item(buyItem.getItemId().ToString()) : null;
        if (buyItem != null)
        {
            // A stock of -1 passes this check for any requested amount.
            if (buyItem.getAmount()>= amount || buyItem.getAmount() == -1)
            {
                if (inventory_manager.canAddItem())
                {
                    // A currencyType other than 0, 1 or 2 skips every price check, so the result
                    // stays "success" once stock and inventory room pass.
                    if (currencyType == 0) // gold
                    {
                        if (!character_manager.CanMinusGold(int.Parse(item._goldPrice) * amount))
                        {
                            returnValue = "notEnoughGold";
                        }
                    }
                    else if (currencyType == 1) // pvp medal
                    {
                        if (!character_manager.CanMinusPVPMedal(int.Parse(item._pvpMedalPrice) * amount))
                        {
                            returnValue = "notEnoughMedal";
                        }
                    }
                    else if (currencyType == 2) // gem
                    {
                        if (!user_manager.CanMinusGem(int.Parse(item._gemPrice) * amount))
                        {
                            returnValue = "notEnoughDiamond";
                        }
                    }
                }
                else
                {
                    returnValue = "inventoryFull";
                }
            }
            else
            {
                returnValue = "buyItemNotEnough";
            }
        }
        else
        {
            returnValue = "noItem";
        }

        return returnValue;
    }

    /// <summary>
    /// addItem takes parallel lists of ids and amounts, so the single purchase is wrapped in
    /// one-element lists; an unknown currencyType adds the item without charging anything.
    /// </summary>
    public void BuyItemProcess(string itemID, int amount, int currencyType)
    {
        List<string> itemId = new List<string>();
        List<int> itemAmount = new List<int>();

         itemId.Add(itemID);
         itemAmount.Add(amount);

        inventory_manager.addItem(itemId, itemAmount);

        var item = GET_Item(itemID);
        if (currencyType == 0) // gold
        {
            // The price times amount is already an int, so CeilToInt leaves it unchanged, for
            // example 25 times 4 deducts 100.
            character_manager.MinusGoldProcess(Mathf.CeilToInt(int.Parse(item._goldPrice) * amount));
        }
        else if (currencyType == 1) // pvp medal
        {
            character_manager.MinusPVPMedalProcess(Mathf.CeilToInt(int.Parse(item._pvpMedalPrice) * amount));
        }
        else if (currencyType == 2) // gem
        {
            user_manager.MinusGem(Mathf.CeilToInt(int.Parse(item._gemPrice) * amount));
        }
    }

    /// <summary>
    /// Returns the first catalog item whose id equals itemID.
    /// </summary>
    Item GET_Item(string itemID)
    {
        if (item_manager == null)
        {
            item_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<ItemManager>();
        }

        // Matches by exact id equality; null when none matches.
        Item returnItem = item_manager._list.Find(x => x._id == itemID);
      
        return returnItem;
    }

}
