/*
 * Holds a compact character entry with an id, name, gender, job and level, plus getters, setters
 * and a one-line toString.
 */
namespace com.pelroFen.chaosSphere.common.networkObject
{
    using Sfs2X.Protocol.Serialization;

    public class ListCharacter : SerializableSFSType
    {
        private int characterId;
        private string name;
        /// <summary>
        /// gender is plain text, and this class does not restrict its values.
        /// </summary>
        private string gender;
        private string job;
        private int level;

        /// <summary>
        /// Sets the id, name, job and level but not gender, so gender stays null while name and job
        /// start empty; toString still prints gender= with nothing after it.
        /// </summary>
        public ListCharacter()
        {
            this.characterId = 0;
            this.name = string.Empty;
            this.job = string.Empty;
            this.level = 0;
        }

        /// <summary>
        /// Stores all five values as given, gender included, with no checks.
        /// </summary>
        public ListCharacter(int characterId, string name, string gender,
			string job, int level)
        {
            this.characterId = characterId;
            this.name = name;
            this.gender = gender;
            this.job = job;
            this.level = level;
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

        public string toString()
        {
            return "ListCharacter [characterId=" + characterId + ", name=" + name + ", gender=" + gender + ", job=" + job + ", level=" + level + "]";
        }

        public override string ToString()
        {
            return toString();
        }
    }
}
