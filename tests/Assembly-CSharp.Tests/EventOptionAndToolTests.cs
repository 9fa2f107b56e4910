/*
 * Integration tests that boot the game client against an in-process GameServer, drive its event,
 * shop, option, sharing, banner and developer-tool components directly, and assert on both client
 * state (labels, PlayerPrefs, quality and screen settings) and the server's account data. Most
 * tests start from BootAndPlay, which logs in as a guest and creates a character. Give then seeds
 * the server inventory and re-chooses the character so the client reloads it. Helpers such as
 * TradingShopBanner, CollabShop and OptionScreen build the scene objects a screen component reads
 * before the test calls into it. Work that spans frames is advanced with Engine.Step or with
 * Engine.RunUntil, which takes an upper bound. Dispose restores the language and unloads the first
 * scene, so global state set by one test does not leak into the next.
 */
using System.Collections.Generic;
using System.Linq;
using com.pelroFen.chaosSphere.client;
using com.pelroFen.chaosSphere.client.messageHandler;
using com.pelroFen.chaosSphere.client.messageHandler.characterSystem;
using com.pelroFen.chaosSphere.common.networkObject;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Server = GameServer.GameServer;

using static Tests.SceneObjects;

namespace Tests
{
    /// <summary>Events and their shops, announcements, options, sharing, banners and the developer tools.</summary>
    public class EventOptionAndToolTests : System.IDisposable
    {
        /// <summary>
        /// Assigned only by BootAndPlay and by the tests that call GameStart.Boot(false)
        /// themselves. Give reads server.Accounts[0] from it, so Give must follow BootAndPlay.
        /// </summary>
        private Server server;

        /// <summary>
        /// Captured when xUnit constructs the class, which it does once per test, so each test
        /// restores the language it started with.
        /// </summary>
        private readonly string language = Localization.language;

        /// <summary>
        /// xUnit calls this after every test, whether it passed or failed. The language is put back
        /// because the option test switches it to THAI through a button.
        /// </summary>
        public void Dispose()
        {
            Localization.language = language;
            Player.FirstScene.Unload();
        }

        /// <summary>Boots to Menu, logs in as a guest, creates a warrior and plays it (the home checks skipped).</summary>
        private CharacterManager BootAndPlay()
        {
            server = GameStart.Boot(false);
            // The popup component is created and stepped once before the click, so its own
            // start-up has run by the time OnClickGuestLogin is called.
            Make<Login_Extra>("Login_Popup");
            Engine.Step();
            GameObject.Find("Login_Popup").GetComponent<Login_Extra>().OnClickGuestLogin();
            // Guest login is complete once the class-select scene is active. The later steps need
            // that login.
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Class_select", 300));
            PlayerPrefs.SetInt("ReconnectCheck", 1);
            CharacterManager characters = GameStart.Manager<CharacterManager>();
            ((CharacterSystemHandler)NetworkManager.getSingleton().getSystemHandler(SystemHandlerType.CHARACTER_SYSTEM_HANDLER)).sendCreateCharacter("Hero15", "male", "warrior");
            // The order of the checks matters: && stops early, so GetCurrentPlayerCharacter is
            // reached only once an index is set and the list has an entry.
            Assert.True(Engine.RunUntil(() => characters.characterIndex >= 0 && characters._playerList.Count > 0 && characters.GetCurrentPlayerCharacter()._name == "Hero15", 300));
            return characters;
        }

        /// <summary>The server gives the playing character some items; choosing it again brings them to the client.</summary>
        private void Give(CharacterManager characters, int itemId, int amount)
        {
            // The inventory id is derived from the arguments. For example, item 7000100 with
            // amount 7 gives 990000 + 100 + 7 = 990107. For item 9500100 with amount 2 it gives
            // 990102, and for item 9000100 with amount 1 it gives 990101. Each test calls Give
            // once, so these ids do not meet.
            server.Accounts[0].Heroes[0].Inventory.Add(new Inventory(990000 + itemId % 1000 + amount, itemId, string.Empty, amount, false, new System.Collections.ArrayList()));
            // The stack is added on the server side only. Choosing the same character again, with
            // its string _id parsed to an int, makes the client receive the updated inventory.
            GameStart.Service<CharacterSystem_Service>().sendChooseCharacter(int.Parse(characters.GetCurrentPlayerCharacter()._id));
            // FindAllItemAmount sums the item over the character's inventory list. Waiting for at
            // least the given amount means the client has caught up with the server.
            Assert.True(Engine.RunUntil(() => GameStart.Manager<InventoryManager>().FindAllItemAmount(itemId.ToString(), characters.GetCurrentPlayerCharacter()._inventoryItemList) >= amount, 300));
        }

