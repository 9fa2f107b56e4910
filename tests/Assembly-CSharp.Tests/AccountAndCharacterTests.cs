/*
 * Drives the game client through the start of play against a GameServer object the tests reach
 * directly: login and registration, character creation with its tutorial battle, the camp and home
 * screens, options, reconnects and kicks, offline play and the update bar. Each test boots through
 * GameStart.Boot and keeps the returned server in the server field. It builds the objects the
 * current scene needs by path with helpers such as ScenePopup, ClassSelect and Tab, then clicks
 * with SendMessage("OnClick") or calls handlers directly. Engine.Step, Run and RunUntil advance
 * frames, and every RunUntil has a frame limit whose result is asserted. Checks read client
 * managers, PlayerPrefs and the server's accounts and heroes, and xUnit's Dispose unloads the
 * first scene after each test.
 */
using System.Linq;
using com.pelroFen.chaosSphere.client;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Server = GameServer.GameServer;

using static Tests.SceneObjects;

namespace Tests
{
    /// <summary>The start, the account and the characters, from the Player's boot.</summary>
    public class AccountAndCharacterTests : System.IDisposable
    {
        /// <summary>
        /// The GameServer from GameStart.Boot. Tests change its accounts and heroes to set up
        /// cases, and read them back to check what the client sent. It stays null where a test
        /// boots without keeping it or never boots.
        /// </summary>
        private Server server;

        /// <summary>
        /// xUnit builds a fresh instance for each test and calls Dispose after it, passing or
        /// failing, so every test ends with Player.FirstScene.Unload.
        /// </summary>
        public void Dispose()
        {
            Player.FirstScene.Unload();
        }

        /// <summary>Boots to Menu and logs in as a guest from the login popup; the game goes on to Class_select.</summary>
        private Login_Extra BootAndLogin(bool clientMode = false)
        {
            // clientMode is handed to the boot as is; the offline tests are the ones that pass
            // true.
            server = GameStart.Boot(clientMode);
            // The message popup goes in before the login popup, as in every login sequence in this
            // file; ScenePopup makes it only once per scene.
            ScenePopup();
            Login_Extra login = Make<Login_Extra>("Login_Popup");
            Engine.Step();
            login.OnClickGuestLogin();
            // The guest login must reach Class_select within 300 frames, and a false result fails
            // here rather than later in ClassSelect's own scene check.
            Assert.True(Engine.RunUntil(() => Scene() == "Class_select", 300));
            return login;
        }

        /// <summary>
        /// Class_select's part for the camp and creation views: MainCamera (HomeCameraController),
        /// the creation panel under UI_Root/Camera (Character_Custom_Manager, Select_char on the
        /// confirm button), the selected-character panel and the chat overlay.
        /// </summary>
        private static HomeCameraController ClassSelect()
        {
            // Precondition: the game must already be in Class_select. Tests call this again after
            // that scene reloads (CampWithCharacter, the offline create loop) to get the fresh
            // camp.
            Assert.Equal("Class_select", Scene());
            ScenePopup();
            string panel = "UI_Root/Camera/Anchor/Create_Character_Panel/";
            foreach (string label in new[] { "Character_Profile_Panel/Character_name", "Character_Profile_Panel/detail", "PlayerNameFrame/Name_Button/Label", "TutorialDecisionFrame/Name_Header" })
            {
                Make<UILabel>(panel + label);
            }
            foreach (string sprite in new[] { "Male_portrait", "Male_portrait/Leg", "Female_portrait", "Female_portrait/Leg", "Character_Profile_Panel/Character_Profile/Gender_icon" })
            {
                Make<UISprite>(panel + sprite);
            }
            Make<UILabel>(panel + "Create_Char_Option_Panel/Class_Label");
            Make<UILabel>(panel + "Create_Char_Option_Panel/Explain_Label");
            Make<Transform>(panel + "Create_Char_Option_Panel/Back");
            Make<Transform>(panel + "Create_Char_Option_Panel/Cover");
            Make<UIWidget>(panel + "PlayerNameFrame");
            Make<UIWidget>(panel + "TutorialDecisionFrame");
            Make<Transform>("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor");
            Make<Character_Custom_Manager>("UI_Root/Camera");
            Make<UILabel>("Message_Box/Frame/Inner_Frame/Body");
            Make<UIWidget>("Black_fade");
            Make<Transform>("Paticle_Select_Char");
            Make<UILabel>("Select_Character_Panel/Name_Button/Label");
            Make<UISprite>("Select_Character_Panel/Job_Icon");
            Make<UIInput>("Delete_Button/Frame/Textbox");
            Make<HomeButtonController>("Delete_Button/Confirm").ButtonNum = 7;
            Make<HomeButtonController>("Select_Character_Panel/Play_Button").ButtonNum = 5;
            Select_char confirm = Make<Select_char>(panel + "PlayerNameFrame/CONFIRM_Button");
            // The tutorial choice's skip button is wired to the same Select_char that the
            // second-character test later calls SkipTutorial on.
            confirm.skipTutorialButton = Make<Transform>(panel + "TutorialDecisionFrame/Skip_Button").gameObject;
            // The chat overlay is looked up by its Chat tag, so it is built only when no tagged
            // object exists; a later call reuses any tagged object still present instead of adding
            // another.
            if (GameObject.FindWithTag("Chat") == null)
            {
                Chat_Controller chat = Make<Chat_Controller>("Chat/Chat_Panel");
                ChatUIController overlay = Make<ChatUIController>("Chat");
                overlay.gameObject.tag = "Chat";
                overlay.chatController = chat;
                overlay.chatPanel = Make<UIPanel>("Chat/Chat_Panel");
            }
            // Made last; tests detect a Class_select reload by MainCamera going missing, then call
            // ClassSelect again for the new camp.
            HomeCameraController camp = Make<HomeCameraController>("MainCamera");
            Engine.Run(10);
            return camp;
        }

