/*
 * Bundles a level, job level, job points, current energy, the last energy update as text and a
 * BaseStatus object. Each field has a getter and a setter with no checks, and toString prints them
 * all on one line with the nested BaseStatus text last.
 */
namespace com.pelroFen.chaosSphere.common.networkObject
{
    using Sfs2X.Protocol.Serialization;

    public class LevelUpResultData : SerializableSFSType
    {
        private int level;
        private int jobLevel;
        private int jobPoint;
        private int currentEnergy;
        private string lastUpdateEnergy;
        private BaseStatus baseStatus;

        /// <summary>
        /// Creates an empty BaseStatus so getBaseStatus returns a non-null object by default;
        /// lastUpdateEnergy stays null and the ints stay 0.
        /// </summary>
        public LevelUpResultData()
        {
            this.baseStatus = new BaseStatus();
        }

        /// <summary>
        /// The parameter order differs from the field order: baseStatus comes third, between
        /// jobLevel and jobPoint, so positional calls must follow this signature.
        /// </summary>
        public LevelUpResultData(int level, int jobLevel, BaseStatus baseStatus,
        		int jobPoint, int currentEnergy, string lastUpdateEnergy)
        {
            this.level = level;
            this.jobLevel = jobLevel;
            this.baseStatus = baseStatus;
            this.jobPoint = jobPoint;
            this.currentEnergy = currentEnergy;
            this.lastUpdateEnergy = lastUpdateEnergy;
        }

        public int getLevel()
        {
            return level;
        }

        public void setLevel(int level)
        {
            this.level = level;
        }

        public int getJobLevel()
        {
            return jobLevel;
        }

        public void setJobLevel(int jobLevel)
        {
            this.jobLevel = jobLevel;
        }

        public BaseStatus getBaseStatus()
        {
            return baseStatus;
        }

        public void setBaseStatus(BaseStatus baseStatus)
        {
            this.baseStatus = baseStatus;
        }

        public int getJobPoint()
        {
            return jobPoint;
        }

        public void setJobPoint(int jobPoint)
        {
            this.jobPoint = jobPoint;
        }

        public int getCurrentEnergy()
        {
            return currentEnergy;
        }

        public void setCurrentEnergy(int currentEnergy)
        {
            this.currentEnergy = currentEnergy;
        }

        public string getLastUpdateEnergy()
        {
            return lastUpdateEnergy;
        }

        public void setLastUpdateEnergy(string lastUpdateEnergy)
        {
            this.lastUpdateEnergy = lastUpdateEnergy;
        }

        public string toString()
        {
            // Prints baseStatus after the scalar fields, which is neither constructor order nor
            // declaration order.
            return "LevelUpResultData [level=" + level + ", jobLevel=" + jobLevel + ", jobPoint=" + jobPoint
            		+ ", currentEnergy=" + currentEnergy + ", lastUpdateEnergy=" + lastUpdateEnergy
            		+ ", baseStatus=" + baseStatus + "]";
        }

        public override string ToString()
        {
            return toString();
        }
    }
}
