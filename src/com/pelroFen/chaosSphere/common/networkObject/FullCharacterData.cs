/*
 * Bundles the whole state of one player character into one SmartFoxServer-serializable object:
 * progress numbers, energy counters with their last-update strings, HP and MP, slot limits, six
 * sphere rates, crystal settings, PvP, tournament and boss scores, and a nested status, stage,
 * guild and item lists. It is filled either by the fifty-argument constructor, which stores each
 * value as given, or by the default constructor, which sets starting values and creates every
 * nested object. Setters change it afterwards. Only setCurrentHp and setCurrentMp add logic: they
 * read the nested BaseStatus to cap the value, so baseStatus must be set before they are called.
 */
namespace com.pelroFen.chaosSphere.common.networkObject {
    using Sfs2X.Protocol.Serialization;
    using Sfs2X.Util;
    using System.Collections;
    using com.pelroFen.chaosSphere.client.utility;



/// <summary>
/// The constructors and toString visit the fields in the same order: identity and progress, energy,
/// HP and MP, slots, sphere rates, gold and scores, crystals, nested lists and objects, then PvP,
/// tournament, tutorial, battle and guild data.
/// </summary>
public class FullCharacterData : SerializableSFSType {
    private int characterId;
    /// <summary>
    /// Initializers like this run before any constructor body. The default constructor then
    /// overwrites name, gender and job with "undefined". The full constructor replaces every
    /// initialized value with its argument, null included.
    /// </summary>
    private string name=string.Empty;				
	private int level;					
	private int jobLevel;				
	private int jobPoint;				
	private long exp;						
	private long jobExp;						
	private string gender=string.Empty;					
	private string job = string.Empty;						
	private int currentEnergy;			
	private string lastUpdateEnergy = string.Empty;	
	private int maxEnergy;				
	private int currentHp;				
	private int currentMp;				
	private int maxInventorySlot;		
	private int maxBagSlot;				
	private float fireSphereRate;			
	private float waterSphereRate;		
	private float earthSphereRate;		
	private float windSphereRate;			
	private float darkSphereRate;		
	private float lightSphereRate;		
	private int gold;					
	private int tournamentScore;		
	private float hpCrystalRate = 50;		
	private int hpCrystalCount;			
	private float mpCrystalRate = 30;		
	private int mpCrystalCount;		
	private ArrayList clearedStageIdList = new ArrayList();	
	/// <summary>
	/// setCurrentHp and setCurrentMp read this field for their caps, so it must not be null when
	/// those setters run. The default constructor creates a new BaseStatus, while the full
	/// constructor and setBaseStatus store whatever is passed.
	/// </summary>
	private BaseStatus baseStatus;
    /// <summary>
    /// These ArrayLists are untyped. The getters hand out the stored list itself, so adding to or
    /// removing from a returned list changes this object's state directly.
    /// </summary>
    private ArrayList inventoryList;
	private ArrayList learnedSkillList;
	private ArrayList activeStatusEffectList;
	private ArrayList questList;
	private Stage currentStage;
	/// <summary>
	/// This time value, and the ones in the lastUpdate fields, is kept as a string with empty
	/// string as the starting value. No parsing or comparison of these strings happens in this
	/// class.
	/// </summary>
	private string lastActiveTime = string.Empty;
	private float trapResist;			
	private int pvpScore;
	private int pvpMedal;				
	private int immortalBossScore;
	private int currentPvpEnergy;		
	private string lastUpdatePvpEnergy = string.Empty;	
	private string pvpRank = string.Empty;	
	private int currentTournamentEnergy;		
	private string lastUpdateTournamentEnergy = string.Empty;
	private string tutorialProgress = string.Empty;
	private int commandSphere;			
	private string activeBattleType = string.Empty;
	private Guild guild;
	private int enterDailyDungeonQuota;

