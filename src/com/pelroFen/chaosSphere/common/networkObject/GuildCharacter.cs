/*
 * Pairs a BriefCharacter with a guild name and a GuildEmblem. It has a get/set method per field
 * and a one-line toString that nests the text of both embedded objects.
 */
namespace com.pelroFen.chaosSphere.common.networkObject
{
    using Sfs2X.Protocol.Serialization;

    public class GuildCharacter : SerializableSFSType
    {
        private BriefCharacter briefCharacter;
        private string guildName;
        private GuildEmblem guildEmblem;

        /// <summary>
        /// All three fields stay null here, so getBriefCharacter and getGuildEmblem return null
        /// until the setters are called.
        /// </summary>
        public GuildCharacter()
        {
        }

        /// <summary>
        /// Stores both object references directly without copying them, so changes to those objects
        /// are visible through this instance.
        /// </summary>
        public GuildCharacter(BriefCharacter briefCharacter, string guildName, GuildEmblem guildEmblem)
        {
            this.briefCharacter = briefCharacter;
            this.guildName = guildName;
            this.guildEmblem = guildEmblem;
        }

        public BriefCharacter getBriefCharacter()
        {
            return this.briefCharacter;
        }

        public void setBriefCharacter(BriefCharacter briefCharacter)
        {
            this.briefCharacter = briefCharacter;
        }

        public string getGuildName()
        {
            return guildName;
        }

        public void setGuildName(string guildName)
        {
            this.guildName = guildName;
        }

        public GuildEmblem getGuildEmblem()
        {
            return guildEmblem;
        }

        public void setGuildEmblem(GuildEmblem guildEmblem)
        {
            this.guildEmblem = guildEmblem;
        }

        public string toString()
        {
            return "GuildCharacter [briefCharacter=" + briefCharacter + ", guildName=" + guildName + ", guildEmblem="
            		+ guildEmblem + "]";
        }

        public override string ToString()
        {
            return toString();
        }
    }
}
