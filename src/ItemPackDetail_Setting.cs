/*
 * Draws one shop pack card from a ShopItemPack: its name, an advert line, a price shown either in
 * cash or in gems, a slot frame, an icon and a buy button. SetPackItemWithShopItemPack stores the
 * pack and the buy callback and redraws the card. The pack's display data comes from the scene's
 * Atlas_ItemPackIcon_Controller, looked up by the pack id as a string. ShowItemInPack turns the
 * same pack's contents into parallel id and amount lists, passes them to ItemInPack_Controller,
 * and scales that panel open.
 */
using UnityEngine;
using com.pelroFen.chaosSphere.common.networkObject;
using System.Collections.Generic;

/// <summary>
/// Item pack detail setting.
/// </summary>
public class ItemPackDetail_Setting : MonoBehaviour {
	
	Atlas_ItemPackIcon_Controller atlas_controller;
	
	EventDelegate.Callback buyButtonEvent;
	
	UILabel packItemName;
	UILabel packItemPrice;
	UILabel packItemAd;
	
	UISprite packItemSprite;
	UISprite packItemFrame;
	UISprite packItemGem;
	UISprite packItemInnerFrame;
	
	UIButton buyButton;
	
	TweenColor tweenColor;
	
	ShopItemPack currentItemPack;
	
	bool isGetComponent;
	
	/// <summary>
	/// Runs once per card; the controller is found the same way by scene name as in the row setting
	/// script.
	/// </summary>
	void GetAllComponent() {
		isGetComponent = true;
		packItemName = transform.Find("ItemName").GetComponent<UILabel>();
		packItemPrice = transform.Find("BuyButton/price").GetComponent<UILabel>();
		packItemAd = transform.Find("Ad/Label").GetComponent<UILabel>();
		packItemSprite = transform.Find("ItemFrame/ItemSprite").GetComponent<UISprite>();
		packItemFrame = transform.Find("ItemFrame").GetComponent<UISprite>();
		packItemGem = transform.Find("BuyButton/Gem").GetComponent<UISprite>();
		packItemInnerFrame = transform.Find("BuyButton/inner_frame").GetComponent<UISprite>();
		buyButton = transform.Find("BuyButton").GetComponent<UIButton>();
		tweenColor = transform.Find("Ad/Label").GetComponent<TweenColor>();
		
		if(GameSceneUtility.GetCurrentSceneName() == "Cash_Shop") 
			atlas_controller = GameObject.Find("Offering_Root").GetComponent<Atlas_ItemPackIcon_Controller>();
		else atlas_controller = GameObject.Find("DiamondShop").GetComponent<Atlas_ItemPackIcon_Controller>();
	}
	
	void SetPackItemDetail() {
		
		if(!isGetComponent) GetAllComponent();
		
		ItemPack _pack = atlas_controller.Get_ItemPackWithId(currentItemPack.getItemPackId().ToString());
		packItemName.text = GameWordingUtility.Get_NormalLocalize(_pack._name);
		
		packItemAd.text = GameWordingUtility.Get_NormalLocalize(_pack._desc);
		// Resetting the colour to white before deciding on the tween means a card whose tween is
		// switched off does not keep a tinted colour.
		packItemAd.color = new Color(1,1,1,1);
		
		// An advert whose text contains '(' gets the colour tween; any other advert stays still.
		if(packItemAd.text.IndexOf('(') != -1) {
			tweenColor.enabled = true;	
		}
		else tweenColor.enabled = false;
		
		// A cash price of "0" means the pack is sold for gems: the gem icon is shown and the inner
		// frame is narrower (238 instead of 300).
		if(_pack._cashPrice != "0") {
			// The cash price is stored in hundredths, so "499" becomes 4.99 and shows as "4.99
			// USD".
			packItemPrice.text = SetPriceFormat( _pack._cashPrice)+ " USD";
			packItemGem.gameObject.SetActive(false);

			packItemInnerFrame.width = 300;
		}else {
			packItemPrice.text = _pack._gemPrice;
			packItemGem.gameObject.SetActive(true);

			packItemInnerFrame.width = 238;
		}
		
		packItemFrame.spriteName = atlas_controller.Get_ItemSlotSpriteName(_pack);
		
		packItemSprite.atlas = atlas_controller.SelectItemPackIconAtlas(_pack);
		packItemSprite.spriteName = atlas_controller.SelectItemPackSpriteName(_pack);
		
		// Resizes the sprite to its source size, so icons of different sizes draw at their native
		// size.
		packItemSprite.MakePixelPerfect();
		
		Set_EventDelegate(buyButton, buyButtonEvent);
	}
	
	
	/// <summary>
	/// An empty string gives 0; any other text must parse as a float, or float.Parse throws.
	/// </summary>
	float SetPriceFormat(string value) {
		float price = 0;
		
		if(value != string.Empty)
			price = (float.Parse(value)/100.0f);
		
		return price;
	}
	
	void Set_EventDelegate(UIButton newButton, EventDelegate.Callback newEvent) {
		// Each existing entry is cleared in place, then the new callback is appended.
		for (int i=0; i<newButton.onClick.Count; i++) {
			newButton.onClick[i].Clear();
		}
		EventDelegate.Add(newButton.onClick, newEvent);
	}
	
	public void SetPackItemWithShopItemPack(ShopItemPack newItemPack, EventDelegate.Callback newEvent) {
		currentItemPack = newItemPack;
		buyButtonEvent = newEvent;
		SetPackItemDetail();
	}
	
	/// <summary>
	/// Shows the item in pack.
	/// </summary>
	public void ShowItemInPack() {
		ItemInPack_Controller itemInPackController;
		
		// In "Cash_Shop" the panel is found by a fixed scene path; in any other scene it is a
		// child of the icon controller's object.
		if(GameSceneUtility.GetCurrentSceneName() == "Cash_Shop") 
			itemInPackController =GameObject.Find("UI Root/Camera/UI_Panel/Cash_Shop/Cash_Tab_Panel/ItemInPack_Panel").GetComponent<ItemInPack_Controller>();
		else itemInPackController = atlas_controller.transform.Find("ItemInPack_Panel").GetComponent<ItemInPack_Controller>();
		ItemPack _pack = atlas_controller.Get_ItemPackWithId(currentItemPack.getItemPackId().ToString());
		
		List<string> _currentItemIdList = new List<string>();
		List<string> _currentItemAmount = new List<string>();
			
		for (int i=0; i<_pack._itemInPackList.Count; i++) {
			// For each entry, a positive gem amount comes first, then a positive gold amount, and
			// otherwise the item id and amount. Both amount fields must hold integer text, because
			// int.Parse throws otherwise.
			if(int.Parse(_pack._itemInPackList[i]._gemReceive)>0){
				_currentItemIdList.Add("gem");
				_currentItemAmount.Add(_pack._itemInPackList[i]._gemReceive);
			}
			else if(int.Parse(_pack._itemInPackList[i]._goldReceive)>0){
				_currentItemIdList.Add("gold");
				_currentItemAmount.Add(_pack._itemInPackList[i]._goldReceive);
			}else {
				_currentItemIdList.Add(_pack._itemInPackList[i]._itemId);
				_currentItemAmount.Add(_pack._itemInPackList[i]._itemAmount);
			}

		}
		
		itemInPackController.Set_ItemInPackList(_currentItemIdList,_currentItemAmount);
		// Scales the panel to full size over 0.05 seconds to open it.
		TweenScale.Begin(itemInPackController.gameObject,0.05f,Vector3.one);
	}
}
