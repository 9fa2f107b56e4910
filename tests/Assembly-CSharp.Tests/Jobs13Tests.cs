using System.Linq;
using UnityEngine;
using Xunit;
using Server = GameServer.GameServer;

namespace Tests
{
    /// <summary>Equipment, inventory, storage, skills, shops, crafting and offering from the start.</summary>
    public class Jobs13Tests
    {
        private Server server;
        private GameServer.Hero hero;

        /// <summary>The game booted, a guest logged in with a new mage chosen, as the Menu and Class_select scenes do it.</summary>
        private void Start()
        {
            Engine.Reset();
            server = GameStart.Boot(false);
            Application.logMessageReceived += (m, st, t) => System.IO.File.AppendAllText("/tmp/j13/log.txt", t + " " + m + "\n" + (t == LogType.Exception ? st + "\n" : ""));
            GameStart.Service<AccountSystem_Login_Service>().OnClickGuestLoginButton("device13");
            Assert.True(Engine.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Class_select", 300));
            GameStart.Service<CharacterSystem_Service>().sendCreateCharacter("Mira", "female", "mage");
            Engine.RunUntil(() => false, 100);
            System.IO.File.AppendAllText("/tmp/j13/log.txt", "HEROES " + server.Accounts[0].Heroes.Count + " scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "\n");
            CharacterManager characters = GameStart.Manager<CharacterManager>();
            Assert.True(Engine.RunUntil(() => characters.characterIndex >= 0 && characters._playerList.Count > characters.characterIndex && characters.GetCurrentPlayerCharacter()._name == "Mira", 500));
            hero = server.Accounts[0].Heroes[0];
        }

        private CharacterManager Characters
        {
            get { return GameStart.Manager<CharacterManager>(); }
        }

        private PlayerCharacter Me
        {
            get { return Characters.GetCurrentPlayerCharacter(); }
        }

        private static void Run()
        {
            Engine.RunUntil(() => false, 30);
        }

        /// <summary>Items the server gives the character, fetched by the game's inventory request.</summary>
        private void Give(params int[] itemIds)
        {
            foreach (int itemId in itemIds)
            {
                hero.Inventory.Add(new com.pelroFen.chaosSphere.common.networkObject.Inventory(9000 + hero.Inventory.Count, itemId, "", 1, false, new System.Collections.ArrayList()));
            }
            GameStart.Service<InventorySystem_Service>().sendGetCurrentCharacterInventoryList();
            Run();
        }

        [Fact]
        public void EquipGearAndASphereThenBuyABagSlot()
        {
            Start();
            Give(1000200, 5000100);
            InventorySystem_Service inventory = GameStart.Service<InventorySystem_Service>();
            inventory.EquipItem(hero.Id, 9000, 0, false);
            Run();
            Assert.True(inventory.Get_FinishEquipItem());
            Assert.Contains(Me._equipmentItemList, i => i._item_id == "1000200");
            inventory.sendEquipSphere(hero.Id, 9001, 9000, 0, false);
            Run();
            Assert.True(inventory.Get_FinishEquipSphere());
            Assert.Contains("9001", Me._equipmentItemList.Find(i => i._item_id == "1000200")._extension_SlotList);
            inventory.sendBuyBagSlot(hero.Id);
            Run();
            Assert.Equal("5", Me._max_bag_slot);
            Assert.Equal("30", GameStart.Manager<UserDataManager>().GetCurrentUserData()._gem);
        }
    }
}
