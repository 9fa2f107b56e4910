using System.Collections.Generic;
using System.Linq;
using com.pelroFen.chaosSphere.client;
using com.pelroFen.chaosSphere.client.messageHandler;
using com.pelroFen.chaosSphere.client.messageHandler.characterSystem;
using com.pelroFen.chaosSphere.common.networkObject;
using GameServer;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Server = GameServer.GameServer;

using static Tests.SceneObjects;

namespace Tests
{
    /// <summary>Gifts, codes, daily logins, quests and the social features, from the Player's start.</summary>
    public class GiftQuestAndSocialTests
    {
        /// <summary>
        /// Set by Play, so every helper that reads server state needs Play to have run first in the
        /// test.
        /// </summary>
        private Server server;

        private static CharacterManager Characters
        {
            get { return GameStart.Manager<CharacterManager>(); }
        }

        private static PlayerCharacter Me
        {
            get { return Characters.GetCurrentPlayerCharacter(); }
        }

        /// <summary>
        /// Fails the test when the condition doesn't hold within the frame budget, which is 300
        /// frames unless one is given.
        /// </summary>
        private static void Until(System.Func<bool> condition, int frames = 300)
        {
            Assert.True(Engine.RunUntil(condition, frames));
        }

        /// <summary>
        /// The Player's start, a guest login through the login service (to Class_select), and a new
        /// character made through the handler and chosen through the character service.
        /// </summary>
        private void Play(string name = "Aria", string job = "mage")
        {
            // Reset comes before Boot so the new server and scene start on a reset engine, not on
            // an earlier test's state.
            Engine.Reset();
            server = GameStart.Boot(false);
            // The device id carries the character name, so each name used gets a guest account of
            // its own.
            GameStart.Service<AccountSystem_Login_Service>().OnClickGuestLoginButton("device-" + name);
            Until(() => SceneManager.GetActiveScene().name == "Class_select");
            // The scene's own popup (the first scene's went with it).
            Make<UILabel>("Camera/Message_Popup_Panel/Title_Label");
            Make<UILabel>("Camera/Message_Popup_Panel/Message_Label");
            Make<UIButton>("Camera/Message_Popup_Panel/OK_Button");
            Make<UIButton>("Camera/Message_Popup_Panel/Cancel_Button");
            Make<PopupPanel_Setting>("Camera/Message_Popup_Panel");
            NetworkManager network = NetworkManager.getSingleton();
            var handler = (CharacterSystemHandler)network.getSystemHandler(SystemHandlerType.CHARACTER_SYSTEM_HANDLER);
            var listener = (CharacterSystemListener)network.getSystemListener(SystemListenerType.CHARACTER_SYSTEM_LISTENER);
            int id = 0;
            // The reply comes during later frames. The captured id is what the wait below polls,
            // and 0 means no reply yet.
            listener.setOnCreateCharacterRs(delegate (bool result, string description, int characterId) { id = characterId; });
            handler.sendCreateCharacter(name, "female", job);
            // Only a positive id counts as created. A refused creation leaves 0, and the wait
            // fails the test.
            Until(() => id > 0);
            CharacterSystem_Service service = GameStart.Service<CharacterSystem_Service>();
            service.initialize();
            // The character is in the manager's list by id before it is chosen, so the choose
            // reply finds it there.
            Characters.createAndAddPlayerCharacterToListWithCharacterId(id.ToString());
            PlayerPrefs.SetInt("ReconnectCheck", 1);
            service.sendChooseCharacter(id);
            // The name is checked as well as the index, so the wait ends only when the chosen
            // character is this one.
            Until(() => Characters.characterIndex >= 0 && Me._name == name);
        }

        /// <summary>Another player on the server: an account with one chosen character, through a session of its own.</summary>
        private readonly Dictionary<int, ISFSSession> others = new Dictionary<int, ISFSSession>();

        /// <summary>Another player's request, through that player's session.</summary>
        private void Send(Hero hero, string cmd, SFSObject parameters)
        {
            // Only heroes made through Other have a session here. Any other hero makes the lookup
            // throw KeyNotFoundException.
            others[hero.Id].Receive(new ExtensionRequest(cmd, parameters).Message.ToBinary());
        }

        private Hero Other(string name, string job = "warrior")
        {
            // Replies to this session are dropped. The other player is seen only through the
            // server's state and is driven only by its requests.
            ISFSSession session = server.Open(bytes => { });
            SFSObject login = SFSObject.NewInstance();
            login.PutUtfString("loginType", "guest");
            // This is the same guest login and device id scheme as the Player's own, fed as raw
            // bytes into the session.
            session.Receive(new LoginRequest("device-" + name, "", NetworkConstant.CHAOS_SPHERE_GAME_ZONE, login).Message.ToBinary());
            SFSObject create = SFSObject.NewInstance();
            create.PutUtfString("name", name);
            create.PutUtfString("gender", "male");
            create.PutUtfString("job", job);
            session.Receive(new ExtensionRequest("createCharacter", create).Message.ToBinary());
            // The hero is found by name across all accounts, so names must differ within a test.
            // First throws if the character wasn't created.
            Hero hero = server.Accounts.SelectMany(a => a.Heroes).First(h => h.Name == name);
            SFSObject choose = SFSObject.NewInstance();
            choose.PutInt("characterId", hero.Id);
            session.Receive(new ExtensionRequest("chooseCharacter", choose).Message.ToBinary());
            // Keyed by hero id so that Send reaches this player's session later.
            others[hero.Id] = session;
            return hero;
        }

        private Account MyAccount
        {
            // Me._id is a string, so the server's int ids are compared as text.
            get { return server.Accounts.First(a => a.Heroes.Any(h => h.Id.ToString() == Me._id)); }
        }

        private static PopupPanel_Setting Popup
        {
            // Looked up by path on each read, so this is the popup Play built on Class_select.
            get { return GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>(); }
        }

        [Fact]
        public void TakingAGiftFromTheGiftBoxCreditsItAndRemovesItsRow()
        {
            Play();
            GiftboxUIController giftbox = Make<GiftboxUIController>("UI_Root/Camera/Anchor/Home_Panel/Inbox_Panel");
            // The 700 is the amount the gold check below expects to be credited. The gift lasts
            // three days past the server's now.
            MyAccount.Gifts.Add(new Gift(900001, 0, "admin", 0, 700, 0, 0, 0, Server.Time(server.Now.AddDays(3)), 0));
            // Read before the box opens, so the check compares against the gold held before taking
            // the gift.
            int gold = int.Parse(Me._gold);
            // One frame lets the giftbox's own start run before it is opened.
            Engine.Step();
            giftbox.OpenGiftbox();
            Until(() => giftbox.Get_FinishUpdateItemInList());
            Assert.Single(giftbox.Get_GiftList());

            giftbox.TakeGift(giftbox.Get_GiftList()[0]);

            // The row leaving the list marks the server's reply. Gold and the server's gift list
            // are only checked after it.
            Until(() => giftbox.Get_GiftList().Count == 0);
            Assert.Equal(gold + 700, int.Parse(Me._gold));
            Assert.Empty(MyAccount.Gifts);
        }
    
        /// <summary>The home panel's currency tabs and inbox button that a reward refreshes.</summary>
        private static void HomeTabs()
        {
            // Ends in a slash because each path below is appended to it directly.
            string top = "UI_Root/Camera/Anchor/Home_Panel/Left_Anchor/Top_Panel/";
            Make<UILabel>(top + "Energy_Tab/Label");
            Make<UILabel>(top + "Energy_Tab/Time_Frame/Time_Label");
            Make<ShowEnergyTime>(top + "Energy_Tab/Time_Frame/Time_Label");
            // type picks the currency the tab shows, as the tab names pair them: 2 is energy, 1
            // money, 0 diamond.
            Make<ShowMoneyAndDiamond>(top + "Energy_Tab").type = 2;
            Make<UILabel>(top + "Money_Tab/Label");
            Make<ShowMoneyAndDiamond>(top + "Money_Tab").type = 1;
            Make<UILabel>(top + "Diamond_Tab/Label");
            Make<ShowMoneyAndDiamond>(top + "Diamond_Tab").type = 0;
            // The badge label is handed to the inbox icon. The item code test reads its text as
            // the gift count.
            Make<GiftboxNotificationIcon>("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Right_Panel/Button_Inbox").giftboxNoti = Make<UILabel>("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Right_Panel/Button_Inbox/Noti/Label");
        }

