/*
 * Xunit tests that run the game client against its in-process server, or in offline CLIENT mode,
 * through equipment, bag and inventory slots, storage, skills and talents, shops, crafting,
 * alchemy and offering. Each test first calls Start (boot, guest login, character creation) or
 * Offline, which set the shared server, hero and client state that the helpers below then read.
 * The helpers rebuild the scene objects that the game's controllers look up by path. The tests
 * call controller and service methods and advance the engine with Run or RunUntil. They then check
 * both the client's copy (Me, UserData) and the server's hero record, which must agree.
 */
using System.Collections.Generic;
using System.Linq;
using com.pelroFen.chaosSphere.common.networkObject;
using UnityEngine;
using Xunit;
using Server = GameServer.GameServer;

using static Tests.SceneObjects;

namespace Tests
{
    /// <summary>Equipment, inventory, storage, skills, shops, crafting and offering from the start.</summary>
    public class ItemSkillAndShopTests
    {
        /// <summary>
        /// Set only by Start, from the online boot. Offline boots without keeping a server, so this
        /// field is not refreshed there.
        /// </summary>
        private Server server;
        /// <summary>
        /// The server's record of the new character. Tests write to it directly (level, job points,
        /// medals, gems) to set conditions the server then acts on, and Give appends to its
        /// Inventory.
        /// </summary>
        private GameServer.Hero hero;

