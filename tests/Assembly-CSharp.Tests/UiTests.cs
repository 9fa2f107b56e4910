using System.Collections.Generic;
using System.IO;
using com.pelroFen.chaosSphere.client;
using Sfs2X;
using UnityEngine;
using Xunit;
using Server = GameServer.GameServer;

using static Tests.SceneObjects;

namespace Tests
{
    /// <summary>The popups, login, update, store and notification classes, through the game's services.</summary>
    public class UiTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so this field only ever holds the server of
        /// the test that is running.
        /// </summary>
        private Server server;

        /// <summary>Runs frames until the condition holds, letting real time pass for HTTP downloads.</summary>
        private static bool Until(System.Func<bool> condition, int seconds)
        {
            // Real time is measured instead of frames because the HTTP downloads progress on their
            // own, not per step; the 2 ms sleep gives them time between frames.
            System.DateTime end = System.DateTime.Now.AddSeconds(seconds);
            while (!condition() && System.DateTime.Now < end)
            {
                Engine.Step();
                System.Threading.Thread.Sleep(2);
            }
            // The condition is checked once more after the loop, so a condition that became true
            // during the last step still counts as success.
            return condition();
        }

        [Fact]
        public void PopupRunsOnlyTheClickedButtonsEventsOnceThenForgetsThem()
        {
            Engine.Reset();
            PopupPanel_Setting popup = Popup();
            List<string> clicked = new List<string>();
            popup.SettingPopup(string.Empty, "Buy?", true, false);
            popup.SettingOKButton_OnClickEvent(() => clicked.Add("ok"));
            popup.SettingCancelButton_OnClickEvent(() => clicked.Add("cancel"));
            popup.PlayTweenScale(true);

            popup.okButton.gameObject.SendMessage("OnClick");
            // The second click must not add another "ok"; a handler runs at most once.
            popup.okButton.gameObject.SendMessage("OnClick");
            popup.SettingPopup(string.Empty, "Done", false, false);
            popup.PlayTweenScale(true);
            // The cancel handler was registered before the first click but must not fire here,
            // which shows that all handlers are dropped once any button has run.
            popup.cancelButton.gameObject.SendMessage("OnClick");

            Assert.Equal(new[] { "ok" }, clicked);
            Assert.False(popup.okButton.gameObject.activeSelf);
        }

        [Fact]
        public void ContentCheckDownloadsEveryChangedTableThenStartsBuildingTheTables()
        {
            Engine.Reset();
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetString("GAME_MODE", "SERVER");
            server = new Server(ServerTests.ResourcesPath());
            SmartFox.Server = server;
            NetworkManager.getSingleton().initialize(true);
            PlayerPrefs.SetString(Game_Update_Manager.HOST_KEY, server.StartContentHost());
            Game_System_Manager system = Make<Game_System_Manager>("Game_System_Manager");
            Make<FileContentSystem_Service>("Game_Service_Manager/FileContent");
            Game_Update_Manager update = Make<Game_Update_Manager>("Game_Update_Manager");

            Assert.True(Until(() => update.IsLoadComplete() && !update.IsLoadingFile(), 30));

            string shipped = File.ReadAllText(Path.Combine(ServerTests.ResourcesPath(), "Load_Resource_Item.xml"));
            // A downloaded table is stored in PlayerPrefs under its file name without the
            // extension, with exactly the shipped file's text.
            Assert.Equal(shipped, PlayerPrefs.GetString("Load_Resource_Item"));
            Assert.Equal(update.Get_LoadAllFileAmount(), update.Get_LoadedFileAmount());
            // One more frame lets the system manager start building from the loaded tables; a
            // loading count above -1 shows that it has started.
            Engine.Step();
            Assert.True(system.Get_LoadingCount() > -1);
            server.Web.Dispose();
        }

        [Fact]
        public void CashPackPurchaseEndsUnpaidUnlessTheStoreTakesThePayment()
        {
            Engine.Reset();
            CompleteProject.Monetize_Manager store = Make<CompleteProject.Monetize_Manager>("Game_System_Manager");
            ItemPack pack = new ItemPack();
            pack._productId = "diamond_pack_1";
            store.InitailizeValue(new List<ItemPack> { pack });
            Engine.Step();

            store.BuyConsumable("diamond_pack_1");
            // The purchase result only arrives on the next frame, so the status is still empty
            // right after the call.
            Assert.Equal(string.Empty, store.purchaseStatus);
            Engine.Step();

            // With payments refused, the purchase ends as "fail" and no receipt id is recorded.
            Assert.Equal("fail", store.purchaseStatus);
            Assert.Equal(string.Empty, store.receiptId);

            // Only a test lets a payment through: then the receipt is what the server is sent.
            UnityEngine.Purchasing.UnityPurchasing.AcceptPayments = true;
            // AcceptPayments is static, so it is reset in finally, and later tests see refused
            // payments even if this purchase throws.
            try
            {
                store.BuyConsumable("diamond_pack_1");
                Engine.Step();
            }
            finally
            {
                UnityEngine.Purchasing.UnityPurchasing.AcceptPayments = false;
            }
            Assert.Equal("success", store.purchaseStatus);
            Assert.Contains("diamond_pack_1", store.receiptId);
        }

