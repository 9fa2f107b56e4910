/*
 * Drives the client networking library end to end against an in-process game server built from the
 * project's resource files. Connect resets the engine, creates that server, sets it on
 * SmartFox.Server, initializes the NetworkManager singleton and sends connect. Pump then plays one
 * engine frame and runs the manager's Update. Each test registers listener callbacks that copy
 * results into locals, sends requests through the handlers, pumps, and only then asserts. Between
 * steps a test may act on the server directly (accounts, receipt and keep-alive switches, kick,
 * content host) to steer what the client receives.
 */
using System;
using System.IO;
using com.pelroFen.chaosSphere.client;
using com.pelroFen.chaosSphere.client.messageHandler;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.client.messageHandler.accountSystem;
using com.pelroFen.chaosSphere.client.messageHandler.battleSystem;
using com.pelroFen.chaosSphere.client.messageHandler.cashShopSystem;
using com.pelroFen.chaosSphere.client.messageHandler.chatSystem;
using com.pelroFen.chaosSphere.client.messageHandler.characterSystem;
using com.pelroFen.chaosSphere.client.messageHandler.commonSystem;
using com.pelroFen.chaosSphere.client.messageHandler.dungeonSystem;
using com.pelroFen.chaosSphere.client.messageHandler.fileContentSystem;
using com.pelroFen.chaosSphere.client.messageHandler.shopSystem;
using com.pelroFen.chaosSphere.common.networkObject;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using Xunit;
using Server = GameServer.GameServer;

namespace Tests
{
    /// <summary>The network library against the game server stand-in.</summary>
    public class ServerTests
    {
        /// <summary>
        /// Both fields are replaced by every Connect, so each test works on its own server and a
        /// re-initialized manager.
        /// </summary>
        private Server server;
        private NetworkManager nwMgr;

        /// <summary>
        /// Walks up from the test binary's folder to the first folder that contains Game.sln and
        /// returns its Assets/Resources path. If no such folder exists, dir ends as null and
        /// reading dir.FullName throws.
        /// </summary>
        internal static string ResourcesPath()
        {
            DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Game.sln")))
            {
                dir = dir.Parent;
            }
            return Path.Combine(dir.FullName, "Assets", "Resources");
        }

        private void Connect()
        {
            // Engine.Reset runs before anything is built, and the server is placed on
            // SmartFox.Server before the manager is initialized and connect is sent.
            Engine.Reset();
            server = new Server(ResourcesPath());
            SmartFox.Server = server;
            nwMgr = NetworkManager.getSingleton();
            nwMgr.initialize(true);
            Handler<CommonSystemHandler>(SystemHandlerType.COMMON_SYSTEM_HANDLER).connect();
            // A single Pump completes the connect exchange, so tests send requests right after
            // Connect.
            Pump();
        }

        /// <summary>
        /// Plays the engine frame first, then the manager's Update. The tests read values set by
        /// listener callbacks only after a Pump, never straight after a send.
        /// </summary>
        private void Pump()
        {
            Engine.Step();
            nwMgr.Update();
        }

        private T Handler<T>(SystemHandlerType type) where T : BaseSystemHandler
        {
            return (T)nwMgr.getSystemHandler(type);
        }

        private T Listener<T>(SystemListenerType type) where T : BaseSystemListener
        {
            return (T)nwMgr.getSystemListener(type);
        }

        private AccountSystemHandler Account
        {
            get { return Handler<AccountSystemHandler>(SystemHandlerType.ACCOUNT_SYSTEM_HANDLER); }
        }

        private CharacterSystemHandler Characters
        {
            get { return Handler<CharacterSystemHandler>(SystemHandlerType.CHARACTER_SYSTEM_HANDLER); }
        }

        /// <summary>
        /// Holds the description from the latest create reply; tests read it after Create returns
        /// -1.
        /// </summary>
        private string lastDescription;

        /// <summary>Creates a character on the logged-in account; its id, or -1 with lastDescription set.</summary>
        private int Create(string name)
        {
            // Starts at 0, so if no create reply arrives during the Pump the method returns 0,
            // which the tests' id > 0 checks also reject.
            int id = 0;
            // Each call replaces the create callback, so only the latest Create's locals receive
            // the reply.
            Listener<CharacterSystemListener>(SystemListenerType.CHARACTER_SYSTEM_LISTENER).setOnCreateCharacterRs(delegate (bool result, string description, int characterId)
            {
                id = result ? characterId : -1;
                lastDescription = description;
            });
            // Gender and job are fixed here; the first test's check that the chosen hero is a mage
            // relies on this.
            Assert.True(Characters.sendCreateCharacter(name, "female", "mage"));
            Pump();
            return id;
        }