        /// <summary>
        /// Builds a starting character with these values: energy 10 of max 10, 10 inventory slots
        /// and 3 bag slots, all six sphere rates at 100, 1000 gold, two HP and two MP crystals, and
        /// commandSphere 5. It also creates a new BaseStatus, Stage, Guild and five empty lists, so
        /// no reference member is null afterwards.
        /// </summary>
        public FullCharacterData() {
            this.characterId = 0;
            this.name="undefined";
            this.level=0;
            this.jobLevel=0;
            this.jobPoint=0;
            this.exp=0;
            this.jobExp=0;
            this.gender="undefined";
            this.job="undefined";
            this.currentEnergy=10;
            this.lastUpdateEnergy = string.Empty;  
            this.maxEnergy=10;
            // HP and MP are assigned directly, not through the capping setters. That matters
            // because baseStatus is still null at this point, and setCurrentHp or setCurrentMp
            // would throw here.
            this.currentHp=0;
            this.currentMp=0;
            this.maxInventorySlot=10;
            this.maxBagSlot=3;
            this.fireSphereRate=100;
            this.waterSphereRate=100;
            this.earthSphereRate=100;
            this.windSphereRate=100;
            this.darkSphereRate=100;
            this.lightSphereRate=100;
            this.gold=1000;
            this.tournamentScore=0;
            this.hpCrystalRate=50;
            this.hpCrystalCount=2;
            this.mpCrystalRate=30;
            this.mpCrystalCount=2;
            this.clearedStageIdList = new ArrayList();   
            // The BaseStatus is created only after currentHp and currentMp are set. This order
            // works only because those two lines bypass the setters that read it.
            this.baseStatus=new BaseStatus();
            this.inventoryList = new ArrayList();
            this.learnedSkillList = new ArrayList();
            this.activeStatusEffectList = new ArrayList();
            this.questList = new ArrayList();  
            this.currentStage=new Stage();
            this.lastActiveTime = string.Empty;
            this.trapResist=0;
            this.pvpScore=0;
            this.pvpMedal=0;
            this.immortalBossScore=0;
            this.currentPvpEnergy=0;
            this.lastUpdatePvpEnergy = string.Empty;	
            this.pvpRank = string.Empty;	
            this.currentTournamentEnergy=0;
            this.lastUpdateTournamentEnergy = string.Empty;
            this.tutorialProgress = string.Empty;
            this.commandSphere=5;
            this.activeBattleType = string.Empty;
            this.guild=new Guild();
            this.enterDailyDungeonQuota=0;
        }

