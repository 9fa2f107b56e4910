/*
 * Carries a reduced view of a character for the Sfs2X serializer. It keeps identity, levels,
 * elemental rates, crystal settings, the last active time, trap resistance, base stats and three
 * id lists, but no gold, energy, slots, quests or stage. Values go in through either constructor
 * or the setters and come out through the matching getters, and toString assembles a log line from
 * them. Unlike Character, lastActiveTime is a string here, and the default constructor starts
 * numbers at zero and strings empty.
 */
using System;
using System.Collections;
using Sfs2X.Entities;
using Sfs2X.Protocol.Serialization;

namespace com.pelroFen.chaosSphere.common.networkObject
{
	/// <summary>
	/// The private fields below make up the data the Sfs2X class serializer exchanges, so renaming
	/// or retyping one changes that data.
	/// </summary>
	public class CharacterData : SerializableSFSType
	{
        #region parameter
		private int characterId;
		private string name = string.Empty;
		
		private int level;
		private int jobLevel;
		private float fireSphereRate;
		private float waterSphereRate;
		private float earthSphereRate;
		private float windSphereRate;
		private float darkSphereRate;
		private float lightSphereRate;
		
		private string gender = string.Empty;
		private string job = string.Empty;

		private float hpCrystalRate;
		private int hpCrystalCount;
		private float mpCrystalRate;
		private int mpCrystalCount;

		/// <summary>
		/// Text here, while Character stores its lastActiveTime as a long.
		/// </summary>
		private string lastActiveTime = string.Empty;
		private float trapResist;
		
		/// <summary>
		/// 기본 능력치
		/// </summary>
		private BaseStatus baseStatus;
		
		/// <summary>
		/// int - Equipment Inventory id
		/// </summary>
		private ArrayList equipmentInventoryList;
		/// <summary>
		/// int -  Learned skill id
		/// </summary>
		private ArrayList learnedSkillList;
		/// <summary>
		/// int - Active status effect id
		/// </summary>
		private ArrayList activeStatusEffectList;
	#endregion
	
	/// <summary>
	/// Every number starts at zero and every string empty, unlike Character's defaults of
	/// "undefined" names and 100.0f rates. The three lists and the BaseStatus are fresh objects, so
	/// a default instance holds no null references until a setter stores one.
	/// </summary>
	public CharacterData()
	{
		this.characterId = 0;
		this.name = string.Empty;
		this.level = 0;
		this.gender = string.Empty;
		this.job = string.Empty;
		this.baseStatus = new BaseStatus();
		this.equipmentInventoryList = new ArrayList();
		this.learnedSkillList = new ArrayList();
		this.activeStatusEffectList = new ArrayList();
		
		this.jobLevel = 0;

		this.fireSphereRate = 0;
		this.waterSphereRate = 0;
		this.earthSphereRate = 0;
		this.windSphereRate = 0;
		this.darkSphereRate = 0;
		this.lightSphereRate = 0;

		this.hpCrystalRate = 0;
		this.hpCrystalCount = 0;
		this.mpCrystalRate = 0;
		this.mpCrystalCount = 0;

		this.lastActiveTime = string.Empty;
		this.trapResist = 0;
	}

	/// <summary>
	/// gender and job come before jobLevel in this signature, unlike the field order, so positional
	/// callers must follow the signature. The lists and baseStatus are kept by reference, not
	/// copied, and no argument is checked.
	/// </summary>
	public CharacterData(
	    int characterId, string name, int level, string gender, string job, int jobLevel, float fireSphereRate, float waterSphereRate, float earthSphereRate, float windSphereRate, float darkSphereRate, float lightSphereRate,
	    float hpCrystalRate, int hpCrystalCount, float mpCrystalRate, int mpCrystalCount, string lastActiveTime, float trapResist, BaseStatus baseStatus, ArrayList equipmentInventoryList, ArrayList learnedSkillList,
        ArrayList activeStatusEffectList
	)
	{
		this.characterId = characterId;
		this.name = name;
		this.level = level;
		this.gender = gender;
		this.job = job;
		this.jobLevel = jobLevel;
		this.fireSphereRate = fireSphereRate;
		this.waterSphereRate = waterSphereRate;
		this.earthSphereRate = earthSphereRate;
		this.windSphereRate = windSphereRate;
		this.darkSphereRate = darkSphereRate;
		this.lightSphereRate = lightSphereRate;
		this.hpCrystalRate = hpCrystalRate;
		this.hpCrystalCount = hpCrystalCount;
		this.mpCrystalRate = mpCrystalRate;
		this.mpCrystalCount = mpCrystalCount;
		this.lastActiveTime = lastActiveTime;
		this.trapResist = trapResist;
		this.baseStatus = baseStatus;
		this.equipmentInventoryList = equipmentInventoryList;
		this.learnedSkillList = learnedSkillList;
		this.activeStatusEffectList = activeStatusEffectList;
	}
		#region GetterSetter
		public int getCharacterId()
		{
			return this.characterId;
		}
		
		public void setCharacterId (int characterId)
		{
			this.characterId = characterId;
		}
		
		public string getName ()
		{
			return this.name;
		}
		
		public void setName (string name)
		{
			this.name = name;
		}
		
		public int getLevel()
		{
			return this.level;
		}
		
		public void setLevel (int level)
		{
			this.level = level;
		}
		
		public string getGender()
		{
			return this.gender;
		}
		
		public void setGender (string gender)
		{
			this.gender = gender;
		}
		
		public string getJob()
		{
			return this.job;
		}
		
		public void setJob (string job)
		{
			this.job = job;
		}

		public BaseStatus getBaseStatus()
		{
			return this.baseStatus;
		}
		