        /// <summary>The player clicks a slot, picks a job and gender, types a name and confirms.</summary>
        private static void Create(HomeCameraController camp, string name, int job, int sex)
        {
            // Takes the first slot named Empty_Slot…; with no free slot Find gives null and the
            // SendMessage call throws, so Create needs an empty slot.
            GameObject slot = camp.Get_SlotList().Find(s => s.name.StartsWith("Empty_Slot"));
            slot.SendMessage("OnClick");
            // Buttons are made as Job<job> and Sex<sex> with button_num set to that number.
            // Create(camp, "Aria", 2, 2) makes Job2 and Sex2, which the creation test reads back
            // as mage and female. Job 1 gives warrior in the Bran tests.
            Custom_Char_Button jobButton = Make<Custom_Char_Button>("UI_Root/Camera/Anchor/Create_Character_Panel/Create_Char_Option_Panel/Job" + job);
            jobButton.button_num = job;
            Custom_Char_Button sexButton = Make<Custom_Char_Button>("UI_Root/Camera/Anchor/Create_Character_Panel/Create_Char_Option_Panel/Sex" + sex);
            sexButton.isSexButton = true;
            sexButton.button_num = sex;
            // One frame passes between making the buttons and clicking them; then job, gender and
            // name are chosen in that order.
            Engine.Step();
            jobButton.SendMessage("OnClick");
            sexButton.SendMessage("OnClick");
            Type(name);
        }

        /// <summary>
        /// Sets the name label's text and sends OnClick to the confirm button. Called alone, it
        /// retries a refused name while the job and gender clicks stay as they were.
        /// </summary>
        private static void Type(string name)
        {
            // The short path matches the label ClassSelect made under the creation panel.
            GameObject.Find("PlayerNameFrame/Name_Button/Label").GetComponent<UILabel>().text = name;
            GameObject.Find("PlayerNameFrame/CONFIRM_Button").SendMessage("OnClick");
        }

        [Fact]
        public void CreatingTheFirstCharacterStoresItOnTheServerAndStartsTheTutorialBattle()
        {
            BootAndLogin();
            HomeCameraController camp = ClassSelect();
            CharacterManager characters = GameStart.Manager<CharacterManager>();
            // A fresh guest account has no characters yet.
            Assert.Empty(characters._playerList);

            // A two-letter name: the message box body must show the nameshort text and no
            // character may be stored.
            Create(camp, "Ar", 2, 2);
            Engine.Run(5);
            Assert.Equal(Localization.Get("label_msg_nameshort"), GameObject.Find("Message_Box/Frame/Inner_Frame/Body").GetComponent<UILabel>().text);
            Assert.Empty(characters._playerList);

            // Only the name changes; the job and gender picked above stay.
            Type("Aria");

            Assert.True(Engine.RunUntil(() => Scene() == "Loading", 300));
            // The tutorial battle comes first: Next_Scene is Battle while the scene is Loading.
            Assert.Equal("Battle", PlayerPrefs.GetString("Next_Scene"));
            // The tutorial battle is played with the legend character in the new one's place.
            Assert.Equal("001", characters.GetCurrentPlayerCharacter()._tutorialProgress);
            // The created character is expected at index 1 of legendList with the name, job and
            // gender chosen: job 2 as mage, gender 2 as female.
            PlayerCharacter created = characters.legendList[1];
            Assert.Equal("Aria", created._name);
            Assert.Equal("mage", created._job);
            Assert.Equal("female", created._gender);

            // the Battle scene's part for the tutorial: the boss's engage point, the guide and slide prefabs, the sphere bar's
            // attack, shield and combination spots and the legend warrior's skill points
            Assert.True(DungeonAndBattleTests.ThroughLoading("Battle"));
            // Builds the battle scene with the legend character and the one monster id given; the
            // tutorial's own objects follow.
            DungeonAndBattleTests.BattleScene(characters.GetLegendCharacter(), new[] { "4100101" });
            const string bar = "UI/Camera/Anchor/Sphere_Panel/";
            // The tutorial's order: TU_ entries are slides, the rest are spots the guide points
            // at, with Sphere0 spotted twice. The loop below waits for each in turn, so this order
            // must match the tutorial's.
            string[] lessons = { "TU_SphereCommand", bar + "Sphere0", bar + "Combination", "TU_BonusCrystal", "TU_IncomingAttack", bar + "Shield_Button", "TU_Guard", bar + "Sphere0",
                bar + "Sphere1", bar + "Sphere2", bar + "CurrentCombo", "TU_EnhancedElementalAttack", bar + "Shield_Button", "TU_TimingMonsterAttack", "TU_SpecialPower", "UI/Camera/Anchor/Skill_Panel/Skill1" };
            // Components are added to the loaded prefabs themselves, so the clones made from them
            // carry them; the loop later finds those clones by name plus (Clone).
            GameObject guide = (GameObject)Resources.Load("Prefabs/Tutorial/TutorialSpotGuide", typeof(GameObject));
            guide.AddComponent<Tutorial_Spot_Guide>().Panel = Child<UISprite>(guide, "Panel").gameObject;
            guide.GetComponent<Tutorial_Spot_Guide>().Hole = new GameObject("Hole");
            foreach (string name in lessons.Where(l => l.StartsWith("TU_")))
            {
                GameObject prefab = (GameObject)Resources.Load("Prefabs/Tutorial/Slide/" + name, typeof(GameObject));
                Tutorial_Slide_Controller slide = prefab.AddComponent<Tutorial_Slide_Controller>();
                // Each slide gets exactly one page, so a single Continue is expected to finish it,
                // which the loop asserts through isFinishSlide.
                slide.slide_content = new[] { Child<Transform>(prefab, "Page").gameObject };
                slide.BULLET = new GameObject("Bullet");
                // The bullet parent and the active bullet share the Bullets child, and both arrows
                // share Arrow.
                slide.bulletParent = slide.bulletActive = Child<Transform>(prefab, "Bullets").gameObject;
                slide.Left_Arrow = slide.Right_Arrow = Child<Transform>(prefab, "Arrow").gameObject;
                slide.ContinueButton = Child<UIButton>(prefab, "Continue").gameObject;
                // The Continue button's onClick calls Continue_Button, so sending OnClick to a
                // clone's Continue child reaches its slide.
                EventDelegate.Add(slide.ContinueButton.GetComponent<UIButton>().onClick, slide.Continue_Button);
            }
            Make<Animation>("Boss_Belphegor_Engage/Point");
            Make<Transform>(bar + "Combination");
            Attack_Controller attack = GameObject.Find("UI/Camera").GetComponent<Attack_Controller>();
            // The CurrentCombo and Shield_Button actions both get the Attack_Controller found on
            // UI/Camera; the Shield_Button one is then given type 1.
            Make<CurrentCombo_Action>(bar + "CurrentCombo").attackController = Make<CurrentCombo_Action>(bar + "Shield_Button").attackController = attack;
            Make<CurrentCombo_Action>(bar + "Shield_Button").type = 1;
            Make<BoxCollider>("UI/Camera/Anchor/Skill_Panel/Skill1");
            Make<Animation>("All_Point/Warrior_Skill_B/Point");
            Make<Animation>("All_Point/Warrior_Skill_B_Projectile/Point");

            // Up to 2000 frames for the first monster, which must be Belphegor.
            Assert.True(Engine.RunUntil(() => GameObject.Find("Monster1") != null, 2000));
            Assert.Equal("Belphegor", GameObject.Find("Monster1").GetComponent<Monster_Action>().Monster_name);
            // the player reads each slide to its end and taps what the guide spotlights once its panel shows there
            // (the combination spot by attacking)
            foreach (string lesson in lessons)
            {
                // Slide: wait up to 3000 frames for its clone, let 20 more frames run, then press
                // Continue once.
                if (lesson.StartsWith("TU_"))
                {
                    Assert.True(Engine.RunUntil(() => GameObject.Find(lesson + "(Clone)") != null, 3000));
                    Engine.Run(20);
                    GameObject shown = GameObject.Find(lesson + "(Clone)");
                    shown.transform.Find("Continue").gameObject.SendMessage("OnClick");
                    Assert.True(shown.GetComponent<Tutorial_Slide_Controller>().isFinishSlide);
                    continue;
                }
                // Spot: wait until the guide's panel is fully opaque and the guide sits within
                // 0.05 of the target. Vector2.Distance takes both positions through the implicit
                // Vector3-to-Vector2 conversion, so z is dropped: a guide at (1.00, 2.00, 5) and a
                // target at (1.03, 2.00, 0) are 0.03 apart and pass.
                Transform spot = GameObject.Find("TutorialSpotGuide(Clone)").transform;
                Assert.True(Engine.RunUntil(() => spot.Find("Panel").GetComponent<UISprite>().alpha == 1f && GameObject.Find(lesson) != null
                    && Vector2.Distance(spot.position, GameObject.Find(lesson).transform.position) < 0.05f, 3000));
                // Replace turns the Combination spot into a click on CurrentCombo
                // (Sphere_Panel/Combination becomes Sphere_Panel/CurrentCombo); every other spot
                // is clicked on itself.
                GameObject.Find(lesson.Replace("Combination", "CurrentCombo")).SendMessage("OnClick");
            }
            // After the last spot, Skill1, the main character must be using its skill.
            Assert.True(GameObject.Find("MainCharacter").GetComponent<Character_Action>().isSkilling);

            // the lessons over, the new character is back in place and the story video plays; skipping it enters stage 1-0
            Assert.True(Engine.RunUntil(() => Scene() == "Movie", 1000));
            // Back from the tutorial, the current character is the new one again.
            Assert.Equal("Aria", characters.GetCurrentPlayerCharacter()._name);
            StoryVideo_Controller video = Make<StoryVideo_Controller>("StoryVideo");
            UIButton skip = Make<UIButton>("StoryVideo/Skip_Button");
            // The skip button is wired to the video controller's skip handler, then clicked.
            EventDelegate.Add(skip.onClick, video.OnClickSkip);
            skip.gameObject.SendMessage("OnClick");
            Assert.True(DungeonAndBattleTests.ThroughLoading("Dungeon"));
            // After the video, server and client agree on tutorial progress 00201, and the current
            // stage starts with 101000.
            Assert.Equal("00201", server.Accounts[0].Heroes[0].Tutorial);
            Assert.Equal("00201", characters.GetCurrentPlayerCharacter()._tutorialProgress);
            Assert.StartsWith("101000", characters.GetCurrentPlayerCharacter()._currentStage);
        }

