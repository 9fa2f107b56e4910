/*
 * Maps each SystemHandlerType value to a new instance of the matching handler class, with one
 * class per game subsystem such as account, battle, guild or chat. A call returns a fresh object
 * every time, so any sharing of handlers is up to whoever keeps the result. A type value with no
 * branch here gives null rather than an exception, so a new enum member needs its own branch or
 * callers will get null.
 */
using UnityEngine;

using com.pelroFen.chaosSphere.client.messageHandler.commonSystem;
using com.pelroFen.chaosSphere.client.messageHandler.fileContentSystem;
using com.pelroFen.chaosSphere.client.messageHandler.accountSystem;
using com.pelroFen.chaosSphere.client.messageHandler.characterSystem;
using com.pelroFen.chaosSphere.client.messageHandler.skillSystem;
using com.pelroFen.chaosSphere.client.messageHandler.dungeonSystem;
using com.pelroFen.chaosSphere.client.messageHandler.battleSystem;
using com.pelroFen.chaosSphere.client.messageHandler.inventorySystem;
using com.pelroFen.chaosSphere.client.messageHandler.equipmentSystem;
using com.pelroFen.chaosSphere.client.messageHandler.shopSystem;
using com.pelroFen.chaosSphere.client.messageHandler.questSystem;
using com.pelroFen.chaosSphere.client.messageHandler.achievementSystem;
using com.pelroFen.chaosSphere.client.messageHandler.craftItemSystem;
using com.pelroFen.chaosSphere.client.messageHandler.offeringSystem;
using com.pelroFen.chaosSphere.client.messageHandler.eventSystem;
using com.pelroFen.chaosSphere.client.messageHandler.giftSystem;
using com.pelroFen.chaosSphere.client.messageHandler.itemCodeSystem;
using com.pelroFen.chaosSphere.client.messageHandler.immortalBossSystem;
using com.pelroFen.chaosSphere.client.messageHandler.dailyLoginSystem;
using com.pelroFen.chaosSphere.client.messageHandler.pvpSystem;
using com.pelroFen.chaosSphere.client.messageHandler.friendSystem;
using com.pelroFen.chaosSphere.client.messageHandler.tournamentSystem;
using com.pelroFen.chaosSphere.client.messageHandler.cashShopSystem;
using com.pelroFen.chaosSphere.client.messageHandler.tutorialSystem;
using com.pelroFen.chaosSphere.client.messageHandler.guildSystem;
using com.pelroFen.chaosSphere.client.messageHandler.chatSystem;
using com.pelroFen.chaosSphere.client.messageHandler.voucherSystem;
using com.pelroFen.chaosSphere.client.messageHandler.notificationSystem;

namespace com.pelroFen.chaosSphere.client.messageHandler {
	/// <summary>
	/// Has no state; createSystemHandler is static and can be called without constructing the
	/// factory.
	/// </summary>
	public class SystemHandlerFactory{
		
		public SystemHandlerFactory() {
		}
		
		/// <summary>
		/// Compares the type with each known value in turn and returns on the first match. Each
		/// test is plain equality and each value appears once, so the order of the branches doesn't
		/// change the result. Example: NOTIFICATION_SYSTEM_HANDLER fails every earlier test and
		/// matches the last branch, which yields a new NotificationSystemHandler. Every class
		/// created here must derive from BaseSystemHandler for its return to compile.
		/// </summary>
		public static BaseSystemHandler createSystemHandler(SystemHandlerType handlerType) {
			if (SystemHandlerType.COMMON_SYSTEM_HANDLER == handlerType) {
				return new CommonSystemHandler();
			} else if (SystemHandlerType.FILE_CONTENT_SYSTEM_HANDLER == handlerType) {
				return new FileContentSystemHandler();
			} else if (SystemHandlerType.ACCOUNT_SYSTEM_HANDLER == handlerType) {
				return new AccountSystemHandler();
			} else if (SystemHandlerType.CHARACTER_SYSTEM_HANDLER == handlerType) {
				return new CharacterSystemHandler();
			} else if (SystemHandlerType.SKILL_SYSTEM_HANDLER == handlerType) {
				return new SkillSystemHandler();
			} else if (SystemHandlerType.DUNGEON_SYSTEM_HANDLER == handlerType) {
				return new DungeonSystemHandler();
			} else if (SystemHandlerType.BATTLE_SYSTEM_HANDLER == handlerType) {
				return new BattleSystemHandler();
			} else if (SystemHandlerType.INVENTORY_SYSTEM_HANDLER == handlerType) {
				return new InventorySystemHandler();
			} else if (SystemHandlerType.EQUIPMENT_SYSTEM_HANDLER == handlerType) {
				return new EquipmentSystemHandler();
			} else if (SystemHandlerType.SHOP_SYSTEM_HANDLER == handlerType) {
				return new ShopSystemHandler();
			} else if (SystemHandlerType.QUEST_SYSTEM_HANDLER == handlerType) {
				return new QuestSystemHandler();
			} else if (SystemHandlerType.ACHIEVEMENT_SYSTEM_HANDLER == handlerType) {
				return new AchievementSystemHandler();
			} else if (SystemHandlerType.CRAFT_ITEM_SYSTEM_HANDLER == handlerType) {
				return new CraftItemSystemHandler();
			} else if (SystemHandlerType.OFFERING_SYSTEM_HANDLER == handlerType) {
				return new OfferingSystemHandler();
			} else if (SystemHandlerType.EVENT_SYSTEM_HANDLER == handlerType) {
				return new EventSystemHandler();
			} else if (SystemHandlerType.GIFT_SYSTEM_HANDLER == handlerType) {
				return new GiftSystemHandler();
			} else if (SystemHandlerType.ITEM_CODE_SYSTEM_HANDLER == handlerType) {
				return new ItemCodeSystemHandler();
			} else if (SystemHandlerType.IMMORTAL_BOSS_SYSTEM_HANDLER == handlerType) {
				return new ImmortalBossSystemHandler();
			} else if (SystemHandlerType.DAILY_LOGIN_SYSTEM_HANDLER == handlerType) {
				return new DailyLoginSystemHandler();
			} else if (SystemHandlerType.PVP_SYSTEM_HANDLER == handlerType) {
				return new PvpSystemHandler();
			} else if (SystemHandlerType.FRIEND_SYSTEM_HANDLER == handlerType) {
				return new FriendSystemHandler();
			} else if (SystemHandlerType.TOURNAMENT_SYSTEM_HANDLER == handlerType) {
				return new TournamentSystemHandler();
			} else if (SystemHandlerType.CASH_SHOP_SYSTEM_HANDLER == handlerType) {
				return new CashShopSystemHandler();
			} else if (SystemHandlerType.TUTORIAL_SYSTEM_HANDLER == handlerType) {
				return new TutorialSystemHandler();
			} else if (SystemHandlerType.GUILD_SYSTEM_HANDLER == handlerType) {
				return new GuildSystemHandler();
			} else if (SystemHandlerType.CHAT_SYSTEM_HANDLER == handlerType) {
				return new ChatSystemHandler();
			} else if (SystemHandlerType.VOUCHER_SYSTEM_HANDLER == handlerType) {
				return new VoucherSystemHandler();
			} else if (SystemHandlerType.NOTIFICATION_SYSTEM_HANDLER == handlerType) {
				return new NotificationSystemHandler();
			} 
			
			// Reached for any value not listed above, so callers must check for null before using
			// the handler.
			return null;
		}
		
	}
}
