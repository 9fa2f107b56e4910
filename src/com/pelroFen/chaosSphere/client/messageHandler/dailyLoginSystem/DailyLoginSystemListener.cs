/*
 * Receives SmartFox extension responses for the daily login features, converts each response's
 * "params" object into typed values and passes them to a callback the caller has registered.
 * registerEventListener subscribes onExtensionResponse to EXTENSION_RESPONSE, which routes on the
 * "cmd" string to one parse method per response type. Each parse method follows the same steps: it
 * reads result and description, reads the payload only on success, logs in debug mode, and then
 * invokes its delegate if one is set. Each delegate field holds one callback, and calling its
 * setter replaces the previous one. If a callback is not set before its response arrives, that
 * response is parsed and logged but not delivered.
 */
namespace com.pelroFen.chaosSphere.client.messageHandler.dailyLoginSystem
{
    using System.Collections.Generic;
    using com.pelroFen.chaosSphere.client.utility;
    using com.pelroFen.chaosSphere.common.networkObject;
    using Sfs2X;
    using Sfs2X.Core;
    using Sfs2X.Entities.Data;
    using UnityEngine;

    /// <summary>
    /// Each response type is paired with a delegate type, a private field holding the current
    /// callback, a public setter and a parse method.
    /// </summary>
    public class DailyLoginSystemListener : BaseSystemListener
    {
        /// <summary>
        /// result is true only when the server sent exactly "success"; on any other value
        /// changedGiftList arrives empty, never null.
        /// </summary>
        public delegate void OnClaimDailyLogin2RewardRs(bool result, string description, List<Gift> changedGiftList);

        /// <summary>
        /// Single callback slot that is null until its setter is called; setting it again
        /// overwrites the earlier callback rather than adding a second one.
        /// </summary>
        private OnClaimDailyLogin2RewardRs onClaimDailyLogin2RewardRs;

        /// <summary>
        /// On failure, rewardGift is a freshly constructed default Gift rather than null.
        /// </summary>
        public delegate void OnClaimDailyLoginRewardRs(bool result, string description, Gift rewardGift);

        private OnClaimDailyLoginRewardRs onClaimDailyLoginRewardRs;

        /// <summary>
        /// When result is false, dailyRewardList is empty and consecutiveLogin2 is 0.
        /// </summary>
        public delegate void OnGetDailyLogin2RewardListRs(bool result, string description, List<DailyReward> dailyRewardList, int consecutiveLogin2);

        private OnGetDailyLogin2RewardListRs onGetDailyLogin2RewardListRs;

        public delegate void OnclaimDailyShareSocialRewardRs(bool result, string description, List<Gift> changedGiftList);

        private OnclaimDailyShareSocialRewardRs onclaimDailyShareSocialRewardRs;

        public delegate void OnclaimPlutusDailyLoginRewardRs(bool result, string description, List<Gift> changedGiftList);

        private OnclaimPlutusDailyLoginRewardRs onclaimPlutusDailyLoginRewardRs;

        /// <summary>
        /// plutusDayCount and idItemPack come from the server whatever the result; consecutiveLogin
        /// is 0, choosableItem is a default instance and choosableItemList is empty when result is
        /// false.
        /// </summary>
        public delegate void OnRandomDailyLoginRewardRs(bool result, string description, int consecutiveLogin, int plutusDayCount, ChoosableItem choosableItem, List<ChoosableItem> choosableItemList, int idItemPack);

        private OnRandomDailyLoginRewardRs onRandomDailyLoginRewardRs;

        public override void registerEventListener(SmartFox smartFox)
        {
            // The base registration runs first, then this class adds its own subscription to the
            // same SmartFox instance.
            base.registerEventListener(smartFox);

            // Every extension response the client receives reaches onExtensionResponse, including
            // those for other systems, so the dispatcher must ignore commands it does not
            // recognise.
            smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, onExtensionResponse);
        }