        /// <summary>The trading shop's banner button and the shop prefab it opens (kept under an inactive holder, as a prefab is).</summary>
        private EventShop_Button TradingShopBanner()
        {
            Popup();
            // The inbox badge label is wired into the notification icon. The exchange test later
            // expects it to read "1" after one gift arrives.
            Make<GiftboxNotificationIcon>("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Right_Panel/Button_Inbox").giftboxNoti = Make<UILabel>("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Right_Panel/Button_Inbox/Badge/Count");
            // The shop under this holder stays inactive. The shop the exchange test uses is the
            // copy the banner makes, which it finds under UI_Root/Camera rather than here.
            Make<Transform>("Prefabs").gameObject.SetActive(false);
            // The single collected item is the token that Give puts in the inventory. Its amount
            // label at Collected/Item1 is the one the test watches.
            Make<EventShop_Controller>("Prefabs/EventShop").collectedItemIdList = new[] { "7000100" };
            Make<UILabel>("Prefabs/EventShop/Content/Scroll_View/Collected/Item1/amount");
            // Each reward row gets a button, sprite, amount text, event trigger and item-detail
            // setting. Item01 carries 5000100, the gift the exchange test expects, and Item02
            // carries 9000100.
            foreach (string row in new[] { "Item01", "Item02" })
            {
                string path = "Prefabs/EventShop/Content/Scroll_View/Reward/" + row;
                Make<BoxCollider>(path + "/Button");
                Make<UISprite>(path + "/Button");
                Make<UILabel>(path + "/Button/AmountText");
                Make<UIEventTrigger>(path);
                Make<EventItemDetail_Setting>(path).itemId = row == "Item01" ? 5000100 : 9000100;
            }
            Make<Transform>("Prefabs/EventShop/Content/Scroll_View/Reward/Background");
            EventShop_Button banner = Make<EventShop_Button>("Home_Panel/EventShop/Scroll/Grid/Event_Button_4");
            banner.eventShopType = EventShop_Button.EventShopType.tradingEventShop;
            banner.Object_to_create = GameObject.Find("Prefabs/EventShop");
            // The banner is given shop id 4. The test checks that the opened shop copy reports the
            // same id.
            banner.SetEventShopId(4);
            return banner;
        }

