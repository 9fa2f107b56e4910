/*
 * Represents one guild roster entry: an embedded BriefCharacter plus power, rank text,
 * last-activity text and a role. Each field has a getter and a setter without checks, and toString
 * prints all of them, nesting the BriefCharacter's own text.
 */
namespace com.pelroFen.chaosSphere.common.networkObject
{
    using Sfs2X.Protocol.Serialization;

    public class GuildMember : SerializableSFSType
    {
        private BriefCharacter briefCharacter;
        private int power;
        /// <summary>
        /// pvpRank is a string here, while PvpCharacter stores its pvpRank as an int, so values
        /// cannot move between the two without conversion.
        /// </summary>
        private string pvpRank;
        private string lastActiveTime;
        private string role;

        /// <summary>
        /// Builds a fresh BriefCharacter and empty strings, so a default member has no null fields.
        /// </summary>
        public GuildMember()
        {
            briefCharacter = new BriefCharacter();
            power = 0;
            pvpRank = string.Empty;
            lastActiveTime = string.Empty;
            role = string.Empty;
        }

        /// <summary>
        /// Arguments are stored exactly as passed, so null values are not replaced by the defaults
        /// above.
        /// </summary>
        public GuildMember(BriefCharacter briefCharacter, int power, string pvpRank, string lastActiveTime, string role)
        {
            this.briefCharacter = briefCharacter;
            this.power = power;
            this.pvpRank = pvpRank;
            this.lastActiveTime = lastActiveTime;
            this.role = role;
        }

        public BriefCharacter getBriefCharacter()
        {
            return this.briefCharacter;
        }

        public void setBriefCharacter(BriefCharacter briefCharacter)
        {
            this.briefCharacter = briefCharacter;
        }

        public int getPower()
        {
            return this.power;
        }

        public void setPower(int power)
        {
            this.power = power;
        }

        public string getPvpRank()
        {
            return this.pvpRank;
        }

        public void setPvpRank(string pvpRank)
        {
            this.pvpRank = pvpRank;
        }

        public string getLastActiveTime()
        {
            return this.lastActiveTime;
        }

        public void setLastActiveTime(string lastActiveTime)
        {
            this.lastActiveTime = lastActiveTime;
        }

        public string getRole()
        {
            return this.role;
        }

        public void setRole(string role)
        {
            this.role = role;
        }

        public string toString()
        {
            return "GuildMember [briefCharacter=" + briefCharacter + ", power=" + power + ", pvpRank=" + pvpRank + ", lastActiveTime="
            		+ lastActiveTime + ", role=" + role + "]";
        }

        public override string ToString()
        {
            return toString();
        }
    }
}
