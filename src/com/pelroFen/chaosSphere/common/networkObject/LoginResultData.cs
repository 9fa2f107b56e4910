/*
 * Collects the values for one login result: a user id and name, a gem count, a social type and id,
 * a device id, storage and character slot limits, server time text, an active battle type and an
 * untyped ArrayList of achievements. Values arrive through the full constructor or the setters and
 * are read through the getters, with no validation anywhere. toString prints every field on one
 * bracketed line and formats the achievement list through LogUtility.arrayListToString.
 */
namespace com.pelroFen.chaosSphere.common.networkObject
{
    using System.Collections;

    using com.pelroFen.chaosSphere.client.utility;

    using Sfs2X.Protocol.Serialization;

    public class LoginResultData : SerializableSFSType
    {
        private int userId;
        private string username;
        private int gem;
        private string socialType;
        private string socialId;
        private string deviceId;
        private int maxStorageSlot;
        private int maxCharacterSlot;
        /// <summary>
        /// serverTime is plain text; nothing in this class parses it or compares it with local
        /// time.
        /// </summary>
        private string serverTime;
        private string activeBattleType;
        /// <summary>
        /// The elements are untyped, so callers must cast each one to the type that was stored.
        /// </summary>
        private ArrayList achievementList;

        /// <summary>
        /// Only achievementList is initialised, to an empty list, so every string stays null and
        /// every int stays 0 until set.
        /// </summary>
        public LoginResultData()
        {
            achievementList = new ArrayList();
        }

        /// <summary>
        /// activeBattleType comes before achievementList in the parameter list even though the body
        /// assigns it last; each field is matched by name, so the assignment order has no effect.
        /// </summary>
        public LoginResultData(int userId, string username, int gem, string socialType,
        				string socialId, string deviceId, int maxStorageSlot,
        				int maxCharacterSlot,
        				string serverTime, string activeBattleType,
						ArrayList achievementList)
        {
            this.userId = userId;
            this.username = username;
            this.gem = gem;
            this.socialType = socialType;
            this.socialId = socialId;
            this.deviceId = deviceId;
            this.maxStorageSlot = maxStorageSlot;
            this.maxCharacterSlot = maxCharacterSlot;
            this.serverTime = serverTime;
            this.achievementList = achievementList;
            this.activeBattleType = activeBattleType;
        }

        public int getUserId()
        {
            return userId;
        }

        public void setUserId(int userId)
        {
            this.userId = userId;
        }

        public string getUsername()
        {
            return username;
        }

        public void setUsername(string username)
        {
            this.username = username;
        }

        public int getGem()
        {
            return gem;
        }

        public void setGem(int gem)
        {
            this.gem = gem;
        }

        public string getSocialType()
        {
            return socialType;
        }

        public void setSocialType(string socialType)
        {
            this.socialType = socialType;
        }

        public string getSocialId()
        {
            return socialId;
        }

        public void setSocialId(string socialId)
        {
            this.socialId = socialId;
        }

        public string getDeviceId()
        {
            return deviceId;
        }

        public void setDeviceId(string deviceId)
        {
            this.deviceId = deviceId;
        }

        public int getMaxStorageSlot()
        {
            return maxStorageSlot;
        }

        public void setMaxStorageSlot(int maxStorageSlot)
        {
            this.maxStorageSlot = maxStorageSlot;
        }

        public int getMaxCharacterSlot()
        {
            return maxCharacterSlot;
        }

        public void setMaxCharacterSlot(int maxCharacterSlot)
        {
            this.maxCharacterSlot = maxCharacterSlot;
        }

        public string getServerTime()
        {
            return serverTime;
        }

        public void setServerTime(string serverTime)
        {
            this.serverTime = serverTime;
        }

        public ArrayList getAchievementList()
        {
            return achievementList;
        }

        public void setAchievementList(ArrayList achievementList)
        {
            this.achievementList = achievementList;
        }

        public string getActiveBattleType()
        {
            return activeBattleType;
        }

        public void setActiveBattleType(string activeBattleType)
        {
            this.activeBattleType = activeBattleType;
        }

        public string toString()
        {
            // Prints activeBattleType before achievementList, matching the constructor's parameter
            // order rather than the order of the getters.
            return "LoginResultData [userId=" + userId + ", username=" + username + ", gem=" + gem + ", socialType="
            		+ socialType + ", socialId=" + socialId + ", deviceId=" + deviceId + ", maxStorageSlot="
            		+ maxStorageSlot + ", maxCharacterSlot=" + maxCharacterSlot + ", serverTime=" + serverTime + ", activeBattleType=" + activeBattleType + ", achievementList=" + LogUtility.arrayListToString(achievementList)
            		+ "]";
        }

        public override string ToString()
        {
            return toString();
        }
    }
}
