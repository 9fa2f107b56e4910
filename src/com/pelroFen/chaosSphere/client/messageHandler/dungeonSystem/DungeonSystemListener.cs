/*
 * Turns dungeon-related extension responses from a SmartFox server into typed callbacks for the
 * client's game code. After registerEventListener attaches onExtensionResponse to
 * EXTENSION_RESPONSE, the "cmd" string of each response selects a private parse method. That
 * method reads the "params" object and counts the reply as a success only when "result" equals
 * "success". On success it reads the payload fields; otherwise it keeps defaults such as -1, 0,
 * empty strings, fresh objects and empty lists. After an optional debug log line, the parser calls
 * the callback stored through the matching setter, or does nothing if none is stored, so a
 * callback must be set before its reply arrives.
 */
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities.Data;
using Sfs2X.Core;
using Sfs2X;
using com.pelroFen.chaosSphere.common.networkObject;
using com.pelroFen.chaosSphere.client.utility;

namespace com.pelroFen.chaosSphere.client.messageHandler.dungeonSystem
{
    /// <summary>
    /// Holds one callback field per response kind. Each setter assigns rather than adds, so it
    /// replaces whatever delegate was stored for that kind before. The parsers never keep state
    /// between responses; everything a caller learns arrives through the callback arguments of a
    /// single call.
    /// </summary>
    public class DungeonSystemListener : BaseSystemListener
    {
        /// <summary>
        /// Every callback starts with the success flag and the server's description string. On
        /// failure the remaining arguments carry the parser's defaults, with two exceptions: the
        /// guild-boss parser always reads the remaining-entry count, and the use-item parser reads
        /// the inventory when the description is "itemExpired".
        /// </summary>
        public delegate void OnChooseWalkDirectionRs(bool result, string description, WalkResultData walkResultData);
        public delegate void OnEndPlayMiniGameRs(bool result, string description, string miniGame, List<ItemAmount> receivedItemList);
        /// <summary>
        /// The remaining-entry count comes last, after the three lists, and it is filled even when
        /// result is false.
        /// </summary>
        public delegate void OnEnterGuildBossRs(bool result, string description, int stageId, List<Inventory> newInventoryList, List<ChangedPair> changedBaseStatusList, List<ActiveStatusEffect> changedStatusEffectList, int remainingEnterBossGuildAmount);
        public delegate void OnEnterStageBySeeingAdRs(bool result, string description, int stageId);
        /// <summary>
        /// lastUpdateEnergy is handed on as the server's raw string with no parsing, and it is
        /// empty when entry failed or when the reply came from the ad entry path.
        /// </summary>
        public delegate void OnEnterStageRs(bool result, string description, int stageId, int currentEnergy, string lastUpdateEnergy, List<Inventory> newInventoryList, List<ChangedPair> changedBaseStatusList, List<ActiveStatusEffect> changedStatusEffectList, int enterDailyDungeonQuota);
        public delegate void OnForceWalkStepRs(bool result, string description, int itemId, int remainingItem, WalkResultData walkResultData);
        public delegate void OnGetDungeonListRs(bool result, string description, List<Dungeon> dungeonList);
        public delegate void OnLeaveStageRs(bool result, string description, List<ChangedPair> changedBaseStatusList, List<ActiveStatusEffect> changedStatusEffectList);
        public delegate void OnRandomWalkStepRs(bool result, string description, int randomStep, WalkResultData walkResultData);
        public delegate void OnResetEnterDailyDungeonQuotaRs(bool result, string description, int currentGem, int enterDailyDungeonQuota);
        public delegate void OnStartPlayMiniGameRs(bool result, string description, string miniGame, List<ItemAmount> receivedItemList);
        public delegate void OnUnlockDailyDungeonRs(bool result, string description, int currentGem);
        public delegate void OnUseItemRs(bool result, string description, Inventory inventory, List<ChangedPair> changedBaseStatusList, List<ActiveStatusEffect> changedStatusEffectList);

