/*
 * Carries one character entry with an id, name, role, gender, job, level and guild score, all set
 * through a constructor or paired get/set methods without checks. toString renders the fields on
 * one bracketed line, and ToString forwards to it.
 */
namespace com.pelroFen.chaosSphere.common.networkObject
{
    using Sfs2X.Protocol.Serialization;

    public class GuildBossCharacterData : SerializableSFSType
    {
        private int characterId;
        private string name;
        private string role;
        private string gender;
        private string job;
        private int level;
        private int guildScore;

        /// <summary>
        /// characterId is not a parameter here, so it stays 0 until setCharacterId is called; for
        /// example, an instance built with level 5 and guildScore 100 prints characterId=0 until
        /// that call.
        /// </summary>
        public GuildBossCharacterData(string name, string role, string gender,
        		string job, int level, int guildScore)
        {
            this.name = name;
            this.role = role;
            this.gender = gender;
            this.job = job;
            this.level = level;
            this.guildScore = guildScore;
        }

        /// <summary>
        /// Leaves every string null and every int at 0; concatenation in toString shows the null
        /// strings as empty text.
        /// </summary>
        public GuildBossCharacterData()
        {
        }

        public int getCharacterId()
        {
            return characterId;
        }

        public void setCharacterId(int characterId)
        {
            this.characterId = characterId;
        }

        public string getName()
        {
            return name;
        }

        public void setName(string name)
        {
            this.name = name;
        }

        public string getRole()
        {
            return role;
        }

        public void setRole(string role)
        {
            this.role = role;
        }

        public string getGender()
        {
            return gender;
        }

        public void setGender(string gender)
        {
            this.gender = gender;
        }

        public string getJob()
        {
            return job;
        }

        public void setJob(string job)
        {
            this.job = job;
        }

        public int getLevel()
        {
            return level;
        }

        public void setLevel(int level)
        {
            this.level = level;
        }

        public int getGuildScore()
        {
            return guildScore;
        }

        public void setGuildScore(int guildScore)
        {
            this.guildScore = guildScore;
        }

        public string toString()
        {
            return "GuildBossCharacterData [characterId=" + characterId + ", name=" + name + ", role=" + role + ", gender="
            		+ gender + ", job=" + job + ", level=" + level + ", guildScore=" + guildScore + "]";
        }

        public override string ToString()
        {
            return toString();
        }
    }
}
