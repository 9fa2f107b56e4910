/*
 * Holds a guild's summary: its id, name, master name, level and experience, current and maximum
 * member counts, power, pvp and tournament scores, two text settings and a nested GuildEmblem. One
 * constructor fills every field with a blank default and the other takes every value, while paired
 * get/set methods read and replace each field without any checks. toString assembles a bracketed
 * list of all fields, and ToString returns that same text, so logging or concatenating a Guild
 * yields one readable line.
 */
namespace com.pelroFen.chaosSphere.common.networkObject
{
    using Sfs2X.Protocol.Serialization;

    /// <summary>
    /// Implementing the Sfs2X SerializableSFSType interface marks instances as a type the Sfs2X
    /// serialization layer can handle.
    /// </summary>
    public class Guild : SerializableSFSType
    {
        private int guildId;
        private string name;
        private string master;
        private int level;
        /// <summary>
        /// exp is the only 64-bit number in the class while the rest are int, so it can exceed
        /// 2147483647 without overflow.
        /// </summary>
        private long exp;
        private int memberCount;
        private int maxMemberCount;
        private int power;
        private int pvpScore;
        private int tournamentScore;
        /// <summary>
        /// autoAccept is kept as text rather than bool; nothing in this class parses it or checks
        /// its value.
        /// </summary>
        private string autoAccept;
        private string notice;
        private GuildEmblem guildEmblem;

        /// <summary>
        /// Every string starts empty and guildEmblem starts as a fresh all-zero GuildEmblem, so a
        /// default Guild has no null fields and callers can use getName() or getGuildEmblem()
        /// without a null check.
        /// </summary>
        public Guild()
        {
            this.guildId = 0;
            this.name = string.Empty;
            this.master = string.Empty;
            this.level = 0;
            this.exp = 0;
            this.memberCount = 0;
            this.maxMemberCount = 0;
            this.power = 0;
            this.pvpScore = 0;
            this.tournamentScore = 0;
            this.autoAccept = string.Empty;
            this.notice = string.Empty;
            this.guildEmblem = new GuildEmblem();
        }

        /// <summary>
        /// Stores each argument as given with no validation, so a null argument stays null;
        /// guildEmblem is kept by reference, so later changes to that GuildEmblem object show
        /// through this Guild.
        /// </summary>
        public Guild(int guildId, string name, string master, int level, long exp, int memberCount,
        		int maxMemberCount, int power, int pvpScore, int tournamentScore,
        		string autoAccept, string notice, GuildEmblem guildEmblem)
        {
            this.guildId = guildId;
            this.name = name;
            this.master = master;
            this.level = level;
            this.exp = exp;
            this.memberCount = memberCount;
            this.maxMemberCount = maxMemberCount;
            this.power = power;
            this.pvpScore = pvpScore;
            this.tournamentScore = tournamentScore;
            this.autoAccept = autoAccept;
            this.notice = notice;
            this.guildEmblem = guildEmblem;
        }

        public int getGuildId()
        {
            return this.guildId;
        }

        public void setGuildId(int guildId)
        {
            this.guildId = guildId;
        }

        public string getName()
        {
            return this.name;
        }

        public void setName(string name)
        {
            this.name = name;
        }

        public string getMaster()
        {
            return this.master;
        }

        public void setMaster(string master)
        {
            this.master = master;
        }

        public int getLevel()
        {
            return this.level;
        }

        public void setLevel(int level)
        {
            this.level = level;
        }

        public long getExp()
        {
            return this.exp;
        }

        public void setExp(long exp)
        {
            this.exp = exp;
        }

        public int getMemberCount()
        {
            return this.memberCount;
        }

        public void setMemberCount(int memberCount)
        {
            this.memberCount = memberCount;
        }

        public int getMaxMemberCount()
        {
            return this.maxMemberCount;
        }

        public void setMaxMemberCount(int maxMemberCount)
        {
            this.maxMemberCount = maxMemberCount;
        }

        public int getPower()
        {
            return this.power;
        }

        public void setPower(int power)
        {
            this.power = power;
        }

        public int getPvpScore()
        {
            return this.pvpScore;
        }

        public void setPvpScore(int pvpScore)
        {
            this.pvpScore = pvpScore;
        }

        public int getTournamentScore()
        {
            return this.tournamentScore;
        }

        public void setTournamentScore(int tournamentScore)
        {
            this.tournamentScore = tournamentScore;
        }

        public string getAutoAccept()
        {
            return this.autoAccept;
        }

        public void setAutoAccept(string autoAccept)
        {
            this.autoAccept = autoAccept;
        }

        public string getNotice()
        {
            return this.notice;
        }

        public void setNotice(string notice)
        {
            this.notice = notice;
        }

        public GuildEmblem getGuildEmblem()
        {
            return this.guildEmblem;
        }

        /// <summary>
        /// Replaces the emblem reference, so passing null drops the non-null emblem that the
        /// default constructor provides.
        /// </summary>
        public void setGuildEmblem(GuildEmblem guildEmblem)
        {
            this.guildEmblem = guildEmblem;
        }

        /// <summary>
        /// Builds the text by concatenation: ints and the long print in decimal, a null string
        /// prints as nothing, and guildEmblem contributes its own ToString. For a default Guild
        /// this gives Guild [guildId=0, name=, master=, ... guildEmblem=GuildEmblem [symbolId=0,
        /// ...]].
        /// </summary>
        public string toString()
        {
            return "Guild [guildId=" + guildId + ", name=" + name + ", master=" + master + ", level=" + level
            		+ ", exp=" + exp + ", memberCount=" + memberCount + ", maxMemberCount="
            		+ maxMemberCount + ", power=" + power + ", pvpScore=" + pvpScore + ", tournamentScore="
            		+ tournamentScore + ", autoAccept=" + autoAccept + ", notice=" + notice
            		+ ", guildEmblem=" + guildEmblem + "]";

        }

        /// <summary>
        /// Routes the framework ToString to toString, so both names return identical text.
        /// </summary>
        public override string ToString()
        {
            return toString();
        }
    }
}