        /// <summary>
        /// Every field is null until its setter is called. Each parser tests for null before
        /// invoking, so a response that arrives with no callback set is parsed, optionally logged,
        /// and then dropped.
        /// </summary>
        private OnGetDungeonListRs onGetDungeonListRs;
        private OnEnterStageRs onEnterStageRs;
        private OnEnterGuildBossRs onEnterGuildBossRs;
        private OnRandomWalkStepRs onRandomWalkStepRs;
        private OnForceWalkStepRs onForceWalkStepRs;
        private OnChooseWalkDirectionRs onChooseWalkDirectionRs;
        private OnUseItemRs onUseItemRs;
        private OnStartPlayMiniGameRs onStartPlayMiniGameRs;
        private OnEndPlayMiniGameRs onEndPlayMiniGameRs;
        private OnLeaveStageRs onLeaveStageRs;
        private OnEnterStageBySeeingAdRs onEnterStageBySeeingAdRs;
        private OnResetEnterDailyDungeonQuotaRs onResetEnterDailyDungeonQuotaRs;
        private OnUnlockDailyDungeonRs onUnlockDailyDungeonRs;

        public DungeonSystemListener()
            : base()
        { }

        /// <summary>
        /// Must be called with the SmartFox instance before any callback here can fire. The base
        /// registration runs first, and then this class subscribes its own extension-response
        /// handler.
        /// </summary>
        public override void registerEventListener(SmartFox smartFox)
        {
            base.registerEventListener(smartFox);
            // Extension responses from every system reach this handler, not only dungeon ones; a
            // command that is not listed in onExtensionResponse falls through without any effect.
            smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, onExtensionResponse);
        }

        public override void onExtensionResponse(BaseEvent evt)
        {
            // The command name is the routing key. The payload sits under "params" and is read
            // separately by each parser.
            string cmd = (string)evt.Params["cmd"];
            // Matching is exact and case-sensitive string equality, tried in order; at most one
            // parser runs per event, and an unknown command is silently ignored.
            if (cmd == "getDungeonListRs")
            {
                parseGetDungeonListRs(evt);
            }
            else if (cmd == "enterStageRs")
            {
                parseEnterStageRs(evt);
            }
            else if (cmd == "randomWalkStepRs")
            {
                parseRandomWalkStepRs(evt);
            }
            else if (cmd == "forceWalkStepRs")
            {
                // The "forceWalkStepRs" command is routed to parseforceWalkStep, which fills the
                // force-walk callback.
                parseforceWalkStep(evt);
            }
            else if (cmd == "chooseWalkDirectionRs")
            {
                parseChooseWalkDirectionRs(evt);
            }
            else if (cmd == "useItemRs")
            {
                parseUseItemRs(evt);
            }
            else if (cmd == "startPlayMiniGameRs")
            {
                parseStartPlayMiniGameRs(evt);
            }
            else if (cmd == "endPlayMiniGameRs")
            {
                parseEndPlayMiniGameRs(evt);
            }
            else if (cmd == "leaveStageRs")
            {
                parseLeaveStageRs(evt);
            }
            else if (cmd == "enterStageBySeeingAdRs")
            {
                // An ad entry reply reaches two callbacks, the ad-specific one and the regular
                // enter-stage one; see parseEnterStageBySeeingAdRs.
                parseEnterStageBySeeingAdRs(evt);
            }
            else if (cmd == "resetEnterDailyDungeonQuotaRs")
            {
                parseResetEnterDailyDungeonQuotaRs(evt);
            }
            else if (cmd == "enterGuildBossRs")
            {
                parseEnterGuildBossRs(evt);
            }
            else if (cmd == "unlockDailyDungeonRs")
            {
                parseUnlockDailyDungeonRs(evt);
            }
        }

        /// <summary>
        /// Stores the unlock callback. Passing null stops notifications for this response, because
        /// the parser skips invocation when the field is null.
        /// </summary>
        public void setOnUnlockDailyDungeonRs(OnUnlockDailyDungeonRs onUnlockDailyDungeonRs)
        {
            this.onUnlockDailyDungeonRs = onUnlockDailyDungeonRs;
        }

