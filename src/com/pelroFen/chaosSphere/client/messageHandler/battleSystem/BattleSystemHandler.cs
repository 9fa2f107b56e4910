/*
 * Sends battle-related requests to the server extension, each for one character. Every method
 * builds a fresh SFSObject keyed by "characterId" and writes a log line when debug mode is on. It
 * then returns the bool from the inherited sendMessage for an ExtensionRequest named after the
 * action. The two end-of-battle methods also report the character's final state, plus the changed
 * status effects as an array of serialized class objects. No state is kept between calls, so
 * nothing here enforces an order of start, end, revive and reward requests.
 */
using com.pelroFen.chaosSphere.client.utility;
using com.pelroFen.chaosSphere.common.networkObject;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using System.Collections.Generic;

namespace com.pelroFen.chaosSphere.client.messageHandler.battleSystem
{
    public class BattleSystemHandler : BaseSystemHandler
    {
        /// <summary>
        /// Only the character id is sent; nothing else about the battle goes in the request.
        /// </summary>
        public bool sendStartBattle(int characterId)
        {
            SFSObject sfsObject = SFSObject.NewInstance();
            sfsObject.PutInt("characterId", characterId);
            if (isDebugMode()) LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":BattleSystemHandler [sendStartBattle send startbattle message: characterId=" + characterId + "]");
            return sendMessage(new ExtensionRequest("startBattle", sfsObject));
        }

        /// <summary>
        /// The payload is the same as in sendStartBattle; only the command name
        /// "startGuildBossBattle" tells the two apart.
        /// </summary>
        public bool sendStartGuildBossBattle(int characterId)
        {
            SFSObject sfsObject = SFSObject.NewInstance();
            sfsObject.PutInt("characterId", characterId);
            if (isDebugMode()) LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":BattleSystemHandler [sendStartGuildBossBattle send startguildbossbattle message: characterId=" + characterId + "]");
            return sendMessage(new ExtensionRequest("startGuildBossBattle", sfsObject));
        }

        /// <summary>
        /// sendRevive and sendReviveBySeeingAd send identical payloads and differ only in command
        /// name.
        /// </summary>
        public bool sendRevive(int characterId)
        {
            SFSObject sfsObject = SFSObject.NewInstance();
            sfsObject.PutInt("characterId", characterId);
            if (isDebugMode()) LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":BattleSystemHandler [sendRevive send revive message: characterId=" + characterId + "]");
            return sendMessage(new ExtensionRequest("revive", sfsObject));
        }

        public bool sendLeaveBattle(int characterId)
        {
            SFSObject sfsObject = SFSObject.NewInstance();
            sfsObject.PutInt("characterId", characterId);
            if (isDebugMode()) LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":BattleSystemHandler [SendLeaveBattle send leaveBattle message: characterId=" + characterId + "]");
            return sendMessage(new ExtensionRequest("leaveBattle", sfsObject));
        }

        /// <summary>
        /// Reports the battle outcome: HP and MP are sent exactly as given, with no range check
        /// here, along with the status effects that changed.
        /// </summary>
        public bool sendEndBattle(int characterId, int currentHp, int currentMp, List<ActiveStatusEffect> activeStatusEffectList)
        {
            SFSObject sfsObject = SFSObject.NewInstance();
            sfsObject.PutInt("characterId", characterId);
            sfsObject.PutInt("currentHp", currentHp);
            sfsObject.PutInt("currentMp", currentMp);
            // A new SFSArray is built on each call, so effects from earlier calls never leak into
            // this message.
            ISFSArray changedStatusEffectList = new SFSArray();
            // A null list becomes an empty one. The message then always carries a
            // "changedStatusEffectList" array, possibly empty, and the log line below gets a
            // non-null list.
            if(activeStatusEffectList == null)
                activeStatusEffectList = new List<ActiveStatusEffect>();
            // Each effect is added with AddClass, so it travels as a serialized class object in
            // list order; for example, two effects arrive as array entries 0 and 1.
            foreach (ActiveStatusEffect activeStatusEffect in activeStatusEffectList)
            {
                changedStatusEffectList.AddClass(activeStatusEffect);
            }
            sfsObject.PutSFSArray("changedStatusEffectList", changedStatusEffectList);
            if (isDebugMode()) LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":BattleSystemHandler [sendEndBattle send endBattle message: characterId=" + characterId +" currentHp=" + currentHp + " currentMp=" + currentMp + " changedStatusEffectList=" + LogUtility.listToString(activeStatusEffectList) + "]");
            return sendMessage(new ExtensionRequest("endBattle", sfsObject));
        }

        /// <summary>
        /// Guild boss battles report a score instead of HP and MP, and the lastScore parameter is
        /// written under the key "score".
        /// </summary>
        public bool sendEndGuildBossBattle(int characterId, int lastScore, List<ActiveStatusEffect> activeStatusEffectList)
        {
            SFSObject sfsObject = SFSObject.NewInstance();
            sfsObject.PutInt("characterId", characterId);
            sfsObject.PutInt("score", lastScore);
            ISFSArray changedStatusEffectList = new SFSArray();
            // A null list is replaced in the same way as in sendEndBattle, for the same reason.
            if (activeStatusEffectList == null)
                activeStatusEffectList = new List<ActiveStatusEffect>();
            foreach (ActiveStatusEffect activeStatusEffect in activeStatusEffectList)
            {
                changedStatusEffectList.AddClass(activeStatusEffect);
            }
            sfsObject.PutSFSArray("changedStatusEffectList", changedStatusEffectList);
            if (isDebugMode()) LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":BattleSystemHandler [sendEndBattle send endBattle message: characterId=" + characterId + " score=" + lastScore + " changedStatusEffectList=" + LogUtility.listToString(activeStatusEffectList) + "]");
            return sendMessage(new ExtensionRequest("endGuildBossBattle", sfsObject));
        }

        /// <summary>
        /// sendPickReward and sendEndPickReward send only the character id and differ only in
        /// command name.
        /// </summary>
        public bool sendPickReward(int characterId)
        {
            SFSObject sfsObject = SFSObject.NewInstance();
            sfsObject.PutInt("characterId", characterId);
            if (isDebugMode()) LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":BattleSystemHandler [sendPickReward send pickReward: characterId=" + characterId + "]");
            return sendMessage(new ExtensionRequest("pickReward", sfsObject));
        }

        public bool sendEndPickReward(int characterId)
        {
            SFSObject sfsObject = SFSObject.NewInstance();
            sfsObject.PutInt("characterId", characterId);
            if (isDebugMode()) LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":BattleSystemHandler [sendEndPickReward send endPickReward: characterId=" + characterId + "]");
            return sendMessage(new ExtensionRequest("endPickReward", sfsObject));
        }

        /// <summary>
        /// Only the command name "reviveBySeeingAd" separates this request from sendRevive.
        /// </summary>
        public bool sendReviveBySeeingAd(int characterId)
        {
            SFSObject sfsObject = SFSObject.NewInstance();
            sfsObject.PutInt("characterId", characterId);
            if (isDebugMode()) LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":BattleSystemHandler [sendReviveBySeeingAd send reviveBySeeingAd message: characterId=" + characterId + "]");
            return sendMessage(new ExtensionRequest("reviveBySeeingAd", sfsObject));
        }
    }
}