        /// <summary>Logged in with one character made in the camp (its tutorial battle left at once), back in the camp.</summary>
        private HomeCameraController CampWithCharacter()
        {
            BootAndLogin();
            HomeCameraController camp = ClassSelect();
            Create(camp, "Aria", 2, 2);
            // Creating the first character heads for the tutorial battle; once Loading is reached,
            // the battle is not played.
            Assert.True(Engine.RunUntil(() => Scene() == "Loading", 300));
            // The test then asks the character service for the list and waits up to 300 frames for
            // Class_select; ClassSelect rebuilds the camp for that scene.
            GameStart.Service<CharacterSystem_Service>().sendRequestCharacterList();
            Assert.True(Engine.RunUntil(() => Scene() == "Class_select", 300));
            return ClassSelect();
        }

        private static PopupPanel_Setting Popup()
        {
            // Found by its trailing path, which matches the panel ScenePopup makes under UI_Root.
            // Without ScenePopup in the current scene, Find gives null and GetComponent throws.
            return GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
        }

        /// <summary>The scene's own message popup, under the scene's UI camera.</summary>
        private static void ScenePopup()
        {
            // Built only if the panel is missing, so calling ScenePopup more than once in a scene
            // still makes one panel.
            if (GameObject.Find("Camera/Message_Popup_Panel") == null)
            {
                foreach (string child in new[] { "Title_Label", "Message_Label" })
                {
                    Make<UILabel>("UI_Root/Camera/Message_Popup_Panel/" + child);
                }
                Make<UIButton>("UI_Root/Camera/Message_Popup_Panel/OK_Button");
                Make<UIButton>("UI_Root/Camera/Message_Popup_Panel/Cancel_Button");
                Make<PopupPanel_Setting>("UI_Root/Camera/Message_Popup_Panel");
            }
        }

        [Fact]
        public void ChoosingACharacterInTheCampTakesItHome()
        {
            HomeCameraController camp = CampWithCharacter();
            CharacterManager characters = GameStart.Manager<CharacterManager>();
            // The camp's first slot holds the character made in CampWithCharacter.
            Assert.Equal("Aria", characters._playerList[0]._name);

            camp.Get_SlotList()[0].SendMessage("OnClick");
            // Selecting the slot fills the name button with level and name.
            Assert.Equal("LV 1 Aria", GameObject.Find("Select_Character_Panel/Name_Button/Label").GetComponent<UILabel>().text);
            GameObject.Find("Select_Character_Panel/Play_Button").SendMessage("OnClick");

            Assert.True(Engine.RunUntil(() => camp.finishTranToHome, 300));
            Assert.Equal(0, characters.characterIndex);
            // At home the current character is index 0, with energy 30 kept as a string.
            Assert.Equal("30", characters.GetCurrentPlayerCharacter()._current_energy);
        }
    