        private void parseUnlockDailyDungeonRs(BaseEvent evt)
        {
            // The payload under "params" is cast to SFSObject; every parser below starts with this
            // same cast.
            ISFSObject resObj = (SFSObject)evt.Params["params"];

            // Success means the exact string "success"; any other value, including a different
            // case, makes result false.
            bool result = resObj.GetUtfString("result") == "success" ? true : false;
            string description = resObj.GetUtfString("description");
            // currentGem stays 0 when the unlock fails, so a caller must check result rather than
            // reading a zero gem count as real.
            int currentGem = 0;
            if (result)
            {
                currentGem = resObj.GetInt("currentGem");
            }

            // The log line is built after parsing, so on failure it shows the default values that
            // the callback also receives.
            if (this.isDebugMode())
            {
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":DungeonSystemListener [receive unlockDailyDungeonRs param: result=" + result + ", description=" + description + " ,currentGem=" + currentGem + "]");
            }
            if (onUnlockDailyDungeonRs != null)
            {
                onUnlockDailyDungeonRs(result, description, currentGem);
            }
        }

        public void setOnResetEnterDailyDungeonQuotaRs(OnResetEnterDailyDungeonQuotaRs onResetEnterDailyDungeonQuotaRs)
        {
            this.onResetEnterDailyDungeonQuotaRs = onResetEnterDailyDungeonQuotaRs;
        }

        private void parseResetEnterDailyDungeonQuotaRs(BaseEvent evt)
        {
            ISFSObject resObj = (SFSObject)evt.Params["params"];

            bool result = resObj.GetUtfString("result") == "success" ? true : false;
            string description = resObj.GetUtfString("description");
            int currentGem = 0;
            // Both values stay 0 on failure, the same convention as the unlock parser; only result
            // tells a real zero from a failed reset.
            int enterDailyDungeonQuota = 0;
            if (result)
            {
                currentGem = resObj.GetInt("currentGem");
                enterDailyDungeonQuota = resObj.GetInt("enterDailyDungeonQuota");
            }

            if (this.isDebugMode())
            {
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":DungeonSystemListener [receive resetEnterDailyDungeonQuotaRs param: result=" + result + ", description=" + description + " ,currentGem=" + currentGem + ", enterDailyDungeonQuota=" + enterDailyDungeonQuota + "]");
            }
            if (onResetEnterDailyDungeonQuotaRs != null)
            {
                onResetEnterDailyDungeonQuotaRs(result, description, currentGem, enterDailyDungeonQuota);
            }
        }

        public void setOnLeaveStageRs(OnLeaveStageRs onLeaveStage)
        {
            this.onLeaveStageRs = onLeaveStage;
        }

        private void parseLeaveStageRs(BaseEvent evt)
        {
            ISFSObject resObj = (SFSObject)evt.Params["params"];

            bool result = resObj.GetUtfString("result") == "success" ? true : false;
            // Both lists are created empty before the success check, so the callback always
            // receives non-null lists, and on failure they are empty.
            List<ChangedPair> changedBaseStatusList = new List<ChangedPair>();
            List<ActiveStatusEffect> changedStatusEffectList = new List<ActiveStatusEffect>();
            string description = resObj.GetUtfString("description");

            if (result)
            {
                // A success reply must carry both arrays, because Count is read here with no null
                // check, unlike the enter-stage parsers.
                ISFSArray changedBaseStatusArray = resObj.GetSFSArray("changedBaseStatusList");
                for (int i = 0; i < changedBaseStatusArray.Count; i++)
                {
                    // Each element comes back through GetClass and is cast to ChangedPair; an
                    // element of any other type makes the cast throw InvalidCastException and ends
                    // the parse before the callback runs.
                    changedBaseStatusList.Add((ChangedPair)changedBaseStatusArray.GetClass(i));
                }

                ISFSArray changedStatusEffectArray = resObj.GetSFSArray("changedStatusEffectList");
                for (int i = 0; i < changedStatusEffectArray.Count; i++)
                {
                    changedStatusEffectList.Add((ActiveStatusEffect)changedStatusEffectArray.GetClass(i));
                }
            }

            if (this.isDebugMode())
            {
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":DungeonSystemListener [receive leaveStageRs param: result=" + result + ", description=" + description +
                    ", changedBaseStatusList=" + LogUtility.listToString<ChangedPair>(changedBaseStatusList) + ", changedStatusEffectList=" + LogUtility.listToString<ActiveStatusEffect>(changedStatusEffectList) + "]");
            }
            if (onLeaveStageRs != null)
            {
                onLeaveStageRs(result, description, changedBaseStatusList, changedStatusEffectList);
            }
        }

        public void setOnEndPlayMiniGameRs(OnEndPlayMiniGameRs onEndPlayMiniGameRs)
        {
            this.onEndPlayMiniGameRs = onEndPlayMiniGameRs;
        }

        /// <summary>
        /// Parses the end-of-mini-game reply: on success it reads the mini-game name and the items
        /// granted, and on failure it passes an empty name and an empty list.
        /// </summary>
        private void parseEndPlayMiniGameRs(BaseEvent evt)
        {
            ISFSObject resObj = (SFSObject)evt.Params["params"];

            bool result = resObj.GetUtfString("result") == "success" ? true : false;
            string description = resObj.GetUtfString("description");
            string miniGame = string.Empty;
            List<ItemAmount> receivedItemList = new List<ItemAmount>();

            if (result)
            {
                miniGame = resObj.GetUtfString("miniGame");
                // In a success reply this array must be present, since its Count is read without
                // the null check used by the start parser.
                ISFSArray receivedItemArray = resObj.GetSFSArray("receivedItemList");
                for (int i = 0; i < receivedItemArray.Count; i++)
                {
                    receivedItemList.Add((ItemAmount)receivedItemArray.GetClass(i));
                }
            }
            if (this.isDebugMode())
            {
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":DungeonSystemListener [receive endPlayMiniGameRs param: result=" + result + ", description=" + description + ", miniGame= " + miniGame
                    + ", receivedItemList=" + LogUtility.listToString<ItemAmount>(receivedItemList) + "]");
            }
            if (onEndPlayMiniGameRs != null)
            {
                onEndPlayMiniGameRs(result, description, miniGame, receivedItemList);
            }
        }

        public void setOnStartPlayMiniGameRs(OnStartPlayMiniGameRs onStartPlayMiniGameRs)
        {
            this.onStartPlayMiniGameRs = onStartPlayMiniGameRs;
        }

        /// <summary>
        /// Parses the start-of-mini-game reply with the same fields as the end reply. Here the
        /// received item list is optional, so a start reply with no items still yields a valid
        /// empty list.
        /// </summary>
        private void parseStartPlayMiniGameRs(BaseEvent evt)
        {
            ISFSObject resObj = (SFSObject)evt.Params["params"];

            bool result = resObj.GetUtfString("result") == "success" ? true : false;
            string description = resObj.GetUtfString("description");
            string miniGame = string.Empty;
            List<ItemAmount> receivedItemList = new List<ItemAmount>();

            if (result)
            {
                miniGame = resObj.GetUtfString("miniGame");
                ISFSArray receivedItemArray = resObj.GetSFSArray("receivedItemList");
                // A missing "receivedItemList" array is allowed here and leaves the list empty
                // instead of failing.
                if (receivedItemArray != null)
                {
                    for (int i = 0; i < receivedItemArray.Count; i++)
                    {
                        receivedItemList.Add((ItemAmount)receivedItemArray.GetClass(i));
                    }
                }
            }
            if (this.isDebugMode())
            {
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":DungeonSystemListener [receive startPlayMiniGameRs param: result=" + result + ", description=" + description + ", miniGame="
                    + miniGame + ", receivedItemList=" + LogUtility.listToString<ItemAmount>(receivedItemList) + "]");
            }
            if (onStartPlayMiniGameRs != null)
            {
                onStartPlayMiniGameRs(result, description, miniGame, receivedItemList);
            }
        }

        public void setOnUseItemRs(OnUseItemRs onUseItemRs)
        {
            this.onUseItemRs = onUseItemRs;
        }

        private void parseUseItemRs(BaseEvent evt)
        {
            ISFSObject resObj = (SFSObject)evt.Params["params"];

            bool result = resObj.GetUtfString("result") == "success" ? true : false;
            string description = resObj.GetUtfString("description");
            // A fresh Inventory is the default, so the log's ToString call and the callback both
            // get a non-null object when the reply failed for a reason other than "itemExpired".
            Inventory inventory = new Inventory();
            List<ChangedPair> changedBaseStatusList = new List<ChangedPair>();
            List<ActiveStatusEffect> changedStatusEffectList = new List<ActiveStatusEffect>();
            if (result)
            {
                // The updated inventory entry arrives under "changedInventory" and replaces the
                // fresh default.
                inventory = (Inventory)resObj.GetClass("changedInventory");

                ISFSArray changedBaseStatusArray = resObj.GetSFSArray("changedBaseStatusList");
                for (int i = 0; i < changedBaseStatusArray.Count; i++)
                {
                    changedBaseStatusList.Add((ChangedPair)changedBaseStatusArray.GetClass(i));
                }

                ISFSArray changedStatusEffectArray = resObj.GetSFSArray("changedStatusEffectList");
                for (int i = 0; i < changedStatusEffectArray.Count; i++)
                {
                    changedStatusEffectList.Add((ActiveStatusEffect)changedStatusEffectArray.GetClass(i));
                }
            }
            else if (description == "itemExpired")
            {
                // A failure whose description is exactly "itemExpired" still carries the changed
                // inventory, which is passed on while both status lists stay empty. Any other
                // failure description leaves the fresh default in place.
                inventory = (Inventory)resObj.GetClass("changedInventory");
            }

            if (this.isDebugMode())
            {
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":DungeonSystemListener [receive useItemRs param: result=" + result + ", description=" + description
                    + ", changedInventory=" + inventory.ToString() + ", changedBaseStatusList=" + LogUtility.listToString<ChangedPair>(changedBaseStatusList) + ", changedStatusEffectList="
                    + LogUtility.listToString<ActiveStatusEffect>(changedStatusEffectList) + "]");
            }
            if (onUseItemRs != null)
            {
                onUseItemRs(result, description, inventory, changedBaseStatusList, changedStatusEffectList);
            }
        }

        public void setOnChooseWalkDirectionRs(OnChooseWalkDirectionRs onChooseWalkDirectionRs)
        {
            this.onChooseWalkDirectionRs = onChooseWalkDirectionRs;
        }

        private void parseChooseWalkDirectionRs(BaseEvent evt)
        {
            ISFSObject resObj = (SFSObject)evt.Params["params"];

            bool result = resObj.GetUtfString("result") == "success" ? true : false;
            string description = resObj.GetUtfString("description");
            // A fresh WalkResultData is the failure default, so the callback never receives null
            // from this path when the reply fails.
            WalkResultData walkResultData = new WalkResultData();
            if ( result )
            {
                walkResultData = (WalkResultData)resObj.GetClass("walkResultData");
            }

            if (this.isDebugMode())
            {
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":DungeonSystemListener [receive chooseWalkDirectionRs param: result=" + result + ", description=" + description + ", walkResultData="
                        + walkResultData + "]");
            }
            if (onChooseWalkDirectionRs != null)
            {
                onChooseWalkDirectionRs(result, description, walkResultData);
            }
        }

        /// <summary>
        /// Stores the force-walk callback that parseforceWalkStep invokes; the setter name is used
        /// exactly as spelled.
        /// </summary>
        public void setOnForceEalkStepRs(OnForceWalkStepRs onForceWalkStepRs)
        {
            this.onForceWalkStepRs = onForceWalkStepRs;
        }

        private void parseforceWalkStep(BaseEvent evt)
        {
            ISFSObject resObj = (SFSObject)evt.Params["params"];

            bool result = resObj.GetUtfString("result") == "success" ? true : false;
            string description = resObj.GetUtfString("description");
            // itemId and the remaining count default to -1 on failure, which lets a caller tell
            // them apart from a real count of 0.
            int itemId = -1;
            int remaingItem = -1;
            WalkResultData walkResultData = new WalkResultData();
            if (result)
            {
                itemId = resObj.GetInt("itemId");
                // The key is read as "remaingItem", so the server reply must use exactly that
                // spelling for the value to be found.
                remaingItem = resObj.GetInt("remaingItem");
                walkResultData = (WalkResultData)resObj.GetClass("walkResultData");
            }

            if (this.isDebugMode())
            {
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":DungeonSystemListener [receive forceWalkStep param: result=" + result + ", description=" + description
                    + ", itemId=" + itemId + ", remaingItem=" + remaingItem + ", walkResultData=" + walkResultData + "]");
            }
            if (onForceWalkStepRs != null)
            {
                onForceWalkStepRs(result, description, itemId, remaingItem, walkResultData);
            }
        }

        public void setOnRandomWalkStepRs(OnRandomWalkStepRs onRandomWalkStepRs)
        {
            this.onRandomWalkStepRs = onRandomWalkStepRs;
        }

        private void parseRandomWalkStepRs(BaseEvent evt)
        {
            ISFSObject resObj = (SFSObject)evt.Params["params"];

            bool result = resObj.GetUtfString("result") == "success" ? true : false;
            string description = resObj.GetUtfString("description");
            // randomStep stays -1 on failure. On success it holds the server's step value, and
            // walkResultData holds the outcome of that step.
            int randomStep = -1;
            WalkResultData walkResultData = new WalkResultData();
            if (result)
            {
                randomStep = resObj.GetInt("randomStep");
                walkResultData = (WalkResultData)resObj.GetClass("walkResultData");
            }

            if (this.isDebugMode())
            {
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":DungeonSystemListener [receive randomWalkStepRs param: result=" + result + ", description=" + description + ", randomStep="
                        + randomStep + ", walkResultData=" + walkResultData + "]");
            }
            if (onRandomWalkStepRs != null)
            {
                onRandomWalkStepRs(result, description, randomStep, walkResultData);
            }
        }

        public void setOnEnterStageRs(OnEnterStageRs onEnterStageRs)
        {
            this.onEnterStageRs = onEnterStageRs;
        }

        /// <summary>
        /// Parses a normal stage entry. On success it reads the stage, energy and quota values and
        /// collects whichever of the three change lists the reply contains.
        /// </summary>
        private void parseEnterStageRs(BaseEvent evt)
        {
            ISFSObject resObj = (SFSObject)evt.Params["params"];

            bool result = resObj.GetUtfString("result") == "success" ? true : false;
            string description = resObj.GetUtfString("description");
            int stageId = -1;
            int currentEnergy = -1;
            string lastUpdateEnergy = string.Empty;
            int enterDailyDungeonQuota = 0;
            if (result)
            {
                // stageId, currentEnergy and lastUpdateEnergy come from a nested "param" object,
                // while enterDailyDungeonQuota is read from the top level of the reply; the ad
                // entry parser reads its quota from inside "param" instead.
                stageId = ((SFSObject)resObj.GetSFSObject("param")).GetInt("stageId");
                currentEnergy = ((SFSObject)resObj.GetSFSObject("param")).GetInt("currentEnergy");
                lastUpdateEnergy = ((SFSObject)resObj.GetSFSObject("param")).GetUtfString("lastUpdateEnergy");
                enterDailyDungeonQuota = resObj.GetInt("enterDailyDungeonQuota");
            }
            List<Inventory> newInventoryList = new List<Inventory>();
            List<ChangedPair> changedBaseStatusList = new List<ChangedPair>();
            List<ActiveStatusEffect> changedStatusEffectList = new List<ActiveStatusEffect>();
            // Each of the three arrays is optional here: a missing one leaves its list empty.
            // Example: a success reply with only "changedInventoryList" holding two entries gives
            // a two-item inventory list and two empty status lists.
            if (result)
            {
                // The array is fetched once for the null test and again for reading; both fetches
                // look up the same key.
                if (resObj.GetSFSArray("changedInventoryList") != null)
                {
                    ISFSArray newInventoryArray = resObj.GetSFSArray("changedInventoryList");
                    for (int i = 0; i < newInventoryArray.Size(); i++)
                    {
                        newInventoryList.Add((Inventory)newInventoryArray.GetClass(i));
                    }
                }

                if (resObj.GetSFSArray("changedBaseStatusList") != null)
                {
                    ISFSArray changedBaseStatusArray = resObj.GetSFSArray("changedBaseStatusList");
                    for (int i = 0; i < changedBaseStatusArray.Size(); i++)
                    {
                        changedBaseStatusList.Add((ChangedPair)changedBaseStatusArray.GetClass(i));
                    }
                }

                if (resObj.GetSFSArray("changedStatusEffectList") != null)
                {
                    ISFSArray changedStatusEffectArray = resObj.GetSFSArray("changedStatusEffectList");
                    for (int i = 0; i < changedStatusEffectArray.Size(); i++)
                    {
                        changedStatusEffectList.Add((ActiveStatusEffect)changedStatusEffectArray.GetClass(i));
                    }
                }
            }

            if (this.isDebugMode())
            {
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":DungeonSystemListener [receive enterStageRs param: result="
                    + result + ", description=" + description + ", stageId=" + stageId + ", currentEnergy=" + currentEnergy + ", lastUpdateEnergy" + lastUpdateEnergy
                    + ", newInventoryList=" + LogUtility.listToString<Inventory>(newInventoryList) + ", changedBaseStatusList=" + LogUtility.listToString<ChangedPair>(changedBaseStatusList)
                    + ", changedStatusEffectList=" + LogUtility.listToString<ActiveStatusEffect>(changedStatusEffectList) + ", enterDailyDungeonQuota=" + enterDailyDungeonQuota + "]");
            }
            if (onEnterStageRs != null)
            {
                onEnterStageRs(result, description, stageId, currentEnergy, lastUpdateEnergy, newInventoryList, changedBaseStatusList, changedStatusEffectList, enterDailyDungeonQuota);
            }
        }

        public void setOnEnterGuildBossRs(OnEnterGuildBossRs onEnterGuildBossRs)
        {
            this.onEnterGuildBossRs = onEnterGuildBossRs;
        }

        /// <summary>
        /// Parses a guild-boss entry. The layout follows normal stage entry, but there is no energy
        /// or quota, and a remaining-entry count is read whatever the result.
        /// </summary>
        private void parseEnterGuildBossRs(BaseEvent evt)
        {
            ISFSObject resObj = (SFSObject)evt.Params["params"];

            bool result = resObj.GetUtfString("result") == "success" ? true : false;
            string description = resObj.GetUtfString("description");
            int stageId = -1;
            // The count defaults to 0 but is overwritten below in every case, including failures.
            int remainEnterGuildBossAmount = 0;
            if (result)
            {
                stageId = ((SFSObject)resObj.GetSFSObject("param")).GetInt("stageId");
            }

            // Read outside the success branch, so a failed reply must also contain
            // "remainEnterGuildBossAmount". For example, a reply with result "fail" and a count of
            // 2 still passes 2 to the callback, with stageId -1 and empty lists.
            remainEnterGuildBossAmount = resObj.GetInt("remainEnterGuildBossAmount");
            List<Inventory> newInventoryList = new List<Inventory>();
            List<ChangedPair> changedBaseStatusList = new List<ChangedPair>();
            List<ActiveStatusEffect> changedStatusEffectList = new List<ActiveStatusEffect>();
            if (result)
            {
                if (resObj.GetSFSArray("changedInventoryList") != null)
                {
                    ISFSArray newInventoryArray = resObj.GetSFSArray("changedInventoryList");
                    for (int i = 0; i < newInventoryArray.Size(); i++)
                    {
                        newInventoryList.Add((Inventory)newInventoryArray.GetClass(i));
                    }
                }

                if (resObj.GetSFSArray("changedBaseStatusList") != null)
                {
                    ISFSArray changedBaseStatusArray = resObj.GetSFSArray("changedBaseStatusList");
                    for (int i = 0; i < changedBaseStatusArray.Size(); i++)
                    {
                        changedBaseStatusList.Add((ChangedPair)changedBaseStatusArray.GetClass(i));
                    }
                }

                if (resObj.GetSFSArray("changedStatusEffectList") != null)
                {
                    ISFSArray changedStatusEffectArray = resObj.GetSFSArray("changedStatusEffectList");
                    for (int i = 0; i < changedStatusEffectArray.Size(); i++)
                    {
                        changedStatusEffectList.Add((ActiveStatusEffect)changedStatusEffectArray.GetClass(i));
                    }
                }
            }

            if (this.isDebugMode())
            {
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":DungeonSystemListener [receive enterGuildBossRs param: result="
                    + result + ", description=" + description + ", stageId=" + stageId + ", remainEnterGuildBossAmount= " + remainEnterGuildBossAmount
                    + ", newInventoryList=" + LogUtility.listToString<Inventory>(newInventoryList) + ", changedBaseStatusList=" + LogUtility.listToString<ChangedPair>(changedBaseStatusList)
                    + ", changedStatusEffectList=" + LogUtility.listToString<ActiveStatusEffect>(changedStatusEffectList) + "]");
            }
            if (onEnterGuildBossRs != null)
            {
                // The argument order follows the delegate: the count comes after the three lists,
                // not after stageId.
                onEnterGuildBossRs(result, description, stageId, newInventoryList, changedBaseStatusList, changedStatusEffectList, remainEnterGuildBossAmount);
            }
        }

        public void setOnGetDungeonListRs(OnGetDungeonListRs onGetDungeonListRs)
        {
            this.onGetDungeonListRs = onGetDungeonListRs;
        }

        /// <summary>
        /// Parses the dungeon list reply into Dungeon objects. A failed reply, or a success reply
        /// without "dungeonList", gives the callback an empty list rather than null.
        /// </summary>
        private void parseGetDungeonListRs(BaseEvent evt)
        {
            ISFSObject resObj = (SFSObject)evt.Params["params"];

            bool result = resObj.GetUtfString("result") == "success" ? true : false;
            string description = resObj.GetUtfString("description");
            // Starts as null and is only assigned on success; the null test below then covers a
            // success reply with no array.
            ISFSArray dungeonArray = null;
            List<Dungeon> dungeonList = new List<Dungeon>();
            if (result)
            {
                dungeonArray = resObj.GetSFSArray("dungeonList");
                if (dungeonArray != null)
                {
                    for (int i = 0; i < dungeonArray.Count; i++)
                    {
                        dungeonList.Add((Dungeon)dungeonArray.GetClass(i));
                    }
                }
            }

            if (this.isDebugMode())
            {
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":DungeonSystemListener [receive  getDungeonListRs param: result="
                    + result + ", description=" + description + ", dungeonList=" + LogUtility.listToString<Dungeon>(dungeonList) + "]");
            }
            if (onGetDungeonListRs != null)
            {
                onGetDungeonListRs(result, description, dungeonList);
            }
        }

        public void setOnEnterStageBySeeingAdRs(OnEnterStageBySeeingAdRs onEnterStageBySeeingAdRs)
        {
            this.onEnterStageBySeeingAdRs = onEnterStageBySeeingAdRs;
        }

        /// <summary>
        /// Parses a stage entry made after watching an ad. It fills the same lists as normal entry
        /// but never reads energy values, and it then reports through both the ad callback and the
        /// normal enter-stage callback.
        /// </summary>
        private void parseEnterStageBySeeingAdRs(BaseEvent evt)
        {
            ISFSObject resObj = (SFSObject)evt.Params["params"];

            bool result = resObj.GetUtfString("result") == "success" ? true : false;
            string description = resObj.GetUtfString("description");
            int stageId = -1;
            // currentEnergy and lastUpdateEnergy are never read from this reply, so -1 and an
            // empty string always reach onEnterStageRs from this path, even on success.
            int currentEnergy = -1;
            string lastUpdateEnergy = string.Empty;
            if (result)
            {
                stageId = ((SFSObject)resObj.GetSFSObject("param")).GetInt("stageId");
            }
            int enterDailyDungeonQuota = 0;
            List<Inventory> newInventoryList = new List<Inventory>();
            List<ChangedPair> changedBaseStatusList = new List<ChangedPair>();
            List<ActiveStatusEffect> changedStatusEffectList = new List<ActiveStatusEffect>();
            if (result)
            {
                // Here the quota is read from the nested "param" object, not from the top level as
                // in parseEnterStageRs, and only on success; on failure it stays 0.
                enterDailyDungeonQuota = ((SFSObject)resObj.GetSFSObject("param")).GetInt("enterDailyDungeonQuota");
                if (resObj.GetSFSArray("changedInventoryList") != null)
                {
                    ISFSArray newInventoryArray = resObj.GetSFSArray("changedInventoryList");
                    for (int i = 0; i < newInventoryArray.Size(); i++)
                    {
                        newInventoryList.Add((Inventory)newInventoryArray.GetClass(i));
                    }
                }

                if (resObj.GetSFSArray("changedBaseStatusList") != null)
                {
                    ISFSArray changedBaseStatusArray = resObj.GetSFSArray("changedBaseStatusList");
                    for (int i = 0; i < changedBaseStatusArray.Size(); i++)
                    {
                        changedBaseStatusList.Add((ChangedPair)changedBaseStatusArray.GetClass(i));
                    }
                }

                if (resObj.GetSFSArray("changedStatusEffectList") != null)
                {
                    ISFSArray changedStatusEffectArray = resObj.GetSFSArray("changedStatusEffectList");
                    for (int i = 0; i < changedStatusEffectArray.Size(); i++)
                    {
                        changedStatusEffectList.Add((ActiveStatusEffect)changedStatusEffectArray.GetClass(i));
                    }
                }
            }

            if (this.isDebugMode())
            {
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":DungeonSystemListener [receive endPickRewardRs param: result="
                    + result + ", description=" + description + ", stageId=" + stageId + ", currentEnergy=" + currentEnergy + ", lastUpdateEnergy" + lastUpdateEnergy
                    + ", newInventoryList=" + LogUtility.listToString<Inventory>(newInventoryList) + ", changedBaseStatusList=" + LogUtility.listToString<ChangedPair>(changedBaseStatusList)
                    + ", changedStatusEffectList=" + LogUtility.listToString<ActiveStatusEffect>(changedStatusEffectList) + ", enterDailyDungeonQuota=" + enterDailyDungeonQuota + "]");
            }
            // This reply goes to the ad-specific callback when one is registered, and also through
            // the enter-stage callback, with the same argument list as a normal stage entry.
            if (onEnterStageBySeeingAdRs != null)
            {
                // The ad callback gets only the flag, the description and stageId, which is -1 on
                // failure.
                onEnterStageBySeeingAdRs(result, description, stageId);
            }
            if (onEnterStageRs != null)
            {
                // A success with stageId 5 and quota 3 calls the ad callback with 5, then this
                // callback with 5, -1, an empty string, the parsed lists and 3. A handler shared
                // with normal entry therefore sees energy -1 for ad entries.
                onEnterStageRs(result, description, stageId, currentEnergy, lastUpdateEnergy, newInventoryList, changedBaseStatusList, changedStatusEffectList, enterDailyDungeonQuota);
            }
        }
    }
}
