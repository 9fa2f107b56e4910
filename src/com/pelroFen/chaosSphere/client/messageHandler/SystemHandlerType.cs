/*
 * Names each game-system message handler kind with explicit values 0 to 27, one per feature area
 * such as account, battle, guild or chat.
 */
namespace com.pelroFen.chaosSphere.client.messageHandler
{
    public enum SystemHandlerType
    {
        COMMON_SYSTEM_HANDLER = 0,
        FILE_CONTENT_SYSTEM_HANDLER = 1,
        ACCOUNT_SYSTEM_HANDLER = 2,
        CHARACTER_SYSTEM_HANDLER = 3,
        SKILL_SYSTEM_HANDLER = 4,
        DUNGEON_SYSTEM_HANDLER = 5,
        BATTLE_SYSTEM_HANDLER = 6,
        INVENTORY_SYSTEM_HANDLER = 7,
        EQUIPMENT_SYSTEM_HANDLER = 8,
        SHOP_SYSTEM_HANDLER = 9,
        QUEST_SYSTEM_HANDLER = 10,
        ACHIEVEMENT_SYSTEM_HANDLER = 11,
        CRAFT_ITEM_SYSTEM_HANDLER = 12,
        OFFERING_SYSTEM_HANDLER = 13,
        EVENT_SYSTEM_HANDLER = 14,
        GIFT_SYSTEM_HANDLER = 15,
        ITEM_CODE_SYSTEM_HANDLER = 16,
        IMMORTAL_BOSS_SYSTEM_HANDLER = 17,
        DAILY_LOGIN_SYSTEM_HANDLER = 18,
        PVP_SYSTEM_HANDLER = 19,
        FRIEND_SYSTEM_HANDLER = 20,
        TOURNAMENT_SYSTEM_HANDLER = 21,
        CASH_SHOP_SYSTEM_HANDLER = 22,
        TUTORIAL_SYSTEM_HANDLER = 23,
        /// <summary>
        /// From here the values part from SystemListenerType. GUILD is 24 here but 25 there, and
        /// NOTIFICATION is 27 here but 24 there, so casting between the two enums does not keep the
        /// system.
        /// </summary>
        GUILD_SYSTEM_HANDLER = 24,
        CHAT_SYSTEM_HANDLER = 25,
        VOUCHER_SYSTEM_HANDLER = 26,
        NOTIFICATION_SYSTEM_HANDLER = 27
    }
}
