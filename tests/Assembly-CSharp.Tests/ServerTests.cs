using System;
using System.IO;
using com.pelroFen.chaosSphere.client;
using com.pelroFen.chaosSphere.client.messageHandler;
using com.pelroFen.chaosSphere.client.messageHandler.accountSystem;
using com.pelroFen.chaosSphere.client.messageHandler.characterSystem;
using com.pelroFen.chaosSphere.client.messageHandler.commonSystem;
using com.pelroFen.chaosSphere.common.networkObject;
using Sfs2X;
using UnityEngine;
using Xunit;
using Server = GameServer.GameServer;

namespace Tests
{
    /// <summary>The network library against the game server stand-in.</summary>
    public class ServerTests
    {
        private Server server;
        private NetworkManager nwMgr;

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
            Engine.Reset();
            server = new Server(ResourcesPath());
            SmartFox.Server = server;
            nwMgr = NetworkManager.getSingleton();
            nwMgr.initialize(true);
            Handler<CommonSystemHandler>(SystemHandlerType.COMMON_SYSTEM_HANDLER).connect();
            Pump();
        }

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

        private string lastDescription;

        /// <summary>Creates a character on the logged-in account; its id, or -1 with lastDescription set.</summary>
        private int Create(string name)
        {
            int id = 0;
            Listener<CharacterSystemListener>(SystemListenerType.CHARACTER_SYSTEM_LISTENER).setOnCreateCharacterRs(delegate (bool result, string description, int characterId)
            {
                id = result ? characterId : -1;
                lastDescription = description;
            });
            Assert.True(Characters.sendCreateCharacter(name, "female", "mage"));
            Pump();
            return id;
        }

        private void GuestLogin(string deviceId)
        {
            Account.sendGuestLogin(deviceId, false, "", "1.0.0");
            Pump();
            Assert.True(nwMgr.isLoggedIn());
        }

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
            Assert.Equal(Server.START_GOLD, chosen.getGold());
            Assert.Empty(chosen.getInventoryList());
        }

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
        }

        [Fact]
        public void UnansweredKeepAliveDisconnects()
        {
            Connect();
            string lost = null;
            Listener<CommonSystemListener>(SystemListenerType.COMMON_SYSTEM_LISTENER).setOnConnectionLostRs(delegate (string reason) { lost = reason; });
            GuestLogin("device-a");
            int frames = (int)(90f / Engine.FrameTime);
            for (int i = 0; i < frames; i++) Pump();
            Assert.Null(lost);
            Assert.True(nwMgr.isLoggedIn());

            server.AnswerKeepAlive = false;
            for (int i = 0; i < frames && lost == null; i++) Pump();
            Assert.NotNull(lost);
            Assert.False(nwMgr.isLoggedIn());
        }
    }
}