        [Fact]
        public void DeletingACharacterNeedsItsNameTypedThenFreesItsSlot()
        {
            HomeCameraController camp = CampWithCharacter();
            CharacterManager characters = GameStart.Manager<CharacterManager>();
            camp.Get_SlotList()[0].SendMessage("OnClick");
            UIInput confirmName = GameObject.Find("Delete_Button/Frame/Textbox").GetComponent<UIInput>();

            // A name one letter off is refused: the popup shows invalidName and the character
            // stays.
            confirmName.value = "Arya";
            GameObject.Find("Delete_Button/Confirm").SendMessage("OnClick");
            Assert.Equal(Notification_Popup_Message.CheckMessage("invalidName"), Popup().GetMessage());
            Assert.Single(characters._playerList);

            confirmName.value = "Aria";
            GameObject.Find("Delete_Button/Confirm").SendMessage("OnClick");

            // The right name deletes it. Ten frames later the slots are three empty ones and a
            // locked fourth, and the server's hero list is empty.
            Assert.True(Engine.RunUntil(() => characters._playerList.Count == 0, 300));
            Engine.Run(10);
            Assert.Equal(new[] { "Empty_Slot1", "Empty_Slot2", "Empty_Slot3", "Lock_Slot4" }, camp.Get_SlotList().ConvertAll(x => x.name));
            Assert.Empty(server.Accounts[0].Heroes);
        }

        [Fact]
        public void ALockedSlotIsBoughtWithDiamondsOnlyWhenThereAreEnough()
        {
            BootAndLogin();
            HomeCameraController camp = ClassSelect();
            UserDataManager users = GameStart.Manager<UserDataManager>();
            // The fourth slot starts locked, so a new account has three slots.
            Assert.Equal("Lock_Slot4", camp.Get_SlotList()[3].name);

            camp.Get_SlotList()[3].SendMessage("OnClick");
            // Confirming with the account's starting diamonds buys nothing: after 20 frames the
            // slot count is still 3.
            Popup().okButton.gameObject.SendMessage("OnClick");
            Engine.Run(20);
            Assert.Equal("3", users.GetCurrentUserData()._maxCharacterSlot);

            // With 150 diamonds the purchase goes through and leaves 50, so the slot cost 100: 150
            // - 100 = 50.
            server.Accounts[0].Gem = 150;
            camp.Get_SlotList()[3].SendMessage("OnClick");
            Assert.Equal(Localization.Get("label_msg_buycharacterslot"), Popup().GetMessage());
            Popup().okButton.gameObject.SendMessage("OnClick");

            Assert.True(Engine.RunUntil(() => users.GetCurrentUserData()._maxCharacterSlot == "4", 300));
            Engine.Run(10);
            Assert.Equal("Empty_Slot4", camp.Get_SlotList()[3].name);
            Assert.Equal(50, server.Accounts[0].Gem);
        }
    
        /// <summary>The option panel of the home lobby: every object its inspector fields name, made under it.</summary>
        internal static Option_Controller Options()
        {
            GameObject panel = new GameObject("Option_Panel");
            Option_Controller options = panel.AddComponent<Option_Controller>();
            // Reflection over the public fields: each one typed GameObject or a Component kind
            // gets a child object named after the field, and fields of other types stay as they
            // are.
            foreach (System.Reflection.FieldInfo field in typeof(Option_Controller).GetFields())
            {
                if (field.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(field.FieldType))
                {
                    GameObject child = new GameObject(field.Name);
                    child.transform.parent = panel.transform;
                    // Collider fields get a BoxCollider, a concrete collider kind. GameObject
                    // fields get the child itself, and component fields get the component added to
                    // it.
                    System.Type type = field.FieldType == typeof(Collider) ? typeof(BoxCollider) : field.FieldType;
                    field.SetValue(options, type == typeof(GameObject) ? (object)child : child.AddComponent(type));
                }
            }
            // Itemcode is added under ACCOUNT_Panel on top of what the fields give, and one frame
            // runs before the panel is returned.
            Make<Transform>("Option_Panel/ACCOUNT_Panel/Itemcode");
            Engine.Step();
            return options;
        }

        [Fact]
        public void LoggingOutFromTheOptionsGoesBackToMenuAndForgetsTheLogin()
        {
            BootAndLogin();
            ClassSelect();
            UserDataManager users = GameStart.Manager<UserDataManager>();
            // Once logged in, the user data list is filled.
            Assert.NotEmpty(users._list);

            Options().Logout();

            // Logout returns to Menu, marks the player offline and clears the login type and the
            // user data, yet the network link stays connected.
            Assert.True(Engine.RunUntil(() => Scene() == "Menu", 300));
            Assert.Equal("offline", PlayerPrefs.GetString("PlayerStatus"));
            Assert.Equal(string.Empty, PlayerPrefs.GetString("LoginType"));
            Assert.Empty(users._list);
            Assert.True(NetworkManager.getSingleton().isConnected());
        }

        [Fact]
        public void FacebookLoginFromTheLoginPopupLogsInWithTheFacebookIdentity()
        {
            server = GameStart.Boot(false);
            ScenePopup();
            Login_Extra login = Make<Login_Extra>("Login_Popup");
            Engine.Step();

            login.OnClickFacebookLogin();

            Assert.True(Engine.RunUntil(() => Scene() == "Class_select", 300));
            Assert.Equal("facebook", PlayerPrefs.GetString("LoginType"));
            // The new account's social id and the stored SocialId both equal the user id of the
            // current Facebook access token.
            Assert.Equal(Facebook.Unity.AccessToken.CurrentAccessToken.UserId, server.Accounts[0].SocialId);
            Assert.Equal(Facebook.Unity.AccessToken.CurrentAccessToken.UserId, PlayerPrefs.GetString("SocialId"));
        }