        private void GuestLogin(string deviceId)
        {
            Account.sendGuestLogin(deviceId, false, "", "1.0.0");
            Pump();
            // The login must finish within one Pump; a slower reply fails here rather than in the
            // caller.
            Assert.True(nwMgr.isLoggedIn());
        }

        /// <summary>
        /// A login before registration must fail with invalidUsernameOrPassword. Registration runs
        /// inside a pre-zone login that is then left with sendLogout. After that the same
        /// credentials log in, and a created hero can be chosen.
        /// </summary>
        [Fact]
        public void RegisteredAccountLogsInCreatesAndChoosesACharacter()
        {
            Connect();
            AccountSystemListener account = Listener<AccountSystemListener>(SystemListenerType.ACCOUNT_SYSTEM_LISTENER);
            bool preZone = false, registered = false, loggedOut = false;
            string loginError = null;
            LoginResultData login = null;
            account.setOnPreZoneLoginRs(delegate (bool result, string description) { preZone = result; });
            account.setOnImAccRegisterRs(delegate (bool result, string description) { registered = result; });
            account.setOnPreZoneLogoutRs(delegate (bool result, string description) { loggedOut = result; });
            account.setOnLoginRs(delegate (bool result, string description, LoginResultData data, bool isReview)
            {
                login = data;
                loginError = result ? null : description;
            });

            Account.sendImAccLogin("aria01", "secret", false, "", "1.0.0");
            Pump();
            Assert.Equal("invalidUsernameOrPassword", loginError);

            Account.sendPreZoneLogin();
            Pump();
            Assert.True(preZone);
            Account.sendImAccRegister("aria01", "secret", "aria@example.com");
            Pump();
            Assert.True(registered);
            Account.sendLogout();
            Pump();
            Assert.True(loggedOut);

            // Same credentials as the refused attempt; this time the login callback must carry the
            // username.
            Account.sendImAccLogin("aria01", "secret", false, "", "1.0.0");
            Pump();
            Assert.NotNull(login);
            Assert.Equal("aria01", login.getUsername());
            Assert.True(nwMgr.isLoggedIn());

            int id = Create("Aria");
            Assert.True(id > 0);
            FullCharacterData chosen = null;
            Listener<CharacterSystemListener>(SystemListenerType.CHARACTER_SYSTEM_LISTENER).setOnChooseCharacterRs(delegate (bool result, string description, FullCharacterData character, int power)
            {
                chosen = character;
            });
            Characters.sendChooseCharacter(id);
            Pump();
            Assert.Equal("Aria", chosen.getName());
            Assert.Equal("mage", chosen.getJob());
            // Compared with the server's own START_GOLD constant, so the check follows whatever
            // starting gold the server grants.
            Assert.Equal(Server.START_GOLD, chosen.getGold());
            // a new hero wears the first weapon of its job
            Inventory weapon = (Inventory)Assert.Single(chosen.getInventoryList());
            Assert.Equal(1000200, weapon.getItemId());
            Assert.True(weapon.isEquipStatus());
        }

