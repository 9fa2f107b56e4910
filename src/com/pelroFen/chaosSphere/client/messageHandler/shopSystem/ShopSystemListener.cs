/*
 * Receives the server's shop replies and turns them into typed callbacks for game code. After
 * registerEventListener is called, every extension response passes to onExtensionResponse. That
 * method picks a parser by the "cmd" name and ignores any name it does not know. Each parser reads
 * the "params" object, treats the reply as successful only when "result" equals "success", and on
 * success copies the server arrays into new lists. It logs the result in debug mode and then calls
 * the delegate stored by the matching setter, if one is set. On failure, callbacks get empty lists
 * and a default number such as -1 or 0, never null, so a caller must check the result flag before
 * using them.
 */
using System.Collections.Generic;
using com.pelroFen.chaosSphere.client.utility;
using com.pelroFen.chaosSphere.common.networkObject;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace com.pelroFen.chaosSphere.client.messageHandler.shopSystem
{

    public class ShopSystemListener : BaseSystemListener
    {
        /// <summary>
        /// Every reply delegate except the broadcast one starts with the success flag and the
        /// server's description. The list arguments are new lists built by this listener for each
        /// reply.
        /// </summary>
        public delegate void OnGetAvailableShopList(bool result, string description, List<int> shopIdList);
        public delegate void OnGetShopItemListRs(bool result, string description, int remainingTime, List<ShopItem> shopItemList, List<ShopItemPack> shopItemPckList);
        public delegate void OnBuyItemWithGoldRs(bool result, string description, int currentGold, List<Inventory> changedInventoryList);
        public delegate void OnBuyItemWithMedalRs(bool result, string description, int currentMedal, List<Gift> changedGiftList);
        public delegate void OnExchangeItemRs(bool result, string description, List<Inventory> changedInventoryList, List<Gift> changedGiftList);
        public delegate void OnExchangeRandomItemRs(bool result, string description, List<Inventory> changedInventoryList, List<Gift> changedGiftList);
        /// <summary>
        /// The broadcast carries no result or description, only who got which item.
        /// </summary>
        public delegate void OnExchangeRandomItemBc(string characterName, int itemId);

        public delegate void OnSellItemRs(bool result, string description, int currentGold, List<Inventory> changedInventoryList);

        // Listener delegate
        private OnGetAvailableShopList onGetAvailableShopList;
        /// <summary>
        /// One callback is stored per reply. A setter replaces the earlier value, so only the last
        /// delegate passed is called, unless the caller combines delegates before passing them in.
        /// </summary>
        private OnGetShopItemListRs onGetShopItemListRs;
        private OnBuyItemWithGoldRs onBuyItemWithGoldRs;
        private OnBuyItemWithMedalRs onBuyItemWithMedalRs;
        private OnExchangeItemRs onExchangeItemRs;
        private OnExchangeRandomItemRs onExchangeRandomItemRs;
        private OnExchangeRandomItemBc onExchangeRandomItemBc;
        private OnSellItemRs onSellItemRs;

        public ShopSystemListener() : base()
        {
        }

        /// <summary>
        /// Calls the base registration first, then subscribes to EXTENSION_RESPONSE. Shop callbacks
        /// only fire for responses received after this call.
        /// </summary>
        public override void registerEventListener(SmartFox smartFox)
        {
            base.registerEventListener(smartFox);
            smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, onExtensionResponse);
        }
        
        /// <summary>
        /// Because it subscribes to all extension responses, this method also sees commands from
        /// other systems. Any "cmd" not in this chain falls through without effect.
        /// </summary>
        public override void onExtensionResponse(BaseEvent evt)
        {
            // The direct cast expects "cmd" to be a string. A null value passes the cast and
            // simply matches no branch.
            string command = (string)evt.Params["cmd"];

            if (command == "getAvailableShopListRs")
            {
                parseGetAvailableShopList(evt);
            }
            else if (command == "getShopItemListRs")
            {
                parseGetShopItemListRs(evt);
            }
            else if (command == "buyItemWithGoldRs")
            {
                parseBuyItemWithGoldRs(evt);
            }
            else if (command == "buyItemWithMedalRs")
            {
                parseBuyItemWithMedalRs(evt);
            }
            else if (command == "exchangeItemRs")
            {
                parseExchangeItemRs(evt);
            }
            else if(command == "sellItemRs")
            {
                parseSellItemRs(evt);
            }
            else if (command == "exchangeRandomItemRs")
            {
                parseExchangeRandomItemRs(evt);
            }
            else if(command == "exchangeRandomItemBc")
            {
                parseExchangeRandomItemBc(evt);
            }
        }

        /// <summary>
        /// Replaces any earlier sell callback; passing null turns the callback off.
        /// </summary>
        public void setOnSellItemRs(OnSellItemRs onSellItemRs)
        {
            this.onSellItemRs = onSellItemRs;
        }

        /// <summary>
        /// Parses sellItemRs. On success it reads currentGold and the changed inventory. On an
        /// "itemExpired" failure it still reads the inventory changes, so the client can update
        /// expired items. Example: result "fail" with description "itemExpired" calls back with
        /// (false, "itemExpired", -1, the listed inventory).
        /// </summary>
        private void parseSellItemRs(BaseEvent evt)
        {
            ISFSObject receivedData = (SFSObject)evt.Params["params"];

            // Any other result string, including a missing one, counts as failure.
            bool result = receivedData.GetUtfString("result") == "success";
            string description = receivedData.GetUtfString("description");

            List<Inventory> changedInventoryList = new List<Inventory>();
            // -1 stands for "no gold value sent"; it is replaced only on success.
            int currentGold = -1;
            if(result)
            {
                currentGold = receivedData.GetInt("currentGold");
                ISFSArray clieanInventoryArray = receivedData.GetSFSArray("changedInventoryList");
                for (int i = 0; i < clieanInventoryArray.Size(); i++)
                {
                    // GetClass returns the object the server registered for that element. The cast
                    // throws if that object is not an Inventory.
                    Inventory itemAmt2 = (Inventory)clieanInventoryArray.GetClass(i);
                    changedInventoryList.Add(itemAmt2);
                }
            } else if (description == "itemExpired")
            {
                ISFSArray clieanInventoryArray = receivedData.GetSFSArray("changedInventoryList");
                for (int i = 0; i < clieanInventoryArray.Size(); i++)
                {
                    Inventory itemAmt2 = (Inventory)clieanInventoryArray.GetClass(i);
                    changedInventoryList.Add(itemAmt2);
                }
            }

            // log msg to message box.
            if(this.isDebugMode())
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ShopSystemListener " + "[receive sellItemRs param: result=" + result + ", description=" + description + ", currentGold=" + currentGold + ", changedInventoryList="+ LogUtility.listToString(changedInventoryList)+"]");

            // If no callback is set, the reply is still parsed and logged but then dropped.
            if (onSellItemRs != null)
            {
                this.onSellItemRs(result, description, currentGold, changedInventoryList);
            }
        }

        public void setOnExchangeItemRs(OnExchangeItemRs onExchangeItemRs)
        {
            this.onExchangeItemRs = onExchangeItemRs;
        }

        /// <summary>
        /// Parses exchangeItemRs. Both arrays are read only on success, so a failure calls back
        /// with two empty lists. A success reply must contain both "changedInventoryList" and
        /// "changedGiftList".
        /// </summary>
        private void parseExchangeItemRs(BaseEvent evt)
        {
            ISFSObject receivedData = (SFSObject)evt.Params["params"];

            bool result = receivedData.GetUtfString("result") == "success";
            string description = receivedData.GetUtfString("description");

            List<Inventory> changedInventoryList = new List<Inventory>();
            List<Gift> changedGiftList = new List<Gift>();

            if (result)
            {
                ISFSArray clieanInventoryArray = receivedData.GetSFSArray("changedInventoryList");
                for (int i = 0; i < clieanInventoryArray.Size(); i++)
                {
                    Inventory itemAmt2 = (Inventory)clieanInventoryArray.GetClass(i);
                    changedInventoryList.Add(itemAmt2);
                }

                ISFSArray cleanGiftArray = receivedData.GetSFSArray("changedGiftList");
                for (int i = 0; i < cleanGiftArray.Size(); i++)
                {
                    Gift itemAmt2 = (Gift)cleanGiftArray.GetClass(i);
                    changedGiftList.Add(itemAmt2);
                }
            }

            // log msg to message box.
            if (this.isDebugMode())
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ShopSystemListener " + "[receive exchangeItemRs param: result="         + result + 
                    ", description="         + description + 
                    ", changedInventoryList=" + LogUtility.listToString(changedInventoryList) + 
                    ", changedGiftList="      + LogUtility.listToString(changedGiftList) + "]");

            if (onExchangeItemRs != null)
            {
                this.onExchangeItemRs(result, description, changedInventoryList, changedGiftList);
            }
        }

        public void setOnExchangeRandomItemRs(OnExchangeRandomItemRs onExchangeRandomItemRs)
        {
            this.onExchangeRandomItemRs = onExchangeRandomItemRs;
        }

        /// <summary>
        /// Same parsing as parseExchangeItemRs, with its own delegate, so game code can react to
        /// random exchanges separately.
        /// </summary>
        private void parseExchangeRandomItemRs(BaseEvent evt)
        {
            ISFSObject receivedData = (SFSObject)evt.Params["params"];

            bool result = receivedData.GetUtfString("result") == "success";
            string description = receivedData.GetUtfString("description");

            List<Inventory> changedInventoryList = new List<Inventory>();
            List<Gift> changedGiftList = new List<Gift>();

            if (result)
            {
                ISFSArray clieanInventoryArray = receivedData.GetSFSArray("changedInventoryList");
                for (int i = 0; i < clieanInventoryArray.Size(); i++)
                {
                    Inventory itemAmt2 = (Inventory)clieanInventoryArray.GetClass(i);
                    changedInventoryList.Add(itemAmt2);
                }

                ISFSArray cleanGiftArray = receivedData.GetSFSArray("changedGiftList");
                for (int i = 0; i < cleanGiftArray.Size(); i++)
                {
                    Gift itemAmt2 = (Gift)cleanGiftArray.GetClass(i);
                    changedGiftList.Add(itemAmt2);
                }
            }

            // log msg to message box.
            if (this.isDebugMode())
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ShopSystemListener " + "[receive exchangeRandomItemRs param: result=" + result +
                    ", description=" + description +
                    ", changedInventoryList=" + LogUtility.listToString(changedInventoryList) +
                    ", changedGiftList=" + LogUtility.listToString(changedGiftList) + "]");

            if (onExchangeRandomItemRs != null)
            {
                this.onExchangeRandomItemRs(result, description, changedInventoryList, changedGiftList);
            }
        }

        public void setOnExchangeRandomItemBc(OnExchangeRandomItemBc onExchangeRandomItemBc)
        {
            this.onExchangeRandomItemBc = onExchangeRandomItemBc;
        }

        /// <summary>
        /// Parses exchangeRandomItemBc. There is no success check: the name and item id are read
        /// straight from the payload and passed on as they are.
        /// </summary>
        private void parseExchangeRandomItemBc(BaseEvent evt)
        {
            ISFSObject receivedData = (SFSObject)evt.Params["params"];

            string characterName = receivedData.GetUtfString("characterName");
            int itemId = receivedData.GetInt("itemId");

            // log msg to message box.
            if (this.isDebugMode())
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ShopSystemListener " + "[receive exchangeRandomItemBc param: characterName=" + characterName +
                    ", itemId=" + itemId + "]");

            if (onExchangeRandomItemBc != null)
            {
                this.onExchangeRandomItemBc(characterName, itemId);
            }
        }

        public void setOnBuyItemWithMedalRs(OnBuyItemWithMedalRs onBuyItemWithMedalRs)
        {
            this.onBuyItemWithMedalRs = onBuyItemWithMedalRs;
        }

        /// <summary>
        /// Parses buyItemWithMedalRs. On success it reads currentMedal and the changed gifts. On
        /// failure the medal value stays -1 and the gift list stays empty.
        /// </summary>
        private void parseBuyItemWithMedalRs(BaseEvent evt)
        {
            ISFSObject receivedData = (SFSObject)evt.Params["params"];

            bool result = receivedData.GetUtfString("result") == "success";
            string description = receivedData.GetUtfString("description");

            int currentMedal = -1;
            List<Gift> changedGiftList = new List<Gift>();

            if (result)
            {
                currentMedal = receivedData.GetInt("currentMedal");
                ISFSArray clieanGiftArray = receivedData.GetSFSArray("changedGiftList");
                for (int i = 0; i < clieanGiftArray.Size(); i++)
                {
                    Gift itemAmt2 = (Gift)clieanGiftArray.GetClass(i);
                    changedGiftList.Add(itemAmt2);
                }
            }

            // log msg to message box.
            if (this.isDebugMode())
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ShopSystemListener " + "[receive buyItemWithMedalRs param: result=" + result 
                    + ", description=" + description 
                    + ", currentMedal=" + currentMedal 
                    + ", changedGiftList=" + LogUtility.listToString(changedGiftList) + "]");

            if (onBuyItemWithMedalRs != null)
            {
                this.onBuyItemWithMedalRs(result, description, currentMedal, changedGiftList);
            }
        }

        public void setOnBuyItemWithGoldRs(OnBuyItemWithGoldRs onBuyItemWithGoldRs)
        {
            this.onBuyItemWithGoldRs = onBuyItemWithGoldRs;
        }

        /// <summary>
        /// Parses buyItemWithGoldRs. It works like the sell parser, except that no failure
        /// description triggers reading the inventory list.
        /// </summary>
        private void parseBuyItemWithGoldRs(BaseEvent evt)
        {
            ISFSObject receivedData = (SFSObject)evt.Params["params"];

            bool result = receivedData.GetUtfString("result") == "success";
            string description = receivedData.GetUtfString("description");
            
            List<Inventory> changedInventoryList = new List<Inventory>();
            int currentGold = -1;

            if (result)
            {
                currentGold = receivedData.GetInt("currentGold");
                ISFSArray clieanInventoryArray = receivedData.GetSFSArray("changedInventoryList");
                for (int i = 0; i < clieanInventoryArray.Size(); i++)
                {
                    Inventory itemAmt2 = (Inventory)clieanInventoryArray.GetClass(i);
                    changedInventoryList.Add(itemAmt2);
                }
            }

            // log msg to message box.
            if (this.isDebugMode())
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ShopSystemListener " + "[receive buyItemRs param: result=" + result + ", description=" + description + ", currentGold=" + currentGold + ", changedInventoryList=" + LogUtility.listToString(changedInventoryList) + "]");

            if (onBuyItemWithGoldRs != null)
            {
                this.onBuyItemWithGoldRs(result, description, currentGold, changedInventoryList);
            }
        }

        public void setOnGetShopItemListRs(OnGetShopItemListRs onGetShopItemListRs)
        {
            this.onGetShopItemListRs = onGetShopItemListRs;
        }

        /// <summary>
        /// Parses getShopItemListRs. On success it reads remainingTime and two arrays, shop items
        /// and item packs. On failure remainingTime stays 0, which looks the same as a real zero,
        /// so callers must check the result first.
        /// </summary>
        private void parseGetShopItemListRs(BaseEvent evt)
        {
            ISFSObject receivedData = (SFSObject)evt.Params["params"];

            bool result = receivedData.GetUtfString("result") == "success";
            string description = receivedData.GetUtfString("description");

            int remainingTime = 0;
            List<ShopItem> shopItemList = new List<ShopItem>();
            List<ShopItemPack> shopItemPackList = new List<ShopItemPack>();
            if (result)
            {
                remainingTime = receivedData.GetInt("remainingTime");
                ISFSArray shopItemArray = receivedData.GetSFSArray("shopItemList");
                for (int i = 0; i < shopItemArray.Size(); i++)
                {
                    ShopItem shopItem = (ShopItem)shopItemArray.GetClass(i);
                    shopItemList.Add(shopItem);
                }

                // Packs are read from "shopItemPackList" after the single items, and the two lists
                // are passed as separate callback arguments.
                ISFSArray shopItemPackArray = receivedData.GetSFSArray("shopItemPackList");
                for (int i = 0; i < shopItemPackArray.Size(); i++)
                {
                    ShopItemPack shopItemPack = (ShopItemPack)shopItemPackArray.GetClass(i);
                    shopItemPackList.Add(shopItemPack);
                }
            }

            // log msg to message box.
            if (this.isDebugMode())
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ShopSystemListener " + "[receive getShopItemListRs param: result=" + result + ", description=" + description + ", remainingTime=" + remainingTime + ", shopItemList=" + LogUtility.listToString(shopItemList) + ", shopItemPackList=" + LogUtility.listToString(shopItemPackList) + "]");
            
            if (onGetShopItemListRs != null)
            {
                this.onGetShopItemListRs(result, description, remainingTime, shopItemList, shopItemPackList);
            }
        }

        public void setOnGetAvailableShopList(OnGetAvailableShopList onGetAvailableShopList)
        {
            this.onGetAvailableShopList = onGetAvailableShopList;
        }

        /// <summary>
        /// Parses getAvailableShopListRs. The shop ids are plain ints in the array, so it reads
        /// them with GetInt instead of GetClass.
        /// </summary>
        private void parseGetAvailableShopList(BaseEvent evt)
        {
            ISFSObject receivedData = (SFSObject)evt.Params["params"];

            bool result = receivedData.GetUtfString("result") == "success";
            string description = receivedData.GetUtfString("description");

            List<int> shopIdList = new List<int>();
            if(result)
            {
                ISFSArray shopIdArray = receivedData.GetSFSArray("shopIdList");
                for (int i = 0; i < shopIdArray.Size(); i++)
                {
                    shopIdList.Add(shopIdArray.GetInt(i));
                }
            }

            // log msg to message box.
            if (this.isDebugMode())
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ShopSystemListener " + "[receive getAvailableShopList param: result=" + result + ", description=" + description + ", shopIdList=" + LogUtility.listToString(shopIdList) + "]");

            // The id list goes to the callback even when empty, so a failed or empty reply gives
            // an empty list, never null.
            if (onGetAvailableShopList != null)
            {
                this.onGetAvailableShopList(result, description, shopIdList);
            }
        }
    }
}
