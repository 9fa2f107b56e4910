/*
 * Records a learned skill as a skill group id, a usage count and an untyped ArrayList of learned
 * talents. It has getters, setters and a toString that formats the list through
 * LogUtility.arrayListToString.
 */
namespace com.pelroFen.chaosSphere.common.networkObject
{
    using System.Collections;

    using com.pelroFen.chaosSphere.client.utility;

    using Sfs2X.Protocol.Serialization;

    public class LearnedSkill : SerializableSFSType
    {
        private int skillGroupId;
        private int usedCount;
        private ArrayList learnedTalentList;

        /// <summary>
        /// Only the list is initialised, to an empty ArrayList, so a default instance has
        /// skillGroupId 0, usedCount 0 and no talents.
        /// </summary>
        public LearnedSkill()
        {
            this.learnedTalentList = new ArrayList();
        }

        /// <summary>
        /// Keeps the list by reference, so passing null leaves learnedTalentList null and makes
        /// later iteration throw.
        /// </summary>
        public LearnedSkill(int skillGroupId, int usedCount, ArrayList learnedTalentList)
        {
            this.skillGroupId = skillGroupId;
            this.usedCount = usedCount;
            this.learnedTalentList = learnedTalentList;
        }

        public int getSkillGroupId()
        {
            return skillGroupId;
        }

        public void setSkillGroupId(int skillGroupId)
        {
            this.skillGroupId = skillGroupId;
        }

        public int getUsedCount()
        {
            return usedCount;
        }

        public void setUsedCount(int usedCount)
        {
            this.usedCount = usedCount;
        }

        public ArrayList getLearnedTalentList()
        {
            return learnedTalentList;
        }

        public void setLearnedTalentList(ArrayList learnedTalentList)
        {
            this.learnedTalentList = learnedTalentList;
        }

        public string toString()
        {
            return "LearnedSkill [skillGroupId=" + skillGroupId + ", usedCount=" + usedCount + ", learnedTalentList=" + LogUtility.arrayListToString(learnedTalentList) + "]";
        }

        public override string ToString()
        {
            return toString();
        }
    }
}