        /// <summary>
        /// After device-a's hero takes Aria, the test expects device-b's "aria" to be refused as
        /// duplicateName, so the name check spans accounts and ignores letter case. Both the
        /// refusal code and the gold shortage must map through CheckMessage to their localized
        /// popup texts.
        /// </summary>
        [Fact]
        public void RefusalReachesTheCallbackWithThePopupCode()
        {
            Connect();
            GuestLogin("device-a");
            Assert.True(Create("Aria") > 0);
            Account.sendLogout();
            Pump();

            GuestLogin("device-b");
            Assert.Equal(-1, Create("aria"));
            Assert.Equal("duplicateName", lastDescription);
            // CheckMessage turns the server's description code into popup text; the expected text
            // is read from Localization under the matching lowercase key.
            Assert.Equal(Localization.Get("label_msg_duplicatename"), Notification_Popup_Message.CheckMessage(lastDescription));

            int id = Create("Bria");
            Characters.sendChooseCharacter(id);
            Pump();
            string bought = null;
            Listener<ShopSystemListener>(SystemListenerType.SHOP_SYSTEM_LISTENER).setOnBuyItemWithGoldRs(delegate (bool result, string description, int currentGold, List<Inventory> changed)
            {
                bought = result ? "success" : description;
            });
            // Asks for START_GOLD / 100 + 1 units, for example 11 when starting gold is 1000
            // (integer division). The order then costs more than the hero holds whenever one unit
            // costs at least 100 gold.
            List<ItemAmount> swords = new List<ItemAmount> { new ItemAmount(1000100, Server.START_GOLD / 100 + 1) };
            Handler<ShopSystemHandler>(SystemHandlerType.SHOP_SYSTEM_HANDLER).sendBuyItemWithGold(id, 1, swords);
            Pump();
            Assert.Equal("notEnoughGold", bought);
            Assert.Equal(Localization.Get("label_msg_notenoughgold"), Notification_Popup_Message.CheckMessage(bought));
        }

        /// <summary>
        /// The server refuses any receipt until AcceptReceipts is set. The same receipt id is then
        /// sent again, and the test expects it to succeed, so the refused receipt was not kept as
        /// used.
        /// </summary>
        [Fact]
        public void StoreReceiptIsRefusedUnlessTheTestAllowsIt()
        {
            Connect();
            GuestLogin("device-a");
            int id = Create("Aria");
            Characters.sendChooseCharacter(id);
            Pump();
            CashShopSystemHandler cash = Handler<CashShopSystemHandler>(SystemHandlerType.CASH_SHOP_SYSTEM_HANDLER);
            string bought = null;
            List<Gift> gifts = null;
            Listener<CashShopSystemListener>(SystemListenerType.CASH_SHOP_SYSTEM_LISTENER).setOnBuyItemPackWithCashRs(delegate (bool result, string description, List<Gift> changed)
            {
                bought = result ? "success" : description;
                gifts = changed;
            });
            // Reserve and buy are both sent before one Pump, and only the buy has a callback whose
            // result is checked.
            cash.sendReserveCashItemPack(id, 3, 101);
            cash.sendBuyItemPackWithCash(id, 3, 101, "receipt-1");
            Pump();
            Assert.Equal("invalidReceiptId", bought);

            server.AcceptReceipts = true;
            cash.sendBuyItemPackWithCash(id, 3, 101, "receipt-1");
            Pump();
            Assert.Equal("success", bought);
            Assert.Equal(60, gifts[0].getGem());
        }

