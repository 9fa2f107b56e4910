/*
 * Wraps a CharacterData with a pvp rank and a pvp score.
 */
namespace com.pelroFen.chaosSphere.common.networkObject
{
    using Sfs2X.Protocol.Serialization;

    public class PvpCharacter : SerializableSFSType
    {
        private CharacterData characterData;
        private int pvpRank;
        private int pvpScore;

        /// <summary>
        /// This is the only constructor, so every instance starts with a fresh CharacterData and a
        /// rank and score of 0; real values must be applied through the setters.
        /// </summary>
        public PvpCharacter()
        {
            characterData = new CharacterData();
            pvpRank = 0;
            pvpScore = 0;
        }

        public CharacterData getCharacterData()
        {
            return characterData;
        }

        public void setCharacterData(CharacterData characterData)
        {
            this.characterData = characterData;
        }

        /// <summary>
        /// pvpRank is an int here, whereas GuildMember keeps its pvpRank as text.
        /// </summary>
        public int getPvpRank()
        {
            return pvpRank;
        }

        public void setPvpRank(int pvpRank)
        {
            this.pvpRank = pvpRank;
        }

        public int getPvpScore()
        {
            return pvpScore;
        }

        public void setPvpScore(int pvpScore)
        {
            this.pvpScore = pvpScore;
        }

        public string toString()
        {
            return "PvpCharacter [characterData=" + characterData + ", pvpRank=" + pvpRank + ", pvpScore=" + pvpScore + "]";
        }

        public override string ToString()
        {
            return toString();
        }
    }
}