    /// <summary>
    /// Stores all fifty arguments in field order with no checks. Lists and nested objects are kept
    /// by reference, so the caller and this object share them. currentHp and currentMp are assigned
    /// directly, so they are not capped against baseStatus here. A null baseStatus passed in makes
    /// later setCurrentHp and setCurrentMp calls throw.
    /// </summary>
    public FullCharacterData(int characterId, string name,int level, int jobLevel, int jobPoint, long exp, long jobExp, string gender, string job, int currentEnergy,
        string lastUpdateEnergy, int maxEnergy, int currentHp, int currentMp, int maxInventorySlot, int maxBagSlot, float fireSphereRate, float waterSphereRate, float earthSphereRate, 
        float windSphereRate, float darkSphereRate, float lightSphereRate, int gold, int tournamentScore, float hpCrystalRate, int hpCrystalCount, float mpCrystalRate, int mpCrystalCount, 
        ArrayList clearedStageIdList, BaseStatus baseStatus, ArrayList inventoryList, ArrayList learnedSkillList, ArrayList activeStatusEffectList, ArrayList questList, 
        Stage currentStage,string lastActiveTime,float trapResist,int pvpScore,int pvpMedal,int immortalBossScore, int currentPvpEnergy, string lastUpdatePvpEnergy, 
        string pvpRank, int currentTournamentEnergy, string lastUpdateTournamentEnergy, string tutorialProgress, int commandSphere,string activeBattleType,Guild guild,int enterDailyDungeonQuota) {
        this.characterId=characterId;
        this.name=name;
        this.level=level;
        this.jobLevel=jobLevel;
        this.jobPoint=jobPoint;
        this.exp=exp;
        this.jobExp=jobExp;
        this.gender=gender;
        this.job=job;
        this.currentEnergy=currentEnergy;
        this.lastUpdateEnergy=lastUpdateEnergy;   
        this.maxEnergy=maxEnergy;
        this.currentHp=currentHp;
        this.currentMp=currentMp;
        this.maxInventorySlot=maxInventorySlot;
        this.maxBagSlot=maxBagSlot;
        this.fireSphereRate=fireSphereRate;
        this.waterSphereRate=waterSphereRate;
        this.earthSphereRate=earthSphereRate;
        this.windSphereRate=windSphereRate;
        this.darkSphereRate=darkSphereRate;
        this.lightSphereRate=lightSphereRate;
        this.gold=gold;
        this.tournamentScore=tournamentScore;
        this.hpCrystalRate=hpCrystalRate;
        this.hpCrystalCount=hpCrystalCount;
        this.mpCrystalRate=mpCrystalRate;
        this.mpCrystalCount=mpCrystalCount;
        this.clearedStageIdList=clearedStageIdList;
        this.baseStatus=baseStatus;
        this.inventoryList=inventoryList;
        this.learnedSkillList=learnedSkillList;
        this.activeStatusEffectList=activeStatusEffectList;
        this.questList=questList;
        this.currentStage=currentStage;
        this.lastActiveTime=lastActiveTime;

        this.trapResist=trapResist;

        this.pvpScore=pvpScore;
        this.pvpMedal=pvpMedal;
        this.immortalBossScore=immortalBossScore;
        this.currentPvpEnergy=currentPvpEnergy;
        this.lastUpdatePvpEnergy=lastUpdatePvpEnergy;
        this.pvpRank = pvpRank;

        this.currentTournamentEnergy=currentTournamentEnergy;
        this.lastUpdateTournamentEnergy=lastUpdateTournamentEnergy;
        
        this.tutorialProgress = tutorialProgress;
        this.commandSphere=commandSphere;
        this.activeBattleType=activeBattleType;

        this.guild=guild;
        this.enterDailyDungeonQuota=enterDailyDungeonQuota;
    }
    public int getCharacterId() {
        return this.characterId;
    }
    public void setCharacterId(int characterId) {
        this.characterId = characterId;
    }
    public string getName() {
        return this.name;
    }
    public void setName(string name) {
        this.name = name;
    }
    public int getLevel() {
        return this.level;
    }
    public void setLevel(int level) {
        this.level = level;
    }
    public int getJobLevel() {
        return this.jobLevel;
    }
    public void setJobLevel(int jobLevel) {
        this.jobLevel = jobLevel;
    }
    public int getJobPoint() {
        return this.jobPoint;
    }
    public void setJobPoint(int jobPoint) {
        this.jobPoint = jobPoint;
    }
    public long getExp() {
        return this.exp;
    }
    public void setExp(long exp) {
        this.exp = exp;
    }
    public long getJobExp() {
        return this.jobExp;
    }
    public void setJobExp(long jobExp) {
        this.jobExp = jobExp;
    }
    public string getGender() {
        return this.gender;
    }
    public void setGender(string gender) {
        this.gender = gender;
    }
    public string getJob() {
        return this.job;
    }
    public void setJob(string job) {
        this.job = job;
    }
    public int getCurrentEnergy() {
        return this.currentEnergy;
    }
    /// <summary>
    /// Unlike setCurrentHp, this setter applies no cap, so currentEnergy can exceed maxEnergy
    /// unless callers check it.
    /// </summary>
    public void setCurrentEnergy(int currentEnergy) {
        this.currentEnergy = currentEnergy;
    }
    public int getMaxEnergy() {
        return this.maxEnergy;
    }
    public void setMaxEnergy(int maxEnergy) {
        this.maxEnergy = maxEnergy;
    }
    public int getCurrentHp() {
        return this.currentHp;
    }
    /// <summary>
    /// Caps the value at the BaseStatus maximum. With getMaxHp() returning 120, setCurrentHp(150)
    /// stores 120 and setCurrentHp(80) stores 80. Only the upper bound is enforced, so negative
    /// values are stored as given.
    /// </summary>
    public void setCurrentHp(int currentHp) {
        this.currentHp = currentHp;
        if (this.currentHp  > getBaseStatus().getMaxHp()) {
            this.currentHp = getBaseStatus().getMaxHp();
        } 
    }
    public int getCurrentMp() {
        return this.currentMp;
    }
    /// <summary>
    /// Follows the same rule as setCurrentHp, against getMaxMp(). With a maximum of 40,
    /// setCurrentMp(55) stores 40. getBaseStatus() must not return null here, or the call throws
    /// NullReferenceException.
    /// </summary>
    public void setCurrentMp(int currentMp) {
        this.currentMp = currentMp;
        if (this.currentMp  > getBaseStatus().getMaxMp()) {
            this.currentMp = getBaseStatus().getMaxMp();
        } 
    }
    public int getMaxInventorySlot() {
        return this.maxInventorySlot;
    }
    public void setMaxInventorySlot(int maxInventorySlot) {
        this.maxInventorySlot = maxInventorySlot;
    }
    public int getMaxBagSlot() {
        return this.maxBagSlot;
    }
    public void setMaxBagSlot(int maxBagSlot) {
        this.maxBagSlot = maxBagSlot;
    }
    public float getFireSphereRate() {
        return this.fireSphereRate;
    }
    public void setFireSphereRate(float fireSphereRate) {
        this.fireSphereRate = fireSphereRate;
    }
    public float getWaterSphereRate() {
        return this.waterSphereRate;
    }
    public void setWaterSphereRate(float waterSphereRate) {
        this.waterSphereRate = waterSphereRate;
    }
    public float getEarthSphereRate() {
        return this.earthSphereRate;
    }
    public void setEarthSphereRate(float earthSphereRate) {
        this.earthSphereRate = earthSphereRate;
    }
    public float getWindSphereRate() {
        return this.windSphereRate;
    }
    public void setWindSphereRate(float windSphereRate) {
        this.windSphereRate = windSphereRate;
    }
    public float getDarkSphereRate() {
        return this.darkSphereRate;
    }
    public void setDarkSphereRate(float darkSphereRate) {
        this.darkSphereRate = darkSphereRate;
    }
    public float getLightSphereRate() {
        return this.lightSphereRate;
    }
    public void setLightSphereRate(float lightSphereRate) {
        this.lightSphereRate = lightSphereRate;
    }
    public int getGold() {
        return this.gold;
    }
    public void setGold(int gold) {
        this.gold = gold;
    }
    public int getTournamentScore() {
        return this.tournamentScore;
    }
    public void setTournamentScore(int tournamentScore) {
        this.tournamentScore = tournamentScore;
    }
    public float getHpCrystalRate() {
        return this.hpCrystalRate;
    }
    public void setHpCrystalRate(float hpCrystalRate) {
        this.hpCrystalRate = hpCrystalRate;
    }
    public int getHpCrystalCount() {
        return this.hpCrystalCount;
    }
    public void setHpCrystalCount(int hpCrystalCount) {
        this.hpCrystalCount = hpCrystalCount;
    }
    public float getMpCrystalRate() {
        return this.mpCrystalRate;
    }
    public void setMpCrystalRate(float mpCrystalRate) {
        this.mpCrystalRate = mpCrystalRate;
    }
    public int getMpCrystalCount() {
        return this.mpCrystalCount;
    }
    public void setMpCrystalCount(int mpCrystalCount) {
        this.mpCrystalCount = mpCrystalCount;
    }
    public ArrayList getClearedStageIdList() {
        return this.clearedStageIdList;
    }
    public void setClearedStageIdList(ArrayList clearedStageIdList) {
        this.clearedStageIdList = clearedStageIdList;
    }
    public BaseStatus getBaseStatus() {
        return this.baseStatus;
    }
    /// <summary>
    /// Replacing the status changes the caps for future setCurrentHp and setCurrentMp calls. It
    /// leaves the stored currentHp and currentMp as they are, so a lower new maximum does not
    /// reduce them until those setters run again.
    /// </summary>
    public void setBaseStatus(BaseStatus baseStatus) {
        this.baseStatus = baseStatus;
    }
    public ArrayList getInventoryList() {
        return this.inventoryList;
    }
    public void setInventoryList(ArrayList inventoryList) {
        this.inventoryList = inventoryList;
    }
    public ArrayList getLearnedSkillList() {
        return this.learnedSkillList;
    }
    public void setLearnedSkillList(ArrayList learnedSkillList) {
        this.learnedSkillList = learnedSkillList;
    }
    public ArrayList getActiveStatusEffectList() {
        return this.activeStatusEffectList;
    }
    public void setActiveStatusEffectList(ArrayList activeStatusEffectList) {
        this.activeStatusEffectList = activeStatusEffectList;
    }
    public ArrayList getQuestList() {
        return questList;
    }
    public void setQuestList(ArrayList questList) {
        this.questList = questList;
    }
    public Stage getCurrentStage() {
        return this.currentStage;
    }
    public void setCurrentStage(Stage currentStage) {
        this.currentStage = currentStage;
    }
    public string getLastActiveTime() {
        return this.lastActiveTime;
    }
    public void setLastActiveTime(string lastActiveTime) {
        this.lastActiveTime = lastActiveTime;
    }
    public string getLastUpdateEnergy() {
        return this.lastUpdateEnergy;
    }
    public void setLastUpdateEnergy(string lastUpdateEnergy) {
        this.lastUpdateEnergy = lastUpdateEnergy;
    }

