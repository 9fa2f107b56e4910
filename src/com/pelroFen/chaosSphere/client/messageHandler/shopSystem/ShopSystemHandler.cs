/*
 * Builds the client's shop requests and sends them to the server as SmartFox extension requests.
 * Each public method puts the character id into a new SFSObject, adds a shop id and an item list
 * when the command needs them, and logs the payload when debug mode is on. It then passes an
 * ExtensionRequest, named after the command, to the inherited sendMessage and returns that call's
 * bool. The server's answer does not come back through these methods. It arrives later through
 * ShopSystemListener, under the same command name with an "Rs" suffix, so callers must register
 * the matching listener callback before sending.
 */
using System.Collections.Generic;
using com.pelroFen.chaosSphere.client.utility;
using com.pelroFen.chaosSphere.common.networkObject;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using Object = System.Object;

namespace com.pelroFen.chaosSphere.client.messageHandler.shopSystem
{
    /// <summary>
    /// Holds no state of its own, so its send methods can be called in any order and more than
    /// once; each call builds a separate payload.
    /// </summary>
    public class ShopSystemHandler : BaseSystemHandler
    {
        public ShopSystemHandler() : base()
        {
        }

        /// <summary>
        /// Asks which shops of the given type the character can use. The reply,
        /// getAvailableShopListRs, carries a list of shop ids, and those are the values the other
        /// methods take as shopId.
        /// </summary>
        public bool sendGetAvailableShopList(int characterId, string shopType)
        {
            // Every call builds a new SFSObject, so one request's keys never carry over into the
            // next.
            ISFSObject sendData = SFSObject.NewInstance();
            sendData.PutInt("characterId", characterId);
            sendData.PutUtfString("shopType", shopType);

            if (this.isDebugMode())
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ShopSystemHandler " + "[sendGetAvailableShopList send getAvailableShopList message: characterId=" + characterId + ", shopType=" + shopType + "]");

            // The bool is whatever the inherited sendMessage reports about sending. Whether the
            // shop query worked is only known once getAvailableShopListRs reaches the listener.
            return sendMessage(new ExtensionRequest("getAvailableShopList", sendData));
        }

        /// <summary>
        /// Requests the goods of a single shop. The reply gives the shop items, item packs and a
        /// remaining time.
        /// </summary>
        public bool sendGetShopItemList(int characterId, int shopId)
        {
            ISFSObject sendData = SFSObject.NewInstance();
            sendData.PutInt("characterId", characterId);
            sendData.PutInt("shopId", shopId);

            if (this.isDebugMode())
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ShopSystemHandler " + "[sendGetShopItemList send getShopItemList message: characterId= " + characterId + ",shopId=" + shopId+"]");

            return sendMessage(new ExtensionRequest("getShopItemList", sendData));
        }

        /// <summary>
        /// Buys goods for gold. Each ItemAmount is added with AddClass in list order, so the server
        /// gets class objects, not plain numbers. An empty list sends an empty array, and a null
        /// list throws in the foreach before anything is sent.
        /// </summary>
        public bool sendBuyItemWithGold(int characterId, int shopId, List<ItemAmount> buyItemList)
        {
            ISFSObject sendData = SFSObject.NewInstance();
            sendData.PutInt("characterId", characterId);
            sendData.PutInt("shopId", shopId);
            ISFSArray buyItemArray = new SFSArray();
            foreach (ItemAmount item in buyItemList)
                buyItemArray.AddClass(item);
            // The array is stored under "buyItemList". The medal purchase uses the same key, so
            // the two payloads differ only in the command name.
            sendData.PutSFSArray("buyItemList", buyItemArray);

            if (this.isDebugMode())
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ShopSystemHandler " + "[sendBuyItemWithGold send buyItemWithGold message: characterId=" + characterId + ", shopId=" + shopId + ", buyItemList=" + LogUtility.listToString(buyItemList) + "]");

            // The reply is buyItemWithGoldRs, which gives the new gold total and the inventory
            // entries that changed.
            return sendMessage(new ExtensionRequest("buyItemWithGold", sendData));
        }

