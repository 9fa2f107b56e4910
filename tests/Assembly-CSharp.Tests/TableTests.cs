using System;
using System.Collections.Generic;
using System.Reflection;
using com.pelroFen.chaosSphere.common.networkObject;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The content tables in Assets/Resources, built by Game_System_Manager.Create_Resource as the
    /// first scene does, and read back the way their callers read them.
    /// </summary>
    public class TableTests
    {
        private static T Child<T>(GameObject root) where T : Component
        {
            GameObject child = new GameObject(typeof(T).Name);
            child.transform.parent = root.transform;
            return child.AddComponent<T>();
        }

        /// <summary>
        /// The first scene's Game_System_Manager: its own components, a child per manager, the
        /// inspector references set; then Create_Resource run on the frame loop.
        /// </summary>
        private static Game_System_Manager CreateResource(string mode, bool isSimulation)
        {
            Engine.Reset();
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetString("GAME_MODE", mode);
            GameObject root = new GameObject("Game_System_Manager");
            Game_System_Manager system = root.AddComponent<Game_System_Manager>();
            foreach (FieldInfo field in typeof(Game_System_Manager).GetFields())
            {
                if (!typeof(Component).IsAssignableFrom(field.FieldType))
                    continue;
                bool onRoot = field.FieldType == typeof(Load_Resource_Manager) || field.FieldType == typeof(Preload) || field.FieldType == typeof(CompleteProject.Monetize_Manager);
                Component component = onRoot ? root.AddComponent(field.FieldType) : new GameObject(field.FieldType.Name).AddComponent(field.FieldType);
                if (!onRoot)
                    component.transform.parent = root.transform;
                field.SetValue(system, component);
            }
            StatusManager statusManager = Child<StatusManager>(root);
            Child<UserDataManager>(root);
            Child<InventoryManager>(root)._prototype = new GameObject("InventoryItem").AddComponent<InventoryItem>();
            StatusEffectManager statusEffectManager = system.statusEffect_manager;
            statusEffectManager._prototype = new GameObject("StatusEffect").AddComponent<StatusEffect>();
            statusEffectManager._prototype_status = new GameObject("Status").AddComponent<Status>();
            statusEffectManager.statusManager = statusManager;
            statusEffectManager._list = new List<StatusEffect>();
            system.isSimulation = isSimulation;
            Engine.Step();
            system.StartCoroutine(system.Create_Resource());
            Assert.True(Engine.RunUntil(() => system.isFinishCreateResource, 1000));
            Engine.Step();
            return system;
        }

        [Theory]
        [InlineData("CLIENT", false)]
        [InlineData("SERVER", true)]
        public void CreateResourceFillsEveryManager(string mode, bool isSimulation)
        {
            Game_System_Manager system = CreateResource(mode, isSimulation);
            Assert.Equal(4, system.pvpai_manager._list.Count);
            Assert.Equal(4, system.eventData_manager._list.Count);
            Assert.Equal(3, system.quest_manager._list.Count);
            Assert.Equal(6, system.reward_manager._list.Count);
            Assert.Equal(4, system.treasure_manager._list.Count);
            Assert.Equal(4, system.monsterGroup_manager._list.Count);
            Assert.Equal(4, system.dungeon_manager._list.Count);
            Assert.Equal(7, system.statusEffect_manager._list.Count);
            Assert.Equal(16, system.condition_manager._list.Count);
            Assert.Equal(3, system.craft_manager._list.Count);
            Assert.Equal(8, system.talent_manager._list.Count);
            Assert.Equal(13, system.skill_manager._list.Count);
            Assert.Equal(18, system.item_manager._list.Count);
            Assert.Equal(4, system.character_manager._monsterList.Count);
            Assert.Equal(4, system.itemPack_manager._list.Count);
            Assert.Equal(4, system.shop_manager._list.Count);
            Assert.Equal(2, system.monetize_manager.productList.Count);
            Assert.True(system.story_manager.HaveSceneId("0000_intro_belphegor_battle"));
            Assert.Equal("Great Sword", Localization.GetWithEngLanguage("item_name_greatsword"));
            Assert.Equal("2102011", system.character_manager.legendList[0]._learnSkillList[0]._id);
            if (mode == "CLIENT")
            {
                // The offline player characters, with their learned skills, and the first scene left for Menu.
                Assert.Equal(2, system.character_manager._playerList.Count);
                Assert.Equal(2, system.character_manager._playerList[1]._learnSkillList.Count);
                Assert.Equal("Menu", SceneManager.GetActiveScene().name);
                Assert.True(system != null);
            }
            else
            {
                Assert.Empty(system.character_manager._playerList);
            }
        }

        [Fact]
        public void LoaderPrefersTheDownloadedCopyAndAnswersNullWhenAbsent()
        {
            Engine.Reset();
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetString("Load_Resource_Event", "<EVENT_LIST><EVENT ID=\"9\" TYPE=\"pvp\" /></EVENT_LIST>");
            Load_Resource_Manager loader = new GameObject("Loader").AddComponent<Load_Resource_Manager>();
            loader.StartCoroutine(loader.LoadResource("Load_Resource_Event"));
            loader.StartCoroutine(loader.LoadResource("Load_Resource_Item"));
            loader.StartCoroutine(loader.LoadResource("Load_Resource_Nothing"));
            loader.StartCoroutine(loader.LoadResource_TextAsset("Load_Resource_Localization"));
            Engine.Run(2);
            Assert.Contains("ID=\"9\"", loader.Get_XmlValue("Load_Resource_Event"));
            Assert.Contains("<ITEM_LIST>", loader.Get_XmlValue("Load_Resource_Item"));
            Assert.Equal("null", loader.Get_XmlValue("Load_Resource_Nothing"));
            Assert.StartsWith("KEY,ENGLISH,THAI", loader.Get_TextAsset("Load_Resource_Localization").text);
        }

        [Fact]
        public void ItemsShopsAndPacksReferToEachOther()
        {
            Game_System_Manager system = CreateResource("CLIENT", true);
            ItemManager items = system.item_manager;
            ShopManager shops = system.shop_manager;
            Item sword = items.Find_Item("1000500");
            Assert.Equal(new List<string> { "202", "203" }, sword._conditionList);
            Assert.Equal("0100020", sword._statusEffectList[0]);
            Assert.Null(items.Find_Item("1234567"));
            Assert.All(shops._list, shop => Assert.All(shop._itemList, Assert.NotNull));
            Assert.All(shops._list, shop => Assert.All(shop._itemPackList, Assert.NotNull));
            Assert.Equal(2, shops.Get_ShopIdWithItemId("7000100"));
            Assert.Equal(0, shops.Get_ShopIdWithShopIdAndItemId("1", "7000100"));
            Assert.Equal(3, shops.Get_ShopIdWithItemPackId("301"));
            Assert.Equal(5, shops.Get_ItemPackAmount(3, 201));
            Assert.Equal("2", shops.GetShopWithShopId(4)._level);
            Assert.True(shops.CheckHaveItemListInMaterialShop(new List<ItemAmount> { new ItemAmount(7000100, 3), new ItemAmount(8000100, 1) }));
            Assert.False(shops.CheckHaveItemListInMaterialShop(new List<ItemAmount> { new ItemAmount(1000100, 1) }));
            ItemPack monthly = system.itemPack_manager.SelectItemPackByIdAndPosition("301", "Home");
            Assert.Equal(3, monthly._itemInPackList.Count);
            Assert.Null(system.itemPack_manager.SelectItemPackByIdAndPosition("301", "Gold"));
        }

        [Fact]
        public void DungeonsLeadToMonstersAndTreasures()
        {
            Game_System_Manager system = CreateResource("CLIENT", true);
            Assert.Equal(new[] { "101", "201", "202" }, system.dungeon_manager.Get_DungeonListByType("story").ConvertAll(x => x._id));
            foreach (Dungeon dungeon in system.dungeon_manager._list)
            {
                foreach (Stage stage in dungeon._stage_list)
                {
                    Assert.StartsWith(dungeon._id, stage._id);
                    Assert.Equal(stage._id.Substring(0, 6), stage._groupId);
                    Assert.All(stage._treasure_id_list, id => Assert.Contains(system.treasure_manager._list, x => x._id == id));
                    foreach (SubStage subStage in stage._sub_stage_list)
                    {
                        Assert.Equal(subStage._monster_group_id_list.Count, subStage._monster_group_weight_list.Count);
                        foreach (string groupId in subStage._monster_group_id_list)
                        {
                            MonsterGroup group = system.monsterGroup_manager._list.Find(x => x._id == groupId);
                            Assert.All(group._monsterIdList, id => Assert.Contains(system.character_manager._monsterList, x => x._id == id));
                        }
                    }
                }
            }
            Treasure boss = system.treasure_manager._list.Find(x => x._type == "boss_treasure");
            Assert.Equal(new List<int> { 20, 30 }, boss._item_weight);
            Assert.All(boss._item_id, id => Assert.NotNull(system.item_manager.Find_Item(id)));
        }

        [Fact]
        public void SkillsTalentsAndBotActionsForEachJob()
        {
            Game_System_Manager system = CreateResource("CLIENT", true);
            foreach (string job in new[] { "warrior", "mage", "thief", "ranger" })
            {
                PvPAiCharacter bot = system.pvpai_manager._list.Find(x => x._job == job);
                PvPAiAction skillAction = bot.actionList.Find(x => x._type == "skill");
                Skill skill = system.skill_manager._list.Find(x => x._group_id == skillAction._id);
                Assert.NotNull(system.skill_manager._list.Find(x => x._skill_group_id == skill._next_lv_id));
                Assert.Equal("more-hp", skillAction._attributeList.Find(x => x._key == "successchancecondition")._conditionList[0]._key);
                Talent talent = system.talent_manager._list.Find(x => x._name == "talent_name_" + job + "_1" && x._level == "1");
                Assert.Equal("2", system.talent_manager._list.Find(x => x._talent_group_id == talent._next_lv_id)._level);
            }
        }

        [Fact]
        public void RecipesAreFoundThroughTheirConditionGroups()
        {
            Game_System_Manager system = CreateResource("CLIENT", true);
            ConditionManager conditions = system.condition_manager;
            CraftManager crafts = system.craft_manager;
            ConditionGroup recipeGroup = conditions.GetConditionGroupFromAllConditionGroupByTypeValueAmount("own_item", "8000100", "1", "op_and");
            CraftItem craft = crafts.GetCraftItemByConditionGroupId(recipeGroup._id);
            Assert.Equal("1000500", craft._result_item_id);
            // The recipe is consumed with the materials but is not shown as one.
            Assert.Equal(new[] { "8000100", "7000100", "7000200" }, conditions.Get_CraftMaterialByConditionGroupList(craft.craft_condition_list, true).ConvertAll(x => x._value));
            Assert.Equal(new[] { "7000100", "7000200" }, conditions.Get_CraftMaterialByConditionGroupList(craft.craft_condition_list, false).ConvertAll(x => x._value));
            ConditionGroup sphereGroup = conditions.GetConditionGroupFromAllConditionGroupByTypeValueAmount("own_item", "5000100", "3", "op_and");
            Assert.Equal("5000200", crafts.GetCraftItemByConditionGroupId(sphereGroup._id)._result_item_id);
            List<ConditionGroup> refineGroups = conditions.GetConditionGroupListFromAllConditionGroupByTypeValueListAmountList("own_item", new List<string> { "1000100", "7000100" }, "1", "op_and");
            Assert.Equal("302", crafts.GetCraftItemByConditionGroupList(refineGroups)._id);
            Assert.Null(conditions.GetConditionGroupListFromAllConditionGroupByTypeValueListAmountList("own_item", new List<string> { "6000100" }, "1", "op_and"));
            Assert.Equal("5", conditions.Get_RequireLevelOfItem(system.item_manager.Find_Item("1000500")._conditionList));
            Assert.Equal("weapon", conditions.Get_EquipTypeOfAbilitySphere(system.item_manager.Find_Item("5000100")._conditionList));
        }

        [Fact]
        public void ConditionGroupsAnswerSuccessOrTheUnmetCondition()
        {
            Game_System_Manager system = CreateResource("CLIENT", true);
            ConditionManager conditions = system.condition_manager;
            PlayerCharacter warrior = system.character_manager.GetCurrentPlayerCharacter();
            Assert.Equal("warrior", warrior._job);
            Assert.Equal("success", conditions.CheckAllConditionGroup(new List<string> { "201", "203", "212", "215" }));
            Assert.Equal("conditionNotMet:min_level", conditions.CheckAllConditionGroup(new List<string> { "201", "202" }));
            Assert.Equal("conditionNotMet:job", conditions.CheckAllConditionGroup(new List<string> { "204" }));
            Assert.Equal("conditionNotMet:complete_stage", conditions.CheckAllConditionGroup(system.dungeon_manager._list[1]._stage_list[3]._condition_id_list));
            Assert.Equal("conditionNotMet:own_item", conditions.CheckAllConditionGroup(system.craft_manager._list[0].craft_condition_list));
            Assert.Equal("conditionNotMet:equip_item_type", conditions.CheckAllConditionGroupWithEquipment(new List<string> { "212" }, "2000100"));
            warrior._lv = "5";
            warrior._clearStageList.Add("2010100");
            warrior._inventoryItemList.Find(x => x._item_id == "7000100")._amount = "1";
            Assert.Equal("success", conditions.CheckAllConditionGroup(new List<string> { "202", "207" }));
            Assert.Equal("conditionNotMet:own_item", conditions.CheckAllConditionGroup(new List<string> { "209" }));
            Assert.Equal("success", conditions.CheckAllConditionGroupWithEquipment(new List<string> { "212" }, "1000100"));
        }

        [Fact]
        public void QuestRewardEventAndStoryTables()
        {
            Game_System_Manager system = CreateResource("CLIENT", true);
            Quest quest = system.quest_manager._list.Find(x => x._id == "701");
            Reward reward = system.reward_manager._list.Find(x => x._type == "quest" && x._value == quest._id);
            Assert.Equal(new List<string> { "1000100", "2000100" }, reward._reward_item_id);
            Assert.NotNull(system.reward_manager._list.Find(x => x._type == "daily_login_2" && x._value == "2"));
            Assert.Equal("tournament", system.eventData_manager.Get_EventDataById("2")._type);
            StoryManager story = system.story_manager;
            story.CreateStoryObject("0101_before");
            Assert.True(story.CheckStoryFinish());
            Assert.True(Engine.RunUntil(() => !story.CheckStoryFinish(), 20));
            story.CreateStoryObject("9999_none");
            Assert.False(story.CheckStoryFinish());
        }
    }
}
