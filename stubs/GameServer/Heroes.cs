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
    public class Outcome
    {
        public int Gold;
        public int Gem;
        public int Energy;
        public long Exp;
        public long JobExp;
        public readonly List<ItemAmount> Items = new List<ItemAmount>();
    }

    public partial class GameServer
    {
        public const int START_GOLD = 500;
        public const int MAX_ENERGY = 30;
        // the client's GameConstantUtility (WAITSEC, MAXPVPENERGY/MAXTOWERENERGY, WAITTOWERSEC) and
        // the prices its refill popups name (label_use30diamond, label_use100diamond, label_use50diamondResetDaily)
        public const int ENERGY_MINUTES = 30;
        public const int MAX_EVENT_ENERGY = 6;
        public const int EVENT_ENERGY_MINUTES = 60;
        public const int REFILL_GEM = 10;
        // a revival costs what the battle shows: 30 diamonds for the first, 60 for the second, ...
        public const int REVIVE_GEM = 30;
        public const int ENERGY_REFILL_GEM = 30;
        public const int EVENT_REFILL_GEM = 100;
        public const int DAILY_RESET_GEM = 50;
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

        /// <summary>A pool refilled for diamonds: refused when full, then full from now.</summary>
        internal void Refill(Account a, ref int energy, ref DateTime last, int max, int price)
        {
            if (energy >= max) throw new Refusal("energyFull");
            SpendGem(a, price);
            energy = max;
            last = Now;
        }

        internal void UpdateEnergy(Hero h)
        {
            Regen(ref h.Energy, ref h.LastEnergy, MAX_ENERGY, ENERGY_MINUTES);
            Regen(ref h.PvpEnergy, ref h.LastPvpEnergy, MAX_EVENT_ENERGY, EVENT_ENERGY_MINUTES);
            Regen(ref h.TournamentEnergy, ref h.LastTournamentEnergy, MAX_EVENT_ENERGY, EVENT_ENERGY_MINUTES);
        }

        // ---- experience ----

        public static long ExpToLevel(int level)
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

        /// <summary>The status effects (Resource_StatusEffect) an item gives, of one duration type.</summary>
        internal IEnumerable<Row> Effects(int itemId, string duration)
        {
            Row item = Content.Item(itemId);
            if (item == null) return Enumerable.Empty<Row>();
            List<int> ids = item.Ints("STATUS_EFFECT_LIST");
            return Content.Rows("StatusEffect", "STATUS_EFFECT").Where(e => ids.Contains(e.Id) && e.Str("TARGET") == "self" && e.Str("DURATION_TYPE") == duration);
        }

        /// <summary>A character's status: its level's base, plus the lasting effects of its equipment and spheres.</summary>
        internal BaseStatus Status(Hero h)
        {
            BaseStatus b = new BaseStatus();
            // mana is counted in shield points (the current mana goes as points times 100 with the
            // gauge's percent added, as the client reports it)
            int atk = 10 + 3 * h.Level, def = 5 + 2 * h.Level, hp = 100 + 20 * h.Level, mp = 3;
            float criRate = 5f, fireDmg = 0f;
            foreach (Inventory inv in h.Inventory.Where(i => i.isEquipStatus()))
            {
                foreach (Row e in Effects(inv.getItemId(), "always"))
                {
                    int v = e.Int("ATR_VALUE");
                    switch (e.Str("ATTRIBUTE"))
                    {
                        case "atk": atk += v; break;
                        case "def": def += v; break;
                        case "max_hp": hp += v; break;
                        case "max_mp": mp += v; break;
                        case "cri_rate": criRate += v; break;
                        case "fire_dmg": fireDmg += v; break;
                    }
                }
            }
            b.setMaxHp(hp);
            b.setMaxMp(mp);
            b.setAtk(atk);
            b.setDef(def);
            b.setCriRate(criRate);
            b.setCriDmg(150f);
            b.setFireDmg(fireDmg);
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

        /// <summary>Each learned skill with the talents its row names (TALENT_LIST, by the talent levels' ids) at the levels held.</summary>
        internal ArrayList Learned(Hero h)
        {
            ArrayList list = new ArrayList();
            foreach (KeyValuePair<int, int> skill in h.Skills)
            {
                List<int> named = Content.Rows("Skill", "SKILL").Where(x => x.Int("SKILL_GROUP_ID") == skill.Key).SelectMany(x => x.Ints("TALENT_LIST")).ToList();
                List<int> talents = Content.Rows("Talent", "TALENT").Where(x => named.Contains(x.Id) && h.Talents.ContainsKey(x.Int("TALENT_GROUP_ID"))).Select(x => x.Int("TALENT_GROUP_ID")).ToList();
                list.Add(new LearnedSkill(skill.Key, skill.Value, new ArrayList(talents)));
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
                20f, 20f, 20f, 20f, 10f, 10f, h.Gold, h.TournamentScore, 5f, 0, 5f, 0,
                new ArrayList(h.Cleared), b, new ArrayList(h.Inventory), Learned(h), new ArrayList(), new ArrayList(h.Quests.Values),
                StageOf(h), Time(h.LastActive), 0f, h.PvpScore, h.Medal, h.ImmortalScore, h.PvpEnergy, Time(h.LastPvpEnergy),
                PvpRank(h).ToString(), h.TournamentEnergy, Time(h.LastTournamentEnergy), h.Tutorial, h.CommandSphere,
                h.Battle, guild, h.DailyQuota);
        }

        internal CharacterData Data(Hero h)
        {
            ArrayList equipped = new ArrayList(h.Inventory.Where(i => i.isEquipStatus()).ToList());
            return new CharacterData(h.Id, h.Name, h.Level, h.Gender, h.Job, h.JobLevel, 20f, 20f, 20f, 20f, 10f, 10f,
                5f, 0, 5f, 0, Time(h.LastActive), 0f, Status(h), equipped, Learned(h), new ArrayList());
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

        /// <summary>What a reward or treasure row gives: all of it, or (GET_REWARD_TYPE random, and every treasure)
        /// one of its gold, gem, energy or items picked by their weights; experience always.</summary>
        internal Outcome Open(Row row, bool random)
        {
            Outcome o = new Outcome();
            if (row == null) return o;
            o.Exp = row.Int("EXP");
            o.JobExp = row.Int("JOB_EXP");
            List<Row> items = row.Children("ITEM").ToList();
            if (!random && row.Str("GET_REWARD_TYPE") != "random")
            {
                o.Gold = row.Int("GOLD");
                o.Gem = row.Int("GEM");
                o.Energy = row.Int("ENERGY");
                o.Items.AddRange(items.Select(i => new ItemAmount(i.Int("ID"), Math.Max(1, i.Int("AMOUNT", 1)))));
                return o;
            }
            int gw = row.Int("GOLD") > 0 ? row.Int("GOLD_WEIGHT") : 0, mw = row.Int("GEM") > 0 ? row.Int("GEM_WEIGHT") : 0, ew = row.Int("ENERGY") > 0 ? row.Int("ENERGY_WEIGHT") : 0;
            int total = gw + mw + ew + items.Sum(i => i.Int("WEIGHT"));
            if (total <= 0) return o;
            int roll = Roll(0, total);
            if ((roll -= gw) < 0) o.Gold = row.Int("GOLD");
            else if ((roll -= mw) < 0) o.Gem = row.Int("GEM");
            else if ((roll -= ew) < 0) o.Energy = row.Int("ENERGY");
            else
            {
                foreach (Row i in items)
                {
                    if ((roll -= i.Int("WEIGHT")) < 0)
                    {
                        o.Items.Add(new ItemAmount(i.Int("ID"), Math.Max(1, i.Int("AMOUNT", 1))));
                        break;
                    }
                }
            }
            return o;
        }

        /// <summary>Gives an outcome to a character at once.</summary>
        internal List<Inventory> Grant(Session s, Hero h, Outcome o)
        {
            List<Inventory> changed = new List<Inventory>();
            foreach (ItemAmount i in o.Items) changed.AddRange(AddItem(h, i.getItemId(), i.getAmount()));
            h.Gold += o.Gold;
            h.Account.Gem += o.Gem;
            h.Energy += o.Energy;
            GainExp(s, h, o.Exp, o.JobExp);
            return changed;
        }

        /// <summary>An outcome's gold, gem, energy and items as gifts in the account's gift box.</summary>
        internal List<Gift> Gifts(Account a, Outcome o, string sender)
        {
            List<Gift> gifts = new List<Gift>();
            foreach (ItemAmount i in o.Items) gifts.Add(GiveGift(a, i.getItemId(), i.getAmount(), 0, 0, sender));
            if (o.Gold > 0 || o.Gem > 0 || o.Energy > 0)
            {
                Gift g = GiveGift(a, 0, 0, o.Gold, o.Gem, sender);
                g.setEnergy(o.Energy);
                gifts.Add(g);
            }
            return gifts;
        }

        /// <summary>Checks condition groups (Resource_ConditionGroup of Resource_Condition) as the client's
        /// ConditionManager does: "success", or "conditionNotMet:" and the type of the first unmet condition.</summary>
        internal string Check(Hero h, IEnumerable<int> groupIds, string equipType = null)
        {
            foreach (int id in groupIds)
            {
                Row group = Content.Find("ConditionGroup", "CONDITION_GROUP", id);
                if (group == null) continue;
                List<Row> conditions = group.Ints("CONDITION_LIST").Select(c => Content.Find("Condition", "CONDITION", c)).Where(c => c != null).ToList();
                List<Row> unmet = conditions.Where(c => !Met(h, c, equipType)).ToList();
                bool ok = group.Str("OPERATOR") == "op_or" ? unmet.Count < conditions.Count || conditions.Count == 0 : unmet.Count == 0;
                if (!ok) return "conditionNotMet:" + unmet[0].Str("TYPE");
            }
            return "success";
        }

        private bool Met(Hero h, Row c, string equipType)
        {
            string value = c.Str("VALUE");
            int number = c.Int("VALUE");
            switch (c.Str("TYPE"))
            {
                case "min_level": return h.Level >= number;
                case "min_job_level": return h.JobLevel >= number;
                case "job": return h.Job == value;
                case "complete_stage": return h.Cleared.Contains(number);
                case "own_item": return Count(h, number) >= Math.Max(1, c.Int("AMOUNT", 1));
                case "equip_item_type": return equipType == null || equipType == value;
            }
            return true;
        }

        internal void Require(Hero h, IEnumerable<int> groupIds, string equipType = null)
        {
            string result = Check(h, groupIds, equipType);
            if (result != "success") throw new Refusal(result);
        }

        /// <summary>The items that own_item conditions of the groups ask for.</summary>
        internal List<ItemAmount> Materials(IEnumerable<int> groupIds)
        {
            List<ItemAmount> list = new List<ItemAmount>();
            foreach (int id in groupIds)
            {
                Row group = Content.Find("ConditionGroup", "CONDITION_GROUP", id);
                if (group == null) continue;
                foreach (Row c in group.Ints("CONDITION_LIST").Select(x => Content.Find("Condition", "CONDITION", x)).Where(x => x != null && x.Str("TYPE") == "own_item"))
                {
                    list.Add(new ItemAmount(c.Int("VALUE"), Math.Max(1, c.Int("AMOUNT", 1))));
                }
            }
            return list;
        }

        internal Gift GiveGift(Account a, int itemId, int amount, int gold, int gem, string sender)
        {
            Gift g = new Gift(NewInventoryId(), itemId, sender, amount, gold, gem, 0, 0, Time(Now.AddDays(30)), 0);
            a.Gifts.Add(g);
            return g;
        }
    }
}