        /// <summary>
        /// Walks the stage until it ends, fighting each battle on the way. When the walk lands on
        /// the boss, the recorded events are cleared and the hero is set one point below its next
        /// level. The boss win must then produce a level-up, which the test expects before
        /// endBattle and endStage.
        /// </summary>
        [Fact]
        public void BossWinPushesLevelUpBeforeTheEndOfStage()
        {
            Connect();
            GuestLogin("device-a");
            int id = Create("Aria");
            Characters.sendChooseCharacter(id);
            Pump();
            // A fresh server with one guest login and one created hero leaves exactly one account
            // with one hero, so index 0 reaches the chosen hero's server-side record.
            GameServer.Hero hero = server.Accounts[0].Heroes[0];
            List<string> seen = new List<string>();
            string walkEvent = null;
            string battleState = null;
            DungeonSystemListener dungeon = Listener<DungeonSystemListener>(SystemListenerType.DUNGEON_SYSTEM_LISTENER);
            BattleSystemListener battle = Listener<BattleSystemListener>(SystemListenerType.BATTLE_SYSTEM_LISTENER);
            dungeon.setOnEnterStageRs(delegate (bool result, string description, int stageId, int energy, string last, List<Inventory> inv, List<ChangedPair> pairs, List<ActiveStatusEffect> effects, int quota)
            {
                seen.Add(result ? "enter" : description);
            });
            dungeon.setOnRandomWalkStepRs(delegate (bool result, string description, int step, WalkResultData walk)
            {
                walkEvent = walk.getFinalBlockEvent();
                battleState = walk.getPlayState();
            });
            battle.setOnStartBattleRs(delegate (bool result, string description, string type, List<Monster> monsters) { seen.Add(type + monsters.Count); });
            battle.setOnEndBattleRs(delegate (bool result, string description, int gold, int gem, long exp, long jobExp, List<ChangedPair> pairs, List<ActiveStatusEffect> effects) { seen.Add("endBattle"); });
            battle.setOnLevelUpRs(delegate (bool result, string description, LevelUpResultData data) { seen.Add("levelUp" + data.getLevel()); });
            battle.setOnEndStageRs(delegate (bool result, string description, ChoosableItem item, List<ChoosableItem> items) { seen.Add("endStage"); });

            DungeonSystemHandler dungeons = Handler<DungeonSystemHandler>(SystemHandlerType.DUNGEON_SYSTEM_HANDLER);
            BattleSystemHandler battles = Handler<BattleSystemHandler>(SystemHandlerType.BATTLE_SYSTEM_HANDLER);
            dungeons.sendEnterStage(id, 201010);
            Pump();
            Assert.Equal("enter", seen[0]);
            // Stops after at most 50 steps or once endStage has been seen; if the stage never
            // ends, the final assertion fails on the recorded list.
            for (int i = 0; i < 50 && !seen.Contains("endStage"); i++)
            {
                dungeons.sendRandomWalkStep(id);
                Pump();
                // Steps that do not end in a battle state need no fight, so the walk just
                // continues.
                if (battleState != "battle") continue;
                if (walkEvent == "boss")
                {
                    seen.Clear();
                    // Worked case: if ExpToLevel(Level) were 100, Exp becomes 99, so any
                    // experience from the boss win crosses the threshold.
                    hero.Exp = Server.ExpToLevel(hero.Level) - 1;
                }
                battles.sendStartBattle(id);
                Pump();
                battles.sendEndBattle(id, 50, 100, new List<ActiveStatusEffect>());
                Pump();
            }
            // hero.Level is read after the loop, so the expected level-up entry names the level
            // reached. "boss1" is the start-battle type followed by its monster count.
            Assert.Equal(new[] { "boss1", "levelUp" + hero.Level, "endBattle", "endStage" }, seen);
        }

        /// <summary>
        /// A second session opened straight on the server sends raw login, create, choose and chat
        /// messages, and its replies are decoded into received. It chats in the warrior and world
        /// channels; the test expects the mage client to hear only the world line.
        /// </summary>
        [Fact]
        public void ChatLineOfAnotherSessionReachesTheChatListener()
        {
            Connect();
            GuestLogin("device-a");
            int id = Create("Aria");
            Characters.sendChooseCharacter(id);
            Pump();
            List<string> heard = new List<string>();
            Listener<ChatSystemListener>(SystemListenerType.CHAT_SYSTEM_LISTENER).setOnSendPublicChatBc(delegate (ChatCharacter line, string channel)
            {
                heard.Add(channel + ":" + line.getGuildCharacter().getBriefCharacter().getName() + ":" + line.getMessage());
            });

            List<ISFSObject> received = new List<ISFSObject>();
            // Open takes the delivery callback and returns the session. Each reply arrives as
            // bytes and is decoded here.
            Sfs2X.ISFSSession other = server.Open(delegate (byte[] message) { received.Add(SFSObject.NewFromBinaryData(message)); });
            SFSObject login = SFSObject.NewInstance();
            login.PutUtfString("loginType", "guest");
            // Requests are built with the library's LoginRequest and ExtensionRequest types and
            // passed to the session in their binary form.
            other.Receive(new LoginRequest("device-b", "", NetworkConstant.CHAOS_SPHERE_GAME_ZONE, login).Message.ToBinary());
            SFSObject create = SFSObject.NewInstance();
            create.PutUtfString("name", "Brom");
            create.PutUtfString("gender", "male");
            create.PutUtfString("job", "warrior");
            other.Receive(new ExtensionRequest("createCharacter", create).Message.ToBinary());
            // Takes characterId from the params of the last delivered message, which must be the
            // create reply for this to be right.
            int otherId = received[received.Count - 1].GetSFSObject("params").GetInt("characterId");
            SFSObject choose = SFSObject.NewInstance();
            choose.PutInt("characterId", otherId);
            other.Receive(new ExtensionRequest("chooseCharacter", choose).Message.ToBinary());

            foreach (string channel in new[] { "warrior", "world" })
            {
                SFSObject chat = SFSObject.NewInstance();
                chat.PutInt("characterId", otherId);
                chat.PutUtfString("channel", channel);
                chat.PutUtfString("message", "hello " + channel);
                other.Receive(new ExtensionRequest("sendPublicChat", chat).Message.ToBinary());
            }
            // One Pump after both chat lines lets the client receive whatever broadcasts they
            // caused.
            Pump();
            Assert.Equal(new[] { "world:Brom:hello world" }, heard);
        }

