// Stand-in for the game server (not the real one): dungeon and battle systems. A stage is a row
// of sub-stages (Resource_Dungeon); each sub-stage is a straight path of blocks whose events come
// from the sub-stage, the last one a battle (a boss in the last sub-stage). Monsters come from the
// sub-stage's monster groups (Resource_MonsterGroup, Resource_Monster), chests from the stage's
// treasures (Resource_Treasure), entry conditions from Resource_Condition.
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
        public const int PATH_LENGTH = 12;
        public const int GUILD_BOSS_ENTRIES = 3;
        public const int DAILY_QUOTA = 5; // the client's MAXDAILYENERGY
        private static readonly string[] BLOCK_EVENTS = { "battle", "treasure_chest", "shrine", "none", "none", "fishing_game", "none", "mining_game" };

        internal static string BlockId(int column)
        {
            return "000" + column.ToString("000");
        }

        /// <summary>The stage of a stage group for the time of day by the server's clock (the group's id and "0" by day,
        /// from 06:00 up to 18:00, "1" by night, as the game names it), else the group's first stage, or the stage of that id.</summary>
        private Row StageRow(int stageGroupId)
        {
            List<Row> stages = Content.Rows("Dungeon", "STAGE").Where(r => r.Int("GROUP_ID") == stageGroupId).ToList();
            int timeOfDay = Now.Hour >= 6 && Now.Hour < 18 ? 0 : 1;
            if (stages.Count > 0) return stages.FirstOrDefault(r => r.Id == stageGroupId * 10 + timeOfDay) ?? stages[0];
            return Content.Rows("Dungeon", "STAGE").FirstOrDefault(r => r.Id == stageGroupId);
        }

        private Row DungeonOfStage(int stageGroupId)
        {
            return Content.Rows("Dungeon", "DUNGEON").FirstOrDefault(d => d.Children("STAGE").Any(st => st.Id == stageGroupId || st.Int("GROUP_ID") == stageGroupId));
        }

        /// <summary>The stage's treasures (its TREASURE_LIST) of one type.</summary>
        private List<Row> Treasures(int stageId, string type)
        {
            Row stage = Content.Find("Dungeon", "STAGE", stageId);
            List<int> ids = stage == null ? new List<int>() : stage.Ints("TREASURE_LIST");
            return Content.Rows("Treasure", "TREASURE").Where(t => ids.Contains(t.Id) && t.Str("TYPE") == type).ToList();
        }

        private Row SubStageRow(int subStageId)
        {
            return Content.Rows("Dungeon", "SUB_STAGE").FirstOrDefault(r => r.Id == subStageId);
        }

        private int PathLength(StageRun r)
        {
            Row sub = SubStageRow(r.SubStageId);
            return sub == null ? PATH_LENGTH : Math.Max(2, sub.Int("LENGTH", PATH_LENGTH));
        }

        /// <summary>The event of a block: fixed by the stage, sub-stage and column.</summary>
        internal string BlockEvent(StageRun r, int column)
        {
            int length = PathLength(r);
            if (column >= length - 1) return r.SubIndex == r.SubStages.Count - 1 ? "boss" : "battle";
            if (column == 0) return "none";
            int hash = Math.Abs((r.SubStageId * 31 + column) * 17) % BLOCK_EVENTS.Length;
            return BLOCK_EVENTS[hash];
        }

        private StageRun Run(Hero h)
        {
            if (h.Run == null) throw new Refusal("notInStage");
            return h.Run;
        }

        private SFSObject Entered(Hero h, int stageGroupId, bool guildBoss, Row stage)
        {
            StageRun run = new StageRun { StageId = stage == null ? stageGroupId : stage.Id };
            if (stage != null) run.SubStages.AddRange(stage.Children("SUB_STAGE").Select(x => x.Id));
            if (run.SubStages.Count == 0) run.SubStages.Add(run.StageId * 10 + 1);
            if (guildBoss)
            {
                run.Column = PathLength(run) - 1;
                run.SubIndex = run.SubStages.Count - 1;
                run.PlayState = "battle";
            }
            h.Run = run;
            h.Hp = Status(h).getMaxHp();
            SFSObject param = SFSObject.NewInstance();
            param.PutInt("stageId", run.StageId);
            SFSObject r = Ok();
            r.PutSFSObject("param", param);
            r.PutSFSArray("changedInventoryList", new SFSArray());
            r.PutSFSArray("changedBaseStatusList", new SFSArray());
            r.PutSFSArray("changedStatusEffectList", new SFSArray());
            return r;
        }

        private void CheckStageOpen(Hero h, Row stage, Row dungeon)
        {
            if (stage == null) throw new Refusal("stageNotFound");
            Require(h, stage.Ints("CONDITION_LIST"));
            if (dungeon != null && dungeon.Str("TYPE") == "daily" && !h.UnlockedDaily.Contains(dungeon.Id) && dungeon.Int("GEM_PRICE") > 0)
            {
                throw new Refusal("dungeonLocked");
            }
        }

        private WalkResultData Walk(Session s, Hero h, int steps)
        {
            StageRun r = Run(h);
            if (r.PlayState != "walk") throw new Refusal("notWalking");
            int sub = r.SubStageId, length = PathLength(r);
            int gold = 0, gem = 0;
            ArrayList received = new ArrayList(), changedBase = new ArrayList();
            r.Steps = steps;
            while (r.Steps > 0 && r.Column < length - 1)
            {
                r.Column++;
                r.Steps--;
                if (BlockEvent(r, r.Column) == "battle" || BlockEvent(r, r.Column) == "boss") break;
            }
            string ev = BlockEvent(r, r.Column);
            if (ev == "battle" || ev == "boss")
            {
                r.PlayState = "battle";
            }
            else if (ev == "treasure_chest")
            {
                Outcome o = Open(Roll(Treasures(r.StageId, "treasure_chest")), true);
                gold = o.Gold;
                gem = o.Gem;
                o.Exp = o.JobExp = 0;
                Grant(s, h, o);
                received.AddRange(o.Items);
            }
            else if (ev == "shrine")
            {
                h.Hp = Status(h).getMaxHp();
                changedBase.Add(new ChangedPair("currentHp", true, h.Hp, 0f));
            }
            // the block landed on; the final block differs only after a warp, which this board has none of
            return new WalkResultData(sub, BlockId(r.Column), sub, BlockId(r.Column), r.Steps, r.FaceDir, ev, r.PlayState,
                changedBase, new ArrayList(), received, ev, gold, gem, false);
        }

        /// <summary>One row picked by its WEIGHT attribute (equal weights when none).</summary>
        internal Row Roll(IEnumerable<Row> rows)
        {
            List<Row> list = rows.ToList();
            if (list.Count == 0) return null;
            int total = list.Sum(x => Math.Max(1, x.Int("WEIGHT", 1)));
            int roll = Roll(0, total);
            foreach (Row x in list)
            {
                roll -= Math.Max(1, x.Int("WEIGHT", 1));
                if (roll < 0) return x;
            }
            return list[list.Count - 1];
        }

        private void RegisterDungeon()
        {
            On("getDungeonList", (s, p) =>
            {
                Hero h = Me(s, p);
                List<Dungeon> list = new List<Dungeon>();
                foreach (Row d in Content.Rows("Dungeon", "DUNGEON"))
                {
                    ArrayList open = new ArrayList();
                    foreach (Row st in d.Children("STAGE"))
                    {
                        int group = st.Int("GROUP_ID", st.Id);
                        if (!open.Contains(group) && Check(h, st.Ints("CONDITION_LIST")) == "success") open.Add(group);
                    }
                    if (open.Count > 0) list.Add(new Dungeon(d.Id, open));
                }
                SFSObject r = Ok();
                r.PutSFSArray("dungeonList", Array(list));
                return r;
            });
            On("enterStage", (s, p) => EnterStage(s, p, true));
            On("enterStageBySeeingAd", (s, p) => EnterStage(s, p, false));
            On("enterGuildBoss", (s, p) =>
            {
                Hero h = Me(s, p);
                if (h.Guild == null) throw new Refusal("notInGuild");
                if (h.GuildBossEnter >= GUILD_BOSS_ENTRIES) throw new Refusal("noEnterGuildBossLeft");
                h.GuildBossEnter++;
                SFSObject r = Entered(h, p.GetInt("stageGroupId"), true, StageRow(p.GetInt("stageGroupId")));
                h.Battle = "guild_boss";
                r.PutInt("remainEnterGuildBossAmount", GUILD_BOSS_ENTRIES - h.GuildBossEnter);
                return r;
            });
            On("unlockDailyDungeon", (s, p) =>
            {
                Hero h = Me(s, p);
                Row d = Content.Find("Dungeon", "DUNGEON", p.GetInt("dungeonId"));
                if (d == null) throw new Refusal("dungeonNotFound");
                if (h.UnlockedDaily.Contains(d.Id)) throw new Refusal("alreadyUnlocked");
                SpendGem(h.Account, d.Int("GEM_PRICE"));
                h.UnlockedDaily.Add(d.Id);
                SFSObject r = Ok();
                r.PutInt("currentGem", h.Account.Gem);
                return r;
            });
            On("resetEnterDailyDungeonQuota", (s, p) =>
            {
                Hero h = Me(s, p);
                if (h.DailyQuota >= DAILY_QUOTA) throw new Refusal("quotaFull");
                SpendGem(h.Account, DAILY_RESET_GEM);
                h.DailyQuota = DAILY_QUOTA;
                SFSObject r = Ok();
                r.PutInt("currentGem", h.Account.Gem);
                r.PutInt("enterDailyDungeonQuota", h.DailyQuota);
                return r;
            });
            On("randomWalkStep", (s, p) =>
            {
                Hero h = Me(s, p);
                int step = Roll(1, 7);
                SFSObject r = Ok();
                r.PutInt("randomStep", step);
                r.PutClass("walkResultData", Walk(s, h, step));
                return r;
            });
            On("forceWalkStep", (s, p) =>
            {
                Hero h = Me(s, p);
                int itemId = p.GetInt("itemId");
                Row item = Content.Item(itemId);
                Run(h);
                TakeItem(h, itemId, 1);
                WalkResultData walk = Walk(s, h, item == null ? 1 : Math.Max(1, item.Int("VALUE", 1)));
                SFSObject r = Ok();
                r.PutInt("itemId", itemId);
                r.PutInt("remaingItem", Count(h, itemId));
                r.PutClass("walkResultData", walk);
                return r;
            });
            On("chooseWalkDirection", (s, p) =>
            {
                Hero h = Me(s, p);
                string dir = p.GetUtfString("direction");
                if (dir != "north" && dir != "south" && dir != "east" && dir != "west") throw new Refusal("invalidDirection");
                StageRun run = Run(h);
                run.FaceDir = dir;
                SFSObject r = Ok();
                r.PutClass("walkResultData", Walk(s, h, run.Steps));
                return r;
            });
            On("useItem", (s, p) =>
            {
                Hero h = Me(s, p);
                Inventory inv = InvById(h, p.GetLong("inventoryId"));
                SFSObject r = Expired(h, inv);
                if (r != null)
                {
                    r.PutClass("changedInventory", inv);
                    return r;
                }
                Row item = Content.Item(inv.getItemId());
                string type = item == null ? "" : item.Str("TYPE");
                if (type != "usable") throw new Refusal("itemNotUsable");
                ArrayList changedBase = new ArrayList();
                foreach (Row e in Effects(inv.getItemId(), "once"))
                {
                    if (e.Str("ATTRIBUTE") == "hp")
                    {
                        h.Hp = Math.Min(Status(h).getMaxHp(), Math.Max(0, h.Hp) + e.Int("ATR_VALUE"));
                        changedBase.Add(new ChangedPair("currentHp", true, h.Hp, 0f));
                    }
                    else if (e.Str("ATTRIBUTE") == "mp")
                    {
                        h.Mp = Math.Min(Status(h).getMaxMp() * 100, Math.Max(0, h.Mp) + e.Int("ATR_VALUE"));
                        changedBase.Add(new ChangedPair("currentMp", true, h.Mp, 0f));
                    }
                }
                Take(h, inv, 1);
                r = Ok();
                r.PutClass("changedInventory", inv);
                r.PutSFSArray("changedBaseStatusList", Array(changedBase));
                r.PutSFSArray("changedStatusEffectList", new SFSArray());
                return r;
            });
            On("startPlayMiniGame", (s, p) =>
            {
                Hero h = Me(s, p);
                StageRun run = Run(h);
                string game = p.GetUtfString("miniGame");
                if (BlockEvent(run, run.Column) != game) throw new Refusal("noMiniGameHere");
                run.PlayState = game;
                SFSObject r = Ok();
                r.PutUtfString("miniGame", game);
                r.PutSFSArray("receivedItemList", new SFSArray());
                return r;
            });
            On("endPlayMiniGame", (s, p) =>
            {
                Hero h = Me(s, p);
                StageRun run = Run(h);
                string game = p.GetUtfString("miniGame");
                if (run.PlayState != game) throw new Refusal("notPlayingMiniGame");
                List<ItemAmount> received = new List<ItemAmount>();
                foreach (bool caught in p.GetBoolArray("playResultList") ?? new bool[0])
                {
                    if (!caught) continue;
                    List<Row> catches = Content.Rows("Treasure", "TREASURE").Where(x => x.Str("TYPE") == game).ToList();
                    Outcome o = Open(Roll(catches.Count > 0 ? catches : Treasures(run.StageId, "treasure_chest")), true);
                    o.Gold = o.Gem = o.Energy = 0;
                    o.Exp = o.JobExp = 0;
                    Grant(s, h, o);
                    received.AddRange(o.Items);
                }
                run.PlayState = "walk";
                SFSObject r = Ok();
                r.PutUtfString("miniGame", game);
                r.PutSFSArray("receivedItemList", Array(received));
                return r;
            });
            On("leaveStage", (s, p) =>
            {
                Hero h = Me(s, p);
                Run(h);
                h.Run = null;
                h.Battle = "";
                SFSObject r = Ok();
                r.PutSFSArray("changedBaseStatusList", new SFSArray());
                r.PutSFSArray("changedStatusEffectList", new SFSArray());
                return r;
            });
        }

        private SFSObject EnterStage(Session s, ISFSObject p, bool payEnergy)
        {
            Hero h = Me(s, p);
            int group = p.GetInt("stageGroupId");
            Row dungeon = DungeonOfStage(group);
            Row stage = StageRow(group);
            CheckStageOpen(h, stage, dungeon);
            bool daily = dungeon != null && dungeon.Str("TYPE") == "daily";
            if (daily && h.DailyQuota <= 0) throw new Refusal("notEnoughQuota");
            UpdateEnergy(h);
            int cost = payEnergy ? stage.Int("ENERGY", 5) : 0;
            if (cost > h.Energy) throw new Refusal("notEnoughEnergy");
            if (h.Energy >= MAX_ENERGY) h.LastEnergy = Now;
            h.Energy -= cost;
            if (daily) h.DailyQuota--;
            SFSObject r = Entered(h, group, false, stage);
            h.Battle = "stage";
            SFSObject param = (SFSObject)r.GetSFSObject("param");
            if (payEnergy)
            {
                param.PutInt("currentEnergy", h.Energy);
                param.PutUtfString("lastUpdateEnergy", Time(h.LastEnergy));
            }
            else
            {
                param.PutInt("enterDailyDungeonQuota", h.DailyQuota);
            }
            r.PutInt("enterDailyDungeonQuota", h.DailyQuota);
            return r;
        }

        /// <summary>The itemExpired refusal for an entry past its expiry date, or null.</summary>
        /// <summary>An expired item leaves the inventory (its amount 0) and the reply refuses; null while it lasts.</summary>
        internal SFSObject Expired(Hero h, Inventory inv)
        {
            DateTime expiry;
            if (string.IsNullOrEmpty(inv.getExpiryDate()) || !DateTime.TryParse(inv.getExpiryDate(), out expiry) || expiry > Now) return null;
            h.Inventory.Remove(inv);
            inv.setAmount(0);
            return Fail("itemExpired");
        }

        // ---- battle ----

        private int Spawn(StageRun run, string ev)
        {
            Row sub = SubStageRow(run.SubStageId);
            List<int> groups = sub == null ? new List<int>() : sub.Ints("MONSTER_GROUP_LIST");
            List<int> weights = sub == null ? new List<int>() : sub.Ints("MONSTER_GROUP_WEIGHT_LIST");
            List<int> bosses = groups.Where(g => { Row row = Content.Find("MonsterGroup", "MONSTER_GROUP", g); return row != null && row.Str("TYPE") == "boss"; }).ToList();
            if (ev != "boss" && bosses.Count < groups.Count)
            {
                weights = weights.Where((w, i) => i < groups.Count && !bosses.Contains(groups[i])).ToList();
                groups = groups.Where(g => !bosses.Contains(g)).ToList();
            }
            int groupId = 0;
            if (ev == "boss" && groups.Count > 0) groupId = bosses.Count > 0 ? bosses[bosses.Count - 1] : groups[groups.Count - 1];
            else if (groups.Count > 0)
            {
                int total = 0;
                for (int i = 0; i < groups.Count; i++) total += i < weights.Count ? weights[i] : 1;
                int roll = Roll(0, Math.Max(1, total));
                groupId = groups[groups.Count - 1];
                for (int i = 0; i < groups.Count; i++)
                {
                    roll -= i < weights.Count ? weights[i] : 1;
                    if (roll < 0) { groupId = groups[i]; break; }
                }
            }
            return groupId;
        }

        internal List<Monster> Monsters(int groupId)
        {
            List<Monster> list = new List<Monster>();
            Row group = Content.Find("MonsterGroup", "MONSTER_GROUP", groupId);
            if (group == null) return list;
            List<int> ids = group.Ints("MONSTER_ID_LIST");
            List<int> positions = group.Ints("MONSTER_POSITION_LIST");
            for (int i = 0; i < ids.Count; i++)
            {
                ArrayList drops = new ArrayList();
                Row monster = Content.Find("Monster", "MONSTER", ids[i]);
                if (monster != null)
                {
                    foreach (Row d in monster.Children("DROP_ITEM"))
                    {
                        if (Roll(0, 100) < d.Int("PERCENT", 100)) drops.Add(new ItemAmount(d.Int("ID"), Math.Max(1, d.Int("AMOUNT", 1))));
                    }
                }
                list.Add(new Monster(ids[i], i < positions.Count ? positions[i] : i + 1, drops));
            }
            return list;
        }

        private SFSObject StartBattle(Session s, ISFSObject p)
        {
            Hero h = Me(s, p);
            StageRun run = Run(h);
            if (run.PlayState != "battle") throw new Refusal("noBattleHere");
            string ev = BlockEvent(run, run.Column);
            int groupId = h.Battle == "guild_boss" && h.Guild != null ? EventGroup("guild_boss", h.Guild.BossTier) : Spawn(run, ev);
            Row group = Content.Find("MonsterGroup", "MONSTER_GROUP", groupId);
            h.Monsters = Monsters(groupId);
            SFSObject r = Ok();
            r.PutUtfString("type", group == null ? "" : group.Str("TYPE"));
            r.PutSFSArray("monsterList", Array(h.Monsters));
            return r;
        }

        private void RegisterBattle()
        {
            On("startBattle", StartBattle);
            On("startGuildBossBattle", StartBattle);
            On("endBattle", (s, p) =>
            {
                Hero h = Me(s, p);
                StageRun run = Run(h);
                if (run.PlayState != "battle" || h.Monsters.Count == 0) throw new Refusal("notInBattle");
                h.Hp = p.GetInt("currentHp");
                h.Mp = p.GetInt("currentMp");
                int gold = 0;
                long exp = 0;
                SFSObject r = Ok();
                if (h.Hp > 0)
                {
                    foreach (Monster m in h.Monsters)
                    {
                        Row row = Content.Find("Monster", "MONSTER", m.getMonsterId());
                        gold += row == null ? 0 : row.Int("GOLD");
                        exp += row == null ? 0 : row.Int("EXP");
                        foreach (ItemAmount drop in m.getDroppedItemList())
                        {
                            try { AddItem(h, drop.getItemId(), drop.getAmount()); }
                            catch (Refusal) { GiveGift(h.Account, drop.getItemId(), drop.getAmount(), 0, 0, "battle"); }
                        }
                    }
                    h.Gold += gold;
                    h.Monsters = new List<Monster>();
                    GainExp(s, h, exp, exp / 2);
                    if (BlockEvent(run, run.Column) == "boss")
                    {
                        run.PlayState = "done_battle";
                        if (!h.Cleared.Contains(run.StageId)) h.Cleared.Add(run.StageId);
                        s.Later(() => EndStage(s, h, run));
                    }
                    else if (run.Column >= PathLength(run) - 1)
                    {
                        run.SubIndex++;
                        run.Column = 0;
                        run.PlayState = "walk";
                    }
                    else
                    {
                        run.PlayState = "walk";
                    }
                }
                else
                {
                    run.PlayState = "battle";
                }
                r.PutInt("goldReward", gold);
                r.PutInt("gemReward", 0);
                r.PutLong("currentExp", h.Exp);
                r.PutLong("currentJobExp", h.JobExp);
                r.PutSFSArray("changedStatusEffectList", new SFSArray());
                r.PutSFSArray("changedBaseStatusList", new SFSArray());
                return r;
            });
            On("leaveBattle", (s, p) =>
            {
                Hero h = Me(s, p);
                Run(h);
                h.Run = null;
                h.Battle = "";
                h.Monsters = new List<Monster>();
                return Ok();
            });
            On("revive", (s, p) => Revive(s, p, true));
            On("reviveBySeeingAd", (s, p) => Revive(s, p, false));
            On("endGuildBossBattle", (s, p) =>
            {
                Hero h = Me(s, p);
                if (h.Guild == null) throw new Refusal("notInGuild");
                Run(h);
                int score = Math.Max(0, p.GetInt("score"));
                h.GuildScore += score;
                h.Guild.BossScore += score;
                h.Run = null;
                h.Battle = "";
                SFSObject r = Ok();
                r.PutInt("currentCollectedScore", h.GuildScore);
                r.PutInt("currentGuildScore", h.Guild.BossScore);
                return r;
            });
            On("pickReward", (s, p) =>
            {
                Hero h = Me(s, p);
                StageRun run = Run(h);
                if (run.PlayState != "done_battle" || run.Chest == null) throw new Refusal("noReward");
                if (run.PickCount >= 3) throw new Refusal("exceedReopenLimit");
                SpendGem(h.Account, REFILL_GEM * run.PickCount);
                ChoosableItem pick = Chest(run.StageId);
                run.Picked.Add(pick);
                run.PickCount++;
                SFSObject r = Ok();
                r.PutClass("choosableItem", pick);
                r.PutInt("currentGem", h.Account.Gem);
                r.PutInt("currentGold", h.Gold);
                r.PutInt("pickRewardCount", run.PickCount);
                return r;
            });
            On("endPickReward", (s, p) =>
            {
                Hero h = Me(s, p);
                StageRun run = Run(h);
                if (run.PlayState != "done_battle") throw new Refusal("noReward");
                List<Inventory> added = new List<Inventory>();
                foreach (ChoosableItem c in run.Picked)
                {
                    h.Gold += c.getGold();
                    h.Account.Gem += c.getGem();
                    if (c.getItemId() != 0) added.AddRange(AddItem(h, c.getItemId(), c.getAmount()));
                }
                h.Run = null;
                h.Battle = "";
                SFSObject r = Ok();
                r.PutInt("currentGold", h.Gold);
                r.PutInt("currentGem", h.Account.Gem);
                r.PutSFSArray("newInventoryList", Array(added.Distinct()));
                r.PutSFSArray("changedBaseStatusList", new SFSArray());
                r.PutSFSArray("changedStatusEffectList", new SFSArray());
                return r;
            });
        }

        /// <summary>One pick from the stage's boss treasure.</summary>
        private ChoosableItem Chest(int stageId)
        {
            Outcome o = Open(Roll(Treasures(stageId, "boss_treasure")), true);
            ItemAmount item = o.Items.FirstOrDefault();
            return new ChoosableItem(item == null ? 0 : item.getItemId(), item == null ? 0 : item.getAmount(), o.Gold, o.Gem);
        }

        /// <summary>The push after a boss win: the chest's first pick is free; the list fills the chest screen's eight chests.</summary>
        private void EndStage(Session s, Hero h, StageRun run)
        {
            run.Chest = Chest(run.StageId);
            run.Picked.Add(run.Chest);
            run.PickCount = 1;
            List<ChoosableItem> choices = new List<ChoosableItem> { run.Chest };
            for (int i = 1; i < 8; i++) choices.Add(Chest(run.StageId));
            SFSObject p = Ok();
            p.PutClass("choosableItem", run.Chest);
            p.PutSFSArray("choosableItemList", Array(choices));
            s.Push("endStageRs", p);
        }

        private SFSObject Revive(Session s, ISFSObject p, bool payGem)
        {
            Hero h = Me(s, p);
            StageRun run = Run(h);
            // the hero falls on the client, which reports no hit points before it asks to revive
            if (run.PlayState != "battle") throw new Refusal("notInBattle");
            if (run.ReviveCount >= 3) throw new Refusal("exceedReviveLimit");
            if (payGem) SpendGem(h.Account, REVIVE_GEM * (run.ReviveCount + 1));
            run.ReviveCount++;
            h.Hp = Status(h).getMaxHp();
            SFSObject r = Ok();
            r.PutInt("currentGem", h.Account.Gem);
            r.PutInt("reviveCount", run.ReviveCount);
            r.PutSFSArray("changedBaseStatusList", Array(new[] { new ChangedPair("currentHp", true, h.Hp, 0f) }));
            r.PutSFSArray("changedStatusEffectList", new SFSArray());
            return r;
        }
    }
}
