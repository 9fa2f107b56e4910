// Stand-in for the game server (not the real one): event, tournament, pvp and immortal boss
// systems. Events and their dates come from Resource_Event; their waves and bosses from monster
// groups of the event's type (Resource_MonsterGroup; plain monster groups make the tournament's
// waves and boss groups the bosses when there are none); result rewards from Resource_Reward.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using com.pelroFen.chaosSphere.common.networkObject;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public partial class GameServer
    {
        private readonly HashSet<int> endedEvents = new HashSet<int>();
        private readonly DateTime startTime = DateTime.Now;

        private DateTime Date(Row row, string name, DateTime def)
        {
            DateTime d;
            return DateTime.TryParse(row.Str(name), CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : def;
        }

        private IEnumerable<Row> ActiveEvents()
        {
            return Content.Rows("Event", "EVENT").Where(e => !endedEvents.Contains(e.Id) && Date(e, "START_DATE", DateTime.MinValue) <= Now && Now < Date(e, "END_DATE", DateTime.MaxValue));
        }

        private Row ActiveEvent(string type, string refusal)
        {
            Row e = ActiveEvents().FirstOrDefault(x => x.Str("TYPE") == type);
            if (e == null) throw new Refusal(refusal);
            return e;
        }

        /// <summary>Ends an event by force: players in it are stopped, and those who scored get its result reward.</summary>
        public void EndEvent(int eventId)
        {
            Row e = Content.Find("Event", "EVENT", eventId);
            if (e == null || !endedEvents.Add(eventId)) return;
            string type = e.Str("TYPE");
            Row reward = Content.Rows("Reward", "REWARD").FirstOrDefault(x => x.Str("TYPE") == "event_result" && x.Int("VALUE") == eventId);
            foreach (Session s in Online.Where(x => x.Hero != null))
            {
                Hero h = s.Hero;
                SFSObject force = Ok();
                force.PutUtfString("eventType", type);
                s.Push("forceEndEvent", force);
                SFSObject end = SFSObject.NewInstance();
                end.PutInt("eventId", eventId);
                end.PutUtfString("message", e.Str("NAME"));
                s.Push("endEventNotificationRs", end);
                if (reward != null && EventScore(h, type) > 0 && h.Account.ClaimedEvents.Add(eventId))
                {
                    SFSObject result = SFSObject.NewInstance();
                    result.PutInt("eventId", eventId);
                    result.PutUtfString("message", e.Str("NAME"));
                    result.PutSFSArray("changedGiftList", Array(Gifts(h.Account, Open(reward, false), "event")));
                    s.Push("eventResultNotificationRs", result);
                }
            }
        }

        /// <summary>Ends, as if forced, the events whose end date passed while the server ran.</summary>
        private void CheckEventEnds()
        {
            foreach (Row e in Content.Rows("Event", "EVENT").Where(e => !endedEvents.Contains(e.Id)))
            {
                DateTime end = Date(e, "END_DATE", DateTime.MaxValue);
                if (end > startTime && end <= Now) EndEvent(e.Id);
            }
        }

        /// <summary>Tells every player an event has begun.</summary>
        public void StartEvent(int eventId)
        {
            Row e = Content.Find("Event", "EVENT", eventId);
            if (e == null) return;
            endedEvents.Remove(eventId);
            SFSObject p = SFSObject.NewInstance();
            p.PutInt("eventId", eventId);
            p.PutUtfString("message", e.Str("NAME"));
            Broadcast("startEventNotificationRs", p, null);
        }

        /// <summary>Warns every session that the server closes, then kicks them at closing time (here: at once when asked).</summary>
        public void CloseServer(string message, bool kick)
        {
            SFSObject p = SFSObject.NewInstance();
            p.PutUtfString("message", message);
            foreach (Session s in Online)
            {
                if (s.Zone == null) continue;
                s.Push("closeServerNotificationRs", p);
                if (kick) Drop(s, "kick");
            }
        }

        private static int EventScore(Hero h, string type)
        {
            switch (type)
            {
                case "tournament": return h.TournamentScore;
                case "pvp": return h.PvpScore;
                case "immortal_boss": return h.ImmortalScore;
            }
            return 0;
        }

        internal List<CharacterScore> Ranking(IEnumerable<Hero> among, Func<Hero, int> score)
        {
            int rank = 0;
            return among.OrderByDescending(score).ThenBy(h => h.Id).Select(h => new CharacterScore(Brief(h), score(h), ++rank)).ToList();
        }

        internal int PvpRank(Hero h)
        {
            return Ranking(heroes, x => x.PvpScore).First(c => c.getBriefCharacter().getCharacterId() == h.Id).getRank();
        }

        private static List<CharacterScore> Around(List<CharacterScore> ranking, Hero h, int span)
        {
            int at = ranking.FindIndex(c => c.getBriefCharacter().getCharacterId() == h.Id);
            int from = Math.Max(0, at - span);
            return ranking.Skip(from).Take(2 * span + 1).ToList();
        }

        private SFSObject Scores(IEnumerable<CharacterScore> list)
        {
            SFSObject r = Ok();
            r.PutSFSArray("characterScoreList", Array(list));
            return r;
        }

        private List<Monster> EventMonsters(string type, int wave)
        {
            return Monsters(EventGroup(type, wave));
        }

        private int EventGroup(string type, int wave)
        {
            List<Row> groups = Content.Rows("MonsterGroup", "MONSTER_GROUP").Where(g => g.Str("TYPE") == type).ToList();
            if (groups.Count == 0)
            {
                string kind = type == "tournament" ? "monster" : "boss";
                groups = Content.Rows("MonsterGroup", "MONSTER_GROUP").Where(g => g.Str("TYPE") == kind).ToList();
            }
            Row group = groups.FirstOrDefault(g => g.Int("VALUE") == wave) ?? (groups.Count == 0 ? null : groups[(wave - 1) % groups.Count]);
            return group == null ? 0 : group.Id;
        }

        private void RegisterEvents()
        {
            On("getCurrentEventList", (s, p) =>
            {
                SFSObject r = Ok();
                r.PutSFSArray("eventList", Array(ActiveEvents().Select(e => new GameEvent(e.Id, e.Str("NAME"), (float)Math.Max(0, (Date(e, "END_DATE", Now.AddYears(1)) - Now).TotalSeconds)))));
                return r;
            });
            On("getActivityReward", (s, p) =>
            {
                Account a = Acc(s);
                List<Gift> gifts = new List<Gift>();
                foreach (Row e in Content.Rows("Event", "EVENT").Where(x => endedEvents.Contains(x.Id) || Date(x, "END_DATE", DateTime.MaxValue) <= Now))
                {
                    Row reward = Content.Rows("Reward", "REWARD").FirstOrDefault(x => x.Str("TYPE") == "event_result" && x.Int("VALUE") == e.Id);
                    if (reward != null && a.Heroes.Any(h => EventScore(h, e.Str("TYPE")) > 0) && a.ClaimedEvents.Add(e.Id)) gifts.AddRange(Gifts(a, Open(reward, false), "event"));
                }
                if (gifts.Count == 0) throw new Refusal("noReward");
                SFSObject r = Ok();
                r.PutSFSArray("changedGiftList", Array(gifts));
                return r;
            });

            On("getUpdateTournamentEnergy", (s, p) =>
            {
                Hero h = Me(s, p);
                UpdateEnergy(h);
                SFSObject r = Ok();
                r.PutInt("currentTournamentEnergy", h.TournamentEnergy);
                r.PutUtfString("lastUpdateTournamentEnergy", Time(h.LastTournamentEnergy));
                return r;
            });
            On("refillTournamentEnergy", (s, p) =>
            {
                Hero h = Me(s, p);
                UpdateEnergy(h);
                Refill(h.Account, ref h.TournamentEnergy, ref h.LastTournamentEnergy, MAX_EVENT_ENERGY, EVENT_REFILL_GEM);
                SFSObject r = Ok();
                r.PutInt("currentGem", h.Account.Gem);
                r.PutInt("currentTournamentEnergy", h.TournamentEnergy);
                r.PutUtfString("lastUpdateTournamentEnergy", Time(h.LastTournamentEnergy));
                return r;
            });
            On("startTournamentBattle", (s, p) =>
            {
                Hero h = Me(s, p);
                ActiveEvent("tournament", "noActiveTournament");
                UpdateEnergy(h);
                if (h.TournamentEnergy < 1) throw new Refusal("notEnoughTournamentEnergy");
                if (h.TournamentEnergy >= MAX_EVENT_ENERGY) h.LastTournamentEnergy = Now;
                h.TournamentEnergy--;
                h.TournamentWave = 1;
                h.Battle = "tournament";
                h.Monsters = EventMonsters("tournament", 1);
                SFSObject r = Ok();
                r.PutInt("currentTournamentEnergy", h.TournamentEnergy);
                r.PutUtfString("lastUpdateTournamentEnergy", Time(h.LastTournamentEnergy));
                r.PutSFSArray("monsterList", Array(h.Monsters));
                return r;
            });
            On("endTournamentBattle", (s, p) =>
            {
                Hero h = Me(s, p);
                if (h.Battle != "tournament") throw new Refusal("notInBattle");
                h.TournamentScore += Math.Max(0, p.GetInt("score"));
                SFSObject r = Ok();
                r.PutSFSArray("changedStatusEffectList", new SFSArray());
                r.PutSFSArray("changedBaseStatusList", new SFSArray());
                List<int> effects = new List<int>();
                if (p.GetUtfString("battleResult") == "win")
                {
                    h.TournamentWave = p.GetInt("tournamentLevel") + 1;
                    h.Monsters = EventMonsters("tournament", h.TournamentWave);
                    List<Row> all = Content.Rows("StatusEffect", "STATUS_EFFECT").ToList();
                    for (int i = 0; i < 3 && all.Count > 0; i++) effects.Add(all[Roll(0, all.Count)].Id);
                }
                else
                {
                    h.Battle = "";
                    h.Monsters = new List<Monster>();
                }
                r.PutSFSArray("monsterList", Array(h.Monsters));
                r.PutSFSArray("randomStatusEffecrList", Array(effects.Cast<object>()));
                r.PutInt("randomStatusEffectId", effects.Count > 0 ? effects[0] : 0);
                return r;
            });
            On("getTopTournamentRank", (s, p) =>
            {
                string job = p.GetUtfString("filter") ?? "";
                return Scores(Ranking(heroes.Where(h => job == "" || job == "all" || h.Job == job), h => h.TournamentScore).Take(50));
            });
            On("getMyTournamentRank", (s, p) =>
            {
                Hero h = Me(s, p);
                return Scores(Around(Ranking(heroes.Where(x => x.Job == h.Job), x => x.TournamentScore), h, 5));
            });
            On("getTournamentHeroes", (s, p) =>
            {
                List<DisplayCharacterScore> list = new List<DisplayCharacterScore>();
                foreach (string job in JOBS)
                {
                    Hero best = heroes.Where(h => h.Job == job && h.TournamentScore > 0).OrderByDescending(h => h.TournamentScore).FirstOrDefault();
                    if (best != null) list.Add(new DisplayCharacterScore(Display(best), best.TournamentScore, 1));
                }
                SFSObject r = Ok();
                r.PutSFSArray("heroes", Array(list));
                return r;
            });
            On("getSummaryTournamentScore", (s, p) =>
            {
                Account a = Acc(s);
                SFSObject r = Scores(Ranking(a.Heroes, h => h.TournamentScore));
                r.PutInt("userScoreSummary", a.Heroes.Sum(h => h.TournamentScore));
                return r;
            });

            On("getUpdatePvpEnergy", (s, p) =>
            {
                Hero h = Me(s, p);
                UpdateEnergy(h);
                SFSObject r = Ok();
                r.PutInt("currentPvpEnergy", h.PvpEnergy);
                r.PutUtfString("lastUpdatePvpEnergy", Time(h.LastPvpEnergy));
                return r;
            });
            On("refillPvpEnergy", (s, p) =>
            {
                Hero h = Me(s, p);
                UpdateEnergy(h);
                Refill(h.Account, ref h.PvpEnergy, ref h.LastPvpEnergy, MAX_EVENT_ENERGY, EVENT_REFILL_GEM);
                SFSObject r = Ok();
                r.PutInt("currentGem", h.Account.Gem);
                r.PutInt("currentPvpEnergy", h.PvpEnergy);
                r.PutUtfString("lastUpdatePvpEnergy", Time(h.LastPvpEnergy));
                return r;
            });
            On("startPvpBattle", (s, p) =>
            {
                Hero h = Me(s, p);
                UpdateEnergy(h);
                if (h.PvpEnergy < 1) throw new Refusal("notEnoughPvPEnergy");
                string level = p.GetUtfString("enemyLevel");
                List<Hero> others = heroes.Where(x => x != h).OrderBy(x => Math.Abs(x.PvpScore - h.PvpScore)).ThenBy(x => x.Id).ToList();
                Hero enemy = level == "higher" ? others.FirstOrDefault(x => x.PvpScore > h.PvpScore)
                    : level == "lower" ? others.FirstOrDefault(x => x.PvpScore < h.PvpScore) : null;
                enemy = enemy ?? others.FirstOrDefault();
                if (enemy == null) throw new Refusal("noEnemy");
                if (h.PvpEnergy >= MAX_EVENT_ENERGY) h.LastPvpEnergy = Now;
                h.PvpEnergy--;
                h.PvpEnemy = enemy;
                h.Battle = "pvp";
                PvpCharacter pc = new PvpCharacter();
                pc.setCharacterData(Data(enemy));
                pc.setPvpRank(PvpRank(enemy));
                pc.setPvpScore(enemy.PvpScore);
                SFSObject r = Ok();
                r.PutInt("currentPvpEnergy", h.PvpEnergy);
                r.PutClass("pvpCharacter", pc);
                r.PutUtfString("lastUpdatePvpEnergy", Time(h.LastPvpEnergy));
                return r;
            });
            On("endPvpBattle", (s, p) =>
            {
                Hero h = Me(s, p);
                if (h.Battle != "pvp" || h.PvpEnemy == null) throw new Refusal("notInBattle");
                bool win = p.GetUtfString("battleResult") == "win";
                int gain = Math.Max(5, 15 + (h.PvpEnemy.PvpScore - h.PvpScore) / 10);
                h.PvpScore = win ? h.PvpScore + gain : Math.Max(0, h.PvpScore - 5);
                h.Medal += win ? 3 : 1;
                h.PvpEnemy = null;
                h.Battle = "";
                SFSObject r = Ok();
                r.PutInt("pvpRank", PvpRank(h));
                r.PutInt("pvpScore", h.PvpScore);
                return r;
            });
            On("getMyPvpRank", (s, p) => Scores(Around(Ranking(heroes, x => x.PvpScore), Me(s, p), 5)));
            On("getTopPvpRank", (s, p) => Scores(Ranking(heroes, x => x.PvpScore).Take(50)));
            On("getFriendPvpRank", (s, p) =>
            {
                Hero h = Me(s, p);
                if (h.Friends.Count == 0) throw new Refusal("notHaveFriend");
                return Scores(Ranking(heroes.Where(x => x == h || h.Friends.Contains(x.Id)), x => x.PvpScore));
            });

            On("startImmortalBossBattle", (s, p) =>
            {
                Hero h = Me(s, p);
                ActiveEvent("immortal_boss", "noActiveEvent");
                h.Battle = "immortal_boss";
                h.Monsters = EventMonsters("immortal_boss", 1);
                SFSObject r = Ok();
                r.PutSFSArray("monsterList", Array(h.Monsters));
                return r;
            });
            On("endImmortalBossBattle", (s, p) =>
            {
                Hero h = Me(s, p);
                if (h.Battle != "immortal_boss") throw new Refusal("notInBattle");
                h.ImmortalScore += Math.Max(0, p.GetInt("score"));
                h.Battle = "";
                return Ok();
            });
            On("getTopImmortalBossRank", (s, p) => Scores(Ranking(heroes.Where(x => x.ImmortalScore > 0), x => x.ImmortalScore).Take(50)));
            On("getMyImmortalBossRank", (s, p) => Scores(Around(Ranking(heroes, x => x.ImmortalScore), Me(s, p), 5)));
            On("getImmortalBossSumScore", (s, p) =>
            {
                SFSObject r = Ok();
                r.PutInt("score", heroes.Sum(x => x.ImmortalScore));
                return r;
            });
        }
    }
}
