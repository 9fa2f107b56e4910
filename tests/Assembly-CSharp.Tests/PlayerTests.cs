using com.pelroFen.chaosSphere.client;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PlayerTests
    {
        private static T M<T>(GameObject system) where T : Component
        {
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
                Assert.Equal(!clientMode, NetworkManager.getSingleton().isConnected());
                GameObject system = GameObject.Find("Game_System_Manager");
                Assert.Equal(4, M<PvPAiManager>(system)._list.Count);
                Assert.Equal(4, M<EventDataManager>(system)._list.Count);
                Assert.Equal(3, M<QuestManager>(system)._list.Count);
                Assert.Equal(6, M<RewardManager>(system)._list.Count);
                Assert.Equal(4, M<TreasureManager>(system)._list.Count);
                Assert.Equal(4, M<MonsterGroupManager>(system)._list.Count);
                Assert.Equal(4, M<DungeonManager>(system)._list.Count);
                Assert.Equal(7, M<StatusEffectManager>(system)._list.Count);
                Assert.Equal(16, M<ConditionManager>(system)._list.Count);
                Assert.NotEmpty(M<ConditionManager>(system)._groupList);
                Assert.Equal(3, M<CraftManager>(system)._list.Count);
                Assert.Equal(8, M<TalentManager>(system)._list.Count);
                Assert.Equal(13, M<SkillManager>(system)._list.Count);
                Assert.Equal(18, M<ItemManager>(system)._list.Count);
                Assert.Equal(4, M<ItemPackManager>(system)._list.Count);
                Assert.Equal(4, M<ShopManager>(system)._list.Count);
                Assert.Equal(2, system.GetComponent<CompleteProject.Monetize_Manager>().productList.Count);
                Assert.True(M<StoryManager>(system).HaveSceneId("0000_intro_belphegor_battle"));
                Assert.Equal("Great Sword", Localization.GetWithEngLanguage("item_name_greatsword"));
                CharacterManager characters = M<CharacterManager>(system);
                Assert.Equal(4, characters._monsterList.Count);
                Assert.Equal("2102011", characters.legendList[0]._learnSkillList[0]._id);
                // Only the offline mode reads the user and player tables.
                Assert.Equal(clientMode ? 1 : 0, M<UserDataManager>(system)._list.Count);
                Assert.Equal(clientMode ? 2 : 0, characters._playerList.Count);
            }
            finally
            {
                Player.FirstScene.Unload();
            }
        }
    }
}
