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

    }
}