        public override void onExtensionResponse(BaseEvent evt)
        {
            // The cast expects "cmd" to be a string; matching below is exact and case-sensitive,
            // and a cmd that matches no branch falls through and does nothing.
            string cmd = (string)evt.Params["cmd"];

            if(cmd == "randomDailyLoginRewardRs")
            {
                this.parseRandomDailyLoginRewardRs(evt);
            }
            else if(cmd == "claimDailyLoginRewardRs")
            {
                this.parseClaimDailyLoginRewardRs(evt);
            }
            else if(cmd == "claimPlutusDailyLoginRewardRs")
            {
                this.parseClaimPlutusDailyLoginRewardRs(evt);
            }
            else if (cmd == "claimDailyShareSocialRewardRs")
            {
                this.parseClaimDailyShareSocialRewardRs(evt);
            }
            else if(cmd == "getDailyLogin2RewardListRs")
            {
                this.parseGetDailyLogin2RewardListRs(evt);
            }
            else if(cmd == "claimDailyLogin2RewardRs")
            {
                this.parseClaimDailyLogin2RewardRs(evt);
            }
        }

        public void setOnClaimDailyLogin2RewardRs(OnClaimDailyLogin2RewardRs onClaimDailyLogin2RewardRs)
        {
            this.onClaimDailyLogin2RewardRs = onClaimDailyLogin2RewardRs;
        }
        
        private void parseClaimDailyLogin2RewardRs(BaseEvent evt)
        {
            // The cast expects "params" to be present and to be an SFSObject.
            ISFSObject paramsObj = (SFSObject)evt.Params["params"];

            // Any result value other than the exact string "success", including a missing one,
            // gives false.
            bool result = paramsObj.GetUtfString("result") == "success";
            string description = paramsObj.GetUtfString("description");
            List<Gift> changedGiftList = new List<Gift>();

            // On failure the gift array is never read, so a failed response needs no
            // "changedGiftList" key.
            if (result)
            {
                ISFSArray changedGiftListArray = paramsObj.GetSFSArray("changedGiftList");
                for (int i = 0; i < changedGiftListArray.Count; i++)
                {
                    // GetClass deserializes a class-mapped entry; the cast throws if an element is
                    // not a Gift.
                    changedGiftList.Add((Gift)changedGiftListArray.GetClass(i));
                }
            }

            if (this.isDebugMode())
            {
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":DailyLogSystemListener " +
                                     "[receive claimDailyLogin2RewardRs param: result=" + result +
                                     ", description=" + description +
                                     ", changedGiftList=" + LogUtility.listToString<Gift>(changedGiftList) +
                                     "]");
            }

