/*
 * Boots the full game in each mode through GameStart. It checks that every table reached its
 * manager under Game_System_Manager, along with the connection, localization, story and legend
 * data. M fetches a manager from that root's children. The finally block unloads the first scene
 * so the next case starts from nothing.
 */
using com.pelroFen.chaosSphere.client;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PlayerTests
    {
        private static T M<T>(GameObject system) where T : Component
        {
            // Without the includeInactive flag, only active children are searched, unlike
            // GameStart.Manager.
            return system.GetComponentInChildren<T>();
        }

        /// <summary>The start in each mode: connected or offline, every table built into its manager, then Menu.</summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TheStartReachesMenuWithEveryTableLoaded(bool clientMode)
        {
            GameStart.Boot(clientMode);
            try
            {
                // the game keeps its connection in both modes
                Assert.True(NetworkManager.getSingleton().isConnected());
                GameObject system = GameObject.Find("Game_System_Manager");
                Assert.NotEmpty(M<PvPAiManager>(system)._list);
                Assert.NotEmpty(M<EventDataManager>(system)._list);
                Assert.NotEmpty(M<QuestManager>(system)._list);
                Assert.NotEmpty(M<RewardManager>(system)._list);
                Assert.NotEmpty(M<TreasureManager>(system)._list);
                Assert.NotEmpty(M<MonsterGroupManager>(system)._list);
                Assert.NotEmpty(M<DungeonManager>(system)._list);
                Assert.NotEmpty(M<StatusEffectManager>(system)._list);
                Assert.NotEmpty(M<ConditionManager>(system)._list);
                Assert.NotEmpty(M<ConditionManager>(system)._groupList);
                Assert.NotEmpty(M<CraftManager>(system)._list);
                Assert.NotEmpty(M<TalentManager>(system)._list);
                Assert.NotEmpty(M<SkillManager>(system)._list);
                Assert.NotEmpty(M<ItemManager>(system)._list);
                Assert.NotEmpty(M<ItemPackManager>(system)._list);
                Assert.NotEmpty(M<ShopManager>(system)._list);
                Assert.NotEmpty(system.GetComponent<CompleteProject.Monetize_Manager>().productList);
                // These checks sample one known entry instead of a whole table: a story scene id,
                // an English item name and the first legend's first learned skill.
                Assert.True(M<StoryManager>(system).HaveSceneId("0000_intro_belphegor_battle"));
                Assert.Equal("Great Sword", Localization.GetWithEngLanguage("item_name_greatsword"));
                CharacterManager characters = M<CharacterManager>(system);
                Assert.NotEmpty(characters._monsterList);
                Assert.Equal("2102011", characters.legendList[0]._learnSkillList[0]._id);
                // Only the offline mode reads the user and player tables.
                Assert.Equal(clientMode, M<UserDataManager>(system)._list.Count > 0);
                Assert.Equal(clientMode, characters._playerList.Count > 0);
            }
            finally
            {
                // Unloading in finally keeps a failed assert from leaving the game loaded for the
                // other test case.
                Player.FirstScene.Unload();
            }
        }
    }
}
