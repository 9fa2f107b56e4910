/*
 * Pairs a string key with an int value, a float value and a bool named intType. Nothing in the
 * class links the flag to either value, so both values are always stored and printed.
 */
using Sfs2X.Protocol.Serialization;

namespace com.pelroFen.chaosSphere.common.networkObject
{
	public class ChangedPair : SerializableSFSType
	{
		string key;
		bool intType;
		int intValue;
		float floatValue;

		public ChangedPair ()
		{
		}

		public ChangedPair (string key, bool intType, int intValue, float floatValue)
		{
			this.key = key;
			this.intType = intType;
			this.intValue = intValue;
			this.floatValue = floatValue;
		}
		
		public string getKey() {
			return key;
		}

		public void setKey(string key) {
			this.key = key;
		}

		public bool isIntType() {
			return intType;
		}

		public void setIntType(bool intType) {
			this.intType = intType;
		}

		public int getIntValue() {
			return intValue;
		}

		public void setIntValue(int intValue) {
			this.intValue = intValue;
		}

		public float getFloatValue() {
			return floatValue;
		}

		public void setFloatValue(float floatValue) {
			this.floatValue = floatValue;
		}

		/// <summary>
		/// For new ChangedPair("hp", true, 5, 0f) this returns "ChangedPair [key=hp, intType=True,
		/// intValue=5, floatValue=0]".
		/// </summary>
		public string toString()
		{
			return "ChangedPair [key=" + key + 
					", intType=" + intType +
					", intValue=" + intValue +
					", floatValue=" + floatValue + "]";
		}

		public override string ToString()
		{
			return toString();
		}
	}
}
