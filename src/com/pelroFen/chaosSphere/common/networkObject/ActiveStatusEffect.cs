/*
 * Holds one active status effect record as a SmartFox-serializable object: its own id, a status
 * effect id, a reference type and id, and a remaining value. Each field has an unchecked get/set
 * pair, and the class also has a text form.
 */
using Sfs2X.Protocol.Serialization;

namespace com.pelroFen.chaosSphere.common.networkObject
{
	public class ActiveStatusEffect : SerializableSFSType
	{
		long idCharActiveStatEff;
		int statusEffectId;
		string refType;
		long refId;
		int remainingValue;

		/// <summary>
		/// Leaves the numbers at 0 and refType null. The five-argument constructor sets every field
		/// in declaration order.
		/// </summary>
		public ActiveStatusEffect ()
		{
		}

		public ActiveStatusEffect (
			 long idCharActiveStatEff,
			 int statusEffectId,
			 string refType,
			 long refId,
			 int remainingValue
			)
		{
			this.idCharActiveStatEff = idCharActiveStatEff;
			this.statusEffectId = statusEffectId;
			this.refType = refType;
			this.refId = refId;
			this.remainingValue = remainingValue;
		}

		public long getIdCharActiveStatEff() {
			return idCharActiveStatEff;
		}
		public void setIdCharActiveStatEff(long idCharActiveStatEff) {
			this.idCharActiveStatEff = idCharActiveStatEff;
		}
		public int getStatusEffectId() {
			return statusEffectId;
		}
		public void setStatusEffectId(int statusEffectId) {
			this.statusEffectId = statusEffectId;
		}
		public string getRefType() {
			return refType;
		}
		public void setRefType(string refType) {
			this.refType = refType;
		}
		public long getRefId() {
			return refId;
		}
		public void setRefId(long refId) {
			this.refId = refId;
		}
		public int getRemainingValue() {
			return remainingValue;
		}
		public void setRemainingValue(int remainingValue) {
			this.remainingValue = remainingValue;
		}
		
		public string toString()
		{
			return "ActiveStatusEffect [idCharActiveStatEff=" + idCharActiveStatEff +
					", statusEffectId=" + statusEffectId +
					", refType=" + refType +
					", refId=" + refId +
					", remainingValue=" + remainingValue +
					"]";
		}

		/// <summary>
		/// Delegates to toString, so any ToString call, including those in LogUtility's list and
		/// CLASS formatting, prints "ActiveStatusEffect [idCharActiveStatEff=..., ...]".
		/// </summary>
		public override string ToString()
		{
			return toString();
		}
	}
}