    public float getTrapResist() {
        return this.trapResist;
    }
    public void setTrapResist(float trapResist) {
        this.trapResist = trapResist;
    }

    public int getPvpScore() {
        return this.pvpScore;
    }
    public void setPvpScore(int pvpScore) {
        this.pvpScore = pvpScore;
    }
    public int getPvpMedal() {
        return this.pvpMedal;
    }
    public void setPvpMedal(int pvpMedal) {
        this.pvpMedal = pvpMedal;
    }

    public void setImmortalBossScore(int immortalBossScore) {
        this.immortalBossScore = immortalBossScore;
    }

    public int getCurrentPvpEnergy() {
        return this.currentPvpEnergy;
    }
    public void setCurrentPvpEnergy(int currentPvpEnergy) {
        this.currentPvpEnergy = currentPvpEnergy;
    }
    public string getLastUpdatePvpEnergy() {
        return this.lastUpdatePvpEnergy;
    }
    public void setLastUpdatePvpEnergy(string lastUpdatePvpEnergy) {
        this.lastUpdatePvpEnergy = lastUpdatePvpEnergy;
    }
    public string getPvpRank() {
        return this.pvpRank;
    }
    public void setPvpRank(string pvpRank) {
        this.pvpRank = pvpRank;
    }

    public int getCurrentTournamentEnergy() {
        return this.currentTournamentEnergy;
    }
    public void setCurrentTournamentEnergy(int currentTournamentEnergy) {
        this.currentTournamentEnergy = currentTournamentEnergy;
    }
    public string getLastUpdateTournamentEnergy() {
        return this.lastUpdateTournamentEnergy;
    }
    public void setLastUpdateTournamentEnergy(string lastUpdateTournamentEnergy) {
        this.lastUpdateTournamentEnergy = lastUpdateTournamentEnergy;
    }

