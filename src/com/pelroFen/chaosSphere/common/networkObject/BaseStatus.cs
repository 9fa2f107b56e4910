/*
 * Carries a stat block as a SmartFox-serializable object. It holds maxHp and maxMp, attack with
 * its error, defense, critical rate and damage, and damage and defense for each of six elements.
 * It also holds six status resistances. State lives only in the private fields, and each field has
 * a plain get/set pair with no checks. toString lists every field.
 */
using Sfs2X.Protocol.Serialization;

namespace com.pelroFen.chaosSphere.common.networkObject
{
	public class BaseStatus : SerializableSFSType
	{
		/// <summary>
		/// Only maxHp, maxMp, atk and def are int; the other 21 fields are float.
		/// </summary>
		int maxHp;
		int maxMp;
		int atk;
		float atkErr;
		int def;
		float criRate;
		float criDmg;
		/// <summary>
		/// Element damage values run fire, water, earth, wind, dark, light.
		/// </summary>
		float fireDmg;
		float waterDmg;
		float earthDmg;
		float windDmg;
		float darkDmg;
		float lightDmg;
		/// <summary>
		/// Element defense values use the same element order as the damage group above, and the
		/// constructor and toString keep that order too.
		/// </summary>
		float fireDef;
		float waterDef;
		float earthDef;
		float windDef;
		float darkDef;
		float lightDef;
		float poisonResist;
		float stunResist;
		float silenceResist;
		float sleepResist;
		float atkDownResist;
		float defDownResist;
		
		/// <summary>
		/// Leaves every field at 0 until it is set.
		/// </summary>
		public BaseStatus ()
		{
		}
		
		/// <summary>
		/// Takes all 25 values by position in field order. The last 20 parameters are adjacent
		/// floats, so a swapped pair still compiles; callers must match this order exactly.
		/// </summary>
		public BaseStatus (
			int maxHp, 
			int maxMp,
			int atk,
			float atkErr,
			int def,
			float criRate,
			float criDmg,
			float fireDmg,
			float waterDmg,
			float earthDmg,
			float windDmg,
			float darkDmg,
			float lightDmg,
			float fireDef,
			float waterDef,
			float earthDef,
			float windDef,
			float darkDef,
			float lightDef,
			float poisonResist,
			float stunResist,
			float silenceResist,
			float sleepResist,
			float atkDownResist,
			float defDownResist
			)
		{
			this.maxHp = maxHp;
			this.maxMp = maxMp;
			this.atk = atk;
			this.atkErr = atkErr;
			this.def = def;
			this.criRate = criRate;
			this.criDmg = criDmg;
			this.fireDmg = fireDmg;
			this.waterDmg = waterDmg;
			this.earthDmg = earthDmg;
			this.windDmg = windDmg;
			this.darkDmg = darkDmg;
			this.lightDmg = lightDmg;
			this.fireDef = fireDef;
			this.waterDef = waterDef;
			this.earthDef = earthDef;
			this.windDef = windDef;
			this.darkDef = darkDef;
			this.lightDef = lightDef;
			this.poisonResist = poisonResist;
			this.stunResist = stunResist;
			this.silenceResist = silenceResist;
			this.sleepResist = sleepResist;
			this.atkDownResist = atkDownResist;
			this.defDownResist = defDownResist;

		}
		
