/*
 * Builds the content tables from Assets/Resources into one object tree and checks how they refer
 * to each other. Tables resets the engine and clears PlayerPrefs, puts each manager on its own
 * child object, and fills it from the XML that Load_Resource_Manager returns. It drives every
 * loading coroutine to completion on the spot with Run. Tests fetch managers by type with M and
 * check lookups, cross-table ids and condition answers; one test instead drives the loader alone
 * through engine frames.
 */
using System;
using System.Collections;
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
        /// <summary>
        /// Names each child after its component type; M later finds a manager by type, not by this
        /// name.
        /// </summary>
        private static T Child<T>(GameObject root) where T : Component
        {
            GameObject child = new GameObject(typeof(T).Name);
            child.transform.parent = root.transform;
            return child.AddComponent<T>();
        }

        /// <summary>
        /// Runs a coroutine to its end without playing frames. Whenever it yields another
        /// IEnumerator, that one runs fully before the outer one continues; any other yielded
        /// value, such as null or a wait object, is skipped. For example, a routine that yields
        /// null and then an inner routine ends with the inner routine complete.
        /// </summary>
        private static void Run(IEnumerator routine)
        {
            while (routine.MoveNext())
            {
                if (routine.Current is IEnumerator inner)
                    Run(inner);
            }
        }

        /// <summary>
        /// The table managers under a Game_System_Manager object, each filled in Create_Resource's
        /// order from what Load_Resource_Manager reads, with the offline player characters.
        /// </summary>
        private static GameObject Tables()
        {
            Engine.Reset();
            // Clearing PlayerPrefs matters because the loader prefers a copy stored there over the
            // resource file, as the loader test shows.
            PlayerPrefs.DeleteAll();
            GameObject root = new GameObject("Game_System_Manager");
            Load_Resource_Manager loader = root.AddComponent<Load_Resource_Manager>();
            // Loads Load_Resource_ plus the given name synchronously and returns its text;
            // xml("Item") reads Load_Resource_Item.
            Func<string, string> xml = name =>
            {
                Run(loader.LoadResource("Load_Resource_" + name));
                return loader.Get_XmlValue("Load_Resource_" + name);
            };
            // The status effect manager gets its prototypes, status manager and empty list before
            // its table is loaded, which happens later, after the dungeon table.
            StatusEffectManager statusEffects = Child<StatusEffectManager>(root);
            statusEffects._prototype = new GameObject("StatusEffect").AddComponent<StatusEffect>();
            statusEffects._prototype_status = new GameObject("Status").AddComponent<Status>();
            statusEffects.statusManager = Child<StatusManager>(root);
            statusEffects._list = new List<StatusEffect>();
            // The inventory manager only needs its item prototype. The learned skill and talent
            // managers are added empty, with no table of their own.
            Child<InventoryManager>(root)._prototype = new GameObject("InventoryItem").AddComponent<InventoryItem>();
            Child<LearnedSkillManager>(root);
            Child<LearnedTalentManager>(root);
            Run(Child<PvPAiManager>(root).createCharacterAndAddToListWithXml(xml("PvPAi")));
            Run(Child<EventDataManager>(root).createAndAddToListWithXml(xml("Event")));
            Run(Child<QuestManager>(root).createAndAddToListWithXml(xml("Quest")));
            Run(Child<RewardManager>(root).createAndAddToListWithXml(xml("Reward")));
            Run(Child<TreasureManager>(root).createAndAddToListWithXml(xml("Treasure")));
            Run(Child<MonsterGroupManager>(root).createAndAddToListWithXml(xml("MonsterGroup")));
            Run(Child<DungeonManager>(root).createAndAddToListWithXml(xml("Dungeon")));
            Run(statusEffects.createAndAddToListWithXml(xml("StatusEffect")));
            ConditionManager conditions = Child<ConditionManager>(root);
            // Conditions are loaded before condition groups on the same manager.
            Run(conditions.createAndAddToListWithXml(xml("Condition")));
            Run(conditions.createConditionGroupAndAddToListWithXml(xml("ConditionGroup")));
            Run(Child<CraftManager>(root).createAndAddToListWithXml(xml("Craft")));
            Run(Child<TalentManager>(root).createAndAddToListWithXml(xml("Talent")));
            Run(Child<SkillManager>(root).createAndAddToListWithXml(xml("Skill")));
            Run(Child<ItemManager>(root).createAndAddToListWithXml(xml("Item")));
            CharacterManager characters = Child<CharacterManager>(root);
            // One CharacterManager holds both monsters and player characters, with monsters loaded
            // first.
            Run(characters.createAndAddMonsterCharacterToListWithXml(xml("Monster")));
            Run(characters.createAndAddPlayerCharacterToListWithXml_WithWait(xml("Character")));
            Run(Child<ItemPackManager>(root).createAndAddToListWithXml(xml("ItemPack")));
            Run(Child<ShopManager>(root).createAndAddToListWithXml(xml("Shop")));
            Run(Child<StoryManager>(root).CreateStoryAsset(xml("Story_All")));
            return root;
        }

        /// <summary>
        /// Returns the first component of that type on root or its children; with one manager per
        /// child, this is that manager.
        /// </summary>
        private static T M<T>(GameObject root) where T : Component
        {
            return root.GetComponentInChildren<T>();
        }

        /// <summary>
        /// A value stored in PlayerPrefs under a resource key is used instead of the resource file.
        /// A missing resource answers the four-letter string "null" rather than a null reference,
        /// and text assets are read through their own call. These coroutines are started on the
        /// component, so they advance through Engine.Run rather than Run.
        /// </summary>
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

        /// <summary>
        /// Every item and pack a shop lists must resolve, and lookups from item, pack or shop id
        /// must give the expected shop numbers and counts. A pack asked for at a position it is not
        /// offered in comes back null.
        /// </summary>
        [Fact]
        public void ItemsShopsAndPacksReferToEachOther()
        {
            GameObject system = Tables();
            ItemManager items = M<ItemManager>(system);
            ShopManager shops = M<ShopManager>(system);
            Item sword = items.Find_Item("1000500");
            Assert.Equal(new List<string> { "202", "203" }, sword._conditionList);
            Assert.Equal("100020", sword._statusEffectList[0]);
            Assert.Null(items.Find_Item("1234567"));
            Assert.All(shops._list, shop => Assert.All(shop._itemList, Assert.NotNull));
            Assert.All(shops._list, shop => Assert.All(shop._itemPackList, Assert.NotNull));
            Assert.Equal(2, shops.Get_ShopIdWithItemId("7000100"));
            Assert.Equal(0, shops.Get_ShopIdWithShopIdAndItemId("1", "7000100"));
            Assert.Equal(3, shops.Get_ShopIdWithItemPackId("301"));
            Assert.Equal(5, shops.Get_ItemPackAmount(3, 201));
            Assert.Equal("2", shops.GetShopWithShopId(4)._level);
            Assert.True(shops.CheckHaveItemListInMaterialShop(new List<ItemAmount> { new ItemAmount(7000100, 3), new ItemAmount(8000100, 1) }));
            // A list holding 1000100 is refused, so an item outside the material shop makes the
            // answer false.
            Assert.False(shops.CheckHaveItemListInMaterialShop(new List<ItemAmount> { new ItemAmount(1000100, 1) }));
            ItemPack monthly = M<ItemPackManager>(system).SelectItemPackByIdAndPosition("301", "Home");
            Assert.Equal(14, monthly._itemInPackList.Count);
            Assert.Null(M<ItemPackManager>(system).SelectItemPackByIdAndPosition("301", "Gold"));
        }

        /// <summary>
        /// Walks every dungeon's stages and sub-stages, checking that each id points at an existing
        /// treasure, monster group and monster.
        /// </summary>
        [Fact]
        public void DungeonsLeadToMonstersAndTreasures()
        {
            GameObject system = Tables();
            Assert.Equal(new[] { "101", "201", "202" }, M<DungeonManager>(system).Get_DungeonListByType("story").ConvertAll(x => x._id));
            foreach (Dungeon dungeon in M<DungeonManager>(system)._list)
            {
                foreach (Stage stage in dungeon._stage_list)
                {
                    Assert.StartsWith(dungeon._id, stage._id);
                    // Worked case: a stage id of 2010100 gives the group id 201010, its first six
                    // characters.
                    Assert.Equal(stage._id.Substring(0, 6), stage._groupId);
                    Assert.All(stage._treasure_id_list, id => Assert.Contains(M<TreasureManager>(system)._list, x => x._id == id));
                    foreach (SubStage subStage in stage._sub_stage_list)
                    {
                        // Group ids and weights are parallel lists, so their lengths must match.
                        Assert.Equal(subStage._monster_group_id_list.Count, subStage._monster_group_weight_list.Count);
                        foreach (string groupId in subStage._monster_group_id_list)
                        {
                            MonsterGroup group = M<MonsterGroupManager>(system)._list.Find(x => x._id == groupId);
                            Assert.All(group._monsterIdList, id => Assert.Contains(M<CharacterManager>(system)._monsterList, x => x._id == id));
                        }
                    }
                }
            }
            Treasure boss = M<TreasureManager>(system)._list.Find(x => x._type == "boss_treasure");
            Assert.Equal(new List<int> { 20, 30 }, boss._item_weight);
            Assert.All(boss._item_id, id => Assert.NotNull(M<ItemManager>(system).Find_Item(id)));
        }

        /// <summary>
        /// For each job, the bot's first attack action with an id other than "1" names a skill
        /// group, and that skill's next-level id must name another skill's group. The action's
        /// success-chance attribute must start with a more-hp condition. The job's first level-1
        /// talent must lead to a level-2 one.
        /// </summary>
        [Fact]
        public void SkillsTalentsAndBotActionsForEachJob()
        {
            GameObject system = Tables();
            foreach (string job in new[] { "warrior", "mage", "thief", "ranger" })
            {
                PvPAiCharacter bot = M<PvPAiManager>(system)._list.Find(x => x._job == job);
                PvPAiAction skillAction = bot.actionList.Find(x => x._type == "atk" && x._id != "1");
                Skill skill = M<SkillManager>(system)._list.Find(x => x._group_id == skillAction._id);
                Assert.NotNull(M<SkillManager>(system)._list.Find(x => x._skill_group_id == skill._next_lv_id));
                Assert.Equal("more-hp", skillAction._attributeList.Find(x => x._key == "successchancecondition")._conditionList[0]._key);
                Talent talent = M<TalentManager>(system)._list.Find(x => x._name == "talent_name_" + job + "_1" && x._level == "1");
                Assert.Equal("2", M<TalentManager>(system)._list.Find(x => x._talent_group_id == talent._next_lv_id)._level);
            }
        }

        /// <summary>
        /// Recipes are reached from ingredients: a condition group is looked up by type, item id,
        /// amount and operator, and the craft that uses it gives the result item. A list of item
        /// ids returns a list of groups, or null when nothing matches.
        /// </summary>
        [Fact]
        public void RecipesAreFoundThroughTheirConditionGroups()
        {
            GameObject system = Tables();
            ConditionManager conditions = M<ConditionManager>(system);
            CraftManager crafts = M<CraftManager>(system);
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
            // The same condition lists also give an item's required level and a sphere's equip
            // type.
            Assert.Equal("5", conditions.Get_RequireLevelOfItem(M<ItemManager>(system).Find_Item("1000500")._conditionList));
            Assert.Equal("weapon", conditions.Get_EquipTypeOfAbilitySphere(M<ItemManager>(system).Find_Item("5000100")._conditionList));
        }

        /// <summary>
        /// Checks return "success" or "conditionNotMet:" followed by the type of the failed
        /// condition. The warrior is then changed in place, to level 5 with a cleared stage and one
        /// unit of an item, so that groups that failed before now pass.
        /// </summary>
        [Fact]
        public void ConditionGroupsAnswerSuccessOrTheUnmetCondition()
        {
            GameObject system = Tables();
            ConditionManager conditions = M<ConditionManager>(system);
            // GetCurrentPlayerCharacter must return the warrior among the offline characters;
            // later checks read its level, stages and inventory.
            PlayerCharacter warrior = M<CharacterManager>(system).GetCurrentPlayerCharacter();
            Assert.Equal("warrior", warrior._job);
            Assert.Equal("success", conditions.CheckAllConditionGroup(new List<string> { "201", "203", "212", "215" }));
            Assert.Equal("conditionNotMet:min_level", conditions.CheckAllConditionGroup(new List<string> { "201", "202" }));
            Assert.Equal("conditionNotMet:job", conditions.CheckAllConditionGroup(new List<string> { "204" }));
            Assert.Equal("conditionNotMet:complete_stage", conditions.CheckAllConditionGroup(M<DungeonManager>(system)._list[1]._stage_list[3]._condition_id_list));
            Assert.Equal("conditionNotMet:own_item", conditions.CheckAllConditionGroup(M<CraftManager>(system)._list[0].craft_condition_list));
            // With equipment, the item id passed in is checked as well: 2000100 fails the
            // equip-type check, while 1000100 passes.
            Assert.Equal("conditionNotMet:equip_item_type", conditions.CheckAllConditionGroupWithEquipment(new List<string> { "212" }, "2000100"));
            warrior._lv = "5";
            warrior._clearStageList.Add("2010100");
            // Find must hit an existing inventory entry for 7000100, or setting the amount throws.
            warrior._inventoryItemList.Find(x => x._item_id == "7000100")._amount = "1";
            Assert.Equal("success", conditions.CheckAllConditionGroup(new List<string> { "202", "207" }));
            Assert.Equal("conditionNotMet:own_item", conditions.CheckAllConditionGroup(new List<string> { "209" }));
            Assert.Equal("success", conditions.CheckAllConditionGroupWithEquipment(new List<string> { "212" }, "1000100"));
        }

        /// <summary>
        /// A quest's reward is found by type quest with the quest id as its value. Right after a
        /// known story is created, the finish check reads true; it must turn false within a bound
        /// of 20 through Engine.RunUntil. An unknown story name leaves it false.
        /// </summary>
        [Fact]
        public void QuestRewardEventAndStoryTables()
        {
            GameObject system = Tables();
            Quest quest = M<QuestManager>(system)._list.Find(x => x._id == "701");
            Reward reward = M<RewardManager>(system)._list.Find(x => x._type == "quest" && x._value == quest._id);
            Assert.Equal(new List<string> { "1000100", "2000100" }, reward._reward_item_id);
            Assert.NotNull(M<RewardManager>(system)._list.Find(x => x._type == "daily_login_2" && x._value == "2"));
            Assert.Equal("tournament", M<EventDataManager>(system).Get_EventDataById("2")._type);
            StoryManager story = M<StoryManager>(system);
            story.CreateStoryObject("0101_before");
            Assert.True(story.CheckStoryFinish());
            Assert.True(Engine.RunUntil(() => !story.CheckStoryFinish(), 20));
            story.CreateStoryObject("9999_none");
            Assert.False(story.CheckStoryFinish());
        }
    }
}
