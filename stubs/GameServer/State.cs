// Stand-in for the game server (not the real one): the state it keeps in memory. Inventories,
// storage, gifts and quests are kept as the network objects they travel as.
using System;
using System.Collections;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;

namespace GameServer
{
    public class Account
    {
        public int Id;
        public string Name = "";
        public string DeviceId = "";
        public string SocialType = "";
        public string SocialId = "";
        public string Email = "";
        public int Gem;
        public int MaxStorageSlot = 30;
        public int MaxCharacterSlot = 3;
        public bool Reviewer;
        public bool Admin;
        public readonly List<Hero> Heroes = new List<Hero>();
        public readonly List<Storage> Storage = new List<Storage>();
        public readonly List<Gift> Gifts = new List<Gift>();
        public readonly Dictionary<int, Quest> Achievements = new Dictionary<int, Quest>();
        public int ConsecutiveLogin;
        public DateTime LastLoginDay;
        public DateTime DailyClaimedDay;
        public DateTime DailyLogin2ClaimedDay;
        public DateTime PlutusClaimedDay;
        public ChoosableItem DailyChoice;
        public int PlutusPackId;
        public int PlutusDayCount;
        public readonly HashSet<string> UsedCodes = new HashSet<string>();
        public readonly Dictionary<int, int> Reserved = new Dictionary<int, int>();
        public readonly HashSet<int> ClaimedEvents = new HashSet<int>();
    }

    public class Hero
    {
        public int Id;
        public Account Account;
        public string Name;
        public string Gender;
        public string Job;
        public int Level = 1;
        public int JobLevel = 1;
        public int JobPoint;
        public long Exp;
        public long JobExp;
        public int Energy;
        public DateTime LastEnergy;
        public int Hp;
        public int Mp;
        public int MaxInventorySlot = 30;
        public int MaxBagSlot = 4;
        public int Gold;
        public int Medal;
        public int PvpScore;
        public int PvpEnergy;
        public DateTime LastPvpEnergy;
        public int TournamentScore;
        public int TournamentEnergy;
        public DateTime LastTournamentEnergy;
        public int TournamentWave;
        public int ImmortalScore;
        public string Tutorial = "00101";
        public int CommandSphere;
        public int DailyQuota = GameServer.DAILY_QUOTA;
        public DateTime LastActive;
        public readonly List<Inventory> Inventory = new List<Inventory>();
        public readonly Dictionary<int, int> Skills = new Dictionary<int, int>();
        public readonly Dictionary<int, int> Talents = new Dictionary<int, int>();
        public readonly List<int> Cleared = new List<int>();
        public readonly HashSet<int> UnlockedDaily = new HashSet<int>();
        public readonly Dictionary<int, Quest> Quests = new Dictionary<int, Quest>();
        public readonly HashSet<int> Friends = new HashSet<int>();
        public readonly HashSet<int> FriendRequests = new HashSet<int>();
        public readonly List<int> PrivateChats = new List<int>();
        public GuildState Guild;
        public int GuildScore;
        public int GuildBossEnter;
        public StageRun Run;
        public string Battle = "";
        public List<Monster> Monsters = new List<Monster>();
        public Hero PvpEnemy;
    }

    /// <summary>A character's walk through one stage.</summary>
    public class StageRun
    {
        public int StageId;
        public List<int> SubStages = new List<int>();
        public int SubIndex;
        public int Column;
        public int Steps;
        public string FaceDir = "east";
        public string PlayState = "walk";
        public int ReviveCount;
        public int PickCount;
        public ChoosableItem Chest;
        public readonly List<ChoosableItem> Picked = new List<ChoosableItem>();

        public int SubStageId
        {
            get { return SubStages[SubIndex]; }
        }
    }

    public class GuildState
    {
        public int Id;
        public string Name;
        public Hero Master;
        public int Level = 1;
        public long Exp;
        public string AutoAccept = "n";
        public string Notice = "";
        public GuildEmblem Emblem = new GuildEmblem();
        public readonly List<Hero> Members = new List<Hero>();
        public readonly List<Hero> Requesters = new List<Hero>();
        public readonly List<GuildHistory> History = new List<GuildHistory>();
        public readonly List<ChatMessage> Chat = new List<ChatMessage>();
        public int BossTier = 1;
        public int BossScore;
    }
}
