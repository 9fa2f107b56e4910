/*
 * Fills one trade-reward row from a shop item: its icon, frame, localized name, remaining stock
 * and the ingredient slots it costs. Init must supply the atlas controller before
 * SetTradeItemWithShopItem, because every lookup goes through it. The reward icon's atlas loads in
 * a coroutine that assigns it when ready, while its sprite name is set at once. A second coroutine
 * fills ingredient slots one by one and then hides unused slots. Both buttons have their click
 * lists replaced with the stored callbacks.
 */
using UnityEngine;
using System.Collections;

public class CollabEventShop_TradeRewardDetail_Setting : MonoBehaviour {

	public UILabel itemNameText;
	public UILabel itemAmountText;
	public UISprite itemSprite;
	public UISprite itemFrameSprite;

	public UIButton tradeButton;
	public UIButton showItemDetailButton;

	public UILabel[] exchangeItemUseAmountTextList;
	public UISprite[] exchangeItemUseSpriteList;
	
	private Atlas_ItemIcon_Controller atlas_controller;

	private EventDelegate.Callback tradeButtonEvent;
	private EventDelegate.Callback showItemButtonEvent;

	private com.pelroFen.chaosSphere.common.networkObject.ShopItem tradeRewardItem;
	/// <summary>
	/// Multiplier shown after the item name; it is not the remaining stock.
	/// </summary>
	private int exchangeItemAmount;

	public void Init(Atlas_ItemIcon_Controller newAtlasController) {
		atlas_controller = newAtlasController;
	}
	
	public void SetTradeItemWithShopItem(com.pelroFen.chaosSphere.common.networkObject.ShopItem newItem, int newExchangeItemAmount, EventDelegate.Callback newTradeEvent, EventDelegate.Callback newShowEvent) {
		
		tradeRewardItem = newItem;
		exchangeItemAmount = newExchangeItemAmount;

		tradeButtonEvent = newTradeEvent;
		showItemButtonEvent = newShowEvent;

		SetTradeItemDetail();
	}

	private void SetTradeItemDetail() {
		Item tempFindItem = atlas_controller.Get_ItemWithItemId( tradeRewardItem.getItemId().ToString() );
	
		StartCoroutine( atlas_controller.SelectItemIconAtlasFromAssetBundle( tempFindItem, delegate(UIAtlas x) {
			itemSprite.atlas = x;
		}) );
		
		itemSprite.spriteName = atlas_controller.SelectItemIconSpriteName( tempFindItem );
		itemFrameSprite.spriteName = atlas_controller.Get_ItemSlotSpriteName( tempFindItem );
		
		itemNameText.text = GameWordingUtility.Get_ItemLocalize(tempFindItem._name, tempFindItem._lv);
		
		// For example, 3 turns "Name" into "Name x3"; 1 or less leaves the name unchanged.
		if(exchangeItemAmount > 1) {
			itemNameText.text = itemNameText.text + " x" + exchangeItemAmount;
		}
		
		// A remaining amount of -1 shows an empty label; any other value, 0 included, is shown as
		// a localized "left" count.
		if(tradeRewardItem.getRemainingAmount() == -1) {
			itemAmountText.text = string.Empty;
		} else {
			itemAmountText.text = GameWordingUtility.Get_NormalLocalize( "label_amountLeft" ) + " " + tradeRewardItem.getRemainingAmount();
		}
		
		StartCoroutine(SetExchangeItem());

		// Clearing before adding keeps a reused row from firing the previous item's callbacks.
		tradeButton.onClick.Clear();
		EventDelegate.Add(tradeButton.onClick, tradeButtonEvent);
		
		showItemDetailButton.onClick.Clear();
		EventDelegate.Add(showItemDetailButton.onClick, showItemButtonEvent);
	}
	
	private IEnumerator SetExchangeItem() {
		System.Collections.ArrayList exchangeItemList = tradeRewardItem.getExchangeItemList();
		
		// Assumes both slot arrays hold at least as many entries as the exchange list, or indexing
		// throws.
		for(int i = 0; i < exchangeItemList.Count; ++i) {
			
			com.pelroFen.chaosSphere.common.networkObject.ItemAmount tempExchangeItem = (com.pelroFen.chaosSphere.common.networkObject.ItemAmount) exchangeItemList[i];
			Item findItem = atlas_controller.Get_ItemWithItemId( tempExchangeItem.getItemId().ToString() );
			
			// The loop waits for this atlas load to finish before setting the sprite name and
			// moving to the next slot.
			yield return StartCoroutine( atlas_controller.SelectItemIconAtlasFromAssetBundle( findItem, delegate(UIAtlas x) {
				exchangeItemUseSpriteList[i].atlas = x;
			}) );
			
			exchangeItemUseSpriteList[i].spriteName = atlas_controller.SelectItemIconSpriteName( findItem );
			// Shows the cost as, for example, "x5" for five units of this ingredient.
			exchangeItemUseAmountTextList[i].text = "x" + tempExchangeItem.getAmount();
			exchangeItemUseSpriteList[i].gameObject.SetActive(true);
		}
		
		// 남은 재료 슬롯 비활성
		for(int i = exchangeItemList.Count; i < exchangeItemUseSpriteList.Length; ++i) {
			exchangeItemUseSpriteList[i].gameObject.SetActive(false);
		}
	}
}