        [Fact]
        public void LinkingFacebookToAGuestLetsTheFacebookLoginReachTheSameAccount()
        {
            HomeCameraController camp = CampWithCharacter();
            Option_Controller options = Options();
            // The Facebook button is enabled while the account is a guest and disabled once it is
            // linked.
            Assert.True(options.Facebook_Button.enabled);

            options.Facebook_Connect();

            Assert.True(Engine.RunUntil(() => PlayerPrefs.GetString("LoginType") == "facebook", 300));
            Assert.False(options.Facebook_Button.enabled);
            // Logging out and back in through Facebook must reach the same account: still one
            // account on the server, with Aria in its list.
            options.Logout();
            Assert.True(Engine.RunUntil(() => Scene() == "Menu", 300));
            ScenePopup();
            Login_Extra login = Make<Login_Extra>("Login_Popup");
            Engine.Step();
            login.OnClickFacebookLogin();
            Assert.True(Engine.RunUntil(() => Scene() == "Class_select", 300));
            Assert.Single(server.Accounts);
            Assert.Equal("Aria", GameStart.Manager<CharacterManager>()._playerList[0]._name);
        }

        [Fact]
        public void ForgottenPasswordIsAskedForInThePreGameZone()
        {
            server = GameStart.Boot(false);
            ScenePopup();
            Login_Extra login = Make<Login_Extra>("Login_Popup");
            // The forgotten-username input is made and assigned to the login popup before its
            // first frame.
            login.forgetUsernameInput = Make<UIInput>("Login_Popup/Forget/Username");
            Engine.Step();
            // An account named hero42 is added on the server so the first request has a name to
            // match.
            server.Accounts.Add(new GameServer.Account { Id = 99, Name = "hero42" });
            login.forgetUsernameInput.value = "hero42";

            login.OnClickForgetPassword();

            Assert.True(Engine.RunUntil(() => Popup().isShow, 300));
            Assert.Equal(Notification_Popup_Message.CheckMessage("forgetPasswordSuccess"), Popup().GetMessage());
            // The service leaves the pre-game zone after a success, so a second request logs in there again.
            Popup().cancelButton.gameObject.SendMessage("OnClick");
            // nobody1 matches no account, so the second request is refused with
            // invalidUsernameOrPassword.
            login.forgetUsernameInput.value = "nobody1";
            login.OnClickForgetPassword();
            Assert.True(Engine.RunUntil(() => Popup().isShow, 300));
            Assert.Equal(Notification_Popup_Message.CheckMessage("invalidUsernameOrPassword"), Popup().GetMessage());
        }
    
        /// <summary>The chosen character at home (the camp's first slot, its play button).</summary>
        private HomeCameraController Home(HomeCameraController camp)
        {
            // Takes the first slot and presses play, then waits up to 300 frames for the move home
            // to finish; the same camp is returned so calls can be chained.
            camp.Get_SlotList()[0].SendMessage("OnClick");
            GameObject.Find("Select_Character_Panel/Play_Button").SendMessage("OnClick");
            Assert.True(Engine.RunUntil(() => camp.finishTranToHome, 300));
            return camp;
        }

        /// <summary>A currency or energy tab of the home panel, of the inspector type given.</summary>
        private static ShowMoneyAndDiamond Tab(string name, int type)
        {
            // Builds the tab's label, its time frame with a ShowEnergyTime, and six icons named
            // Icon_Energy_1_Active to Icon_Energy_6_Active, then puts the ShowMoneyAndDiamond on
            // the tab itself.
            string path = "UI_Root/Camera/Anchor/Home_Panel/" + name;
            Make<UILabel>(path + "/Label");
            Make<UILabel>(path + "/Time_Frame/Time_Label");
            Make<ShowEnergyTime>(path + "/Time_Frame/Time_Label");
            for (int i = 1; i <= 6; i++)
            {
                Make<UISprite>(path + "/Icon_Energy_" + i + "_Active");
            }
            ShowMoneyAndDiamond tab = Make<ShowMoneyAndDiamond>(path);
            // type picks what the tab shows. In this file's checks, 0 shows diamonds (50), 1 gold
            // (500) and 2 energy (30/30), while 4, 5 and 6 refill PvP, tower and daily energy.
            tab.type = type;
            Engine.Step();
            return tab;
        }

        private static string Text(ShowMoneyAndDiamond tab, string child = "Label")
        {
            // Reads the UILabel text of a child of the tab; the default child is the main Label.
            return tab.transform.Find(child).GetComponent<UILabel>().text;
        }

        [Fact]
        public void ReachingHomeFetchesTheRunningEventsAndTheirShopsOpensTheNoticeBoardAndFillsTheTabs()
        {
            HomeCameraController camp = CampWithCharacter();
            // One event is ended on the server before home is reached, while the others still run.
            server.EndEvent(4);
            Event_Controller events = EventHome();
            // Adds EventShop_Button to the bundle's banner asset, so the banner placed under the
            // event shop parent carries it, as checked below.
            AssetBundles.AssetBundleManager.LoadAssetAsync("eventdungeonshopbanner_prefab_bundle", "Event_Button_4", typeof(GameObject)).GetAsset<GameObject>().AddComponent<EventShop_Button>();
            GameObject board = Make<Transform>("UI_Root/Camera/Anchor/Home_Panel/Notice_Board").gameObject;
            // The board starts inactive, so finding it active later shows that reaching home
            // opened it.
            board.SetActive(false);
            NoticeBannerController notices = board.AddComponent<NoticeBannerController>();
            ShowMoneyAndDiamond gold = Tab("Money_Tab", 1), diamonds = Tab("Diamond_Tab", 0), energy = Tab("Energy_Tab", 2);

            Home(camp);
            // A new character has gold 500, diamonds 50 and energy 30/30.
            Assert.Equal(new[] { "500", "50", "30/30" }, new[] { Text(gold), Text(diamonds), Text(energy) });
            Assert.True(board.activeSelf);
            // The running events unlock their buttons, the ended one stays locked, and the open event shop comes up as a banner.
            Assert.True(Engine.RunUntil(() => events.eventShopParent.transform.parent.parent.gameObject.activeSelf, 300));
            Assert.True(events.CheckFinishGetEvent());
            Assert.False(events.pvpEvent.lockObject.activeSelf);
            Assert.False(events.towerEvent.lockObject.activeSelf);
            Assert.False(events.dungeonEvent.lockObject.activeSelf);
            Assert.True(events.immortalEvent.lockObject.activeSelf);
            // Three running events are stored on the current character.
            Assert.Equal(3, GameStart.Manager<CharacterManager>().GetCurrentPlayerCharacter()._currentGameEventList.Count);
            Assert.NotNull(events.eventShopParent.transform.Find("Event_Button_4").GetComponent<EventShop_Button>());

            // Hidden for today and closed, the board stays shut when home is reached again.
            notices.CloseAllDay();
            board.SetActive(false);
            camp.TransitionToCampFromHome();
            Home(camp);
            Assert.False(board.activeSelf);
        }