            // Without this check, a response arriving before the setter is called would throw on
            // the null delegate.
            if (this.onClaimDailyLogin2RewardRs != null)
            {
                this.onClaimDailyLogin2RewardRs(result, description, changedGiftList);
            }
        }

        public void setOnGetDailyLogin2RewardListRs(OnGetDailyLogin2RewardListRs onGetDailyLogin2RewardListRs)
        {
            this.onGetDailyLogin2RewardListRs = onGetDailyLogin2RewardListRs;
        }

        /// <summary>
        /// This parse method is public, so it can also be called directly with an event that
        /// carries the same "params" layout.
        /// </summary>
        public void parseGetDailyLogin2RewardListRs(BaseEvent evt)
        {
            ISFSObject paramsObj = (SFSObject)evt.Params["params"];

            bool result = paramsObj.GetUtfString("result") == "success";
            string description = paramsObj.GetUtfString("description");
            List<DailyReward> dailyRewardList = new List<DailyReward>();
            int consecutiveLogin2 = 0;

            if (result)
            {
                ISFSArray dailyRewardListArray = paramsObj.GetSFSArray("dailyRewardList");
                for (int i = 0; i < dailyRewardListArray.Count; i++)
                {
                    dailyRewardList.Add((DailyReward)dailyRewardListArray.GetClass(i));
                }

                // consecutiveLogin2 is read only on success; on failure the callback gets the
                // initial 0.
                consecutiveLogin2 = paramsObj.GetInt("consecutiveLogin2");
            }

            if (this.isDebugMode())
            {
                // The log omits consecutiveLogin2, which is passed only to the callback.
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":DailyLogSystemListener " +
                                     "[receive getDailyLogin2RewardListRs param: result=" + result +
                                     ", description=" + description +
                                     ", dailyRewardList=" + LogUtility.listToString<DailyReward>(dailyRewardList) +
                                     "]");
            }

            if (this.onGetDailyLogin2RewardListRs != null)
            {
                this.onGetDailyLogin2RewardListRs(result, description, dailyRewardList, consecutiveLogin2);
            }
        }

        public void setOnclaimDailyShareSocialRewardRs(OnclaimDailyShareSocialRewardRs onclaimDailyShareSocialRewardRs)
        {
            this.onclaimDailyShareSocialRewardRs = onclaimDailyShareSocialRewardRs;
        }

        private void parseClaimDailyShareSocialRewardRs(BaseEvent evt)
        {
            ISFSObject paramsObj = (SFSObject)evt.Params["params"];

            bool result = paramsObj.GetUtfString("result") == "success";
            string description = paramsObj.GetUtfString("description");
            List<Gift> changedGiftList = new List<Gift>();

            if (result)
            {
                // Same parsing as the other gift-list responses: the array is read only when
                // result is true, so the callback gets an empty list on failure.
                ISFSArray changedGiftListArray = paramsObj.GetSFSArray("changedGiftList");
                for (int i = 0; i < changedGiftListArray.Count; i++)
                {
                    changedGiftList.Add((Gift)changedGiftListArray.GetClass(i));
                }
            }

            if (this.isDebugMode())
            {
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":DailyLogSystemListener " +
                                     "[receive claimDailyShareSocialRewardRs param: result=" + result +
                                     ", description=" + description +
                                     ", changedGiftList=" + LogUtility.listToString<Gift>(changedGiftList) +
                                     "]");
            }


            if (this.onclaimDailyShareSocialRewardRs != null)
            {
                this.onclaimDailyShareSocialRewardRs(result, description, changedGiftList);
            }
        }

        public void setClaimPlutusDailyLoginRewardRs(OnclaimPlutusDailyLoginRewardRs onclaimPlutusDailyLoginRewardRs)
        {
            this.onclaimPlutusDailyLoginRewardRs = onclaimPlutusDailyLoginRewardRs;
        }

        private void parseClaimPlutusDailyLoginRewardRs(BaseEvent evt)
        {
            ISFSObject paramsObj = (SFSObject)evt.Params["params"];
            
            // Same "success" comparison as the other parse methods; here result decides whether
            // "changedGiftList" is read at all.
            bool result = paramsObj.GetUtfString("result") == "success";
            string description = paramsObj.GetUtfString("description");
            List<Gift> changedGiftList = new List<Gift>();

            if (result)
            {
                ISFSArray changedGiftListArray = paramsObj.GetSFSArray("changedGiftList");
                for(int i = 0; i < changedGiftListArray.Count; i ++)
                {
                    changedGiftList.Add((Gift)changedGiftListArray.GetClass(i));
                }
            }

            if(this.isDebugMode())
            {
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":DailyLogSystemListener " + 
                    "[receive claimPlutusDailyLoginRewardRs param: result=" + result + 
                    ", description=" + description + 
                    ", changedGiftList=" + LogUtility.listToString<Gift>(changedGiftList) + 
                    "]");
            }
                       
            if (this.onclaimPlutusDailyLoginRewardRs != null)
            {
                this.onclaimPlutusDailyLoginRewardRs(result, description, changedGiftList);
            }
        }

        public void setClaimDailyLoginRewardRs(OnClaimDailyLoginRewardRs onClaimDailyLoginRewardRs)
        {
            this.onClaimDailyLoginRewardRs = onClaimDailyLoginRewardRs;
        }

        private void parseClaimDailyLoginRewardRs(BaseEvent evt)
        {
            ISFSObject paramsObj = (SFSObject)evt.Params["params"];

            bool result = paramsObj.GetUtfString("result") == "success";
            string description = paramsObj.GetUtfString("description");
            // Starting from a new Gift means the debug log's ToString call and the callback have
            // an object to use when the response failed; on success it is replaced by the
            // deserialized gift.
            Gift rewardGift = new Gift();

            if(result)
            {
                // Unlike the list responses, this payload is a single class-mapped object under
                // "rewardGift".
                rewardGift = (Gift)paramsObj.GetClass("rewardGift");
            }

            if(this.isDebugMode())
            {
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":DailyLogSystemListener " + 
                    "[receive claimDailyLoginRewardRs param: result=" + result +
                    ", description=" + description + 
                    ", rewardGift=" + rewardGift.ToString() +
                    "]");
            }


            if (this.onClaimDailyLoginRewardRs != null)
            {
                this.onClaimDailyLoginRewardRs(result, description, rewardGift);
            }
        }

        public void setOnRandomDailyLoginRewardRs(OnRandomDailyLoginRewardRs onRandomDailyLoginRewardRs)
        {
            this.onRandomDailyLoginRewardRs = onRandomDailyLoginRewardRs;
        }

        private void parseRandomDailyLoginRewardRs(BaseEvent evt)
        {
            ISFSObject paramsObj = (SFSObject)evt.Params["params"];
            
            bool result = paramsObj.GetUtfString("result") == "success";
            string description = paramsObj.GetUtfString("description");

            // Default instances are used so the debug log's toString call has an object when the
            // response failed.
            ChoosableItem choosableItem = new ChoosableItem();
            List<ChoosableItem> choosableItemList = new List<ChoosableItem>();

            int consecutiveLogin = 0;
            int plutusDayCount = -1; // error


            int idItemPack = -1; // error

            // These two values are read before the result check, so the callback receives the
            // server's plutusDayCount and idItemPack even for a failed response.
            plutusDayCount = paramsObj.GetInt("plutusDayCount");
            idItemPack = paramsObj.GetInt("idItemPack");

            if (result)
            {
                // A single chosen item, read as a class-mapped object alongside the optional list
                // below.
                choosableItem = (ChoosableItem)paramsObj.GetClass("choosableItem");



                // "choosableItemList" may be absent even on success; in that case the list stays
                // empty while consecutiveLogin is still read.
                if (paramsObj.GetSFSArray("choosableItemList") != null)
                {
                    ISFSArray choosableItemListSf = paramsObj.GetSFSArray("choosableItemList");

                    // Iterates every element in array order, so the callback's list keeps the
                    // server's ordering.
                    for (int i = 0; i < choosableItemListSf.Size(); i++)
                    {
                        choosableItemList.Add((ChoosableItem)choosableItemListSf.GetClass(i));
                    }
                }
                // Read only on success; a failed response leaves consecutiveLogin at 0.
                consecutiveLogin = paramsObj.GetInt("consecutiveLogin");
            }


            if(this.isDebugMode())
            {
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":DailyLoginSystemListener " + 
                    "[receive randomDailyLoginRewardRs param: result=" + result + 
                    ", description=" + description + 
                    ", consecutiveLogin=" + consecutiveLogin +
                    ", plutusDayCount=" + plutusDayCount + 
                    ", choosableItem=" + choosableItem.toString() + 
                    ", choosableItemList=" + LogUtility.listToString<ChoosableItem>(choosableItemList) +
                    ", idItemPack=" + idItemPack.ToString() + 
                    "]");
            }
            
            if (this.onRandomDailyLoginRewardRs != null)
            {
                // The arguments follow the delegate's order: consecutiveLogin, plutusDayCount,
                // choosableItem, choosableItemList, idItemPack.
                this.onRandomDailyLoginRewardRs(result, description, consecutiveLogin, plutusDayCount, choosableItem, choosableItemList, idItemPack);
            }
        }
    }
}
