/*
 * Holds one player character's full game state as an Sfs2X serializable object. The state covers
 * levels and experience, three separate energy pools, HP/MP, slot limits, six elemental rates,
 * gold, crystal settings, PvP and tournament values, tutorial progress, base stats, the current
 * stage and several id lists. A character is built either from game-start defaults or from a full
 * argument list. After that, plain getters and setters read and replace each value. The only
 * setters with logic are those for current HP and MP, which cap the value against the maximums in
 * the shared BaseStatus. toString and ToString flatten everything into one log line, and the lists
 * are rendered through LogUtility.
 */
using System;
using System.Collections;
using Sfs2X.Entities;
using Sfs2X.Protocol.Serialization;

namespace com.pelroFen.chaosSphere.common.networkObject
{
	/// <summary>
	/// Implementing SerializableSFSType lets the Sfs2X class serializer convert instances to and
	/// from the other side by their fields. The names and types of the private fields below are
	/// therefore the data that gets exchanged.
	/// </summary>
	public class Character : SerializableSFSType
	{
		
		private int characterId;
		/// <summary>
		/// The string initializers on these fields are always overwritten, because both
		/// constructors assign every field.
		/// </summary>
		private string name = string.Empty;
		
		private int level;
		private int jobLevel;
		private int jobPoint;
		
		/// <summary>
		/// Experience totals are long, while the level and point counters above are int.
		/// </summary>
		private long exp;
		private long jobExp;
		
		private string gender = string.Empty;
		private string job = string.Empty;
		
		/// <summary>
		/// lastUpdateEnergy is kept as text, but the PvP and tournament energy timestamps further
		/// down are long values. Code that handles both kinds has to convert between them itself.
		/// </summary>
		private int currentEnergy;
		private string lastUpdateEnergy = string.Empty;
		private int maxEnergy;
		
		/// <summary>
		/// These two values are capped against baseStatus only when written through setCurrentHp
		/// and setCurrentMp. Both constructors store them unchecked.
		/// </summary>
		private int currentHp;
		private int currentMp;
	
		private int maxInventorySlot;
		private int maxBagSlot;
		
		/// <summary>
		/// One rate per element. The parameterless constructor starts each one at 100.0f.
		/// </summary>
		private float fireSphereRate;
		private float waterSphereRate;
		private float earthSphereRate;
		private float windSphereRate;
		private float darkSphereRate;
		private float lightSphereRate;
		
		private int gold;

		private int tournamentScore;
		/// <summary>
		/// Each crystal kind has a float rate and an int count, set as a pair by both constructors.
		/// </summary>
		private float hpCrystalRate;
		private int hpCrystalCount;
		private float mpCrystalRate;
		private int mpCrystalCount;

        /// <summary>
        /// Stored as long here, while CharacterData keeps its lastActiveTime as a string. The full
        /// constructor takes this value as activeTime, and toString prints it under that label.
        /// </summary>
        private long lastActiveTime;

		/// <summary>
		/// 기본 능력치
		/// </summary>
		private BaseStatus baseStatus;
		/// <summary>
		/// int - Inventory id
		/// </summary>
		private ArrayList inventoryList;
		/// <summary>
		/// int -  Learned skill id
		/// </summary>
		private ArrayList learnedSkillList;
		/// <summary>
		/// int - Active status effect id
		/// </summary>
		private ArrayList activeStatusEffectList;
		/// <summary>
		/// int - Quest id
		/// </summary>
		private ArrayList questList;
		
		
		/// <summary>
		/// int - Cleared stage id
		/// </summary>
		private ArrayList clearedStageIdList;
		
		/// <summary>
		/// 현재 스테이지
		/// </summary>
		private Stage currentStage;

		private float trapResist;

		private int pvpScore;

		private int pvpMedal;
		private int immortalBossScore;


		/// <summary>
		/// PvP energy and tournament energy each pair a current amount with a long timestamp of the
		/// last update.
		/// </summary>
		private int currentPvpEnergy;
		private long lastUpdatePvpEnergy;

		private string pvpRank = string.Empty;

		private int currentTournamentEnergy;
		private long lastUpdateTournamentEnergy;

		private string tutorialProgress = string.Empty;

