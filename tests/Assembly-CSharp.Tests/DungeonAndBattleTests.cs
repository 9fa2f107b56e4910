/*
 * Drives the game from boot through dungeons, the board, battles, minigames, story and tutorial,
 * and checks both the client's managers and the server object's accounts. Each test boots with
 * GameStart.Boot, either online through BootWithCharacter (which keeps the returned server in a
 * field) or offline. It then calls the game's services or sends UI messages, and advances frames
 * with Engine.Step, Run or RunUntil; RunUntil is bounded by a step count, so a hang fails an
 * assert instead of blocking. Helpers such as Board, BattleScene, DungeonScene, ResultPanel and
 * Chests place the objects each scene's scripts look up by path. The order matters: after a scene
 * change comes ThroughLoading, then that scene's objects are built, then frames run.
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
    /// <summary>Dungeons, the board, battles, minigames, story and tutorial, from the Player's boot.</summary>
    public class DungeonAndBattleTests : System.IDisposable
    {
        /// <summary>
        /// Set only by BootWithCharacter, so a test that reads or sets server.Accounts must boot
        /// through it. Tests that boot offline with GameStart.Boot(true) drop the returned server
        /// and leave this null.
        /// </summary>
        private Server server;

        /// <summary>
        /// xUnit builds a new instance of this class for each test and calls Dispose after it, so
        /// the scene the Player booted into is unloaded between tests. The server field starts null
        /// again in each test, while static state such as the prefabs root below carries over.
        /// </summary>
        public void Dispose()
        {
            Player.FirstScene.Unload();
        }

        /// <summary>Boots, logs in as a guest and plays a new warrior chosen on the server, with the home's chat overlay.
        /// The server's clock, which the game reads at login, is set to the hour given (by day, stage 1-1 is 1010100).</summary>
        private CharacterManager BootWithCharacter(int hour = 12)
        {
            // Online boot. The returned server is kept so tests can set gems, energy, inventory
            // and job points on its accounts, and read the hero's Run, without going through the
            // game.
            server = GameStart.Boot(false);
            // Set before the guest login because the game reads the clock at login. The default 12
            // is day; the fishing test passes 23 for night, which changes the stage EnterStage
            // picks.
            server.Now = System.DateTime.Today.AddHours(hour);
            // Logs in as a guest under a fixed device id; the login leads to the class selection
            // scene, which must appear within 300 steps.
            GameStart.Service<AccountSystem_Login_Service>().OnClickGuestLoginButton("device-j12");
            Assert.True(Engine.RunUntil(() => Scene() == "Class_select", 300));
            // Creates a male warrior named Tester. The wait at the end checks both that the player
            // list is filled and that the current character carries this name, so an empty or
            // different character does not end it.
            GameStart.Service<CharacterSystem_Service>().sendCreateCharacter("Tester", "male", "warrior");
            CharacterManager characters = GameStart.Manager<CharacterManager>();
            // The chat overlay gets the tag Chat, and both its Chat_Controller and its UIPanel sit
            // on the Chat/Chat_Panel object, as the home screen's chat expects them.
            ChatUIController chat = Make<ChatUIController>("Chat");
            chat.gameObject.tag = "Chat";
            chat.chatController = Make<Chat_Controller>("Chat/Chat_Panel");
            chat.chatPanel = Make<UIPanel>("Chat/Chat_Panel");
            Assert.True(Engine.RunUntil(() => characters._playerList.Count > 0 && characters.GetCurrentPlayerCharacter()._name == "Tester", 300));
            return characters;
        }

        /// <summary>Plays the Loading scene's part (its LoadingScene and labels) until the next scene is active.
        /// The effect pool it would fill has no prefabs here (no art ships), so its request is dropped.</summary>
        internal static bool ThroughLoading(string next)
        {
            // Either scene ends this first wait, so a change that reaches the target without
            // passing through Loading is accepted as well; 600 steps at most.
            Assert.True(Engine.RunUntil(() => Scene() == "Loading" || Scene() == next, 600));
            if (Scene() == "Loading")
            {
                // The Loading scene learns its target from the Next_Scene preference. Checking it
                // here catches a scene change that was bound for a scene other than the one the
                // caller expects.
                Assert.Equal(next, PlayerPrefs.GetString("Next_Scene"));
                // The resource type is cleared before the LoadingScene component is added on the
                // next lines, so the script finds it empty when it runs.
                PlayerPrefs.SetString("LoadResourceType", string.Empty);
                Make<UILabel>("Progress_BAR");
                // The progress bar label is found by its name; the tip label is handed to
                // LoadingScene directly through Content_Label.
                Make<LoadingScene>("Loading").Content_Label = Make<UILabel>("Loading/Tip");
            }
            // Returns the outcome instead of asserting, so callers write
            // Assert.True(ThroughLoading(...)) and a failure is reported at the call that expected
            // the scene.
            return Engine.RunUntil(() => Scene() == next, 600);
        }

        /// <summary>The mapdungeon bundle's STAGE_ prefab (a blank placeholder here) given its button parts.</summary>
        private static void DungeonPrefab(string id)
        {
            // The asset is named STAGE_ followed by the id, e.g. STAGE_202 for id 202.
            // Setup_Dungeon puts its copies in the grid, where the map test later finds them as
            // Dungeon_Scroll/UIGrid/STAGE_202.
            GameObject prefab = AssetBundles.AssetBundleManager.LoadAssetAsync("mapdungeon_prefab_bundle", "STAGE_" + id, typeof(GameObject)).GetAsset<GameObject>();
            // The check makes a second call for the same asset add no second Select_Dungeon,
            // collider or pair of lock children.
            if (prefab.GetComponent<Select_Dungeon>() == null)
            {
                prefab.AddComponent<Select_Dungeon>().dungeonID = id;
                prefab.AddComponent<BoxCollider>();
                // Lock_Key and Lock_Chain are the children the button shows or hides by its lock
                // state; the map test checks that Lock_Key is hidden on an unlocked stage.
                new GameObject("Lock_Key").transform.parent = prefab.transform;
                new GameObject("Lock_Chain").transform.parent = prefab.transform;
            }
        }

        /// <summary>
        /// Three story stages are listed for a new hero: the server opens 101, keeps 202 locked,
        /// and reports no hard mode for dungeon 101.
        /// </summary>
        [Fact]
        public void MapUnlocksTheDungeonsWhoseStagesTheServerOpens()
        {
            BootWithCharacter();
            // The Map scene is loaded and stepped once before Setup_Dungeon is made, so the
            // objects made next are placed in that scene.
            GameSceneUtility.LoadScene("Map");
            Engine.Step();
            Setup_Dungeon setup = new GameObject("Setup_Dungeon").AddComponent<Setup_Dungeon>();
            setup.dungeonScroll = Make<Dungeon_Scroll_Controller>("Dungeon_Scroll");
            setup.dungeonGrid = Make<UIGrid>("Dungeon_Scroll/UIGrid");
            setup.blackfade = new GameObject("Black_fade");
            setup.dungeonType = new[] { "story" };
            setup.isSetLastDun = true;
            // All three prefabs get their button parts before any further frame runs, so
            // Setup_Dungeon finds them ready when it fills the grid.
            foreach (string id in new[] { "101", "201", "202" })
            {
                DungeonPrefab(id);
            }
            // STAGE_202 is the last of the three. Its copy appearing in the grid shows the list is
            // built; one more step runs before the buttons are read.
            Assert.True(Engine.RunUntil(() => GameObject.Find("Dungeon_Scroll/UIGrid/STAGE_202") != null, 200));
            Engine.Step();
            Select_Dungeon first = GameObject.Find("Dungeon_Scroll/UIGrid/STAGE_101").GetComponent<Select_Dungeon>();
            Select_Dungeon locked = GameObject.Find("Dungeon_Scroll/UIGrid/STAGE_202").GetComponent<Select_Dungeon>();

            // Stage 101 is unlocked with its lock key hidden, stage 202 stays locked, and dungeon
            // 101 has no hard mode for this hero.
            Assert.True(first.isUnlock);
            Assert.False(first.transform.Find("Lock_Key").gameObject.activeSelf);
            Assert.False(locked.isUnlock);
            Assert.False(GameStart.Service<DungeonSystem_Service>().CheckHardMode(101));
        }


        /// <summary>In Select_Stage with stage 1-1 of dungeon 101 chosen for the game's time of day (1010100 by day, 1010101
        /// by night), clicks Enter; runs to the Dungeon scene.</summary>
        private Enter_Dungeon EnterStage(CharacterManager characters)
        {
            // Loads Select_Stage only when another scene is active. A test that already set this
            // scene up, as the energy test does with its popup and energy tab, keeps those objects
            // as placed.
            if (Scene() != "Select_Stage")
            {
                GameSceneUtility.LoadScene("Select_Stage");
                Engine.Step();
            }
            // The dungeon and stage are written onto the character directly. By day _currentStage
            // becomes "101010" + "0" = 1010100; by night it becomes 1010101.
            characters.GetCurrentPlayerCharacter()._currentDungeon = "101";
            characters.GetCurrentPlayerCharacter()._currentStage = "101010" + (GameStart.Manager<Game_Time_Manager>().IsDayTime() ? "0" : "1");
            // The Enter button is made at its path and given one frame before the click.
            Enter_Dungeon enter = Make<Enter_Dungeon>("Stage_Info_Panel/Detail/Enter_Button");
            Engine.Step();
            // SendMessage calls OnClick on every script of the button's object, as a UI click
            // would.
            enter.gameObject.SendMessage("OnClick");
            return enter;
        }

        [Fact]
        public void EnteringAStageSpendsItsEnergyPlaysItsStoryAndOpensTheDungeon()
        {
            CharacterManager characters = BootWithCharacter();
            // Energy is kept as a string on the character, so it is parsed before entry and
            // compared after.
            int energy = int.Parse(characters.GetCurrentPlayerCharacter()._current_energy);
            EnterStage(characters);
            // the first entry plays the chapter's story before the dungeon loads
            Assert.True(Engine.RunUntil(() => GameObject.Find("StoryObject-0101_before") != null, 100));
            // While the story plays the scene is still Select_Stage; the Dungeon scene only
            // follows through Loading afterwards.
            Assert.Equal("Select_Stage", Scene());
            Assert.True(ThroughLoading("Dungeon"));

            // One energy point per entry: a hero entering with 10 would have 9 afterwards. The
            // stage id keeps its 101010 prefix by day or night.
            Assert.Equal(energy - 1, int.Parse(characters.GetCurrentPlayerCharacter()._current_energy));
            Assert.StartsWith("101010", characters.GetCurrentPlayerCharacter()._currentStage);
            // Entry stores the start floor as the place to resume; DungeonScene's board starts
            // from the same floor.
            Assert.Equal("Walkway(0,0)", PlayerPrefs.GetString("Current_Floor"));
        }

        /// <summary>The Dungeon scene's board parts the walk reaches: the player (as Prepare_Player_Setting leaves it
        /// with the character's buffs) and the clock behind the GO button.</summary>
        private static GO_Button Board(CharacterManager characters)
        {
            // The glow, the clock panel and the compass clock are made before the GO_Button script
            // is added at the end, as the button and the clock read them.
            Make<UIButton>("UI_Panel/RightSide_UI_Panel/GO_Button/GO/Effect_Walk_Glow");
            Make<UISprite>("Clock_Panel");
            Make<Clock_Random>("Pivot_compass");
            Player_Moving player = Make<Player_Moving>("Player_Panel/Player");
            // _buffDataList is private, so reflection copies the character's list into
            // Player_Moving. The name must match exactly: GetField returns null for an unknown
            // name and SetValue on that null throws.
            typeof(Player_Moving).GetField("_buffDataList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(player, characters.GetCurrentPlayerCharacter()._buffDataList);
            // The dungeon service is told which Player_Moving is walking before the GO button
            // exists.
            GameStart.Service<DungeonSystem_Service>().SetPlayerInDungeon(player);
            GO_Button go = Make<GO_Button>("UI_Panel/RightSide_UI_Panel/GO_Button");
            // One step before returning, so the new objects have had a frame when the caller
            // clicks.
            Engine.Step();
            return go;
        }

        [Fact]
        public void TheClockSettlesOnTheStepsTheServerRolled()
        {
            CharacterManager characters = BootWithCharacter();
            EnterStage(characters);
            Assert.True(ThroughLoading("Dungeon"));
            GO_Button go = Board(characters);
            Clock_Random clock = GameObject.Find("Pivot_compass").GetComponent<Clock_Random>();
            DungeonSystem_Service dungeons = GameStart.Service<DungeonSystem_Service>();

            // The click asks for a roll. dice stays -1 until the clock has a result, which ends
            // the wait.
            go.gameObject.SendMessage("OnClick");
            Assert.True(Engine.RunUntil(() => clock.dice != -1, 600));

            Assert.True(dungeons.Get_Moving());
            // The server's roll lies in 1..6, the service reports a move, and the clock shows the
            // same number.
            Assert.InRange(dungeons.currentRandomStep, 1, 6);
            Assert.Equal(dungeons.currentRandomStep, clock.dice);
        }

        /// <summary>Enters a stage and walks the board (the clock's server roll, as the GO button asks) until a battle block.</summary>
        private CharacterManager IntoBattle()
        {
            CharacterManager characters = BootWithCharacter();
            EnterStage(characters);
            Assert.True(ThroughLoading("Dungeon"));
            WalkToBattle(characters);
            // The walk stopped on a battle: WalkToBattle checked the play state, and here the
            // block's event must say battle as well.
            Assert.Equal("battle", GameStart.Service<DungeonSystem_Service>().currentWalkResultData.getBlockEvent());
            return characters;
        }

        private static void WalkToBattle(CharacterManager characters)
        {
            Board(characters);
            Clock_Random clock = GameObject.Find("Pivot_compass").GetComponent<Clock_Random>();
            DungeonSystem_Service dungeons = GameStart.Service<DungeonSystem_Service>();
            // Cleared so that the loop's condition cannot see a result from an earlier walk and
            // stop before any roll is made.
            dungeons.currentWalkResultData = null;
            // At most 12 rolls; the loop ends as soon as a result's play state is battle. Each
            // roll must be answered with a move within 100 steps.
            for (int walk = 0; walk < 12 && (dungeons.currentWalkResultData == null || dungeons.currentWalkResultData.getPlayState() != "battle"); walk++)
            {
                dungeons.sendRandomWalkStep(clock);
                Assert.True(Engine.RunUntil(() => dungeons.Get_Moving(), 100));
            }
            // Fails when 12 rolls pass without reaching a battle.
            Assert.Equal("battle", dungeons.currentWalkResultData.getPlayState());
        }

        [Fact]
        public void ABattleWonOnTheBoardPaysItsMonstersGoldAndExp()
        {
            CharacterManager characters = IntoBattle();
            BattleSystem_Service battles = GameStart.Service<BattleSystem_Service>();
            PlayerCharacter hero = characters.GetCurrentPlayerCharacter();
            // Experience is a string on the character, parsed as long for the comparison after the
            // win.
            long exp = long.Parse(hero._exp);

            battles.sendStartBattle();
            Assert.True(ThroughLoading("Battle"));
            Assert.NotEmpty(hero._currentMonsterGroup);
            Assert.Equal("battle", PlayerPrefs.GetString("Current_State"));

            // Only the MainCharacter object is placed in the Battle scene; no fight is played, and
            // the win is reported directly with the hero's status HP, 0 and false.
            Make<Character_Action>("MainCharacter");
            battles.sendWinBattle(int.Parse(hero._status._hp), 0, false);
            // The reward arrives after the server answers. Experience rising and gold in the stage
            // above 0 show the win was paid.
            Assert.True(Engine.RunUntil(() => long.Parse(hero._exp) > exp, 100));
            Assert.True(hero._currentGoldInStage > 0);
        }

        /// <summary>Plays the fight as a player does: each turn the spheres of the bar's commonest element are tapped
        /// and a swipe attacks; each blow lands on its target. Ends when a side falls.</summary>
        private static void FightToTheEnd(Character_Action player)
        {
            // Attack_Controller sits on UI/Camera and GenSphere on the sphere panel, where
            // BattleScene places them.
            Attack_Controller attack = GameObject.Find("UI/Camera").GetComponent<Attack_Controller>();
            GenSphere spheres = GameObject.Find("UI/Camera/Anchor/Sphere_Panel").GetComponent<GenSphere>();
            // Runs until the hero wins or falls; a hundredth turn fails the test.
            for (int turn = 0; !player.isWinning && !player.isDead; turn++)
            {
                Assert.True(turn < 100);
                // A turn starts once the hero has finished attacking and the bar holds its
                // spheres. A win or a fall during the wait also ends it and leaves the loop.
                Assert.True(Engine.RunUntil(() => (!player.isAttacking && spheres.getIsCreate()) || player.isWinning || player.isDead, 1000));
                if (player.isWinning || player.isDead)
                {
                    break;
                }
                // GroupBy keeps first-seen order and OrderByDescending is stable, so a tie goes to
                // the element seen first: for a bar 3,1,1,3,2 both 3 and 1 count two, and 3 is
                // chosen.
                int element = spheres.listSphere.GroupBy(e => e).OrderByDescending(g => g.Count()).First().Key;
                // Each sphere of that element is tapped by its index; the object Sphere i on the
                // panel stands for listSphere[i].
                for (int i = 0; i < spheres.listSphere.Length; i++)
                {
                    if (spheres.listSphere[i] == element)
                    {
                        GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Sphere" + i).SendMessage("OnClick");
                    }
                }
                // selectMon counts from 1, so the target sits one index lower in AllMonster.
                Monster_Action target = player.AllMonster[player.selectMon - 1];
                int before = target.current_hitpoint;
                // The swipe attacks. The turn ends once the target's hit points drop, within 200
                // steps.
                attack.Attack();
                Assert.True(Engine.RunUntil(() => target.current_hitpoint < before, 200));
            }
        }

        [Fact]
        public void AFightWithTheTableMonstersIsWonBlowByBlowAndPaid()
        {
            CharacterManager characters = IntoBattle();
            GameStart.Service<BattleSystem_Service>().sendStartBattle();
            Assert.True(ThroughLoading("Battle"));
            PlayerCharacter hero = characters.GetCurrentPlayerCharacter();
            long exp = long.Parse(hero._exp);
            Character_Action player = IntoFight(hero);
            // Kept to show afterwards that the monsters hit back during the fight.
            int hitPoint = player.currentHitPoint;
            // One Monster_Action for each monster of the server's group.
            Assert.Equal(hero._currentMonsterGroup.Count, player.AllMonster.Count);

            FightToTheEnd(player);
            // the monsters fell, having struck back on their own; the server pays the win and the result shows the gold
            Assert.True(player.isWinning);
            Assert.All(player.AllMonster, m => Assert.True(m.current_hitpoint <= 0));
            Assert.True(player.currentHitPoint < hitPoint);
            // The server pays the win: experience rises, then the gold label starts with the
            // earned amount and a space, e.g. 35 earned reads "35 " at its start.
            Assert.True(Engine.RunUntil(() => long.Parse(hero._exp) > exp, 600));
            UILabel gold = GameObject.Find("UI/Camera/Anchor/Gold_Earn_Panel/Gold_Icon/Money_earn_Label").GetComponent<UILabel>();
            Assert.True(Engine.RunUntil(() => player.money_earned > 0 && gold.text.StartsWith(player.money_earned + " "), 600));
        }

        [Fact]
        public void OfflineTheBattleShortcutFightsTheStagesMonsterGroupToAWinOnTheDevice()
        {
            GameStart.Boot(true);
            CharacterManager characters = GameStart.Manager<CharacterManager>();
            // the shortcut panel: the first character, an ordinary battle on the first sub-stage of dungeon 101's first stage
            string[] typed = { "0", "101000001", "", "" };
            string[] frames = { "Frame01/char_label", "Frame02/stage_label", "Frame03/boss_label", "Frame04/place_label" };
            // The four frames hold what a player types into the shortcut panel: character 0,
            // sub-stage 101000001, and empty boss and place fields.
            for (int i = 0; i < frames.Length; i++)
            {
                Make<UILabel>("ShortCutBattle_Panel/" + frames[i]).text = typed[i];
            }
            // ShortcutTrigger reads those labels and starts the battle offline; the hero's stage
            // becomes 1010000.
            Make<Shortcut_to_battle>("ShortCutBattle_Panel").ShortcutTrigger();
            Assert.True(ThroughLoading("Battle"));
            PlayerCharacter hero = characters.GetCurrentPlayerCharacter();
            Assert.Equal("1010000", hero._currentStage);
            // the sub-stage's only monster group, a slime and a goblin, drawn on the device; the goblin stands in slot 6,
            // which faces the player upright as the slots of the first rows do
            MonsterGroup slimeAndGoblin = GameStart.Manager<MonsterGroupManager>()._list.Find(g => g._id == "502");
            // Index 1 of the position list belongs to the group's second monster, the goblin. Slot
            // 6 gives it the start rotation (0, 260, 0), checked below.
            slimeAndGoblin._monsterPositionList[1] = "6";
            // The group's ids, in order, are the monsters the fight is built with.
            System.Collections.Generic.List<string> group = slimeAndGoblin._monsterIdList;
            Character_Action player = IntoFight(hero, group);
            // AllMonster keeps the group's order, so the goblin is AllMonster[1].
            Assert.Equal(group, player.AllMonster.Select(m => m.Monster_ID).ToList());
            Assert.Equal(new Vector3(0, 260, 0), player.AllMonster[1].startRotation);

            FightToTheEnd(player);
            // the win is settled on the device: the monsters' table drops are rolled (one from each) and shown on the result panel
            Assert.True(player.isWinning);
            // One drop from each monster: the first may be either of two items, the second is
            // always the same item.
            Assert.Equal(2, player.dropListItemID.Count);
            Assert.Contains(player.dropListItemID[0], new[] { "7000100", "6000100" });
            Assert.Equal("7000200", player.dropListItemID[1]);
            Assert.True(Engine.RunUntil(() => GameObject.Find("UI/Camera/Anchor/Result_Panel/UI_Panel/Item_Loot_Panel/Item0") != null, 600));
            ItemDrop_Battle shown = GameObject.Find("UI/Camera/Anchor/Result_Panel/UI_Panel/Item_Loot_Panel/Item0").GetComponent<ItemDrop_Battle>();
            // The first slot shows the first drop's rolled amount as text.
            Assert.Equal(player.dropListAmount[0].ToString(), shown.ItemAmount.text);
            // the result's Continue comes only once both items have been shown
            Assert.True(Engine.RunUntil(() => GameObject.Find("Item_Loot_Panel/Continue_Button").GetComponent<Collider>().enabled, 600));
            // Both loot items have faded in, each tween ending at full alpha 1.
            Assert.All(new[] { "Item0", "Item1" }, item => Assert.Equal(1f, GameObject.Find("Item_Loot_Panel/" + item).GetComponent<TweenAlpha>().to));
        }

        [Fact]
        public void DamageFollowsCriticalDefenceAndElementRules()
        {
            CharacterManager characters = IntoBattle();
            GameStart.Service<BattleSystem_Service>().sendStartBattle();
            Assert.True(ThroughLoading("Battle"));
            Character_Action player = IntoFight(characters.GetCurrentPlayerCharacter());
            Monster_Action monster = player.AllMonster[0];
            Calculate_Damage damage = GameObject.Find("Main Camera").GetComponent<Calculate_Damage>();
            // Element bonuses are off and the attack spread is 0, so each result follows exactly
            // from the numbers set here.
            player.isCalculateElement = false;
            player.Stat_Attack = 200;
            player.Stat_Attack_Error = 0;
            monster.Defence = 10;

            // a critical hit multiplies the attack by the critical damage percent before the defence
            player.Stat_Critical_chance = 100;
            player.Stat_Critical_damage = 150;
            damage.Calculate_Player_Damage(string.Empty, monster);
            // With chance 100 the hit is critical: 200 * 150 / 100 = 300, less the defence of 10,
            // gives 290.
            Assert.Equal(200 * 150 / 100 - 10, player.currentDamageAllMonster[0]);
            Assert.True(player.isCritical);

            // a defence above the attack still lets 1 through
            player.Stat_Critical_chance = 0;
            monster.Defence = 100000;
            // 200 less a defence of 100000 would be far below zero; the damage is held at 1.
            damage.Calculate_Player_Damage(string.Empty, monster);
            Assert.Equal(1, player.currentDamageAllMonster[0]);

            // an active battle effect from the server (its id an int, looked up as a string) adds its attack for its turns
            monster.Defence = 10;
            CharacterManager manager = GameStart.Manager<CharacterManager>();
            // One ActiveStatusEffect for effect id 100030 with 3 turns is handed to the manager
            // with the current character, whose first buff then holds 3 turns remaining.
            manager.editPlayerCharacterBuffDataWithActiveStatusEffectList(new System.Collections.ArrayList { new com.pelroFen.chaosSphere.common.networkObject.ActiveStatusEffect(1, 100030, string.Empty, 0, 3) },
                characters.GetCurrentPlayerCharacter(), true);
            Assert.Equal(3, characters.GetCurrentPlayerCharacter()._buffDataList[0]._times_remain);
            damage.Calculate_Player_Damage(string.Empty, monster);
            // The effect adds 20 attack: 200 + 20 = 220, less the defence of 10, gives 210.
            Assert.Equal(200 + 20 - 10, player.currentDamageAllMonster[0]);

            // the monster's element meets the hero's defence against it, then the flat defence
            monster.Attack_min[0] = 100;
            // The expected results below take the monster's attack at slot 0 as 100.
            monster.Attack_max[0] = 0;
            monster.element = "fire";
            player.Stat_Fire_DEF = 50;
            player.Stat_Defence = 5;
            // Fire meets the hero's fire defence of 50 percent: 100 * 50 / 100 = 50, less the flat
            // defence 5, gives 45. Water, with no matching defence in play, gives 100 - 5 = 95.
            Assert.Equal(100 * 50 / 100 - 5, damage.Calculate_Monster_Damage(0, monster));
            monster.element = "water";
            Assert.Equal(100 - 5, damage.Calculate_Monster_Damage(0, monster));

            // a blocking monster behind a wall takes a blow whole (1 gets through), not halved, and spends the wall
            BuffData wall = new GameObject("Buff-Wall").AddComponent<BuffData>();
            wall._buffType = "remaining_dmg";
            wall._buffIconName = "remaining_dmg_up";
            wall._times_remain = 1;
            // The wall goes on the monster's buff list with one use left; afterwards
            // FindBuffDataType returns -1, so the wall is gone.
            monster._buffDataList.Add(wall);
            monster.isBlock = true;
            int hp = monster.current_hitpoint;
            // A 20-point blow with every flag off; only 1 of it reaches the blocking monster's hit
            // points.
            monster.GetDamage(false, 20, false, false, false);
            Assert.Equal(hp - 1, monster.current_hitpoint);
            Assert.Equal(-1, monster.buff_controller.FindBuffDataType("remaining_dmg"));
        }

        [Fact]
        public void LeavingTheStageEndsTheRunAndReturnsHome()
        {
            CharacterManager characters = BootWithCharacter();
            EnterStage(characters);
            Assert.True(ThroughLoading("Dungeon"));
            // The server holds a Run for the hero while it is in the stage, and clears it when the
            // stage is left.
            Assert.NotNull(server.Accounts[0].Heroes[0].Run);

            Minigame_Button confirm = Make<Minigame_Button>("Dungeon_PopUp_Panel/OK_Button");
            // Button id 4 on the dungeon popup's OK. Released, with OnPress false, it leaves the
            // stage.
            confirm.id = 4;
            Engine.Step();
            confirm.gameObject.SendMessage("OnPress", false);
            // Leaving goes through Loading to Class_select, clears the server's Run and records
            // Dungeon as LastScene.
            Assert.True(ThroughLoading("Class_select"));

            Assert.Null(server.Accounts[0].Heroes[0].Run);
            Assert.Equal("Dungeon", PlayerPrefs.GetString("LastScene"));
        }

        [Fact]
        public void ADailyDungeonUnlocksForItsDiamondsAndRefusesWithTooFew()
        {
            CharacterManager characters = BootWithCharacter();
            GameSceneUtility.LoadScene("Daily_Dungeon");
            Engine.Step();
            // The daily button STAGE_401_01 is a child of the STAGE_401 asset with its own lock
            // parts, added once behind the check.
            GameObject prefab = AssetBundles.AssetBundleManager.LoadAssetAsync("mapdungeon_prefab_bundle", "STAGE_401", typeof(GameObject)).GetAsset<GameObject>();
            if (prefab.transform.Find("STAGE_401_01") == null)
            {
                Select_Dungeon button = new GameObject("STAGE_401_01").AddComponent<Select_Dungeon>();
                button.transform.parent = prefab.transform;
                button.dungeonID = "401";
                button.isDaily = true;
                new GameObject("Lock_Key").transform.parent = button.transform;
                new GameObject("Lock_Chain").transform.parent = button.transform;
            }
            Setup_Dungeon setup = new GameObject("Setup_Dungeon").AddComponent<Setup_Dungeon>();
            setup.dungeonScroll = Make<Dungeon_Scroll_Controller>("Dungeon_Scroll");
            setup.dungeonGrid = Make<UIGrid>("Dungeon_Scroll/UIGrid");
            setup.blackfade = new GameObject("Black_fade");
            setup.dungeonType = new[] { "daily" };
            setup.isDaily = true;
            DungeonSystem_Service dungeons = GameStart.Service<DungeonSystem_Service>();
            // Waits both for the button in the scene and for the service to finish fetching the
            // dungeon list.
            Assert.True(Engine.RunUntil(() => GameObject.Find("STAGE_401_01") != null && dungeons.Get_FinishGetDungeonList(), 100));
            Engine.Step();
            Select_Dungeon daily = GameObject.Find("STAGE_401_01").GetComponent<Select_Dungeon>();
            Assert.False(daily.isUnlock);
            // The popup is made and given a frame before any click; its Message_Label carries each
            // message checked below.
            PopupPanel_Setting popup = Popup();
            Engine.Step();
            // 10 gems is below the 50 the unlock message names, so the OK click brings the
            // notEnoughGem message and the dungeon stays locked.
            server.Accounts[0].Gem = 10;

            daily.gameObject.SendMessage("OnClick");
            Assert.Equal(GameWordingUtility.Get_NormalLocalize("label_use50diamondUnlockDaily"), popup.transform.Find("Message_Label").GetComponent<UILabel>().text);
            popup.okButton.gameObject.SendMessage("OnClick");
            Assert.True(Engine.RunUntil(() => popup.transform.Find("Message_Label").GetComponent<UILabel>().text == Notification_Popup_Message.CheckMessage("notEnoughGem"), 100));
            Assert.False(daily.isUnlock);

            // With 60 gems the unlock goes through: 60 - 50 = 10 remain on the client, and dungeon
            // 401 joins the current dungeons.
            server.Accounts[0].Gem = 60;
            daily.gameObject.SendMessage("OnClick");
            popup.okButton.gameObject.SendMessage("OnClick");
            Assert.True(Engine.RunUntil(() => daily.isUnlock, 100));
            Assert.Equal("10", GameStart.Manager<UserDataManager>().GetCurrentUserData()._gem);
            Assert.Contains(dungeons.GetCurrentDungeon(), d => d.getDungeonId() == 401);
        }

        [Fact]
        public void AFallenHeroIsOfferedARevivalWhichCostsMoreDiamondsEachTimeAndOffersDiamondsWhenShort()
        {
            CharacterManager characters = IntoBattle();
            BattleSystem_Service battles = GameStart.Service<BattleSystem_Service>();
            battles.sendStartBattle();
            Assert.True(ThroughLoading("Battle"));
            Character_Action player = IntoFight(characters.GetCurrentPlayerCharacter());
            PopupPanel_Setting popup = Popup();
            // 45 gems is enough for the first revival at 30, leaving 15, and not enough for the
            // second at 60.
            server.Accounts[0].Gem = 45;

            // one point of health left: the monsters' next blow fells the hero, and the revival is offered at its price
            player.currentHitPoint = 1;
            // Up to 1500 steps for the monsters' next blow to bring the hero down.
            Assert.True(Engine.RunUntil(() => player.isDead, 1500));
            UILabel offer = GameObject.Find("UI/Camera/Anchor/Revive_Panel/Text").GetComponent<UILabel>();
            // The offer's text contains the price once the panel is filled.
            Assert.True(Engine.RunUntil(() => offer.text.Contains(player.RevivePrice().ToString()), 100));
            Assert.Equal(30, player.RevivePrice());

            // the revival is paid on the server and the hero stands again at full health
            battles.sendRevive();
            Assert.True(Engine.RunUntil(() => !player.isDead, 600));
            Assert.Equal(player.Stat_Hitpoint, player.currentHitPoint);
            // One revival counted, and 45 - 30 = 15 gems left, as the client's user data shows.
            Assert.Equal(1, characters.GetCurrentPlayerCharacter()._currentReviveCount);
            Assert.Equal("15", GameStart.Manager<UserDataManager>().GetCurrentUserData()._gem);

            // the next costs more than is left: the diamond shop is offered instead
            Assert.Equal(60, player.RevivePrice());
            battles.sendRevive();
            Assert.True(Engine.RunUntil(() => popup.transform.Find("Message_Label").GetComponent<UILabel>().text == GameWordingUtility.Get_PopupWording("buyGem"), 100));
            Assert.Equal(1, characters.GetCurrentPlayerCharacter()._currentReviveCount);
        }

        [Fact]
        public void AHeroWithNoRevivalLeftFallsToADefeatAndLeavesTheStage()
        {
            CharacterManager characters = IntoBattle();
            GameStart.Service<BattleSystem_Service>().sendStartBattle();
            Assert.True(ThroughLoading("Battle"));
            PlayerCharacter hero = characters.GetCurrentPlayerCharacter();
            hero._currentReviveCount = 3; // as after three revivals in this stage
            Character_Action player = IntoFight(hero);

            // One hit point left, as in the revival test. With no revival left, the fall goes
            // straight to the result.
            player.currentHitPoint = 1;
            Assert.True(Engine.RunUntil(() => player.isDead, 1500));
            // no revival is offered: the defeat is shown and the stage left for the camp
            UILabel header = GameObject.Find("UI/Camera/Anchor/Result_Panel/UI_Panel/Header").GetComponent<UILabel>();
            Assert.True(Engine.RunUntil(() => header.text == "Defeat", 300));
            // The defeat leaves the stage: Class_select follows and the server's Run is cleared.
            Assert.True(ThroughLoading("Class_select"));
            Assert.Null(server.Accounts[0].Heroes[0].Run);
        }

        [Fact]
        public void TutorialProgressIsStoredOnTheServerAndAMalformedStepRefused()
        {
            CharacterManager characters = BootWithCharacter();
            TutorialSystem_Service tutorial = GameStart.Service<TutorialSystem_Service>();
            PopupPanel_Setting popup = Popup();
            // One frame for the popup before the requests.
            Engine.Step();

            // A five-character step is stored both on the client character and on the server's
            // hero.
            tutorial.sendUpdateTutorialProgress("00401");
            Assert.True(Engine.RunUntil(() => tutorial.Get_UpdateTutorial(), 100));
            Assert.Equal("00401", characters.GetCurrentPlayerCharacter()._tutorialProgress);
            Assert.Equal("00401", server.Accounts[0].Heroes[0].Tutorial);

            // The three-character "401" is refused: the popup shows invalidTutorialProgress, the
            // update flag is false and the stored step stays 00401.
            tutorial.sendUpdateTutorialProgress("401");
            Assert.True(Engine.RunUntil(() => popup.transform.Find("Message_Label").GetComponent<UILabel>().text == Notification_Popup_Message.CheckMessage("invalidTutorialProgress"), 100));
            Assert.False(tutorial.Get_UpdateTutorial());
            Assert.Equal("00401", characters.GetCurrentPlayerCharacter()._tutorialProgress);
        }

        [Fact]
        public void EnteringWithoutEnergyShowsTheRefillOfferWhichRefills()
        {
            CharacterManager characters = BootWithCharacter();
            // Energy is set to 0 on the server's hero before the entry request.
            server.Accounts[0].Heroes[0].Energy = 0;
            GameSceneUtility.LoadScene("Select_Stage");
            Engine.Step();
            PopupPanel_Setting popup = Popup();
            // An energy tab of type 2 under the left UI panel of the UI Root (2D), at the path the
            // refill step uses.
            ShowMoneyAndDiamond energyTab = new GameObject("Energy_Tab").AddComponent<ShowMoneyAndDiamond>();
            energyTab.type = 2;
            energyTab.transform.parent = Make<Transform>("UI Root (2D)/Camera/Anchor/UI_Panel(Left side)");
            EnterStage(characters);

            // The offer joins the label_use30diamond wording, the hero's max energy and the
            // label_energy wording; the scene stays Select_Stage, as entry was refused.
            Assert.True(Engine.RunUntil(() => popup.transform.Find("Message_Label").GetComponent<UILabel>().text ==
                Localization.Get("label_use30diamond") + characters.GetCurrentPlayerCharacter()._max_energy + Localization.Get("label_energy"), 100));
            Assert.Equal("Select_Stage", Scene());
            // OK buys the refill, and current energy reaches the max.
            popup.okButton.gameObject.SendMessage("OnClick");
            Assert.True(Engine.RunUntil(() => characters.GetCurrentPlayerCharacter()._current_energy == characters.GetCurrentPlayerCharacter()._max_energy, 100));
        }

        /// <summary>Wins the board's battles (on the server) until the boss, fights the boss blow by blow in the Battle scene and
        /// takes its result's treasure button to the chest screen; returns the screen's OpenMore button.</summary>
        private Treasure_Continue_pick ToBossChests(CharacterManager characters)
        {
            BattleSystem_Service battles = GameStart.Service<BattleSystem_Service>();
            DungeonSystem_Service dungeons = GameStart.Service<DungeonSystem_Service>();
            PlayerCharacter hero = characters.GetCurrentPlayerCharacter();
            // Each pass wins the current battle on the server, reloads Dungeon directly and walks
            // to the next battle; a boss block ends the loop. A tenth fight fails.
            for (int fight = 0; dungeons.currentWalkResultData.getBlockEvent() != "boss"; fight++)
            {
                Assert.True(fight < 10);
                battles.sendStartBattle();
                Assert.True(ThroughLoading("Battle"));
                Make<Character_Action>("MainCharacter");
                string exp = hero._exp;
                // Any change of the experience string shows the win was paid.
                battles.sendWinBattle(int.Parse(hero._status._hp), 0, false);
                Assert.True(Engine.RunUntil(() => hero._exp != exp, 100));
                // Dungeon is loaded directly rather than through the result's Continue, and
                // WalkToBattle rebuilds the board.
                GameSceneUtility.LoadScene("Dungeon");
                Engine.Step();
                WalkToBattle(characters);
            }
            hero._currentBattleType = "boss"; // as Player_Moving's Boss_Event sets it from the boss floor
            battles.sendStartBattle();
            Assert.True(ThroughLoading("Battle"));
            // the Battle scene's cameras for a boss's entrance and fall
            Make<Animation>("StageBossCameraAppear/Point");
            // Each Animation's clips have length 0, but a clip counts as playing until the frame
            // after it began, so code that waits on these cameras moves on.
            Make<Animation>("StageBossCameraDie/Point");
            Character_Action player = IntoFight(hero);
            player.AllMonster[0].current_hitpoint = 1; // worn down to its last hit point (900 is beyond a hero of level 2)
            FightToTheEnd(player);
            Assert.True(player.isWinning);
            // the boss's result ends on its treasure button, which hides it: the chests drop and their rewards are previewed
            Collider toTreasure = GameObject.Find("UI/Camera/Anchor/Result_Panel/ToTreasureButton").GetComponent<Collider>();
            // The treasure button's collider comes on at the end of the boss result, within 1000
            // steps.
            Assert.True(Engine.RunUntil(() => toTreasure.enabled, 1000));
            toTreasure.gameObject.SendMessage("OnClick");
            // The Treasure Panel's local z reaching 400 marks the chest screen as in place.
            Assert.True(Engine.RunUntil(() => GameObject.Find("Treasure Panel").transform.localPosition.z == 400f, 600));
            return GameObject.Find("UI/Camera/Anchor/Treasure Panel/TreasureButtonPanel/OpenMore").GetComponent<Treasure_Continue_pick>();
        }

        [Fact]
        public void TheBossLeavesChestsAndAnotherPickCostsDiamonds()
        {
            CharacterManager characters = IntoBattle();
            BattleSystem_Service battles = GameStart.Service<BattleSystem_Service>();
            PlayerCharacter hero = characters.GetCurrentPlayerCharacter();
            Treasure_Continue_pick openMore = ToBossChests(characters);
            // the chest screen holds the server's chests, each previewed in its slot
            Assert.Equal(8, hero._bossTreasure.Count);
            Assert.All(Enumerable.Range(1, 8), i => Assert.NotNull(GameObject.Find("Treasure_Chest_0" + i)));
            Assert.All(Enumerable.Range(1, 8), i => Assert.NotEmpty(GameObject.Find("Treasure Panel/Treasure" + i).GetComponent<Item_Chest_Boss>().Name.text));
            // count starts at 1 on the chest screen; OpenMore's price grows with it.
            Assert.Equal(1, openMore.count);

            // another chest, as the OpenMore button (id 2) asks, is paid for in diamonds
            int gem = server.Accounts[0].Gem;
            battles.sendPickReward();
            // The client's gem string changes once the server answers, and must then equal the
            // server's new, lower count.
            Assert.True(Engine.RunUntil(() => GameStart.Manager<UserDataManager>().GetCurrentUserData()._gem != gem.ToString(), 100));
            Assert.True(server.Accounts[0].Gem < gem);
            Assert.Equal(server.Accounts[0].Gem.ToString(), GameStart.Manager<UserDataManager>().GetCurrentUserData()._gem);
        }

        /// <summary>Walks the first stage (winning its battles) until the hero stands on one of the given minigames.</summary>
        private string WalkToMinigame(CharacterManager characters, params string[] games)
        {
            EnterStage(characters);
            Assert.True(ThroughLoading("Dungeon"));
            Board(characters);
            Clock_Random clock = GameObject.Find("Pivot_compass").GetComponent<Clock_Random>();
            DungeonSystem_Service dungeons = GameStart.Service<DungeonSystem_Service>();
            BattleSystem_Service battles = GameStart.Service<BattleSystem_Service>();
            PlayerCharacter hero = characters.GetCurrentPlayerCharacter();
            string game = null;
            // At most 60 rolls. A roll landing on one of the named games ends the walk, a battle
            // is won on the server first, and any other block is walked past.
            for (int walk = 0; walk < 60 && game == null; walk++)
            {
                dungeons.sendRandomWalkStep(clock);
                Assert.True(Engine.RunUntil(() => dungeons.Get_Moving(), 100));
                string ev = dungeons.currentWalkResultData.getBlockEvent();
                if (games.Contains(ev))
                {
                    game = ev;
                }
                else if (ev == "battle")
                {
                    battles.sendStartBattle();
                    Assert.True(ThroughLoading("Battle"));
                    // A MainCharacter in the Battle scene before the win is sent, as in the board
                    // battle test.
                    Make<Character_Action>("MainCharacter");
                    string exp = hero._exp;
                    battles.sendWinBattle(int.Parse(hero._status._hp), 0, false);
                    Assert.True(Engine.RunUntil(() => hero._exp != exp, 100));
                    // Back to Dungeon directly; Board rebuilds its objects, and the clock is
                    // looked up again on the rebuilt board.
                    GameSceneUtility.LoadScene("Dungeon");
                    Engine.Step();
                    Board(characters);
                    clock = GameObject.Find("Pivot_compass").GetComponent<Clock_Random>();
                }
            }
            // Fails when 60 rolls reach none of the named games.
            Assert.NotNull(game);
            return game;
        }

        [Fact]
        public void AMinigamePaysOneCatchForEachWinFlag()
        {
            CharacterManager characters = BootWithCharacter();
            string game = WalkToMinigame(characters, "mining_game", "fishing_game");
            DungeonSystem_Service dungeons = GameStart.Service<DungeonSystem_Service>();
            PlayerCharacter hero = characters.GetCurrentPlayerCharacter();
            // Both minigames are made, as the walk may end on either of them.
            Make<Minigame_Mining>("MiniGame_Mining");
            Make<Minigame_Fishing>("MiniGame_Fishing");
            int before = hero._collectedItem.Sum(x => x.getAmount());

            // Start, five frames, then end with three rounds: true, false, true. Two wins give two
            // catches, so the collected amount rises by exactly 2.
            dungeons.sendStartPlayMiniGame(game);
            Engine.Run(5);
            dungeons.sendEndPlayMiniGame(game, new[] { true, false, true });
            Assert.True(Engine.RunUntil(() => hero._collectedItem.Sum(x => x.getAmount()) == before + 2, 100));
        }

        [Fact]
        public void MiningFourRocksEndsTheRoundAndShowsAndGivesFourFinds()
        {
            CharacterManager characters = BootWithCharacter();
            WalkToMinigame(characters, "mining_game");
            PlayerCharacter hero = characters.GetCurrentPlayerCharacter();
            int before = hero._collectedItem.Sum(x => x.getAmount());
            // Objects the mining script finds by name: the item icon atlas on DungeonSetting, the
            // lamp fire, the tutorial tab and the camera.
            Make<Atlas_ItemIcon_Controller>("DungeonSetting");
            Make<Transform>("Mine_lamp_fire");
            Make<Transform>("Black_Tab_Tutorial");
            Make<Transform>("Camera");
            string[] parts = { "Top_UI/Time_Guage/Guage", "Result_Panel/OK_Button", "Start_Text", "Finish_Text" };
            foreach (string part in parts)
            {
                Make<UISprite>("MiniGame_Mining/" + part);
            }
            // Six rocks, each with a collider, a sprite, a controller numbered 1..6 and a shadow.
            for (int i = 1; i <= 6; i++)
            {
                Make<BoxCollider>("MiniGame_Mining/Rock" + i);
                Make<UISprite>("MiniGame_Mining/Rock" + i);
                Make<Mining_Rock_Controller>("MiniGame_Mining/Rock" + i).RockNum = i;
                Make<Transform>("MiniGame_Mining/Shadow" + i);
            }
            // Four result slots, one for each find a round can show.
            for (int i = 1; i <= 4; i++)
            {
                Make<Transform>("MiniGame_Mining/Item_Panel/Item" + i);
                Make<Transform>("MiniGame_Mining/Item_Panel/Frame_" + i);
                Make<UISprite>("MiniGame_Mining/Item_Panel/Item_Frame_" + i);
                Make<UISprite>("MiniGame_Mining/Item_Panel/Item_Frame_" + i + "/Item_Result_" + i);
                Make<UILabel>("MiniGame_Mining/Item_Panel/Item_Frame_" + i + "/Detail_Panel/Text");
            }
            Minigame_Mining mining = Make<Minigame_Mining>("MiniGame_Mining");
            // The result's OK collider is handed to the script; it comes on when a round ends.
            mining.resultButtonCollider = Make<BoxCollider>("MiniGame_Mining/Result_Panel/OK_Button");
            Engine.Step();

            // StartGame, then StartMining; the rocks' colliders come on when the round begins.
            mining.StartGame();
            mining.StartMining();
            Assert.True(Engine.RunUntil(() => GameObject.Find("MiniGame_Mining/Rock1").GetComponent<Collider>().enabled, 300));
            // Four rocks broken, in any order, end the round at once: four finds are paid, the
            // untouched Rock3 is switched off, and each slot's text is filled.
            foreach (int rock in new[] { 2, 5, 1, 6 })
            {
                mining.Rock_Destroy(rock);
            }
            Assert.True(Engine.RunUntil(() => hero._collectedItem.Sum(x => x.getAmount()) == before + 4, 600));
            Assert.False(GameObject.Find("MiniGame_Mining/Rock3").GetComponent<Collider>().enabled);
            for (int i = 1; i <= 4; i++)
            {
                Assert.NotEqual(string.Empty, GameObject.Find("MiniGame_Mining/Item_Panel/Item_Frame_" + i + "/Detail_Panel/Text").GetComponent<UILabel>().text ?? string.Empty);
            }

            // a second round with two rocks broken before time runs out pays those two only
            Assert.True(Engine.RunUntil(() => mining.resultButtonCollider.enabled, 600));
            // Counted once the first round's result is ready, so the second round's pay is
            // measured from here.
            int afterFirst = hero._collectedItem.Sum(x => x.getAmount());
            mining.StartGame();
            mining.StartMining();
            Assert.True(Engine.RunUntil(() => GameObject.Find("MiniGame_Mining/Rock3").GetComponent<Collider>().enabled, 300));
            mining.Rock_Destroy(3);
            mining.Rock_Destroy(4);
            // The wait runs until time is up, up to 1500 steps; then the total must be exactly two
            // more.
            Assert.True(Engine.RunUntil(() => hero._collectedItem.Sum(x => x.getAmount()) != afterFirst, 1500));
            Assert.Equal(afterFirst + 2, hero._collectedItem.Sum(x => x.getAmount()));
        }

        [Fact]
        public void FishingCatchesOnATapInTheRingAndMissesALateTap()
        {
            CharacterManager characters = BootWithCharacter(23); // the night stage's walk reaches its pond
            WalkToMinigame(characters, "fishing_game");
            PlayerCharacter hero = characters.GetCurrentPlayerCharacter();
            int before = hero._collectedItem.Sum(x => x.getAmount());
            // The effect art the rounds spawn does not ship: blank prefabs stand in for it.
            var prefabs = (System.Collections.Generic.Dictionary<string, Object>)typeof(Resources)
                .GetField("loaded", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            // Resources keeps loaded assets in a private static dictionary named loaded, read by
            // reflection. Each key is the type's full name, a colon and the path under Prefabs/,
            // e.g. UnityEngine.GameObject:Prefabs/Minigame/Fish_Net.
            foreach (string effect in new[] { "Effect/Minigame/fishing_trigger", "Minigame/Fish_Net", "Effect/Minigame/fishing_splash",
                "Effect/Minigame/Minigame_text_flash_get", "Effect/Minigame/fishing_get", "Effect/Minigame/fishing_splash_result" })
            {
                prefabs["UnityEngine.GameObject:Prefabs/" + effect] = new GameObject("prefab");
            }
            Make<Atlas_ItemIcon_Controller>("DungeonSetting");
            Make<Transform>("Camera");
            // f is the path prefix that every fishing part below is built from.
            string f = "MiniGame_Fishing/";
            foreach (string part in new[] { "Tutorial_Panel", "Phase_Panel/Start_Text", "Phase_Panel/Black_Tab", "Fishnet_Panel", "Result_Panel",
                "fishing_water_1", "fishing_water_2", "UI_Panel/Get_TEXT", "UI_Panel/Trigger_Circle", "UI_Panel/Finish_Text", "UI_Panel/Miss_Cross/Miss" })
            {
                Make<Transform>(f + part);
            }
            Make<UISprite>(f + "Phase_Panel/Phase/Num");
            // Four catch slots; rings, ropes and ripples exist only for the first three.
            for (int i = 1; i <= 4; i++)
            {
                if (i <= 3)
                {
                    // Three trigger rings at x = 300 * (i - 2), that is -300, 0 and 300, all at y
                    // 260. The ring under the circle is later found by matching x.
                    Make<Transform>(f + "UI_Panel/Trigger_Ring_" + i).localPosition = new Vector3(300 * (i - 2), 260, 0);
                    Make<Animator>(f + "UI_Panel/Fishing_Rope0" + i + "/Fishing_Rope");
                    Make<Transform>(f + "UI_Panel/Fishing_Rope0" + i + "/Fishing_Rope/Sprite");
                    Make<Transform>(f + "UI_Panel/Fishing_Rope0" + i + "/fishing_ripple");
                }
                Make<Animator>(f + "UI_Panel/Item_" + i + "/Net_Sack");
                Make<UISprite>(f + "UI_Panel/Item_" + i + "/Net_Sack/Sprite");
                Make<UISprite>(f + "UI_Panel/Item_Result_" + i + "/Sprite");
                Make<UILabel>(f + "UI_Panel/Item_Result_" + i + "/Detail_Panel/Text");
                Make<Transform>(f + "UI_Panel/Fail_" + i);
                Make<Transform>(f + "UI_Panel/Item_Frame" + i);
            }
            Minigame_Fishing fishing = Make<Minigame_Fishing>("MiniGame_Fishing");
            fishing.resultButtonCollider = Make<BoxCollider>(f + "Result_Panel/OK_Button");
            fishing.resultButtonSprite = Make<UISprite>(f + "Result_Panel/OK_Button");
            Engine.Step();
            // isTriggerActive is private; it is read by reflection to know when a tap counts.
            System.Reflection.FieldInfo armed = typeof(Minigame_Fishing).GetField("isTriggerActive", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            Transform ring = GameObject.Find(f + "UI_Panel/Trigger_Circle").transform;
            // Returns the index of the ring whose x equals the trigger circle's x. First throws
            // when none matches, which fails the test.
            System.Func<int> under = () => new[] { 1, 2, 3 }.First(i => GameObject.Find(f + "UI_Panel/Trigger_Ring_" + i).transform.localPosition.x == ring.localPosition.x);

            fishing.ClickStartGame();
            // The first tap comes while the circle is armed and has shrunk below 1.4 over its
            // ring, and it catches.
            Assert.True(Engine.RunUntil(() => (bool)armed.GetValue(fishing) && ring.localScale.x < 1.4f, 1000));
            fishing.PressTrigger(under());
            // Rounds 2 to 4 wait until the circle is below 0.91 before tapping, too late for a
            // catch.
            for (int round = 2; round <= 4; round++)
            {
                Assert.True(Engine.RunUntil(() => (bool)armed.GetValue(fishing) && ring.localScale.x < 0.91f, 1000));
                fishing.PressTrigger(under());
            }
            // One catch in all: slot 1 has its text filled, and slot 2 stays empty.
            Assert.True(Engine.RunUntil(() => hero._collectedItem.Sum(x => x.getAmount()) == before + 1, 1000));
            Assert.True(Engine.RunUntil(() => fishing.resultButtonCollider.enabled, 1000));
            Assert.NotEmpty(GameObject.Find(f + "UI_Panel/Item_Result_1/Detail_Panel/Text").GetComponent<UILabel>().text);
            Assert.True(string.IsNullOrEmpty(GameObject.Find(f + "UI_Panel/Item_Result_2/Detail_Panel/Text").GetComponent<UILabel>().text));
        }

        /// <summary>The Battle scene's sphere bar: the six sphere prefabs, its effects, the combo icon, number and guide.</summary>
        private static GenSphere SphereBar()
        {
            const string bar = "UI/Camera/Anchor/Sphere_Panel";
            Make<UISprite>(bar + "/Combination_Num_Panel/Num");
            Make<UIPanel>(bar + "/Combination_Num_Panel");
            Make<Sphere_Combo_Num>(bar + "/Combination_Num_Panel").Num = Make<UISprite>(bar + "/Combination_Num_Panel/Num");
            // The combo guide has three slots, each a ComboGuide_Setting over its icon, four
            // sphere guides, digits and name.
            ComboGuide_Controller guide = Make<ComboGuide_Controller>(bar);
            guide.comboGuideList = new ComboGuide_Setting[3];
            for (int i = 0; i < 3; i++)
            {
                string slot = "UI/Camera/Anchor/Guide_" + i;
                foreach (string part in new[] { "Combo_Icon", "Sphere_Guide_01", "Sphere_Guide_02", "Sphere_Guide_03", "Sphere_Guide_04",
                    "Combo_Remain_Digit_1", "Combo_Remain_Digit_2", "Max_Digit_1", "Max_Digit_2" })
                {
                    Make<UISprite>(slot + "/" + part);
                }
                Make<UILabel>(slot + "/Combo_Name");
                Make<UIPanel>(slot);
                guide.comboGuideList[i] = Make<ComboGuide_Setting>(slot);
            }
            GenSphere spheres = Make<GenSphere>(bar);
            System.Func<string, GameObject> blank = name => new GameObject(name);
            GameObject[] prefabs = new GameObject[6];
            // Six sphere prefabs, SP1..SP6, each with a sprite and a Button_Action whose id is its
            // index 0..5.
            for (int i = 0; i < 6; i++)
            {
                prefabs[i] = blank("SP" + (i + 1));
                prefabs[i].AddComponent<UISprite>();
                prefabs[i].AddComponent<Button_Action>().id = i;
            }
            spheres.SP1 = prefabs[0]; spheres.SP2 = prefabs[1]; spheres.SP3 = prefabs[2];
            spheres.SP4 = prefabs[3]; spheres.SP5 = prefabs[4]; spheres.SP6 = prefabs[5];
            spheres.Sphere_Correct_Effect = blank("Correct");
            spheres.StrongEffect = blank("Strong");
            spheres.WeakEffect = blank("Weak");
            // Six absorb effects and seven combo particles, each a new blank object.
            spheres.ElementAbsorbEffect = Enumerable.Range(0, 6).Select(i => blank("Absorb")).ToArray();
            spheres.combo_element_particle = Enumerable.Range(0, 7).Select(i => blank("Particle")).ToArray();
            spheres.BAR = blank("Bar");
            spheres.NEXT_BAR = blank("Next_Bar");
            spheres.NEXT_BAR_PANEL = blank("Next_Bar_Panel");
            spheres.CurrentCombo = Make<UISprite>(bar + "/CurrentCombo");
            spheres.currentComboCollider = Make<BoxCollider>(bar + "/CurrentCombo");
            // The next-sphere list starts empty.
            spheres.nextSphereDataList = new System.Collections.Generic.List<Button_Action>();
            return spheres;
        }

        [Fact]
        public void ALearnedCombosSpheresAndTheSkillButtonEachLandABlow()
        {
            CharacterManager characters = IntoBattle();
            // the warrior's first combo, learned from the server for a level's skill point
            server.Accounts[0].Heroes[0].JobPoint = 1;
            LearnSkillSystem_Service skills = GameStart.Service<LearnSkillSystem_Service>();
            // Skill 31011 is learned on the server for the point set above; the wait is on the
            // service's finish flag.
            skills.sendLearnSkill("31011");
            Assert.True(Engine.RunUntil(() => skills.Get_FinishLearnSkill(), 100));
            GameStart.Service<BattleSystem_Service>().sendStartBattle();
            Assert.True(ThroughLoading("Battle"));
            PlayerCharacter hero = characters.GetCurrentPlayerCharacter();
            // The first learned skill of type player_combo.
            Skill combo = hero._learnSkillList.Find(x => x._type == "player_combo");
            string taps = string.Empty;
            // Turns the pattern into sphere indices: Y repeats the tap before it, so it cannot
            // come first; Z becomes 4; X and E become 0; any other character is kept. A pattern
            // 3YZ gives the taps 334.
            foreach (char c in combo._pattern)
            {
                taps += c == 'Y' ? taps[taps.Length - 1] : c == 'Z' ? '4' : c == 'X' || c == 'E' ? '0' : c;
            }
            // the bar deals the spheres the hero kept from the last fight: the combo's, then a light one
            hero._remainSphereList = (taps + "55555555").Substring(0, 8);
            // The kept spheres are the taps and eight 5s cut to 8: taps 334 give 33455555. The
            // next row is all 1.
            hero._remainNextSphereList = "11111111";
            Character_Action player = IntoFight(hero);
            const string bar = "UI/Camera/Anchor/Sphere_Panel";
            GenSphere spheres = GameObject.Find(bar).GetComponent<GenSphere>();
            Attack_Controller attack = GameObject.Find("UI/Camera").GetComponent<Attack_Controller>();
            // Taps the first taps.Length spheres in order, and checks that the combo is not yet in
            // use before any tap, so it registers only after the last.
            System.Action tapCombo = () =>
            {
                for (int i = 0; i < taps.Length; i++)
                {
                    Assert.False(spheres.isUseCombo);
                    GameObject.Find(bar + "/Sphere" + i).SendMessage("OnClick");
                }
            };
            tapCombo();
            // After the last tap the combo is in use, its id is the attack, the combo sprite is
            // the id's first four characters, and the bar's picked pattern equals taps.
            Assert.True(spheres.isUseCombo);
            Assert.Equal(combo._id, player.currentAttackID);
            Assert.Equal(combo._id.Substring(0, 4), spheres.CurrentCombo.spriteName);
            Assert.Equal(taps, spheres.Get_AttackPatternSphere());

            // one more sphere (light) breaks the pattern; undo gives the picks back
            GameObject.Find(bar + "/Sphere" + taps.Length).SendMessage("OnClick");
            Assert.False(spheres.isUseCombo);
            // The broken pattern counts as a plain combo of 1.
            Assert.Equal(1, GameObject.Find(bar + "/Combination_Num_Panel").GetComponent<Sphere_Combo_Num>().currentComboNum);
            // Undo gives the picks back; three frames pass before tapping again.
            attack.ResetSphere();
            Engine.Run(3);

            // picked again, the combo's blow lands on the target
            tapCombo();
            Assert.True(spheres.isUseCombo);
            Monster_Action target = player.AllMonster[player.selectMon - 1];
            attack.Attack();
            // A combo swing may show as either skilling or attacking.
            Assert.True(player.isSkilling || player.isAttacking);
            Assert.True(Engine.RunUntil(() => target.current_hitpoint < target.Hit_point, 600));

            // with a shield point of mana the first skill button sets off the class's first skill, which lands too
            Assert.True(Engine.RunUntil(() => !player.isAttacking, 600));
            player.currentManaPoint = 1;
            // CheckSkill reads the new mana. Using the first skill button then spends the point,
            // leaving 0, and the blow lands within 1500 steps.
            player.CheckSkill();
            int before = target.current_hitpoint;
            GameObject.Find("UI/Camera/Anchor/Skill_Panel/Skill1").SendMessage("OnClick");
            Assert.True(player.isSkilling);
            Assert.Equal(0, player.currentManaPoint);
            Assert.True(Engine.RunUntil(() => target.current_hitpoint < before, 1500));
        }

        [Fact]
        public void TheSpeedButtonDoublesTheBattleClockAndRemembersIt()
        {
            BootWithCharacter();
            // The Battle scene alone, without a fight: the button needs only its speed sprite.
            GameSceneUtility.LoadScene("Battle");
            Engine.Step();
            Auto_Battle_Button button = Make<Auto_Battle_Button>("UI/Camera/Anchor/Auto_Button");
            button.speed2XButton = Make<UISprite>("UI/Camera/Anchor/Auto_Button/Speed2X");
            Engine.Step();

            // On: Time.timeScale takes the double-speed constant, the ButtonSpeed2X preference is
            // 1 and the sprite is opaque. Off again: the default battle scale and preference 0.
            button.ToggleSpeed2XButton();
            Assert.Equal(GameTimeUtility.SPEED2XBATTLETIME, Time.timeScale);
            Assert.Equal(1, PlayerPrefs.GetInt("ButtonSpeed2X"));
            Assert.Equal(1f, button.speed2XButton.alpha);

            button.ToggleSpeed2XButton();
            Assert.Equal(GameTimeUtility.DEFAULTBATTLETIME, GameTimeUtility.GetBattleTimeScale());
            Assert.Equal(0, PlayerPrefs.GetInt("ButtonSpeed2X"));
        }
            /// <summary>The Battle scene's auto button with its icon, label, particle, collider and the chat button it shows.</summary>
        private static Auto_Battle_Button AutoButton()
        {
            Auto_Battle_Button button = Make<Auto_Battle_Button>("UI/Camera/Anchor/AutoPlay_Panel/Auto_Button");
            button.autoButton = Make<UISprite>("UI/Camera/Anchor/AutoPlay_Panel/Auto_Button/Icon");
            // Starts opaque. The tests then read the alpha the button sets: 0 while hidden, 0.5
            // when shown, 1 while active.
            button.autoButton.alpha = 1f;
            button.speed2XButton = Make<UISprite>("UI/Camera/Anchor/AutoPlay_Panel/Auto_Button/Speed2X");
            button.Auto_Text = Make<UILabel>("UI/Camera/Anchor/AutoPlay_Panel/Auto_Button/Text");
            button.Active_Particle = new GameObject("Active_Particle");
            button.AutoCollider = new GameObject("AutoCollider");
            button.chatButton = new GameObject("Chat_Button");
            return button;
        }

        [Fact]
        public void TheAutoButtonStartsAutoBattleAfterTheTutorialAndStopsOverAFallenHero()
        {
            CharacterManager characters = BootWithCharacter();
            GameSceneUtility.LoadScene("Battle");
            Engine.Step();
            AutoPlayController auto = GameStart.Manager<AutoPlayController>();
            Character_Action player = Make<Character_Action>("MainCharacter");
            auto.SetComponent(null, null, player);
            // 00401 lies before the tutorial's end and 1200 after it, as the auto button's alpha
            // shows.
            characters.GetCurrentPlayerCharacter()._tutorialProgress = "00401";
            Auto_Battle_Button button = AutoButton();
            Engine.Run(3);

            // before the tutorial's end the button stays hidden and a click does nothing
            Assert.Equal(0f, button.autoButton.alpha);
            button.gameObject.SendMessage("OnClick");
            Assert.False(auto.Get_ActiveAuto());

            characters.GetCurrentPlayerCharacter()._tutorialProgress = "1200";
            // CheckButton is started again by name so that the new progress is read.
            button.StartCoroutine("CheckButton");
            Engine.Run(3);
            Assert.Equal(0.5f, button.autoButton.alpha);
            button.gameObject.SendMessage("OnClick");
            Engine.Run(3);
            Assert.True(auto.Get_ActiveAuto() && button.Get_ButtonActive());
            Assert.Equal("battle", auto.currentMode);
            Assert.Equal("runautobattle", auto.currentStep);
            Assert.Equal(1f, button.autoButton.alpha);
            Assert.True(button.AutoCollider.activeSelf);

            // off again after the button's cool-down; switched on over a fallen hero, auto stops and hides its button
            button.gameObject.SendMessage("OnClick");
            Assert.True(auto.Get_ActiveAuto());
            // 160 frames pass the button's cool-down; the click made before them left auto on.
            Engine.Run(160);
            button.gameObject.SendMessage("OnClick");
            Assert.False(auto.Get_ActiveAuto() || button.Get_ButtonActive());
            // With the hero dead, a click does not switch auto on, and the button is hidden at
            // alpha 0.
            player.isDead = true;
            Engine.Run(160);
            button.gameObject.SendMessage("OnClick");
            Assert.False(auto.Get_ActiveAuto());
            Assert.Equal(0f, button.autoButton.alpha);
        }
        /// <summary>
        /// Root of every prefab made by Prefab. Static, so it outlives each test instance, and kept
        /// across scene loads.
        /// </summary>
        private static GameObject prefabs;

        /// <summary>A blank prefab a script is given in the inspector; its copies come out active. Prefabs are assets:
        /// they outlive a scene change.</summary>
        private static GameObject Prefab(string name)
        {
            if (prefabs == null)
            {
                prefabs = new GameObject("Prefabs");
                // Made inactive, so the prefabs under it do not act as live scene objects; each
                // prefab's own active flag stays on, so its copies come out active.
                prefabs.SetActive(false);
                Object.DontDestroyOnLoad(prefabs);
            }
            GameObject prefab = new GameObject(name);
            prefab.transform.parent = prefabs.transform;
            return prefab;
        }

        /// <summary>The damage number prefab: its digits and texts.</summary>
        private static GameObject DamageNumber()
        {
            // Five digit sprites and two text sprites for Damage_Num, each made by Child under the
            // prefab.
            GameObject prefab = Prefab("Damage_Num");
            Damage_Num number = prefab.AddComponent<Damage_Num>();
            number.Digit_One = Child<UISprite>(prefab, "Digit_One");
            number.Digit_Two = Child<UISprite>(prefab, "Digit_Two");
            number.Digit_Three = Child<UISprite>(prefab, "Digit_Three");
            number.Digit_Four = Child<UISprite>(prefab, "Digit_Four");
            number.Digit_Five = Child<UISprite>(prefab, "Digit_Five");
            number.TextBot = Child<UISprite>(prefab, "TextBot");
            number.TextOverlay = Child<UISprite>(prefab, "TextOverlay");
            return prefab;
        }

        /// <summary>The Battle scene's own objects, as its scene file holds them (no scene ships): the main camera with the
        /// combat scripts, the UI the battle scripts find by path, and the hero's model and the monsters' prefabs (blank
        /// placeholders here) given their scripts. The scene's LoadCharacter then builds the fight.</summary>
        internal static LoadCharacter BattleScene(PlayerCharacter hero, System.Collections.Generic.IEnumerable<string> monsterIds)
        {
            // anchor is the UI path prefix that the battle scripts use.
            const string anchor = "UI/Camera/Anchor/";
            Make<UIRoot>("UI");
            Make<BoxCollider>("UI/Camera");
            Make<TowerOfChampion_Controller>("UI/Camera");
            Make<Transform>("UI/Camera/Target_Lock");
            // The lock controller is given the Target_Lock made just above.
            Make<Lock_Controller>("All_Target_Lock").Target_Lock = GameObject.Find("UI/Camera/Target_Lock");
            Make<Camera>("All_Point/SkillCamera");
            Make<Animation>("All_Point/SkillPoint/Skill_Camera_Animator");
            // Plain transforms at the paths the battle scripts look up.
            foreach (string path in new[] { "All_Point/Cam_Rotate_point", "ScreenFadePanel/FadePlane", "Middle_point/Pivot", "Music",
                "Transition_fade_Panel", anchor + "Monster_HP_Panel", anchor + "Right_Panel", anchor + "Tower_Rank_Panel",
                anchor + "Sphere_Panel/Next_Sphere_Panel/Next_Sphere_Slot_Panel", anchor + "Pause_Panel/Combo_Panel_Warrior", anchor + "Pause_Panel/Combo_Panel_Mage",
                anchor + "Pause_Panel/Combo_Panel_Ranger", anchor + "Pause_Panel/Combo_Panel_Thief" })
            {
                Make<Transform>(path);
            }
            Make<Animation>("EngageCamera/Point");
            Make<PauseGame>(anchor + "Right_Panel/Menu/Background");
            Make<GuildBoss_Controller>("GuildBoss");
            Make<Atlas_ItemIcon_Controller>("Character");
            Make<UILabel>(anchor + "Revive_Panel/Text");
            Make<UILabel>(anchor + "Revive_Panel/Diamond_Tab/Label");
            Make<ShowMoneyAndDiamond>(anchor + "Revive_Panel/Diamond_Tab");
            Make<UISprite>(anchor + "Pre_Result_Panel/Victory");
            Make<PVP_Result_Controller>(anchor + "PVP_Result_Panel");
            // The chest screen and result panel are built before the skill buttons and the camera
            // scripts.
            Chests();
            ShowIconPanelController stageClear;
            ResultPanel(out stageClear);
            // Three skill buttons numbered 1..3, each with its sprite, cooldown label and cooldown
            // sprite.
            for (int i = 1; i <= 3; i++)
            {
                Skill_Botton skill = Make<Skill_Botton>(anchor + "Skill_Panel/Skill" + i);
                skill.skill_num = i;
                skill.Skill_Sprite = Make<UISprite>(anchor + "Skill_Panel/Skill" + i + "/Skill" + i + "_Sprite");
                Make<UILabel>(anchor + "Skill_Panel/Skill" + i + "/Coondown_Label");
                Make<UISprite>(anchor + "Skill_Panel/Skill" + i + "/Cooldown_Sprite");
            }
            Make<UISprite>(anchor + "Player_HP_Panel/HP_Bar");
            // The HP bar, then ten digits: for each place 0..4 a current and a maximum digit, with
            // isCurrent set from the name.
            Make<Hitpoint_UI>(anchor + "Player_HP_Panel/HP_Bar").isHP_Bar = true;
            for (int i = 0; i < 5; i++)
            {
                foreach (string digit in new[] { "Cur_Digit_", "Max_Digit_" })
                {
                    Make<UISprite>(anchor + "Player_HP_Panel/" + digit + i);
                    Hitpoint_UI shown = Make<Hitpoint_UI>(anchor + "Player_HP_Panel/" + digit + i);
                    shown.digit = i;
                    shown.isCurrent = digit == "Cur_Digit_";
                }
            }
            // Shield caps only for 2..5; the gauge gets five power sprites and five shields.
            for (int i = 2; i <= 5; i++)
            {
                Make<Transform>(anchor + "Player_HP_Panel/Shield_Panel/SP0" + i + "_Cap");
            }
            Shield_Count shield = Make<Shield_Count>(anchor + "Player_HP_Panel/Shield_Panel/Shield_Guage");
            for (int i = 0; i < 5; i++)
            {
                shield.Guage_power[i] = Make<UISprite>(anchor + "Player_HP_Panel/Shield_Panel/Guage_" + i);
                shield.Shield[i] = Make<Transform>(anchor + "Player_HP_Panel/Shield_Panel/Shield_" + i).gameObject;
            }
            AutoButton();

            // Main Camera carries the combat scripts and is tagged MainCamera; the damage test
            // reads Calculate_Damage from it.
            Camera main = Make<Camera>("Main Camera");
            main.tag = "MainCamera";
            Make<GenMonster>("Main Camera");
            Make<Calculate_Damage>("Main Camera");
            Make<Monster_Projectile_Effect>("Main Camera");
            Character_Attack attack = Make<Character_Attack>("Main Camera");
            attack.UICamera = GameObject.Find("UI/Camera");
            attack.middlePoint = GameObject.Find("Middle_point/Pivot");
            attack.Sphere_Panel = GameObject.Find(anchor + "Sphere_Panel");
            CameraController camera = Make<CameraController>("Main Camera");
            camera.UI_Camera = attack.UICamera;

            // the hero's model: its scripts, animation, face and joints
            GameObject model = AssetBundles.AssetBundleManager.LoadAssetAsync("character" + hero._gender.ToLower() + hero._job.ToLower() + "_model_bundle", "Basic", typeof(GameObject)).GetAsset<GameObject>();
            // Guarded on Character_Action, so a second call for the same asset adds nothing twice.
            if (model.GetComponent<Character_Action>() == null)
            {
                model.AddComponent<Animation>();
                model.AddComponent<Character_Action>();
                model.AddComponent<Character_Face_Expression>();
                Child<BuffData_Controller>(model, "StatusEffectList");
                Make<Transform>(model.transform, "WeaponJt");
                Make<Transform>(model.transform, "ShieldJt");
                Child<Renderer>(model, "Face");
                model.GetComponent<Character_Action>().DAMAGEPOINT = DamageNumber();
                model.GetComponent<Character_Action>().Block_Effect = Prefab("Block_Effect");
            }
            // each monster of the fight: its scripts, animation and status list
            foreach (string monsterId in monsterIds)
            {
                // Each id is looked up in the character manager's monster list, and the monster's
                // name key gives the prefab's name in the monster bundle. An id missing from the
                // list leaves data null, and reading its name throws.
                MonsterCharacter data = GameStart.Manager<CharacterManager>()._monsterList.Find(x => x._id == monsterId);
                GameObject prefab = AssetBundles.AssetBundleManager.LoadAssetAsync("monster_prefab_bundle", GameWordingUtility.Get_MonsterNameFromMonsterNameKey(data._name), typeof(GameObject)).GetAsset<GameObject>();
                if (prefab.GetComponent<Monster_Action>() == null)
                {
                    prefab.AddComponent<Animation>();
                    prefab.AddComponent<Monster_Stat_Calculate>();
                    prefab.AddComponent<Monster_Action>().DAMAGEPOINT = DamageNumber();
                    Child<BuffData_Controller>(prefab, "StatusEffectList");
                }
            }
            // what a monster drops: an item or a sphere, thrown up
            foreach (string drop in new[] { "ItemDrop", "SphereDrop" })
            {
                GameObject dropped = (GameObject)Resources.Load("Prefabs/Battle/" + drop, typeof(GameObject));
                // ItemDrop and SphereDrop get a Rigidbody, whose AddForce turns a force into
                // velocity.
                if (dropped.GetComponent<Rigidbody>() == null)
                {
                    dropped.AddComponent<Rigidbody>();
                }
            }
            // a looted item's icon on the result panel
            GameObject frame = (GameObject)Resources.Load("Prefabs/Battle/Icon/Item_Frame", typeof(GameObject));
            // The loot icon's sprite, class icon, amount and name, added once.
            if (frame.GetComponent<ItemDrop_Battle>() == null)
            {
                frame.AddComponent<UISprite>();
                ItemDrop_Battle loot = frame.AddComponent<ItemDrop_Battle>();
                loot.ItemSprite = Child<UISprite>(frame, "ItemSprite");
                loot.ClassIcon = Child<UISprite>(frame, "ClassIcon");
                loot.ItemAmount = Child<UILabel>(frame, "ItemAmount");
                loot.ItemName = Child<UILabel>(frame, "ItemName");
            }
            // the title a combo or a skill shows
            foreach (string path in new[] { "Prefabs/Battle/ComboName", "Prefabs/Effect/Battle/ComboName" })
            {
                // Each ComboName prefab gets a UILabel when none is found on it or its children.
                GameObject title = (GameObject)Resources.Load(path, typeof(GameObject));
                if (title.GetComponentInChildren<UILabel>() == null)
                {
                    title.AddComponent<UILabel>();
                }
            }
            // a monster's HP bar
            GameObject bar = (GameObject)Resources.Load("Prefabs/Battle/Monster_Hitpoint", typeof(GameObject));
            if (bar.GetComponent<Monster_HP_Small>() == null)
            {
                // The monster HP bar's sprites and name label, added once.
                Monster_HP_Small small = bar.AddComponent<Monster_HP_Small>();
                small.HP = Child<UISprite>(bar, "HP");
                small.Element = Child<UISprite>(bar, "Element");
                small.Frame = Child<UISprite>(bar, "Frame");
                small.SphereFrame = Child<UISprite>(bar, "SphereFrame");
                small.HPBack = Child<UISprite>(bar, "HPBack");
                small.Name = Child<UILabel>(bar, "Name");
            }

            // LoadCharacter ties the parts together: the camera, the attack controller on
            // UI/Camera, and the sphere bar, which the camera and the attack controller share.
            LoadCharacter scene = Make<LoadCharacter>("LoadCharacter");
            scene.cameraController = camera;
            scene.attackController = Make<Attack_Controller>("UI/Camera");
            scene.generator = SphereBar();
            camera.generator = scene.generator;
            scene.attackController.genSphere = scene.generator;
            // The attack controller reaches the auto button that AutoButton placed earlier in this
            // method.
            scene.attackController.autoButton = GameObject.Find(anchor + "AutoPlay_Panel/Auto_Button").GetComponent<Auto_Battle_Button>();
            scene.attackController.combo_num = GameObject.Find(anchor + "Sphere_Panel/Combination_Num_Panel").GetComponent<Sphere_Combo_Num>();
            scene.attackController.shield = Make<Shield_Action>(anchor + "Sphere_Panel/Shield_Button");
            scene.attackController.UndoButton = Make<Transform>(anchor + "Undo_Button").gameObject;
            return scene;
        }

        /// <summary>The Battle scene built and played until its intro ends and the monsters are up.</summary>
        private static Character_Action IntoFight(PlayerCharacter hero)
        {
            // Ids come from the server's monster group, as strings.
            return IntoFight(hero, hero._currentMonsterGroup.Select(m => m.getMonsterId().ToString()));
        }

        private static Character_Action IntoFight(PlayerCharacter hero, System.Collections.Generic.IEnumerable<string> monsterIds)
        {
            BattleScene(hero, monsterIds);
            Character_Action player = null;
            // Waits for the scene's MainCharacter and keeps its Character_Action, assigned inside
            // the predicate, until isMonsterStart; 1000 steps at most.
            Assert.True(Engine.RunUntil(() => GameObject.Find("MainCharacter") != null && (player = GameObject.Find("MainCharacter").GetComponent<Character_Action>()).isMonsterStart, 1000));
            return player;
        }

        [Fact]
        public void AutoPlayPicksTheSpheresAndAttacksOnItsOwn()
        {
            CharacterManager characters = IntoBattle();
            GameStart.Service<BattleSystem_Service>().sendStartBattle();
            Assert.True(ThroughLoading("Battle"));
            PlayerCharacter hero = characters.GetCurrentPlayerCharacter();
            // Past the tutorial, so auto may run; the autocombo preference is off.
            hero._tutorialProgress = "1200";
            PlayerPrefs.SetString("autocombo", "off");
            Character_Action player = IntoFight(hero);
            GenSphere spheres = GameObject.Find("UI/Camera/Anchor/Sphere_Panel").GetComponent<GenSphere>();
            Monster_Action target = player.AllMonster[player.selectMon - 1];
            AutoPlayController auto = GameStart.Manager<AutoPlayController>();

            // Auto on: it picks the spheres and swings, so the bar is spent, the step is
            // runbattleflow_running and the target is hit.
            GameObject.Find("UI/Camera/Anchor/AutoPlay_Panel/Auto_Button").SendMessage("OnClick");
            // auto picks the spheres of one element and swings: the bar is spent and the blow lands on the target
            Assert.True(Engine.RunUntil(() => !spheres.getIsCreate(), 600));
            Assert.True(player.isAttacking);
            Assert.Equal("runbattleflow_running", auto.currentStep);
            Assert.True(Engine.RunUntil(() => target.current_hitpoint < target.Hit_point, 200));
        }

            /// <summary>The Battle scene's result panel (the widgets Battle_Result_Controller finds) and the stage-clear
        /// panel with its item icon prefab; the hero it reads is the scene's MainCharacter.</summary>
        private static Battle_Result_Controller ResultPanel(out ShowIconPanelController stageClear)
        {
            // panel is the path prefix of the result's own widgets.
            const string panel = "UI/Camera/Anchor/Result_Panel/UI_Panel/";
            foreach (string path in new[] { "Header", "EXP_Panel/Base_EXP_Outer_Frame/Base_Remain_EXP", "EXP_Panel/Base_EXP_Outer_Frame/Base_EXP_earn_label",
                "EXP_Panel/Job_EXP_Outer_Frame/Job_Remain_EXP", "EXP_Panel/Job_EXP_Outer_Frame/Job_EXP_earn_label", "Unlock_Combo_Panel/Combo_Name", "Unlock_Combo_Panel/Header" })
            {
                Make<UILabel>(panel + path);
            }
            foreach (string path in new[] { "Base_EXP_Outer_Frame/Base_EXP_Guage", "Base_EXP_Outer_Frame/Base_EXP_Guage_Gain", "Base_EXP_Outer_Frame/Char_Level_Digit_1",
                "Base_EXP_Outer_Frame/Char_Level_Digit_2", "Job_EXP_Outer_Frame/Job_EXP_Guage", "Job_EXP_Outer_Frame/Job_EXP_Guage_Gain",
                "Job_EXP_Outer_Frame/Skill_Level_Digit_1", "Job_EXP_Outer_Frame/Skill_Level_Digit_2" })
            {
                Make<UISprite>(panel + "EXP_Panel/" + path);
            }
            Make<UISprite>(panel + "Unlock_Combo_Panel/Combo_Icon");
            Make<Transform>(panel + "Item_Loot_Panel");
            Make<Transform>(panel + "EXP_Panel/Get_SP");
            Make<UILabel>("UI/Camera/Anchor/Gold_Earn_Panel/Gold_Icon/Money_earn_Label");
            // the Continue button and, after a boss, the treasure button: each hides the result (the chests after a boss)
            foreach (string button in new[] { panel + "Item_Loot_Panel/Continue_Button", "UI/Camera/Anchor/Result_Panel/ToTreasureButton" })
            {
                // Each button gets a collider and ClickAndChangeScene; the tests wait for the
                // collider's enabled flag before clicking.
                Make<BoxCollider>(button);
                Make<ClickAndChangeScene>(button);
            }
            stageClear = Make<ShowIconPanelController>("UI/Camera/Anchor/Stage_Clear_Panel");
            Make<UILabel>("UI/Camera/Anchor/Stage_Clear_Panel/Loot_Panel/BG_Frame_outer/Gold/Gold_Amount");
            stageClear.iconParent = Make<Transform>("UI/Camera/Anchor/Stage_Clear_Panel/Icons").gameObject;
            stageClear.atlas_item_controller = Make<Atlas_ItemIcon_Controller>("Character");
            stageClear.buttonRetry = new GameObject("Retry");
            stageClear.buttonNext = new GameObject("Next");
            stageClear.buttonMap = new GameObject("Map");
            // The prototype item icon: a sprite with three sprite parts and two labels. The chest
            // test expects the stage-clear icons under iconParent to have names starting with
            // Item_.
            GameObject icon = new GameObject("Item_Icon");
            icon.AddComponent<UISprite>();
            foreach (string part in new[] { "Monster_Icon", "Class_Icon", "Element_Frame" })
            {
                Make<UISprite>(icon.transform, part);
            }
            foreach (string part in new[] { "Detail_Panel/Text", "Amount" })
            {
                Make<UILabel>(icon.transform, part);
            }
            stageClear.prototypeIcon = icon;
            return Make<Battle_Result_Controller>("UI/Camera/Anchor/Result_Panel");
        }

        /// <summary>The Battle scene's chest screen: the eight boss chests and their preview slots, the preview's button, the
        /// pick's buttons, the picked item's popup prefab and the chest camera (the main camera's UI camera gives way to it).</summary>
        private static TreasureChestBattle_Controller Chests()
        {
            const string panel = "UI/Camera/Anchor/Treasure Panel/";
            // Eight chests in the scene, with boxID 1..8, each with its preview slot Treasure1..8
            // in the panel.
            for (int i = 1; i <= 8; i++)
            {
                Make<Animation>("Treasure_Chest_0" + i);
                Make<Treasure_chest_battle>("Treasure_Chest_0" + i).boxID = i;
                Item_Chest_Boss slot = Make<Item_Chest_Boss>(panel + "Treasure" + i);
                slot.Frame = Make<UISprite>(panel + "Treasure" + i);
                slot.itemSprite = Make<UISprite>(panel + "Treasure" + i + "/Item");
                slot.Amount = Make<UILabel>(panel + "Treasure" + i + "/Amount");
                slot.Name = Make<UILabel>(panel + "Treasure" + i + "/Name");
            }
            Make<Treasure_Continue_pick>(panel + "List_treasure/OK_Button");
            Make<BoxCollider>(panel + "ListBlackFade");
            Make<Transform>(panel + "Pick_treasure");
            foreach (string button in new[] { "TakeItem", "OpenMore", "Gems" })
            {
                Make<BoxCollider>(panel + "TreasureButtonPanel/" + button);
            }
            // TakeItem is button 1 and OpenMore button 2; the price label sits under OpenMore.
            Make<Treasure_Continue_pick>(panel + "TreasureButtonPanel/TakeItem").button_ID = 1;
            Make<Treasure_Continue_pick>(panel + "TreasureButtonPanel/OpenMore").button_ID = 2;
            Make<UILabel>(panel + "TreasureButtonPanel/OpenMore/Amount");
            Make<UISprite>(panel + "TreasureButtonPanel/OpenMore/Background");
            Make<UILabel>(panel + "TreasureButtonPanel/Gems/Label");
            GameObject picked = (GameObject)Resources.Load("Prefabs/Battle/ItemGet", typeof(GameObject));
            // The ItemGet prefab gets its Item, Frame and text once.
            if (picked.transform.Find("Item") == null)
            {
                Child<UISprite>(picked, "Item");
                Child<UISprite>(picked, "Frame");
                Make<UILabel>(picked.transform, "Detail_Panel/Text");
            }
            // A UICamera on Main Camera, as well as the chest camera's controller.
            Make<UICamera>("Main Camera");
            return Make<TreasureChestBattle_Controller>("Treasure_Chest_Camera");
        }

        [Fact]
        public void TheChestScreenBuysAnotherPickAndTakeItemShowsTheStageClearLoot()
        {
            CharacterManager characters = IntoBattle();
            Treasure_Continue_pick openMore = ToBossChests(characters);
            UILabel gems = GameObject.Find("TreasureButtonPanel/Gems/Label").GetComponent<UILabel>();
            PopupPanel_Setting popup = Popup();
            // the preview's button sends the rewards into the chests, which may then be opened; one opens on the server's pick,
            // gold on this run: it shows the gold and the stage's collected gold takes it
            GameObject.Find("List_treasure/OK_Button").SendMessage("OnClick");
            Treasure_chest_battle chest = GameObject.Find("Treasure_Chest_03").GetComponent<Treasure_chest_battle>();
            // Chest 3 may be opened once the preview is done.
            Assert.True(Engine.RunUntil(() => chest.isAllowedOpen, 600));
            int stageGold = characters.GetCurrentPlayerCharacter()._currentGoldInStage;
            chest.gameObject.SendMessage("OnClick");
            Assert.True(openMore.GetComponent<Collider>().enabled);
            // The pick's gold, with item id 0: this pick is gold only, shown with the money icon
            // and added to the stage's gold.
            int gold = characters.GetCurrentPlayerCharacter()._currentPickTreasure.getGold();
            Assert.Equal(0, characters.GetCurrentPlayerCharacter()._currentPickTreasure.getItemId());
            Assert.Equal("icon_money", GameObject.Find("Treasure Panel/ItemGet(Clone)/Item").GetComponent<UISprite>().spriteName);
            Assert.Equal(stageGold + gold, characters.GetCurrentPlayerCharacter()._currentGoldInStage);

            // 5 gems on both the server and the client, below the price: the popup refuses, and
            // the server keeps 5.
            server.Accounts[0].Gem = 5;
            GameStart.Manager<UserDataManager>().editGemAmount(5);
            openMore.gameObject.SendMessage("OnClick");
            Assert.Equal(Notification_Popup_Message.CheckMessage("notEnoughGem"), popup.transform.Find("Message_Label").GetComponent<UILabel>().text);
            Assert.Equal(5, server.Accounts[0].Gem);

            // With 50 gems the second pick costs OPENMORECHESTPRICE: count becomes 2, the server
            // keeps 50 less the price, and the label asks twice the price next, e.g. a price of 10
            // would leave 40 and show 20.
            server.Accounts[0].Gem = 50;
            GameStart.Manager<UserDataManager>().editGemAmount(50);
            openMore.gameObject.SendMessage("OnClick");
            Assert.True(Engine.RunUntil(() => openMore.count == 2, 100));
            Assert.Equal(50 - GameConstantUtility.OPENMORECHESTPRICE, server.Accounts[0].Gem);
            // the button now asks the next pick's price
            Assert.Equal((2 * GameConstantUtility.OPENMORECHESTPRICE).ToString(), openMore.transform.Find("Amount").GetComponent<UILabel>().text);
            Assert.Equal((50 - GameConstantUtility.OPENMORECHESTPRICE).ToString(), gems.text);
            // the chests may be opened again; the buttons wait for the next chest
            Assert.False(openMore.GetComponent<Collider>().enabled);
            Assert.True(chest.isAllowedOpen);
            // the paid pick, an item here, opens another chest
            GameObject.Find("Treasure_Chest_05").SendMessage("OnClick");
            int picked = characters.GetCurrentPlayerCharacter()._currentPickTreasure.getItemId();
            // The picked item's id joins the MainCharacter's drop list.
            Assert.Contains(picked.ToString(), GameObject.Find("MainCharacter").GetComponent<Character_Action>().dropListItemID);

            // TakeItem ends the picking: the server hands over the chests and the stage-clear panel lists the loot and the gold
            Battle_Result_Controller result = GameObject.Find("UI/Camera/Anchor/Result_Panel").GetComponent<Battle_Result_Controller>();
            ShowIconPanelController stageClear = GameObject.Find("UI/Camera/Anchor/Stage_Clear_Panel").GetComponent<ShowIconPanelController>();
            // The sum of the picked item's amounts in the server hero's inventory, before and
            // after TakeItem.
            System.Func<int> owned = () => server.Accounts[0].Heroes[0].Inventory.Where(x => x.getItemId() == picked).Sum(x => x.getAmount());
            int before = owned();
            int heroGold = server.Accounts[0].Heroes[0].Gold;
            GameObject.Find("TreasureButtonPanel/TakeItem").SendMessage("OnClick");
            // The result header turns to the stage-clear wording, the server hero's gold gains the
            // pick's gold, the panel shows the stage's total gold and Current_State is cleared.
            Assert.True(Engine.RunUntil(() => result.transform.Find("UI_Panel/Header").GetComponent<UILabel>().text == Localization.Get("label_stageclear"), 100));
            Assert.True(owned() > before);
            Assert.Equal(heroGold + gold, server.Accounts[0].Heroes[0].Gold);
            Assert.Equal((stageGold + gold).ToString(), GameObject.Find("Stage_Clear_Panel/Loot_Panel/BG_Frame_outer/Gold/Gold_Amount").GetComponent<UILabel>().text);
            Assert.Equal(string.Empty, PlayerPrefs.GetString("Current_State"));
            System.Collections.Generic.List<com.pelroFen.chaosSphere.common.networkObject.ItemAmount> loot = characters.GetCurrentPlayerCharacter()._collectedItem;
            Assert.Contains(loot, x => x.getItemId() == picked);
            // One icon for each collected item.
            Assert.Equal(loot.Count, stageClear.iconParent.transform.childCount);
            Assert.StartsWith("Item_", stageClear.iconParent.transform.GetChild(0).name);

            // the result's Continue then only hides the result: the chests are not dealt again
            ClickAndChangeScene next = GameObject.Find("Item_Loot_Panel/Continue_Button").GetComponent<ClickAndChangeScene>();
            Assert.True(Engine.RunUntil(() => next.GetComponent<Collider>().enabled, 100));
            next.gameObject.SendMessage("OnClick");
            // Result step 1 and the fade at 0: the chest screen was not dealt again.
            Engine.Run(200);
            Assert.Equal(1, next.Get_ResultStep());
            Assert.Equal(0f, GameObject.Find("Treasure Panel/ListBlackFade").GetComponent<TweenAlpha>().value);
        }
            [Fact]
        public void TheOpeningStoryShowsItsLinesOneTapAtATime()
        {
            BootWithCharacter();
            // The name and hair the story reads from preferences; the first line's speaker shows
            // the name.
            PlayerPrefs.SetString("Player_Name", "Tester");
            PlayerPrefs.SetString("Hair_Number", "01");
            GameSceneUtility.LoadScene("Story");
            Engine.Step();
            foreach (string name in new[] { "Next", "Left_Speaker", "Left_Speaker2", "Right_Speaker", "Right_Speaker2", "Dialogue_Frame" })
            {
                Make<UISprite>("Dialog_Panel/" + name);
            }
            UILabel speaker = Make<UILabel>("Dialog_Panel/Character_name");
            UILabel line = Make<UILabel>("Dialog_Panel/Dialogue_Text");
            Make<UILabel>("Dialog_Panel/Event_Header_Label");
            Make<UISprite>("Blackfade");
            Dialogue dialogue = Make<Dialogue>("Dialog_Panel");
            Touch_Story touch = Make<Touch_Story>("Dialog_Panel/Touch");

            // the first line comes by itself once the opening has played (about six seconds)
            Assert.True(Engine.RunUntil(() => line.text != string.Empty, 400));
            Assert.Equal("Tester", speaker.text);
            Assert.Equal(1, dialogue.dialogue_num);
            string first = line.text;

            touch.gameObject.SendMessage("OnClick");
            Assert.True(Engine.RunUntil(() => line.text != first, 50));
            Assert.Equal(2, dialogue.dialogue_num);
            // a tap while the text swaps is ignored
            touch.gameObject.SendMessage("OnClick");
            touch.gameObject.SendMessage("OnClick");
            Assert.True(Engine.RunUntil(() => dialogue.isTouchAlllowed, 50));
            Assert.Equal(3, dialogue.dialogue_num);
        }
            [Fact]
        public void TheFirstTutorialStepLocksTheHerosSkillComboAndShieldUntilEachLesson()
        {
            CharacterManager characters = BootWithCharacter();
            GameSceneUtility.LoadScene("Battle");
            Engine.Step();
            // the hero as the Battle scene leaves it for the tutorial: its buff list and skill buttons (hidden)
            Character_Action player = Make<Character_Action>("MainCharacter");
            Engine.Step();
            // The buff controller is bound to the player before the guide runs, as the locks are
            // checked through it.
            player.buff_controller = Make<BuffData_Controller>("MainCharacter/StatusEffectList");
            player.buff_controller.SetPlayerData(player);
            player.statusEffectList = new GameObject("Status");
            player.isMonsterStart = true;
            // The three skill buttons, hidden, are set by reflection into Character_Action's
            // private fields of the same names.
            foreach (string skill in new[] { "Skill_1_Object", "Skill_2_Object", "Skill_3_Object" })
            {
                Skill_Botton button = new GameObject(skill).AddComponent<Skill_Botton>();
                button.gameObject.SetActive(false);
                typeof(Character_Action).GetField(skill, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(player, button);
            }
            // the TutorialSpotGuide prefab
            Tutorial_Spot_Guide guide = Make<Tutorial_Spot_Guide>("TutorialSpotGuide(Clone)");
            guide.Panel = Make<UISprite>("TutorialSpotGuide(Clone)/Panel").gameObject;
            guide.Hole = new GameObject("Hole");
            Engine.Step();

            // Step 001 with its coroutine: at step 1 the monsters wait, attacking is allowed,
            // combo, defence and skills are locked, and the character holds three permanent buffs.
            guide.SetTutorialData("001");
            guide.StartCoroutine(guide.TutorialProgress());
            Assert.True(Engine.RunUntil(() => guide.Get_Step() == 1, 20));
            Assert.False(player.isMonsterStart);
            Assert.True(player.buff_controller.CanAttack());
            Assert.False(player.buff_controller.CanUseCombo() || player.buff_controller.CanDefend() || player.buff_controller.CanUseSkill());
            Assert.Equal(3, characters.GetCurrentPlayerCharacter()._buffDataList.Count(b => b._permanent));

            // each lesson lifts its own lock
            GameStart.Manager<AddBuff_Manual>().Remove_BuffFromPlayer("430050100");
            Assert.True(player.buff_controller.CanUseCombo());
            Assert.False(player.buff_controller.CanDefend());
        }
    

        /// <summary>The Dungeon scene's part for Player_Moving: every object its Start finds, and the stage's board
        /// (the bundle's blank placeholder given a straight path of floors Walkway(0,0)..(0,11), one per server block).</summary>
        private static Player_Moving DungeonScene(CharacterManager characters)
        {
            PlayerCharacter hero = characters.GetCurrentPlayerCharacter();
            // The dungeon id is the first three characters of the stage, e.g. 101 for 1010100; the
            // stage is then found by its full id in that dungeon's list.
            Stage stage = GameStart.Manager<DungeonManager>()._list.Find(x => x._id == hero._currentStage.Substring(0, 3))._stage_list.Find(x => x._id == hero._currentStage);
            // The stage id is the stage's _detailId plus character 5 of _currentStage. The
            // sub-stage id adds "0" and the last two characters of _currentSubStage, e.g. 01 for
            // 101010001.
            string stageId = stage._detailId + hero._currentStage.Substring(5, 1);
            string subStageId = stageId + "0" + hero._currentSubStage.Substring(7, 2);
            GameObject board = AssetBundles.AssetBundleManager.LoadAssetAsync("dungeonstage_prefab_bundle", "Dungeon_" + stageId + "_" + subStageId, typeof(GameObject)).GetAsset<GameObject>();
            // When the id ends in 1 and its board has no Dungeon_Data, the board named with 0 in
            // that place is used instead, its sub-stage id rebuilt from the first five characters,
            // "00" and the same last two.
            if (stageId.EndsWith("1") && board.GetComponent<Dungeon_Data>() == null)
            {
                board = AssetBundles.AssetBundleManager.LoadAssetAsync("dungeonstage_prefab_bundle", "Dungeon_" + stageId.Substring(0, stageId.Length - 1) + "0_" + subStageId.Substring(0, 5) + "00" + subStageId.Substring(7, 2), typeof(GameObject)).GetAsset<GameObject>();
            }
            // A board without Dungeon_Data gets a straight path: PATH_LENGTH floors Walkway(0,z)
            // at height z, each with event none and condition pass, each leading top to the next;
            // the last has no next floor.
            if (board.GetComponent<Dungeon_Data>() == null)
            {
                board.AddComponent<Dungeon_Data>();
                Transform land = new GameObject("Anchor").transform;
                land.parent = board.transform;
                new GameObject("Land_Panel").transform.parent = land;
                for (int z = 0; z < Server.PATH_LENGTH; z++)
                {
                    Dungeon_FloorAndEvent floor = new GameObject("Walkway(0," + z + ")").AddComponent<Dungeon_FloorAndEvent>();
                    floor.transform.parent = land;
                    floor.transform.position = new Vector3(0, z, 0);
                    floor.gameObject.AddComponent<UISprite>();
                    floor.eventType = "none";
                    floor.eventCondition = "pass";
                    floor.nextFloor = new System.Collections.Generic.List<string>();
                    floor.nextDirection = new System.Collections.Generic.List<string>();
                    if (z < Server.PATH_LENGTH - 1)
                    {
                        floor.nextFloor.Add("Walkway(0," + (z + 1) + ")");
                        floor.nextDirection.Add("top");
                    }
                }
            }
            // The rest are the objects Player_Moving's Start finds by name or path.
            Make<Camera>("UI/Camera");
            new GameObject("DungeonRoot");
            new GameObject("Transition_fade_Panel");
            Make<BoxCollider>("Stage_Detail_Panel");
            Dungeon_Popup_Detail_controller detail = Make<Dungeon_Popup_Detail_controller>("Stage_Detail_Panel");
            detail.Frame = new GameObject("Frame");
            detail.Stage_Name_Label = detail.Option_Stage_Name_Label = Make<UILabel>("Stage_Detail_Panel/Name");
            detail.Stage_Area_Label = detail.Option_Stage_Area_Label = Make<UILabel>("Stage_Detail_Panel/Area");
            Make<Atlas_Dungeon_Controller>("DungeonSetting");
            Make<Atlas_ItemIcon_Controller>("DungeonSetting");
            Make<Setting_Dungeon>("DungeonSetting");
            Make<UISprite>("UI/Camera/MainCamAnchor/BG_Panel/DungeonBackground");
            Make<BG_Color>("UI/Camera/MainCamAnchor/BG_Panel/DungeonBackground");
            const string ui = "UI/Camera/MainCamAnchor/UI_Panel/";
            // A label path beginning with Main goes under UI/Camera; the others go under the UI
            // panel.
            foreach (string label in new[] { "Loot_Popup_Panel/Amount_Label", "Loot_Popup_Panel/Gold_Amount", "MainCamAnchor/Special_Event_Panel/Frame/Header" })
            {
                Make<UILabel>(label.StartsWith("Main") ? "UI/Camera/" + label : ui + label);
            }
            Make<UIGrid>(ui + "Loot_Popup_Panel/Scroll View");
            Make<Loots_UI_Controller>(ui + "Loot_Popup_Panel");
            Make<LearnSkillUIController>("UI/Camera/MainCamAnchor/Pause_Panel/ComboList");
            foreach (string sprite in new[] { "LeftSide_UI_Panel/Sack_Button/Outer_Frame/Digit_1", "LeftSide_UI_Panel/Sack_Button/Outer_Frame/Digit_2",
                "Moving_Indicator/Shadow", "Moving_Indicator/MOVE_LEFT", "HALT_SIGN", "RightSide_UI_Panel/BlackFade", "LeftSide_UI_Panel/Player_Stat_Panel/BuffIcon" })
            {
                Make<UISprite>(ui + sprite);
            }
            foreach (string sprite in new[] { "Special_Event_Panel/Floor/Event", "Special_Event_Panel/Fallen_Angel_Bad", "Special_Event_Panel/Fallen_Angel_Good",
                "Fallen_Angel/Sprite", "Fallen_Angel/Black_Cover", "Mysterious_Eggs/Black_Cover" })
            {
                Make<UISprite>("UI/Camera/MainCamAnchor/" + sprite);
            }
            Make<Animator>("UI/Camera/MainCamAnchor/Mysterious_Eggs/Main_Controller");
            // Each entry is a group name, a colon and its sprite names:
            // Move_Speed_Group:ARROW,TEXT makes Move_Speed_Group/ARROW and Move_Speed_Group/TEXT.
            foreach (string group in new[] { "HP_MP_Group:SIGN,ATTRIBUTE,DIGIT_1,DIGIT_2,DIGIT_3,DIGIT_4,DIGIT_5,MAX", "Move_Speed_Group:ARROW,TEXT",
                "Abnormal_Status_Group:STATUS,AFFIX,DIGIT_1,DIGIT_2,DIGIT_3,Percent", "Element_Group:ARROW_UP,ARROW_DOWN,AFFIX,ELEMENT,DIGIT_1,DIGIT_2,DIGIT_3,Percent",
                "Crystal_Group:ARROW_UP,ARROW_DOWN,AFFIX_Bot,AFFIX_Top,CRYSTAL,DIGIT_1,DIGIT_2", "Base_Stat_Group:ARROW_UP,ARROW_DOWN,AFFIX,DIGIT_1,DIGIT_2,Percent",
                "Critical_Group:ARROW_UP,ARROW_DOWN,CRITICAL,AFFIX,DIGIT_1,DIGIT_2" })
            {
                foreach (string sprite in group.Split(':')[1].Split(','))
                {
                    Make<UISprite>("UI/Event_Notification_Panel/" + group.Split(':')[0] + "/" + sprite);
                }
            }
            for (int i = 0; i < 5; i++)
            {
                Make<UISprite>(ui + "LeftSide_UI_Panel/Player_Stat_Panel/Cur_Digit_" + i);
                Make<UISprite>(ui + "LeftSide_UI_Panel/Player_Stat_Panel/Max_Digit_" + i);
                Make<Hitpoint_UI>(ui + "LeftSide_UI_Panel/Player_Stat_Panel/Cur_Digit_" + i);
                Make<Hitpoint_UI>(ui + "LeftSide_UI_Panel/Player_Stat_Panel/Max_Digit_" + i);
            }
            Make<UISprite>(ui + "LeftSide_UI_Panel/Player_Stat_Panel/HP_Bar");
            Make<Hitpoint_UI>(ui + "LeftSide_UI_Panel/Player_Stat_Panel/HP_Bar");
            // Five shield caps, powers and gauges, numbered 1..5.
            for (int i = 1; i <= 5; i++)
            {
                Make<UISprite>(ui + "LeftSide_UI_Panel/Player_Stat_Panel/Shield_Panel/SP0" + i + "_Cap");
                Make<UISprite>(ui + "LeftSide_UI_Panel/Player_Stat_Panel/Shield_Panel/Shield_Power" + i);
                Make<UISprite>(ui + "LeftSide_UI_Panel/Player_Stat_Panel/Shield_Panel/Shield_Guage" + i);
            }
            Make<Mana_Guage>(ui + "LeftSide_UI_Panel/Player_Stat_Panel/Shield_Panel");
            Make<UIButton>(ui + "RightSide_UI_Panel/GO_Button/GO/Effect_Walk_Glow");
            Make<UISprite>("Clock_Panel");
            Make<Clock_Random>("Pivot_compass");
            Make<UISprite>("DungeonRoot/Player_Panel/Shadow");
            Make<Animator>("DungeonRoot/Player_Panel/Player");
            Make<UISprite>("DungeonRoot/Player_Panel/Player");
            // Player_Moving comes last, on the object that holds its animator and sprite.
            Player_Moving player = Make<Player_Moving>("DungeonRoot/Player_Panel/Player");
            Make<GO_Button>(ui + "RightSide_UI_Panel/GO_Button");
            return player;
        }

        /// <summary>After an ordinary win, the result's Continue hides the result (no chests after an ordinary battle), then
        /// leaves for the Dungeon.</summary>
        private static void ContinueToTheDungeon()
        {
            ClickAndChangeScene next = GameObject.Find("Item_Loot_Panel/Continue_Button").GetComponent<ClickAndChangeScene>();
            // Ready once the Continue collider is on and UI/Camera's collider is off.
            Assert.True(Engine.RunUntil(() => next.GetComponent<Collider>().enabled && !GameObject.Find("UI/Camera").GetComponent<Collider>().enabled, 600));
            // First click: the result hides, no chest camera exists, and the result's alpha is 0.
            // The second click leaves for Dungeon through Loading.
            next.gameObject.SendMessage("OnClick");
            Assert.Null(GameObject.Find("Treasure_Chest_Camera"));
            Assert.Equal(0f, GameObject.Find("UI/Camera/Anchor/Result_Panel").GetComponent<TweenAlpha>().value);
            next.gameObject.SendMessage("OnClick");
            Assert.True(ThroughLoading("Dungeon"));
        }

        /// <summary>The common chest's prefab (its box, tap panel and item panel) and the bag's loot slot prefab.</summary>
        private static void ChestPrefab()
        {
            GameObject chest = (GameObject)Resources.Load("Prefabs/Chest/Chest_A", typeof(GameObject));
            // Guarded on Box: the LootItem slot prefab and the Chest_A parts are added once.
            if (chest.transform.Find("Box") == null)
            {
                GameObject slot = (GameObject)Resources.Load("Prefabs/UI/LootItem");
                slot.AddComponent<UISprite>();
                slot.AddComponent<UIEventTrigger>();
                Child<UISprite>(slot, "Sprite");
                Child<UILabel>(slot, "amount");
                Child<Animation>(chest, "Box");
                Make<Dungeon_Treasure_Controller>(chest.transform, "ChestTapPanel/Finger");
                Make<UISprite>(chest.transform, "ChestItemPanel/Item");
                Make<UISprite>(chest.transform, "ChestItemPanel/Frame");
            }
        }

        [Fact]
        public void OfflineAChestOfGoldIsTakenAndTheWalkGoesOn()
        {
            GameStart.Boot(true);
            CharacterManager characters = GameStart.Manager<CharacterManager>();
            EnterStage(characters);
            // Sub-stage 101010001, set after EnterStage has set the stage.
            characters.GetCurrentPlayerCharacter()._currentSubStage = "101010001";
            Assert.True(ThroughLoading("Dungeon"));
            Player_Moving player = DungeonScene(characters);
            ChestPrefab();
            // The walk is ready once the player stands on a floor.
            Assert.True(Engine.RunUntil(() => player.currentEventFloor != null, 200));
            // the next floor holds a common chest, where the walk stops
            Dungeon_FloorAndEvent next = GameObject.Find("Walkway(0,1)").GetComponent<Dungeon_FloorAndEvent>();
            // The next floor becomes a common chest that stops the walk, so the GO click ends
            // there.
            next.eventType = "treasure_chest";
            next.eventCondition = "stop";
            next.value1 = "common";
            GameObject.Find("GO_Button").SendMessage("OnClick");
            Assert.True(Engine.RunUntil(() => GameObject.Find("Dungeon_Chest/ChestTapPanel/Finger") != null, 600));

            // the chest is rolled on the device: gold this time (half its weight); taken, the walk goes on
            Dungeon_Treasure_Controller tap = GameObject.Find("Dungeon_Chest/ChestTapPanel/Finger").GetComponent<Dungeon_Treasure_Controller>();
            Random.InitState(0); // a roll of 72 of 100: past the items (40), within the gold (50)
            // The first tap rolls, with the generator reseeded just before, and shows gold's icon.
            // Once canTakeItem is set, a second tap takes it and the chest is removed.
            tap.gameObject.SendMessage("OnClick");
            Assert.Equal(GameObject.Find("DungeonSetting").GetComponent<Atlas_ItemIcon_Controller>().SelectChoiceIconSpriteName("gold"),
                GameObject.Find("Dungeon_Chest/ChestItemPanel/Item").GetComponent<UISprite>().spriteName);
            Assert.True(Engine.RunUntil(() => tap.canTakeItem, 200));
            tap.gameObject.SendMessage("OnClick");
            Assert.True(Engine.RunUntil(() => GameObject.Find("Dungeon_Chest") == null, 200));
            // Free again, with no event and no move; another GO click moves on past Walkway(0,1).
            Assert.False(player.isEvent || player.isMoving);
            GameObject.Find("GO_Button").SendMessage("OnClick");
            Assert.True(Engine.RunUntil(() => PlayerPrefs.GetString("Current_Floor") != "Walkway(0,1)", 600));
        }

        [Fact]
        public void TheWalkEndsOnTheServersBlockAndGoesOnPastItsBattleAndAChest()
        {
            CharacterManager characters = BootWithCharacter();
            EnterStage(characters);
            characters.GetCurrentPlayerCharacter()._currentSubStage = "101010001"; // as Dungeon_Detail sets it with the stage
            Assert.True(ThroughLoading("Dungeon"));
            Player_Moving player = DungeonScene(characters);
            DungeonSystem_Service dungeons = GameStart.Service<DungeonSystem_Service>();
            Assert.True(Engine.RunUntil(() => player.currentEventFloor != null && player.currentDungeon != null, 200));
            // The walk resumes from Walkway(0,0).
            Assert.Equal("Walkway(0,0)", player.currentEventFloor.name);

            GameObject.Find("GO_Button").SendMessage("OnClick");
            Assert.True(Engine.RunUntil(() => dungeons.Get_Moving(), 600));
            // The block the server chose is Walkway(0, column), from the Run's Column.
            string block = "Walkway(0," + server.Accounts[0].Heroes[0].Run.Column + ")";

            // the player hops floor by floor to the server's block, which takes its event and is saved as the place to resume
            Assert.True(Engine.RunUntil(() => player.moveTurn == 1 && PlayerPrefs.GetString("Current_Floor") == block, 600));
            Assert.Equal(block, player.currentEventFloor.name);
            // Floor 1 is marked as passed on the way.
            Assert.True(GameObject.Find("Walkway(0,1)").GetComponent<Dungeon_FloorAndEvent>().isPass);
            Assert.Equal(dungeons.currentWalkResultData.getBlockEvent(), player.currentEventFloor.eventType);

            // its battle is won; the result's Continue hides the result (no chests after an ordinary battle), then leaves
            Assert.True(ThroughLoading("Battle"));
            Character_Action fighter = IntoFight(characters.GetCurrentPlayerCharacter());
            FightToTheEnd(fighter);
            Assert.True(fighter.isWinning);
            ContinueToTheDungeon();

            // back on its block (the bag's slot prefab shows the battle's loot), the hero is given a one-step token (fetched by
            // the game's inventory request), which walks onto a chest (a common one, on this board)
            player = DungeonScene(characters);
            ChestPrefab();
            GameServer.Hero hero = server.Accounts[0].Heroes[0];
            // A one-step token added on the server's hero, then fetched by the inventory request.
            hero.Inventory.Add(new com.pelroFen.chaosSphere.common.networkObject.Inventory(9000, 8900400, "", 1, false, new System.Collections.ArrayList()));
            GameStart.Service<InventorySystem_Service>().sendGetCurrentCharacterInventoryList();
            Assert.True(Engine.RunUntil(() => player.currentEventFloor != null && player.currentEventFloor.name == block
                && characters.GetCurrentPlayerCharacter()._inventoryItemList.Exists(x => x._item_id == "8900400"), 200));
            // Floor 2 is made a common chest before the boots are used.
            GameObject.Find("Walkway(0,2)").GetComponent<Dungeon_FloorAndEvent>().value1 = "common";
            Make<UILabel>("UI_Panel/RightSide_UI_Panel/Boots_1/amount");
            // Boots slot 1 with its amount label.
            Make<Wing_boots_button>("UI_Panel/RightSide_UI_Panel/Boots_1").buttonNum = 1;
            Engine.Step();
            GameObject.Find("Boots_1").SendMessage("OnClick");
            Assert.True(Engine.RunUntil(() => GameObject.Find("Dungeon_Chest/ChestTapPanel/Finger") != null, 600));
            Assert.Equal("treasure_chest", player.currentEventFloor.eventType);

            // a tap opens it on the server's pick (a stone, on this board), the next takes it and the walk goes on
            Dungeon_Treasure_Controller tap = GameObject.Find("Dungeon_Chest/ChestTapPanel/Finger").GetComponent<Dungeon_Treasure_Controller>();
            tap.gameObject.SendMessage("OnClick");
            // The stone's id is the item's sprite name, and the stone is in the server's
            // inventory.
            Assert.Equal("7000100", GameObject.Find("Dungeon_Chest/ChestItemPanel/Item").GetComponent<UISprite>().spriteName);
            Assert.Contains(hero.Inventory, x => x.getItemId() == 7000100);
            Assert.True(Engine.RunUntil(() => tap.canTakeItem, 200));
            tap.gameObject.SendMessage("OnClick");
            Assert.True(Engine.RunUntil(() => GameObject.Find("Dungeon_Chest") == null, 200));
            Assert.False(player.isEvent || player.isMoving);
            GameObject.Find("GO_Button").SendMessage("OnClick");
            // Another GO click moves the Run past column 2.
            Assert.True(Engine.RunUntil(() => hero.Run.Column > 2, 600));

            // on to the stage's end, the clock rolling on the server: each ordinary battle block, the second part's too, meets
            // the stage's monsters, is won by taps and its result's Continue goes back to the Dungeon; only the last block
            // meets the boss, GoblinKing, whose result leads to the chests
            int secondPartBattles = 0;
            // At most 40 rolls; a boss block ends the loop, and other blocks that are not battles
            // are skipped.
            for (int roll = 0; ; roll++)
            {
                Assert.True(roll < 40);
                dungeons.sendRandomWalkStep(GameObject.Find("Pivot_compass").GetComponent<Clock_Random>());
                Assert.True(Engine.RunUntil(() => dungeons.Get_Moving(), 100));
                if (dungeons.currentWalkResultData.getBlockEvent() == "boss")
                {
                    break;
                }
                if (dungeons.currentWalkResultData.getBlockEvent() != "battle")
                {
                    continue;
                }
                // Battles while the Run is in sub-stage 101010002 are counted; at least one must
                // happen.
                secondPartBattles += hero.Run.SubStageId == 101010002 ? 1 : 0;
                GameStart.Service<BattleSystem_Service>().sendStartBattle();
                Assert.True(ThroughLoading("Battle"));
                Assert.Equal(string.Empty, characters.GetCurrentPlayerCharacter()._currentBattleType); // no boss among the monsters
                Assert.DoesNotContain(characters.GetCurrentPlayerCharacter()._currentMonsterGroup, m => m.getMonsterId() == 4000301);
                fighter = IntoFight(characters.GetCurrentPlayerCharacter());
                fighter.AllMonster.ForEach(m => m.current_hitpoint = 1); // worn down to their last hit point: a blow fells each
                FightToTheEnd(fighter);
                Assert.True(fighter.isWinning);
                ContinueToTheDungeon();
                // The board is rebuilt after each return, and the Run is back in walk.
                player = DungeonScene(characters);
                Assert.Equal("walk", hero.Run.PlayState);
            }
            Assert.True(secondPartBattles > 0);
            // The boss is met in the second part; ToBossChests then fights it and opens the
            // chests.
            Assert.Equal(101010002, hero.Run.SubStageId);
            ToBossChests(characters);
            Assert.Contains(characters.GetCurrentPlayerCharacter()._currentMonsterGroup, m => m.getMonsterId() == 4000301);
            Assert.Equal(8, characters.GetCurrentPlayerCharacter()._bossTreasure.Count);
        }
    

        /// <summary>The Dungeon scene's bag button, its six slots and the item popup with its use button.</summary>
        private static Bag_Dungeon Bag(Player_Moving player)
        {
            const string right = "UI/Camera/MainCamAnchor/UI_Panel/RightSide_UI_Panel/";
            foreach (string part in new[] { "Cash_Walk_Button", "Bag_Button/Bag_Icon", "Bag_Button/Close_Button" })
            {
                Make<UISprite>(right + part);
            }
            Make<UISprite>("UI/Camera/MainCamAnchor/UI_Panel/LeftSide_UI_Panel/Sack_Button");
            Make<UISprite>("UI/Camera/MainCamAnchor/UI_Panel/Fade_Alpha_Bot");
            const string popup = "UI/Camera/MainCamAnchor/UI_Panel/Item_Popup_Panel/";
            Make<UILabel>(popup + "Inner_Frame/Item_Name");
            Make<UILabel>(popup + "Inner_Frame/Item_Desc");
            Make<UILabel>(popup + "Inner_Frame/Item_Frame/Amount");
            Make<UISprite>(popup + "Inner_Frame/Item_Frame/Sprite");
            // The popup's Use button.
            Make<Dungeon_Bag_Item_Button>(popup + "Use_Button").Type = Dungeon_Bag_Item_Button.Button_Type.Use_Button;
            // Six slots, each with a sprite, an amount label and a button.
            for (int i = 1; i <= 6; i++)
            {
                Make<UISprite>(right + "Bag_Inventory_Panel/Slot_" + i + "/Sprite");
                Make<UILabel>(right + "Bag_Inventory_Panel/Slot_" + i + "/Amount");
                Make<UISprite>(right + "Bag_Inventory_Panel/Slot_" + i);
                Make<Dungeon_Bag_Item_Button>(right + "Bag_Inventory_Panel/Slot_" + i);
            }
            // The bag is handed to Player_Moving and returned.
            player.bagController = Make<Bag_Dungeon>(right + "Bag_Button");
            return player.bagController;
        }

        [Fact]
        public void APotionFromTheBagHealsInTheDungeonAndLeavesTheBag()
        {
            CharacterManager characters = BootWithCharacter();
            GameServer.Hero hero = server.Accounts[0].Heroes[0];
            // One potion, equipped, so it lands in the bag.
            Player_Moving player = InDungeonWith(characters, true, 6000100);
            Assert.Single(characters.GetCurrentPlayerCharacter()._bagItemList);
            Bag_Dungeon bag = Bag(player);
            Assert.True(Engine.RunUntil(() => player.currentEventFloor != null, 200));
            // HP 10 on both the server and the client.
            hero.Hp = 10;
            characters.GetCurrentPlayerCharacter()._currentHitpoint = "10";

            // Open the bag; slot 1 shows the potion's name, and Use drinks it.
            bag.gameObject.SendMessage("OnClick");
            GameObject.Find("Bag_Inventory_Panel/Slot_1").SendMessage("OnClick");
            Assert.Equal(GameWordingUtility.Get_ItemLocalize("item_name_potion", "1"), GameObject.Find("Item_Popup_Panel/Inner_Frame/Item_Name").GetComponent<UILabel>().text);
            GameObject.Find("Item_Popup_Panel/Use_Button").SendMessage("OnClick");
            Assert.True(Engine.RunUntil(() => GameStart.Service<DungeonSystem_Service>().Get_FinishUseItem(), 100));

            // HP rose on the server, the client shows the same value, and the bag is empty.
            Assert.True(hero.Hp > 10);
            Assert.Equal(hero.Hp.ToString(), characters.GetCurrentPlayerCharacter()._currentHitpoint);
            Assert.Empty(characters.GetCurrentPlayerCharacter()._bagItemList);
        }
    

        [Theory]
        [InlineData("Auto_Potion_01", 1)]
        [InlineData("Auto_Potion_02", 0)]
        public void AutoPlayOnTheBoardDrinksAPotionBelowTheThresholdOnlyWithAutoPotionOn(string option, int potionsLeft)
        {
            CharacterManager characters = BootWithCharacter();
            // the home's options: auto potion off (01) or on (02)
            AccountAndCharacterTests.Options().PressButton(new GameObject(option));
            Player_Moving player = InDungeonWith(characters, true, 6000100);
            Bag(player);
            // The GO button is wired to the player for auto play.
            player.goButton = GameObject.Find("GO_Button").GetComponent<GO_Button>();
            characters.GetCurrentPlayerCharacter()._tutorialProgress = "1200";
            Auto_Battle_Button button = AutoButton();
            // Waits for the board and for the auto button shown at 0.5.
            Assert.True(Engine.RunUntil(() => player.currentEventFloor != null && button.autoButton.alpha == 0.5f, 200));
            GameServer.Hero hero = server.Accounts[0].Heroes[0];
            hero.Hp = 10;
            characters.GetCurrentPlayerCharacter()._currentHitpoint = "10";

            button.gameObject.SendMessage("OnClick");

            // the board loop's potion step comes before its walk: the potion is drunk on the server or the walk starts
            System.Func<int> potions = () => hero.Inventory.Where(i => i.getItemId() == 6000100).Sum(i => i.getAmount());
            // Ends when the potion is gone or the walk starts: with 01 one potion remains, with 02
            // none.
            Assert.True(Engine.RunUntil(() => potions() == 0 || GameStart.Service<DungeonSystem_Service>().Get_Moving(), 600));
            Assert.Equal(potionsLeft, potions());
        }

        /// <summary>Enters stage 1010100 with the Dungeon scene's board; the server gives the character these items
        /// (a stack of one each; in the bag when equipped), fetched by the game's inventory request once in the dungeon.</summary>
        private Player_Moving InDungeonWith(CharacterManager characters, bool equipped, params int[] itemIds)
        {
            EnterStage(characters);
            characters.GetCurrentPlayerCharacter()._currentSubStage = "101010001"; // as Dungeon_Detail sets it with the stage
            Assert.True(ThroughLoading("Dungeon"));
            // Each item's inventory id is 9000 plus the count before it: two items added to an
            // inventory of 3 get 9003 and 9004.
            foreach (int itemId in itemIds)
            {
                server.Accounts[0].Heroes[0].Inventory.Add(new com.pelroFen.chaosSphere.common.networkObject.Inventory(9000 + server.Accounts[0].Heroes[0].Inventory.Count, itemId, "", 1, equipped, new System.Collections.ArrayList()));
            }
            GameStart.Service<InventorySystem_Service>().sendGetCurrentCharacterInventoryList();
            // Waits until the inventory or the bag holds anything.
            Assert.True(Engine.RunUntil(() => characters.GetCurrentPlayerCharacter()._inventoryItemList.Count + characters.GetCurrentPlayerCharacter()._bagItemList.Count > 0, 100));
            return DungeonScene(characters);
        }

        [Fact]
        public void WingBootsWalkTheirStepsForOneToken()
        {
            CharacterManager characters = BootWithCharacter();
            // Two stacks of one, not equipped.
            Player_Moving player = InDungeonWith(characters, false, 8900600, 8900600);
            Make<UILabel>("UI_Panel/RightSide_UI_Panel/Boots_3/amount");
            Wing_boots_button boots = Make<Wing_boots_button>("UI_Panel/RightSide_UI_Panel/Boots_3");
            boots.buttonNum = 3;
            Assert.True(Engine.RunUntil(() => player.currentEventFloor != null, 200));
            // The amount label reads 2, over both stacks.
            Assert.Equal("2", boots.transform.Find("amount").GetComponent<UILabel>().text);

            // Boots 3 walk up to three steps; Current_Floor must match the Run's column.
            boots.gameObject.SendMessage("OnClick");
            GameServer.Hero hero = server.Accounts[0].Heroes[0];
            Assert.True(Engine.RunUntil(() => hero.Run.Column > 0 && PlayerPrefs.GetString("Current_Floor") == "Walkway(0," + hero.Run.Column + ")", 600));

            Assert.InRange(hero.Run.Column, 1, 3); // three steps unless a battle stops them
            Assert.True(hero.Run.Column == 3 || hero.Run.PlayState == "battle");
            Assert.Equal("Walkway(0," + hero.Run.Column + ")", player.currentEventFloor.name);
            // the server's count left, over both stacks
            Assert.Equal("1", boots.transform.Find("amount").GetComponent<UILabel>().text);
            Assert.Equal(1, server.Accounts[0].Heroes[0].Inventory.Where(x => x.getItemId() == 8900600).Sum(x => x.getAmount()));
        }
    

        [Fact]
        public void ACrossroadSendsTheChosenWayAndTheWalkGoesOnThere()
        {
            CharacterManager characters = BootWithCharacter();
            EnterStage(characters);
            characters.GetCurrentPlayerCharacter()._currentSubStage = "101010001";
            Assert.True(ThroughLoading("Dungeon"));
            Player_Moving player = DungeonScene(characters);
            Assert.True(Engine.RunUntil(() => player.currentEventFloor != null, 200));
            GameServer.Hero hero = server.Accounts[0].Heroes[0];
            // the walk stopped with two steps left on a crossroad of the start floor: up the path or right to a side floor
            Dungeon_FloorAndEvent crossroad = player.currentEventFloor;
            crossroad.eventType = "crossroad";
            crossroad.nextFloor.Add("Walkway(1,0)");
            crossroad.nextDirection.Add("right");
            // A side floor to the right, with no exits.
            Make<Dungeon_FloorAndEvent>("Walkway(1,0)").nextDirection = new System.Collections.Generic.List<string>();
            // Two steps left on both server and client; the player is in an event.
            hero.Run.Steps = 2;
            player.remainMove = 2;
            player.isEvent = true;
            // the crossroad panel Crossroad_Event puts on the board, with its buttons
            Cross_Road_Control panel = Make<Cross_Road_Control>("DungeonRoot/CrossRoad_Panel_New");
            foreach (string way in new[] { "Up", "Bottom", "Right", "Left" })
            {
                Make<Cross_Road_Button>("DungeonRoot/CrossRoad_Panel_New/" + way).cr_control = panel;
            }
            // Check_Road shows a button for each direction: two ways here, with Bottom hidden.
            panel.Check_Road(crossroad.nextDirection);
            Assert.Equal(2, panel.wayCount);
            Assert.False(panel.transform.Find("Bottom").gameObject.activeSelf);

            // Up: the Run faces north, moves to column 1, and the player stands on Walkway(0,1).
            GameObject.Find("CrossRoad_Panel_New/Up").SendMessage("OnClick");
            Assert.True(Engine.RunUntil(() => panel.isFinish && PlayerPrefs.GetString("Current_Floor") == "Walkway(0," + hero.Run.Column + ")", 600));

            Assert.Equal("north", hero.Run.FaceDir);
            Assert.Equal(1, hero.Run.Column);
            Assert.Equal("Walkway(0,1)", player.currentEventFloor.name);
        }
    }
}
