/*
 * Turns battle-related server extension responses into typed handler calls for the rest of the
 * client. After registerEventListener hooks onExtensionResponse to the SmartFox extension-response
 * event, each incoming event is routed by its "cmd" string to the parse method for that command.
 * Every parse method reads the "params" object and treats the response as successful only when
 * "result" equals "success". It fills payload values only in that case, optionally writes a debug
 * line, and then calls the single handler stored through the matching setter. No state is kept
 * between responses apart from those handler fields, so a handler must be set before its response
 * arrives or that response is lost.
 */
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;
using Sfs2X;
using Sfs2X.Entities.Data;
using com.pelroFen.chaosSphere.client.utility;
using Sfs2X.Core;

namespace com.pelroFen.chaosSphere.client.messageHandler.battleSystem
{
    /// <summary>
    /// Relies on BaseSystemListener for isDebugMode, LogMsgInTextbox and the base registration. The
    /// class itself adds the battle command routing and one handler slot per command.
    /// </summary>
    public class BattleSystemListener : BaseSystemListener
    {
        /// <summary>
        /// One handler signature per response command. On a failed response each parse method still
        /// calls its handler with the description and placeholder values: -1 numbers, empty lists,
        /// new default objects or an empty type string. Handlers should check result before using
        /// the payload.
        /// </summary>
        public delegate void OnEndBattleRs(bool result, string description, int goldReward, int gemReward, long currentExp, long currentJobExp, List<ChangedPair> changedBaseStatusList, List<ActiveStatusEffect> changedStatusEffectList);
        /// <summary>
        /// Unlike the other handlers, the two score values come after the status lists here. They
        /// default to 0 rather than -1 when the response failed.
        /// </summary>
        public delegate void OnEndGuildBossBattleRs(bool result, string description, List<ChangedPair> changedBaseStatusList, List<ActiveStatusEffect> changedStatusEffectList, int currentCollectedScore, int currentGuildScore);
        /// <summary>
        /// Gold and gem here are balances after the reward step, not the amounts gained.
        /// OnEndBattleRs carries the gained amounts instead.
        /// </summary>
        public delegate void OnEndPickRewardRs(bool result, string description, int currentGold, int currentGem, List<Inventory> newInventoryList, List<ChangedPair> changedBaseStatusList, List<ActiveStatusEffect> changedStatusEffectList);
        public delegate void OnEndStageRs(bool result, string description, ChoosableItem choosableItem, List<ChoosableItem> choosableItemList);
        public delegate void OnLeaveBattleRs(bool result, string description);
        public delegate void OnLevelUpRs(bool result, string description, LevelUpResultData levelUpResultData);
        /// <summary>
        /// pickRewardCount is passed as the server sent it, with -1 on failure. Nothing here counts
        /// picks locally.
        /// </summary>
        public delegate void OnPickRewardRs(bool result, string description, ChoosableItem choosableItem, int currentGold, int currentGem, int pickRewardCount);
        /// <summary>
        /// Has no gem parameter, unlike OnReviveRs, because the ad-based revive response is not
        /// read for a currency balance.
        /// </summary>
        public delegate void OnReviveBySeeingAdRs(bool result, string description, int reviveCount, List<ChangedPair> changedBaseStatusList, List<ActiveStatusEffect> changedStatusEffectList);
        public delegate void OnReviveRs(bool result, string description, int currentGem, int reviveCount, List<ChangedPair> changedBaseStatusList, List<ActiveStatusEffect> changedStatusEffectList);
        /// <summary>
        /// The start-battle and guild-boss start handlers have the same shape but are distinct
        /// delegate types. A method can be passed to either setter, but a variable of one type
        /// cannot be assigned to the other.
        /// </summary>
        public delegate void OnStartBattleRs(bool result, string description, string type, List<Monster> monsterList);
        public delegate void OnStartGuildBossBattleRs(bool result, string description, string type, List<Monster> monsterList);
        /// <summary>
        /// Each slot holds at most one handler. A setter assigns rather than combines, so calling
        /// it again replaces the earlier handler, and passing null silences that response. While a
        /// slot is null, its response is still parsed and logged but reaches no handler.
        /// </summary>
        private OnStartBattleRs onStartBattleRs;
        private OnStartGuildBossBattleRs onStartGuildBossBattleRs;
        private OnReviveRs onReviveRs;
        private OnLeaveBattleRs onLeaveBattleRs;
        private OnEndBattleRs onEndBattleRs;
        private OnEndGuildBossBattleRs onEndGuildBossBattleRs;
        private OnLevelUpRs onLevelUpRs;
        private OnEndStageRs onEndStageRs;
        private OnPickRewardRs onPickRewardRs;
        private OnEndPickRewardRs onEndPickRewardRs;
        private OnReviveBySeeingAdRs onReviveBySeeingAdRs;

