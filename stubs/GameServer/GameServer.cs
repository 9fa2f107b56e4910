// Stand-in for the game server (not the real one): answers the client's SmartFox requests from
// its own state in memory, with the game rules read from the content tables in Assets/Resources.
// Each session receives request messages {kind: login|logout|extension, ...} as SFSObject bytes
// and answers with {event: <SFSEvent type>, ...} messages. The systems live in the partial files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace GameServer
{
    /// <summary>A refused request: its code becomes the reply's description.</summary>
    public class Refusal : Exception
    {
        public Refusal(string code) : base(code)
        {
        }
    }

    public partial class GameServer : ISFSServer
    {
        public const string TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

        private readonly Dictionary<string, Func<Session, ISFSObject, SFSObject>> commands = new Dictionary<string, Func<Session, ISFSObject, SFSObject>>();
        private readonly List<Session> sessions = new List<Session>();
        private readonly Random random = new Random(1);

        public GameServer(string resourcesPath)
        {
            Content = new Content(resourcesPath);
            AnswerKeepAlive = true;
            RegisterCommon();
            RegisterAccount();
            RegisterDungeon();
            RegisterBattle();
            RegisterItems();
            RegisterShop();
            RegisterProgress();
            RegisterEvents();
            RegisterSocial();
            RegisterGuild();
        }

        /// <summary>The game rules read from the content tables.</summary>
        public Content Content { get; private set; }

        /// <summary>The HTTP side (content manifest, content files, status page), once started.</summary>
        public ContentHost Web { get; private set; }

        /// <summary>Starts the HTTP side on a free port of 127.0.0.1; returns its base URL for the game's content-host setting.</summary>
        public string StartContentHost()
        {
            if (Web == null)
            {
                Web = new ContentHost(Content.Folder);
                Web.Start();
            }
            return Web.BaseUrl;
        }

        /// <summary>False stops the keep-alive replies (only a test sets it).</summary>
        public bool AnswerKeepAlive { get; set; }

        /// <summary>True takes store receipts as paid (only a test sets it); otherwise they are refused.</summary>
        public bool AcceptReceipts { get; set; }

        private TimeSpan clockOffset;

        /// <summary>The server's clock (energy, events, gifts, chat times, the stages' time of day): the local time,
        /// running on from the time a test sets.</summary>
        public DateTime Now
        {
            get { return DateTime.Now + clockOffset; }
            set { clockOffset = value - DateTime.Now; }
        }

        public ISFSSession Open(Action<byte[]> deliver)
        {
            Session session = new Session(this, deliver);
            sessions.Add(session);
            return session;
        }

        internal void Closed(Session session)
        {
            sessions.Remove(session);
        }

        private void On(string cmd, Func<Session, ISFSObject, SFSObject> handler)
        {
            commands[cmd] = handler;
        }

        internal void Handle(Session session, ISFSObject message)
        {
            string kind = message.GetUtfString(BaseRequest.KIND);
            if (kind == LoginRequest.NAME)
            {
                Login(session, message.GetUtfString("userName"), message.GetUtfString("zone"), message.GetSFSObject("params"));
            }
            else if (kind == LogoutRequest.NAME)
            {
                session.Account = null;
                session.Hero = null;
                session.Zone = null;
                session.Send(SFSEvent.LOGOUT, SFSObject.NewInstance());
            }
            else if (kind == ExtensionRequest.NAME)
            {
                Extension(session, message.GetUtfString("cmd"), message.GetSFSObject("params"));
            }
        }

        private void Extension(Session session, string cmd, ISFSObject p)
        {
            Func<Session, ISFSObject, SFSObject> handler;
            if (session.Zone == null || !commands.TryGetValue(cmd, out handler))
            {
                session.Push("invalidMessageRs", Fail("invalidMessage:" + cmd));
                return;
            }
            if (cmd == "keepAliveMessage" && !AnswerKeepAlive)
            {
                return;
            }
            CheckEventEnds();
            SFSObject reply;
            try
            {
                reply = handler(session, p);
            }
            catch (Refusal r)
            {
                reply = Fail(r.Message);
                FillAlwaysRead(cmd, reply);
            }
            catch (Exception e)
            {
                // a malformed request fails like any refusal instead of reaching the client's Send
                Console.Error.WriteLine("GameServer: " + cmd + ": " + e);
                reply = Fail("internalError");
                FillAlwaysRead(cmd, reply);
            }
            if (reply != null)
            {
                session.Push(cmd + "Rs", reply);
            }
            if (session.Hero != null && reply != null && reply.GetUtfString("result") == "success")
            {
                CheckQuests(session, session.Hero);
            }
            session.AfterReply();
        }

        /// <summary>Keys a listener reads on every reply, so a refusal carries them too.</summary>
        private static void FillAlwaysRead(string cmd, SFSObject reply)
        {
            switch (cmd)
            {
                case "resetSkill": reply.PutInt("refundSkillPoint", 0); break;
                case "enterGuildBoss": reply.PutInt("remainEnterGuildBossAmount", 0); break;
                case "reserveCashItemPack": reply.PutInt("reserveAmount", 0); break;
                case "getSummaryTournamentScore": reply.PutInt("userScoreSummary", 0); break;
                case "linkSocial": reply.PutUtfString("socialId", ""); break;
                case "offerSphere":
                case "offerSphereBySeeingAd": reply.PutSFSArray("changedInventoryList", new SFSArray()); break;
                case "getActivityReward": reply.PutSFSArray("changedGiftList", new SFSArray()); break;
            }
        }

        // ---- the shared reply helpers ----

        public static SFSObject Ok()
        {
            SFSObject o = SFSObject.NewInstance();
            o.PutUtfString("result", "success");
            o.PutUtfString("description", "");
            return o;
        }

        public static SFSObject Fail(string description)
        {
            SFSObject o = SFSObject.NewInstance();
            o.PutUtfString("result", "fail");
            o.PutUtfString("description", description);
            return o;
        }

        public static SFSArray Array(IEnumerable items)
        {
            SFSArray a = new SFSArray();
            if (items != null)
            {
                foreach (object item in items)
                {
                    if (item is int) a.AddInt((int)item);
                    else a.AddClass(item);
                }
            }
            return a;
        }

        public static string Time(DateTime t)
        {
            return t.ToString(TIME_FORMAT);
        }

        internal int Roll(int minInclusive, int maxExclusive)
        {
            return random.Next(minInclusive, maxExclusive);
        }

        internal IEnumerable<Session> Online
        {
            get { return sessions.ToArray(); }
        }

        /// <summary>Sends a push to every logged-in session but the one left out.</summary>
        internal void Broadcast(string cmd, SFSObject p, Predicate<Session> to)
        {
            foreach (Session s in Online)
            {
                if (s.Hero != null && (to == null || to(s)))
                {
                    s.Push(cmd, p);
                }
            }
        }

        internal Session SessionOf(Hero hero)
        {
            foreach (Session s in Online)
            {
                if (s.Hero == hero) return s;
            }
            return null;
        }

        /// <summary>Ends a session from the server's side (kick or ban): the client sees CONNECTION_LOST.</summary>
        public void Drop(Session session, string reason)
        {
            SFSObject p = SFSObject.NewInstance();
            p.PutUtfString("reason", reason);
            session.Send(SFSEvent.CONNECTION_LOST, p);
            Closed(session);
        }

        /// <summary>Kicks ("kick") or bans ("ban") the session of an account, found by its user name or device id.</summary>
        public bool Kick(string account, string reason)
        {
            Session s = Online.FirstOrDefault(x => x.Account != null && (x.Account.Name == account || x.Account.DeviceId == account));
            if (s == null) return false;
            Drop(s, reason);
            return true;
        }

        /// <summary>A server announcement to every session (the notification ticker).</summary>
        public void Announce(string message)
        {
            SFSObject p = SFSObject.NewInstance();
            p.PutUtfString("message", message);
            foreach (Session s in Online)
            {
                if (s.Zone != null) s.Push("broadcastMessageBc", p);
            }
        }
    }

    /// <summary>One client's session: its account, its chosen character and its zone.</summary>
    public class Session : ISFSSession
    {
        private readonly GameServer server;
        private readonly Action<byte[]> deliver;
        private readonly List<Action> afterReply = new List<Action>();

        public Session(GameServer server, Action<byte[]> deliver)
        {
            this.server = server;
            this.deliver = deliver;
        }

        public string Zone { get; set; }

        public Account Account { get; set; }

        public Hero Hero { get; set; }

        public void Receive(byte[] message)
        {
            server.Handle(this, SFSObject.NewFromBinaryData(message));
        }

        public void Close()
        {
            server.Closed(this);
        }

        public void Send(string eventType, ISFSObject parameters)
        {
            parameters.PutUtfString(SmartFox.EVENT_KEY, eventType);
            deliver(parameters.ToBinary());
        }

        public void Push(string cmd, ISFSObject p)
        {
            SFSObject message = SFSObject.NewInstance();
            message.PutUtfString("cmd", cmd);
            message.PutSFSObject("params", p);
            Send(SFSEvent.EXTENSION_RESPONSE, message);
        }

        /// <summary>Runs an action (a push that follows the reply) once the current reply is sent.</summary>
        public void Later(Action action)
        {
            afterReply.Add(action);
        }

        internal void AfterReply()
        {
            Action[] pending = afterReply.ToArray();
            afterReply.Clear();
            foreach (Action a in pending)
            {
                try
                {
                    a();
                }
                catch (Refusal)
                {
                }
            }
        }
    }
}
