/*
 * Pairs a Guild with its rank number. The default constructor supplies a blank Guild and rank 0,
 * and toString prints the nested guild text followed by the rank.
 */
namespace com.pelroFen.chaosSphere.common.networkObject
{
    using Sfs2X.Protocol.Serialization;

    public class GuildRank : SerializableSFSType
    {
        private Guild guild;
        private int rank;

        public GuildRank()
        {
            this.guild = new Guild();
            this.rank = 0;
        }

        /// <summary>
        /// Keeps the Guild reference, so this object shares state with the caller's Guild.
        /// </summary>
        public GuildRank(Guild guild, int rank)
        {
            this.guild = guild;
            this.rank = rank;
        }

        public Guild getGuild()
        {
            return this.guild;
        }

        public void setGuild(Guild guild)
        {
            this.guild = guild;
        }

        public int getRank()
        {
            return this.rank;
        }

        public void setRank(int rank)
        {
            this.rank = rank;
        }

        public string toString()
        {
            return "GuildRank [guild=" + guild + ", rank=" + rank + "]";
        }

        public override string ToString()
        {
            return toString();
        }
    }
}