        public override void registerEventListener(SmartFox smartFox)
        {
            // Calling the base first keeps whatever listeners BaseSystemListener registers. The
            // battle extension-response listener is then added on top of them.
            base.registerEventListener(smartFox);
            // Every extension response reaches onExtensionResponse, including those for other
            // systems. Filtering by command name happens there.
            smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, onExtensionResponse);
        }

        /// <summary>
        /// Dispatches on "cmd" using exact, case-sensitive string comparisons. A command outside
        /// this chain, such as one meant for another listener, falls through and is ignored. Each
        /// match calls exactly one parse method.
        /// </summary>
        public override void onExtensionResponse(BaseEvent evt)
        {
            // SmartFox extension responses carry the command name under "cmd" and the payload
            // object under "params". Each parse method reads the latter.
            string cmd = (string)evt.Params["cmd"];

            if (cmd == "startBattleRs")
            {
                parseStartBattleRs(evt);
            }
            else if (cmd == "reviveRs")
            {
                parseReviveRs(evt);
            }
            else if (cmd == "leaveBattleRs")
            {
                parseLeaveBattleRs(evt);
            }
            else if (cmd == "endBattleRs")
            {
                parseEndBattleRs(evt);
            }
            else if (cmd == "levelUpRs")
            {
                parseLevelUpRs(evt);
            }
            else if (cmd == "endStageRs")
            {
                parseEndStageRs(evt);
            }
            else if (cmd == "pickRewardRs")
            {
                parsePickRewardRs(evt);
            }
            else if (cmd == "endPickRewardRs")
            {
                parseEndPickRewardRs(evt);
            }
            else if (cmd == "reviveBySeeingAdRs")
            {
                parseReviveBySeeingAdRs(evt);
            }
            else if (cmd == "startGuildBossBattleRs")
            {
                parseStartGuildBossBattleRs(evt);
            }
            else if (cmd == "endGuildBossBattleRs")
            {
                parseEndGuildBossBattleRs(evt);
            }
        }

        /// <summary>
        /// Stores the handler for "endPickRewardRs", replacing any earlier one.
        /// </summary>
        public void setOnEndPickRewardRs(OnEndPickRewardRs onEndPickRewardRs)
        {
            this.onEndPickRewardRs = onEndPickRewardRs;
        }

