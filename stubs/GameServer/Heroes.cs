// Stand-in for the game server (not the real one): rules shared by every system (characters'
// status, energy, gold and gems, the inventory) and the network objects built from the state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.pelroFen.chaosSphere.common.networkObject;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public partial class GameServer
    {
        public const int START_GOLD = 500;
        public const int MAX_ENERGY = 30;
        public const int ENERGY_MINUTES = 6;
        public const int MAX_EVENT_ENERGY = 5;
        public const int EVENT_ENERGY_MINUTES = 30;
        public const int REFILL_GEM = 10;
        public const int SLOT_GEM = 20;
        public const int CHARACTER_SLOT_GEM = 100;
        public const int SLOT_STEP = 5;

        private readonly List<Account> accounts = new List<Account>();
        private readonly List<Hero> heroes = new List<Hero>();
        private int nextId = 1;
        private long nextInventoryId = 1;

        internal int NewId()
        {
            return nextId++;
        }

        public IList<Account> Accounts
        {
            get { return accounts; }
        }

        internal Hero HeroById(int id)
        {
            return heroes.FirstOrDefault(h => h.Id == id);
        }

        internal Hero HeroByName(string name)
        {
            return heroes.FirstOrDefault(h => string.Equals(h.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The session's chosen character; a request naming another one is refused.</summary>
        internal static Hero Me(Session s, ISFSObject p, string key = "characterId")
        {
            if (s.Hero == null || (p.ContainsKey(key) && p.GetInt(key) != s.Hero.Id))
            {
                throw new Refusal("characterNotFound");
            }
            s.Hero.LastActive = DateTime.Now;
            return s.Hero;
        }

        internal static Account Acc(Session s)
        {
            if (s.Account == null) throw new Refusal("notLoggedIn");
            return s.Account;
        }

        // ---- money and energy ----

        internal static void SpendGold(Hero h, int gold)
        {
            if (gold > h.Gold) throw new Refusal("notEnoughGold");
            h.Gold -= gold;
        }

        internal static void SpendGem(Account a, int gem)
        {
            if (gem > a.Gem) throw new Refusal("notEnoughGem");
            a.Gem -= gem;
        }

        /// <summary>Energy comes back one point every few minutes up to the maximum.</summary>
        internal void Regen(ref int energy, ref DateTime last, int max, int minutes)
        {
            DateTime now = Now;
            if (energy >= max)
            {
                last = now;
                return;
            }
            int gained = (int)((now - last).TotalMinutes / minutes);
            if (gained <= 0) return;
            energy = Math.Min(max, energy + gained);
            last = energy >= max ? now : last.AddMinutes(gained * minutes);
        }

        internal void UpdateEnergy(Hero h)
        {
            Regen(ref h.Energy, ref h.LastEnergy, MAX_ENERGY, ENERGY_MINUTES);
            Regen(ref h.PvpEnergy, ref h.LastPvpEnergy, MAX_EVENT_ENERGY, EVENT_ENERGY_MINUTES);
            Regen(ref h.TournamentEnergy, ref h.LastTournamentEnergy, MAX_EVENT_ENERGY, EVENT_ENERGY_MINUTES);
        }

        // ---- experience ----

        internal static long ExpToLevel(int level)
        {
            return 100L * level * level;
        }

        /// <summary>Adds experience; pushes levelUpRs to the session when a level is reached.</summary>
        internal void GainExp(Session s, Hero h, long exp, long jobExp)
        {
            h.Exp += exp;
            h.JobExp += jobExp;
            bool up = false;
            while (h.Exp >= ExpToLevel(h.Level))
            {
                h.Exp -= ExpToLevel(h.Level);
                h.Level++;
                h.Energy = Math.Max(h.Energy, MAX_ENERGY);
                up = true;
            }
            while (h.JobExp >= ExpToLevel(h.JobLevel))
            {
                h.JobExp -= ExpToLevel(h.JobLevel);
                h.JobLevel++;
                h.JobPoint++;
                up = true;
            }
            if (up && s != null)
            {
                SFSObject p = Ok();
                p.PutClass("levelUpResultData", new LevelUpResultData(h.Level, h.JobLevel, Status(h), h.JobPoint, h.Energy, Time(h.LastEnergy)));
                s.Push("levelUpRs", p);
            }
        }

        // ---- status ----

        internal BaseStatus Status(Hero h)
        {
            BaseStatus b = new BaseStatus();
            int atk = 10 + 3 * h.Level, def = 5 + 2 * h.Level, hp = 100 + 20 * h.Level, mp = 100;
            foreach (Inventory inv in h.Inventory.Where(i => i.isEquipStatus()))
            {
                Row item = Content.Item(inv.getItemId());
                if (item == null) continue;
                atk += item.Int("ATK");
                def += item.Int("DEF");
                hp += item.Int("HP");
            }
            b.setMaxHp(hp);
            b.setMaxMp(mp);
            b.setAtk(atk);
            b.setDef(def);
            b.setCriRate(0.05f);
            b.setCriDmg(1.5f);
            return b;
        }

        internal int Power(Hero h)
        {
            BaseStatus b = Status(h);
            return b.getAtk() * 2 + b.getDef() * 2 + b.getMaxHp() / 10;
        }

        internal int Equipped(Hero h, string type)
        {
            Inventory inv = h.Inventory.FirstOrDefault(i => i.isEquipStatus() && Content.ItemType(i.getItemId()) == type);
            return inv == null ? 0 : inv.getItemId();
        }

        internal BriefCharacter Brief(Hero h)
        {
            return new BriefCharacter(h.Id, h.Name, h.Gender, h.Job, h.Level);
        }

        internal DisplayCharacter Display(Hero h)
        {
            return new DisplayCharacter(h.Id, h.Name, h.Gender, h.Job, h.Level, Equipped(h, "weapon"), Equipped(h, "armor"), Equipped(h, "accessory"), Equipped(h, "costume"));
        }

        internal Stage StageOf(Hero h)
        {
            StageRun r = h.Run;
            if (r == null) return new Stage(0, "000000", 0, "east", "none", 0, 0, "walk");
            return new Stage(r.SubStageId, BlockId(r.Column), r.Steps, r.FaceDir, BlockEvent(r, r.Column), r.ReviveCount, r.PickCount, r.PlayState);
        }

        internal static ArrayList Learned(Hero h)
        {
            ArrayList list = new ArrayList();
            foreach (KeyValuePair<int, int> skill in h.Skills)
            {
                list.Add(new LearnedSkill(skill.Key, skill.Value, new ArrayList(h.Talents.Keys.ToList())));
            }
            return list;
        }

        internal FullCharacterData Full(Hero h)
        {
            UpdateEnergy(h);
            BaseStatus b = Status(h);
            if (h.Hp <= 0 || h.Hp > b.getMaxHp()) h.Hp = b.getMaxHp();
            Guild guild = h.Guild == null ? null : GuildOf(h.Guild);
            return new FullCharacterData(h.Id, h.Name, h.Level, h.JobLevel, h.JobPoint, h.Exp, h.JobExp, h.Gender, h.Job,
                h.Energy, Time(h.LastEnergy), MAX_ENERGY, h.Hp, h.Mp, h.MaxInventorySlot, h.MaxBagSlot,
                0.2f, 0.2f, 0.2f, 0.2f, 0.1f, 0.1f, h.Gold, h.TournamentScore, 0.05f, 0, 0.05f, 0,
                new ArrayList(h.Cleared), b, new ArrayList(h.Inventory), Learned(h), new ArrayList(), new ArrayList(h.Quests.Values),
                StageOf(h), Time(h.LastActive), 0f, h.PvpScore, h.Medal, h.ImmortalScore, h.PvpEnergy, Time(h.LastPvpEnergy),
                PvpRank(h).ToString(), h.TournamentEnergy, Time(h.LastTournamentEnergy), h.Tutorial, h.CommandSphere,
                h.Battle, guild, h.DailyQuota);
        }

        internal CharacterData Data(Hero h)
        {
            ArrayList equipped = new ArrayList(h.Inventory.Where(i => i.isEquipStatus()).ToList());
            return new CharacterData(h.Id, h.Name, h.Level, h.Gender, h.Job, h.JobLevel, 0.2f, 0.2f, 0.2f, 0.2f, 0.1f, 0.1f,
                0.05f, 0, 0.05f, 0, Time(h.LastActive), 0f, Status(h), equipped, Learned(h), new ArrayList());
        }

        // ---- inventory ----

        internal List<Inventory> Owned(Hero h, int itemId)
        {
            return h.Inventory.Where(i => i.getItemId() == itemId).ToList();
        }

        internal int Count(Hero h, int itemId)
        {
            return Owned(h, itemId).Sum(i => i.getAmount());
        }

        internal Inventory InvById(Hero h, long inventoryId)
        {
            Inventory inv = h.Inventory.FirstOrDefault(i => i.getInventoryId() == inventoryId);
            if (inv == null) throw new Refusal("notOwnItem");
            return inv;
        }

        /// <summary>Adds items, stacking up to the item's slot size; refused when the slots run out.</summary>
        internal List<Inventory> AddItem(Hero h, int itemId, int amount)
        {
            List<Inventory> changed = new List<Inventory>();
            int stack = Content.MaxStack(itemId);
            int free = 0, newSlots = 0;
            foreach (Inventory inv in Owned(h, itemId)) free += stack - inv.getAmount();
            if (amount > free) newSlots = (amount - free + stack - 1) / stack;
            if (h.Inventory.Count + newSlots > h.MaxInventorySlot) throw new Refusal("inventoryFull");
            foreach (Inventory inv in Owned(h, itemId))
            {
                int put = Math.Min(amount, stack - inv.getAmount());
                if (put <= 0) continue;
                inv.setAmount(inv.getAmount() + put);
                amount -= put;
                changed.Add(inv);
            }
            while (amount > 0)
            {
                int put = Math.Min(amount, stack);
                Inventory inv = new Inventory(nextInventoryId++, itemId, "", put, false, new ArrayList());
                h.Inventory.Add(inv);
                changed.Add(inv);
                amount -= put;
            }
            return changed;
        }

        /// <summary>Takes an amount out of one entry; an emptied entry goes out with amount 0.</summary>
        internal Inventory Take(Hero h, Inventory inv, int amount)
        {
            if (amount <= 0 || inv.getAmount() < amount) throw new Refusal("sellItemNotEnough");
            inv.setAmount(inv.getAmount() - amount);
            if (inv.getAmount() == 0)
            {
                h.Inventory.Remove(inv);
            }
            return inv;
        }

        /// <summary>Takes an amount of one item kind, from any entries; refused when too few are owned.</summary>
        internal List<Inventory> TakeItem(Hero h, int itemId, int amount)
        {
            if (Count(h, itemId) < amount) throw new Refusal("conditionNotMet:own_item");
            List<Inventory> changed = new List<Inventory>();
            foreach (Inventory inv in Owned(h, itemId))
            {
                if (amount <= 0) break;
                int take = Math.Min(amount, inv.getAmount());
                changed.Add(Take(h, inv, take));
                amount -= take;
            }
            return changed;
        }

        internal long NewInventoryId()
        {
            return nextInventoryId++;
        }

        /// <summary>Gives gold, gem, energy and items of a reward row (Resource_Reward) to a character.</summary>
        internal List<Inventory> Grant(Session s, Hero h, Row reward, int times = 1)
        {
            List<Inventory> changed = new List<Inventory>();
            if (reward == null) return changed;
            h.Gold += reward.Int("GOLD") * times;
            h.Account.Gem += reward.Int("GEM") * times;
            h.Energy += reward.Int("ENERGY") * times;
            List<int> ids = reward.Ints("REWARD_ITEM_ID");
            List<int> amounts = reward.Ints("REWARD_ITEM_AMOUNT");
            for (int i = 0; i < ids.Count; i++)
            {
                changed.AddRange(AddItem(h, ids[i], (i < amounts.Count ? amounts[i] : 1) * times));
            }
            GainExp(s, h, reward.Int("EXP") * times, reward.Int("JOB_EXP") * times);
            return changed;
        }

        /// <summary>A reward row as a gift in the account's gift box.</summary>
        internal Gift GiftOf(Account a, Row reward, string sender)
        {
            List<int> ids = reward.Ints("REWARD_ITEM_ID");
            List<int> amounts = reward.Ints("REWARD_ITEM_AMOUNT");
            Gift g = new Gift(NewInventoryId(), ids.Count > 0 ? ids[0] : 0, sender, ids.Count > 0 ? (amounts.Count > 0 ? amounts[0] : 1) : 0,
                reward.Int("GOLD"), reward.Int("GEM"), reward.Int("ENERGY"), reward.Int("MEDAL"), Time(Now.AddDays(30)), 0);
            a.Gifts.Add(g);
            return g;
        }

        internal Gift GiveGift(Account a, int itemId, int amount, int gold, int gem, string sender)
        {
            Gift g = new Gift(NewInventoryId(), itemId, sender, amount, gold, gem, 0, 0, Time(Now.AddDays(30)), 0);
            a.Gifts.Add(g);
            return g;
        }
    }
}
