using System.Linq;
using com.pelroFen.chaosSphere.client;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Server = GameServer.GameServer;

namespace Tests
{
    /// <summary>Jobs 13-26: dungeons, the board, battles, minigames, story and tutorial, from the Player's boot.</summary>
    public class Jobs12Tests : System.IDisposable
    {
        private Server server;

        public void Dispose()
        {
            Player.FirstScene.Unload();
        }

        private static T Make<T>(string path) where T : Component
        {
            Transform parent = null;
            foreach (string name in path.Split('/'))
            {
                Transform found = parent == null ? (GameObject.Find(name) != null ? GameObject.Find(name).transform : null) : parent.Find(name);
                if (found == null)
                {
                    found = new GameObject(name).transform;
                    found.parent = parent;
                }
                parent = found;
            }
            return parent.GetComponent<T>() != null ? parent.GetComponent<T>() : parent.gameObject.AddComponent<T>();
        }

        private static string Scene()
        {
            return SceneManager.GetActiveScene().name;
        }

        /// <summary>Boots, logs in as a guest and plays a new swordsman chosen on the server.</summary>
        private CharacterManager BootWithCharacter()
        {
            Application.logMessageReceived += (m, st, t) => { if (t != LogType.Log) System.IO.File.AppendAllText("/tmp/j12/log.txt", t + ": " + m + "\n" + st + "\n"); };
            server = GameStart.Boot(false);
            GameStart.Service<AccountSystem_Login_Service>().OnClickGuestLoginButton("device-j12");
            Assert.True(Engine.RunUntil(() => Scene() == "Class_select", 300));
            GameStart.Service<CharacterSystem_Service>().sendCreateCharacter("Tester", "male", "warrior");
            CharacterManager characters = GameStart.Manager<CharacterManager>();
            Engine.RunUntil(() => characters._playerList.Count > 0 && characters.GetCurrentPlayerCharacter()._name == "Tester", 300);
            System.IO.File.AppendAllText("/tmp/j12/log.txt", "STATE " + characters._playerList.Count + " " + characters.characterIndex + " " + string.Join(",", characters._playerList.Select(x => x._id + ":" + x._name)) + " scene " + Scene() + "\n");
            return characters;
        }

        /// <summary>Plays the Loading scene's part (its LoadingScene and labels) until the next scene is active.
        /// The effect pool it would fill has no prefabs here (no art ships), so its request is dropped.</summary>
        private static bool ThroughLoading(string next)
        {
            Assert.True(Engine.RunUntil(() => Scene() == "Loading" || Scene() == next, 600));
            if (Scene() == "Loading")
            {
                Assert.Equal(next, PlayerPrefs.GetString("Next_Scene"));
                PlayerPrefs.SetString("LoadResourceType", string.Empty);
                Make<UILabel>("Progress_BAR");
                Make<LoadingScene>("Loading").Content_Label = Make<UILabel>("Loading/Tip");
            }
            return Engine.RunUntil(() => Scene() == next, 600);
        }

        /// <summary>A dungeon button of the Map scene's carousel (the mapdungeon bundle's STAGE_ prefab).</summary>
        private static Select_Dungeon DungeonButton(string id, Transform grid)
        {
            Select_Dungeon button = new GameObject("STAGE_" + id).AddComponent<Select_Dungeon>();
            button.transform.parent = grid;
            new GameObject("Lock_Key").transform.parent = button.transform;
            new GameObject("Lock_Chain").transform.parent = button.transform;
            button.dungeonID = id;
            return button;
        }

        [Fact]
        public void MapUnlocksTheDungeonsWhoseStagesTheServerOpens()
        {
            BootWithCharacter();
            GameSceneUtility.LoadScene("Map");
            Engine.Step();
            Setup_Dungeon setup = new GameObject("Setup_Dungeon").AddComponent<Setup_Dungeon>();
            setup.dungeonScroll = Make<Dungeon_Scroll_Controller>("Dungeon_Scroll");
            setup.dungeonGrid = Make<UIGrid>("Dungeon_Scroll/UIGrid");
            setup.blackfade = new GameObject("Black_fade");
            setup.dungeonType = new[] { "story" };
            setup.isSetLastDun = true;
            Select_Dungeon first = DungeonButton("101", setup.dungeonGrid.transform);
            Select_Dungeon locked = DungeonButton("202", setup.dungeonGrid.transform);
            Assert.True(Engine.RunUntil(() => first.isUnlock, 200));

            Assert.False(first.transform.Find("Lock_Key").gameObject.activeSelf);
            Assert.False(locked.isUnlock);
            Assert.False(GameStart.Service<DungeonSystem_Service>().CheckHardMode(101));
        }


        /// <summary>In Select_Stage with stage 1010100 of dungeon 101 chosen, clicks Enter; runs to the Dungeon scene.</summary>
        private Enter_Dungeon EnterStage(CharacterManager characters)
        {
            GameSceneUtility.LoadScene("Select_Stage");
            Engine.Step();
            characters.GetCurrentPlayerCharacter()._currentDungeon = "101";
            characters.GetCurrentPlayerCharacter()._currentStage = "1010100";
            Enter_Dungeon enter = Make<Enter_Dungeon>("Stage_Info_Panel/Detail/Enter_Button");
            Engine.Step();
            enter.gameObject.SendMessage("OnClick");
            return enter;
        }

        [Fact]
        public void EnteringAStageSpendsItsEnergyAndOpensTheDungeon()
        {
            CharacterManager characters = BootWithCharacter();
            int energy = int.Parse(characters.GetCurrentPlayerCharacter()._current_energy);
            EnterStage(characters);
            Assert.True(ThroughLoading("Dungeon"));

            Assert.Equal(energy - 1, int.Parse(characters.GetCurrentPlayerCharacter()._current_energy));
            Assert.StartsWith("101010", characters.GetCurrentPlayerCharacter()._currentStage);
            Assert.Equal("Walkway(0,0)", PlayerPrefs.GetString("Current_Floor"));
        }
    }
}