        /// <summary>
        /// Builds the end-of-reward-picking result. On success it reads gold, gem and three
        /// optional arrays. An absent array leaves its list empty instead of null, so the handler
        /// can iterate without checks.
        /// </summary>
        private void parseEndPickRewardRs(BaseEvent evt)
        {
            // Payload of the extension response; every field below is read from this object.
            ISFSObject outputData = (SFSObject)evt.Params["params"];

            // Success requires exactly "success"; "Success" or "fail" both give false, because
            // string == is an ordinal, case-sensitive comparison.
            bool success = outputData.GetUtfString("result") == "success";
            string description = outputData.GetUtfString("description");

            // -1 marks currency values that were not provided. A failed response delivers
            // currentGold = -1, currentGem = -1 and three empty lists.
            int currentGold = -1;
            int currentGem = -1;
            List<Inventory> newInventoryList = new List<Inventory>();
            List<ChangedPair> changedBaseStatusList = new List<ChangedPair>();
            List<ActiveStatusEffect> changedStatusEffectList = new List<ActiveStatusEffect>();

            if (success)
            {
                currentGold = outputData.GetInt("currentGold");
                currentGem = outputData.GetInt("currentGem");

                // The array is looked up twice, once for the null test and once to read it. A null
                // array leaves newInventoryList empty. Each element comes from GetClass and is
                // cast to Inventory, so an element of another class makes the cast throw.
                if (outputData.GetSFSArray("newInventoryList") != null)
                {
                    ISFSArray sfsList = outputData.GetSFSArray("newInventoryList");
                    for (int i = 0; i < sfsList.Size(); i++)
                    {
                        newInventoryList.Add((Inventory)sfsList.GetClass(i));
                    }
                }

                // Same pattern for base status changes. Entries keep the server's order, index 0
                // through Size() - 1.
                if (outputData.GetSFSArray("changedBaseStatusList") != null)
                {
                    ISFSArray sfsList = outputData.GetSFSArray("changedBaseStatusList");
                    for (int i = 0; i < sfsList.Size(); i++)
                    {
                        changedBaseStatusList.Add((ChangedPair)sfsList.GetClass(i));
                    }
                }

                if (outputData.GetSFSArray("changedStatusEffectList") != null)
                {
                    ISFSArray sfsList = outputData.GetSFSArray("changedStatusEffectList");
                    for (int i = 0; i < sfsList.Size(); i++)
                    {
                        changedStatusEffectList.Add((ActiveStatusEffect)sfsList.GetClass(i));
                    }
                }
            }

            // Diagnostic output only. The line is built from the same values the handler receives,
            // so on failure it shows the -1 and empty-list defaults.
            if (isDebugMode())
            {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":BattleSystemListener [receive endPickRewardRs param: result="
                                + success + ", description=" + description + ", currentGold=" + currentGold + ", currentGem=" + currentGem
                                + ", newInventoryList=" + LogUtility.listToString(newInventoryList)
                                + ", changedBaseStatusList=" + LogUtility.listToString(changedBaseStatusList)
                                + ", changedStatusEffectList=" + LogUtility.listToString(changedStatusEffectList) + "]");
            }