        /// <summary>The game booted, a guest logged in and a new character of the job chosen, as the Menu and Class_select
        /// scenes do it; the scene's message popup.</summary>
        private void Start(string job = "mage")
        {
            // Reset comes before every boot; Start and Offline both begin this way, so a test can
            // call Offline after Start and boot a second game.
            Engine.Reset();
            // false selects the online boot, which returns the server; Offline passes true and
            // drops the result.
            server = GameStart.Boot(false);
            GameStart.Service<AccountSystem_Login_Service>().OnClickGuestLoginButton("device13");
            // RunUntil advances the engine until the condition holds or its limit of 300 runs out;
            // asserting its result makes a login that never reaches Class_select fail here rather
            // than later.
            Assert.True(Engine.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Class_select", 300));
            // The job parameter defaults to "mage"; the crafting test passes "warrior".
            GameStart.Service<CharacterSystem_Service>().sendCreateCharacter("Mira", "female", job);
            MessagePopup();
            CharacterManager characters = GameStart.Manager<CharacterManager>();
            // The first two checks keep GetCurrentPlayerCharacter from running with an index
            // outside _playerList; && stops before the name check while the list is still short.
            Assert.True(Engine.RunUntil(() => characters.characterIndex >= 0 && characters._playerList.Count > characters.characterIndex && characters.GetCurrentPlayerCharacter()._name == "Mira", 500));
            // Takes the first hero of the first account, the one just created on the freshly
            // booted server.
            hero = server.Accounts[0].Heroes[0];
        }

        /// <summary>The game booted in CLIENT mode, the offline mode, playing the Character table's first character; the
        /// scene's message popup.</summary>
        private static void Offline()
        {
            Engine.Reset();
            GameStart.Boot(true);
            MessagePopup();
            // Index 0 makes Me return the Character table's first character in offline mode.
            GameStart.Manager<CharacterManager>().characterIndex = 0;
        }

        /// <summary>
        /// Builds Message_Popup_Panel under a "Camera" object, so it can be found by the path
        /// "Camera/Message_Popup_Panel", with its label and both buttons. PopupPanel_Setting is
        /// added last, once those children exist; tests later read okButton and messageLabel from
        /// it.
        /// </summary>
        private static void MessagePopup()
        {
            GameObject popup = new GameObject("Message_Popup_Panel");
            popup.transform.parent = new GameObject("Camera").transform;
            new GameObject("Message_Label").AddComponent<UILabel>().transform.parent = popup.transform;
            new GameObject("Cancel_Button").AddComponent<UIButton>().transform.parent = popup.transform;
            new GameObject("OK_Button").AddComponent<UIButton>().transform.parent = popup.transform;
            popup.AddComponent<PopupPanel_Setting>();
        }

        /// <summary>
        /// The client's view of the playing character, as opposed to hero on the server; most
        /// assertions compare values here after a request's reply has arrived.
        /// </summary>
        private PlayerCharacter Me
        {
            get { return GameStart.Manager<CharacterManager>().GetCurrentPlayerCharacter(); }
        }

        /// <summary>
        /// The condition is never true, so every call runs the full limit of 30; this gives pending
        /// requests and their replies time to complete. The result is ignored.
        /// </summary>
        private static void Run()
        {
            Engine.RunUntil(() => false, 30);
        }

        /// <summary>Items the server gives the character (n * 10000000 + id: n of them), fetched by the game's inventory request.</summary>
        private void Give(params int[] itemIds)
        {
            // Each id gives one inventory entry, however large its amount.
            foreach (int itemId in itemIds)
            {
                // Values above 10000000 carry a count in the high part: 30000000 + 7000100 gives
                // amount 3 of item 7000100, while a plain 1000200 gives one item.
                int amount = itemId > 10000000 ? itemId / 10000000 : 1;
                // The inventory id is 9000 plus the number of entries already at 9000 or above, so
                // successive gifts get 9000, 9001 and so on. Give(1000200, 5000100) puts the staff
                // at 9000 and the sphere at 9001, the ids the equip calls below use.
                hero.Inventory.Add(new Inventory(9000 + hero.Inventory.Count(i => i.getInventoryId() >= 9000), itemId % 10000000, "", amount, false, new System.Collections.ArrayList()));
            }
            // The items are added straight into the server's record, so the client must fetch its
            // inventory again before Me lists them; Run lets that reply arrive.
            GameStart.Service<InventorySystem_Service>().sendGetCurrentCharacterInventoryList();
            Run();
        }

        [Fact]
        public void EquipGearAndASphereThenBuyABagSlot()
        {
            Start();
            // The Status scene's equipment panel: four worn slots and six bag slots, with their parts, and its gem tab.
            Transform panel = new GameObject("UI Root").transform;
            All_Equipment_Controller equipment = Make<All_Equipment_Controller>(panel, "Camera/All_Inventory/Character_Equipment_Panel");
            string[] slots = { "Weapon_Slot0/EquipmentSlot", "Armor_Slot1/EquipmentSlot", "Accessory_Slot2/EquipmentSlot", "Costume_Slot3/EquipmentSlot",
                "BagSlot1/BagSlot", "BagSlot2/BagSlot", "BagSlot3/BagSlot", "BagSlot4/BagSlot", "BagSlot5/BagSlot", "BagSlot6/BagSlot" };
            // Each of the ten slot buttons gets the sprites and labels the controller fills, three
            // frame effects, and a Lock sprite and name label on the slot's parent object.
            foreach (string slot in slots)
            {
                Transform t = Make<UIButton>(equipment.transform, slot).transform;
                foreach (string part in new[] { "ItemSprite", "ItemFrame", "ItemTypeIcon", "SphereSlot1", "SphereSlot2", "SphereSlot3", "SphereSlot1/Sphere", "SphereSlot2/Sphere", "SphereSlot3/Sphere" }) Make<UISprite>(t, part);
                foreach (string part in new[] { "ItemRefineLevel", "ItemLevel", "ItemAmount" }) Make<UILabel>(t, part);
                // The Lock sprite's alpha is the lock state the assertions below read: 0 open, 1
                // locked.
                Make<UISprite>(t.parent, "Lock");
                Make<UILabel>(t.parent, "ItemName");
                for (int i = 1; i <= 3; i++) Make<SetRenderQueue>(t, "FrameEffectList/FrameEffect" + i);
            }
            equipment.diamondAmount = Make<ShowMoneyAndDiamond>(panel, "Camera/All_Inventory/Diamond_Tab");
            UILabel gems = Make<UILabel>(equipment.diamondAmount.transform, "Label");
            equipment.atlas_controller = Make<Atlas_ItemIcon_Controller>(panel, "Camera");
            // Fills the worn and bag slots from Me, the character fetched at creation.
            equipment.SetAllEquipment();
            // A new character has four bag slots open: index 3, the fourth, is unlocked and index
            // 4, the fifth, is locked.
            Assert.Equal(0f, equipment.bagSlotList[3].itemLock.alpha);
            Assert.Equal(1f, equipment.bagSlotList[4].itemLock.alpha);

            // Asks to buy the fifth slot; the popup's OK sends the purchase.
            equipment.ShowPopupBuyBagSlot("BagSlot5");
            GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>().okButton.gameObject.SendMessage("OnClick");
            Run();
            // After one purchase, five bag slots are open and the sixth is still locked, and the
            // gem tab shows 30, the same count the single storage slot purchase below leaves.
            Assert.Equal("5", Me._max_bag_slot);
            Assert.Equal(0f, equipment.bagSlotList[4].itemLock.alpha);
            Assert.Equal(1f, equipment.bagSlotList[5].itemLock.alpha);
            Assert.Equal("30", gems.text);

            Give(1000200, 5000100);
            InventorySystem_Service inventory = GameStart.Service<InventorySystem_Service>();
            // Equips inventory entry 9000, the staff Give just added.
            inventory.EquipItem(hero.Id, 9000, 0, false);
            Run();
            Assert.True(inventory.Get_FinishEquipItem());
            // Worn items keep their inventory id, as a string, in _slot_id.
            Assert.Contains(Me._equipmentItemList, i => i._slot_id == "9000");
            // Puts entry 9001, the sphere, into the item worn from entry 9000.
            inventory.sendEquipSphere(hero.Id, 9001, 9000, 0, false);
            Run();
            Assert.True(inventory.Get_FinishEquipSphere());
            // The item's _extension_SlotList holds the inventory ids of its spheres.
            Assert.Contains("9001", Me._equipmentItemList.Find(i => i._slot_id == "9000")._extension_SlotList);
        }

        /// <summary>
        /// Text of the message popup that MessagePopup builds; tests compare it with
        /// Notification_Popup_Message.CheckMessage keys to tell which refusal or success was shown.
        /// </summary>
        private static string PopupText()
        {
            return GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>().messageLabel.text;
        }

        /// <summary>The Status scene, entered from home, with its message popup and its inventory panel: the slot count,
        /// the gem tab, the delete warning and the item detail panel.</summary>
        private static All_Inventory_Controller InventoryPanel()
        {
            // Loads Status first, then builds the inventory panel's parts and assigns them to the
            // fields the controller reads.
            GameSceneUtility.LoadScene("Status");
            Popup();
            All_Inventory_Controller panel = Make<All_Inventory_Controller>(new GameObject("UI Root").transform, "Camera/All_Inventory");
            panel.inventoryMaxSlot = Make<UILabel>(panel.transform, "MaxSlot");
            panel.inventoryGrid = Make<UIGrid>(panel.transform, "Panel/Grid");
            panel.inventoryPanel = Make<UIPanel>(panel.transform, "Panel");
            panel.backupList = Make<Transform>(panel.transform, "BackupList");
            panel.diamondAmount = Make<ShowMoneyAndDiamond>(panel.transform, "Diamond_Tab");
            Make<UILabel>(panel.diamondAmount.transform, "Label");
            panel.Warning_Panel = Make<Transform>(panel.transform, "Warning_Panel").gameObject;
            panel.Warning_Message = Make<UILabel>(panel.transform, "Warning_Panel/Message");
            panel.inventoryDetailPanel = Make<ItemDetail_Setting>(panel.transform, "Detail");
            panel.inventoryDetailPanel.tweenPosition = Make<TweenPosition>(panel.transform, "Detail");
            // Fills the grid from Me's inventory and writes the "used/max" slot text, such as
            // "1/30" for one item in thirty slots.
            panel.AddItemFromInventoryToGrid();
            return panel;
        }

        [Fact]
        public void ExpandTheInventoryUntilTheGemsRunOutAndDiscardAnItem()
        {
            Start();
            Give(6000100);
            All_Inventory_Controller panel = InventoryPanel();
            UILabel gems = panel.diamondAmount.transform.Find("Label").GetComponent<UILabel>();
            // The single item Give added fills one of the thirty starting slots.
            Assert.Equal("1/30", panel.inventoryMaxSlot.text);

            // the item's detail panel, its delete button and the warning's confirm
            panel.inventoryDetailPanel.selectedItem = Me._inventoryItemList[0];
            // Takes the warning step and its confirm directly, with the detail panel's
            // selectedItem as the item to remove.
            panel.WarningRemoveItem(panel.inventoryDetailPanel);
            panel.RemoveItemFromInventory();
            Run();
            Assert.Equal("0/30", panel.inventoryMaxSlot.text);
            // Checks the server's record as well, so the removal reached the server and not only
            // the client's list.
            Assert.DoesNotContain(hero.Inventory, i => i.getItemId() == 6000100);
            PopupPanel_Setting popup = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            // Three purchases in a row: the first two succeed, taking the slots from 30 to 35 to
            // 40, and the third is refused with 10 gems left.
            for (int i = 0; i < 3; i++)
            {
                panel.ShowPopupBuyInventorySlot();
                popup.okButton.gameObject.SendMessage("OnClick");
                Run();
            }
            Assert.Equal("0/40", panel.inventoryMaxSlot.text);
            Assert.Equal("10", gems.text);
            // The last popup text is the refusal for too few gems.
            Assert.Equal(Notification_Popup_Message.CheckMessage("notEnoughGem"), PopupText());
        }

        [Fact]
        public void StorageListsBuysASlotAndMovesItemsBothWays()
        {
            Start();
            Give(7000100);
            All_Inventory_Controller inventoryPanel = InventoryPanel();
            // The storage controller's parts are loose objects, not children of a path; it reaches
            // them only through the fields set below.
            GameObject panel = new GameObject("Storage");
            All_Storage_Controller storage = panel.AddComponent<All_Storage_Controller>();
            storage.all_inventory_controller = inventoryPanel;
            storage.storageGrid = new GameObject("Grid").AddComponent<UIGrid>();
            storage.storagePanel = new GameObject("Panel").AddComponent<UIPanel>();
            storage.storageMaxSlot = new GameObject("MaxSlot").AddComponent<UILabel>();
            storage.backupList = new GameObject("Backup").transform;
            storage.diamondAmount = new GameObject("Gem").AddComponent<ShowMoneyAndDiamond>();
            // The gem label is a child of the gem object, and the assertion below finds it there
            // by the name "Label".
            new GameObject("Label").AddComponent<UILabel>().transform.parent = storage.diamondAmount.transform;
            // Requests the storage list; Run lets the reply fill the slot count.
            storage.SetStorageList();
            Run();
            Assert.Equal("0/30", storage.storageMaxSlot.text);
            // One storage slot purchase: 30 slots become 35 and the gem count falls to 30.
            storage.BuyStorageSlot();
            Run();
            Assert.Equal("0/35", storage.storageMaxSlot.text);
            Assert.Equal("30", storage.diamondAmount.transform.Find("Label").GetComponent<UILabel>().text);

            // Moves the Give'n material by its client inventory entry; the inventory panel's
            // detail panel is passed along with it.
            storage.MoveItemFromInventoryToStorage(Me._inventoryItemList.Find(i => i._item_id == "7000100"), inventoryPanel.inventoryDetailPanel);
            Run();
            UserData user = GameStart.Manager<UserDataManager>().GetCurrentUserData();
            // Moved items land in the account's UserData._storageList, not on the character.
            Assert.Equal(7000100, Assert.Single(user._storageList).getItemId());
            Assert.DoesNotContain(Me._inventoryItemList, i => i._item_id == "7000100");
            // Moves it back by its storage entry; both lists are checked so the item was not
            // copied or lost.
            storage.MoveItemFromStorageToInventory(user._storageList[0], inventoryPanel.inventoryDetailPanel);
            Run();
            Assert.Empty(user._storageList);
            Assert.Contains(Me._inventoryItemList, i => i._item_id == "7000100");
        }

        [Fact]
        public void LearnAComboAtTheStartUpgradeItAndLearnThenResetATalent()
        {
            Start();
            // The new hero at level 5 with 2 job points; its first skill brings its level-0 talent.
            hero.Level = hero.JobLevel = 5;
            hero.JobPoint = 2;
            LearnSkillSystem_Service skills = GameStart.Service<LearnSkillSystem_Service>();
            // Learns the hero's starting skills; afterwards skill group 22011 is listed as
            // learned.
            skills.CheckLearnSkill();
            Run();
            Assert.True(skills.Get_FinishLearnSkill());
            Assert.Contains(Me._learnSkillList, x => x._skill_group_id == "22011");
            // the combo, for a skill point
            skills.sendLearnSkill("32011");
            Run();
            Assert.Equal("1", Me._skill_point);
            Assert.Equal("20110", Assert.Single(Me._learnTalentList)._talent_group_id);
            // The pause panel's combo list shows the learned combo unlocked.
            LearnSkillDetail_Setting detail = new GameObject("Combo1").AddComponent<LearnSkillDetail_Setting>();
            detail.skillSprite = Make<UISprite>(detail.transform, "Icon");
            detail.skillName = Make<UILabel>(detail.transform, "Name");
            detail.skillCP = Make<UILabel>(detail.transform, "CP");
            detail.skillDesc = Make<UILabel>(detail.transform, "Desc");
            detail.skillUnlock = Make<UISprite>(detail.transform, "Unlock").gameObject;
            LearnSkillUIController comboList = new GameObject("ComboList").AddComponent<LearnSkillUIController>();
            comboList.learnSkillDetailList = new[] { detail };
            comboList.atlas_controller = comboList.gameObject.AddComponent<Atlas_SkillIcon_Controller>();
            // Run lets the combo list fill its one row from the learned skills.
            Run();
            Assert.Equal(GameWordingUtility.Get_NormalLocalize("skill_name_mage_passive_1"), detail.skillName.text);
            Assert.Equal("3201", detail.skillSprite.spriteName);
            // The unlock overlay is hidden because the combo is already learned.
            Assert.False(detail.skillUnlock.activeSelf);
            // Paid with gold: 500 falls to 300. 22011 is replaced by 22012, next to the combo
            // 32011.
            skills.sendUpgradeCombo("22012", null);
            Run();
            Assert.Equal("300", Me._gold);
            Assert.Equal(new[] { 22012, 32011 }, hero.Skills.Keys.OrderBy(x => x));

            // The first visit to the Status scene offers the talent's next level; its detail's upgrade button and the popup's OK learn it.
            LearnSkill_Controller status = StatusScene();
            // Talent_1-1 is the first talent button StatusScene builds under Drag_Scroll_View.
            SkillInfoButton talent = GameObject.Find("Drag_Scroll_View/Talent_1-1").GetComponent<SkillInfoButton>();
            Assert.True(talent.isUnlock && talent.canUpgrade);
            talent.gameObject.SendMessage("OnClick");
            SkillInfoDetail info = GameObject.Find("UI Root/Camera/Info_Skill_Panel").GetComponent<SkillInfoDetail>();
            Assert.True(info.transform.Find("UpgradeFrame/UpgradeButton").gameObject.activeInHierarchy);
            // Passes the detail panel's current type, group and state to the popup, then confirms
            // it the way the popup's OK would.
            status.SelectPopupMsg(info.currentType, info.selectedSkillGroupId, info.isUnlock, info.canUpgrade);
            status.SelectLearnSkill();
            // The level ring label reaches "1" once the server's reply is applied; the talent then
            // has no point left to spend.
            Assert.True(Engine.RunUntil(() => talent.transform.Find("Level_Ring/Label").GetComponent<UILabel>().text == "1", 300));
            Assert.True(skills.Get_FinishUpgradeTalent());
            Assert.Equal("0", Me._skill_point);
            Assert.False(talent.canUpgrade);
            // The home button chooses the hero again: with the combo learned too, the talent comes once, at its new level.
            List<Talent> talents = Me._learnTalentList;
            PlayerPrefs.SetInt("ReconnectCheck", 1);
            // Choosing the same hero again reloads its skills and talents from the server.
            GameStart.Service<CharacterSystem_Service>().sendChooseCharacter(hero.Id);
            Assert.True(Engine.RunUntil(() => Me._learnTalentList != talents, 300));
            // One entry, 20111 in place of 20110, even though both the combo and the talent are
            // now learned.
            Assert.Equal("20111", Assert.Single(Me._learnTalentList)._talent_group_id);
            Run();

            // On the next visit, the reset button takes back the combo and the talent level, with their points; the talent is locked at level 0.
            status = StatusScene();
            talent = GameObject.Find("Drag_Scroll_View/Talent_1-1").GetComponent<SkillInfoButton>();
            // The reset asks first; PopupOk confirms it.
            status.ResetSkill();
            PopupOk();
            Run();
            // Both points come back: one from the combo and one from the talent level.
            Assert.Equal("2", Me._skill_point);
            Assert.Equal(new[] { 22012 }, hero.Skills.Keys);
            // The talent stays on the server with level 0, not removed.
            Assert.Equal(0, hero.Talents[20110]);
            Assert.Equal("0", talent.transform.Find("Level_Ring/Label").GetComponent<UILabel>().text);
            // The talent button shows its lock and a level ring of 0 again.
            Assert.True(talent.transform.Find("Lock").gameObject.activeSelf);
            // The next choose gives the level-0 talent back.
            GameStart.Service<CharacterSystem_Service>().sendChooseCharacter(hero.Id);
            // A reset talent comes back as entry 20110 on the next choose, and as the only talent
            // entry.
            Assert.True(Engine.RunUntil(() => Me._learnTalentList.Exists(x => x._talent_group_id == "20110"), 300));
            Assert.Single(Me._learnTalentList);
        }

        [Fact]
        public void OfflineTheResetButtonTakesBackTheComboAndTalentWithTheirPoints()
        {
            // The offline warrior has its first combo and its first talent at level 1, and no skill point left.
            Offline();
            LearnSkill_Controller status = StatusScene();
            SkillInfoButton talent = GameObject.Find("Drag_Scroll_View/Talent_1-1").GetComponent<SkillInfoButton>();
            // The offline character starts with its first talent unlocked and no skill point left.
            Assert.True(talent.isUnlock);
            Assert.Equal("0", Me._skill_point);
            status.ResetSkill();
            PopupOk();
            Run();
            // The reset returns two points offline too, and empties both the combo entries and the
            // talent list.
            Assert.Equal("2", Me._skill_point);
            Assert.DoesNotContain(Me._learnSkillList, x => x._type == "player_combo");
            Assert.Empty(Me._learnTalentList);
            Assert.True(talent.transform.Find("Lock").gameObject.activeSelf);
            // Combo_1 is locked again after the reset.
            Assert.False(GameObject.Find("Drag_Scroll_View/Combo_1").GetComponent<SkillInfoButton>().isUnlock);
        }

        /// <summary>The Status scene's skill page after the game's scene change into it: its skill, combo and talent buttons (with lock and
        /// level ring), the skill detail panel, the learn and message popups, the skill point and currency tabs.</summary>
        private LearnSkill_Controller StatusScene()
        {
            // One engine step after LoadScene lets the scene change take effect before the page's
            // objects are built.
            GameSceneUtility.LoadScene("Status");
            Engine.Step();
            Transform camera = Make<Transform>(new GameObject("UI Root").transform, "Camera");
            // Each popup gets its label and buttons before PopupPanel_Setting is added to it.
            foreach (string popup in new[] { "Message_Popup_Panel", "LearnSkill_Popup_Panel" })
            {
                Make<UILabel>(camera, popup + "/Message_Label");
                Make<UIButton>(camera, popup + "/OK_Button");
                Make<UIButton>(camera, popup + "/Cancel_Button");
                Make<PopupPanel_Setting>(camera, popup);
            }
            foreach (string label in new[] { "Skill_Point_Tab/Label", "Left_UI_Panel/Money_Tab/Label", "Left_UI_Panel/Diamond_Tab/Label", "Info_Skill_Panel/Header/Name", "Info_Skill_Panel/Label_Desc", "Info_Skill_Panel/UpgradeFrame/Label", "Info_Skill_Panel/UpgradeFrame/UpgradeButton/Label" }) Make<UILabel>(camera, label);
            foreach (string sprite in new[] { "Skill_Panel/Drag_Scroll_View/Class_Icon", "Info_Skill_Panel/ImageFrame/ComboSphere", "Info_Skill_Panel/UpgradeFrame/Icon", "Info_Skill_Panel/Command_Panel/Sample/Sprite" }) Make<UISprite>(camera, sprite);
            // The money tab is type 1; the gem tab keeps the default, which the home screen below
            // sets to 0 explicitly.
            Make<ShowMoneyAndDiamond>(camera, "Left_UI_Panel/Money_Tab").type = 1;
            Make<ShowMoneyAndDiamond>(camera, "Left_UI_Panel/Diamond_Tab");
            // Twenty placeholder objects for the detail panel's command sphere row.
            Make<SkillInfoDetail>(camera, "Info_Skill_Panel").Command_Sphere = Enumerable.Range(0, 20).Select(i => new GameObject("Sphere" + i)).ToArray();
            Transform page = Make<Atlas_SkillIcon_Controller>(camera, "Skill_Panel").transform;
            // Fourteen named buttons, plus Talent_4-1 to 4-3 and 5-1 to 5-3 from the query, for
            // twenty in all.
            IEnumerable<string> buttons = new[] { "Skill_1", "Skill_2", "Skill_3", "Combo_1", "Combo_2", "Combo_3", "Combo_4", "Combo_5", "Talent_1-1", "Talent_1-2", "Talent_2-1", "Talent_2-2", "Talent_3-1", "Talent_3-2" }
                .Concat(from row in new[] { 4, 5 } from column in new[] { 1, 2, 3 } select "Talent_" + row + "-" + column);
            foreach (string button in buttons)
            {
                // Each button gets its SkillInfoButton, a UIButton and UISprite on the same
                // object, a Lock sprite and a level ring label.
                Transform t = Make<SkillInfoButton>(page, "Drag_Scroll_View/" + button).transform;
                t.gameObject.AddComponent<UIButton>();
                t.gameObject.AddComponent<UISprite>();
                Make<UISprite>(t, "Lock");
                Make<UILabel>(t, "Level_Ring/Label");
            }
            // The controller is added only after every button exists under Skill_Panel; Run then
            // lets it fill the page.
            LearnSkill_Controller skills = page.gameObject.AddComponent<LearnSkill_Controller>();
            skills.skillPointNoticeLabel = Make<UILabel>(camera, "Notice/Label");
            skills.itemResetSkillAmountLabel = Make<UILabel>(camera, "Reset_Item/Label");
            skills.learnSkillCover = Make<BoxCollider>(camera, "Cover");
            Run();
            return skills;
        }

        [Fact]
        public void UpgradeAComboWithGemsAtTheShownPriceLeavesTheGold()
        {
            Start();
            LearnSkillSystem_Service skills = GameStart.Service<LearnSkillSystem_Service>();
            // Learns the starting skills first, so 22011 exists to be upgraded; the level is
            // raised on the server afterwards.
            skills.CheckLearnSkill();
            Run();
            hero.Level = hero.JobLevel = 5;
            hero.Account.Gem = 250;
            // With 250 gems the upgrade leaves 50, so it costs 200 gems. The gold stays at its
            // starting 500, and 22011 is replaced by 22012.
            skills.sendUpgradeComboWithGem("22012", null);
            Run();
            Assert.Equal("50", GameStart.Manager<UserDataManager>().GetCurrentUserData()._gem);
            Assert.Equal("500", Me._gold);
            Assert.Contains(22012, hero.Skills.Keys);
            Assert.DoesNotContain(22011, hero.Skills.Keys);
        }

        /// <summary>The row prefab the town screens' lists are filled with (a blank placeholder here), given its parts.</summary>
        private static void TownRow(string path)
        {
            // Resources.Load returns the same prefab asset on every call, so its parts are added
            // only when Craft_Controller_Item is missing; each later town screen reuses them
            // instead of adding them twice.
            GameObject row = (GameObject)Resources.Load(path, typeof(GameObject));
            if (row.GetComponent<Craft_Controller_Item>() == null)
            {
                row.AddComponent<Craft_Controller_Item>();
                foreach (string part in new[] { "ItemFrame", "ItemSprite", "GoldIcon", "ItemTypeIcon" }) Child<UISprite>(row, part);
                foreach (string part in new[] { "ItemName", "Desc", "Amount", "Notice", "GoldIcon/price" }) Make<UILabel>(row.transform, part);
            }
        }

        /// <summary>An item detail panel with the parts ItemDetail_Setting reads: header, stats, price and its button.</summary>
        private static ItemDetail_Setting DetailPanel(Transform camera, string name, ItemDetail_Setting.PanelType type)
        {
            ItemDetail_Setting panel = Make<ItemDetail_Setting>(camera, name);
            panel.panelType = type;
            panel.gameObject.AddComponent<TweenPosition>();
            // The header sprites ItemDetail_Setting fills: frame, icon, class icon and two stat
            // icons.
            foreach (string sprite in new[] { "Header/Item_Frame", "Header/Item_Frame/Item_Icon", "Header/Class_Icon", "Header/Icon_Stat_01", "Header/Icon_Stat_02" }) Make<UISprite>(panel.transform, sprite);
            foreach (string label in new[] { "Header/ItemName", "Header/Item_Frame/Item_Level", "Header/Item_Frame/Item_Refine", "Header/Item_Description", "Cost_Frame/Label", "Button_OK/Label", "Quantity_Frame/Label" }) Make<UILabel>(panel.transform, label);
            // Label names are built by appending the index, so i = 1 gives "Header/Stat_Label_01"
            // up to "..._05"; only the first three indexes get frame effects.
            for (int i = 1; i <= 5; i++)
            {
                foreach (string label in new[] { "Header/Stat_Label_0", "Header/Stat_Value_0", "Special_Ability/Special_Stat_Label_0", "Special_Ability/Special_Stat_Value_0" }) Make<UILabel>(panel.transform, label + i);
                if (i <= 3) Make<SetRenderQueue>(panel.transform, "Header/Item_Frame/FrameEffectList/FrameEffect" + i);
            }
            return panel;
        }

        /// <summary>
        /// Text of the label at a path under the given panel; Find or GetComponent failing makes
        /// the test throw there.
        /// </summary>
        private static string Text(Component panel, string path)
        {
            return panel.transform.Find(path).GetComponent<UILabel>().text;
        }

        /// <summary>A town screen (a shop, the blacksmith or alchemy) after the game's scene change into it: the canvas with the item
        /// atlas, message popup, currency tabs, NPC and fade, the item list with its row prefab, and the equipment and misc detail panels.</summary>
        private static Transform TownScreen(string scene, ItemDetail_Setting.PanelType detail)
        {
            // Loads the scene, then steps once so the scene change completes before the canvas is
            // built.
            GameSceneUtility.LoadScene(scene);
            Engine.Step();
            Transform camera = Make<Atlas_ItemIcon_Controller>(new GameObject("UI Root").transform, "Camera").transform;
            // The item atlas object also carries a Camera component.
            camera.gameObject.AddComponent<Camera>();
            foreach (string label in new[] { "Message_Popup_Panel/Message_Label", "Left_Panel/Money_Tab/Label", "Left_Panel/Diamond_Tab/Label" }) Make<UILabel>(camera, label);
            foreach (string button in new[] { "Message_Popup_Panel/OK_Button", "Message_Popup_Panel/Cancel_Button", "Indication_Flag" }) Make<UIButton>(camera, button);
            foreach (string sprite in new[] { "Character_Panel/NPC", "Black/Black_fade" }) Make<UISprite>(camera, sprite);
            Make<PopupPanel_Setting>(camera, "Message_Popup_Panel");
            // The money tab is type 1; the gem tab keeps the default.
            Make<ShowMoneyAndDiamond>(camera, "Left_Panel/Money_Tab").type = 1;
            Make<ShowMoneyAndDiamond>(camera, "Left_Panel/Diamond_Tab");
            Make<Transform>(camera, "Item_Panel/BackupList");
            Make<UIGrid>(camera, "Item_Panel/ItemList/Scroll_Panel/UIGrid");
            // The scroll panel also needs a SpringPanel, next to the grid and backup list the item
            // list uses.
            Make<UIPanel>(camera, "Item_Panel/ItemList/Scroll_Panel").gameObject.AddComponent<SpringPanel>();
            DetailPanel(camera, "Inventory_Equipment_Detail_Panel", detail);
            // Two detail panels of the same type: the misc one is marked ItemType.Other for items
            // that are not equipment.
            DetailPanel(camera, "Inventory_Misc_Detail_Panel", detail).itemType = ItemDetail_Setting.ItemType.Other;
            TownRow("Prefabs/Craft/Town_Craft_UI_Row");
            return camera;
        }

        /// <summary>The home badges a town screen's controller refreshes, set on its fields of those names.</summary>
        private static void Badges(MonoBehaviour controller, Transform camera)
        {
            // GetField(name) finds only public fields, so each of the four names must be a public
            // field of the controller; otherwise GetField returns null and SetValue throws. Each
            // field gets a label at "<field>/Label".
            foreach (string field in new[] { "statusNoticeLabel", "townshopNotice", "blacksmithNotice", "itemshopNotice" }) controller.GetType().GetField(field).SetValue(controller, Make<UILabel>(camera, field + "/Label"));
        }

        /// <summary>A shop scene in its mode, with its BUY/SELL toggle, time left and home badges, run until its list shows.</summary>
        private static Shop_Controller ShopScene(string scene, Shop_Controller.ShopMode mode, ItemDetail_Setting.PanelType detail)
        {
            Transform camera = TownScreen(scene, detail);
            // Shop_Manager is added to the camera before the controller that follows.
            camera.gameObject.AddComponent<Shop_Manager>();
            Make<UILabel>(camera, "Top_Panel/Money_Tab/Label");
            Make<ShowMoneyAndDiamond>(camera, "Top_Panel/Money_Tab").type = 1;
            Make<Transform>(camera, "Item_Panel/ItemList/Cover");
            // A root Model_Spot object; the costume shop places its preview model under it.
            new GameObject("Model_Spot");
            TownRow("Prefabs/UI/CostumeItemSlot");
            // The toggle starts on BUY in the shop page; clicking it switches sides.
            Craft_Controller_Selector toggle = Make<Craft_Controller_Selector>(camera, "UI_Panel/Button_BUY");
            toggle.craft_page = Craft_Controller_Selector.Craft_Page.Shop;
            toggle.craft_select = Craft_Controller_Selector.Craft_Select.BUY;
            // The controller is added after every part it reads exists.
            Shop_Controller shop = camera.gameObject.AddComponent<Shop_Controller>();
            shop.shopMode = mode;
            shop.pvpShopTimer = Make<Global_Timer>(camera, "Timer");
            shop.pvpShopTimer.timeLabel = Make<UILabel>(camera, "Timer/Label");
            // An empty array, so the controller has no event buttons to lock.
            shop.eventButton = new Button_Home_Lock[0];
            shop.equipmentDetailPanel = DetailPanel(camera, "Equipment_Detail_Panel", detail);
            Badges(shop, camera);
            // Waits until the controller reports its item list filled, or fails after 300.
            Assert.True(Engine.RunUntil(() => shop.Get_FinishUpdateItemInList(), 300));
            return shop;
        }

        /// <summary>The rows of the screen's list that show an item.</summary>
        private static IEnumerable<Transform> Rows(string itemId)
        {
            Transform grid = GameObject.Find("Item_Panel/ItemList/Scroll_Panel/UIGrid").transform;
            // Rows are named with the item id after a final dash, so "-1000200" matches a row for
            // 1000200. "-11000200" would not match, because the character before the id there is
            // not a dash.
            return Enumerable.Range(0, grid.childCount).Select(grid.GetChild).Where(row => row.name.EndsWith("-" + itemId));
        }

        /// <summary>The row of the screen's list that shows an item, tapped.</summary>
        private static void Tap(string itemId)
        {
            // Single makes a missing row or two matching rows fail the test.
            Rows(itemId).Single().gameObject.SendMessage("OnClick");
        }

        private static ItemDetail_Setting EquipmentDetail
        {
            // The equipment detail panel TownScreen builds; shops and the blacksmith fill it when
            // a row is tapped.
            get { return GameObject.Find("UI Root/Camera/Inventory_Equipment_Detail_Panel").GetComponent<ItemDetail_Setting>(); }
        }

        private static void PopupOk()
        {
            // Presses OK on whatever the popup currently asks.
            GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>().okButton.gameObject.SendMessage("OnClick");
        }

        [Fact]
        public void NpcShopListsItsItemsSellsForGoldAndBuysBackUntilTheGoldRunsOut()
        {
            Start();
            // The server gives a greatsword before the Shop scene, which opens on the weapons of the gold shop.
            Give(1000500);
            Shop_Controller screen = ShopScene("Shop", Shop_Controller.ShopMode.normal, ItemDetail_Setting.PanelType.Shop);
            ShopSystem_Service shop = GameStart.Service<ShopSystem_Service>();
            Assert.True(shop.Get_FinishGetShop());
            // The gold shop is shop 1, and its list includes item 6000100.
            Assert.Equal(new[] { 1 }, shop.Get_CurrentShopIdList());
            Assert.Contains(shop.GetCurrentShopItemList(), x => x.getItemId() == 6000100);

            // The SELL side offers the greatsword for a quarter of its 800 gold, asks, and pays that.
            GameObject.Find("UI_Panel/Button_BUY").SendMessage("OnClick");
            Run();
            Tap("1000500");
            Assert.Equal("200", Text(EquipmentDetail, "Cost_Frame/Label"));
            screen.SelectBuyOrSellItem(EquipmentDetail);
            Assert.EndsWith(" for 200", PopupText());
            PopupOk();
            Run();
            // The sale pays 200 onto the starting 500, giving 700, and the bag is empty again.
            Assert.Equal("700", Me._gold);
            Assert.Empty(Me._inventoryItemList);

            // On the BUY side the staff's row shows its gold price, and its detail its two stats and price; ten cost more than the gold, one is bought, then a robe.
            GameObject.Find("UI_Panel/Button_BUY").SendMessage("OnClick");
            Run();
            Transform price = Rows("1000200").Single().Find("GoldIcon");
            Assert.True(price.gameObject.activeSelf);
            Assert.Equal("100", price.Find("price").GetComponent<UILabel>().text);
            Tap("1000200");
            // Two stat values and the cost, as the detail panel shows them.
            Assert.Equal(new[] { "5", "5", "100" }, new[] { "Header/Stat_Value_01", "Header/Stat_Value_02", "Cost_Frame/Label" }.Select(x => Text(EquipmentDetail, x)));
            // Ten staffs at 100 each come to 1000, more than the 700 held, so the buy is refused
            // before anything is sent.
            screen.SetItemAmount(10);
            screen.SelectBuyOrSellItem(EquipmentDetail);
            Assert.Equal(Notification_Popup_Message.CheckMessage("notEnoughGold"), PopupText());
            // Tapping the row again before the next buy; this time one staff costs 100, leaving
            // 600.
            Tap("1000200");
            screen.SelectBuyOrSellItem(EquipmentDetail);
            Run();
            Assert.True(shop.Get_FinishBuyItem());
            Assert.Equal("600", Me._gold);
            Assert.Contains(Me._inventoryItemList, x => x._item_id == "1000200");
            // Switches the list to the armor tab; the robe then takes 80 of the 600, leaving 520.
            screen.ChooseGetItemList("armor");
            Tap("2000200");
            screen.SelectBuyOrSellItem(EquipmentDetail);
            Run();
            Assert.Equal("520", Me._gold);
            Assert.Contains(Me._inventoryItemList, x => x._item_id == "2000200");
        }

        [Fact]
        public void PvpShopSellsForMedalsIntoTheGiftBox()
        {
            Start();
            // The PVP_Shop scene lists the medal shop's items with the time it has left.
            Shop_Controller screen = ShopScene("PVP_Shop", Shop_Controller.ShopMode.pvp, ItemDetail_Setting.PanelType.PVPShop);
            ShopSystem_Service shop = GameStart.Service<ShopSystem_Service>();
            // The medal shop is shop 5.
            Assert.Equal(5, shop.Get_CurrentShopId());
            // The timer label reads days, hours and minutes; the day part has two or more digits.
            Assert.Matches(@"^\d{2,}D : \d\dH : \d\dM$", GameObject.Find("UI Root/Camera/Timer/Label").GetComponent<UILabel>().text);
            Tap("3000100");
            Assert.Equal("5", Text(EquipmentDetail, "Cost_Frame/Label"));
            screen.SelectBuyOrSellItem(EquipmentDetail);
            // The new character holds no medals, so the 5-medal price is refused.
            Assert.Equal(Notification_Popup_Message.CheckMessage("notEnoughMedal"), PopupText());
            // medals won in PvP
            hero.Medal = 7;
            Me._pvpMedal = "7";
            Tap("3000100");
            screen.SelectBuyOrSellItem(EquipmentDetail);
            Run();
            Assert.Equal("2", Me._pvpMedal);
            // 7 less 5 leaves 2, and the bought item goes to the account's gift list, not the bag.
            Assert.Equal(3000100, Assert.Single(GameStart.Manager<UserDataManager>().GetCurrentUserData()._giftList).getItemId());
            // Its toggle turns to the SELL side, which lists the bag and not the medal stock.
            GameObject.Find("UI_Panel/Button_BUY").SendMessage("OnClick");
            Run();
            // The SELL side lists the bag, which holds no 3000100.
            Assert.Empty(Rows("3000100"));

            // Offline, its own stock: a spirit stone for its medals, refused with too few.
            Offline();
            screen = ShopScene("PVP_Shop", Shop_Controller.ShopMode.pvp, ItemDetail_Setting.PanelType.PVPShop);
            ItemDetail_Setting miscDetail = GameObject.Find("UI Root/Camera/Inventory_Misc_Detail_Panel").GetComponent<ItemDetail_Setting>();
            // 19 medals against a price of 20 is refused.
            Me._pvpMedal = "19";
            Tap("8008400");
            Assert.Equal("20", Text(miscDetail, "Cost_Frame/Label"));
            screen.SelectBuyOrSellItem(miscDetail);
            Assert.Equal(Notification_Popup_Message.CheckMessage("notEnoughMedal"), PopupText());
            // 25 less 20 leaves 5. Offline, the item goes straight to the inventory instead of the
            // gift list.
            Me._pvpMedal = "25";
            Tap("8008400");
            screen.SelectBuyOrSellItem(miscDetail);
            Run();
            Assert.Equal("5", Me._pvpMedal);
            Assert.Contains(Me._inventoryItemList, x => x._item_id == "8008400");
        }

        [Fact]
        public void CostumeShopSellsForGemsIntoTheGiftBox()
        {
            Start();
            // The costume shop's mage tab lists the robe at its gem price.
            Shop_Controller screen = ShopScene("Costume_Shop", Shop_Controller.ShopMode.costume, ItemDetail_Setting.PanelType.CostumeShop);
            ShopSystem_Service shop = GameStart.Service<ShopSystem_Service>();
            // The costume shop is shop 6.
            Assert.Equal(6, shop.Get_CurrentShopId());
            // the looks its preview shows: the mage's basic model and the mage in the robe
            foreach (string look in new[] { "Basic", "4000100" })
            {
                GameObject model = AssetBundles.AssetBundleManager.LoadAssetAsync("charactermalemage_model_bundle", look, typeof(GameObject)).GetAsset<GameObject>();
                if (model.GetComponent<Animation>() == null)
                {
                    model.AddComponent<Animation>();
                    Child<Transform>(model, "StatusEffectList");
                }
            }
            // Shows the mage tab; Run lets its list fill before the row is tapped.
            screen.ChooseCostumeByJob("Mage");
            Run();
            Tap("4000100");
            Run();
            // Tapping the robe places its preview model under Model_Spot.
            Assert.NotNull(GameObject.Find("Model_Spot/Model_malemage4000100"));
            Assert.Equal("10", Text(EquipmentDetail, "Cost_Frame/Label"));
            screen.SelectBuyOrSellItem(EquipmentDetail);
            Run();
            // The 10-gem price leaves 40 gems, and the costume goes to the gift list.
            Assert.Equal("40", GameStart.Manager<UserDataManager>().GetCurrentUserData()._gem);
            Assert.Equal(4000100, Assert.Single(GameStart.Manager<UserDataManager>().GetCurrentUserData()._giftList).getItemId());

            // Offline, its own stock: both costumes, one sold for its gems, refused with too few.
            Offline();
            screen = ShopScene("Costume_Shop", Shop_Controller.ShopMode.costume, ItemDetail_Setting.PanelType.CostumeShop);
            // Offline, the tab follows the character's own job.
            screen.ChooseCostumeByJob(Me._job);
            Run();
            Assert.Single(Rows("4900100"));
            Assert.Single(Rows("4900200"));
            UserData user = GameStart.Manager<UserDataManager>().GetCurrentUserData();
            // 29 gems against a price of 30 is refused; with 35 the buy leaves 5 and the costume
            // lands in the inventory.
            user._gem = "29";
            Tap("4900200");
            Assert.Equal("30", Text(EquipmentDetail, "Cost_Frame/Label"));
            screen.SelectBuyOrSellItem(EquipmentDetail);
            Assert.Equal(Notification_Popup_Message.CheckMessage("notEnoughDiamond"), PopupText());
            user._gem = "35";
            Tap("4900200");
            screen.SelectBuyOrSellItem(EquipmentDetail);
            Run();
            Assert.Equal("5", user._gem);
            Assert.Contains(Me._inventoryItemList, x => x._item_id == "4900200");
        }

        [Fact]
        public void HomeCashShopBuysAGemPackIntoTheGiftBoxAndCancelsAnUnpaidStorePack()
        {
            Start();
            // The home screen of Class_select: the item pack icon, its currency tabs, the gift box button and the popup.
            Transform camera = new GameObject("UI_Root").transform;
            Make<UILabel>(camera, "Camera/Message_Popup_Panel/Message_Label");
            Make<UIButton>(camera, "Camera/Message_Popup_Panel/OK_Button");
            Make<UIButton>(camera, "Camera/Message_Popup_Panel/Cancel_Button");
            PopupPanel_Setting popup = Make<PopupPanel_Setting>(camera, "Camera/Message_Popup_Panel");
            Transform home = Make<Transform>(camera, "Camera/Anchor/Home_Panel");
            GiftboxNotificationIcon inbox = Make<GiftboxNotificationIcon>(home, "Right_Anchor/Right_Panel/Button_Inbox");
            inbox.giftboxNoti = Make<UILabel>(inbox.transform, "Badge/Label");
            Make<UILabel>(home, "Left_Anchor/Top_Panel/Money_Tab/Label");
            Make<ShowMoneyAndDiamond>(home, "Left_Anchor/Top_Panel/Money_Tab").type = 1;
            UILabel gems = Make<UILabel>(home, "Left_Anchor/Top_Panel/Diamond_Tab/Label");
            Make<ShowMoneyAndDiamond>(home, "Left_Anchor/Top_Panel/Diamond_Tab").type = 0;
            Make<Transform>(home, "Left_Anchor/Left_Panel/ItemPackIcon/BannerSpecialShopButton");
            // The cash shop controller sits on the item pack icon, next to the banner button made
            // just before it.
            CashShop_Controller cashShop = Make<CashShop_Controller>(home, "Left_Anchor/Left_Panel/ItemPackIcon");
            Run();
            // Run before and after lets the controller start and then fetch the pack list.
            cashShop.Get_ItemPackList();
            Run();
            Assert.True(cashShop.GetFinishShop());
            // The pack list comes from shop 7.
            Assert.Equal(new[] { 7 }, GameStart.Service<ShopSystem_Service>().Get_CurrentShopIdList());

            // A gem-priced pack bought directly: the gem tab shows 40, the gift box badge counts
            // one and the popup shows the gift box success message.
            cashShop.BuyItemPack(new ShopItemPack(108, -1, -1, "gem", 10), 3);
            Run();
            Assert.Equal("40", gems.text);
            Assert.Equal("1", inbox.giftboxNoti.text);
            Assert.Equal(Notification_Popup_Message.CheckMessage("buySuccess_giftbox"), popup.messageLabel.text);

            // A cash-priced pack confirmed with OK fails, because this test has no store payment
            // to complete it.
            cashShop.PreBuyItemPack(new ShopItemPack(101, -1, -1, "cash", 99), 3);
            popup.okButton.gameObject.SendMessage("OnClick");
            Run();
            Assert.Equal(Notification_Popup_Message.CheckMessage("buyFail"), popup.messageLabel.text);
            // The failure leaves no purchase in progress, nothing reserved on the account, and the
            // status key empty. GetString returns "" for a missing key too, so either state
            // passes.
            Assert.False(cashShop.Get_IsBuyingCashItem());
            Assert.Empty(hero.Account.Reserved);
            Assert.Equal(string.Empty, PlayerPrefs.GetString("BuyItemPackWithCashProcess_Status"));
            // Still only the one gift from the gem pack.
            Assert.Single(hero.Account.Gifts);
        }

        /// <summary>
        /// Sums the amounts of every stack with the id, so stacks given separately add up; with no
        /// stack the sum is 0.
        /// </summary>
        private int Amount(string itemId)
        {
            return Me._inventoryItemList.Where(x => x._item_id == itemId).Sum(x => int.Parse(x._amount));
        }

        [Fact]
        public void MissingMaterialsBoughtWithGemsUntilTheGemsRunOut()
        {
            Start();
            ShopSystem_Service shop = GameStart.Service<ShopSystem_Service>();
            // Selects the material shop before buying from it.
            shop.SetMaterialShopId();
            // Five pieces in all leave 45 gems, with each material counted across its stacks.
            shop.sendBuyLackIngredientWithGem(new List<ItemAmount> { new ItemAmount(7000100, 3), new ItemAmount(7000200, 2) });
            Run();
            Assert.Equal("45", GameStart.Manager<UserDataManager>().GetCurrentUserData()._gem);
            Assert.Equal(3, Amount("7000100"));
            Assert.Equal(2, Amount("7000200"));
            // 46 pieces is more than the 45 gems left at the same rate, so the buy is refused and
            // the count stays at 2.
            shop.sendBuyLackIngredientWithGem(new List<ItemAmount> { new ItemAmount(7000200, 46) });
            Run();
            Assert.Equal(Notification_Popup_Message.CheckMessage("notEnoughGem"), PopupText());
            Assert.Equal(2, Amount("7000200"));
        }

        /// <summary>The material plate of the blacksmith and alchemy screens: the result icon and three material slots.</summary>
        private static void MaterialPlate(Transform camera)
        {
            // The plate's controller comes first; its icon and circle are built next, and
            // Craft_Controller_Material is added last, after all its parts exist.
            Transform plate = Make<Craft_Controller_Effect>(camera, "UI_Panel/CirclePlatePanel").transform;
            Make<UISprite>(plate, "ItemIcon");
            Make<UISprite>(plate, "Circle");
            // Three recipe slots, each with a sprite, a detail text, a frame label and an add
            // button.
            for (int i = 1; i <= 3; i++)
            {
                Make<UISprite>(plate, "Recipe" + i);
                Make<UILabel>(plate, "Recipe" + i + "/Detail_Panel" + i + "/Text");
                Make<UILabel>(plate, "Frame_Label_Recipe" + i + "/Label_Recipe");
                Make<UIButton>(plate, "Recipe" + i + "_add_button");
            }
            plate.gameObject.AddComponent<Craft_Controller_Material>();
        }

        /// <summary>The BlackSmith scene: the town screen with its CRAFT/REFINE toggle, material plate, a tool slot of each rarity with
        /// the success frame, and the cutscene camera; its controller started.</summary>
        private static Craft_Controller BlackSmithScene()
        {
            Transform camera = TownScreen("BlackSmith", ItemDetail_Setting.PanelType.Craft);
            MaterialPlate(camera);
            foreach (string button in new[] { "Button_MISC", "Button_ACC" }) Make<UIButton>(camera, button);
            Make<Transform>(camera, "Right_Panel");
            Make<Craft_Controller_Selector>(camera, "UI_Panel/Shop_Mode");
            // The tool picker, with a label and inner cover for each of the four tool ranks.
            Transform tools = Make<Blacksmith_Tools_Controller>(camera, "Percentage_Frame/Select_Item_Frame").transform;
            Make<Transform>(tools, "Green_Tick");
            foreach (string rank in new[] { "Common", "Uncommon", "Rare", "Legendary" })
            {
                Make<UILabel>(tools, "BS_Tool_" + rank + "/Item_Amount");
                Make<BoxCollider>(tools, "BS_Tool_" + rank + "/Inner_Cover");
            }
            foreach (string sprite in new[] { "SuccessFrame", "SuccessFrame/Add_Button", "SuccessFrame/Item_Sprite" }) Make<UISprite>(camera, "Percentage_Frame/" + sprite);
            Make<UILabel>(camera, "Percentage_Frame/SuccessFrame/Label_Percent");
            // The cutscene camera is a root object; its result panel and message label hang under
            // its own "UI Root".
            Transform cutscene = Make<Camera>("Camera_BlackSmith/Camera").transform;
            foreach (string sprite in new[] { "Craft_Refine_Result_Panel/CR_Result_Sprite", "Item_Frame", "Item_Frame/Item_Sprite" }) Make<UISprite>(cutscene, "UI Root/" + sprite);
            foreach (string label in new[] { "Craft_Refine_Result_Panel/CR_Header_Label", "Pop_Up_Message/Label" }) Make<UILabel>(cutscene, "UI Root/" + label);
            // A root object the crafted weapon is shown at.
            new GameObject("WeaponRotateSpot");
            // The manager and the controller share one object, and the controller is added last.
            GameObject function = new GameObject("CraftFunction");
            function.AddComponent<CraftAndRefine_Manager>();
            Craft_Controller smith = function.AddComponent<Craft_Controller>();
            smith.eventButton = new Button_Home_Lock[0];
            Badges(smith, camera);
            return smith;
        }

        [Fact]
        public void CraftWithABlacksmithToolThenRefineUseTheRecipesMaterialsAndGold()
        {
            Start("warrior");
            // In the BlackSmith scene the server gives a recipe, its materials, a hammer and more ore; the weapon tab lists the recipe.
            Craft_Controller smith = BlackSmithScene();
            Run();
            // Before Give, the weapon tab has nothing to craft.
            Assert.Empty(smith._itemList);
            // The recipe, three ore, two wood, a hammer, and a single ore in a separate entry:
            // four ore across two stacks.
            Give(8000100, 30000000 + 7000100, 20000000 + 7000200, 9000100, 7000100);
            // The weapon tab lists only the recipe, not its materials.
            smith.GET_ItemListFromInventory("weapon");
            Assert.Equal("8000100", Assert.Single(smith._itemList)._item_id);

            // The recipe row shows the greatsword; the detail's craft button forges it for the recipe's gold and materials.
            Tap("8000100");
            Assert.Equal(GameWordingUtility.Get_ItemLocalize("item_name_greatsword", "5"), Text(EquipmentDetail, "Header/ItemName"));
            // Starts the craft from the detail panel; the result panel later reads "CRAFT".
            smith.StartCraftItem(EquipmentDetail);
            Run();
            Assert.True(GameStart.Service<CraftSystem_Service>().Get_FinishCraftItem());
            Assert.True(Engine.RunUntil(() => GameObject.Find("Camera_BlackSmith/Camera/UI Root/Craft_Refine_Result_Panel/CR_Header_Label").GetComponent<UILabel>().text == "CRAFT", 600));
            // Ends the cutscene; the wait below lasts until the controller clears isFinishCraft.
            smith.CheckCraftScene();
            Assert.True(Engine.RunUntil(() => !smith.isFinishCraft, 600));
            // The craft takes 50 of the 500 gold, all the wood and the recipe, and three of the
            // four ore, leaving one.
            Assert.Equal("450", Me._gold);
            Assert.Equal(0, Amount("8000100") + Amount("7000200"));
            Assert.Equal(1, Amount("7000100"));
            // The client's greatsword count is one exactly when the server's inventory holds the
            // greatsword, so both sides must agree.
            Assert.Equal(hero.Inventory.Any(x => x.getItemId() == 1000500), Amount("1000500") == 1);

            // REFINE lists the worn sword first, each weapon with its recipe; the sword is refined with the common hammer.
            GameObject.Find("UI_Panel/Shop_Mode").SendMessage("OnClick");
            Run();
            // The worn sword heads the refine list.
            Assert.Equal("1000100", smith._itemList[0]._item_id);
            Tap("1000100");
            Assert.Equal("x1", GameObject.Find("BS_Tool_Common/Item_Amount").GetComponent<UILabel>().text);
            // Picks the common hammer as the refine tool; the success label then reads 70%.
            GameObject.Find("Percentage_Frame/Select_Item_Frame").GetComponent<Blacksmith_Tools_Controller>().BST_Click(null, string.Empty, string.Empty, GameObject.Find("BS_Tool_Common"));
            Assert.Equal("70%", GameObject.Find("SuccessFrame/Label_Percent").GetComponent<UILabel>().text);
            smith.StartCraftItem(EquipmentDetail);
            Run();
            Assert.True(GameStart.Service<CraftSystem_Service>().Get_FinishRefineItem());
            Assert.True(Engine.RunUntil(() => GameObject.Find("Camera_BlackSmith/Camera/UI Root/Craft_Refine_Result_Panel/CR_Header_Label").GetComponent<UILabel>().text == "REFINE", 600));
            smith.CheckCraftScene();
            Assert.True(Engine.RunUntil(() => !smith.isFinishCraft, 600));
            // The refine takes 30 gold, the last ore and the hammer.
            Assert.Equal("420", Me._gold);
            Assert.Equal(0, Amount("7000100") + Amount("9000100"));
            // the worn weapon (ids 1xxxxxx) is what the server's roll made it
            Assert.Equal(hero.Inventory.Single(x => x.isEquipStatus() && x.getItemId() / 1000000 == 1).getItemId().ToString(), Me._equipmentItemList.Single(x => x._item_id.StartsWith("1"))._item_id);
        }

        [Fact]
        public void AlchemyTurnsThreeSpheresIntoABetterOne()
        {
            Start();
            // The alchemy rules object is created on its own; Run lets it start before it is
            // asked.
            AlchemyAndFusion_Manager rules = new GameObject("AlchemyAndFusion_Manager").AddComponent<AlchemyAndFusion_Manager>();
            Run();
            // Recipe 303, taken from the client's craft list.
            CraftItem flameSphere = GameStart.Manager<CraftManager>()._list.Find(x => x._id == "303");
            // Without the spheres the check gives something other than "success"; three 5000100
            // spheres make it pass.
            Assert.NotEqual("success", rules.CanAlchemy(flameSphere));
            Give(30000000 + 5000100);
            Assert.Equal("success", rules.CanAlchemy(flameSphere));
            CraftSystem_Service craft = GameStart.Service<CraftSystem_Service>();
            // Sent straight to the service, without a scene; the alchemy takes 20 gold, leaving
            // 480, and turns the three spheres into one 5000200.
            craft.sendAlchemyItem("303", null, "alchemy");
            Run();
            Assert.True(craft.Get_FinishCraftItem());
            Assert.Equal("480", Me._gold);
            Assert.Equal(0, Amount("5000100"));
            Assert.Equal(1, Amount("5000200"));
        }

        /// <summary>The Alchemy scene: the town screen with its ALCHEMY/FUSION toggle, the four alchemy tabs, the material plate and the
        /// cutscene cameras; its controller run until the restoration recipes list.</summary>
        private static Alchemy_Controller AlchemyScene()
        {
            Transform camera = TownScreen("Alchemy", ItemDetail_Setting.PanelType.Alchemy);
            // The alchemy cutscene's result header, message label, rank label and sprites, under a
            // root camera path.
            foreach (string label in new[] { "Result_Panel/AL_Header_Label", "Pop_Up_Message/Label", "Item_Frame/Item_Rank" }) Make<UILabel>("Camera_Alchemy/2DCamera/UI Root/" + label);
            foreach (string sprite in new[] { "Result_Panel/AL_Result_Sprite", "Item_Frame", "Item_Frame/Item_Sprite" }) Make<UISprite>("Camera_Alchemy/2DCamera/UI Root/" + sprite);
            Make<UIButton>(camera, "Button_SPHERE");
            // The same four filter objects are shared by all four tabs.
            GameObject[] filters = Enumerable.Range(0, 4).Select(i => new GameObject("Filter" + i)).ToArray();
            string[] tabs = { "RESTORATION", "STATUS", "ELEMENT", "RESISTANCE" };
            for (int i = 0; i < tabs.Length; i++)
            {
                Craft_Controller_Tab tab = Make<Craft_Controller_Tab>(camera, "Button_" + tabs[i]);
                tab.gameObject.AddComponent<UIButton>();
                // The tabs are laid out 100 apart along x: 0, 100, 200, 300.
                tab.transform.localPosition = new Vector3(100 * i, 0, 0);
                // Each tab's type is "food_" plus its lower-cased name, for example
                // "food_restoration".
                tab.type = "food_" + tabs[i].ToLower();
                tab.isAlchemy = true;
                tab.Filter_Restoration = filters[0];
                tab.Filter_Status = filters[1];
                tab.Filter_Element = filters[2];
                tab.Filter_Resistance = filters[3];
            }
            MaterialPlate(camera);
            Craft_Controller_Selector mode = Make<Craft_Controller_Selector>(camera, "UI_Panel/Alchemy_MODE");
            mode.craft_page = Craft_Controller_Selector.Craft_Page.Alchemy;
            mode.craft_select = Craft_Controller_Selector.Craft_Select.ALCHEMY;
            // The toggle starts on ALCHEMY in the alchemy page, with its own food filter object.
            mode.makeFoodFilter = new GameObject("Filter");
            Make<Camera>("Camera_Fusion/CAM/M_camera/Fusion_Cam");
            Make<Animation>("Camera_Fusion/CAM");
            Make<Camera>("Camera_Alchemy/Camera");
            Make<Camera>("Camera_Alchemy/2DCamera");
            // The rules manager and the controller share one object, with the controller added
            // last.
            GameObject function = new GameObject("AlchemyFunction");
            function.AddComponent<AlchemyAndFusion_Manager>();
            Alchemy_Controller alchemy = function.AddComponent<Alchemy_Controller>();
            alchemy.eventButton = new Button_Home_Lock[0];
            Badges(alchemy, camera);
            // Waits for the controller's list to fill; the method name is used as spelled.
            Assert.True(Engine.RunUntil(() => alchemy.Get_FinsihUpdateCraftInList(), 300));
            return alchemy;
        }

        private static string Received
        {
            // The message the alchemy cutscene shows for what was received.
            get { return GameObject.Find("Camera_Alchemy/2DCamera/UI Root/Pop_Up_Message/Label").GetComponent<UILabel>().text; }
        }

        [Fact]
        public void AlchemyCooksARecipeOfEachTabAndFusesThreeFreeSpheresIntoTheNext()
        {
            Start();
            // The Alchemy scene opens on the restoration tab; each of its four tabs lists its recipe.
            Alchemy_Controller alchemy = AlchemyScene();
            // Restoration comes last, so the list ends on that tab, which holds the potion tapped
            // below.
            foreach (string[] tab in new[] { new[] { "STATUS", "6000200" }, new[] { "ELEMENT", "6000300" }, new[] { "RESISTANCE", "6000400" }, new[] { "RESTORATION", "6000100" } })
            {
                GameObject.Find("Button_" + tab[0]).SendMessage("OnClick");
                Run();
                Assert.True(alchemy.Get_FinsihUpdateCraftInList());
                Assert.Single(Rows(tab[1]));
            }

            // With two pieces of wood the potion's row is tapped and cooked.
            Give(20000000 + 7000200);
            Tap("6000100");
            alchemy.StartAlchemyItem();
            // Waits for the cook result, then checks the received message names one potion.
            Assert.True(Engine.RunUntil(() => GameObject.Find("Camera_Alchemy/2DCamera/UI Root/Result_Panel/AL_Header_Label").GetComponent<UILabel>().text == "COOK", 600));
            Assert.Equal(Localization.Get("label_youhavereceive") + " " + GameWordingUtility.Get_ItemLocalize("item_name_potion", "1"), Received);
            alchemy.CheckAlchemyScene();
            Assert.True(Engine.RunUntil(() => !alchemy.isFinishAlchemy, 600));
            Assert.Equal(1, Amount("6000100"));
            Assert.Equal(0, Amount("7000200"));
            // Cooking takes 10 gold and both wood, and gives one potion.
            Assert.Equal("490", Me._gold);

            // The player gets three fire spheres, turns the toggle to fusion, picks them on the list and presses fuse.
            Give(30000000 + 5000100);
            GameObject mode = GameObject.Find("UI_Panel/Alchemy_MODE");
            // Switches the toggle from ALCHEMY to FUSION.
            mode.SendMessage("OnClick");
            Run();
            Assert.Equal(Craft_Controller_Selector.Craft_Select.FUSION, mode.GetComponent<Craft_Controller_Selector>().craft_select);
            // Tapping the sphere's row picks the spheres for fusion before fuse is pressed.
            Tap("5000100");
            alchemy.StartAlchemyItem();
            Run();
            Assert.True(GameStart.Service<CraftSystem_Service>().Get_FinishCraftItem());
            Assert.Equal(0, Amount("5000100"));
            Assert.Equal(1, Amount("5000200"));
            // Fusion takes 20 more gold and turns three spheres into one 5000200.
            Assert.Equal("470", Me._gold);
            Assert.Equal(Localization.Get("label_youhavereceive") + " " + GameWordingUtility.Get_ItemLocalize("item_name_flame_sphere", "2"), Received);
        }

        [Fact]
        public void OfferingAStoneAndAMultiOfferingWithGemsRevealSpheres()
        {
            Start();
            Give(8008400);
            OfferingSystem_Service offering = GameStart.Service<OfferingSystem_Service>();
            // Offering the stone uses it up and yields one item whose id starts with 7.
            offering.sendOfferSphere("8008400", null);
            Run();
            Assert.Equal(0, Amount("8008400"));
            Assert.Equal(1, Me._inventoryItemList.Count(x => x._item_id.StartsWith("7")));

            Camera_Offering multi = new GameObject("Camera_Offering").AddComponent<Camera_Offering>();
            // Five result labels, one for each sphere of the multi offering.
            multi.resultLabelList = Enumerable.Range(0, 5).Select(i => new GameObject("Result" + i).AddComponent<UILabel>()).ToArray();
            Run();
            multi.OfferingWithDiamonds();
            // A longer fixed run of 200, for the offering with gems to finish.
            Engine.RunUntil(() => false, 200);
            // The offering takes 20 of the starting gems and yields five spheres, each label
            // naming either a spirit sphere or a god sphere.
            Assert.Equal("30", GameStart.Manager<UserDataManager>().GetCurrentUserData()._gem);
            Assert.Equal(5, multi.Get_OfferingSphereList().Count);
            Assert.All(multi.resultLabelList, label => Assert.Contains(label.text, new[] { GameWordingUtility.Get_ItemLocalize("item_name_spirit_sphere", "1"), GameWordingUtility.Get_ItemLocalize("item_name_god_sphere", "1") }));
            // Counts entries, not amounts: the one from the single offering plus five more.
            Assert.Equal(6, Me._inventoryItemList.Count(x => x._item_id.StartsWith("7")));
        }
    }
}