		/// <summary>
		/// The parameterless constructor sets this to 5.
		/// </summary>
		private int commandSphere;
		/// <summary>
		/// Builds the default for a new character. Name, gender and job become "undefined", energy
		/// is 10 of 10, and there are 10 inventory slots, 3 bag slots and 1000 gold. Every list,
		/// the BaseStatus and the Stage are fresh objects, so right after this constructor no
		/// reference field is null.
		/// </summary>
		public Character()
		{
			this.characterId = 0;
			this.name = "undefined";
			this.level = 0;
			this.jobLevel = 0;
			this.jobPoint = 0;
			this.exp = 0;
			this.jobExp = 0;
			this.gender = "undefined";
			this.job = "undefined";
			
			this.currentEnergy = 10;
			this.lastUpdateEnergy = string.Empty;
			this.maxEnergy = 10;
			
			// Assigned directly instead of through setCurrentHp or setCurrentMp. Those setters
			// read baseStatus, which is only created further down in this constructor.
			this.currentHp = 0;
			this.currentMp = 0;
			
			this.maxInventorySlot = 10;
			this.maxBagSlot = 3;
			
			this.fireSphereRate = 100.0f;
			this.waterSphereRate = 100.0f;
			this.earthSphereRate = 100.0f;
			this.windSphereRate = 100.0f;
			this.darkSphereRate = 100.0f;
			this.lightSphereRate = 100.0f;
			
			this.gold = 1000;

			this.tournamentScore = 0;

			this.hpCrystalRate = 50.0f;
			this.hpCrystalCount = 2;
			this.mpCrystalRate = 30.0f;
			this.mpCrystalCount = 2;

			// Each list starts empty rather than null, so callers can add ids without checking
			// first.
			this.clearedStageIdList = new ArrayList();
			this.baseStatus = new BaseStatus();
			this.inventoryList = new ArrayList();
			this.learnedSkillList = new ArrayList();
			this.activeStatusEffectList = new ArrayList();
			this.questList = new ArrayList();
			
			this.currentStage = new Stage();
			
			this.lastActiveTime = 0;

			this.trapResist = 0f;
			this.pvpScore = 0;
			this.pvpMedal = 0;
			this.immortalBossScore = 0;

			this.currentPvpEnergy = 0;
			this.lastUpdatePvpEnergy = 0;
			this.pvpRank = string.Empty;

			this.currentTournamentEnergy = 0;
			this.lastUpdateTournamentEnergy = 0;

			this.tutorialProgress = string.Empty;
			this.commandSphere = 5;
		}

		/// <summary>
		/// Stores every argument exactly as given, with no clamping or null checks. The parameter
		/// order follows this signature, not the field layout; for example, clearedStageIdList
		/// comes right after mpCrystalCount. The ArrayLists, baseStatus and currentStage are kept
		/// by reference, so later changes the caller makes to those objects show up in this
		/// character.
		/// </summary>
		public Character(
		    int characterId, string name, int level, int jobLevel, int jobPoint, long exp, long jobExp,
		    string gender, string job, int currentEnergy, string lastUpdateEnergy, int maxEnergy, int currentHp,
		    int currentMp, int maxInventorySlot, int maxBagSlot, float fireSphereRate, float waterSphereRate, float earthSphereRate,
		    float windSphereRate, float darkSphereRate, float lightSphereRate, int gold, int tournamentScore, float hpCrystalRate,
		        int hpCrystalCount, float mpCrystalRate, int mpCrystalCount, ArrayList clearedStageIdList, BaseStatus baseStatus, ArrayList inventoryList, ArrayList learnedSkillList,
		    ArrayList activeStatusEffectList, ArrayList questList, Stage currentStage, long activeTime, float trapResist, int pvpScore, int pvpMedal, int immortalBossScore,
		    int currentPvpEnergy, long lastUpdatePvpEnergy, string pvpRank, int currentTournamentEnergy, long lastUpdateTournamentEnergy, string tutorialProgress, int commandSphere)
		{
			this.characterId = characterId;
			this.name = name;
			this.level = level;
			this.jobLevel = jobLevel;
			this.jobPoint = jobPoint;
			this.exp = exp;
			this.jobExp = jobExp;
			this.gender = gender;
			this.job = job;
			this.currentEnergy = currentEnergy;
			this.lastUpdateEnergy = lastUpdateEnergy;
			this.maxEnergy = maxEnergy;
			// Unlike setCurrentHp and setCurrentMp, these assignments apply no cap. A value above
			// the baseStatus maximum stays stored until one of those setters is called.
			this.currentHp = currentHp;
			this.currentMp = currentMp;
			this.maxInventorySlot = maxInventorySlot;
			this.maxBagSlot = maxBagSlot;
			this.fireSphereRate = fireSphereRate;
			this.waterSphereRate = waterSphereRate;
			this.earthSphereRate = earthSphereRate;
			this.windSphereRate = windSphereRate;
			this.darkSphereRate = darkSphereRate;
			this.lightSphereRate = lightSphereRate;
			this.gold = gold;
			this.tournamentScore = tournamentScore;
			this.hpCrystalRate = hpCrystalRate;
			this.hpCrystalCount = hpCrystalCount;
			this.mpCrystalRate = mpCrystalRate;
			this.mpCrystalCount = mpCrystalCount;

			this.clearedStageIdList = clearedStageIdList;
			this.baseStatus = baseStatus;
			this.inventoryList = inventoryList;
			this.learnedSkillList = learnedSkillList;
			this.activeStatusEffectList = activeStatusEffectList;
			this.questList = questList;
			this.currentStage = currentStage;
			
			this.lastActiveTime = activeTime;
			this.trapResist = trapResist;

			this.pvpScore = pvpScore;
			this.pvpMedal = pvpMedal;
            this.immortalBossScore = immortalBossScore;
			this.currentPvpEnergy = currentPvpEnergy;
			this.lastUpdatePvpEnergy = lastUpdatePvpEnergy;
			this.pvpRank = pvpRank;

			this.currentTournamentEnergy = currentTournamentEnergy;
			this.lastUpdateTournamentEnergy = lastUpdateTournamentEnergy;

			this.tutorialProgress = tutorialProgress;

			this.commandSphere = commandSphere;
		}
		#region getter/setter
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
		