        [Fact]
        public void EnergyTabCountsDownToTheNextPointAndRefillsWithDiamonds()
        {
            HomeCameraController camp = CampWithCharacter();
            GameServer.Hero hero = server.Accounts[0].Heroes[0];
            // Energy 20, with the last point 45 minutes before the server's time. The client is
            // expected to show 21/30 and a countdown of 14 or 15 minutes; the pattern allows for
            // the 100 frames run.
            hero.Energy = 20;
            hero.LastEnergy = server.Now.AddMinutes(-45);
            Home(camp);
            ShowMoneyAndDiamond energy = Tab("Energy_Tab", 2);
            ShowMoneyAndDiamond diamonds = Tab("Diamond_Tab", 0);

            // The tabs are made after home is reached, and SetValue fills them at once.
            energy.SetValue();
            diamonds.SetValue();
            Assert.Equal("21/30", Text(energy));
            Assert.Equal("50", Text(diamonds));
            Engine.Run(100);
            Assert.Matches("^1[45]:[0-9]{2}$", Text(energy, "Time_Frame/Time_Label"));

            energy.SendMessage("OnClick");
            // The refill asks for diamonds: the message starts with the use30diamond text followed
            // by 30.
            Assert.StartsWith(Localization.Get("label_use30diamond") + "30", Popup().GetMessage());
            Popup().okButton.gameObject.SendMessage("OnClick");

            Assert.True(Engine.RunUntil(() => Text(energy) == "30/30", 300));
            // Diamonds drop from 50 to 20, a cost of 30. Energy is full on client and server, and
            // the countdown shows the max label.
            Assert.Equal("20", Text(diamonds));
            Assert.Equal(Localization.Get("label_max"), Text(energy, "Time_Frame/Time_Label"));
            Assert.Equal(30, hero.Energy);

            // Not enough diamonds for the next refill: the server's refusal shows in the popup.
            hero.Energy = 3;
            energy.SendMessage("OnClick");
            Popup().okButton.gameObject.SendMessage("OnClick");
            Assert.True(Engine.RunUntil(() => Popup().GetMessage() == Notification_Popup_Message.CheckMessage("notEnoughGem"), 300));
            Assert.Equal("20", Text(diamonds));
        }
    
        /// <summary>
        /// type is the tab type and price is the diamonds a refill costs: types 4 and 5 cost 100,
        /// type 6 costs 50.
        /// </summary>
        [Theory]
        [InlineData(4, 100)]
        [InlineData(5, 100)]
        [InlineData(6, 50)]
        public void PvpTowerAndDailyTabsRefillThroughTheirOwnSystems(int type, int price)
        {
            HomeCameraController camp = CampWithCharacter();
            GameServer.Hero hero = server.Accounts[0].Heroes[0];
            hero.PvpEnergy = 2;
            hero.TournamentEnergy = 2;
            hero.DailyQuota = 1;
            // Each energy is set below full and the account gets 200 diamonds, so one refill is
            // affordable in every row.
            server.Accounts[0].Gem = 200;
            Home(camp);
            ShowMoneyAndDiamond tab = Tab("Energy_Tab", type);
            ShowMoneyAndDiamond diamonds = Tab("Diamond_Tab", 0);
            tab.SetValue();
            diamonds.SetValue();
            // Type 6 reads its label as count/5; types 4 and 5 read fullness off the sixth icon's
            // alpha.
            System.Func<string> shown = () => type == 6 ? Text(tab) : (tab.transform.Find("Icon_Energy_6_Active").GetComponent<UISprite>().alpha == 1f ? "full" : "not full");
            Assert.Equal(type == 6 ? "1/5" : "not full", shown());

            tab.SendMessage("OnClick");
            Popup().okButton.gameObject.SendMessage("OnClick");

            // Diamonds fall to 200 - price, for example 150 for type 6.
            Assert.True(Engine.RunUntil(() => Text(diamonds) == (200 - price).ToString(), 300));
            Assert.Equal(type == 6 ? "5/5" : "full", shown());
            // type - 4 indexes both arrays: type 4 checks PvpEnergy 6, type 5 TournamentEnergy 6,
            // type 6 DailyQuota 5.
            Assert.Equal(new[] { 6, 6, 5 }[type - 4], new[] { hero.PvpEnergy, hero.TournamentEnergy, hero.DailyQuota }[type - 4]);
        }
    
        [Fact]
        public void ALostConnectionReconnectsLogsInAgainAndChoosesTheSameCharacter()
        {
            HomeCameraController camp = Home(CampWithCharacter());
            Game_Time_Manager clock = GameStart.Manager<Game_Time_Manager>();
            GameServer.Hero hero = server.Accounts[0].Heroes[0];
            // MinValue marks the hero as not yet seen, so a change shows that the client logged in
            // again.
            hero.LastActive = System.DateTime.MinValue;

            // The server stops answering the keep-alive: the client drops the link, then connects and logs in by itself.
            server.AnswerKeepAlive = false;
            // The frame limit is 120 seconds' worth of frames: with a FrameTime of 0.05 s, that is
            // 2400 frames.
            Assert.True(Engine.RunUntil(() => hero.LastActive != System.DateTime.MinValue, (int)(120f / Engine.FrameTime)));
            server.AnswerKeepAlive = true;
            // Once the server answers again, 100 frames must leave the client logged in, online,
            // in Class_select, with no popup and no second account made.
            Engine.Run(100);
            Assert.True(NetworkManager.getSingleton().isLoggedIn());
            Assert.Equal("online", PlayerPrefs.GetString("PlayerStatus"));
            Assert.Equal("Class_select", Scene());
            Assert.False(Popup().isShow);
            Assert.Single(server.Accounts);
            // The client's game clock must be within 5 seconds of the server's.
            Assert.InRange((clock.Get_CurrentGameTime() - server.Now).TotalSeconds, -5, 5);
            GameStart.Service<ShopSystem_Service>().sendClientLogMessageButton("back after a reconnect");
            Engine.Run(5);
            // A client log sent after the reconnect arrives as the server's only log.
            Assert.Equal(new[] { "back after a reconnect" }, server.ClientLogs);
        }