        /// <summary>
        /// Same payload shape as the gold purchase. The reply, buyItemWithMedalRs, reports a medal
        /// total and changed gift entries instead of gold and inventory.
        /// </summary>
        public bool sendBuyItemWithMedal(int characterId, int shopId, List<ItemAmount> buyItemList)
        {
            ISFSObject sendData = SFSObject.NewInstance();
            sendData.PutInt("characterId", characterId);
            sendData.PutInt("shopId", shopId);
            ISFSArray buyItemArray = new SFSArray();
            foreach (ItemAmount item in buyItemList)
                buyItemArray.AddClass(item);
            sendData.PutSFSArray("buyItemList", buyItemArray);

            if (this.isDebugMode())
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ShopSystemHandler " + "[sendBuyItemWithMedal send buyItemWithMedal message: characterId=" + characterId + ", shopId=" + shopId + ", buyItemList=" + LogUtility.listToString(buyItemList) + "]");

            return sendMessage(new ExtensionRequest("buyItemWithMedal", sendData));
        }

        /// <summary>
        /// Trades items within a shop. The array goes under "exchangeItemList", not "buyItemList",
        /// and the server tells the commands apart by this key together with the command name.
        /// </summary>
        public bool sendExchangeItem(int characterId, int shopId, List<ItemAmount> exchangeItemList)
        {
            ISFSObject sendData = SFSObject.NewInstance();
            sendData.PutInt("characterId", characterId);
            sendData.PutInt("shopId", shopId);
            ISFSArray exchangeItemArray = new SFSArray();
            foreach (ItemAmount item in exchangeItemList)
                exchangeItemArray.AddClass(item);
            sendData.PutSFSArray("exchangeItemList", exchangeItemArray);

            if (this.isDebugMode())
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ShopSystemHandler " + "[sendExchangeItem send exchangeItem message: characterId=" + characterId + ", shopId=" + shopId + ", exchangeItemList=" + LogUtility.listToString(exchangeItemList) + "]");

            return sendMessage(new ExtensionRequest("exchangeItem", sendData));
        }

        /// <summary>
        /// Sells inventory entries. No shop id is sent, and the list holds InventoryAmount rather
        /// than ItemAmount. The reply, sellItemRs, may be a failure with description "itemExpired"
        /// that still lists changed inventory.
        /// </summary>
        public bool sendSellItem(int characterId, List<InventoryAmount> sellItemList)
        {
            ISFSObject sendData = SFSObject.NewInstance();
            sendData.PutInt("characterId", characterId);
            ISFSArray exchangeItemArray = new SFSArray();
            foreach (InventoryAmount item in sellItemList)
                exchangeItemArray.AddClass(item);
            // The array of InventoryAmount objects is stored under "sellItemList", whatever the
            // local variable is called.
            sendData.PutSFSArray("sellItemList", exchangeItemArray);

            if (this.isDebugMode())
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ShopSystemHandler " + "[sendSellItem send sellItem message: characterId=" + characterId + ", sellItemList=" + LogUtility.listToString(sellItemList) + "]");

            return sendMessage(new ExtensionRequest("sellItem", sendData));
        }

        /// <summary>
        /// Same keys and payload as sendExchangeItem; only the command name differs. The listener
        /// handles its reply, exchangeRandomItemRs, and also handles a separate
        /// exchangeRandomItemBc message.
        /// </summary>
        public bool sendExchangeRandomItem(int characterId, int shopId, List<ItemAmount> exchangeItemList)
        {
            ISFSObject sendData = SFSObject.NewInstance();
            sendData.PutInt("characterId", characterId);
            sendData.PutInt("shopId", shopId);
            ISFSArray exchangeItemArray = new SFSArray();
            foreach (ItemAmount item in exchangeItemList)
                exchangeItemArray.AddClass(item);
            sendData.PutSFSArray("exchangeItemList", exchangeItemArray);

            if (this.isDebugMode())
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ShopSystemHandler " + "[sendExchangeRandomItem send exchangeRandomItem message: characterId=" + characterId + ", shopId=" + shopId + ", exchangeItemList=" + LogUtility.listToString(exchangeItemList) + "]");

            return sendMessage(new ExtensionRequest("exchangeRandomItem", sendData));
        }
    }
}
