/*
 * Pairs a skill group id with how many times it has been used, as a SmartFox serializable type
 * with get/set pairs and a toString for logs.
 */
using Sfs2X.Protocol.Serialization;

namespace com.pelroFen.chaosSphere.common.networkObject
{
	public class UsedSkillCount : SerializableSFSType
	{
		// Field
		private int skillGroupId;
		private int usedCount;

		// Constructor
		public UsedSkillCount()
		{
		}
		/// <summary>
		/// The empty constructor leaves both values at 0. This one sets them without range checks,
		/// so negative counts are kept.
		/// </summary>
		public UsedSkillCount(int skillGroupId, int usedCount)
		{
			this.skillGroupId = skillGroupId;
			this.usedCount = usedCount;
		}

		// ===============================
		// == Setter / Getter            
		// ===============================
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

		public string toString()
		{
			return "UsedSkillCount [skillGroupId=" + skillGroupId + ", usedCount=" + usedCount + "]";
		}
		public override string ToString()
		{
			return this.toString();
		}
	}
}