        [Fact]
        public void AKickedPlayerIsToldSoAndSentBackToMenu()
        {
            Home(CampWithCharacter());

            // Kick must return true for this device id.
            Assert.True(server.Kick(PlayerPrefs.GetString("DeviceId"), "kick"));

            // Within 100 frames the disconnect message shows. Cancelling it leads to Menu and
            // marks the player offline, and the client connects again within 100 frames.
            Assert.True(Engine.RunUntil(() => Popup().isShow, 100));
            Assert.Equal(Localization.Get("label_msg_disconnectfromserver"), Popup().GetMessage());
            Popup().cancelButton.gameObject.SendMessage("OnClick");
            Assert.True(Engine.RunUntil(() => Scene() == "Menu", 100));
            Assert.Equal("offline", PlayerPrefs.GetString("PlayerStatus"));
            Assert.True(Engine.RunUntil(() => NetworkManager.getSingleton().isConnected(), 100));
        }
    
        [Fact]
        public void OfflineTheCampPlaysAndDeletesTheTablesCharactersWithoutTheServer()
        {
            // Boots offline without logging in and loads Class_select directly; the boot's server
            // is not kept.
            GameStart.Boot(true);
            SceneManager.LoadScene("Class_select");
            HomeCameraController camp = ClassSelect();
            CharacterManager characters = GameStart.Manager<CharacterManager>();
            int owned = characters._playerList.Count;
            // The offline tables give more than one character.
            Assert.True(owned > 1);

            // Playing the second slot sets characterIndex to 1.
            camp.Get_SlotList()[1].SendMessage("OnClick");
            GameObject.Find("Select_Character_Panel/Play_Button").SendMessage("OnClick");
            Assert.True(Engine.RunUntil(() => camp.finishTranToHome, 300));
            Assert.Equal(1, characters.characterIndex);

            camp.TransitionToCampFromHome();
            camp.Get_SlotList()[0].SendMessage("OnClick");
            string deleted = characters._playerList[0]._id;
            // Deleting offline needs no typed name. The list shrinks by one and the last filled
            // slot turns empty: with 3 owned, slot index 2 becomes Empty_Slot3.
            GameObject.Find("Delete_Button/Confirm").SendMessage("OnClick");
            Engine.Run(10);
            Assert.Equal(owned - 1, characters._playerList.Count);
            Assert.DoesNotContain(characters._playerList, c => c._id == deleted);
            Assert.Equal("Empty_Slot" + owned, camp.Get_SlotList()[owned - 1].name);
        }
    
        [Fact]
        public void OfflineCharactersCreatedInTheCampFillTheSlotsAndPlayHome()
        {
            // Offline login starts with no characters.
            BootAndLogin(true);
            HomeCameraController camp = ClassSelect();
            CharacterManager characters = GameStart.Manager<CharacterManager>();
            Assert.Empty(characters._playerList);

            foreach ((string name, int job) in new[] { ("Aria", 2), ("Bran", 1) })
            {
                Create(camp, name, job, 2);
                // the camp is loaded again, with the new character in its slot
                Assert.True(Engine.RunUntil(() => GameObject.Find("MainCamera") == null, 300));
                camp = ClassSelect();
            }
            // The two characters fill slots one and two; slot three stays empty and slot four
            // locked.
            Assert.Equal(new[] { "Character1", "Character2", "Empty_Slot3", "Lock_Slot4" }, camp.Get_SlotList().ConvertAll(x => x.name));
            camp.Get_SlotList()[1].SendMessage("OnClick");
            Assert.Equal("LV 1 Bran", GameObject.Find("Select_Character_Panel/Name_Button/Label").GetComponent<UILabel>().text);
            GameObject.Find("Select_Character_Panel/Play_Button").SendMessage("OnClick");

            Assert.True(Engine.RunUntil(() => camp.finishTranToHome, 300));
            PlayerCharacter bran = characters.GetCurrentPlayerCharacter();
            // Job 1 and gender 2 give a female warrior with weapon 1000100 and hp 500.
            Assert.Equal("warrior", bran._job);
            Assert.Equal("female", bran._gender);
            Assert.Equal("1000100", characters.Get_EquipmentInvItemofCurrentCharacter("weapon")._item_id);
            Assert.Equal("500", bran._status._hp);

            // home's friends screen lists the sample friends; a Visit button shows the sample friend, its level and worn items
            FriendUIController friends = GiftQuestAndSocialTests.FriendPanel();
            Engine.Step();
            GiftQuestAndSocialTests.Click(GiftQuestAndSocialTests.Row(friends, "FriendList", 0).visitButton);
            Assert.True(Engine.RunUntil(() => Scene() == "Loading", 100));
            // Loading is not waited through; the next scene is loaded directly from Next_Scene.
            GameSceneUtility.LoadScene(PlayerPrefs.GetString("Next_Scene"));
            Engine.Step();
            GiftQuestAndSocialTests.VisitScene();
            Engine.Step();
            const string visit = "Visit_Panel/Visit/";
            // The visit shows the sample friend's name, level 10, and the weapon's item id as the
            // slot's sprite name.
            Assert.Equal("Friend", GameObject.Find(visit + "Left_UI_Panel/Header_Panel/CharacterName").GetComponent<UILabel>().text);
            Assert.Equal("Lv.10", GameObject.Find(visit + "Left_UI_Panel/Header_Panel/Level").GetComponent<UILabel>().text);
            Assert.Equal("1000100", GameObject.Find(visit + "All_Status/Status_Primary_Panel/EquipmentFrame/Weapon_Slot0/EquipmentSlot/ItemSprite").GetComponent<UISprite>().spriteName);
        }