        /// <summary>The first scene's network side: the services under Game_Service_Manager, connected to the server stand-in.</summary>
        private void Connect()
        {
            Engine.Reset();
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetString("GAME_MODE", "SERVER");
            server = new Server(ServerTests.ResourcesPath());
            // Setting SmartFox.Server routes the client's connection to the in-process server.
            SmartFox.Server = server;
            NetworkManager.getSingleton().initialize(true);
            Make<TutorialController>("Game_System_Manager");
            UserDataManager users = Make<UserDataManager>("Game_System_Manager/UserDataManager");
            Make<CharacterManager>("Game_System_Manager/CharacterManager");
            Make<Game_Notification_Manager>("Game_Notification");
            Make<UILabel>("Game_Notification/Announce_Label");
            Popup();
            Make<MainSystem_Service>("Game_Service_Manager");
            // The login service does not find the user data manager by itself, so it is assigned
            // here.
            Make<AccountSystem_Login_Service>("Game_Service_Manager/Account").userDataManager = users;
            Make<AccountSystem_Register_Service>("Game_Service_Manager/Account");
            Make<NotificationSystem_Service>("Game_Service_Manager/Notification").gameNotiManager = GameObject.Find("Game_Notification").GetComponent<Game_Notification_Manager>();
            Assert.True(Engine.RunUntil(() => NetworkManager.getSingleton().isConnected(), 100));
        }

        [Fact]
        public void GuestLoginFromTheLoginPopupLogsInThroughTheLoginService()
        {
            Connect();
            Login_Extra login = Make<Login_Extra>("Login_Popup");
            Engine.Step();

            login.OnClickGuestLogin();

            Assert.True(Engine.RunUntil(() => PlayerPrefs.GetString("PlayerStatus") == "online", 200));
            Assert.Equal("guest", PlayerPrefs.GetString("LoginType"));
            // Guest login creates a device id and stores it.
            Assert.NotEqual(string.Empty, PlayerPrefs.GetString("DeviceId"));
        }

        [Fact]
        public void RegisteringFromTheLoginPopupLogsTheNewAccountIn()
        {
            Connect();
            Login_Extra login = LoginPopup();
            Engine.Step();
            login.registerUsernameInput.value = "hero42";
            login.registerPasswordInput.value = "secret42";
            login.registerEmailInput.value = "hero42@example.com";

            login.OnClickRegister();

            Assert.True(Engine.RunUntil(() => PlayerPrefs.GetString("PlayerStatus") == "online", 400));
            // An account made through registration logs in with the "im" login type.
            Assert.Equal("im", PlayerPrefs.GetString("LoginType"));
            Assert.Equal("hero42", PlayerPrefs.GetString("Username"));
        }

        [Fact]
        public void RefusedLoginShowsTheServerMessageThatNotificationPopupMessagePicksAndLetsThePlayerTryAgain()
        {
            Connect();
            // The popup shows the localized text for the key the server returns, so the test loads
            // a dictionary with that key.
            Localization.LoadDictionatyWithBundle(new TextAsset("KEY,ENGLISH,THAI\r\nlabel_msg_invaliduser,Wrong ID or password,x\r\n"));
            Localization.language = "ENGLISH";
            Login_Extra login = Make<Login_Extra>("Login_Popup");
            PopupPanel_Setting popup = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Engine.Step();

            login.SetImData("nobody1", "secret");
            login.Call_ImlLogin_Service();
            Assert.True(Engine.RunUntil(() => popup.isShow, 200));

            Assert.Equal("Wrong ID or password", popup.GetMessage());
            // A refused login leaves LoginType unset.
            Assert.Equal(string.Empty, PlayerPrefs.GetString("LoginType"));
            // The popup's close button hides it; the login service has let the popup log in again.
            popup.transform.Find("Cancel_Button").gameObject.SendMessage("OnClick");
            Assert.False(popup.isShow);
            // The popup appearing a second time shows that the login can be retried after the
            // popup is closed.
            login.Call_ImlLogin_Service();
            Assert.True(Engine.RunUntil(() => popup.isShow, 200));
        }

