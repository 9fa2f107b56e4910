/*
 * Tracks one quest's state: its id, status text, a progress amount, a progress percent as a float
 * and a completion count. It has getters, setters and a one-line toString.
 */
namespace com.pelroFen.chaosSphere.common.networkObject
{
    using Sfs2X.Protocol.Serialization;

    public class Quest : SerializableSFSType
    {
        private int questId;
        private string status;
        private int progressAmount;
        /// <summary>
        /// progressPercent is stored exactly as given; nothing here derives it from progressAmount
        /// or keeps it within 0 to 100.
        /// </summary>
        private float progressPercent;
        private int completeCount;

        /// <summary>
        /// Leaves status null and all numbers at 0.
        /// </summary>
        public Quest()
        {
        }

        public Quest(int questId, string status, int progressAmount,
        		float progressPercent, int completeCount)
        {
            this.questId = questId;
            this.status = status;
            this.progressAmount = progressAmount;
            this.progressPercent = progressPercent;
            this.completeCount = completeCount;
        }

        public int getQuestId()
        {
            return questId;
        }

        public void setQuestId(int questId)
        {
            this.questId = questId;
        }

        public string getStatus()
        {
            return status;
        }

        public void setStatus(string status)
        {
            this.status = status;
        }

        public int getProgressAmount()
        {
            return progressAmount;
        }

        public void setProgressAmount(int progressAmount)
        {
            this.progressAmount = progressAmount;
        }

        public float getProgressPercent()
        {
            return progressPercent;
        }

        public void setProgressPercent(float progressPercent)
        {
            this.progressPercent = progressPercent;
        }

        public int getCompleteCount()
        {
            return completeCount;
        }

        public void setCompleteCount(int completeCount)
        {
            this.completeCount = completeCount;
        }

        public string toString()
        {
            // The float is concatenated through its default ToString, which follows the current
            // culture, so 12.5 can print as 12,5 on some systems.
            return "Quest [questId=" + questId + ", status=" + status + ", progressAmount=" + progressAmount + ", progressPercent=" + progressPercent
            		+ ", completeCount=" + completeCount + "]";
        }

        public override string ToString()
        {
            return toString();
        }
    }
}
