/*
 * Opens an item's detail view on click: if the item is found, the misc setting or the equipment
 * setting fills itself from itemId and is moved to its parent's origin.
 */
using UnityEngine;

public class ShowItemDetail : MonoBehaviour {
	public ItemDetail_Setting equipDetailSetting;
	public ItemDetail_Setting miscDetailSetting;
	public string itemId;
	
	private ItemManager item_manager;
	private bool isClick;
	
	/// <summary>
	/// isClick is raised and lowered inside ShowItem, so a click is ignored only while one is being
	/// handled.
	/// </summary>
	void OnClick(){
		if(!isClick){
			ShowItem();
		}
	}
	
	private void ShowItem(){
		isClick = true;
		if(item_manager==null){
			item_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<ItemManager>();	
		}		
		Item currentItem = item_manager.Find_Item(itemId);
		if(currentItem!=null){
			if(IsMiscItem(currentItem)){
				miscDetailSetting.Set_ItemDetailWithItemId(itemId);
				miscDetailSetting.transform.localPosition=new Vector3(0,0,0);
			}
			else{
				equipDetailSetting.Set_ItemDetailWithItemId(itemId);
				equipDetailSetting.transform.localPosition=new Vector3(0,0,0);
			}
		}	
		isClick = false;
	}	
	
	/// <summary>
	/// Compares case-insensitively; any type other than weapon, armor, accessory, costume or sphere
	/// counts as misc.
	/// </summary>
	private bool IsMiscItem(Item checkItem){
		return (checkItem._type.ToLower()!="weapon" && checkItem._type.ToLower()!="armor" && checkItem._type.ToLower()!="accessory" && checkItem._type.ToLower()!="costume" && checkItem._type.ToLower()!="sphere");
	}	
}
