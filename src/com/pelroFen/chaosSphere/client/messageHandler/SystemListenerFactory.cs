/*
 * Maps each SystemListenerType value to a new instance of the matching listener class, with one
 * class per game subsystem. Each new listener runs the BaseSystemListener constructor, which
 * fetches the NetworkManager singleton, so that singleton must be available before this factory is
 * used. A created listener receives nothing until the caller passes it a SmartFox connection
 * through registerEventListener. Values with no branch give null.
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
using com.pelroFen.chaosSphere.client.messageHandler.notificationSystem;
using com.pelroFen.chaosSphere.client.messageHandler.guildSystem;
using com.pelroFen.chaosSphere.client.messageHandler.chatSystem;
using com.pelroFen.chaosSphere.client.messageHandler.voucherSystem;


namespace com.pelroFen.chaosSphere.client.messageHandler {
	/// <summary>
	/// Has no state; createSystemListener is static and needs no factory instance.
	/// </summary>
	public class SystemListenerFactory{
		
		
		public SystemListenerFactory() {
		}
		
		
		/// <summary>
		/// Tests the value against each known type in turn and returns a new listener on the first
		/// match. The tests are plain equality, so the fact that notification comes before guild,
		/// chat and voucher here, unlike in SystemHandlerFactory, has no effect. Example:
		/// ACCOUNT_SYSTEM_LISTENER matches the third branch and returns a new
		/// AccountSystemListener, whose constructor is internal, so code in other assemblies
		/// obtains it through this method. Every class returned must derive from
		/// BaseSystemListener.
		/// </summary>
		public static BaseSystemListener createSystemListener(SystemListenerType listenerType) 
		{
			if (SystemListenerType.COMMON_SYSTEM_LISTENER == listenerType) {
				return new CommonSystemListener();
			} else if (SystemListenerType.FILE_CONTENT_SYSTEM_LISTENER == listenerType) {
				return new FileContentSystemListener();
			} else if (SystemListenerType.ACCOUNT_SYSTEM_LISTENER == listenerType) {
				return new AccountSystemListener();
			} else if (SystemListenerType.CHARACTER_SYSTEM_LISTENER == listenerType) {
				return new CharacterSystemListener();
			} else if (SystemListenerType.SKILL_SYSTEM_LISTENER == listenerType) {
				return new SkillSystemListener();
			} else if (SystemListenerType.DUNGEON_SYSTEM_LISTENER == listenerType) {
				return new DungeonSystemListener();
			} else if (SystemListenerType.BATTLE_SYSTEM_LISTENER == listenerType) {
				return new BattleSystemListener();
			} else if (SystemListenerType.INVENTORY_SYSTEM_LISTENER == listenerType) {
				return new InventorySystemListener();
			} else if (SystemListenerType.EQUIPMENT_SYSTEM_LISTENER == listenerType) {
				return new EquipmentSystemListener();
			} else if (SystemListenerType.SHOP_SYSTEM_LISTENER == listenerType) {
				return new ShopSystemListener();
			} else if (SystemListenerType.QUEST_SYSTEM_LISTENER == listenerType) {
				return new QuestSystemListener();
			} else if (SystemListenerType.ACHIEVEMENT_SYSTEM_LISTENER == listenerType) {
				return new AchievementSystemListener();
			} else if (SystemListenerType.CRAFT_ITEM_SYSTEM_LISTENER == listenerType) {
				return new CraftItemSystemListener();
			} else if (SystemListenerType.OFFERING_SYSTEM_LISTENER == listenerType) {
				return new OfferingSystemListener();
			} else if (SystemListenerType.EVENT_SYSTEM_LISTENER == listenerType) {
				return new EventSystemListener();
			} else if (SystemListenerType.GIFT_SYSTEM_LISTENER == listenerType) {
				return new GiftSystemListener();
			} else if (SystemListenerType.ITEM_CODE_SYSTEM_LISTENER == listenerType) {
				return new ItemCodeSystemListener();
			} else if (SystemListenerType.IMMORTAL_BOSS_SYSTEM_LISTENER == listenerType) {
				return new ImmortalBossSystemListener();
			} else if (SystemListenerType.DAILY_LOGIN_SYSTEM_LISTENER == listenerType) {
				return new DailyLoginSystemListener();
			} else if (SystemListenerType.PVP_SYSTEM_LISTENER == listenerType) {
				return new PvpSystemListener();
			} else if (SystemListenerType.FRIEND_SYSTEM_LISTENER == listenerType) {
				return new FriendSystemListener();
			} else if (SystemListenerType.TOURNAMENT_SYSTEM_LISTENER == listenerType) {
				return new TournamentSystemListener();
			} else if (SystemListenerType.CASH_SHOP_SYSTEM_LISTENER == listenerType) {
				return new CashShopSystemListener();
			} else if (SystemListenerType.TUTORIAL_SYSTEM_LISTENER == listenerType) {
				return new TutorialSystemListener();
			} else if (SystemListenerType.NOTIFICATION_SYSTEM_LISTENER == listenerType) {
				return new NotificationSystemListener();
			} else if (SystemListenerType.GUILD_SYSTEM_LISTENER == listenerType) {
				return new GuildSystemListener();
			} else if (SystemListenerType.CHAT_SYSTEM_LISTENER == listenerType) {
				return new ChatSystemListener();
			} else if (SystemListenerType.VOUCHER_SYSTEM_LISTENER == listenerType) {
				return new VoucherSystemListener();
			} 
			
			// Reached for any value without a branch; callers must check for null before calling
			// registerEventListener on the result.
			return null;
		}
		
	}
}