		public void setBaseStatus (BaseStatus baseStatus)
		{
			this.baseStatus = baseStatus;
		}

		public ArrayList getEquipmentInventoryList()
		{
			return this.equipmentInventoryList;
		}
		
		public void setEquipmentInventoryList (ArrayList equipmentInventoryList)
		{
			this.equipmentInventoryList = equipmentInventoryList;
		}

		public ArrayList getLearnedSkillList()
		{
			return this.learnedSkillList;
		}
		
		public void setLearnedSkillList (ArrayList learnedSkillList)
		{
			this.learnedSkillList = learnedSkillList;
		}

		public ArrayList getActiveStatusEffectList()
		{
			return this.activeStatusEffectList;
		}
		
		public void setActiveStatusEffectList (ArrayList activeStatusEffectList)
		{
			this.activeStatusEffectList = activeStatusEffectList;
		}
		
		public int getJobLevel()
		{
			return this.jobLevel;
		}
		
		public void setJobLevel (int jobLevel)
		{
			this.jobLevel = jobLevel;
		}
		
		public float getFireSphereRate()
		{
			return this.fireSphereRate;
		}
		
		public void setFireSphereRate (float fireSphereRate)
		{
			this.fireSphereRate = fireSphereRate;
		}
		
		public float getWaterSphereRate()
		{
			return this.waterSphereRate;
		}
		
		public void setWaterSphereRate(float waterSphereRate)
		{
			this.waterSphereRate = waterSphereRate;
		}
		
		public float getEarthSphereRate()
		{
			return this.earthSphereRate;
		}
		
		public void setEarthSphereRate (float earthSphereRate)
		{
			this.earthSphereRate = earthSphereRate;
		}
		
		public float getWindSphereRate()
		{
			return this.windSphereRate;
		}

		public void setWindSphereRate (float windSphereRate)
		{
			this.windSphereRate = windSphereRate;
		}
		
		public float getDarkSphereRate()
		{
			return this.darkSphereRate;
		}
		
		public void setDarkSphereRate (float darkSphereRate)
		{
			this.darkSphereRate = darkSphereRate;
		}
		
		public float getLightSphereRate()
		{
			return this.lightSphereRate;
		}
		
		public void setLightSphereRate (float lightSphereRate)
		{
			this.lightSphereRate = lightSphereRate;
		}

		public float getHpCrystalRate()
		{
			return this.hpCrystalRate;
		}
		
		public void setHpCrystalRate(float hpCrystalRate)
		{
			this.hpCrystalRate = hpCrystalRate;
		}
		
		/// <summary>
		/// Returns the int count widened to float. A stored 2 comes back as 2.0f, and
		/// setHpCrystalCount still takes an int, so callers that need an int must cast.
		/// </summary>
		public float getHpCrystalCount()
		{
			return this.hpCrystalCount;
		}
		
		public void setHpCrystalCount(int hpCrystalCount)
		{
			this.hpCrystalCount = hpCrystalCount;
		}

		public float getMpCrystalRate()
		{
			return this.mpCrystalRate;
		}
		
		public void setMpCrystalRate(float mpCrystalRate)
		{
			this.mpCrystalRate = mpCrystalRate;
		}
		
		/// <summary>
		/// Same widening as getHpCrystalCount: the int count comes back as a float.
		/// </summary>
		public float getMpCrystalCount()
		{
			return this.mpCrystalCount;
		}
		
		public void setMpCrystalCount (int mpCrystalCount)
		{
			this.mpCrystalCount = mpCrystalCount;
		}

		/// <summary>
		/// Returned as the stored text; any time parsing is left to the caller.
		/// </summary>
		public string getLastActiveTime()
		{
			return this.lastActiveTime;
		}
		
		public void setLastActiveTime(string lastActiveTime)
		{
			this.lastActiveTime = lastActiveTime;
		}

		public float getTrapResist()
		{
			return this.trapResist;
		}
		
		public void setTrapResist(float trapResist)
		{
			this.trapResist = trapResist;
		}
		#endregion

        /// <summary>
        /// Builds "CharacterData [characterId=..., ...]" in one line. The id lists go through
        /// LogUtility.arrayListToString, and baseStatus uses its own ToString through
        /// concatenation.
        /// </summary>
        public String toString()
		{
			
			return "CharacterData ["+"characterId="+ characterId +", name=" + name +", level=" + level +", gender=" + gender
				+", job=" + job +", jobLevel=" + jobLevel
				+", fireSphereRate=" + fireSphereRate +", waterSphereRate=" + waterSphereRate
				+", earthSphereRate=" + earthSphereRate +", windSphereRate=" + windSphereRate +", darkSphereRate=" + darkSphereRate +", lightSphereRate=" + lightSphereRate
				+", hpCrystalRate=" + hpCrystalRate +", hpCrystalCount=" + hpCrystalCount +", mpCrystalRate=" + mpCrystalRate +", mpCrystalCount=" + mpCrystalCount 
				+", lastActiveTime=" + lastActiveTime +", trapResist=" + trapResist
				+", baseStatus=" + this.baseStatus
				+", equipmentInventoryList=" + client.utility.LogUtility.arrayListToString(this.equipmentInventoryList)
				+", learnedSkillList=" + client.utility.LogUtility.arrayListToString(this.learnedSkillList)
				+", activeStatusEffectList=" + client.utility.LogUtility.arrayListToString(this.activeStatusEffectList)
				+"]";
		}

		/// <summary>
		/// Delegates to toString, so both spellings give identical output.
		/// </summary>
		public override string ToString()
		{
			return toString();
		}
	}
	
}