    public string getTutorialProgress() {
        return tutorialProgress;
    }

    public void setTutorialProgress(string tutorialProgress) {
        this.tutorialProgress = tutorialProgress;
    }

    public int getCommandSphere() {
        return this.commandSphere;
    }
    public void setCommandSphere(int commandSphere) {
        this.commandSphere = commandSphere;
    }
    public string getActiveBattleType() {
        return this.activeBattleType;
    }
    public void setActiveBattleType(string activeBattleType) {
        this.activeBattleType = activeBattleType;
    }
    public Guild getGuild() {
        return this.guild;
    }
    public void setGuild(Guild guild) {
        this.guild = guild;
    }
    public int getEnterDailyDungeonQuota() {
        return this.enterDailyDungeonQuota;
    }
    public void setEnterDailyDungeonQuota(int enterDailyDungeonQuota) {
        this.enterDailyDungeonQuota = enterDailyDungeonQuota;
    }
    /// <summary>
    /// Builds one long line that starts with "Character [" and lists all fifty fields in
    /// declaration order. Nested objects print through their own ToString, and the five lists
    /// through LogUtility.arrayListToString.
    /// </summary>
    public string toString() {
        return "Character [characterId=" + this.characterId + ", name=" + this.name + ", level=" + this.level +
            ", jobLevel=" + this.jobLevel + ", jobPoint=" + this.jobPoint +
            ", exp=" + this.exp + ", jobExp=" + this.jobExp +  ", gender=" + this.gender + ", job=" + this.job +
            ", currentEnergy=" + this.currentEnergy + ", lastUpdateEnergy=" + this.lastUpdateEnergy +
            ", maxEnergy=" + this.maxEnergy + ", currentHp=" + this.currentHp + ", currentMp=" + this.currentMp +
            ", maxInventorySlot=" + this.maxInventorySlot + ", maxBagSlot=" + this.maxBagSlot +
            ", fireSphereRate=" + this.fireSphereRate + ", waterSphereRate=" + this.waterSphereRate +
            ", earthSphereRate=" + this.earthSphereRate + ", windSphereRate=" + this.windSphereRate +
            ", darkSphereRate=" + this.darkSphereRate + ", lightSphereRate=" + this.lightSphereRate +
            ", gold=" + this.gold + ", tournamentScore=" + this.tournamentScore + ", hpCrystalRate=" +
            this.hpCrystalRate + ", hpCrystalCount=" + this.hpCrystalCount + ", mpCrystalRate=" +
            this.mpCrystalRate + ", mpCrystalCount=" + this.mpCrystalCount +  ", clearedStageIdList=" +
            LogUtility.arrayListToString(this.clearedStageIdList) + ", baseStatus=" +
            this.baseStatus + ", inventoryList=" + LogUtility.arrayListToString(this.inventoryList) + 
            ", learnedSkillList=" + LogUtility.arrayListToString(this.learnedSkillList) + 
            ", activeStatusEffectList=" + LogUtility.arrayListToString(this.activeStatusEffectList) + 
            ", questList=" + LogUtility.arrayListToString(this.questList) + ", currentStage=" + this.currentStage + 
            ", lastActiveTime=" + this.lastActiveTime + ", trapResist=" + this.trapResist + 
            ", pvpScore=" + this.pvpScore + ", pvpMedal=" + this.pvpMedal + ", immortalBossScore=" +
            this.immortalBossScore + ", currentPvpEnergy=" + this.currentPvpEnergy +
            ", lastUpdatePvpEnergy=" + this.lastUpdatePvpEnergy + ", pvpRank=" + this.pvpRank +
            ", currentTournamentEnergy=" + this.currentTournamentEnergy +
            ", lastUpdateTournamentEnergy=" + this.lastUpdateTournamentEnergy + ", tutorialProgress="+
            this.tutorialProgress + ", commandSphere=" + this.commandSphere + ", activeBattleType=" + this.activeBattleType + 
            ", guild=" + this.guild + ", enterDailyDungeonQuota=" + this.enterDailyDungeonQuota + "]";
    }
    /// <summary>
    /// Routes the standard ToString to toString, so string concatenation and logging of this object
    /// produce the same text.
    /// </summary>
    public override string ToString() {
        return toString();
    }
}
}
