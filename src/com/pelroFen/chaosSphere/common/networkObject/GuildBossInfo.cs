/*
 * Describes a guild's boss state: the guild id, two untyped ArrayList collections for characters
 * and reward ids, the current tier, the current and maximum guild score, and a remaining
 * enter-time value with its maximum. Values go in through the full constructor or the setters and
 * come out through the getters, all without checks. toString passes both lists to
 * LogUtility.arrayListToString so their contents appear in a single log line.
 */
namespace com.pelroFen.chaosSphere.common.networkObject
{
    using System.Collections;

    using com.pelroFen.chaosSphere.client.utility;

    using Sfs2X.Protocol.Serialization;

    public class GuildBossInfo : SerializableSFSType
    {
        private int guildId;
        /// <summary>
        /// This is an untyped ArrayList, so nothing here enforces the element type; readers must
        /// cast each element to whatever type the sender stored.
        /// </summary>
        private ArrayList guildBossCharacter;
        private ArrayList rewardListId;
        private int currentTier;
        private int currentGuildScore;
        private int maxGuildScore;
        private int enterTimeLeft;
        private int maxEnterTime;

        /// <summary>
        /// Keeps both list references rather than copies, so adding to the caller's list afterwards
        /// also changes this object.
        /// </summary>
        public GuildBossInfo(int guildId, ArrayList guildBossCharacter,
        		ArrayList rewardListId, int currentTier, int currentGuildScore,
        		int maxGuildScore, int enterTimeLeft, int maxEnterTime)
        {
            this.guildId = guildId;
            this.guildBossCharacter = guildBossCharacter;
            this.rewardListId = rewardListId;
            this.currentTier = currentTier;
            this.currentGuildScore = currentGuildScore;
            this.maxGuildScore = maxGuildScore;
            this.enterTimeLeft = enterTimeLeft;
            this.maxEnterTime = maxEnterTime;
		}

		/// <summary>
		/// Leaves both lists null, unlike Inventory or Monster, which start with an empty
		/// ArrayList; iterating the result of either getter before the matching setter has been
		/// called throws.
		/// </summary>
		public GuildBossInfo()
        {
        }

        public int getGuildId()
        {
            return guildId;
        }

        public void setGuildId(int guildId)
        {
            this.guildId = guildId;
        }

        public ArrayList getGuildBossCharacter()
        {
            return guildBossCharacter;
        }

        public void setGuildBossCharacter(ArrayList guildBossCharacter)
        {
            this.guildBossCharacter = guildBossCharacter;
        }

        public ArrayList getRewardListId()
        {
            return rewardListId;
        }

        public void setRewardListId(ArrayList rewardListId)
        {
            this.rewardListId = rewardListId;
        }

        public int getCurrentTier()
        {
            return currentTier;
        }

        public void setCurrentTier(int currentTier)
        {
            this.currentTier = currentTier;
        }

        public int getCurrentGuildScore()
        {
            return currentGuildScore;
        }

        public void setCurrentGuildScore(int currentGuildScore)
        {
            this.currentGuildScore = currentGuildScore;
        }

        public int getMaxGuildScore()
        {
            return maxGuildScore;
        }

        public void setMaxGuildScore(int maxGuildScore)
        {
            this.maxGuildScore = maxGuildScore;
        }

        public int getEnterTimeLeft()
        {
            return enterTimeLeft;
        }

        public void setEnterTimeLeft(int enterTimeLeft)
        {
            this.enterTimeLeft = enterTimeLeft;
        }

        public int getMaxEnterTime()
        {
            return maxEnterTime;
        }

        public void setMaxEnterTime(int maxEnterTime)
        {
            this.maxEnterTime = maxEnterTime;
        }

        public string toString()
        {
            // The output begins with GuildBoss [ rather than the full class name, which matters
            // when searching logs for these entries.
            return "GuildBoss [guildId=" + guildId + ", guildBossCharacter=" + LogUtility.arrayListToString(guildBossCharacter) + ", rewardListId=" + LogUtility.arrayListToString(rewardListId)
            		+ ", currentTier=" + currentTier + ", currentGuildScore=" + currentGuildScore + ", maxGuildScore="
            		+ maxGuildScore + ", enterTimeLeft=" + enterTimeLeft + ", maxEnterTime=" + maxEnterTime + "]";
        }

        public override string ToString()
        {
            return toString();
        }
    }
}