            // The handler runs synchronously inside the event callback, after logging. With no
            // handler set, the parsed data is discarded.
            if (onEndPickRewardRs != null)
            {
                onEndPickRewardRs(success, description, currentGold, currentGem, newInventoryList, changedBaseStatusList, changedStatusEffectList);
            }
        }

        /// <summary>
        /// Stores the handler for "pickRewardRs", replacing any earlier one.
        /// </summary>
        public void setOnPickRewardRs(OnPickRewardRs onPickRewardRs)
        {
            this.onPickRewardRs = onPickRewardRs;
        }
        /// <summary>
        /// Parses a single reward pick: the picked item plus updated gold, gem and pick count. On
        /// failure the handler gets a freshly constructed ChoosableItem rather than null, and -1
        /// for the three counters.
        /// </summary>
        private void parsePickRewardRs(BaseEvent evt)
        {
            ISFSObject outputData = (SFSObject)evt.Params["params"];

            bool success = outputData.GetUtfString("result") == "success";
            string description = outputData.GetUtfString("description");

            ChoosableItem choosableItem = new ChoosableItem();
            int currentGem = -1;
            int currentGold = -1;
            int pickRewardCount = -1;

            if (success)
            {
                // On success the default item is replaced by whatever GetClass returns for
                // "choosableItem".
                choosableItem = (ChoosableItem)outputData.GetClass("choosableItem");
                currentGem = outputData.GetInt("currentGem");
                currentGold = outputData.GetInt("currentGold");
                pickRewardCount = outputData.GetInt("pickRewardCount");
            }

            if (isDebugMode())
            {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":BattleSystemListener [receive pickRewardRs param: result=" +
                                success + ", description= " + description + ", choosableItem= " + choosableItem + ", currentGold= " + currentGold +
                                ", currentGem= " + currentGem + ", pickRewardCount= " + pickRewardCount + "]");
            }

            if (onPickRewardRs != null)
            {
                // Arguments go gold then gem, matching the delegate, even though the values are
                // read gem first.
                onPickRewardRs(success, description, choosableItem, currentGold, currentGem, pickRewardCount);
            }
        }

        /// <summary>
        /// Stores the handler for "endStageRs", replacing any earlier one.
        /// </summary>
        public void setOnEndStageRs(OnEndStageRs onEndStageRs)
        {
            this.onEndStageRs = onEndStageRs;
        }

        /// <summary>
        /// Parses the end-of-stage offer: one item plus a list of choosable items. A missing
        /// "choosableItemList" array leaves the list empty.
        /// </summary>
        private void parseEndStageRs(BaseEvent evt)
        {
            ISFSObject outputData = (SFSObject)evt.Params["params"];

            bool success = outputData.GetUtfString("result") == "success";
            string description = outputData.GetUtfString("description");

            // Default instance used on failure, so the debug log's toString() call and the handler
            // receive an object rather than null.
            ChoosableItem choosableItem = new ChoosableItem();
            List<ChoosableItem> choosableItemList = new List<ChoosableItem>();

            if (success)
            {
                choosableItem = (ChoosableItem)outputData.GetClass("choosableItem");
                // Fetched once and then null-checked, instead of the double lookup used elsewhere.
                // The resulting list is the same either way.
                ISFSArray sfsList = outputData.GetSFSArray("choosableItemList");
                if (sfsList != null)
                {
                    for (int i = 0; i < sfsList.Size(); i++)
                    {
                        choosableItemList.Add((ChoosableItem)sfsList.GetClass(i));
                    }
                }
            }

            if (isDebugMode())
            {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":BattleSystemListener [receive endStageRs param: result="
                                + success + ", description=" + description + ", choosableItem=" + choosableItem.toString() + ", choosableItemList="
                                + LogUtility.listToString(choosableItemList) + "]");
            }

            if (onEndStageRs != null)
            {
                onEndStageRs(success, description, choosableItem, choosableItemList);
            }
        }

        public void setOnLevelUpRs(OnLevelUpRs onLevelUpRs)
        {
            this.onLevelUpRs = onLevelUpRs;
        }
        /// <summary>
        /// Parses the level-up result into a single LevelUpResultData. Like several parse methods
        /// here it is public, so it can be called directly with an event as well as through
        /// onExtensionResponse.
        /// </summary>
        public void parseLevelUpRs(BaseEvent evt)
        {
            ISFSObject outputData = (SFSObject)evt.Params["params"];

            bool success = outputData.GetUtfString("result") == "success";
            string description = outputData.GetUtfString("description");

            // On failure the handler receives this new default instance rather than null.
            LevelUpResultData levelUpResultData = new LevelUpResultData();

            if (success)
            {
                levelUpResultData = (LevelUpResultData)outputData.GetClass("levelUpResultData");
            }

            if (isDebugMode())
            {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":BattleSystemListener [receive levelUpRs param: result="
                                + success + ", description=" + description + ", levelUpResultData=" + levelUpResultData + "]");
            }

            if (onLevelUpRs != null)
            {
                onLevelUpRs(success, description, levelUpResultData);
            }
        }

        public void setOnEndBattleRs(OnEndBattleRs onEndBattleRs)
        {
            this.onEndBattleRs = onEndBattleRs;
        }

        /// <summary>
        /// Parses end-of-battle rewards: gold and gem rewards as ints, experience and job
        /// experience as longs, plus base status and status effect changes.
        /// </summary>
        public void parseEndBattleRs(BaseEvent evt)
        {
            ISFSObject outputData = (SFSObject)evt.Params["params"];

            bool success = outputData.GetUtfString("result") == "success";
            string description = outputData.GetUtfString("description");

            // Failure defaults: with result "fail" the handler gets (false, description, -1, -1,
            // -1, -1, empty list, empty list).
            int goldReward = -1;
            int gemReward = -1;
            long currentExp = -1;
            long currentJobExp = -1;
            List<ChangedPair> changedBaseStatusList = new List<ChangedPair>();
            List<ActiveStatusEffect> changedStatusEffectList = new List<ActiveStatusEffect>();

            if (success)
            {
                goldReward = outputData.GetInt("goldReward");
                gemReward = outputData.GetInt("gemReward");
                // Read with GetLong to match the long parameters of OnEndBattleRs.
                currentExp = outputData.GetLong("currentExp");
                currentJobExp = outputData.GetLong("currentJobExp");

                // Status effects are read before base status here. The two lists are filled
                // independently, so the reading order does not change the result.
                if (outputData.GetSFSArray("changedStatusEffectList") != null)
                {
                    ISFSArray sfsList = outputData.GetSFSArray("changedStatusEffectList");
                    for (int i = 0; i < sfsList.Size(); i++)
                    {
                        changedStatusEffectList.Add((ActiveStatusEffect)sfsList.GetClass(i));
                    }
                }

                if (outputData.GetSFSArray("changedBaseStatusList") != null)
                {
                    ISFSArray sfsList = outputData.GetSFSArray("changedBaseStatusList");
                    for (int i = 0; i < sfsList.Size(); i++)
                    {
                        changedBaseStatusList.Add((ChangedPair)sfsList.GetClass(i));
                    }
                }
            }

            if (isDebugMode())
            {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":BattleSystemListener [receive endBattleRs param: result="
                                + success + ", description=" + description + ", goldReward=" + goldReward + ", gemReward=" + gemReward
                                + ", currentExp=" + currentExp + ", currentJobExp=" + currentJobExp
                                + ", changedBaseStatusList=" + LogUtility.listToString(changedBaseStatusList)
                                + ", changedStatusEffectList=" + LogUtility.listToString(changedStatusEffectList) + "]");
            }

            if (onEndBattleRs != null)
            {
                onEndBattleRs(success, description, goldReward, gemReward, currentExp, currentJobExp, changedBaseStatusList, changedStatusEffectList);
            }
        }
        public void setOnEndGuildBossBattleRs(OnEndGuildBossBattleRs onEndGuildBossBattleRs)
        {
            this.onEndGuildBossBattleRs = onEndGuildBossBattleRs;
        }

        /// <summary>
        /// Parses the guild-boss end result: the player's collected score, the guild's score and
        /// the status changes.
        /// </summary>
        public void parseEndGuildBossBattleRs(BaseEvent evt)
        {
            ISFSObject outputData = (SFSObject)evt.Params["params"];

            bool success = outputData.GetUtfString("result") == "success";
            string description = outputData.GetUtfString("description");

            // Defaults are 0, not -1, so on failure the handler sees 0 for both scores. Only
            // result tells that case apart from a real zero score.
            int currentCollectedScore = 0;
            int currentGuildScore = 0;
            List<ChangedPair> changedBaseStatusList = new List<ChangedPair>();
            List<ActiveStatusEffect> changedStatusEffectList = new List<ActiveStatusEffect>();

            if (success)
            {
                currentCollectedScore = outputData.GetInt("currentCollectedScore");
                currentGuildScore = outputData.GetInt("currentGuildScore");

                if (outputData.GetSFSArray("changedStatusEffectList") != null)
                {
                    ISFSArray sfsList = outputData.GetSFSArray("changedStatusEffectList");
                    for (int i = 0; i < sfsList.Size(); i++)
                    {
                        changedStatusEffectList.Add((ActiveStatusEffect)sfsList.GetClass(i));
                    }
                }

                if (outputData.GetSFSArray("changedBaseStatusList") != null)
                {
                    ISFSArray sfsList = outputData.GetSFSArray("changedBaseStatusList");
                    for (int i = 0; i < sfsList.Size(); i++)
                    {
                        changedBaseStatusList.Add((ChangedPair)sfsList.GetClass(i));
                    }
                }
            }

            if (isDebugMode())
            {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":BattleSystemListener [receive endGuildBossBattleRs param: result="
                                + success + ", description=" + description + ", currentCollectedScore=" + currentCollectedScore
                                + ", currentGuildScore=" + currentGuildScore
                                + ", changedBaseStatusList=" + LogUtility.listToString(changedBaseStatusList)
                                + ", changedStatusEffectList=" + LogUtility.listToString(changedStatusEffectList) + "]");
            }

            if (onEndGuildBossBattleRs != null)
            {
                // Argument order follows the delegate: the status lists first, then the collected
                // and guild scores.
                onEndGuildBossBattleRs(success, description, changedBaseStatusList, changedStatusEffectList, currentCollectedScore, currentGuildScore);
            }
        }

        public void setOnLeaveBattleRs(OnLeaveBattleRs onLeaveBattleRs)
        {
            this.onLeaveBattleRs = onLeaveBattleRs;
        }

        /// <summary>
        /// Leave-battle responses carry only result and description. Nothing else is read, even on
        /// success.
        /// </summary>
        public void parseLeaveBattleRs(BaseEvent evt)
        {
            ISFSObject outputData = (SFSObject)evt.Params["params"];

            bool success = outputData.GetUtfString("result") == "success";
            string description = outputData.GetUtfString("description");


            if (isDebugMode())
            {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":BattleSystemListener [receive leaveBattleRs param: result="
                                + success + ", description=" + description + "]");
            }

            if (onLeaveBattleRs != null)
            {
                onLeaveBattleRs(success, description);
            }
        }

        public void setOnReviveRs(OnReviveRs onReviveRs)
        {
            this.onReviveRs = onReviveRs;
        }

        /// <summary>
        /// Parses a gem-paid revive: the updated gem balance, the revive count and the status
        /// changes, with -1 and empty lists on failure.
        /// </summary>
        public void parseReviveRs(BaseEvent evt)
        {
            ISFSObject outputData = (SFSObject)evt.Params["params"];

            bool success = outputData.GetUtfString("result") == "success";
            string description = outputData.GetUtfString("description");
            // Both counters stay -1 unless the response succeeded. Handlers can compare against -1
            // as well as checking result.
            int currentGem = -1;
            int reviveCount = -1;
            List<ChangedPair> changedBaseStatusList = new List<ChangedPair>();
            List<ActiveStatusEffect> changedStatusEffectList = new List<ActiveStatusEffect>();

            if (success)
            {
                currentGem = outputData.GetInt("currentGem");
                reviveCount = outputData.GetInt("reviveCount");

                if (outputData.GetSFSArray("changedBaseStatusList") != null)
                {
                    ISFSArray sfsList = outputData.GetSFSArray("changedBaseStatusList");
                    for (int i = 0; i < sfsList.Size(); i++)
                    {
                        changedBaseStatusList.Add((ChangedPair)sfsList.GetClass(i));
                    }
                }

                if (outputData.GetSFSArray("changedStatusEffectList") != null)
                {
                    ISFSArray sfsList = outputData.GetSFSArray("changedStatusEffectList");
                    for (int i = 0; i < sfsList.Size(); i++)
                    {
                        changedStatusEffectList.Add((ActiveStatusEffect)sfsList.GetClass(i));
                    }
                }
            }

            if (isDebugMode())
            {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":BattleSystemListener [receive reviveRs param: result="
                                + success + ", description=" + description + ", currentGem=" + currentGem + ", reviveCount=" + reviveCount
                                + ", changedBaseStatusList=" + LogUtility.listToString(changedBaseStatusList)
                                + ", changedStatusEffectList=" + LogUtility.listToString(changedStatusEffectList) + "]");
            }

            if (onReviveRs != null)
            {
                onReviveRs(success, description, currentGem, reviveCount, changedBaseStatusList, changedStatusEffectList);
            }
        }

        public void setOnStartBattleRs(OnStartBattleRs onStartBattleRs)
        {
            this.onStartBattleRs = onStartBattleRs;
        }

        /// <summary>
        /// Parses the battle start: a battle type string and the monster list. Each array element
        /// is cast to Monster and kept in array order.
        /// </summary>
        public void parseStartBattleRs(BaseEvent evt)
        {
            ISFSObject outputData = (SFSObject)evt.Params["params"];

            bool success = outputData.GetUtfString("result") == "success";
            string description = outputData.GetUtfString("description");

            // Empty on failure, so the handler and the log get "" rather than null for type.
            string type = string.Empty;

            List<Monster> monsterList = new List<Monster>();

            if (success)
            {
                type = outputData.GetUtfString("type");
                ISFSArray monsterSFSList = outputData.GetSFSArray("monsterList");

                for (int i = 0; i < monsterSFSList.Size(); i++)
                {
                    monsterList.Add((Monster)monsterSFSList.GetClass(i));
                }
            }

            if (isDebugMode())
            {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":BattleSystemListener [receive startBattleRs param: result="
                                + success + ", description=" + description
                                + ", type=" + type
                                + ", monsterList=" + LogUtility.listToString(monsterList) + "]");
            }

            if (onStartBattleRs != null)
            {
                onStartBattleRs(success, description, type, monsterList);
            }
        }

        public void setOnStartGuildBossBattleRs(OnStartGuildBossBattleRs onStartGuildBossBattleRs)
        {
            this.onStartGuildBossBattleRs = onStartGuildBossBattleRs;
        }

        /// <summary>
        /// Same parsing as parseStartBattleRs, but for "startGuildBossBattleRs" and delivered to
        /// the separate guild-boss handler. The two flows can therefore react differently to the
        /// same payload shape.
        /// </summary>
        public void parseStartGuildBossBattleRs(BaseEvent evt)
        {
            ISFSObject outputData = (SFSObject)evt.Params["params"];

            bool success = outputData.GetUtfString("result") == "success";
            string description = outputData.GetUtfString("description");

            string type = string.Empty;

            List<Monster> monsterList = new List<Monster>();

            if (success)
            {
                type = outputData.GetUtfString("type");
                ISFSArray monsterSFSList = outputData.GetSFSArray("monsterList");

                for (int i = 0; i < monsterSFSList.Size(); i++)
                {
                    monsterList.Add((Monster)monsterSFSList.GetClass(i));
                }
            }

            if (isDebugMode())
            {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":BattleSystemListener [receive startGuildBossBattleRs param: result="
                                + success + ", description=" + description
                                + ", type=" + type
                                + ", monsterList=" + LogUtility.listToString(monsterList) + "]");
            }

            if (onStartGuildBossBattleRs != null)
            {
                onStartGuildBossBattleRs(success, description, type, monsterList);
            }
        }

        public void setOnReviveBySeeingAdRs(OnReviveBySeeingAdRs onReviveBySeeingAdRs)
        {
            this.onReviveBySeeingAdRs = onReviveBySeeingAdRs;
        }

        /// <summary>
        /// Parses an ad-based revive. It works like parseReviveRs, but only the revive count and
        /// the status changes are read, with no gem balance.
        /// </summary>
        public void parseReviveBySeeingAdRs(BaseEvent evt)
        {
            ISFSObject outputData = (SFSObject)evt.Params["params"];

            bool success = outputData.GetUtfString("result") == "success";
            string description = outputData.GetUtfString("description");
            // -1 until a successful response supplies the count; the lists stay empty on failure.
            int reviveCount = -1;
            List<ChangedPair> changedBaseStatusList = new List<ChangedPair>();
            List<ActiveStatusEffect> changedStatusEffectList = new List<ActiveStatusEffect>();

            if (success)
            {
                reviveCount = outputData.GetInt("reviveCount");

                if (outputData.GetSFSArray("changedBaseStatusList") != null)
                {
                    ISFSArray sfsList = outputData.GetSFSArray("changedBaseStatusList");
                    for (int i = 0; i < sfsList.Size(); i++)
                    {
                        changedBaseStatusList.Add((ChangedPair)sfsList.GetClass(i));
                    }
                }

                if (outputData.GetSFSArray("changedStatusEffectList") != null)
                {
                    ISFSArray sfsList = outputData.GetSFSArray("changedStatusEffectList");
                    for (int i = 0; i < sfsList.Size(); i++)
                    {
                        changedStatusEffectList.Add((ActiveStatusEffect)sfsList.GetClass(i));
                    }
                }
            }

            if (isDebugMode())
            {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":BattleSystemListener [receive reviveBySeeingAdRs param: result="
                                + success + ", description=" + description + ", reviveCount=" + reviveCount
                                + ", changedBaseStatusList=" + LogUtility.listToString(changedBaseStatusList)
                                + ", changedStatusEffectList=" + LogUtility.listToString(changedStatusEffectList) + "]");
            }

            // Called only when a handler was set through setOnReviveBySeeingAdRs; otherwise the
            // parsed values are dropped after logging.
            if (onReviveBySeeingAdRs != null)
            {
                onReviveBySeeingAdRs(success, description, reviveCount, changedBaseStatusList, changedStatusEffectList);
            }
        }
    }
}