        /// <summary>A reward panel (QuestRewardUIController) with the reward slot prefab the project ships.</summary>
        private static QuestRewardUIController RewardPanel(string path)
        {
            Make<Atlas_ItemIcon_Controller>("Camera");
            QuestRewardUIController panel = Make<QuestRewardUIController>(path);
            GameObject slot = new GameObject("RewardItemInList");
            slot.AddComponent<UISprite>();
            new GameObject("Label").AddComponent<UILabel>().transform.parent = slot.transform;
            slot.AddComponent<RewardDetailSetting>();
            Engine.Step();
            // REWARDSLOT is non-public, so reflection does what the inspector would. A renamed
            // field makes GetField return null, and SetValue then throws.
            typeof(QuestRewardUIController).GetField("REWARDSLOT", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(panel, slot);
            return panel;
        }

        [Fact]
        public void AnOpenItemCodeSystemShowsTheCodeButtonAndACodeGivesItsRewardToTheGiftBoxOnce()
        {
            Play();
            Option_Controller option = Make<Option_Controller>("UI_Root/Camera/Anchor/Option_Panel");
            option.ACCOUNT_Panel = Make<Transform>("UI_Root/Camera/Anchor/Option_Panel/Account").gameObject;
            GameObject codeButton = Make<Transform>("UI_Root/Camera/Anchor/Option_Panel/Account/Itemcode").gameObject;
            // Starts hidden, so an active button below can only come from CheckItemCodeButton.
            codeButton.SetActive(false);
            HomeTabs();
            ItemCodeUIController codes = Make<ItemCodeUIController>("UI_Root/Camera/Anchor/ItemCode_Panel");
            codes.itemCodeInput = Make<UIInput>("UI_Root/Camera/Anchor/ItemCode_Panel/Input");
            RewardPanel("UI_Root/Camera/Anchor/ItemCode_Panel/Reward_Panel");
            // One frame for the new components' starts before any request is sent.
            Engine.Step();

            option.CheckItemCodeButton();
            Until(() => codeButton.activeSelf);

            codes.ClaimRewardFromItemCode("WELCOME14");
            // Exactly one gift in the user data marks the code's reward reaching the gift box.
            Until(() => GameStart.Manager<UserDataManager>().GetCurrentUserData()._giftList.Count == 1);
            GameObject slot = GameObject.Find("UI_Root/Camera/Anchor/ItemCode_Panel/Reward_Panel/RewardSlot0-gold");
            Assert.NotNull(slot);
            Assert.EndsWith(" x1000", slot.transform.Find("Label").GetComponent<UILabel>().text);
            // The inbox badge counts that single gift.
            Assert.Equal("1", GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Right_Panel/Button_Inbox/Noti/Label").GetComponent<UILabel>().text);

            // The same code again is refused with the server's message.
            codes.ClaimRewardFromItemCode("WELCOME14");
            Until(() => Popup.isShow);
            Assert.Equal(Notification_Popup_Message.CheckMessage("alreadyClaimed"), Popup.GetMessage());
            // The server still holds one gift: the refused second claim added nothing.
            Assert.Single(MyAccount.Gifts);
        }
    
        /// <summary>What the inspector sets on a script's serialized private field.</summary>
        private static void Inspector(object target, string field, object value)
        {
            // Both public and non-public flags are passed, so this works for serialized private
            // fields and public ones alike. An unknown name leaves GetField null, and SetValue
            // throws.
            target.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).SetValue(target, value);
        }

        /// <summary>The home panel's daily login chest panel (Daily_Login_Controller), opened.</summary>
        private static Daily_Login_Controller DailyChest()
        {
            Make<Atlas_ItemIcon_Controller>("MainCamera");
            string path = "UI_Root/Camera/Anchor/Home_Panel/Daily_Login_Panel";
            GameObject panel = Make<Transform>(path).gameObject;
            // Unity defers Awake and OnEnable of components added to an inactive object until it
            // is activated. Keeping the panel off while its fields are filled means the controller
            // starts with everything set.
            panel.SetActive(false);
            Daily_Login_Controller daily = panel.AddComponent<Daily_Login_Controller>();
            // Three chests, indexed 0 to 2. The loop below fills each chest's collider, button and
            // sprites.
            daily.boxList = new UISprite[3];
            for (int i = 0; i < 3; i++)
            {
                Make<BoxCollider>(path + "/Box" + i);
                Make<UIButton>(path + "/Box" + i);
                Make<UISprite>(path + "/Box" + i);
                daily.boxList[i] = Make<UISprite>(path + "/Box" + i + "/Sprite");
            }
            daily.Reward_Rank = Make<UISprite>(path + "/Reward_Rank");
            daily.Reward_Item = Make<UISprite>(path + "/Reward_Rank/Reward_Item");
            Make<BoxCollider>(path + "/Name_Frame");
            Make<UISprite>(path + "/Name_Frame");
            daily.Item_Name = Make<UILabel>(path + "/Name_Frame/Item_Name");
            daily.Days = Make<UILabel>(path + "/Days");
            // This makes the next panel, Daily_Login2_Panel, under Home_Panel. The chest test
            // waits for that object to appear.
            Instantiate_Object_Child next = panel.AddComponent<Instantiate_Object_Child>();
            next.Object_to_create = new GameObject("Daily_Login2_Template");
            next.Parent_Object = Make<Transform>("UI_Root/Camera/Anchor/Home_Panel").gameObject;
            next.Object_Name = "Daily_Login2_Panel";
            panel.SetActive(true);
            return daily;
        }

        [Fact]
        public void TheDailyLoginChestShowsTodaysRewardAndThePickedChestPutsItInTheGiftBox()
        {
            Play();
            Daily_Login_Controller daily = DailyChest();

            // Empty text means today's reward hasn't arrived from the server yet.
            Until(() => daily.Item_Name.text != "");
            Assert.Equal("Gold x 300", daily.Item_Name.text);
            Assert.Equal("Item_chest_common", daily.boxList[2].spriteName);
            // Item_Name's parent is the name frame. Its collider is off at this point.
            Assert.False(daily.Item_Name.parent.GetComponent<Collider>().enabled);
            // Passes the chest object (the sprite's parent) of the second of the three chests.
            daily.Click_On_Treasure(daily.boxList[1].transform.parent.gameObject);
            // A hundred frames pass after the pick before the reward is asked for.
            Engine.Run(100);
            daily.GetReward();

            // The next panel appearing marks the reward reply, and the gift then sits in the user
            // data.
            Until(() => GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Daily_Login2_Panel") != null);
            Gift gift = GameStart.Manager<UserDataManager>().GetCurrentUserData()._giftList.Single();
            Assert.Equal(300, gift.getGold());
            // Unity's overloaded == makes a destroyed component equal null, so this waits up to
            // 1000 frames for the controller to be destroyed.
            Until(() => daily == null, 1000);
        }
    
        [Fact]
        public void TheLoginCalendarClaimsTodaysGiftByItselfAndMarksTheDaysUpToToday()
        {
            Play();
            Make<Atlas_ItemIcon_Controller>("MainCamera");
            string path = "UI_Root/Camera/Anchor/Home_Panel/Daily_Login2_Panel";
            GameObject panel = Make<Transform>(path).gameObject;
            // Kept inactive while the fields are set, so the calendar starts only once everything
            // below is in place.
            panel.SetActive(false);
            Daily_Login2_Controller calendar = panel.AddComponent<Daily_Login2_Controller>();
            GameObject slot = new GameObject("DailySlot");
            DailyLoginSlotDetail detail = slot.AddComponent<DailyLoginSlotDetail>();
            // Each child is named after the field it fills, and the field gets the child's sprite
            // or label.
            foreach (string sprite in new[] { "itemIcon", "itemFrame", "collectedIcon" })
            {
                GameObject child = new GameObject(sprite);
                child.transform.parent = slot.transform;
                Inspector(detail, sprite, child.AddComponent<UISprite>());
            }
            foreach (string label in new[] { "dayLabel", "amountLabel" })
            {
                GameObject child = new GameObject(label);
                child.transform.parent = slot.transform;
                Inspector(detail, label, child.AddComponent<UILabel>());
            }
            Inspector(calendar, "DAILYSLOT", slot);
            Inspector(calendar, "closeCollider", Make<BoxCollider>(path + "/Close"));
            Inspector(calendar, "getRewardItemFrame", Make<UISprite>(path + "/Gift_Frame"));
            Inspector(calendar, "getRewardItemIcon", Make<UISprite>(path + "/Gift_Frame/Icon"));
            Inspector(calendar, "getRewardItemNameFrame", Make<UISprite>(path + "/Name_Frame"));
            Inspector(calendar, "getRewardItemName", Make<UILabel>(path + "/Name_Frame/Name"));
            Inspector(calendar, "startUseDate", "2020-01-01");
            Inspector(calendar, "maxIcon", 3);
            Inspector(calendar, "maxIconInRow", 7);
            Inspector(calendar, "maxRow", 2);
            Inspector(calendar, "size", 1f);
            panel.SetActive(true);

            // The service's flag marks the daily login reply being handled.
            Until(() => GameStart.Service<DailyLogInSystem_Service>().GetFinishDailyLogin());
            Assert.EndsWith(" x500", Make<UILabel>(path + "/Name_Frame/Name").text);
            Assert.True(Make<BoxCollider>(path + "/Close").enabled);
            // A collected mark shows at full alpha. RewardSlot0-1 is collected and RewardSlot1-2
            // is not.
            Assert.Equal(1f, Make<UISprite>(path + "/RewardSlot0-1/collectedIcon").alpha);
            Assert.Equal(0f, Make<UISprite>(path + "/RewardSlot1-2/collectedIcon").alpha);
            Assert.Equal("x5", Make<UILabel>(path + "/RewardSlot1-2/amountLabel").text);
            // The 500 gold is the only gift, so the calendar claimed today's gift with no tap.
            Assert.Equal(500, GameStart.Manager<UserDataManager>().GetCurrentUserData()._giftList.Single().getGold());
        }

        [Fact]
        public void ARunningPlutusPackShowsTodayOnItsPanelAndClaimingItGivesThatDaysGifts()
        {
            Play();
            Account account = MyAccount;
            account.PlutusPackId = 301;
            account.PlutusDayCount = 0;
            // With a claim day of yesterday, today's claim is due. The day count goes from 0 to 1
            // below.
            account.PlutusClaimedDay = server.Now.AddDays(-1);
            Daily_Login_Controller daily = DailyChest();
            Until(() => daily.Item_Name.text != "");
            // The chest's daily login reply also decides whether the Plutus panel shows.
            Assert.True(GameStart.Service<DailyLogInSystem_Service>().GetShowPlutus());

            string path = "UI_Root/Camera/Anchor/Home_Panel/Plutus_Daily_Panel";
            GameObject panel = Make<Transform>(path).gameObject;
            panel.SetActive(false);
            PlutusLoginController plutus = panel.AddComponent<PlutusLoginController>();
            // Fourteen day buttons, named with two digits (01 to 14).
            for (int i = 1; i <= 14; i++)
            {
                string day = path + "/Item_List_day_" + i.ToString("00");
                Make<UIButton>(day);
                Make<UISprite>(day + "/Sprite");
                Make<UILabel>(day + "/DayLabel");
                Make<UILabel>(day + "/WordLabel");
            }
            plutus.giftParticle = Make<Transform>(path + "/Gift_Particle").gameObject;
            Make<UILabel>(path + "/Reward_Panel/Close_Button/Label");
            panel.SetActive(true);
            // Given after activation, since RewardPanel itself runs a frame.
            plutus.rewardUIController = RewardPanel(path + "/Reward_Panel");
            Assert.Equal("Plutus_Daily02", Make<UISprite>(path + "/Item_List_day_01/Sprite").spriteName);
            Assert.True(plutus.giftParticle.activeSelf);

            // SendMessage("OnClick") calls the OnClick of every script on the button, as a tap
            // would.
            Make<UIButton>(path + "/Item_List_day_02").gameObject.SendMessage("OnClick");

            Until(() => GameObject.Find(path + "/Reward_Panel/RewardSlot0-gem") != null);
            Assert.EndsWith(" x10", GameObject.Find(path + "/Reward_Panel/RewardSlot0-gem/Label").GetComponent<UILabel>().text);
            Assert.Equal("Plutus_Daily02", Make<UISprite>(path + "/Item_List_day_02/Sprite").spriteName);
            Assert.Contains(GameStart.Manager<UserDataManager>().GetCurrentUserData()._giftList, g => g.getGem() == 10 && g.getItemId() == 6000100);
            // A single claim moves the server's day count from 0 to 1.
            Assert.Equal(1, account.PlutusDayCount);

            // Every later day of the fourteen shows its gifts when tapped.
            for (int day = 3; day <= 14; day++)
            {
                Make<UIButton>(path + "/Item_List_day_" + day.ToString("00")).gameObject.SendMessage("OnClick");
                // Days 3 to 13 show 500 gold in their first slot. Day 14 shows 30 gems.
                Assert.EndsWith(day < 14 ? " x500" : " x30", GameObject.Find(path + "/Reward_Panel/RewardSlot0-" + (day < 14 ? "gold" : "gem") + "/Label").GetComponent<UILabel>().text);
            }
            Assert.NotNull(GameObject.Find(path + "/Reward_Panel/RewardSlot1-9000100"));
        }
    
        private Hero MyHero
        {
            get { return server.Accounts.SelectMany(a => a.Heroes).First(h => h.Id.ToString() == Me._id); }
        }

        [Fact]
        public void AQuestThatBecomesClaimableIsAnnouncedAndClaimingItFromTheQuestTabGivesItsReward()
        {
            Play();
            QuestNotificationController notice = GameObject.Find("Game_Notification").GetComponent<QuestNotificationController>();
            notice.questLabel = Make<UILabel>("Game_Notification/Quest_Panel/Label");
            Quest_Tab_Controller tab = Make<Quest_Tab_Controller>("UI_Root/Camera/Anchor/Home_Panel/Quest_Panel");
            Engine.Step();
            // false opens the quest list. The achievement test passes true.
            tab.OpenQuestTab(false);
            // Three quests, all in progress, before anything is cleared.
            Until(() => tab.Get_QuestList().Count == 3);
            Assert.All(tab.Get_QuestList(), q => Assert.Equal("in_progress", q.getStatus()));

            // The first stage is cleared: the next reply is followed by the claimable push.
            MyHero.Cleared.Add(2010100);
            // The next quest request sees the clear, and the server follows its reply with the
            // claimable push.
            tab.OpenQuestTab(false);
            Until(() => notice.questLabel.text != "");
            Assert.EndsWith(GameWordingUtility.Get_NormalLocalize("quest_name_clear_201"), notice.questLabel.text);
            // Asked again to read quest 701 as complete.
            tab.OpenQuestTab(false);
            Until(() => tab.Get_QuestList().Exists(q => q.getQuestId() == 701 && q.getStatus() == "complete"));

            tab.ClaimQuest(701);

            Until(() => tab.Get_QuestList().Exists(q => q.getQuestId() == 701 && q.getStatus() == "claimed"));
            Assert.Equal("50", Me._exp);
            // Sorted, so the check doesn't depend on the order the gifts arrive in.
            Assert.Equal(new[] { 1000100, 2000100 }, GameStart.Manager<UserDataManager>().GetCurrentUserData()._giftList.Select(g => g.getItemId()).OrderBy(x => x));
            // Claimed once: a second claim is refused with the server's message.
            tab.ClaimQuest(701);
            Until(() => Popup.isShow);
            Assert.Equal(Notification_Popup_Message.CheckMessage("noCompletedQuest"), Popup.GetMessage());
        }
    
        /// <summary>The friend panel of the home panel, with its tabs and the FriendSlot row prefab it loads.</summary>
        internal static FriendUIController FriendPanel()
        {
            Make<UILabel>("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Right_Panel/Button_Friend/Notice/Label");
            string path = "UI_Root/Camera/Anchor/Home_Panel/Friend_Panel";
            GameObject panel = Make<Transform>(path).gameObject;
            // Kept inactive until the tabs are built, so the controller starts with them in place.
            panel.SetActive(false);
            Make<UILabel>(path + "/Header/FriendAmount");
            foreach (string tab in new[] { "FriendList", "FriendAdd", "FriendRequest" })
            {
                Make<UIPanel>(path + "/" + tab + "_Panel/Scroll View");
                Make<UIScrollView>(path + "/" + tab + "_Panel/Scroll View");
                Make<UIGrid>(path + "/" + tab + "_Panel/Scroll View");
            }
            Make<Transform>(path + "/BackupList");
            Make<UILabel>(path + "/Ranking_Button_Panel/Request/Notice/Label");
            FriendUIController friends = panel.AddComponent<FriendUIController>();

            // Resources.Load returns the project asset itself, and components added to it stay for
            // the rest of the run. The null check keeps a later test from adding a second
            // FriendDetailSetting.
            GameObject slot = (GameObject)Resources.Load("Prefabs/UI/FriendSlot", typeof(GameObject));
            if (slot.GetComponent<FriendDetailSetting>() == null)
            {
                FriendDetailSetting row = slot.AddComponent<FriendDetailSetting>();
                row.friendNameText = Child<UILabel>(slot, "Name");
                row.friendLevelText = Child<UILabel>(slot, "Level");
                row.friendActiveTimeText = Child<UILabel>(slot, "Active");
                row.friendSprite = Child<UISprite>(slot, "Icon");
                row.visitButton = Child<UIButton>(slot, "Visit");
                row.firstButton = Child<UIButton>(slot, "First");
                row.secondButton = Child<UIButton>(slot, "Second");
                row.firstButtonText = Child<UILabel>(row.firstButton.gameObject, "Label");
                row.secondButtonText = Child<UILabel>(row.secondButton.gameObject, "Label");
            }
            panel.SetActive(true);
            return friends;
        }

        internal static FriendDetailSetting Row(FriendUIController friends, string tab, int index)
        {
            Transform grid = friends.transform.Find(tab + "_Panel/Scroll View");
            // Null while the tab has no row at that index, which the waits poll for.
            return index < grid.childCount ? grid.GetChild(index).GetComponent<FriendDetailSetting>() : null;
        }

        internal static void Click(UIButton button)
        {
            // Runs the button's onClick delegates directly, with no touch or collider involved.
            EventDelegate.Execute(button.onClick);
        }

        [Fact]
        public void FriendsAreFoundAskedAcceptedListedAndDeletedFromTheFriendPanel()
        {
            Play();
            Hero borin = Other("Borin");
            Hero cara = Other("Cara");
            FriendUIController friends = FriendPanel();
            UILabel amount = Make<UILabel>("UI_Root/Camera/Anchor/Home_Panel/Friend_Panel/Header/FriendAmount");
            // The Player starts with no friends, out of a cap of 50.
            Until(() => amount.text == "(0/50)");

            // Search by name, then ask the one found.
            friends.Get_SearchCharacterList("Borin");
            Until(() => Row(friends, "FriendAdd", 0) != null);
            Assert.Equal("Borin", Row(friends, "FriendAdd", 0).friendNameText.text);
            // On the add tab, the first button sends the friend request.
            Click(Row(friends, "FriendAdd", 0).firstButton);
            Until(() => Popup.isShow);
            Assert.Equal(Localization.Get("label_addfriend_success"), Popup.GetMessage());
            // The request is stored on Borin's hero on the server.
            Assert.Contains(int.Parse(Me._id), borin.FriendRequests);

            // Cara asks us: the request tab lists her with its badge; accepting makes her a friend.
            SFSObject ask = SFSObject.NewInstance();
            ask.PutInt("requesterId", cara.Id);
            ask.PutInt("requesteeId", int.Parse(Me._id));
            Send(cara, "addFriend", ask);
            // Cara's request goes through her own session, so the incoming list has to be asked
            // for again.
            friends.Get_IncomingFriendList();
            Until(() => Row(friends, "FriendRequest", 0) != null);
            UILabel badge = Make<UILabel>("UI_Root/Camera/Anchor/Home_Panel/Friend_Panel/Ranking_Button_Panel/Request/Notice/Label");
            // The request badge counts Cara's one request.
            Assert.Equal("1", badge.text);
            Assert.Equal("Cara", Row(friends, "FriendRequest", 0).friendNameText.text);
            // On the request tab, the second button accepts.
            Click(Row(friends, "FriendRequest", 0).secondButton);
            Until(() => Popup.GetMessage() == Localization.Get("label_acceptlfriend_success"));
            // The friend list is fetched again, and the amount shows the accepted friend.
            friends.Get_FriendList();
            Until(() => amount.text == "(1/50)");
            Assert.Equal("Cara", Row(friends, "FriendList", 0).friendNameText.text);

            // Delete her from the friend list.
            Click(Row(friends, "FriendList", 0).firstButton);
            Until(() => Popup.GetMessage() == Localization.Get("label_delfriend_success"));
            // Deleting also removes the friendship on Cara's side.
            Assert.Empty(cara.Friends);
            friends.Get_FriendList();
            Until(() => amount.text == "(0/50)");

            // Random players to ask: others than us and our friends.
            friends.Get_RandomCharacterList();
            // The second row must also be active in the hierarchy. A row that is present but
            // inactive doesn't count as listed.
            Until(() => Row(friends, "FriendAdd", 1) != null && Row(friends, "FriendAdd", 1).gameObject.activeInHierarchy);
            // Neither random row is the Player.
            Assert.DoesNotContain("Aria", new[] { Row(friends, "FriendAdd", 0).friendNameText.text, Row(friends, "FriendAdd", 1).friendNameText.text });
        }
    
        /// <summary>The Visit scene's panel: the labels, sprites, buttons and equipment slots VisitCharacterController finds.</summary>
        internal static VisitCharacterController VisitScene()
        {
            Make<Atlas_ItemIcon_Controller>("UI Root/Camera");
            Make<UISprite>("Black_fade");
            string root = "Visit_Panel/Visit/";
            GameObject panel = Make<Transform>("Visit_Panel").gameObject;
            List<string> labels = new List<string> { "Left_UI_Panel/Header_Panel/CharacterName", "Left_UI_Panel/Header_Panel/Level", "Left_UI_Panel/Header_Panel/JobLevel" };
            foreach (string stat in new[] { "HP", "MP", "Attack", "Defense", "CriticalChance", "CriticalDamage" })
                labels.Add("All_Status/Status_Primary_Panel/Header/" + stat + "/Amount");
            foreach (string drop in new[] { "HearthC_Status", "ManaC_Status" })
                labels.AddRange(new[] { "All_Status/Status_Primary_Panel/" + drop + "/TextDropRate", "All_Status/Status_Primary_Panel/" + drop + "/TextDropAmount" });
            foreach (string element in new[] { "FIRE", "WATER", "EARTH", "WIND", "LIGHT", "DARK" })
                foreach (string part in new[] { "Chance", "Damage", "Defence" })
                    labels.Add("All_Status/Status_Element_Panel/" + element + "_Element/" + part + "/Text");
            foreach (string resist in new[] { "POISON", "STUN", "SILENT", "SLEEP", "EXHAUTED", "VULNERABLE" })
                labels.Add("All_Status/Status_Resistant_Panel/" + resist + "_Resist/Chance/Text");
            foreach (string label in labels)
                Make<UILabel>(root + label);
            Make<UISprite>(root + "Left_UI_Panel/Header_Panel/Job_sprite");
            foreach (string button in new[] { "Add_Friend_Button", "Delete_Button", "PVP_Button" })
                Make<UIButton>(root + "Left_UI_Panel/" + button);
            foreach (string slot in new[] { "Weapon_Slot0", "Armor_Slot1", "Accessory_Slot2", "Costume_Slot3" })
            {
                string path = root + "All_Status/Status_Primary_Panel/EquipmentFrame/" + slot + "/EquipmentSlot/";
                // TrimEnd gives the path of the slot object itself, which holds the button.
                Make<UIButton>(path.TrimEnd('/'));
                foreach (string sprite in new[] { "ItemSprite", "ItemFrame", "ItemTypeIcon", "SphereSlot1/Sphere", "SphereSlot2/Sphere", "SphereSlot3/Sphere", "SphereSlot1", "SphereSlot2", "SphereSlot3" })
                    Make<UISprite>(path + sprite);
                foreach (string label in new[] { "ItemRefineLevel", "ItemLevel", "ItemAmount" })
                    Make<UILabel>(path + label);
                for (int k = 1; k <= 3; k++)
                    Make<SetRenderQueue>(path + "FrameEffectList/FrameEffect" + k);
            }
            // Added last, once everything it looks up exists.
            return panel.AddComponent<VisitCharacterController>();
        }

        private static GameObject VisitButton(string name)
        {
            return GameObject.Find("Visit_Panel").transform.Find("Visit/Left_UI_Panel/" + name).gameObject;
        }

        [Fact]
        public void VisitingAPlayerFromTheFriendPanelShowsThatPlayerAndOffersToAddThem()
        {
            Play();
            Hero borin = Other("Borin");
            FriendUIController friends = FriendPanel();
            friends.Get_SearchCharacterList("Borin");
            Until(() => Row(friends, "FriendAdd", 0) != null);

            // The visit button goes to the Loading scene, with Visit as the next scene.
            Click(Row(friends, "FriendAdd", 0).visitButton);

            Until(() => SceneManager.GetActiveScene().name == "Loading");
            Assert.Equal("Visit", PlayerPrefs.GetString("Next_Scene"));
            // The visited player is put in the manager's friend list, where the Visit scene reads
            // it.
            Assert.Contains(Characters.friendList, f => f._name == "Borin");
            // The test loads Visit itself instead of following the Loading scene.
            GameSceneUtility.LoadScene(PlayerPrefs.GetString("Next_Scene"));
            Engine.Step();
            // Built after the scene load, so the panel belongs to the Visit scene.
            VisitCharacterController visit = VisitScene();
            Engine.Step();
            Assert.Equal("Borin", GameObject.Find("Visit_Panel/Visit/Left_UI_Panel/Header_Panel/CharacterName").GetComponent<UILabel>().text);
            Assert.Equal("Lv.1", GameObject.Find("Visit_Panel/Visit/Left_UI_Panel/Header_Panel/Level").GetComponent<UILabel>().text);
            // Not yet a friend, so adding is offered and a duel isn't.
            Until(() => VisitButton("Add_Friend_Button").activeSelf && !VisitButton("PVP_Button").activeSelf);

            visit.AddFriend();
            Until(() => borin.FriendRequests.Contains(int.Parse(Me._id)));
        }
    
        /// <summary>The Battle scene's PvP result panel.</summary>
        private static PVP_Result_Controller PvpResult()
        {
            string path = "UI_Root/Camera/Anchor/PVP_Result_Panel";
            GameObject panel = Make<Transform>(path).gameObject;
            PVP_Result_Controller result = panel.AddComponent<PVP_Result_Controller>();
            result.Header_Victory = Make<UISprite>(path + "/Header_Victory").gameObject;
            result.Header_Defeat = Make<UISprite>(path + "/Header_Defeat").gameObject;
            result.Button_Panel = Make<UISprite>(path + "/Button_Panel").gameObject;
            result.Total_Score_Label = Make<UILabel>(path + "/Total_Score_Label");
            result.Add_Score_Label = Make<UILabel>(path + "/Add_Score_Label");
            result.Total_Score_Text = Make<UILabel>(path + "/Total_Score_Text");
            result.Rankup_Panel = Make<UISprite>(path + "/Rankup_Panel").gameObject;
            result.Rankup_RankName = Make<UISprite>(path + "/Rankup_Panel/RankName").gameObject;
            result.Rankup_Continue = Make<UISprite>(path + "/Rankup_Panel/Continue").gameObject;
            result.Rankup_Effect = Make<UISprite>(path + "/Rankup_Panel/Effect").gameObject;
            result.Rankup_RankLabel = Make<UILabel>(path + "/Rankup_Panel/RankLabel");
            result.Rankup_Header = Make<UILabel>(path + "/Rankup_Panel/Header");
            result.Rankup_Badge = Make<UISprite>(path + "/Rankup_Panel/Badge");
            // hidden until a result shows them
            foreach (GameObject hidden in new[] { result.Header_Victory, result.Header_Defeat, result.Button_Panel })
                hidden.GetComponent<UISprite>().alpha = 0f;
            // Zero scale until the rank-up panel grows it. The ranked test waits for a scale of
            // one.
            result.Rankup_Continue.transform.localScale = Vector3.zero;
            Engine.Step();
            return result;
        }

        [Fact]
        public void AFriendlyDuelStartsFromTheFriendListOncePvpIsUnlockedAndEndsWithTheResultPanel()
        {
            Play();
            Hero borin = Other("Borin");
            // Friends on both server heroes, so the friend list shows Borin.
            MyHero.Friends.Add(borin.Id);
            borin.Friends.Add(MyHero.Id);
            FriendUIController friends = FriendPanel();
            Until(() => Row(friends, "FriendList", 0) != null);

            Click(Row(friends, "FriendList", 0).secondButton);
            // Checked at once, with no wait: the refusal is shown in the same call, without a
            // server round trip.
            Assert.Equal("You must unlock PVP.", Popup.GetMessage());

            // This tutorial progress unlocks PVP for the same button.
            Me._tutorialProgress = "03202";
            Click(Row(friends, "FriendList", 0).secondButton);
            Until(() => SceneManager.GetActiveScene().name == "Loading");
            Assert.Equal("Battle", PlayerPrefs.GetString("Next_Scene"));
            Assert.Equal("pvp", Me._currentPlayMode);
            Assert.Equal("Borin", Characters._pvpEnemyList.Single()._name);
            // The server records the duel as the hero's battle until the result clears it.
            Assert.Equal("friend_pvp", MyHero.Battle);

            GameSceneUtility.LoadScene("Battle");
            Engine.Step();
            PVP_Result_Controller result = PvpResult();
            // false here, where the ranked test passes true.
            result.EndBattle("win", false);
            // Up to 500 frames for the result panel's buttons to fade in.
            Until(() => result.Button_Panel.GetComponent<UISprite>().alpha == 1f, 500);
            Assert.Equal(1f, result.Header_Victory.GetComponent<UISprite>().alpha);
            Assert.Equal(0f, result.Header_Defeat.GetComponent<UISprite>().alpha);
            Assert.Equal("", MyHero.Battle);
        }
    
        [Fact]
        public void ARankedMatchTakesAnEnergyAndAnOpponentAndItsWinRaisesTheScoreOnTheResultPanel()
        {
            Play();
            Hero borin = Other("Borin");
            EventSystem_Service events = GameStart.Service<EventSystem_Service>();
            // The PVP scene's lobby (its VS intro needs the scene's models: left inactive here).
            GameObject lobby = new GameObject("PVP_UI");
            lobby.SetActive(false);
            // The lobby stays inactive, so its Start never runs; only the controller reference is
            // handed to the service.
            events.SetPvpController(lobby.AddComponent<PVP_UI_Controller>());
            // Read before the start, since the match takes one energy.
            int energy = MyHero.PvpEnergy;

            events.sendStartPvPBattle("normal");

            Until(() => Characters._pvpEnemyList.Count == 1);
            Assert.Equal("Borin", Characters._pvpEnemyList[0]._name);
            Assert.Equal(borin.Id, events.GetPvpEnemyId());
            Assert.Equal(energy - 1, MyHero.PvpEnergy);
            PVP_Result_Controller result = PvpResult();
            result.EndBattle("win", true);
            // From second place to first: the badge changes, and the player continues from the rank panel.
            Until(() => result.Rankup_Continue.transform.localScale == Vector3.one, 3000);
            Assert.Equal("RANK UP", result.Rankup_Header.text);
            result.SetFinishRankup();
            Until(() => result.Button_Panel.GetComponent<UISprite>().alpha == 1f, 800);
            Assert.Equal("15", Me._pvpScore);
            Assert.Equal("15", result.Total_Score_Label.text);
            Assert.Equal(1f, result.Header_Victory.GetComponent<UISprite>().alpha);
            Assert.Equal(15, MyHero.PvpScore);
        }
    
        [Fact]
        public void AGuildIsFoundedEditedJoinedOnRequestListedRankedAndAMemberKickedThroughTheGuildService()
        {
            Play();
            Hero borin = Other("Borin");
            // 350 gems, and 50 are left after founding, so founding costs 300.
            MyAccount.Gem = 350;
            GuildSystem_Service guild = GameStart.Service<GuildSystem_Service>();
            // No Guild scene is built: the service keeps what its results change (its controller calls fail unseen).
            UserDataManager users = GameStart.Manager<UserDataManager>();

            // The popup carries the server's invalidName message, and no guild is made.
            guild.sendCreateGuild("Ab", new GuildEmblem());
            Until(() => Popup.isShow);
            Assert.Equal(Notification_Popup_Message.CheckMessage("invalidName"), Popup.GetMessage());
            guild.sendCreateGuild("Knights", new GuildEmblem());
            Until(() => Me._guild != null);
            Assert.Equal("Knights", Me._guild.getName());
            Assert.Equal("50", users.GetCurrentUserData()._gem);

            // The first argument becomes the guild's AutoAccept: "n" here, while "y" later gives
            // AutoAccept "y".
            guild.sendEditGuild("n", "Welcome all", new GuildEmblem());
            Until(() => borin.Account.Heroes.Count > 0 && server.Accounts.SelectMany(a => a.Heroes).First(h => h.Id == MyHero.Id).Guild.Notice == "Welcome all");

            SFSObject ask = SFSObject.NewInstance();
            ask.PutInt("characterId", borin.Id);
            ask.PutInt("guildId", Me._guild.getGuildId());
            // Borin asks through his own session, as his client would.
            Send(borin, "requestJoinGuild", ask);
            guild.sendGetGuildRequesterList();
            Until(() => guild.Get_FinishGetRequest());
            Assert.Equal("Borin", guild.GetGuildRequest().Single().getBriefCharacter().getName());

            guild.sendReplyRequestGuild(borin.Id, "accept");
            Until(() => borin.Guild != null);
            guild.sendGetGuildMemberList();
            Until(() => guild.Get_FinishGetMember());
            // The master is listed first, then the member who joined.
            Assert.Equal(new[] { "Aria", "Borin" }, guild.GetGuildMember().Select(m => m.getBriefCharacter().getName()));
            Assert.Equal("master", guild.GetGuildMember()[0].getRole());

            guild.sendGetGuildRankList("power");
            Until(() => guild.GetGuildRank("power") != null);
            Assert.Equal("Knights", guild.GetGuildRank("power")[0].getGuild().getName());
            guild.sendGetGuildHistoryList(10);
            // Waits for both history entries. Index 1 is Borin's joining.
            Until(() => guild.GetGuildHistory() != null && guild.GetGuildHistory().Count == 2);
            Assert.Equal("Borin joined", guild.GetGuildHistory()[1].getMessage());
            guild.sendGetGuildBossInfo();
            Until(() => guild.GetGuildBossInfo() != null);

            guild.sendKickOutOfGuild(borin.Id);
            Until(() => borin.Guild == null);
            // The member list comes back with the master alone.
            Until(() => guild.GetGuildMember().Count == 1);
        }
    
        [Fact]
        public void APrivateChatOpensByNameAndCarriesBothSidesAndTheGuildChatReachesTheGuild()
        {
            Play();
            Hero borin = Other("Borin");
            Chat_Controller chat = Make<Chat_Controller>("Chat/Chat_Panel");
            chat.chatInput = Make<UIInput>("Chat/Chat_Panel/Input");
            UILabel badge = Make<UILabel>("UI_Root/Chat_Button/Noti");
            chat.SetNotiObject(badge);
            Engine.Step();
            // A private channel is "person_" followed by the other hero's id.
            string channel = "person_" + borin.Id;

            chat.AddPersonChat("Borin");
            Until(() => chat.currentChannel == channel);
            Assert.Equal("Borin", chat.Get_PersonChatList().Single().getGuildCharacter().getBriefCharacter().getName());
            chat.SetIsShowChat(true);
            chat.chatInput.value = "Hi Borin";
            chat.OnClickSend();
            Until(() => chat.Get_ChatList(channel).Count == 1);
            Assert.Equal("Hi Borin", chat.Get_ChatList(channel)[0].getMessage());
            SFSObject reply = SFSObject.NewInstance();
            reply.PutInt("speakerId", borin.Id);
            reply.PutInt("listenerId", MyHero.Id);
            reply.PutUtfString("message", "Hello Aria");
            Send(borin, "sendPrivateChat", reply);
            // Borin's reply lands on the same private channel.
            Until(() => chat.Get_ChatList(channel).Count == 2);
            Assert.Equal("Borin", chat.Get_ChatList(channel)[1].getGuildCharacter().getBriefCharacter().getName());

            // A guild of two: what one member says reaches the other, shown on the badge while another channel shows.
            MyAccount.Gem = 300;
            GuildSystem_Service guild = GameStart.Service<GuildSystem_Service>();
            guild.sendCreateGuild("Knights", new GuildEmblem());
            Until(() => Me._guild != null);
            SFSObject ask = SFSObject.NewInstance();
            ask.PutInt("characterId", borin.Id);
            ask.PutInt("guildId", Me._guild.getGuildId());
            Send(borin, "requestJoinGuild", ask);
            guild.sendGetGuildRequesterList();
            Until(() => guild.Get_FinishGetRequest());
            guild.sendReplyRequestGuild(borin.Id, "accept");
            Until(() => borin.Guild != null);
            chat.ChangeChannel("guild");
            chat.chatInput.value = "For the guild";
            chat.OnClickSend();
            Until(() => chat.Get_ChatList("guild").Count == 1);
            // Switched away so the guild message arrives on a channel not being shown.
            chat.ChangeChannel("world");
            int noti = chat.Get_NotiCount();
            SFSObject word = SFSObject.NewInstance();
            word.PutInt("characterId", borin.Id);
            word.PutUtfString("message", "Aye");
            Send(borin, "sendGuildChat", word);
            Until(() => chat.Get_ChatList("guild").Count == 2);
            Assert.Equal("Aye", chat.Get_ChatList("guild")[1].getMessage());
            // The badge count rises by one for the message on the hidden channel.
            Assert.Equal(noti + 1, chat.Get_NotiCount());
            // Reloaded from the server: both messages, in the order they were said.
            chat.GetGuildChatData();
            Until(() => chat.GetFinishGetGuildData());
            Assert.Equal(new[] { "For the guild", "Aye" }, chat.Get_ChatList("guild").Select(c => c.getMessage()));
        }
    
        [Fact]
        public void TheImmortalBossPanelShowsTheSumOfAllScoresItsMilestonesAndTheRankings()
        {
            Play();
            Hero borin = Other("Borin");
            // 650000 + 50000 = 700000, the total the panel shows.
            MyHero.ImmortalScore = 650000;
            borin.ImmortalScore = 50000;
            string path = "UI_Root/Camera/Anchor/Immortal_Panel";
            GameObject panel = Make<Transform>(path).gameObject;
            // Twenty-one ranking rows. Only two players exist to fill them.
            for (int i = 1; i <= 21; i++)
            {
                string slot = path + "/Ranking/Ranking_Panel/Scroll View/Ranking" + i;
                Make<UISprite>(slot + "/Rank_icon");
                foreach (string label in new[] { "Rank_icon/label_rank", "Inner_Frame/label_player_level", "Inner_Frame/label_player_name", "Inner_Frame/label_score" })
                    Make<UILabel>(slot + "/" + label);
                Make<UISprite>(slot + "/Player_icon_frame/Player_Icon");
                Make<Transform>(slot + "/Your_rank_base");
                Make<RankingSlotDetail_Setting>(slot);
            }
            Immortal_Display_Controller display = panel.AddComponent<Immortal_Display_Controller>();
            display.Total_Score_Front = Make<UILabel>(path + "/Total_Front");
            display.Total_Score_Back = Make<UILabel>(path + "/Total_Back");
            UISprite[] checks = new UISprite[8];
            for (int i = 1; i <= 8; i++)
            {
                // GetField with no flags finds only public instance fields. The milestone fields
                // are numbered 01 to 08.
                typeof(Immortal_Display_Controller).GetField("MileStone_Score_0" + i).SetValue(display, Make<UILabel>(path + "/MileStone_0" + i));
                checks[i - 1] = Make<UISprite>(path + "/MileStone_0" + i + "/Check");
                typeof(Immortal_Display_Controller).GetField("MileStone_Check_0" + i).SetValue(display, checks[i - 1]);
            }
            Engine.Step();

            display.GetAllScore();

            Until(() => display.Total_Score_Front.text == "700000 pts");
            // At 700000 only the first two milestones are checked.
            Assert.Equal(new[] { 1f, 1f, 0f, 0f, 0f, 0f, 0f, 0f }, checks.Select(c => c.alpha));
            display.Get_ScoreAndRanking();
            Assert.Equal("Aria", Make<UILabel>(path + "/Ranking/Ranking_Panel/Scroll View/Ranking1/Inner_Frame/label_player_name").text);
            Assert.Equal("Borin", Make<UILabel>(path + "/Ranking/Ranking_Panel/Scroll View/Ranking2/Inner_Frame/label_player_name").text);
            // The third row is hidden, since there are only two players.
            Assert.False(GameObject.Find(path).transform.Find("Ranking/Ranking_Panel/Scroll View/Ranking3").gameObject.activeSelf);
        }
    
        [Fact]
        public void AnAchievementReachedIsAnnouncedAndClaimingItFromTheAchievementTabPutsItsRewardInTheGiftBox()
        {
            Play();
            QuestNotificationController notice = GameObject.Find("Game_Notification").GetComponent<QuestNotificationController>();
            Quest_Tab_Controller tab = Make<Quest_Tab_Controller>("UI_Root/Camera/Anchor/Home_Panel/Quest_Panel");
            Engine.Step();
            // Level 5 on the server hero makes achievement 704 complete on the next request.
            MyHero.Level = 5;
            tab.OpenQuestTab(true);
            Until(() => GameStart.Manager<UserDataManager>().GetCurrentUserData()._achievementList.Exists(q => q.getQuestId() == 704 && q.getStatus() == "complete"));
            // At least one, since other quests may be complete as well.
            Assert.True(notice.Get_CompleteQuestCount() >= 1);

            tab.ClaimQuest(704);

            Until(() => GameStart.Manager<UserDataManager>().GetCurrentUserData()._achievementList.Exists(q => q.getQuestId() == 704 && q.getStatus() == "claimed"));
            Gift gift = GameStart.Manager<UserDataManager>().GetCurrentUserData()._giftList.Single();
            Assert.Equal(6000100, gift.getItemId());
            Assert.Equal(3, gift.getAmount());
        }
    
        [Fact]
        public void TheGuildBossRaidIsEnteredOnlyFromAGuildAndTakesOneOfTheDaysEntries()
        {
            Play();
            DungeonSystem_Service dungeons = GameStart.Service<DungeonSystem_Service>();
            // Without a guild, entry is refused with notInGuild and no scene change.
            dungeons.sendEnterGuildBossStage();
            Until(() => Popup.isShow);
            Assert.Equal(Notification_Popup_Message.CheckMessage("notInGuild"), Popup.GetMessage());

            MyAccount.Gem = 300;
            GameStart.Service<GuildSystem_Service>().sendCreateGuild("Knights", new GuildEmblem());
            Until(() => Me._guild != null);
            dungeons.sendEnterGuildBossStage();

            Until(() => SceneManager.GetActiveScene().name == "Loading");
            Assert.Equal("Dungeon", PlayerPrefs.GetString("Next_Scene"));
            Assert.Equal("guildboss", Me._currentPlayMode);
            Assert.Equal("211", Me._currentDungeon);
            Assert.StartsWith("211010", Me._currentStage);
            // One of the day's entries is used.
            Assert.Equal(1, MyHero.GuildBossEnter);
            Assert.Equal("guild_boss", MyHero.Battle);
        }
    
        [Fact]
        public void TheGuildBossRaidEndsWithItsDamageAddedToTheMemberAndTheGuildScoreAndReturnsToTheGuild()
        {
            Play();
            MyAccount.Gem = 300;
            GameStart.Service<GuildSystem_Service>().sendCreateGuild("Knights", new GuildEmblem());
            Until(() => Me._guild != null);
            GameStart.Service<DungeonSystem_Service>().sendEnterGuildBossStage();
            Until(() => SceneManager.GetActiveScene().name == "Loading");
            // The server's run is on the same stage the client was sent to.
            Assert.Equal(Me._currentStage, MyHero.Run.StageId.ToString());
            // The Dungeon scene's walk reaches the boss at once (Player_Moving), then the Battle scene; the home's chat overlay goes along.
            ChatUIController overlay = Make<ChatUIController>("Chat");
            // The overlay is one the game finds by the Chat tag.
            overlay.gameObject.tag = "Chat";
            overlay.chatController = Make<Chat_Controller>("Chat/Chat_Panel");
            overlay.chatPanel = Make<UIPanel>("Chat/Chat_Panel");
            GameStart.Service<BattleSystem_Service>().sendGuildBossStartBattle();
            Until(() => PlayerPrefs.GetString("Next_Scene") == "Battle");
            Assert.NotEmpty(Me._currentMonsterGroup);
            GameSceneUtility.LoadScene("Battle");
            Engine.Step();
            GuildBoss_Controller boss = new GameObject("GuildBoss_Panel").AddComponent<GuildBoss_Controller>();
            boss.AddScore(500, false);
            // The true call counts double: 500 + 2 × 100 = 700, as asserted below.
            boss.AddScore(100, true);

            boss.EndGuildBossBattle();

            Until(() => PlayerPrefs.GetString("Next_Scene") == "Guild");
            // The member and the guild both take the 700.
            Assert.Equal(700, MyHero.GuildScore);
            Assert.Equal(700, MyHero.Guild.BossScore);
            Assert.Equal("", MyHero.Battle);
            GuildSystem_Service guild = GameStart.Service<GuildSystem_Service>();
            guild.sendGetGuildBossInfo();
            Until(() => guild.GetGuildBossInfo() != null);
            Assert.Equal(700, guild.GetGuildBossInfo().getCurrentGuildScore());
        }
    
        [Fact]
        public void TheTowerLobbyShowsTheRankTheTowerTakesAnEnergyAndItsWavesAddTheirScoresUntilTheRunEnds()
        {
            Play();
            Hero borin = Other("Borin", "mage");
            // Borin has 300 and the Player 100, so the Player ranks 2.
            borin.TournamentScore = 300;
            MyHero.TournamentScore = 100;
            EventSystem_Service events = GameStart.Service<EventSystem_Service>();
            string path = "UI_Root/Camera/Anchor/Tower_Panel";
            GameObject lobby = Make<Transform>(path).gameObject;
            lobby.SetActive(false);
            TowerOfChampion_UI_Controller tower = lobby.AddComponent<TowerOfChampion_UI_Controller>();
            // An empty lock array, so the lobby has no event buttons to set.
            tower.eventButton = new Button_Home_Lock[0];
            tower.characterTowerRankNumberLabel = Make<UILabel>(path + "/My_Rank/Rank");
            tower.Camera_Heroes = Make<Transform>(path + "/Camera_Heroes").gameObject;
            tower.Champions = Make<Transform>(path + "/Champions").gameObject;
            tower.Heroes_Panel = Make<UIPanel>(path + "/Heroes_Panel");
            lobby.SetActive(true);
            // The lobby's player model is art that doesn't ship: its start stops there; the ranking requests it then makes
            // (own rank, then each class and all) are started as it starts them, and its player data set as it sets it.
            Engine.Step();
            // playerData is private, so it is set by reflection to the value the lobby's start
            // gives it.
            typeof(TowerOfChampion_UI_Controller).GetField("playerData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(tower, Me);
            events.SetTowerController(tower);
            events.sendGetMyTournamentRank();
            // The heroes panel is hidden once the rank replies arrive.
            Until(() => !tower.Heroes_Panel.gameObject.activeSelf);
            Assert.Equal("2", tower.characterTowerRankNumberLabel.text);
            int energy = MyHero.TournamentEnergy;

            tower.EnterTower();

            Until(() => SceneManager.GetActiveScene().name == "Loading");
            Assert.Equal("Battle", PlayerPrefs.GetString("Next_Scene"));
            Assert.Equal("toc", Me._currentPlayMode);
            Assert.Equal(energy - 1, MyHero.TournamentEnergy);
            Assert.NotEmpty(Me._currentMonsterGroup);
            // The Battle scene's tower (TowerOfChampion_Controller) reports a won wave with its score, then the lost one.
            List<Monster> first = Me._currentMonsterGroup;
            // The 25 is this wave's score. The wave count goes to 2.
            events.sendEndBattleTournament(100, 50, "win", 25, 1, "endWave");
            Until(() => Me._currentMonsterGroup != first);
            Assert.Equal(2, MyHero.TournamentWave);
            // "lose" with "endTower" ends the run and clears the hero's battle.
            events.sendEndBattleTournament(0, 0, "lose", 0, 2, "endTower");
            Until(() => MyHero.Battle == "");
            // 100 + 25 = 125.
            Assert.Equal(125, MyHero.TournamentScore);
        }
    
        /// <summary>The Guild scene's emblem editor (its sample emblem, part tabs and colour sliders).</summary>
        private static Emblem_Setting_Controller EmblemPanel(string path)
        {
            Make<Atlas_Guild_Controller>("Camera");
            Emblem_Setting_Controller emblem = Make<Emblem_Setting_Controller>(path);
            foreach (string part in new[] { "Symbol", "Frame", "Ornament", "BG" })
            {
                // The background has neither a grid nor a selection marker, so only the other
                // three parts get them.
                typeof(Emblem_Setting_Controller).GetField(part + "_Panel").SetValue(emblem, Make<UIPanel>(path + "/" + part + "_Panel"));
                typeof(Emblem_Setting_Controller).GetField("SP_" + part).SetValue(emblem, Make<UISprite>(path + "/Sample/" + part));
                if (part != "BG")
                {
                    typeof(Emblem_Setting_Controller).GetField(part + "_Grid").SetValue(emblem, Make<UIGrid>(path + "/" + part + "_Panel/Grid"));
                    typeof(Emblem_Setting_Controller).GetField("Selected_" + part).SetValue(emblem, Make<Transform>(path + "/" + part + "_Panel/Selected").gameObject);
                }
            }
            emblem.RedValueText = Make<UILabel>(path + "/Red");
            emblem.GreenValueText = Make<UILabel>(path + "/Green");
            emblem.BlueValueText = Make<UILabel>(path + "/Blue");
            emblem.REDslider = Make<UISlider>(path + "/Red/Slider");
            emblem.GREENslider = Make<UISlider>(path + "/Green/Slider");
            emblem.BLUEslider = Make<UISlider>(path + "/Blue/Slider");
            return emblem;
        }

        [Fact]
        public void AComposedEmblemFoundsTheGuildItsInfoShowsAMemberLeavingIsPushedAndOnlyAnEmptyGuildIsDisbanded()
        {
            Play();
            Hero borin = Other("Borin");
            MyAccount.Gem = 350;
            Emblem_Setting_Controller emblem = EmblemPanel("UI_Root/Camera/Anchor/Guild_Panel/Create_Emblem_Panel");
            // The Guild scene the player founds it from.
            Guild_Controller controller = GuildScene(emblem);
            // Activated after it is built, so its start sees the emblem editor and panels.
            controller.gameObject.SetActive(true);
            Engine.Step();
            emblem.SettingCreateEmblem();
            Engine.Step();

            // The player picks parts (the atlases' slots are art that doesn't ship: slots named as theirs are) and tints the symbol.
            emblem.SelectSymbolObject(new GameObject("symbol_03"));
            emblem.SelectFrameObject(new GameObject("frame_05"));
            emblem.SelectOrnamentObject(new GameObject("NONE"));
            emblem.SelectTab("Symbol_Button");
            emblem.UpdateRedValue(1f);
            emblem.UpdateGreenValue(0f);
            // Red 1, green 0 and blue 0.5 give 0xFF0080: 255, 0, and 0.5 × 255 = 127.5 stored as
            // 0x80.
            emblem.UpdateBlueValue(0.5f);
            GuildSystem_Service guild = GameStart.Service<GuildSystem_Service>();
            guild.sendCreateGuild("Knights", emblem.Get_CreateGuildEmblem());
            Until(() => Me._guild != null);
            guild.sendGetGuildInfo(Me._guild.getGuildId());
            Until(() => guild.GetGuildInfo() != null && guild.GetGuildInfo().getGuild().getName() == "Knights");
            GuildEmblem shown = guild.GetGuildInfo().getGuild().getGuildEmblem();
            // symbol_03 and frame_05 give ids 3 and 5 from their names, and "NONE" gives ornament
            // 0.
            Assert.Equal(new[] { 3, 0xFF0080, 5, 0 }, new[] { shown.getSymbolId(), shown.getSymbolColor(), shown.getFrameId(), shown.getOrnamentId() });
            Assert.Equal("Aria", guild.GetGuildInfo().getGuild().getMaster());

            // An open guild takes a requester at once; a guild with a member isn't disbanded.
            guild.sendEditGuild("y", "", shown);
            Until(() => MyHero.Guild.AutoAccept == "y");
            SFSObject ask = SFSObject.NewInstance();
            ask.PutInt("characterId", borin.Id);
            ask.PutInt("guildId", Me._guild.getGuildId());
            Send(borin, "requestJoinGuild", ask);
            // With auto accept on, the request alone makes Borin a member, with no reply from the
            // master.
            Until(() => Me._guild.getMemberCount() == 2);
            guild.sendDeleteGuild();
            Until(() => Popup.isShow);
            Assert.Equal(Notification_Popup_Message.CheckMessage("guildNotEmpty"), Popup.GetMessage());

            // The member's leaving is pushed to the master.
            SFSObject leave = SFSObject.NewInstance();
            leave.PutInt("characterId", borin.Id);
            Send(borin, "leaveGuild", leave);
            Until(() => Me._guild.getMemberCount() == 1);
            Assert.Equal(1, guild.GetGuildInfo().getGuild().getMemberCount());
            Assert.Null(borin.Guild);

            // A notice edited on the Guild scene leaves the stored emblem and open door as they were.
            controller.EditNotice("Welcome back");
            Until(() => MyHero.Guild.Notice == "Welcome back");
            // Ten more frames, so any later reply would land before the stored guild is read.
            Engine.Run(10);
            Guild edited = guild.GetGuildInfo().getGuild();
            Assert.Equal(new[] { 3, 0xFF0080, 5, 0 }, new[] { edited.getGuildEmblem().getSymbolId(), edited.getGuildEmblem().getSymbolColor(), edited.getGuildEmblem().getFrameId(), edited.getGuildEmblem().getOrnamentId() });
            Assert.Equal("y", edited.getAutoAccept());
            Assert.Equal("Welcome back", edited.getNotice());

            // Only the master is left, so this time the deletion goes through.
            guild.sendDeleteGuild();
            Until(() => Me._guild == null);
            Assert.Null(MyHero.Guild);
        }
    
        [Fact]
        public void AFriendlyDuelsOpponentFightsByItsPvpAiUntilOneSideFallsAndTheResultEndsTheBattle()
        {
            Play();
            Hero borin = Other("Borin");
            MyHero.Friends.Add(borin.Id);
            borin.Friends.Add(MyHero.Id);
            FriendSystem_Service friends = GameStart.Service<FriendSystem_Service>();
            // What the friend list's duel button sends (its scene change is the friend panel's, tested with the start).
            friends.sendStartBattlePvpFriend(borin.Id);
            Until(() => Characters._pvpEnemyList.Count == 1);
            GameSceneUtility.LoadScene("Battle");
            Engine.Step();
            // The Battle scene's fighters: the hero and the friend as a PvP enemy (the scripts GameInstantiateUtility gives it).
            Make<GenSphere>("Sphere_Panel");
            Character_Action player = Make<Character_Action>("MainCharacter");
            Camera camera = Make<Camera>("Main Camera");
            camera.tag = "MainCamera";
            camera.gameObject.AddComponent<Monster_Projectile_Effect>();
            camera.gameObject.AddComponent<Character_Attack>();
            Calculate_Damage damage = camera.gameObject.AddComponent<Calculate_Damage>();
            Make<UIRoot>("UI");
            Make<Transform>("UI/Camera");
            GameObject enemy = new GameObject("Monster_1");
            Monster_Action monster = enemy.AddComponent<Monster_Action>();
            enemy.AddComponent<Monster_Stat_Calculate>();
            Monster_PvPAi ai = enemy.AddComponent<Monster_PvPAi>();
            new GameObject("StatusEffectList").AddComponent<BuffData_Controller>().transform.parent = enemy.transform;
            monster.isPvPEnemy = true;
            monster.Monster_ID = borin.Id.ToString();
            monster.Monster_name = "Borin";
            monster.number = 1;
            monster._buffDataList = new List<BuffData>();
            Engine.Step();
            player.Calculate_Status();
            player.currentHitPoint = player.Stat_Hitpoint;
            player.AllMonster = new List<Monster_Action> { monster };
            player.Monster = monster;
            // One element entry, with element calculation off.
            player.winElement = new int[1];
            player.isCalculateElement = false;
            // No critical hits.
            player.Stat_Critical_chance = 0;
            monster.Setup_Monster_FromMonsterList();
            monster.SetSelectAttack();
            // The warrior's table actions: its plain attack and guard (no skill learned, so not its skill).
            Until(() => ai.calculateAiDataList != null && ai.calculateAiDataList.Count > 0);
            // Borin is a warrior with no skill learned, so only actions 1 and 2 are in the table.
            Assert.Equal(new[] { "1", "2" }, ai.calculateAiDataList.Select(a => a.id));

            int rounds = 0;
            // The 1000-round cap stops a fight in which neither side loses hit points.
            while (monster.current_hitpoint > 0 && player.currentHitPoint > 0 && rounds++ < 1000)
            {
                damage.Calculate_Player_Damage(string.Empty, monster);
                monster.current_hitpoint -= player.currentDamageAllMonster[0];
                if (monster.current_hitpoint <= 0)
                    break;
                ai.RandomAttack();
                // Each round the chosen attack action is 1.
                Assert.Equal("1", ai.currentAtkAiDataList.Single().id);
                Assert.InRange(monster.attack_random, 0, monster.Attack_id.Length - 1);
                int taken = damage.Calculate_Monster_Damage(monster.attack_random, monster);
                // Every hit takes at least 1 point.
                Assert.True(taken >= 1);
                player.currentHitPoint -= taken;
                monster.RandomAttack();
            }
            // The loop ended because a side fell, not because of the round cap.
            Assert.True(monster.current_hitpoint <= 0 || player.currentHitPoint <= 0);
            friends.sendEndBattlePvpFriend(monster.current_hitpoint <= 0 ? "win" : "lose");
            Until(() => MyHero.Battle == "");
        }
    
        /// <summary>The Guild scene's currency tabs and its Guild_Controller, not yet switched on, with the emblem editor
        /// given and its option and main panels.</summary>
        private static Guild_Controller GuildScene(Emblem_Setting_Controller emblem)
        {
            string path = "UI_Root/Camera/Anchor/Guild_Panel";
            Make<UILabel>("Left_Panel/Money_Tab/Label");
            Make<ShowMoneyAndDiamond>("Left_Panel/Money_Tab").type = 1;
            Make<UILabel>("Left_Panel/Diamond_Tab/Label");
            Make<ShowMoneyAndDiamond>("Left_Panel/Diamond_Tab").type = 0;
            GameObject scene = Make<Transform>(path).gameObject;
            // Left inactive. The caller activates it once every field is set.
            scene.SetActive(false);
            Guild_Controller guild = scene.AddComponent<Guild_Controller>();
            guild.Create_Emblem_Panel = emblem.gameObject;
            guild.Guild_Option_Panel = Make<UISprite>(path + "/Option").gameObject;
            guild.Main_Guild_Panel = Make<UISprite>(path + "/Main").gameObject;
            return guild;
        }

        [Fact]
        public void APlayerWithoutAGuildFindsGuildsOnTheJoinTabBySearchAndAtRandom()
        {
            Play();
            Hero borin = Other("Borin");
            Hero cara = Other("Cara");
            foreach (Hero master in new[] { borin, cara })
            {
                // 300 gems each, the founding cost.
                master.Account.Gem = 300;
                SFSObject found = SFSObject.NewInstance();
                found.PutInt("characterId", master.Id);
                found.PutUtfString("guildName", master == borin ? "Knights" : "Ravens");
                found.PutClass("guildEmblem", new GuildEmblem());
                Send(master, "createGuild", found);
            }
            // The Guild scene: its currency tabs, emblem editor, panels and the join tab's list with its row prefab.
            string path = "UI_Root/Camera/Anchor/Guild_Panel";
            // The join tab's emblem rows use the guild atlas on the manager.
            GameObject.Find("Game_System_Manager").AddComponent<Atlas_Guild_Controller>();
            Guild_Controller guild = GuildScene(EmblemPanel(path + "/Create_Emblem_Panel"));
            guild.Join_Guild_Panel = Make<UISprite>(path + "/Join").gameObject;
            guild.guildJoinSearchScrollPanel = Make<UIPanel>(path + "/Join/Search");
            guild.guildJoinSearchGrid = Make<UIGrid>(path + "/Join/Search/Grid");
            guild.joinBackupList = Make<Transform>(path + "/Join/Backup");
            GameObject slot = new GameObject("GuildRankingSlot");
            GuildRankingDetailSetting row = slot.AddComponent<GuildRankingDetailSetting>();
            // Each label is a child of the row, named like the row's parts.
            System.Func<string, UILabel> label = n => { UILabel l = new GameObject(n).AddComponent<UILabel>(); l.transform.parent = slot.transform; return l; };
            row.rankingText = label("Rank");
            row.guildNameText = label("Name");
            row.guildLevelText = label("Level");
            row.guildPowerText = label("Power");
            row.guildMemberText = label("Member");
            row.guildConditionText = label("Condition");
            row.approveButtonText = label("Request");
            row.approveButton = row.approveButtonText.gameObject.AddComponent<UIButton>();
            row.infoButtonText = label("Info");
            row.infoButton = row.infoButtonText.gameObject.AddComponent<UIButton>();
            row.guildEmblem = new GameObject("Emblem").AddComponent<GuildIconDetailSetting>();
            row.guildEmblem.transform.parent = slot.transform;
            row.guildEmblem.emblemBackground = label("Background").gameObject.AddComponent<UISprite>();
            row.guildEmblem.emblemSymbol = label("Symbol").gameObject.AddComponent<UISprite>();
            row.guildEmblem.emblemFrame = label("Frame").gameObject.AddComponent<UISprite>();
            row.guildEmblem.emblemOrnament = label("Ornament").gameObject.AddComponent<UISprite>();
            guild.GUILDRANKINGSLOT = slot;
            guild.gameObject.SetActive(true);
            Engine.Step();
            Transform grid = guild.guildJoinSearchGrid.transform;

            // "Kn" is refused with the invalid search string message.
            guild.SearchGuild("Kn");
            Until(() => Popup.isShow);
            Assert.Equal(Localization.Get("label_msg_invalidsearchstring"), Popup.GetMessage());
            // Lower case still finds Knights.
            guild.SearchGuild("kni");
            Until(() => grid.childCount == 1);
            Assert.Equal("Knights", grid.GetChild(0).Find("Name").GetComponent<UILabel>().text);
            // The request button shows, since the Player is in no guild.
            Assert.True(grid.GetChild(0).Find("Request").gameObject.activeSelf);

            guild.RandomGuild();
            // Both guilds are listed. They are sorted before the compare because their order isn't
            // fixed.
            Until(() => grid.childCount == 2);
            Assert.Equal(new[] { "Knights", "Ravens" }, Enumerable.Range(0, 2).Select(i => grid.GetChild(i).Find("Name").GetComponent<UILabel>().text).OrderBy(n => n));
        }
    
        [Fact]
        public void TheTowerScorePanelLowersTheWavesRankAsItsGaugeEmptiesAndTheResultAddsTheScore()
        {
            Play();
            string path = "UI/Camera/Anchor/Tower_Rank_Panel";
            GameObject panel = Make<Transform>(path).gameObject;
            panel.SetActive(false);
            Tower_Score_UI score = panel.AddComponent<Tower_Score_UI>();
            foreach (string field in new[] { "Rank_S", "Rank_A", "Rank_B", "Rank_C", "Rank_D", "Rank_E", "Hurry_Label", "rankDown_Label", "Result_Panel", "Continue_Button" })
                typeof(Tower_Score_UI).GetField(field).SetValue(score, Make<UISprite>(path + "/" + field).gameObject);
            foreach (string field in new[] { "Result_Wave_Cleared", "Result_Score", "Result_total_score" })
            {
                Make<UILabel>(path + "/" + field + "/num");
                typeof(Tower_Score_UI).GetField(field).SetValue(score, Make<Transform>(path + "/" + field).gameObject);
            }
            score.Wave_Num = Make<UILabel>(path + "/Wave");
            score.Total_Score_Num = Make<UILabel>(path + "/Total");
            score.Bonus_Score = Make<UILabel>(path + "/Bonus");
            for (int i = 1; i <= 10; i++)
                typeof(Tower_Score_UI).GetField("Result_Score_Wave_" + i.ToString("00")).SetValue(score, Make<UILabel>(path + "/Result_Panel/Wave" + i));
            score.Time_Guage = Make<UISprite>(path + "/Gauge");
            panel.SetActive(true);
            Engine.Step();
            // The tower score starts at 100, and the result adds the run's 14: 114.
            Me._towerScore = "100";

            // The first wave starts at rank S (10 + 5 points); 30 seconds empty the gauge and the rank drops to A.
            score.SetStartData();
            score.SetStartWave();
            Assert.Equal("1", score.Wave_Num.text);
            Assert.Equal(15, score.GetCurrentWaveScore());
            score.StartCountdown();
            // Up to 5000 frames for the 30 seconds that empty the gauge.
            Until(() => score.GetCurrentWaveScore() == 14, 5000);
            // Stopped, so the wave score can't drop below 14 while the wave finishes.
            score.Stop_Countdown();
            Engine.Step();
            Assert.Equal(14, score.GetCurrentWaveScore());
            score.StartCoroutine(score.Finish_Wave());
            Until(() => score.isFinishCalScore, 500);
            Assert.Equal(14, score.GetScore());

            // Defeated in that first wave: the result panel adds the run's score to the tower score.
            score.StartCoroutine(score.Show_Result());
            Until(() => Me._towerScore == "114");
            Assert.Equal("114", GameObject.Find(path + "/Result_total_score/num").GetComponent<UILabel>().text);
            // The first wave's row reads DEFEATED, since the run ended in it.
            Assert.Equal("DEFEATED", score.Result_Score_Wave_01.text);
        }
    
        [Fact]
        public void TheWaveRouletteShowsTheRolledEffectsAndStopsOnTheOneTheServerChose()
        {
            Play();
            // The Battle scene's roulette: six effect slots around the compass, and the tower controller it starts the next wave on.
            string path = "UI/Camera/Anchor/Roulette_Panel";
            UISprite[] slots = new UISprite[6];
            for (int i = 1; i <= 6; i++)
                slots[i - 1] = Make<UISprite>(path + "/SlotEffect" + i + "/Slot" + i);
            Make<TowerOfChampion_Controller>("UI/Camera");
            // Added only when absent, so the manager never gets a second AddBuff_Manual.
            if (GameObject.Find("Game_System_Manager").GetComponent<AddBuff_Manual>() == null)
                GameObject.Find("Game_System_Manager").AddComponent<AddBuff_Manual>();
            Roulette_Controller roulette = Make<Roulette_Controller>(path + "/Pivot_compass");
            Engine.Step();
            List<StatusEffect> table = GameStart.Manager<StatusEffectManager>()._list;
            // Six ids cycle through the table, so a table shorter than six still fills every slot.
            List<int> rolled = Enumerable.Range(0, 6).Select(i => int.Parse(table[i % table.Count]._id)).ToList();

            roulette.Setting_Effect(rolled, rolled[2]);

            StatusEffect chosen = table[2 % table.Count];
            // The arrow suffix follows the sign of the effect's value: _up when positive, _down
            // when negative, none at zero.
            string arrow = int.Parse(chosen._atr_value) > 0 ? "_up" : int.Parse(chosen._atr_value) < 0 ? "_down" : "";
            Assert.Equal("battle_status_" + chosen._type + arrow, slots[2].spriteName);
            // The wheel turns whole rounds and stops with the chosen slot (60 degrees a slot) under the pointer.
            // (Its turns are given as degrees times 0.002778, about 1/360.)
            for (int i = 0; i < 600; i++)
                Engine.Step();
            // 600 frames give the spin time to settle. The one-degree band either side of 240
            // allows for float rounding in localEulerAngles.
            Assert.InRange(roulette.transform.localEulerAngles.z, 239f, 241f);
        }
    }
}
