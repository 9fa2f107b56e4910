using System.Collections;
using com.pelroFen.chaosSphere.client;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class PlayerTests
    {
        private static int Rows<T>(GameObject system, System.Func<T, ICollection> list) where T : Component
        {
            return list(system.GetComponentInChildren<T>()).Count;
        }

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
                Assert.All(new[] {
                    Rows<ItemManager>(system, m => m._list), Rows<SkillManager>(system, m => m._list), Rows<TalentManager>(system, m => m._list),
                    Rows<ConditionManager>(system, m => m._list), Rows<ConditionManager>(system, m => m._groupList), Rows<CraftManager>(system, m => m._list),
                    Rows<DungeonManager>(system, m => m._list), Rows<MonsterGroupManager>(system, m => m._list), Rows<TreasureManager>(system, m => m._list),
                    Rows<QuestManager>(system, m => m._list), Rows<RewardManager>(system, m => m._list), Rows<EventDataManager>(system, m => m._list),
                    Rows<ShopManager>(system, m => m._list), Rows<ItemPackManager>(system, m => m._list), Rows<PvPAiManager>(system, m => m._list),
                    Rows<StatusEffectManager>(system, m => m._list), Rows<CharacterManager>(system, m => m._monsterList),
                    Rows<CharacterManager>(system, m => m.legendList) }, rows => Assert.True(rows > 0));
                Assert.Equal(clientMode, Rows<UserDataManager>(system, m => m._list) > 0);
                Assert.True(Localization.Exists("label_checking_content"));
            }
            finally
            {
                FirstScene.Unload();
            }
        }
    }
}
