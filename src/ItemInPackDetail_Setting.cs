/*
 * Fills one row of a pack's contents list with an icon, a name with its amount, an optional
 * description and an optional info button. Set_ItemInPack stores the id, amount and callback, then
 * redraws the row. The redraw looks up the child widgets and the scene's icon controller once,
 * then reuses them on later calls. The ids "gold", "gem" and "energy" get fixed names; any other
 * id is looked up as an item.
 */
using UnityEngine;
using com.pelroFen.chaosSphere.common.networkObject;
using System.Collections.Generic;
/// <summary>
/// Item in pack detail setting.
/// </summary>
public class ItemInPackDetail_Setting : MonoBehaviour {
	
	Atlas_ItemIcon_Controller atlas_controller;
	
	UIButton infoButton;
	UISprite itemSprite;
	UILabel itemName;
	UILabel itemDesc;
	
	EventDelegate.Callback infoEvent = null;
	
	string currentItemId;
	string currentItemAmount;
	
	bool isGetcomponent;
	
	/// <summary>
	/// Picks the icon controller by scene: "Offering_Root" in the "Cash_Shop" scene, "DiamondShop"
	/// in any other scene. Sets isGetcomponent so the Find calls run only once per row.
	/// </summary>
	void GetAllComponent() {
		
		if(GameSceneUtility.GetCurrentSceneName() == "Cash_Shop") 
			atlas_controller = GameObject.Find("Offering_Root").GetComponent<Atlas_ItemIcon_Controller>();
		else atlas_controller = GameObject.Find("DiamondShop").GetComponent<Atlas_ItemIcon_Controller>();
		
		itemSprite = GetComponent<UISprite>();
		itemName = transform.Find("Name_Label").GetComponent<UILabel>();
		itemDesc = transform.Find("Desc_Label").GetComponent<UILabel>();
		
		infoButton = transform.Find("Info_Button").GetComponent<UIButton>();
		isGetcomponent = true;
	}
	
	void Set_ItemInPackDetail() {
		
		if(!isGetcomponent) GetAllComponent();
		
		// The button is hidden on every redraw, so a reused row never keeps an info button from
		// the item it showed before.
		infoButton.gameObject.SetActive(false);
		
		// The atlas is assigned when the coroutine calls back, which can be after the sprite name
		// below has already been set.
		StartCoroutine(atlas_controller.SelectChoiceIconAtlas(currentItemId,delegate(UIAtlas x) {
			itemSprite.atlas = x;
		}));
		itemSprite.spriteName = atlas_controller.SelectChoiceIconSpriteName(currentItemId);

		if(currentItemId ==  "gold"){
			itemName.text = Localization.Get("label_Gold") + " x" + currentItemAmount;
			itemDesc.text = string.Empty;
		}else if(currentItemId == "gem"){
			itemName.text = Localization.Get("label_Diamond") + " x" + currentItemAmount;
			itemDesc.text = string.Empty;
		}else if(currentItemId == "energy"){
			itemName.text = "Energy x" + currentItemAmount;
			itemDesc.text = string.Empty;
		}else {
			Item _item =  atlas_controller.Get_ItemWithItemId(currentItemId);
			
			if(_item != null) {
				itemName.text = GameWordingUtility.Get_ItemLocalize(_item._name,_item._lv) + " x" + currentItemAmount;
				itemDesc.text = GameWordingUtility.Get_NormalLocalize(_item._desc);
				
				// A description that still contains "_desc_" after localizing is treated as having
				// no text and is blanked.
				if(itemDesc.text.Contains("_desc_")) {
					itemDesc.text = string.Empty;
				}
				
				// The button appears only when a callback was given and the item is a weapon,
				// armor, accessory, costume or sphere.
				if(infoEvent != null && CheckType(_item._type)) {
					infoButton.gameObject.SetActive(true);
					Set_EventDelegate(infoButton, infoEvent);
				}
			}	
		}
	}
	
	bool CheckType(string type) {
		List<string> TypeList = new List<string>() {"weapon", "armor","accessory","costume","sphere"};
		
		if(TypeList.Contains(type)) return true;
		
		return false;
	}
	
	void Set_EventDelegate(UIButton newButton, EventDelegate.Callback newEvent) {
		// Clearing first means each click runs only the latest callback.
		newButton.onClick.Clear();
		EventDelegate.Add(newButton.onClick, newEvent);
	}
	
	public void Set_ItemInPack(string newRewardId, string newRewardAmount, EventDelegate.Callback newEvent = null) {
		currentItemId = newRewardId;
		currentItemAmount = newRewardAmount;
		infoEvent = newEvent;
		
		Set_ItemInPackDetail();
	}
	
}