        [Fact]
        public void ServerAnnouncementsRunInTheTickerOneAfterAnother()
        {
            Connect();
            Login_Extra login = Make<Login_Extra>("Login_Popup");
            Game_Notification_Manager ticker = GameObject.Find("Game_Notification").GetComponent<Game_Notification_Manager>();
            ticker.announceLabel = GameObject.Find("Game_Notification/Announce_Label").GetComponent<UILabel>();
            Engine.Step();
            login.OnClickGuestLogin();
            Assert.True(Engine.RunUntil(() => PlayerPrefs.GetString("PlayerStatus") == "online", 200));

            server.Announce("Maintenance at six");
            server.Announce("Double drops tonight");

            Assert.True(Engine.RunUntil(() => ticker.announceLabel.text == "Maintenance at six", 50));
            // Both announcements are counted while the first is on screen, so the count includes
            // the one being shown.
            Assert.Equal(2, ticker.Get_AnnounceCount());
            // The larger frame budget covers the time the first announcement stays up before the
            // ticker moves to the next one.
            Assert.True(Engine.RunUntil(() => ticker.announceLabel.text == "Double drops tonight", 2000));
        }

        [Fact]
        public void PublicChatComesBackToTheChatPanelAndCountsOnTheBadgeWhileTheChatIsHidden()
        {
            Connect();
            Make<ChatSystem_Service>("Game_Service_Manager/Chat");
            Make<FriendSystem_Service>("Game_Service_Manager/Friend");
            Login_Extra login = Make<Login_Extra>("Login_Popup");
            Chat_Controller chat = Make<Chat_Controller>("Chat/Chat_Panel");
            chat.chatInput = Make<UIInput>("Chat/Chat_Panel/Input");
            Engine.Step();
            login.OnClickGuestLogin();
            Assert.True(Engine.RunUntil(() => PlayerPrefs.GetString("PlayerStatus") == "online", 200));
            // A character of this account is in play (made and chosen straight through the handler).
            NetworkManager network = NetworkManager.getSingleton();
            var characters = (com.pelroFen.chaosSphere.client.messageHandler.characterSystem.CharacterSystemHandler)network.getSystemHandler(com.pelroFen.chaosSphere.client.messageHandler.SystemHandlerType.CHARACTER_SYSTEM_HANDLER);
            var characterListener = (com.pelroFen.chaosSphere.client.messageHandler.characterSystem.CharacterSystemListener)network.getSystemListener(com.pelroFen.chaosSphere.client.messageHandler.SystemListenerType.CHARACTER_SYSTEM_LISTENER);
            // Ids start at 0, so any positive id means the create response has arrived.
            int id = 0;
            characterListener.setOnCreateCharacterRs(delegate (bool result, string description, int characterId) { id = characterId; });
            characters.sendCreateCharacter("Aria", "female", "mage");
            Assert.True(Engine.RunUntil(() => id > 0, 100));
            // An empty listener is enough; the choice is only confirmed to the client's character
            // manager below.
            characterListener.setOnChooseCharacterRs(delegate (bool result, string description, com.pelroFen.chaosSphere.common.networkObject.FullCharacterData character, int power) { });
            characters.sendChooseCharacter(id);
            Engine.Run(5);
            GameObject.Find("Game_System_Manager/CharacterManager").GetComponent<CharacterManager>().createAndAddPlayerCharacterToListWithCharacterId(id.ToString());
            UILabel badge = Make<UILabel>("UI_Root/Chat_Button/Noti");
            chat.SetNotiObject(badge);
            // While the chat is hidden, incoming messages are counted on the badge; showing the
            // chat hides the badge again.
            chat.SetIsShowChat(false);

            chat.chatInput.value = "Hello all";
            chat.OnClickSend();

            Assert.True(Engine.RunUntil(() => chat.Get_ChatList("world").Count == 1, 100));
            Assert.Equal("Hello all", chat.Get_ChatList("world")[0].getMessage());
            Assert.Equal(string.Empty, chat.chatInput.value);
            Assert.Equal("1", badge.text);
            Assert.True(badge.gameObject.activeSelf);
            chat.SetIsShowChat(true);
            Assert.False(badge.gameObject.activeSelf);
        }

        [Fact]
        public void OpeningTheGiftBoxAsksTheServerAgainAndShowsItsList()
        {
            Connect();
            Make<GiftSystem_Service>("Game_Service_Manager/Gift");
            Login_Extra login = Make<Login_Extra>("Login_Popup");
            GiftboxUIController giftbox = Make<GiftboxUIController>("UI_Root/Camera/Anchor/Home_Panel/Inbox_Panel");
            Engine.Step();
            login.OnClickGuestLogin();
            Assert.True(Engine.RunUntil(() => PlayerPrefs.GetString("PlayerStatus") == "online", 200));
            UserDataManager users = GameObject.Find("Game_System_Manager/UserDataManager").GetComponent<UserDataManager>();

            giftbox.OpenGiftbox();

            Assert.True(Engine.RunUntil(() => giftbox.Get_FinishUpdateItemInList(), 200));
            // Opening the gift box clears the account's resetGiftbox flag, and a new guest has no
            // gifts.
            Assert.False(users.GetCurrentUserData().resetGiftbox);
            Assert.Empty(giftbox.Get_GiftList());
        }
    }
}