        /// <summary>
        /// An empty component, passed as the host object to the file-content calls.
        /// </summary>
        private class Host : MonoBehaviour
        {
        }

        /// <summary>Plays frames while an HTTP fetch runs (at most about ten seconds).</summary>
        private static void Wait(Func<bool> done)
        {
            // 1000 tries of one frame plus a 10 ms sleep give roughly ten seconds. On timeout it
            // returns quietly, and the test's following asserts meet the null values.
            for (int i = 0; i < 1000 && !done(); i++)
            {
                Engine.Step();
                System.Threading.Thread.Sleep(10);
            }
        }

        [Fact]
        public void ContentHostServesTheManifestAndTheTables()
        {
            Connect();
            // StartContentHost returns the base URL the handler fetches from. server.Web is
            // disposed in finally, so the host stops even when an assertion fails.
            string url = server.StartContentHost();
            try
            {
                Host host = new GameObject("host").AddComponent<Host>();
                FileContentSystemHandler files = Handler<FileContentSystemHandler>(SystemHandlerType.FILE_CONTENT_SYSTEM_HANDLER);
                FileContentSystemListener listener = Listener<FileContentSystemListener>(SystemListenerType.FILE_CONTENT_SYSTEM_LISTENER);
                FileContentData manifest = null;
                string text = null;
                listener.setOnGetVersionInfoRs(delegate (bool result, string description, FileContentData data) { manifest = data; });
                listener.setOnUpdateFileContentRs(delegate (bool result, string description, string data) { text = data; });
                files.getVersionInfo(host, url, "android");
                Wait(() => manifest != null);
                string path = Path.Combine(ResourcesPath(), "Load_Resource_Item.xml");
                FileContent item = manifest.getFileContentList().Find(f => f.getName() == "Load_Resource_Item.xml");
                Assert.Equal("android", manifest.getPlatform());
                // The manifest entry is matched by file name; its size must equal the byte length
                // of the same file on disk.
                Assert.Equal(new FileInfo(path).Length, item.getSize());

                files.updateFileContent(host, url, item.getName());
                Wait(() => text != null);
                Assert.Equal(File.ReadAllText(path), text);
            }
            finally
            {
                server.Web.Dispose();
            }
        }

        /// <summary>
        /// With keep-alives answered, 90 seconds of frames pass with no loss. Once AnswerKeepAlive
        /// is false, the same frame budget must end in a lost connection and a logged-out manager.
        /// </summary>
        [Fact]
        public void UnansweredKeepAliveDisconnects()
        {
            Connect();
            string lost = null;
            Listener<CommonSystemListener>(SystemListenerType.COMMON_SYSTEM_LISTENER).setOnConnectionLostRs(delegate (string reason) { lost = reason; });
            GuestLogin("device-a");
            // Frame count for 90 seconds of engine time, for example 4500 frames when FrameTime is
            // 0.02.
            int frames = (int)(90f / Engine.FrameTime);
            for (int i = 0; i < frames; i++) Pump();
            Assert.Null(lost);
            Assert.True(nwMgr.isLoggedIn());

            server.AnswerKeepAlive = false;
            for (int i = 0; i < frames && lost == null; i++) Pump();
            Assert.NotNull(lost);
            Assert.False(nwMgr.isLoggedIn());
        }

        /// <summary>
        /// Kick returns true for the logged-in device id. The reason given to it must reach the
        /// client as the connection-lost reason and leave it disconnected.
        /// </summary>
        [Fact]
        public void KickReachesTheClientAsAConnectionLostWithItsReason()
        {
            Connect();
            string lost = null;
            Listener<CommonSystemListener>(SystemListenerType.COMMON_SYSTEM_LISTENER).setOnConnectionLostRs(delegate (string reason) { lost = reason; });
            GuestLogin("device-a");
            Assert.True(server.Kick("device-a", "ban"));
            Pump();
            Assert.Equal("ban", lost);
            Assert.False(nwMgr.isConnected());
        }
    }
}
