// Stand-in for the game server (not the real one): guild system. Joins, kicks and leaves are
// broadcast to the guild's online members and to the character concerned.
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
        public const int GUILD_GEM = 300; // Guild_Controller.USECREATEGUILDDIAMONDS
        public const int EMBLEM_GEM = 50;
        public const int GUILD_MEMBERS = 30;
        public const int GUILD_BOSS_TIER_SCORE = 1000;
        private readonly List<GuildState> guilds = new List<GuildState>();

        internal Guild GuildOf(GuildState g)
        {
            return new Guild(g.Id, g.Name, g.Master.Name, g.Level, g.Exp, g.Members.Count, GUILD_MEMBERS,
                g.Members.Sum(Power), g.Members.Sum(m => m.PvpScore), g.Members.Sum(m => m.TournamentScore), g.AutoAccept, g.Notice, g.Emblem);
        }

        private static int SortValue(Guild g, string sort)
        {
            return sort == "pvp" ? g.getPvpScore() : sort == "tournament" ? g.getTournamentScore() : g.getPower();
        }

        private List<GuildRank> GuildRanks(string sort)
        {
            int rank = 0;
            return guilds.Select(GuildOf).OrderByDescending(g => SortValue(g, sort)).ThenBy(g => g.getGuildId()).Select(g => new GuildRank(g, ++rank)).ToList();
        }

        private GuildRank RankOf(GuildState g, string sort = "power")
        {
            return GuildRanks(sort).First(r => r.getGuild().getGuildId() == g.Id);
        }

        private List<GuildMember> Members(GuildState g)
        {
            return g.Members.Select(m => new GuildMember(Brief(m), Power(m), PvpRank(m).ToString(), Time(m.LastActive), m == g.Master ? "master" : "member")).ToList();
        }

        private GuildState MyGuild(Hero h)
        {
            if (h.Guild == null) throw new Refusal("notInGuild");
            return h.Guild;
        }

        private GuildState Mastered(Hero h)
        {
            GuildState g = MyGuild(h);
            if (g.Master != h) throw new Refusal("notGuildMaster");
            return g;
        }

        private void History(GuildState g, string message)
        {
            g.History.Add(new GuildHistory(Time(Now), message));
        }

        /// <summary>Tells the guild's online members, and the character concerned, that membership changed.</summary>
        private void GuildBroadcast(string cmd, GuildState g, Hero concerned)
        {
            SFSObject bc = SFSObject.NewInstance();
            bc.PutInt("characterId", concerned.Id);
            bc.PutInt("guildId", g.Id);
            bc.PutClass("guildRank", guilds.Contains(g) ? RankOf(g) : new GuildRank(GuildOf(g), 0));
            bc.PutSFSArray("guildMembers", Array(Members(g)));
            Broadcast(cmd, bc, x => x.Hero.Guild == g || x.Hero == concerned);
        }

        private void Join(GuildState g, Hero h)
        {
            if (g.Members.Count >= GUILD_MEMBERS) throw new Refusal("guildFull");
            g.Requesters.Remove(h);
            foreach (GuildState other in guilds) other.Requesters.Remove(h);
            g.Members.Add(h);
            h.Guild = g;
            h.GuildScore = 0;
            History(g, h.Name + " joined");
            GuildBroadcast("replyJoinGuildBc", g, h);
        }

        /// <summary>Takes a character out of its guild (a master's guild passes to the next member, or ends).</summary>
        internal void LeaveGuild(Hero h, string cmd)
        {
            GuildState g = h.Guild;
            if (g == null) return;
            g.Members.Remove(h);
            h.Guild = null;
            if (g.Members.Count == 0)
            {
                guilds.Remove(g);
            }
            else if (g.Master == h)
            {
                g.Master = g.Members[0];
            }
            History(g, h.Name + (cmd == "kickOutOfGuildBc" ? " was kicked out" : " left"));
            GuildBroadcast(cmd, g, h);
        }

        private void RegisterGuild()
        {
            On("createGuild", (s, p) =>
            {
                Hero h = Me(s, p);
                string name = (p.GetUtfString("guildName") ?? "").Trim();
                if (h.Guild != null) throw new Refusal("alreadyInGuild");
                if (name.Length < 3 || name.Length > 16) throw new Refusal("invalidName");
                if (guilds.Any(g => string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase))) throw new Refusal("duplicateName");
                SpendGem(h.Account, GUILD_GEM);
                GuildState guild = new GuildState { Id = NewId(), Name = name, Master = h, Emblem = (GuildEmblem)p.GetClass("guildEmblem") ?? new GuildEmblem() };
                guilds.Add(guild);
                foreach (GuildState other in guilds) other.Requesters.Remove(h);
                guild.Members.Add(h);
                h.Guild = guild;
                History(guild, h.Name + " founded the guild");
                SFSObject r = Ok();
                r.PutInt("guildId", guild.Id);
                r.PutInt("currentGem", h.Account.Gem);
                return r;
            });
            On("getGuildInfo", (s, p) =>
            {
                Me(s, p);
                GuildState g = guilds.FirstOrDefault(x => x.Id == p.GetInt("guildId"));
                if (g == null) throw new Refusal("guildNotFound");
                SFSObject r = Ok();
                r.PutClass("guildRank", RankOf(g));
                return r;
            });
            On("getGuildBossInfo", (s, p) =>
            {
                Hero h = Me(s, p);
                GuildState g = MyGuild(h);
                ArrayList members = new ArrayList();
                foreach (Hero m in g.Members.OrderByDescending(x => x.GuildScore))
                {
                    GuildBossCharacterData d = new GuildBossCharacterData(m.Name, m == g.Master ? "master" : "member", m.Gender, m.Job, m.Level, m.GuildScore);
                    d.setCharacterId(m.Id);
                    members.Add(d);
                }
                g.BossTier = 1 + g.BossScore / GUILD_BOSS_TIER_SCORE;
                ArrayList rewards = new ArrayList(Content.Rows("Reward", "REWARD").Where(x => x.Str("TYPE") == "guild_boss" && x.Int("VALUE") <= g.BossTier).Select(x => (object)x.Id).ToList());
                SFSObject r = Ok();
                r.PutClass("guildBossInfo", new GuildBossInfo(g.Id, members, rewards, g.BossTier, g.BossScore, g.BossTier * GUILD_BOSS_TIER_SCORE,
                    GUILD_BOSS_ENTRIES - h.GuildBossEnter, GUILD_BOSS_ENTRIES));
                return r;
            });
            On("editGuild", (s, p) =>
            {
                Hero h = Me(s, p);
                GuildState g = Mastered(h);
                string auto = p.GetUtfString("autoAccept");
                if (auto != null && auto != "y" && auto != "n") throw new Refusal("invalidAutoAccept");
                GuildEmblem emblem = (GuildEmblem)p.GetClass("guildEmblem");
                if (emblem != null) SpendGem(h.Account, EMBLEM_GEM);
                if (auto != null) g.AutoAccept = auto;
                if (p.GetUtfString("notice") != null) g.Notice = p.GetUtfString("notice");
                if (emblem != null) g.Emblem = emblem;
                SFSObject r = Ok();
                r.PutInt("currentGem", h.Account.Gem);
                return r;
            });
            On("deleteGuild", (s, p) =>
            {
                Hero h = Me(s, p);
                GuildState g = Mastered(h);
                if (g.Members.Count > 1) throw new Refusal("guildNotEmpty");
                s.Later(() => LeaveGuild(h, "leaveGuildBc"));
                return Ok();
            });
            On("searchGuild", (s, p) =>
            {
                string text = p.GetUtfString("searchString") ?? "";
                SFSObject r = Ok();
                r.PutSFSArray("guilds", Array(guilds.Where(g => g.Name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0).Select(GuildOf)));
                return r;
            });
            On("randomGuild", (s, p) =>
            {
                List<GuildState> open = guilds.Where(g => g.Members.Count < GUILD_MEMBERS).ToList();
                List<Guild> picked = new List<Guild>();
                while (open.Count > 0 && picked.Count < p.GetInt("guildCount"))
                {
                    GuildState g = open[Roll(0, open.Count)];
                    open.Remove(g);
                    picked.Add(GuildOf(g));
                }
                SFSObject r = Ok();
                r.PutSFSArray("guilds", Array(picked));
                return r;
            });
            On("requestJoinGuild", (s, p) =>
            {
                Hero h = Me(s, p);
                GuildState g = guilds.FirstOrDefault(x => x.Id == p.GetInt("guildId"));
                if (g == null) throw new Refusal("guildNotFound");
                if (h.Guild != null) throw new Refusal("alreadyInGuild");
                if (g.Requesters.Contains(h)) throw new Refusal("alreadyRequest");
                if (g.Members.Count >= GUILD_MEMBERS) throw new Refusal("guildFull");
                if (g.AutoAccept == "y") s.Later(() => Join(g, h));
                else g.Requesters.Add(h);
                return Ok();
            });
            On("replyJoinGuild", (s, p) =>
            {
                Hero h = Me(s, p, "masterId");
                GuildState g = Mastered(h);
                Hero requester = Other(p.GetInt("requesterId"));
                if (!g.Requesters.Contains(requester)) throw new Refusal("noRequestData");
                if (requester.Guild != null)
                {
                    g.Requesters.Remove(requester);
                    throw new Refusal("alreadyInGuild");
                }
                if (p.GetUtfString("replyResult") == "accept")
                {
                    if (g.Members.Count >= GUILD_MEMBERS) throw new Refusal("guildFull");
                    s.Later(() => Join(g, requester));
                }
                else
                {
                    g.Requesters.Remove(requester);
                }
                return Ok();
            });
            On("kickOutOfGuild", (s, p) =>
            {
                Hero h = Me(s, p, "masterId");
                GuildState g = Mastered(h);
                Hero kickee = Other(p.GetInt("kickeeId"));
                if (kickee == h || kickee.Guild != g) throw new Refusal("notGuildMember");
                s.Later(() => LeaveGuild(kickee, "kickOutOfGuildBc"));
                return Ok();
            });
            On("leaveGuild", (s, p) =>
            {
                Hero h = Me(s, p);
                MyGuild(h);
                s.Later(() => LeaveGuild(h, "leaveGuildBc"));
                return Ok();
            });
            On("getGuildMemberList", (s, p) =>
            {
                GuildState g = guilds.FirstOrDefault(x => x.Id == p.GetInt("guildId"));
                if (g == null) throw new Refusal("guildNotFound");
                SFSObject r = Ok();
                r.PutSFSArray("guildMembers", Array(Members(g)));
                return r;
            });
            On("getGuildRequesterList", (s, p) =>
            {
                GuildState g = MyGuild(Me(s, p));
                SFSObject r = Ok();
                r.PutSFSArray("guildRequesters", Array(g.Requesters.Select(m => new GuildMember(Brief(m), Power(m), PvpRank(m).ToString(), Time(m.LastActive), "requester"))));
                return r;
            });
            On("getGuildHistoryList", (s, p) =>
            {
                GuildState g = MyGuild(Me(s, p));
                DateTime before;
                string cursor = p.GetUtfString("guildHistoryTime");
                // The client always sends its own clock's now, which may lag the server's: never before the server's now.
                List<GuildHistory> older = DateTime.TryParse(cursor, out before) ? g.History.Where(x => DateTime.Parse(x.getTime()) <= (before > Now ? before : Now)).ToList() : g.History.ToList();
                int count = Math.Max(1, p.GetInt("historyCount"));
                SFSObject r = Ok();
                r.PutSFSArray("guildHistories", Array(older.Skip(Math.Max(0, older.Count - count))));
                return r;
            });
            On("getGuildRankList", (s, p) =>
            {
                Hero h = Me(s, p);
                string sort = p.GetUtfString("sortType") ?? "power";
                List<GuildRank> ranks = GuildRanks(sort);
                SFSObject r = Ok();
                if (h.Guild != null) r.PutClass("myRank", ranks.First(x => x.getGuild().getGuildId() == h.Guild.Id));
                r.PutSFSArray("guildRanks", Array(ranks.Take(50)));
                return r;
            });
        }
    }
}