		public int getJobLevel()
		{
			return this.jobLevel;
		}
		
		public void setJobLevel (int jobLevel)
		{
			this.jobLevel = jobLevel;
		}
		
		public int getJobPoint()
		{
			return this.jobPoint;
		}
		
		public void setJobPoint (int jobPoint)
		{
			this.jobPoint = jobPoint;
		}
		
		public long getExp()
		{
			return this.exp;
		}
		
		public void setExp (long exp)
		{
			this.exp = exp;
		}
		
		public long getJobExp()
		{
			return this.jobExp;
		}
		
		public void setJobExp (long jobExp)
		{
			this.jobExp = jobExp;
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
		
		public int getCurrentEnergy()
		{
			return this.currentEnergy;
		}
		
		public void setCurrentEnergy(int currentEnergy)
		{
			this.currentEnergy = currentEnergy;
		}
		
		public int getMaxEnergy()
		{
			return this.maxEnergy;
		}
		
		public void setMaxEnergy(int maxEnergy)
		{
			this.maxEnergy = maxEnergy;
		}
		
		public int getCurrentHp()
		{
			return this.currentHp;
		}
		
		/// <summary>
		/// Stores the value, then lowers it to getBaseStatus().getMaxHp() if it is larger. For
		/// example, with a maximum of 120, setCurrentHp(150) leaves 120 and setCurrentHp(80) leaves
		/// 80. Values below the maximum, including zero and negatives, are stored as given.
		/// baseStatus must be set, because the maximum is read from it on every call.
		/// </summary>
		public void setCurrentHp (int currentHp)
		{
			this.currentHp = currentHp;
			
			if( this.currentHp > getBaseStatus().getMaxHp())
			{
				this.currentHp = getBaseStatus().getMaxHp();
			}
		}
		
		public int getCurrentMp()
		{
			return this.currentMp;
		}
		
		/// <summary>
		/// Same capping rule as setCurrentHp, using getBaseStatus().getMaxMp(). For example, with a
		/// maximum of 40, setCurrentMp(55) leaves 40.
		/// </summary>
		public void setCurrentMp (int currentMp)
		{
			this.currentMp = currentMp;
			
			if( this.currentMp > getBaseStatus().getMaxMp())
			{
				this.currentMp = getBaseStatus().getMaxMp();
			}
		}
		
		public int getMaxInventorySlot()
		{
			return this.maxInventorySlot;
		}
		
		public void setMaxInventorySlot (int maxInventorySlot)
		{
			this.maxInventorySlot = maxInventorySlot;
		}
		
		public int getMaxBagSlot()
		{
			return this.maxBagSlot;
		}
		
		public void setMaxBagSlot (int maxBagSlot)
		{
			this.maxBagSlot = maxBagSlot;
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
		
		public void setWaterSphereRate (float waterSphereRate)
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
		
		public int getGold()
		{
			return this.gold;
		}
		
		public void setGold (int gold)
		{
			this.gold = gold;
		}

		public int getTournamentScore()
		{
			return this.tournamentScore;
		}
		
		public void setTournamentScore (int tournamentScore)
		{
			this.tournamentScore = tournamentScore;
		}


		public float getHpCrystalRate()
		{
			return this.hpCrystalRate;
		}

		public void setHpCrystalRate(float hpCrystalRate)
		{
			this.hpCrystalRate = hpCrystalRate;
		}

		public int getHpCrystalCount()
		{
			return this.hpCrystalCount;
		}
		
		public void setHpCrystalCount (int hpCrystalCount)
		{
			this.hpCrystalCount = hpCrystalCount;
		}
		
		public float getMpCrystalRate()
		{
			return this.mpCrystalRate;
		}
		
		public void setMpCrystalRate (float mpCrystalRate)
		{
			this.mpCrystalRate = mpCrystalRate;
		}

		public int getMpCrystalCount()
		{
			return this.mpCrystalCount;
		}
		
		public void setMpCrystalCount (int mpCrystalCount)
		{
			this.mpCrystalCount = mpCrystalCount;
		}

		/// <summary>
		/// This and the other ArrayList getters return the stored list itself, not a copy. Adding
		/// to or removing from the result changes this character directly.
		/// </summary>
		public ArrayList getClearedStageIdList()
		{
			return this.clearedStageIdList;
		}
		
		/// <summary>
		/// Replaces the list reference; the old list is not copied or merged, and null is accepted
		/// as given.
		/// </summary>
		public void setClearedStageIdList (ArrayList clearedStageIdList)
		{
			this.clearedStageIdList = clearedStageIdList;
		}
		
		/// <summary>
		/// Also read by setCurrentHp and setCurrentMp to find their caps.
		/// </summary>
		public BaseStatus getBaseStatus()
		{
			return this.baseStatus;
		}
		
		/// <summary>
		/// Swapping in a new BaseStatus changes the caps for later setCurrentHp and setCurrentMp
		/// calls. currentHp and currentMp are not re-checked against the new maximums here.
		/// </summary>
		public void setBaseStatus (BaseStatus baseStatus)
		{
			this.baseStatus = baseStatus;
		}
		
		public ArrayList getInventoryList()
		{
			return this.inventoryList;
		}
		
		public void setInventoryList (ArrayList inventoryList)
		{
			this.inventoryList = inventoryList;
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
		
		public ArrayList getQuestList()
		{
			return this.questList;
		}
		
		public void setQuestList (ArrayList questList)
		{
			this.questList = questList;
		}


		public Stage getCurrentStage()
		{
			return this.currentStage;
		}
		
		public void setCurrentStage (Stage currentStage)
		{
			this.currentStage = currentStage;
		}

		public long getLastActiveTime()
		{
			return this.lastActiveTime;
		}
		
		public void setLastActiveTime (long lastActiveTime)
		{
			this.lastActiveTime = lastActiveTime;
		}
		
		/// <summary>
		/// Returns the energy timestamp as the stored text, without parsing it.
		/// </summary>
		public string getLastUpdateEnergy()
		{
			return this.lastUpdateEnergy;
		}
		
		public void setLastUpdateEnergy(string lastUpdateEnergy)
		{
			this.lastUpdateEnergy = lastUpdateEnergy;
		}
		
		public float getTrapResist()
		{
			return this.trapResist;
		}
		
		public void setTrapResist (float trapResist)
		{
			this.trapResist = trapResist;
		}
		
		public int getPvpScore()
		{
			return this.pvpScore;
		}
		
		public void setPvpScore (int pvpScore)
		{
			this.pvpScore = pvpScore;
		}
		
		public int getPvpMedal()
		{
			return this.pvpMedal;
		}
		
		public void setPvpMedal (int pvpMedal)
		{
			this.pvpMedal = pvpMedal;
		}

		/// <summary>
		/// Within this class the value is written here and read back only by toString.
		/// </summary>
		public void setImmortalBossScore (int immortalBossScore)
		{
			this.immortalBossScore = immortalBossScore;
		}

		public int getCurrentPvpEnergy()
		{
			return this.currentPvpEnergy;
		}
		
		public void setCurrentPvpEnergy (int currentPvpEnergy)
		{
			this.currentPvpEnergy = currentPvpEnergy;
		}
		
		public long getLastUpdatePvpEnergy()
		{
			return this.lastUpdatePvpEnergy;
		}
		
		public void setLastUpdatePvpEnergy (long lastUpdatePvpEnergy)
		{
			this.lastUpdatePvpEnergy = lastUpdatePvpEnergy;
		}
		
		public string getPvpRank()
		{
			return this.pvpRank;
		}
		
		public void setPvpRank(string pvpRank)
		{
			this.pvpRank = pvpRank;
		}
		
		public int getCurrentTournamentEnergy()
		{
			return this.currentTournamentEnergy;
		}
		
		public void setCurrentTournamentEnergy (int currentTournamentEnergy)
		{
			this.currentTournamentEnergy = currentTournamentEnergy;
		}
		
		public long getLastUpdateTournamentEnergy()
		{
			return this.lastUpdateTournamentEnergy;
		}
		
		public void setLastUpdateTournamentEnergy (long lastUpdateTournamentEnergy)
		{
			this.lastUpdateTournamentEnergy = lastUpdateTournamentEnergy;
		}
		
		public string getTutorialProgress()
		{
			return this.tutorialProgress;
		}

		public void setTutorialProgress(string tutorialProgress)
		{
			this.tutorialProgress = tutorialProgress;
		}

		public int getCommandSphere()
		{
			return this.commandSphere;
		}

		public void setCommandSphere(int commandSphere)
		{
			this.commandSphere = commandSphere;
		}
        #endregion

        /// <summary>
        /// Builds a single line of the form "Character [characterId=..., name=..., ...]". The five
        /// id lists go through LogUtility.arrayListToString. baseStatus and currentStage are joined
        /// by string concatenation, which uses their own ToString and prints a null reference as
        /// nothing. lastActiveTime appears under the label activeTime.
        /// </summary>
        public String toString()
		{
			
			return "Character ["+"characterId="+ characterId +", name=" + name +", level=" + level +", jobLevel="+ jobLevel
		 		+", jobPoint="+ jobPoint +", exp=" + exp +", jobExp=" + jobExp +", gender=" + gender
				+", job=" + job +", currentEnergy=" + currentEnergy +", lastUpdateEnergy=" + lastUpdateEnergy +", maxEnergy=" + maxEnergy
				+", currentHp=" + currentHp +", currentMp=" + currentMp +", maxInventorySlot=" + maxInventorySlot +", maxBagSlot=" + maxBagSlot
				+", fireSphereRate=" + fireSphereRate +", waterSphereRate=" + waterSphereRate
				+", earthSphereRate=" + earthSphereRate +", windSphereRate=" + windSphereRate +", darkSphereRate=" + darkSphereRate +", lightSphereRate=" + lightSphereRate
				+", gold=" + gold +", tournamentScore=" + tournamentScore +", hpCrystalRate=" + hpCrystalRate +", hpCrystalCount=" + hpCrystalCount +", mpCrystalRate=" + mpCrystalRate +", mpCrystalCount=" + mpCrystalCount 
				+", clearedStageIdList=" + client.utility.LogUtility.arrayListToString(this.clearedStageIdList)
				+", baseStatus=" + this.baseStatus
				+", inventoryList=" + client.utility.LogUtility.arrayListToString(this.inventoryList)
				+", learnedSkillList=" + client.utility.LogUtility.arrayListToString(this.learnedSkillList)
				+", activeStatusEffectList=" + client.utility.LogUtility.arrayListToString(this.activeStatusEffectList)
				+", questList=" + client.utility.LogUtility.arrayListToString(this.questList)
				
				+", currentStage=" + currentStage
				+", activeTime=" + lastActiveTime
				+", trapResist=" + trapResist
				+", pvpScore=" + pvpScore
				+", pvpMedal=" + pvpMedal
				+", immortalBossScore=" + immortalBossScore
				+", currentPvpEnergy=" + currentPvpEnergy
				+", lastUpdatePvpEnergy=" + lastUpdatePvpEnergy
				+", pvpRank=" + pvpRank
				+", currentTournamentEnergy=" + currentTournamentEnergy
				+", lastUpdateTournamentEnergy=" + lastUpdateTournamentEnergy
				+ ", tutorialProgress=" + tutorialProgress
				+", commandSphere=" + commandSphere
				+"]";
		}
		
		/// <summary>
		/// Delegates to toString, so concatenation, interpolation and ToString calls on a Character
		/// all produce the same text.
		/// </summary>
		public override string ToString()
		{
			return toString();
		}
	}
}
