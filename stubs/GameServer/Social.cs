// Stand-in for the game server (not the real one): friend, chat and notification systems.
// Chat lines go to the other sessions as the broadcasts the chat listener reads.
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
        public const int MAX_FRIENDS = 30;
        private static readonly string[] CHANNELS = { "world", "warrior", "mage", "ranger", "thief", "guild" };
        private readonly Dictionary<string, List<ChatMessage>> privateChats = new Dictionary<string, List<ChatMessage>>();

        private FriendCharacter Friend(Hero h)
        {
            return new FriendCharacter(Brief(h), Time(h.LastActive));
        }

        private Hero Other(int id)
        {
            Hero h = HeroById(id);
            if (h == null) throw new Refusal("characterNotFound");
            return h;
        }

        internal ChatCharacter Speaker(Hero h, string time, string message)
        {
            GuildCharacter gc = new GuildCharacter(Brief(h), h.Guild == null ? "" : h.Guild.Name, h.Guild == null ? null : h.Guild.Emblem);
            return new ChatCharacter(gc, time, message);
        }

        private List<ChatMessage> Conversation(int a, int b)
        {
            string key = Math.Min(a, b) + "/" + Math.Max(a, b);
            List<ChatMessage> list;
            if (!privateChats.TryGetValue(key, out list)) privateChats[key] = list = new List<ChatMessage>();
            return list;
        }

        /// <summary>The last count messages before the cursor time (all when the cursor is empty).</summary>
        private static List<ChatMessage> Page(List<ChatMessage> all, string cursor, int count)
        {
            DateTime before;
            IEnumerable<ChatMessage> older = DateTime.TryParse(cursor, out before) ? all.Where(m => DateTime.Parse(m.getChatTime()) <= before) : all;
            List<ChatMessage> list = older.ToList();
            return list.Skip(Math.Max(0, list.Count - Math.Max(1, count))).ToList();
        }

        private static string Message(ISFSObject p)
        {
            string message = (p.GetUtfString("message") ?? "").Trim();
            if (message == "") throw new Refusal("emptyMessage");
            return message;
        }

        private void RegisterSocial()
        {
            On("getRandomCharacterList", (s, p) =>
            {
                Hero h = Me(s, p);
                List<Hero> others = heroes.Where(x => x != h && !h.Friends.Contains(x.Id)).ToList();
                List<FriendCharacter> picked = new List<FriendCharacter>();
                while (others.Count > 0 && picked.Count < 10)
                {
                    Hero x = others[Roll(0, others.Count)];
                    others.Remove(x);
                    picked.Add(Friend(x));
                }
                SFSObject r = Ok();
                r.PutSFSArray("randomCharacterList", Array(picked));
                return r;
            });
            On("searchPlayer", (s, p) =>
            {
                Hero found = HeroByName(p.GetUtfString("characterName") ?? "");
                if (found == null) throw new Refusal("characterNotFound");
                SFSObject r = Ok();
                r.PutClass("foundCharacter", Friend(found));
                return r;
            });
            On("addFriend", (s, p) =>
            {
                Hero h = Me(s, p, "requesterId");
                Hero other = Other(p.GetInt("requesteeId"));
                if (other == h || h.Friends.Contains(other.Id)) throw new Refusal("alreadyFriend");
                if (other.FriendRequests.Contains(h.Id)) throw new Refusal("alreadyRequest");
                if (h.Friends.Count >= MAX_FRIENDS || other.Friends.Count >= MAX_FRIENDS) throw new Refusal("friendListFull");
                other.FriendRequests.Add(h.Id);
                return Ok();
            });
            On("getIncomingFriendRequestList", (s, p) =>
            {
                Hero h = Me(s, p);
                SFSObject r = Ok();
                r.PutSFSArray("incomingFriendRequestList", Array(h.FriendRequests.Select(HeroById).Where(x => x != null).Select(Friend)));
                return r;
            });
            On("getOutgoingFriendRequestList", (s, p) =>
            {
                Hero h = Me(s, p);
                SFSObject r = Ok();
                r.PutSFSArray("outgoingFriendRequestList", Array(heroes.Where(x => x.FriendRequests.Contains(h.Id)).Select(Friend)));
                return r;
            });
            On("acceptFriend", (s, p) =>
            {
                Hero h = Me(s, p);
                Hero other = Other(p.GetInt("acceptFriendCharacterId"));
                if (!h.FriendRequests.Remove(other.Id)) throw new Refusal("noRequestData");
                if (h.Friends.Count >= MAX_FRIENDS || other.Friends.Count >= MAX_FRIENDS) throw new Refusal("friendListFull");
                other.FriendRequests.Remove(h.Id);
                h.Friends.Add(other.Id);
                other.Friends.Add(h.Id);
                return Ok();
            });
            On("deleteFriend", (s, p) =>
            {
                Hero h = Me(s, p);
                Hero other = Other(p.GetInt("deleteFriendCharacterId"));
                if (!h.Friends.Remove(other.Id)) throw new Refusal("notFriend");
                other.Friends.Remove(h.Id);
                return Ok();
            });
            On("getFriendList", (s, p) =>
            {
                Hero h = Me(s, p);
                SFSObject r = Ok();
                r.PutSFSArray("friendList", Array(h.Friends.Select(HeroById).Where(x => x != null).Select(Friend)));
                return r;
            });
            On("getFriendCharacterData", (s, p) =>
            {
                if (s.Hero == null) throw new Refusal("characterNotFound");
                SFSObject r = Ok();
                r.PutClass("friendCharacterData", Data(Other(p.GetInt("characterId"))));
                return r;
            });
            On("startPvpBattleWithFriend", (s, p) =>
            {
                Hero h = Me(s, p);
                Hero friend = Other(p.GetInt("friendCharacterId"));
                if (!h.Friends.Contains(friend.Id)) throw new Refusal("notFriend");
                h.PvpEnemy = friend;
                h.Battle = "friend_pvp";
                SFSObject r = Ok();
                r.PutClass("pvpCharacter", Data(friend));
                return r;
            });
            On("endPvpBattleWithFriend", (s, p) =>
            {
                Hero h = Me(s, p);
                if (h.Battle != "friend_pvp") throw new Refusal("notInBattle");
                h.PvpEnemy = null;
                h.Battle = "";
                return Ok();
            });

            On("sendPublicChat", (s, p) =>
            {
                Hero h = Me(s, p);
                string channel = p.GetUtfString("channel") ?? "";
                string message = Message(p);
                if (!CHANNELS.Contains(channel)) throw new Refusal("invalidChannel");
                if (channel == "guild" && h.Guild == null) throw new Refusal("notInGuild");
                SFSObject bc = SFSObject.NewInstance();
                bc.PutClass("chatCharacter", Speaker(h, Time(Now), message));
                bc.PutUtfString("channel", channel);
                s.Later(() => Broadcast("sendPublicChatBc", bc, x => channel == "world" || x.Hero.Job == channel || (channel == "guild" && x.Hero.Guild == h.Guild)));
                return Ok();
            });
            On("getPrivateChatCharacterList", (s, p) =>
            {
                Hero h = Me(s, p);
                List<ChatCharacter> list = new List<ChatCharacter>();
                foreach (Hero other in h.PrivateChats.Select(HeroById).Where(x => x != null))
                {
                    ChatMessage last = Conversation(h.Id, other.Id).LastOrDefault();
                    list.Add(Speaker(other, last == null ? "" : last.getChatTime(), last == null ? "" : last.getMessage()));
                }
                SFSObject r = Ok();
                r.PutInt("characterId", h.Id);
                r.PutSFSArray("chatCharacters", Array(list));
                return r;
            });
            On("getPrivateChatHistory", (s, p) =>
            {
                Hero h = Me(s, p);
                Hero other = Other(p.GetInt("targetId"));
                SFSObject r = Ok();
                r.PutInt("characterId", h.Id);
                r.PutInt("targetId", other.Id);
                r.PutSFSArray("chatMessages", Array(Page(Conversation(h.Id, other.Id), p.GetUtfString("chatTime"), p.GetInt("messageCount"))));
                return r;
            });
            On("addPrivateChat", (s, p) =>
            {
                Hero h = Me(s, p, "speakerId");
                Hero other = p.ContainsKey("listenerId") ? Other(p.GetInt("listenerId")) : HeroByName(p.GetUtfString("listenerName") ?? "");
                if (other == null || other == h) throw new Refusal("characterNotFound");
                if (!h.PrivateChats.Contains(other.Id)) h.PrivateChats.Add(other.Id);
                if (!other.PrivateChats.Contains(h.Id)) other.PrivateChats.Add(h.Id);
                SFSObject r = Ok();
                r.PutInt("speakerId", h.Id);
                r.PutClass("chatCharacter", Speaker(other, Time(Now), ""));
                Session to = SessionOf(other);
                if (to != null)
                {
                    SFSObject bc = SFSObject.NewInstance();
                    bc.PutInt("listenerId", other.Id);
                    bc.PutClass("chatCharacter", Speaker(h, Time(Now), ""));
                    s.Later(() => to.Push("addPrivateChatBc", bc));
                }
                return r;
            });
            On("sendPrivateChat", (s, p) =>
            {
                Hero h = Me(s, p, "speakerId");
                Hero other = Other(p.GetInt("listenerId"));
                ChatMessage m = new ChatMessage(h.Id, Time(Now), Message(p));
                Conversation(h.Id, other.Id).Add(m);
                if (!other.PrivateChats.Contains(h.Id)) other.PrivateChats.Add(h.Id);
                if (!h.PrivateChats.Contains(other.Id)) h.PrivateChats.Add(other.Id);
                SFSObject bc = SFSObject.NewInstance();
                bc.PutInt("listenerId", other.Id);
                bc.PutClass("chatMessage", m);
                s.Later(() => Broadcast("sendPrivateChatBc", bc, x => x.Hero == h || x.Hero == other));
                return Ok();
            });
            On("getGuildChatHistory", (s, p) =>
            {
                Hero h = Me(s, p);
                if (h.Guild == null) throw new Refusal("notInGuild");
                SFSObject r = Ok();
                r.PutInt("characterId", h.Id);
                r.PutSFSArray("chatMessages", Array(Page(h.Guild.Chat, p.GetUtfString("chatTime"), p.GetInt("messageCount"))));
                return r;
            });
            On("sendGuildChat", (s, p) =>
            {
                Hero h = Me(s, p);
                GuildState g = h.Guild;
                if (g == null) throw new Refusal("notInGuild");
                ChatMessage m = new ChatMessage(h.Id, Time(Now), Message(p));
                g.Chat.Add(m);
                SFSObject bc = SFSObject.NewInstance();
                bc.PutClass("chatMessage", m);
                s.Later(() => Broadcast("sendGuildChatBc", bc, x => x.Hero.Guild == g));
                return Ok();
            });

            // administration (only an account the host makes an administrator may use them)
            On("broadcastMessage", (s, p) =>
            {
                Admin(s);
                Announce(Message(p));
                return null;
            });
            On("broadcastNotification", (s, p) =>
            {
                Admin(s);
                Announce((p.GetUtfString("headMsg") ?? "") + " " + (p.GetUtfString("bodyMsg") ?? ""));
                return null;
            });
            On("closeServer", (s, p) =>
            {
                Admin(s);
                s.Later(() => CloseServer(p.GetUtfString("closeTime") ?? "", p.GetUtfString("kick") == "y"));
                return Ok();
            });
            On("initialNotificationSchedule", (s, p) =>
            {
                Admin(s);
                return Ok();
            });
            On("reloadConstantFile", (s, p) =>
            {
                Admin(s);
                Content.Reload(p.GetUtfString("file") ?? "");
                return Ok();
            });
            On("kickUser", (s, p) =>
            {
                Admin(s);
                Session target = SessionOf(Other(p.GetInt("targetId")));
                if (target == null) throw new Refusal("notOnline");
                s.Later(() => Drop(target, "kick"));
                return Ok();
            });
        }

        private static void Admin(Session s)
        {
            if (s.Account == null || !s.Account.Admin) throw new Refusal("notAdmin");
        }
    }
}
