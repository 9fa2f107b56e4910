/*
 * Holds one character's state as plain fields with no behaviour of its own. It has account
 * counters kept as text with "0" or empty defaults, the state of the current play session, and
 * collections of items, skills, talents, quests, friends and events. Every list starts empty
 * rather than null, so callers can add to them without creating them first.
 */
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;

/// <summary>
/// A player's character (or the legend hero, a friend or a PvP enemy): its account values, its
/// inventory, equipment and bag, learned skills and talents, active buffs, and where it is in the
/// game. Numbers are held as text, as in Character.
/// </summary>
public class PlayerCharacter : Character
{
	public string _job = string.Empty;
	public string _gender = string.Empty;
	public string _skill_point = "0";
	public string _current_energy = "0";
	public string _max_energy = "0";
	public string _last_update_energy = string.Empty;
	/// <summary>
	/// Unlike the other energy values this one is an int, not text, and starts at 0.
	/// </summary>
	public int _currentDailyEnergy;
	public string _currentPvpEnergy = "0";
	public string _last_updatePvpEnergy = string.Empty;
	public string _currentTowerEnergy = "0";
	public string _lastUpdateTowerEnergy = string.Empty;
	public string _max_inventory_slot = "0";
	public string _max_bag_slot = "0";
	public string _pvpScore = "0";
	public string _pvpMedal = "0";
	public string _pvpRank = "0";
	public string _towerScore = "0";
	public string _towerRank = "0";
	public string _tutorialProgress = string.Empty;
	public string _remainSphereList = string.Empty;
	public string _remainNextSphereList = string.Empty;
	public int _commandSphere;
	public int characterPower;
	public bool isRankPvp;
	/// <summary>
	/// Left null until assigned; the member list beside it starts empty.
	/// </summary>
	public Guild _guild;
	public List<GuildMember> _guildMemberList = new List<GuildMember>();

	/// <summary>
	/// The fields from here to _bossTreasure hold the current session: play mode, battle type,
	/// dungeon, stage and sub stage, and the counts and items tied to that stage.
	/// </summary>
	public string _currentHitpoint = "0";
	public string _currentManaPoint = "0";
	public string _currentManaGuage = "0";
	public string _currentPlayMode = string.Empty;
	public string _currentBattleType = string.Empty;
	public string _currentDungeon = string.Empty;
	public string _currentStage = string.Empty;
	public string _currentSubStage = string.Empty;
	public int _currentReviveCount;
	public int _currentGoldInStage;
	public int _currentGemInStage;
	public List<string> _passedSubStageInDungeon = new List<string>();
	public List<ItemAmount> _collectedItem = new List<ItemAmount>();
	public List<Monster> _currentMonsterGroup = new List<Monster>();
	public ChoosableItem _currentPickTreasure;
	public List<ChoosableItem> _bossTreasure = new List<ChoosableItem>();

	public List<string> _clearStageList = new List<string>();
	/// <summary>
	/// The three item lists share the InventoryItem type, which also carries its own _equipStatus
	/// flag.
	/// </summary>
	public List<InventoryItem> _inventoryItemList = new List<InventoryItem>();
	public List<InventoryItem> _equipmentItemList = new List<InventoryItem>();
	public List<InventoryItem> _bagItemList = new List<InventoryItem>();
	public List<Skill> _learnSkillList = new List<Skill>();
	public List<Talent> _learnTalentList = new List<Talent>();
	public List<UsedSkillCount> _learnSkillCountList = new List<UsedSkillCount>();
	public List<BuffData> _buffDataList = new List<BuffData>();
	/// <summary>
	/// The full name picks the network Quest; the bare name would resolve to the global Quest
	/// component that QuestManager builds.
	/// </summary>
	public List<com.pelroFen.chaosSphere.common.networkObject.Quest> _questList = new List<com.pelroFen.chaosSphere.common.networkObject.Quest>();
	public List<FriendCharacter> _currentFriendList = new List<FriendCharacter>();
	public List<EventData> _currentGameEventList = new List<EventData>();
}
