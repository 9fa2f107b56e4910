/*
 * Names each game-system listener kind, 0 to 27, covering the same feature areas as
 * SystemHandlerType under _LISTENER names.
 */
namespace com.pelroFen.chaosSphere.client.messageHandler
{
    public enum SystemListenerType
    {
        COMMON_SYSTEM_LISTENER = 0,
        FILE_CONTENT_SYSTEM_LISTENER = 1,
        ACCOUNT_SYSTEM_LISTENER = 2,
        CHARACTER_SYSTEM_LISTENER = 3,
        SKILL_SYSTEM_LISTENER = 4,
        DUNGEON_SYSTEM_LISTENER = 5,
        BATTLE_SYSTEM_LISTENER = 6,
        INVENTORY_SYSTEM_LISTENER = 7,
        EQUIPMENT_SYSTEM_LISTENER = 8,
        SHOP_SYSTEM_LISTENER = 9,
        QUEST_SYSTEM_LISTENER = 10,
        ACHIEVEMENT_SYSTEM_LISTENER = 11,
        CRAFT_ITEM_SYSTEM_LISTENER = 12,
        OFFERING_SYSTEM_LISTENER = 13,
        EVENT_SYSTEM_LISTENER = 14,
        GIFT_SYSTEM_LISTENER = 15,
        ITEM_CODE_SYSTEM_LISTENER = 16,
        IMMORTAL_BOSS_SYSTEM_LISTENER = 17,
        DAILY_LOGIN_SYSTEM_LISTENER = 18,
        PVP_SYSTEM_LISTENER = 19,
        FRIEND_SYSTEM_LISTENER = 20,
        TOURNAMENT_SYSTEM_LISTENER = 21,
        CASH_SHOP_SYSTEM_LISTENER = 22,
        TUTORIAL_SYSTEM_LISTENER = 23,
        /// <summary>
        /// NOTIFICATION takes 24 here, which moves GUILD, CHAT and VOUCHER up by one. For these
        /// four, only the names line up with SystemHandlerType, not the integers.
        /// </summary>
        NOTIFICATION_SYSTEM_LISTENER = 24,
        GUILD_SYSTEM_LISTENER = 25,
        CHAT_SYSTEM_LISTENER = 26,
        VOUCHER_SYSTEM_LISTENER = 27
    }
}