		/// <summary>
		/// Each accessor copies the value straight in or out, so negative or out-of-range numbers
		/// are stored as given.
		/// </summary>
		public int getMaxHp() {
			return maxHp;
		}
		public void setMaxHp(int maxHp) {
			this.maxHp = maxHp;
		}
		public int getMaxMp() {
			return maxMp;
		}
		public void setMaxMp(int maxMp) {
			this.maxMp = maxMp;
		}
		public int getAtk() {
			return atk;
		}
		public void setAtk(int atk) {
			this.atk = atk;
		}
		public float getAtkErr() {
			return atkErr;
		}
		public void setAtkErr(float atkErr) {
			this.atkErr = atkErr;
		}
		public int getDef() {
			return def;
		}
		public void setDef(int def) {
			this.def = def;
		}
		public float getCriRate() {
			return criRate;
		}
		public void setCriRate(float criRate) {
			this.criRate = criRate;
		}
		public float getCriDmg() {
			return criDmg;
		}
		public void setCriDmg(float criDmg) {
			this.criDmg = criDmg;
		}
		public float getFireDmg() {
			return fireDmg;
		}
		public void setFireDmg(float fireDmg) {
			this.fireDmg = fireDmg;
		}
		public float getWaterDmg() {
			return waterDmg;
		}
		public void setWaterDmg(float waterDmg) {
			this.waterDmg = waterDmg;
		}
		public float getEarthDmg() {
			return earthDmg;
		}
		public void setEarthDmg(float earthDmg) {
			this.earthDmg = earthDmg;
		}
		public float getWindDmg() {
			return windDmg;
		}
		public void setWindDmg(float windDmg) {
			this.windDmg = windDmg;
		}
		public float getDarkDmg() {
			return darkDmg;
		}
		public void setDarkDmg(float darkDmg) {
			this.darkDmg = darkDmg;
		}
		public float getLightDmg() {
			return lightDmg;
		}
		public void setLightDmg(float lightDmg) {
			this.lightDmg = lightDmg;
		}
		public float getFireDef() {
			return fireDef;
		}
		public void setFireDef(float fireDef) {
			this.fireDef = fireDef;
		}
		public float getWaterDef() {
			return waterDef;
		}
		public void setWaterDef(float waterDef) {
			this.waterDef = waterDef;
		}
		public float getEarthDef() {
			return earthDef;
		}
		public void setEarthDef(float earthDef) {
			this.earthDef = earthDef;
		}
		public float getWindDef() {
			return windDef;
		}
		public void setWindDef(float windDef) {
			this.windDef = windDef;
		}
		public float getDarkDef() {
			return darkDef;
		}
		public void setDarkDef(float darkDef) {
			this.darkDef = darkDef;
		}
		public float getLightDef() {
			return lightDef;
		}
		public void setLightDef(float lightDef) {
			this.lightDef = lightDef;
		}
		public float getPoisonResist() {
			return poisonResist;
		}
		public void setPoisonResist(float poisonResist) {
			this.poisonResist = poisonResist;
		}
		public float getStunResist() {
			return stunResist;
		}
		public void setStunResist(float stunResist) {
			this.stunResist = stunResist;
		}
		public float getSilenceResist() {
			return silenceResist;
		}
		public void setSilenceResist(float silenceResist) {
			this.silenceResist = silenceResist;
		}
		public float getSleepResist() {
			return sleepResist;
		}
		public void setSleepResist(float sleepResist) {
			this.sleepResist = sleepResist;
		}
		public float getAtkDownResist() {
			return atkDownResist;
		}
		public void setAtkDownResist(float atkDownResist) {
			this.atkDownResist = atkDownResist;
		}
		public float getDefDownResist() {
			return defDownResist;
		}
		public void setDefDownResist(float defDownResist) {
			this.defDownResist = defDownResist;
		}
		
		/// <summary>
		/// Concatenates every field in declaration order, for example "BaseStatus [maxHp=100,
		/// maxMp=40, atk=12, atkErr=0.1, ...]". Floats format with the current culture, so 0.5 can
		/// print as "0,5" on some systems.
		/// </summary>
		public string toString()
		{
			return "BaseStatus [maxHp=" + maxHp + 
				", maxMp=" + maxMp +
					", atk=" + atk +
					", atkErr=" + atkErr +
					", def=" + def +
					", criRate=" + criRate +
					", criDmg=" + criDmg +
					", fireDmg=" + fireDmg +
					", waterDmg=" + waterDmg +
					", earthDmg=" + earthDmg +
					", windDmg=" + windDmg +
					", darkDmg=" + darkDmg +
					", lightDmg=" + lightDmg +
					", fireDef=" + fireDef +
					", waterDef=" + waterDef +
					", earthDef=" + earthDef +
					", windDef=" + windDef +
					", darkDef=" + darkDef +
					", lightDef=" + lightDef +
					", poisonResist=" + poisonResist +
					", stunResist=" + stunResist +
					", silenceResist=" + silenceResist +
					", sleepResist=" + sleepResist +
					", atkDownResist=" + atkDownResist +
					", defDownResist=" + defDownResist + "]";
		}

		/// <summary>
		/// Delegates, so string concatenation and LogUtility's list and array helpers produce the
		/// same field listing.
		/// </summary>
		public override string ToString()
		{
			return toString();
		}
	}
}
