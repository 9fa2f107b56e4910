/*
 * Sends the client's skill and talent requests to the server as SmartFox extension requests. Each
 * method puts the character id and, except for the reset, one group id into a new SFSObject. It
 * logs the payload when debug mode is on and returns the bool from the inherited sendMessage. No
 * replies are handled here; this class only sends.
 */
using com.pelroFen.chaosSphere.client.utility;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;

namespace com.pelroFen.chaosSphere.client.messageHandler.skillSystem
{
    public class SkillSystemHandler : BaseSystemHandler
    {
        public SkillSystemHandler() : base()
        {
        }

        /// <summary>
        /// Learning a combo, upgrading one, and upgrading one with gems send the same two keys.
        /// Only the command name tells the server which action to take.
        /// </summary>
        public bool sendLearnCombo(int characterId, int skillGroupId)
        {
            ISFSObject sendData = SFSObject.NewInstance();
            sendData.PutInt("characterId", characterId);
            sendData.PutInt("skillGroupId", skillGroupId);

            // The log line is built only in debug mode, so its string joining costs nothing
            // otherwise.
            if (this.isDebugMode())
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":SkillSystemHandler " + "[sendLearnCombo send learnCombo message: characterId=" + characterId + ", skillGroupId=" + skillGroupId + "]");

            return sendMessage(new ExtensionRequest("learnCombo", sendData));
        }

        public bool sendUpgradeCombo(int characterId, int skillGroupId)
        {
            ISFSObject sendData = SFSObject.NewInstance();
            sendData.PutInt("characterId", characterId);
            sendData.PutInt("skillGroupId", skillGroupId);

            if (this.isDebugMode())
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":SkillSystemHandler " + "[sendUpgradeCombo send upgradeCombo message: characterId=" + characterId + ", skillGroupId=" + skillGroupId + "]");

            return sendMessage(new ExtensionRequest("upgradeCombo", sendData));
        }

        /// <summary>
        /// The talent upgrade sends its id under "talentGroupId", not "skillGroupId", even though
        /// the value type is the same.
        /// </summary>
        public bool sendUpgradeTalent(int characterId, int talentGroupId)
        {
            ISFSObject sendData = SFSObject.NewInstance();
            sendData.PutInt("characterId", characterId);
            sendData.PutInt("talentGroupId", talentGroupId);

            if (this.isDebugMode())
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":SkillSystemHandler " + "[sendUpgradeTalent send upgradeTalent message: characterId=" + characterId + ", talentGroupId=" + talentGroupId + "]");

            return sendMessage(new ExtensionRequest("upgradeTalent", sendData));
        }

        /// <summary>
        /// Has the same payload as sendUpgradeCombo; the server tells the two apart by the
        /// "upgradeComboWithGem" command name.
        /// </summary>
        public bool sendUpgradeComboWithGem(int characterId, int skillGroupId)
        {
            ISFSObject sendData = SFSObject.NewInstance();
            sendData.PutInt("characterId", characterId);
            sendData.PutInt("skillGroupId", skillGroupId);

            if (this.isDebugMode())
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":SkillSystemHandler " + "[sendUpgradeComboWithGem send upgradeComboWithGem message: characterId=" + characterId + ", skillGroupId=" + skillGroupId + "]");

            return sendMessage(new ExtensionRequest("upgradeComboWithGem", sendData));
        }

        /// <summary>
        /// Sends only the character id. The command string is "resetSkill" with a capital S, which
        /// is the name the server matches, whatever the method is called.
        /// </summary>
        public bool sendResetskill(int characterId)
        {
            ISFSObject sendData = SFSObject.NewInstance();
            sendData.PutInt("characterId", characterId);

            if (this.isDebugMode())
                this.LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":SkillSystemHandler " + "[sendResetskill  message: characterId=" + characterId + "]");

            return sendMessage(new ExtensionRequest("resetSkill", sendData));
        }
    }
}