        [Fact]
        public void TheUpdateBarShowsTheCheckTheDownloadAndTheExtractionInTurn()
        {
            // Loads the first scene with false, then steps frames until Menu or the program's
            // frame limit, recording the progress label's text as it changes.
            Player.FirstScene.Load(false);
            UILabel progress = GameObject.Find("Game_Update_Bar/Label_Progress").GetComponent<UILabel>();
            System.Collections.Generic.List<string> shown = new System.Collections.Generic.List<string>();
            for (int frame = 0; frame < Player.Program.MAX_FRAMES && Scene() != "Menu"; frame++)
            {
                Engine.Step();
                // A text is recorded only when it differs from the last one, so shown holds the
                // label's changes in order.
                if (progress != null && (shown.Count == 0 || shown[shown.Count - 1] != progress.text))
                {
                    shown.Add(progress.text);
                }
            }

            // The localization table is read last of all, so the bar may show its keys until then.
            System.Func<string, string, bool> shows = (text, key) => text.StartsWith(key) || text.StartsWith(Localization.Get(key));
            // The first text is the content check. The download reaches 100% after at least two
            // texts, the very next text is extraction, and more than 30 texts follow the
            // download's end.
            Assert.Equal("Menu", Scene());
            Assert.True(shows(shown[0], "label_checking_content"));
            int downloaded = shown.FindIndex(text => shows(text, "label_downloading_data") && text.EndsWith(" 100%"));
            Assert.True(downloaded > 1);
            Assert.True(shows(shown[downloaded + 1], "label_extracting_data"));
            Assert.True(shown.Count - downloaded > 30);
        }
    
        [Theory]
        [InlineData("walk", "Dungeon")]
        [InlineData("battle", "Battle")]
        public void ACharacterLeftInsideAStageIsChosenBackIntoItAtItsBlock(string playState, string scene)
        {
            HomeCameraController camp = CampWithCharacter();
            GameServer.Hero hero = server.Accounts[0].Heroes[0];
            // A run in stage 1010100 at column 4 with 2 steps left and one sub stage. Choosing the
            // character must load Walkway(0,4), keep 2 moves and restore the sub stage; walk leads
            // to Dungeon and battle to Battle.
            hero.Run = new GameServer.StageRun { StageId = 1010100, Column = 4, Steps = 2, PlayState = playState };
            hero.Run.SubStages.Add(101010001);

            camp.Get_SlotList()[0].SendMessage("OnClick");
            GameObject.Find("Select_Character_Panel/Play_Button").SendMessage("OnClick");

            Assert.True(Engine.RunUntil(() => Scene() == "Loading", 300));
            Assert.Equal(scene, PlayerPrefs.GetString("Next_Scene"));
            Assert.Equal("Walkway(0,4)", PlayerPrefs.GetString("Current_Floor"));
            Assert.Equal(2, PlayerPrefs.GetInt("RemainMove"));
            Assert.Equal("101010001", GameStart.Manager<CharacterManager>().GetCurrentPlayerCharacter()._currentSubStage);
        }
    
        [Fact]
        public void ASecondCharacterOffersToSkipTheTutorialAndSkippingReturnsToTheCamp()
        {
            HomeCameraController camp = CampWithCharacter();

            // Job 1 and gender 1 for the second character.
            Create(camp, "Bran", 1, 1);

            // No tutorial battle loads: the decision frame shows the new name and turns fully
            // opaque while the scene stays Class_select, and the server already holds the hero as
            // a warrior.
            Assert.True(Engine.RunUntil(() => GameObject.Find("TutorialDecisionFrame/Name_Header").GetComponent<UILabel>().text == "Bran", 300));
            Engine.Run(20);
            Assert.Equal(1f, GameObject.Find("TutorialDecisionFrame").GetComponent<UIWidget>().alpha);
            Assert.Equal("Class_select", Scene());
            GameServer.Hero bran = server.Accounts[0].Heroes[1];
            Assert.Equal("warrior", bran.Job);

            GameObject.Find("PlayerNameFrame/CONFIRM_Button").GetComponent<Select_char>().SkipTutorial();

            // Skipping sets the server's tutorial value to 00301 and reloads Class_select, with
            // both characters listed.
            Assert.True(Engine.RunUntil(() => bran.Tutorial == "00301", 300));
            Assert.True(Engine.RunUntil(() => GameObject.Find("MainCamera") == null, 300));
            Assert.Equal("Class_select", Scene());
            Assert.Equal(2, GameStart.Manager<CharacterManager>()._playerList.Count);
        }
    
        [Fact]
        public void RegisteringATakenNameShowsTheRefusalAndStaysOffline()
        {
            server = GameStart.Boot(false);
            ScenePopup();
            // hero42 is taken before the login popup is made.
            server.Accounts.Add(new GameServer.Account { Id = 99, Name = "hero42" });
            Login_Extra login = LoginPopup();
            Engine.Step();
            login.registerUsernameInput.value = "hero42";
            login.registerPasswordInput.value = "secret42";
            login.registerEmailInput.value = "hero42@example.com";

            login.OnClickRegister();

            Assert.True(Engine.RunUntil(() => Popup().isShow, 300));
            Assert.Equal(Notification_Popup_Message.CheckMessage("duplicateUsername"), Popup().GetMessage());
            // The refusal adds no account, and the player does not go online.
            Assert.Single(server.Accounts);
            Assert.NotEqual("online", PlayerPrefs.GetString("PlayerStatus"));
        }
    
        [Fact]
        public void RegisteringAfterAskingForAPasswordLogsTheNewAccountIn()
        {
            server = GameStart.Boot(false);
            ScenePopup();
            server.Accounts.Add(new GameServer.Account { Id = 99, Name = "hero42" });
            Login_Extra login = LoginPopup();
            login.forgetUsernameInput = Make<UIInput>("Login_Popup/Forget/Username");
            Engine.Step();
            login.forgetUsernameInput.value = "hero42";
            // A successful forgotten-password request comes first; registering after it must still
            // log the new account in, reaching Class_select with Username hero43.
            login.OnClickForgetPassword();
            Assert.True(Engine.RunUntil(() => Popup().isShow, 300));
            Popup().cancelButton.gameObject.SendMessage("OnClick");
            Engine.Run(5);
            login.registerUsernameInput.value = "hero43";
            login.registerPasswordInput.value = "secret43";
            login.registerEmailInput.value = "hero43@example.com";

            login.OnClickRegister();

            Assert.True(Engine.RunUntil(() => Scene() == "Class_select", 300));
            Assert.Equal("hero43", PlayerPrefs.GetString("Username"));
        }
    }
}