        [Fact]
        public void ExchangingInTheEventShopTradesTheCollectedItemsForAGiftAndRefusesWhenTooFewAreCollected()
        {
            // One exchange of 5000100 takes the collected count from 7 to 2, so it costs 5 tokens.
            // A second exchange with only 2 left must be refused.
            CharacterManager characters = BootAndPlay();
            Give(characters, 7000100, 7);
            // SendMessage calls the banner's OnClick, as a UI click would, which opens the shop
            // copy.
            TradingShopBanner().gameObject.SendMessage("OnClick");
            EventShop_Controller shop = GameObject.Find("UI_Root/Camera").GetComponentInChildren<EventShop_Controller>();
            Assert.Equal(4, shop.shopId);
            UILabel collected = shop.transform.Find("Content/Scroll_View/Collected/Item1/amount").GetComponent<UILabel>();
            // The amount label fills in over frames once the shop has read the inventory, shown as
            // "x " followed by the count.
            Assert.True(Engine.RunUntil(() => collected.text == "x 7", 300));

            shop.ExchangeItem(5000100);
            // The wait covers both the new label and the service's finish flag, so the server-side
            // gift check below runs only after the exchange is complete.
            Assert.True(Engine.RunUntil(() => collected.text == "x 2" && GameStart.Service<ShopSystem_Service>().Get_FinishExchangeItem(), 300));
            Assert.Equal(5000100, server.Accounts[0].Gifts[0].getItemId());
            Assert.Equal("1", GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Right_Panel/Button_Inbox/Badge/Count").GetComponent<UILabel>().text);
            Assert.Equal(Notification_Popup_Message.CheckMessage("buySuccess_giftbox"), GameObject.Find("Camera/Message_Popup_Panel/Message_Label").GetComponent<UILabel>().text);

            shop.ExchangeItem(5000100);
            // Only one step is run. The refusal message is expected at once, and the server still
            // holds just the one gift from the first exchange.
            Engine.Step();
            Assert.Equal(Notification_Popup_Message.CheckMessage("invalidAmount"), GameObject.Find("Camera/Message_Popup_Panel/Message_Label").GetComponent<UILabel>().text);
            Assert.Single(server.Accounts[0].Gifts);
        }

        [Fact]
        public void TradingATokenInTheSpecialDungeonDrawsAPrizeIntoTheGiftBoxAndTheTickerTellsEveryone()
        {
            // One token is given, so exactly one trade succeeds and the second is stopped by the
            // client.
            CharacterManager characters = BootAndPlay();
            Give(characters, 7000100, 1);
            Make<UILabel>("UI_Root/Camera/Message_Popup_Panel/Message_Label");
            Make<PopupPanel_Setting>("UI_Root/Camera/Message_Popup_Panel");
            Make<GiftboxNotificationIcon>("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Right_Panel/Button_Inbox").giftboxNoti = Make<UILabel>("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Right_Panel/Button_Inbox/Badge/Count");
            Make<Atlas_ItemIcon_Controller>("MainCamera");
            Special_Dungeon_TradeItem trade = Make<Special_Dungeon_TradeItem>("SpecialDungeon");
            // The trade list holds the same token id that Give supplies. The button text ends with
            // the owned count in brackets.
            trade.tradeItemIdList = new[] { 7000100 };
            trade.BlackFade = Make<UISprite>("SpecialDungeon/BlackFade").gameObject;
            trade.Effect = Make<Transform>("SpecialDungeon/Effect").gameObject;
            trade.ItemDescFrame = Make<UISprite>("SpecialDungeon/DescFrame").gameObject;
            trade.ItemFrame = Make<UISprite>("SpecialDungeon/Frame");
            trade.ItemSprite = Make<UISprite>("SpecialDungeon/Frame/Icon");
            trade.ItemDesc = Make<UILabel>("SpecialDungeon/DescFrame/Desc");
            trade.buttonText = Make<UILabel>("SpecialDungeon/Trade/Label");
            // The shop id is set before SelectDungeonType. The test expects that call to return
            // true and to show "[1]" for the single token.
            trade.SetShopId(4);
            Assert.True(trade.SelectDungeonType());
            Assert.EndsWith("[1]", trade.buttonText.text);
            UILabel ticker = GameObject.Find("Game_Notification/Announce_Label").GetComponent<UILabel>();

            trade.SelectTradeFirstItem();
            // The trade waits up to 600 until the button shows "[0]", meaning the token has been
            // taken from the client's inventory.
            Assert.True(Engine.RunUntil(() => trade.buttonText.text.EndsWith("[0]"), 600));

            Gift prize = Assert.Single(server.Accounts[0].Gifts);
            // The prize is drawn, so either of the two item ids is accepted. The description and
            // ticker checks below are built from whichever one came.
            Assert.Contains(prize.getItemId(), new[] { 5000200, 6000100 });
            Item item = GameStart.Manager<ItemManager>().Find_Item(prize.getItemId().ToString());
            // The description is the localized item name and level, then " x" and the gift amount.
            Assert.Equal(GameWordingUtility.Get_ItemLocalize(item._name, item._lv) + " x" + prize.getAmount(), trade.ItemDesc.text);
            Assert.Contains("Hero15", ticker.text);
            Assert.Contains(GameWordingUtility.Get_ItemLocalize(item._name, item._lv), ticker.text);

            // The token is spent: a second trade is stopped before it reaches the server.
            trade.SelectTradeFirstItem();
            Assert.Equal(Notification_Popup_Message.CheckMessage("notOwnItem"), GameObject.Find("UI_Root/Camera/Message_Popup_Panel/Message_Label").GetComponent<UILabel>().text);
        }

        /// <summary>The collab event screen: stamp books, the draw tab and the reveal windows, and the reward prefabs it loads.</summary>
        private static CollabEventShop_Controller CollabShop()
        {
            // The message popup, inbox badge and item icon controller are the same set the special
            // dungeon test builds. The collab screen writes to them when it refuses or rewards.
            Make<UILabel>("UI_Root/Camera/Message_Popup_Panel/Message_Label");
            Make<PopupPanel_Setting>("UI_Root/Camera/Message_Popup_Panel");
            Make<GiftboxNotificationIcon>("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Right_Panel/Button_Inbox").giftboxNoti = Make<UILabel>("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Right_Panel/Button_Inbox/Badge/Count");
            Make<Atlas_ItemIcon_Controller>("MainCamera");
            // The stamp's reveal prefab, as the asset bundle holds it.
            GameObject stamp = AssetBundles.AssetBundleManager.LoadAssetAsync("eventdungeonshopreward_prefab_bundle", "Event_CollabReward_9500100", typeof(GameObject)).GetAsset<GameObject>();
            stamp.AddComponent<UISprite>();
            stamp.AddComponent<UIButton>();
            stamp.AddComponent<BoxCollider>();
            GameObject stampFrame = new GameObject("Frame");
            stampFrame.transform.parent = stamp.transform;
            new GameObject("Amount").AddComponent<UILabel>().transform.parent = stampFrame.transform;
            stamp.AddComponent<CollabEventShop_DrawRewardDetail_Setting>();
            CollabEventShop_Controller collab = Make<CollabEventShop_Controller>("Collab");
            // These two arrays line up by index, so stamp 9500100 is paired with the amount 1.
            collab.collectionIdList = new[] { "9500100" };
            collab.collectionIdAmountList = new[] { 1 };
            // There is one badge per stamp book plus an overall badge. After Give of 2 stamps, the
            // overall badge is expected to read "2".
            collab.collectionNotiTextList = new List<UILabel> { Make<UILabel>("Collab/Book/Badge/Count") };
            collab.collectionNotiAllText = Make<UILabel>("Collab/Badge/Count");
            Make<BoxCollider>("Collab/Draw");
            collab.useDrawTokenObjectInButtonList = new List<GameObject> { Make<Transform>("Collab/Draw/Token0").gameObject };
            collab.eventShopDurationText = Make<UILabel>("Collab/Duration");
            collab.eventShopNameText = Make<UILabel>("Collab/Name");
            collab.collectionWarningPanel = Make<UISprite>("Collab/Warning").gameObject;
            collab.collectionUsePanel = Make<Transform>("Collab/Use").gameObject;
            collab.revealCollectionItem_frame = Make<Transform>("Collab/Use/Frame").gameObject;
            collab.revealCollectionItem_code = Make<UILabel>("Collab/Use/Frame/Code/Label");
            collab.revealCollectionItem_timer = Make<UILabel>("Collab/Use/Frame/Timer");
            collab.revealCollectionItem_warning = Make<UISprite>("Collab/Use/Frame/Warning").gameObject;
            collab.revealCollectionItem_button = Make<UISprite>("Collab/Use/Frame/Close").gameObject;
            // The normal reward prefab needs an Icon sprite and a Frame/Amount label. These are
            // added to the loaded asset before the draw tab uses it.
            GameObject normal = AssetBundles.AssetBundleManager.LoadAssetAsync("eventdungeonshopreward_prefab_bundle", "Event_NormalReward_0", typeof(GameObject)).GetAsset<GameObject>();
            normal.AddComponent<UISprite>();
            normal.AddComponent<UIButton>();
            new GameObject("Icon").AddComponent<UISprite>().transform.parent = normal.transform;
            GameObject frame = new GameObject("Frame");
            frame.transform.parent = normal.transform;
            new GameObject("Amount").AddComponent<UILabel>().transform.parent = frame.transform;
            // The draw token id matches the item the draw test gives. The owned count goes into
            // the matching label in ownDrawTokenAmountTextList.
            collab.drawTokenIdList = new[] { "9000100" };
            collab.ownDrawTokenAmountTextList = new List<UILabel> { Make<UILabel>("Collab/Draw/Own") };
            Make<UISprite>("Collab/Draw/Token0/Token");
            Make<UILabel>("Collab/Draw/Token0/Token/Label");
            collab.drawRewardLockPanel = Make<Transform>("Collab/Draw/Lock").gameObject;
            // The prizes are placed under the level 5 and level 6 parents. The draw test waits for
            // Event_Reward_5000200 to appear under the level 5 one.
            collab.drawRewardLevel5PanelParent = Make<Transform>("Collab/Draw/Level5").gameObject;
            collab.drawRewardLevel6PanelParent = Make<Transform>("Collab/Draw/Level6").gameObject;
            collab.drawRewardCloseShopTimeText = Make<UILabel>("Collab/Draw/Ends");
            collab.drawRewardResultPanel = Make<Transform>("Collab/Reveal").gameObject;
            collab.revealDrawItem_frame = Make<UISprite>("Collab/Reveal/Frame");
            collab.revealDrawItem_whiteFade = Make<UISprite>("Collab/Reveal/White");
            collab.revealDrawItem_header = Make<UISprite>("Collab/Reveal/Header");
            collab.revealDrawItem_button = Make<UISprite>("Collab/Reveal/Button");
            collab.revealDrawItem_warning = Make<UILabel>("Collab/Reveal/Warning");
            collab.revealDrawItem_particle = Make<Transform>("Collab/Reveal/Particle").gameObject;
            return collab;
        }

        [Fact]
        public void UsingACollabStampGivesItsVoucherCodeAndSpendsTheStamp()
        {
            CharacterManager characters = BootAndPlay();
            // Two stamps are given so that one remains after use, which shows the spend was
            // exactly one: 2 − 1 = 1 on both the client and the server.
            Give(characters, 9500100, 2);
            CollabEventShop_Controller collab = CollabShop();
            collab.SetShopId(4);
            Assert.Equal("2", collab.collectionNotiAllText.text);

            // Using a stamp takes two calls. UseCollectionItem selects the stamp, and
            // ConfirmUseCollectionItem sends the request. The code label stays empty until the
            // reply comes back.
            collab.UseCollectionItem("9500100");
            collab.ConfirmUseCollectionItem();
            Assert.True(Engine.RunUntil(() => collab.revealCollectionItem_code.text != string.Empty, 300));

            // The voucher code begins with "V", the stamp id and a dash. Only that prefix is
            // checked.
            Assert.StartsWith("V9500100-", collab.revealCollectionItem_code.text);
            Assert.Equal(1, GameStart.Manager<InventoryManager>().FindAllItemAmount("9500100", characters.GetCurrentPlayerCharacter()._inventoryItemList));
            Assert.Equal(1, server.Accounts[0].Heroes[0].Inventory.Find(x => x.getItemId() == 9500100).getAmount());
        }

        [Fact]
        public void EventNewsAndTheClosingWarningRunInTheTickerAndAnEventsResultGiftsReachTheGiftList()
        {
            CharacterManager characters = BootAndPlay();
            // The PVP score is set on the server before the event starts and ends, so that ending
            // the event produces the result gifts checked at the end.
            server.Accounts[0].Heroes[0].PvpScore = 30;
            UILabel ticker = GameObject.Find("Game_Notification/Announce_Label").GetComponent<UILabel>();
            List<string> shown = new List<string>();

            // Starting and ending event 1 and then announcing the close gives the client four
            // announcements to queue.
            server.StartEvent(1);
            server.EndEvent(1);
            server.CloseServer("Closing at noon", false);
            Game_Notification_Manager notices = GameObject.Find("Game_Notification").GetComponent<Game_Notification_Manager>();
            // A shorter showTime makes the ticker move through the queue fast enough for the
            // 5000-step bound.
            notices.showTime = 0.5f;
            Assert.True(Engine.RunUntil(() => notices.Get_AnnounceCount() == 4, 100));
            // This loop records each distinct non-empty ticker text in the order it first appears,
            // and stops when the closing text is shown.
            Assert.True(Engine.RunUntil(() =>
            {
                if (ticker.text != string.Empty && !shown.Contains(ticker.text))
                {
                    shown.Add(ticker.text);
                }
                return ticker.text == "Closing at noon";
            }, 5000));

            Item sphere = GameStart.Manager<ItemManager>().Find_Item("5000100");
            // The result line is wrapped in NGUI colour markup. It lists the localized item with
            // its count and the diamond label with 20.
            Assert.Equal(new[] { "event_name_pvp",
                "[FFFF00FF]event_name_pvp [ " + GameWordingUtility.Get_ItemLocalize(sphere._name, sphere._lv) + " x1 " + GameWordingUtility.Get_NormalLocalize("label_diamond") + " x20 ][-]",
                "Closing at noon" }, shown);
            // The result gifts are checked on the client's user data. One is the 5000100 item and
            // one is 20 gems, matching the ticker text.
            List<Gift> gifts = GameStart.Manager<UserDataManager>().GetCurrentUserData()._giftList;
            Assert.Contains(gifts, g => g.getItemId() == 5000100);
            Assert.Contains(gifts, g => g.getGem() == 20);
        }

        /// <summary>The option screen: each public button object and collider, named as PressButton knows them.</summary>
        private static Option_Controller OptionScreen()
        {
            Option_Controller options = Make<Option_Controller>("Option");
            // Reflection fills each public GameObject field with a sprite object, and each public
            // Collider field with a box collider, named after the field. Fields such as Credit and
            // Combo_Setting_Collier_AllCombo then exist when the test reads them. Fields of other
            // types are left, which is why the slider and its label are set by hand below.
            foreach (System.Reflection.FieldInfo field in typeof(Option_Controller).GetFields())
            {
                if (field.FieldType == typeof(GameObject))
                {
                    field.SetValue(options, Make<UISprite>("Option/" + field.Name).gameObject);
                }
                else if (field.FieldType == typeof(Collider))
                {
                    field.SetValue(options, Make<BoxCollider>("Option/" + field.Name));
                }
            }
            options.HPSlider = Make<UISlider>("Option/HPSlider");
            options.HPValue_Text = Make<UILabel>("Option/HPSlider/Value");
            Make<Transform>("Option/ACCOUNT_Panel/Itemcode");
            return options;
        }

        private static void Press(Option_Controller options, string button)
        {
            // Only the name of the new object carries meaning here. It is not parented, so it
            // stays at the scene root.
            options.PressButton(new GameObject(button));
        }

        [Fact]
        public void OptionsApplyWhatIsStoredAndEachButtonStoresAndAppliesItsChoice()
        {
            CharacterManager characters = BootAndPlay();
            // The stored setting 3 makes the menu apply quality level 8 at half the stored full
            // width. Choosing High then gives level 6 at full width and stores 1.
            PlayerPrefs.SetInt("CurrentQualitySetting", 3);
            GameQualitySetting menu = Make<GameQualitySetting>("Menu_Quality");
            menu.isMenu = true;
            Engine.Step();
            Assert.Equal(8, QualitySettings.GetQualityLevel());
            int fullWidth = PlayerPrefs.GetInt("OriginalScreenWidth");
            // The width is an integer half. For a stored width of 1920, the screen would be 960.
            Assert.Equal(fullWidth / 2, Screen.width);
            GameQualitySetting high = Make<GameQualitySetting>("Quality_High");
            Engine.Step();
            // Quality_High is stepped once before the click, so its start-up has run first.
            high.gameObject.SendMessage("OnClick");
            Assert.Equal(6, QualitySettings.GetQualityLevel());
            Assert.Equal(fullWidth, Screen.width);
            Assert.Equal(1, PlayerPrefs.GetInt("CurrentQualitySetting"));

            // These stored choices are what the option screen applies on its first step. "normal"
            // gives 30 fps and quality level 7 at half width, and "30" puts the HP slider at 0.3.
            PlayerPrefs.SetString("option_framerate", "normal");
            PlayerPrefs.SetString("option_graphic", "normal");
            PlayerPrefs.SetString("autopotion_hp_value", "30");
            PlayerPrefs.SetString("autocombo", "atk");
            PlayerPrefs.SetString("LoginType", "guest");
            Option_Controller options = OptionScreen();
            Engine.Step();
            Assert.Equal(30, Application.targetFrameRate);
            Assert.Equal(7, QualitySettings.GetQualityLevel());
            Assert.Equal(fullWidth / 2, Screen.width);
            Assert.Equal(0.3f, options.HPSlider.value, 3);
            Assert.Equal("atk", PlayerPrefs.GetString("autocombo"));
            // The Facebook button's collider is expected to stay enabled when the login type is
            // guest.
            Assert.True(options.Facebook_Button.enabled);

            // Each press stores a string choice in PlayerPrefs and applies it at once. The checks
            // below read both the applied engine values and the stored strings.
            Press(options, "Graphic_Button02");
            Press(options, "Framerate_Button02");
            Press(options, "Music_Button01");
            Press(options, "SFX_Button01");
            Press(options, "Stimeout_Button02");
            Press(options, "Guard_Noti_01");
            Press(options, "Auto_Potion_01");
            Press(options, "AutoBattle_ComboOption_01");
            Press(options, "Credit");
            // A slider value of 0.456 is shown as "46%" and stored as "46", so it is rounded to
            // the nearest whole percent.
            options.UpdateHPValue(0.456f);
            Assert.Equal(6, QualitySettings.GetQualityLevel());
            Assert.Equal(fullWidth, Screen.width);
            Assert.Equal(60, Application.targetFrameRate);
            Assert.Equal(0f, GameObject.Find("Game_Music_Manager").GetComponent<Game_Music_Manager>().Music_Source01.volume);
            Assert.Equal(0f, GameObject.Find("Game_Sound_Manager").GetComponent<Game_Sound_Manager>().SFX_Combo_Manager.volume);
            Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
            Assert.False(options.Combo_Setting_Collier_AllCombo.enabled);
            Assert.True(options.Credit.activeSelf);
            Assert.Equal("46%", options.HPValue_Text.text);
            Assert.Equal(new[] { "high", "high", "off", "off", "on", "off", "off", "off", "46" },
                new[] { "option_graphic", "option_framerate", "option_music", "option_sfx", "option_timeout", "blocknoti", "autopotion", "autocombo", "autopotion_hp_value" }.Select(PlayerPrefs.GetString));

            // A new language logs the player out to the menu, keeping the login type.
            Press(options, "Language_Button01");
            Assert.Equal("THAI", Localization.language);
            Assert.True(Engine.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Menu", 300));
            Assert.Equal("guest", PlayerPrefs.GetString("LoginType"));
        }

        [Fact]
        public void SharingAScreenshotSignsInToFacebookPostsThePhotoAndPutsTheShareButtonBack()
        {
            // There is no server boot. Engine.Reset alone is enough, because the sharing flow
            // checked here uses only the FB object.
            Engine.Reset();
            ShareScreenshotFacebook share = Make<ShareScreenshotFacebook>("UI_Root/Camera/Share_Button");
            share.transform.localPosition = new Vector3(400, -200, 0);
            share.Critical_Flash = new GameObject("Critical_Flash");
            UISprite left = Make<UISprite>("UI_Root/Camera/Left_UI_Panel");
            Make<UISprite>("UI_Root/Camera/Top_UI_Panel");
            UISprite shot = Make<UISprite>("UI_Root/Camera/SS_Component");
            // The post count is taken before the click, so the new post is read at that index even
            // if earlier tests have posted.
            int posted = Facebook.Unity.FB.Posted.Count;
            Engine.Step();

            share.OnClick();
            // The result of this wait is not asserted. It only advances up to 10 steps while the
            // button moves off screen past x −1000.
            Engine.RunUntil(() => share.transform.localPosition.x < -1000, 10);
            Assert.True(Facebook.Unity.FB.IsLoggedIn);
            // The button returning to its starting position marks the end of the share. By then
            // the photo has been posted to the me/photos edge.
            Assert.True(Engine.RunUntil(() => share.transform.localPosition == new Vector3(400, -200, 0), 300));
            Assert.Equal("me/photos", Facebook.Unity.FB.Posted[posted]);
            // The left panel fades back to full alpha and the screenshot sprite to zero once
            // sharing ends.
            Assert.True(Engine.RunUntil(() => left.alpha == 1 && shot.alpha == 0, 100));
        }

        [Fact]
        public void NoticeBannersOpenTheirLinkAndComeBackWhenShownAgain()
        {
            Engine.Reset();
            GameObject board = new GameObject("NoticeBoard");
            // The board starts inactive, so the controller added below is set up while inactive,
            // and its activation runs only when the board is switched on.
            board.SetActive(false);
            GameObject first = Make<UISprite>("NoticeBoard/Banner1").gameObject;
            GameObject second = Make<UISprite>("NoticeBoard/Banner2").gameObject;
            NoticeBannerController notices = board.AddComponent<NoticeBannerController>();
            // bannerList is private, so it is set through reflection. The null entry shows that
            // the controller copes with a gap in the list.
            typeof(NoticeBannerController).GetField("bannerList", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(notices, new List<GameObject> { first, second, null });
            List<string> log = new List<string>();
            // Opening a URL here writes an "Application.OpenURL …" log line. The callback records
            // every log message, so the test can count how many links were opened.
            Application.LogCallback record = (condition, trace, type) => log.Add(condition);
            Application.logMessageReceived += record;
            try
            {
                // The first banner is hidden and then the board is activated. The banner must be
                // shown again, because activation restores the hidden banners.
                notices.HideSubBanner(first);
                board.SetActive(true);
                Assert.True(first.activeSelf);

                // Only the real link opens. "NONE" and the empty string are both skipped, so
                // exactly one OpenURL line is logged.
                notices.CallURLLink("https://example.com/news");
                notices.CallURLLink("NONE");
                notices.CallURLLink(string.Empty);
                Assert.Single(log, x => x.StartsWith("Application.OpenURL"));
                Assert.Contains("Application.OpenURL https://example.com/news", log);
            }
            finally
            {
                // The callback is removed even when an assertion fails, so later tests do not add
                // to this list.
                Application.logMessageReceived -= record;
            }
        }

        [Fact]
        public void TheBattleShortcutPutsTheTypedCharacterAndStageIntoABattleAndTheFpsReadoutShowsTheRealRate()
        {
            CharacterManager characters = BootAndPlay();
            // The labels are read by their fixed paths under the panel: character index 0,
            // sub-stage 101010001, battle type boss and place Forest.
            Make<UILabel>("ShortCutBattle_Panel/Frame01/char_label").text = "0";
            Make<UILabel>("ShortCutBattle_Panel/Frame02/stage_label").text = "101010001";
            Make<UILabel>("ShortCutBattle_Panel/Frame03/boss_label").text = "boss";
            Make<UILabel>("ShortCutBattle_Panel/Frame04/place_label").text = "Forest";
            Shortcut_to_battle shortcut = Make<Shortcut_to_battle>("ShortCutBattle_Panel");

            shortcut.ShortcutTrigger();
            PlayerCharacter hero = characters._playerList[0];
            // The dungeon and stage are the leading digits of the sub-stage. From 101010001 come
            // "101", the first three digits, and "1010100", the first seven. The hit points are
            // set to 20000.
            Assert.Equal(new[] { "101", "1010100", "101010001", "boss", "20000" }, new[] { hero._currentDungeon, hero._currentStage, hero._currentSubStage, hero._currentBattleType, hero._currentHitpoint });
            // Each learned skill gets a matching count entry, so the two lists have equal length.
            Assert.Equal(hero._learnSkillList.Count, hero._learnSkillCountList.Count);
            Assert.Equal("Battle", PlayerPrefs.GetString("Next_Scene"));
            Assert.Equal("Forest", PlayerPrefs.GetString("Place_name"));
            Assert.Equal("101010001", PlayerPrefs.GetString("short_stage"));

            // The readout counts real frames, whatever the battle's time scale.
            Check_FPS_Realtime fps = Make<UILabel>("FPS_Label").gameObject.AddComponent<Check_FPS_Realtime>();
            fps.isShow = true;
            // Halving the time scale halves Time.deltaTime. The expected text divides by the time
            // scale, so it gives the unscaled rate: at a real 1/60 s frame, 0.5 / (1/120) = 60.
            Time.timeScale = 0.5f;
            try
            {
                Assert.True(Engine.RunUntil(() => fps.GetComponent<UILabel>().text != string.Empty, 100));
                Assert.Equal("FPS : " + Mathf.RoundToInt(Time.timeScale / Time.deltaTime), fps.GetComponent<UILabel>().text);
            }
            finally
            {
                // The time scale is global, so it is put back even when the assertion fails.
                Time.timeScale = 1f;
            }
        }

        [Fact]
        public void TheDropSimulatorCountsWhatTheStagesPlaysDropAndNamesAWrongDungeon()
        {
            server = GameStart.Boot(false);
            // The simulation flag is set on the system manager before the tool is built.
            GameStart.Manager<Game_System_Manager>().isSimulation = true;
            GameObject tool = new GameObject("Simulation");
            // The tool stays inactive while it is wired, so its start-up code first runs, with all
            // fields set, when it is activated below.
            tool.SetActive(false);
            Simulation_MonsterDrop simulator = tool.AddComponent<Simulation_MonsterDrop>();
            tool.AddComponent<Atlas_ItemIcon_Controller>();
            simulator.type = Simulation_MonsterDrop.checkType.dungeon;
            simulator.dungeonSimulationCanvas = Make<Canvas>("Simulation/Canvas");
            // Every public InputField, Text and Toggle field gets an object of exactly that type,
            // named after the field under the canvas. The test then reads and writes them by
            // field.
            foreach (System.Reflection.FieldInfo field in typeof(Simulation_MonsterDrop).GetFields())
            {
                if (field.FieldType == typeof(UnityEngine.UI.InputField) || field.FieldType == typeof(UnityEngine.UI.Text) || field.FieldType == typeof(UnityEngine.UI.Toggle))
                {
                    field.SetValue(simulator, Make<Transform>("Simulation/Canvas/" + field.Name).gameObject.AddComponent(field.FieldType));
                }
            }
            simulator.dayOrNightToggleGroup = Make<UnityEngine.UI.ToggleGroup>("Simulation/Canvas/DayNight");
            simulator.normalOrHardToggleGroupl = Make<UnityEngine.UI.ToggleGroup>("Simulation/Canvas/Mode");
            UnityEngine.UI.Toggle day = Make<UnityEngine.UI.Toggle>("Simulation/Canvas/DayNight/Day_Toggle");
            day.group = simulator.dayOrNightToggleGroup;
            // Day and Normal are each switched on inside their own group, so the simulation runs
            // in day and normal mode.
            day.isOn = true;
            UnityEngine.UI.Toggle normal = Make<UnityEngine.UI.Toggle>("Simulation/Canvas/Mode/Normal_Toggle");
            normal.group = simulator.normalOrHardToggleGroupl;
            normal.isOn = true;
            // The canvas is turned off before activation, so the wait below can tell that the tool
            // itself turned it back on.
            simulator.dungeonSimulationCanvas.gameObject.SetActive(false);
            tool.SetActive(true);
            Assert.True(Engine.RunUntil(() => simulator.dungeonSimulationCanvas.gameObject.activeSelf, 300));

            simulator.SetDefaultValue();
            simulator.dungeonInputField.text = "101";
            simulator.stageInputField.text = "10101";
            simulator.repeatPlayTimeInputField.text = "3";
            // Dungeon 101, stage 10101, played 3 times.
            simulator.SimulateDungeon();

            // Three plays of four battles with the stage's two-monster group, and one boss a play.
            Assert.StartsWith("<===== Fighting Summary =====>\nWin 24 Monsters\n", simulator.summaryText.text);
            Assert.Contains("Win 3 Boss\n", simulator.summaryText.text);
            Assert.Contains("||===== Play Round 3=====||", simulator.progressText.text);

            // a stage without a boss group fights no boss
            simulator.dungeonInputField.text = "401";
            simulator.stageInputField.text = "40101";
            simulator.SimulateDungeon();
            Assert.Contains("Win 0 Boss\n", simulator.summaryText.text);

            // Dungeon 999 gets only the message as the whole summary. The stage field is left as
            // it was until ClearValue empties it.
            simulator.dungeonInputField.text = "999";
            simulator.SimulateDungeon();
            Assert.Equal("Don't have any Dungeon", simulator.summaryText.text);
            simulator.ClearValue();
            Assert.Equal(string.Empty, simulator.stageInputField.text);
        }

        [Fact]
        public void TheNetworkLogWindowAndTheAnalyticsRecordWhatThePlayerDoesOnlyWhenSwitchedOn()
        {
            server = GameStart.Boot(false);
            Game_Analytic_Manager analytics = GameObject.Find("Game_Analytics_Manager").GetComponent<Game_Analytic_Manager>();
            // The analytics object gets a GoogleAnalyticsV3 component. The screens and events
            // lists it keeps are what the checks read.
            analytics.Analytic = analytics.gameObject.AddComponent<GoogleAnalyticsV3>();
            Make<Login_Extra>("Login_Popup");
            Engine.Step();
            GameObject.Find("Login_Popup").GetComponent<Login_Extra>().OnClickGuestLogin();
            Assert.True(Engine.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Class_select", 300));
            // Analytics is still switched off here, so this stage event must leave both lists
            // empty.
            analytics.StageEvent("Chapter 1", Game_Analytic_Manager.Dungeon_Action.Clear, "3");
            Assert.Empty(analytics.Analytic.screens);
            Assert.Empty(analytics.Analytic.events);

            analytics.isUseAnalytic = true;
            GameStart.Service<CharacterSystem_Service>().sendRequestCharacterList();
            // Once analytics is on, the reply to the character-list request records the Character
            // Select screen.
            Assert.True(Engine.RunUntil(() => analytics.Analytic.screens.Count > 0, 300));
            analytics.ChangeScene(Game_Analytic_Manager.Scene.Battle, "3");
            analytics.StageEvent("Chapter 1", Game_Analytic_Manager.Dungeon_Action.Defeat, "3");
            // A scene name takes the given suffix, as in "Battle 3". A stage event is recorded as
            // chapter/action/Stage n/1.
            Assert.Equal(new[] { "Character Select", "Battle 3" }, analytics.Analytic.screens);
            Assert.Equal(new[] { "Chapter 1/Defeat/Stage 3/1" }, analytics.Analytic.events);

            // The developer's log window shows each request the game sends.
            UITextList log = Make<UITextList>("Camera/LogWindow_Panel/LogWindow/LogArea");
            // Log-in-textbox mode is switched off in finally, so later tests do not write to this
            // window.
            NetworkManager.getSingleton().setLogInTextBoxMode(true);
            try
            {
                GameStart.Service<CharacterSystem_Service>().sendRequestCharacterList();
                Assert.Contains(log.Paragraphs, x => x.Contains("sendGetCharacterList"));
            }
            finally
            {
                NetworkManager.getSingleton().setLogInTextBoxMode(false);
            }
        }

        [Fact]
        public void OfflineTheHomeScreenUnlocksPvpAndTheTowerWithoutAskingForEvents()
        {
            // The boot flag here is true, unlike the other tests, and no login happens, so the
            // character index is set by hand before the event home reads it.
            GameStart.Boot(true);
            CharacterManager characters = GameStart.Manager<CharacterManager>();
            characters.characterIndex = 0;
            Event_Controller events = EventHome();

            // One step after Get_EventList, PVP and the tower are unlocked, the dungeon and
            // immortal events stay locked, and the event fetch is not reported as finished.
            events.Get_EventList();
            Engine.Step();
            Assert.False(events.pvpEvent.lockObject.activeSelf);
            Assert.False(events.towerEvent.lockObject.activeSelf);
            Assert.True(events.dungeonEvent.lockObject.activeSelf);
            Assert.True(events.immortalEvent.lockObject.activeSelf);
            Assert.False(events.CheckFinishGetEvent());
        }

        [Fact]
        public void DrawingInTheCollabShopSpendsTheTokenRevealsThePrizeAndRefusesWithoutTokens()
        {
            CharacterManager characters = BootAndPlay();
            // A single draw token means the first draw succeeds and the second is refused.
            Give(characters, 9000100, 1);
            CollabEventShop_Controller collab = CollabShop();
            ShopSystem_Service shops = GameStart.Service<ShopSystem_Service>();
            collab.SetShopId(4);
            // The draw shop id is set only after the shop data has arrived, since SetDrawShopId
            // comes after Get_FinishGetShop is true.
            Assert.True(Engine.RunUntil(() => shops.Get_FinishGetShop(), 300));
            collab.SetDrawShopId();
            // The prize list has loaded once Event_Reward_5000200 exists under the level 5 parent.
            // At that point the lock panel is hidden and both token labels show 1.
            Assert.True(Engine.RunUntil(() => collab.drawRewardLevel5PanelParent.transform.Find("Event_Reward_5000200") != null, 300));
            Assert.False(collab.drawRewardLockPanel.activeSelf);
            Assert.Equal("1", collab.ownDrawTokenAmountTextList[0].text);
            Assert.Equal("1", GameObject.Find("Collab/Draw/Token0/Token/Label").GetComponent<UILabel>().text);

            collab.DrawItem();
            // The reveal object is named after the prize. The server then holds exactly that one
            // gift, and the client's token count is 0.
            Assert.True(Engine.RunUntil(() => collab.drawRewardResultPanel.transform.Find("Reveal_Reward_5000200") != null, 300));
            Assert.Equal(5000200, Assert.Single(server.Accounts[0].Gifts).getItemId());
            Assert.Equal(0, GameStart.Manager<InventoryManager>().FindAllItemAmount("9000100", characters.GetCurrentPlayerCharacter()._inventoryItemList));
            Assert.True(Engine.RunUntil(() => GameObject.Find("Game_Notification/Announce_Label").GetComponent<UILabel>().text.Contains("Hero15"), 100));

            // With no tokens left, the second draw is refused at once with the invalidAmount
            // message, without stepping the engine.
            collab.DrawItem();
            Assert.Equal(Notification_Popup_Message.CheckMessage("invalidAmount"), GameObject.Find("UI_Root/Camera/Message_Popup_Panel/Message_Label").GetComponent<UILabel>().text);
        }
    }
}
