/*
 * Tests the character and monster model on a hand-built Game_System_Manager filled from the XML
 * tables in the test output. SystemManager resets the engine and adds one child per manager, named
 * after its type. It wires the status effect manager, then drains each table coroutine with Run so
 * all data is in place before a test reads it. Tests then feed characters in through the network
 * path, inventory changes, legend swaps or stat calculations. They check the resulting lists and
 * stat text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using com.pelroFen.chaosSphere.client;
using com.pelroFen.chaosSphere.client.messageHandler;
using com.pelroFen.chaosSphere.client.messageHandler.characterSystem;
using com.pelroFen.chaosSphere.client.messageHandler.commonSystem;
using com.pelroFen.chaosSphere.common.networkObject;
using Sfs2X;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ModelTests
    {
        /// <summary>
        /// Drains a coroutine synchronously. Whenever it yields another IEnumerator, that one runs
        /// to its end before the outer one continues, as a nested yield would in a coroutine. Any
        /// other yielded value is ignored, so nothing waits for frames or time.
        /// </summary>
        private static void Run(IEnumerator routine)
        {
            while (routine.MoveNext())
            {
                if (routine.Current is IEnumerator inner)
                {
                    Run(inner);
                }
            }
        }

        private static string Table(string name)
        {
            // For example, Table("Skill") reads Assets/Resources/Load_Resource_Skill.xml under the
            // test's base directory, so the tables must sit next to the test assembly.
            return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", "Load_Resource_" + name + ".xml"));
        }

        /// <summary>A status as the engine's serializer leaves a prefab's: every stat an empty text.</summary>
        private static Status BlankStatus()
        {
            Status status = new GameObject("Status").AddComponent<Status>();
            // GetFields without binding flags returns only public fields, so only public string
            // fields are blanked.
            foreach (FieldInfo field in typeof(Status).GetFields())
            {
                if (field.FieldType == typeof(string))
                {
                    field.SetValue(status, string.Empty);
                }
            }
            return status;
        }

        private static T Child<T>(GameObject root) where T : Component
        {
            // The child object is named after the component type, for example StatusManager. Every
            // manager hangs under one root, which is how the talent test later finds
            // LearnedTalentManager through characterManager.transform.parent.
            return SceneObjects.Child<T>(root, typeof(T).Name);
        }

        /// <summary>The first scene's Game_System_Manager with the managers the model reads, filled from the tables.</summary>
        private static CharacterManager SystemManager()
        {
            Engine.Reset();
            GameObject root = new GameObject("Game_System_Manager");
            StatusManager statusManager = Child<StatusManager>(root);
            StatusEffectManager statusEffectManager = Child<StatusEffectManager>(root);
            // The prototypes, the status manager link and an empty list are assigned before the
            // table is read, since nothing else in this setup assigns them.
            statusEffectManager._prototype = new GameObject("StatusEffect").AddComponent<StatusEffect>();
            statusEffectManager._prototype_status = BlankStatus();
            statusEffectManager.statusManager = statusManager;
            statusEffectManager._list = new List<StatusEffect>();
            InventoryManager inventoryManager = Child<InventoryManager>(root);
            inventoryManager._prototype = new GameObject("InventoryItem").AddComponent<InventoryItem>();
            TalentManager talentManager = Child<TalentManager>(root);
            SkillManager skillManager = Child<SkillManager>(root);
            ItemManager itemManager = Child<ItemManager>(root);
            // These two are created only so they exist under the root; no reference to them is
            // kept.
            Child<LearnedSkillManager>(root);
            Child<LearnedTalentManager>(root);
            CharacterManager characterManager = Child<CharacterManager>(root);
            // Each Run finishes before the next starts, so every earlier manager's list is already
            // full when a later table, ending with monsters, is read.
            Run(statusEffectManager.createAndAddToListWithXml(Table("StatusEffect")));
            Run(talentManager.createAndAddToListWithXml(Table("Talent")));
            Run(skillManager.createAndAddToListWithXml(Table("Skill")));
            Run(itemManager.createAndAddToListWithXml(Table("Item")));
            Run(characterManager.createAndAddMonsterCharacterToListWithXml(Table("Monster")));
            return characterManager;
        }

        [Fact]
        public void CharacterChosenAtLoginBecomesTheCurrentCharacterWithItsInventoryAndStats()
        {
            CharacterManager characterManager = SystemManager();
            characterManager.createAndAddPlayerCharacterToListWithDisplayCharacter(new List<DisplayCharacter> {
                new DisplayCharacter(1, "Aldo", "male", "warrior", 3, 1000100, 2000100, 0, 0),
                new DisplayCharacter(2, "Mira", "female", "mage", 1, 1000200, 2000200, 0, 0) });

            // The network manager talks to a PushServer set as SmartFox.Server. Connecting, one
            // engine step and Update bring it to a connected state before the listener is fetched.
            SmartFox.Server = new PushServer();
            PushServer server = (PushServer)SmartFox.Server;
            NetworkManager nwMgr = NetworkManager.getSingleton();
            nwMgr.initialize(true);
            ((CommonSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.COMMON_SYSTEM_HANDLER)).connect();
            Engine.Step();
            nwMgr.Update();
            CharacterSystemListener listener = (CharacterSystemListener)nwMgr.getSystemListener(SystemListenerType.CHARACTER_SYSTEM_LISTENER);
            // What CharacterSystem_Service.receiveChooseCharacterResult does with the reply.
            listener.setOnChooseCharacterRs(delegate (bool result, string description, FullCharacterData chooseCharacter, int power)
            {
                // FindIndex compares the reply's numeric id as text, so id 2 selects Mira at index
                // 1. The following edits then apply to that current character.
                characterManager.characterIndex = characterManager._playerList.FindIndex(x => x._id.Equals(chooseCharacter.getCharacterId().ToString()));
                characterManager.editPlayerCharacterWithCharacter(chooseCharacter);
                characterManager.editPlayerCharacterPower(power);
            });

            FullCharacterData sent = new FullCharacterData();
            sent.setCharacterId(2);
            sent.setName("Mira");
            sent.setLevel(4);
            sent.setJobLevel(2);
            sent.setGold(750);
            sent.setMaxInventorySlot(60);
            sent.setMaxBagSlot(3);
            sent.setFireSphereRate(120f);
            // The base status arguments feed the asserted stats: 640 becomes _hp, 3 _mp, 42
            // _atk_min and 17 _def. The _fire_chance of "120" comes from setFireSphereRate
            // instead.
            sent.setBaseStatus(new BaseStatus(640, 3, 42, 10f, 17, 5f, 150f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f));
            sent.setClearedStageIdList(new ArrayList { "1010000" });
            // By the asserts below, slots 11 and 14 end up in the equipment list, 12 among carried
            // items and 13 in the bag list, and slot 11 lists 14 in its extension slots.
            sent.setInventoryList(new ArrayList {
                new Inventory(11L, 1000200, "", 1, true, new ArrayList { 14L }),
                new Inventory(12L, 2000200, "", 1, false, new ArrayList()),
                new Inventory(13L, 6000100, "", 1, true, new ArrayList()),
                new Inventory(14L, 5000100, "", 1, true, new ArrayList()) });
            sent.setLearnedSkillList(new ArrayList { new LearnedSkill(22011, 1, new ArrayList { 20111 }) });
            sent.setActiveStatusEffectList(new ArrayList());
            sent.setQuestList(new ArrayList());
            SFSObject reply = SFSObject.NewInstance();
            reply.PutUtfString("result", "success");
            reply.PutUtfString("description", "");
            reply.PutClass("character", sent);
            reply.PutInt("power", 512);
            // The push is followed by one engine step and an Update before the asserts, the same
            // sequence used for the connect.
            server.PushExtensionResponse("chooseCharacterRs", reply);
            Engine.Step();
            nwMgr.Update();

            PlayerCharacter current = characterManager.GetCurrentPlayerCharacter();
            Assert.Equal("2", current._id);
            // Level, job level and gold come back as text; the power of 512 is the value the
            // callback passed to editPlayerCharacterPower.
            Assert.Equal(new[] { "4", "2", "750", "512" }, new[] { current._lv, current._lv_job, current._gold, current.characterPower.ToString() });
            Assert.Equal(new[] { "640", "3", "42", "17", "120" }, new[] { current._status._hp, current._status._mp, current._status._atk_min, current._status._def, current._status._fire_chance });
            Assert.True(characterManager.CheckClearStage("1010000"));
            // Worn weapon and the sphere set in it, carried armor, the bag in the bag slot.
            Assert.Equal(new[] { "11", "14" }, current._equipmentItemList.ConvertAll(x => x._slot_id));
            Assert.Equal(new List<string> { "14" }, current._equipmentItemList[0]._extension_SlotList);
            Assert.Equal("12", Assert.Single(current._inventoryItemList)._slot_id);
            Assert.Equal("13", Assert.Single(current._bagItemList)._slot_id);
            Assert.Equal("item_name_staff", characterManager.Get_EquipmentItemofCurrentCharacter("weapon")._name);
            // The single learned skill entry yields one learned skill and one learned talent, and
            // its usage count reads 1.
            Assert.Equal("2201011", Assert.Single(current._learnSkillList)._id);
            Assert.Equal("2010110", Assert.Single(current._learnTalentList)._id);
            Assert.Equal(1, Assert.Single(current._learnSkillCountList).getUsedCount());
        }

        [Fact]
        public void ChangedSlotsMoveBetweenCarriedWornAndBagAndEmptiedSlotsLeave()
        {
            CharacterManager characterManager = SystemManager();
            characterManager.createAndAddPlayerCharacterToListWithCharacterId("5");
            characterManager.editPlayerCharacterInventoryWithCharacterInventoryList(new ArrayList {
                new Inventory(1L, 1000100, "", 1, false, new ArrayList()),
                new Inventory(2L, 7000100, "", 3, false, new ArrayList()) }, true);

            // Equipping the sword, then using up the potions.
            characterManager.editPlayerCharacterInventoryWithChangedInventoryList(new ArrayList { new Inventory(1L, 1000100, "", 1, true, new ArrayList()) });
            // A zero amount removes the slot altogether instead of leaving an empty entry, which
            // is why the carried list ends empty.
            characterManager.editPlayerCharacterInventoryWithChangedInventoryList(new ArrayList { new Inventory(2L, 7000100, "", 0, false, new ArrayList()) });

            PlayerCharacter current = characterManager.GetCurrentPlayerCharacter();
            Assert.Empty(current._inventoryItemList);
            Assert.True(Assert.Single(current._equipmentItemList)._equipStatus);
            // Assert.Same shows that the weapon lookup returns the list's own entry, so a change
            // made through either reference reaches the same object.
            Assert.Same(current._equipmentItemList[0], characterManager.Get_EquipmentInvItemofCurrentCharacter("weapon"));
        }

        [Fact]
        public void TutorialLegendHeroStandsInForTheCurrentCharacterUntilSwappedBack()
        {
            CharacterManager characterManager = SystemManager();
            // The legend table Game_System_Manager writes inline.
            Run(characterManager.createAndAddLegendCharacterToListWithXml("<CHARACTER_LIST VERSION=\"1\"><CHARACTER ID=\"0\" NAME=\"Basilius\" LV=\"50\" LV_JOB=\"30\" JOB=\"Warrior\" GENDER=\"Legend\"><STATUS /><EQUIP_LIST><ITEM ID=\"\" /><ITEM ID=\"\" /></EQUIP_LIST></CHARACTER> </CHARACTER_LIST>"));
            characterManager.createAndAddPlayerCharacterToListWithCharacterId("7");
            // Swapping back while no legend is in place changes nothing, and player 7 stays
            // current.
            characterManager.SwapLegendCharacterWithCurrentCharacter(false);
            Assert.Equal("7", characterManager.GetCurrentPlayerCharacter()._id);

            characterManager.SwapLegendCharacterWithCurrentCharacter(true);
            Assert.Equal("Basilius", characterManager.GetCurrentPlayerCharacter()._name);
            Assert.True(characterManager.CheckIsSwapToLegend());
            // While swapped, the player is kept at index 1 of legendList, after the legend hero.
            Assert.Equal("7", characterManager.legendList[1]._id);

            characterManager.SwapLegendCharacterWithCurrentCharacter(false);
            Assert.Equal("7", characterManager.GetCurrentPlayerCharacter()._id);
            Assert.False(characterManager.CheckIsSwapToLegend());
        }

        [Fact]
        public void TableCharacterStatusIsItsBaseStatusWithTheLastingEffectsOfItsWornItemsAndTalents()
        {
            CharacterManager characterManager = SystemManager();
            Run(characterManager.createAndAddPlayerCharacterToListWithXml_WithWait(Table("Character")));
            LearnedTalentManager learnedTalentManager = characterManager.transform.parent.GetComponentInChildren<LearnedTalentManager>();
            PlayerCharacter aldo = characterManager._playerList[0];
            // Learned talents are built from their own table for this character's id and attached
            // by hand before the calculation.
            aldo._learnTalentList = learnedTalentManager.createListWithXml(Table("LearnedTalent"), aldo._id);
            // Setting characterIndex makes Aldo the current character that the calculation works
            // on.
            characterManager.characterIndex = 0;

            characterManager.CalculateStatusWithEquipment();

            // Sword (atk +5, def +5) and plate (def +5, max hp +50) are worn; the talent adds atk +5.
            Assert.Equal(new[] { "550", "30", "20" }, new[] { aldo._status._hp, aldo._status._atk_min, aldo._status._def });
            // A second run leaves atk_min at 30, so each calculation starts again from the base
            // status instead of stacking the bonuses twice.
            characterManager.CalculateStatusWithEquipment();
            Assert.Equal("30", aldo._status._atk_min);
        }

        [Fact]
        public void MonsterFromTheTableGetsItsStatsAttacksAndDrops()
        {
            CharacterManager characterManager = SystemManager();
            Monster_Stat_Calculate calculate = new GameObject("Monster").AddComponent<Monster_Stat_Calculate>();

            // The boss's stats land in the calculator's Stat_ fields as well as in the returned
            // character.
            MonsterCharacter boss = calculate.Monster_Calculate_BaseStat("4000301");

            Assert.Equal("stage_boss", boss._type);
            Assert.Equal(new[] { 900, 8, 60, 40, 4, 6 }, new[] { calculate.Stat_Hp, calculate.Stat_Defence, calculate.Stat_Exp, calculate.Stat_Gold, calculate.Speed_Min, calculate.Speed_Max });
            Assert.Equal("fire", calculate.Element);
            // Each drop reads as item id, amount and percent, in table order.
            Assert.Equal(new[] { "8000100:1:30", "5000100:1:50" }, boss._dropItemList.ConvertAll(x => x._item_id + ":" + x._amount + ":" + x._percent));

            // The offline PvP enemy (a level-10 mage) fights with its plain attack and its combo.
            characterManager.createAndAddPvPEnemyToListWithCharacter(new List<PvpCharacter> { GameTempDataUtility.ChoosePvPEnemy(2) });
            PlayerCharacter enemy = calculate.PvPEnemy_Calculate_BaseStat("99");
            Assert.Equal("Mage", enemy._job);
            Assert.Equal(new[] { 340, 3, 14, 0 }, new[] { calculate.Stat_Hp, calculate.Stat_Manapoint, calculate.Stat_Defence, calculate.Stat_Exp });
            // Skill slot 0 holds id 1 and slot 1 holds the learned skill 2201011, whose damage is
            // 40.
            Assert.Equal(new[] { "1", "2201011" }, Array.ConvertAll(calculate.Stat_Skill, x => x.id));
            Assert.Equal(40, calculate.Stat_Skill[1].damage);
        }
    }
}
