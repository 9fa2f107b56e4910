/*
 * Shows a loot result with the gold amount and a grid of item icons, and hides navigation buttons
 * depending on tutorial progress and dungeon id. SetItemList stores the items and destroys any old
 * icons; Show_ItemIcon then builds icons from the prototype, or reactivates them if they already
 * exist. Start must run before SetItemList, because it finds the gold label and the ItemManager.
 * Item atlases load in coroutines, while sprite names are set immediately.
 */
using UnityEngine;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;

public class ShowIconPanelController : MonoBehaviour {
	public Atlas_ItemIcon_Controller atlas_item_controller;
	public GameObject prototypeIcon;
	public GameObject iconParent;
	public GameObject buttonHome;
	public GameObject buttonRetry;
	public GameObject buttonNext;
	public GameObject buttonMap;
	/// <summary>
	/// Per-axis multiplier for each icon's scale; Vector3.zero means no scaling.
	/// </summary>
	public Vector3 modSize;

	//layout config
	public float startPosX;
	public float startPosY;
	public float gapX;
	public float gapY;
	/// <summary>
	/// The grid holds maxIconInRow × maxRow icons; icons with a higher index are not repositioned.
	/// </summary>
	public int maxIconInRow;
	public int maxRow;
	private ItemManager item_manager;
	private UILabel goldAmount;
	
	private List<ItemAmount> itemList;
	private List<GameObject> iconList;

	/// <summary>
	/// Resolves the ItemManager and the gold label by scene path once; both are needed by
	/// SetItemList and CreateItemIcon.
	/// </summary>
	private void Start(){
		item_manager=GameObject.Find("Game_System_Manager").GetComponentInChildren<ItemManager>();
		goldAmount = transform.Find("Loot_Panel/BG_Frame_outer/Gold/Gold_Amount").GetComponent<UILabel>();
	}

	/// <summary>
	/// Parses the player's tutorial progress string as an integer and hides retry, next and map
	/// while it is below the parsed threshold; a non-numeric progress string makes int.Parse throw.
	/// </summary>
	public void HideButtonForTutorial(){
		CharacterManager char_manager=GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
		if(int.Parse(char_manager.GetCurrentPlayerCharacter()._tutorialProgress)< int.Parse("03001")){
			buttonRetry.SetActive(false);
			buttonNext.SetActive(false);
			buttonMap.SetActive(false);
		}
	}

	/// <summary>
	/// Hides next and map when the current dungeon id starts with "2"; an empty dungeon id makes
	/// Substring throw.
	/// </summary>
	public void HideButtonForSpecialDungeon(){
		CharacterManager char_manager=GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
		if(char_manager.GetCurrentPlayerCharacter()._currentDungeon.Substring(0,1)=="2"){
			buttonNext.SetActive(false);
			buttonMap.SetActive(false);
		}
	}
	
	/// <summary>
	/// Emptying iconList here is what makes the next Show_ItemIcon build fresh icons.
	/// </summary>
	public void SetItemList(List<ItemAmount> newItemList,int gold){
		itemList=newItemList;
		goldAmount.text=gold.ToString();
		if(iconList!=null){
			for(int i=0;i<iconList.Count;i++){
				Destroy(iconList[i]);
			}
			iconList.Clear();
		}

	}
	
	public void Show_ItemIcon(){
		HideButtonForTutorial();
		HideButtonForSpecialDungeon();
		// Icons are built once per item list. Later calls just reactivate the existing ones;
		// SetItemList discards them so a new item list is built afresh.
		if(iconList==null || iconList.Count==0){
			iconList=new List<GameObject>();
			for(int i=0;i<itemList.Count;i++){
				iconList.Add(CreateItemIcon(itemList[i].getItemId().ToString(),itemList[i].getAmount().ToString(),i));
			}
		}
		else{
			for(int i=0;i<iconList.Count;i++){
				iconList[i].SetActive(true);
			}
		}
		
	}
	
	//game method
	private GameObject CreateItemIcon(string itemId,string amount,int index){
		// The prototype needs children named Monster_Icon, Detail_Panel/Text, Class_Icon, Amount
		// and Element_Frame, plus a UISprite on its root.
		GameObject childObj=NGUITools.AddChild(iconParent,prototypeIcon);
		UISprite itemSprite=childObj.transform.Find("Monster_Icon").GetComponent<UISprite>();
		UILabel itemName=childObj.transform.Find("Detail_Panel/Text").GetComponent<UILabel>();
		UISprite slotSprite=childObj.GetComponent<UISprite>();
		UISprite typeSprite=childObj.transform.Find("Class_Icon").GetComponent<UISprite>();
		UILabel amountLabel=childObj.transform.Find("Amount").GetComponent<UILabel>();
		
		if(modSize!=Vector3.zero){
			childObj.transform.localScale= new Vector3(childObj.transform.localScale.x*modSize.x,childObj.transform.localScale.y*modSize.y,childObj.transform.localScale.z*modSize.z);
		}
		
		// Matches by the item id string; if no item matches, the icon is still returned and kept
		// in the list, but it keeps the prototype's look and position.
		Item currentItem=item_manager._list.Find(x=>x._id.Equals(itemId));
		
		if(currentItem!=null){		
			StartCoroutine(atlas_item_controller.SelectItemIconAtlasFromAssetBundle(currentItem,(x)=>{
				itemSprite.atlas=x;
			}));
			itemSprite.spriteName=atlas_item_controller.SelectItemIconSpriteName(currentItem);
			slotSprite.spriteName=atlas_item_controller.Get_ItemSlotSpriteName(currentItem);
			typeSprite.spriteName=atlas_item_controller.Get_ItemTypeIconSpriteName(currentItem);
			childObj.name="Item_" + currentItem._name;
			itemName.text = string.Empty + GameWordingUtility.Get_ItemLocalize(currentItem._name,currentItem._lv);
			amountLabel.text="x "+amount;
			
			// Positioned only after the item is found, so index keeps its slot in the layout even
			// when earlier ids were missing.
			SetIconPosition(childObj,index);
			childObj.transform.Find("Element_Frame").gameObject.SetActive(false);
		}
		
		return childObj;
	}
	
	////////////////////////SETTER/////////////////////////
	private void SetIconPosition(GameObject currentIcon,int index){
		if(index<(maxIconInRow*maxRow)){
			currentIcon.transform.localPosition = new Vector3(startPosX + (index%(maxIconInRow) * gapX) ,startPosY - (  gapY * Mathf.FloorToInt(index/maxIconInRow) ),0);
		}
		
	}
	
	private void AddTempData(){
		for(int i=1;i<=20;i++){
			itemList.Add(new ItemAmount(int.Parse("800"+i.ToString("00")+"00"),UnityEngine.Random.Range(1,100)));
		}	
	}
}
