/*
 * Drives a Unity panel for a special-dungeon event. It shows how many trade items the player
 * holds, sends one of them to the shop service for a random exchange, and plays a reveal animation
 * when the result arrives. SelectDungeonType looks up the service and manager references by scene
 * path, so it must run before the trade and dungeon-entry handlers that use them. The shop's level
 * picks the view: "2" updates the trade button count and "3" fills in the event name and end date.
 * The isReady flag makes button handlers do nothing while the TradeItem or ResetUI coroutines are
 * animating.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Special_Dungeon_TradeItem : MonoBehaviour {
	
	//system manager	
	private ShopSystem_Service shop_service;
	private CharacterManager character_manager;
	private InventoryManager inventory_manager;
	private ShopManager shop_manager;
	private Game_Time_Manager time_manager;
	private Atlas_ItemIcon_Controller atlas_controller;
	private PopupPanel_Setting Popup_Setting;
	private GiftboxNotificationIcon giftboxNotiIcon;
	/// <summary>
	/// Set before the lookups in GetAllComponent, so the scene searches run at most once per
	/// component, even if one of them throws.
	/// </summary>
	private bool isGetComponent = false;
	
	private int shopId;
	
	//UI Controller
	public Dungeon_Detail dungeonDetail;
    public GameObject BlackFade;
	public GameObject Effect;
	public GameObject ItemDescFrame;
	public UISprite ItemSprite;
    public UISprite ItemFrame;
	public UILabel ItemDesc;
	public UILabel buttonText;
	public UILabel eventName;	
	public UILabel eventDate;
	
	public string[] stageGroupIdList;
	public int[] tradeItemIdList;
	
	/// <summary>
	/// False while TradeItem or ResetUI runs. The public button handlers check it, so taps during
	/// an animation are ignored.
	/// </summary>
	private bool isReady = true;
    
    void Start ()
	{
		
	}
	
	private void GetAllComponent(){
		if(!isGetComponent){
			isGetComponent = true;
			shop_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<ShopSystem_Service>();	
			character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();	
			inventory_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<InventoryManager>();	
			shop_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<ShopManager>();
			time_manager = GameObject.Find("Game_System_Manager").GetComponent<Game_Time_Manager>();	
			atlas_controller = GameObject.Find("MainCamera").GetComponent<Atlas_ItemIcon_Controller>();
			giftboxNotiIcon = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Right_Panel/Button_Inbox").GetComponent<GiftboxNotificationIcon>();
			Popup_Setting = GameObject.Find("UI_Root/Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
		}
	}
	
	public void SetShopId(int newShopId){
		shopId = newShopId;		
	}
	
	/// <summary>
	/// Returns true whenever the shop manager yields a non-null shop for shopId, whatever its
	/// level. Levels other than "2" and "3" change no UI.
	/// </summary>
	public bool SelectDungeonType(){
		GetAllComponent();
		bool isAlreadySelected = false;
		Shop currentShop = shop_manager.GetShopWithShopId(shopId);
		if( currentShop != null){
			isAlreadySelected = true;
			if(currentShop._level == "2"){
				SetSpecialDungeon();
			}else if(currentShop._level == "3"){
				SetSphereDungeon(currentShop);			
			}			
		}
		return isAlreadySelected;
	}
	
	private void SetSpecialDungeon(){
		GetAllComponent();
		ShowTradeButton();		
	}		
	
	private void SetSphereDungeon(Shop currentShop){
		ShowEventBannerInfo(currentShop);
	}
	
	private void ShowEventBannerInfo(Shop currentShop){		
		eventName.text = GameWordingUtility.Get_NormalLocalize(currentShop._name);
		// Convert.ToDateTime parses with the current culture and throws FormatException on a
		// string it cannot read. ToShortDateString also formats in the current culture.
		System.DateTime endDate = System.Convert.ToDateTime(currentShop._endDate);		
		eventDate.text = GameWordingUtility.Get_NormalLocalize("label_eventendon") + " " + endDate.ToShortDateString();
	}
	
    private void ShowTradeButton(){
        // Counts only the first trade item id. For example, holding 3 of it makes the button read
        // the localized label followed by " [3]".
        int itemAmountLeft = inventory_manager.FindAllItemAmount(tradeItemIdList[0].ToString(), character_manager.GetCurrentPlayerCharacter()._inventoryItemList);
        buttonText.text = Localization.Get("label_eventTradeItem") + " [" + itemAmountLeft + "]";
    }

    public void EnterNormalDungeon()
    {
        if (isReady) { PreEnterDungeon(0); }
    }

    public void EnterHardDungeon()
    {
        if (isReady) { PreEnterDungeon(1); }
    }

    public void EnterEliteDungeon()
    {
        if (isReady) { PreEnterDungeon(2); }
    }

	/// <summary>
	/// Normal, Hard and Elite pass 0, 1 and 2, so stageGroupIdList needs at least three entries.
	/// The character's location is written before the detail panel is scaled up and filled.
	/// </summary>
	public void PreEnterDungeon(int index){
		EnterDungeon(index);         	
        dungeonDetail.transform.localScale = Vector3.one;
        dungeonDetail.Set_DungeonDetail();
	}
	
	private void EnterDungeon(int index){
		string stageGroupId = stageGroupIdList[index];
		// The dungeon is the first three characters of the stage group id. For example, "ABC05"
		// gives dungeon "ABC", stage "ABC05" and substage "ABC0501". An id shorter than three
		// characters throws ArgumentOutOfRangeException.
		string dungeonName = stageGroupId.Substring(0,3);
		character_manager.GetCurrentPlayerCharacter()._currentDungeon = dungeonName;
        character_manager.GetCurrentPlayerCharacter()._currentStage = stageGroupId;
		character_manager.GetCurrentPlayerCharacter()._currentSubStage = stageGroupId + "01";
	}
	
	public void CloseButton(){
		if(isReady){
			StartCoroutine(ResetUI());
		}
	}
	
	public void SelectTradeFirstItem(){
        if (isReady)
        {
            SelectTradeItem(0);
        }
	}
	
	private void SelectTradeItem(int index){
        // Checks free inventory space first, then that one unit of the trade item can be removed.
        // Only when both pass is the exchange request sent, tagged "specialdungeon", with this
        // component registered on the service.
        if (inventory_manager.canAddItem())
        {
            if (inventory_manager.canRemoveItem(new List<string>{tradeItemIdList[index].ToString()}, new List<int>{1}))
            {
                shop_service.SetSpecialDungeonTradeItemController(this);
                shop_service.sendExchangeRandomItem(shopId, new List<com.pelroFen.chaosSphere.common.networkObject.ItemAmount>{new com.pelroFen.chaosSphere.common.networkObject.ItemAmount(tradeItemIdList[index], 1)}, "specialdungeon");
            }
            else
            {
                ShowPopup("notOwnItem");
            }
        }
        else
        {
            ShowPopup("inventoryFull");
        }
	}
	
	/// <summary>
	/// Shows the traded-in item (always tradeItemIdList[0]) on the frame first; TradeItem later
	/// swaps it for the received item. The atlas is loaded by a coroutine and assigned in its
	/// callback, while the sprite names are set at once.
	/// </summary>
	public void SelectTradeItemResult(string itemId, int itemAmount){
		Item itemWanted = atlas_controller.Get_ItemWithItemId(tradeItemIdList[0].ToString());
		StartCoroutine(atlas_controller.SelectItemIconAtlasFromAssetBundle(itemWanted, (UIAtlas x) => { this.ItemSprite.atlas = x; }));
		ItemSprite.spriteName = atlas_controller.SelectItemIconSpriteName(itemWanted);
		ItemFrame.spriteName = atlas_controller.Get_ItemSlotSpriteName(itemWanted);
		Item getItem = atlas_controller.Get_ItemWithItemId(itemId);
		StartCoroutine(TradeItem(getItem, itemAmount));
	}
	
	/// <summary>
	/// Timeline: darken the backdrop to 0.75 alpha over 0.7s, wait 0.5s, slide the frame to the
	/// local origin, then wait 1.3s. Next, swap to the received item, add the firework and reveal
	/// the description. After 1s more, refresh the count and the inbox icon.
	/// </summary>
	private IEnumerator TradeItem(Item getItem, int itemAmount){
		isReady = false;
		TweenAlpha.Begin(BlackFade, 0.7f, 0.75f);
		yield return new WaitForSeconds(0.5f);
        iTween.MoveTo(ItemFrame.gameObject, iTween.Hash("position", new Vector3(0f, 0f, 0f), "time", 0.5f, "easetype", iTween.EaseType.easeOutQuad, "islocal", true));
		TweenAlpha.Begin(ItemFrame.gameObject, 0.2f, 1f);
		yield return new WaitForSeconds(1.3f);		
		StartCoroutine(atlas_controller.SelectItemIconAtlasFromAssetBundle(getItem, (UIAtlas x) => { this.ItemSprite.atlas = x; }));
		ItemSprite.spriteName = atlas_controller.SelectItemIconSpriteName(getItem);
		ItemFrame.spriteName = atlas_controller.Get_ItemSlotSpriteName(getItem);	
		ItemDesc.text = GameWordingUtility.Get_ItemLocalize(getItem._name, getItem._lv) + " x" + itemAmount;
		atlas_controller.SetGradientLabelByRank(ItemDesc, getItem._rarity);
		GameObject FireworkEffect = Instantiate(Effect) as GameObject;
		FireworkEffect.transform.parent = ItemFrame.transform;
		FireworkEffect.transform.localPosition = new Vector3(0,0,0);
		// Alpha is snapped to 0 and then tweened to 1 over 0.6s, so the new icon fades in while it
		// shrinks from double scale.
		TweenAlpha.Begin(ItemFrame.gameObject, 0, 0);
		TweenAlpha.Begin(ItemFrame.gameObject, 0.6f, 1);
		iTween.ScaleFrom(ItemFrame.gameObject,iTween.Hash("scale", new Vector3(2f, 2f, 1f), "time", 0.5f, "easetype", iTween.EaseType.easeInBack, "islocal", true));			
		TweenAlpha.Begin(ItemDescFrame, 0.2f, 1); 
		iTween.ScaleTo(ItemDescFrame, iTween.Hash("scale",new Vector3(0.8f, 0.8f, 1f), "time", 0.2f, "easetype", iTween.EaseType.easeOutBack, "islocal", true));
		yield return new WaitForSeconds(1);		
		ShowTradeButton();
		giftboxNotiIcon.ShowNotiIcon();
		isReady = true;
	}
	
	/// <summary>
	/// Reverses the reveal: fades out the backdrop, frame and description, and moves the frame down
	/// to local y -100. isReady stays false for the 0.5s this takes.
	/// </summary>
	private IEnumerator ResetUI(){
		isReady = false;
		TweenAlpha.Begin(BlackFade, 0.5f, 0);
		TweenAlpha.Begin(ItemFrame.gameObject, 0.1f, 0);
        iTween.MoveTo(ItemFrame.gameObject, iTween.Hash("position", new Vector3(0f, -100f, 0f), "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad, "islocal", true));
		TweenAlpha.Begin(ItemDescFrame, 0.1f, 0);
		iTween.ScaleTo(ItemDescFrame, iTween.Hash("scale",new Vector3(0.5f, 0.5f, 1f), "time", 0.2f, "easetype", iTween.EaseType.easeInBack, "islocal", true));			
		yield return new WaitForSeconds(0.5f);		
		isReady = true;
	}
	
	private void ShowPopup(string description) {
		// If no cached reference exists, the popup panel is searched for again under a shorter
		// path.
		if(Popup_Setting == null){
			Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
		}
		Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
		Popup_Setting.PlayTweenScale(true);
	}
}
