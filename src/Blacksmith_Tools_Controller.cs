/*
 * Runs the blacksmith-tool picker for crafting: it shows how many tools of each of four rarities
 * the current character holds, lets one rarity be toggled as selected, and displays the success
 * chance that craft_controller returns. Start must run first, since it finds the managers, the
 * craft controller and the widgets by scene path and builds the four per-rarity slots. Clicks
 * arrive in BST_Click, which reads the rarity from the clicked object's name.
 */
using UnityEngine;

public class Blacksmith_Tools_Controller : MonoBehaviour {
	
	private  InventoryManager inventory_manager;
	private  CharacterManager character_manager;
	private  ItemManager item_manager;

	private Craft_Controller craft_controller;

	private BoxCollider[] blackSmithToolColliderList;
	private UILabel[] blackSmithToolAmountList;
	
	private UILabel Success_Percent_Label;
	
	private UISprite BS_Tool_Sprite;
	private UISprite BS_Tool_Frame;
	private UISprite Add_Button;

	private  GameObject Green_Tick;
	
	/// <summary>
	/// Counts per slot, in the same 0–3 order as the label and collider arrays.
	/// </summary>
	private int[] amountList;
	/// <summary>
	/// Lowercase rarity of the ticked tool, or empty after Bst_UnTick; it starts null, so the first
	/// click on any slot always ticks.
	/// </summary>
	private string Current_Selected;

	private int refineChance;

	// Use this for initialization
	void Start () {

		inventory_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<InventoryManager>();
		character_manager =  GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();	
		item_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<ItemManager>();	

		craft_controller = GameObject.Find("CraftFunction").GetComponentInChildren<Craft_Controller>();	
	
		Green_Tick = GameObject.Find("Percentage_Frame/Select_Item_Frame/Green_Tick");
		
		Add_Button = GameObject.Find("Percentage_Frame/SuccessFrame/Add_Button").GetComponent<UISprite>();
		Success_Percent_Label = GameObject.Find("Percentage_Frame/SuccessFrame/Label_Percent").GetComponent<UILabel>();

		BS_Tool_Sprite = GameObject.Find("Percentage_Frame/SuccessFrame/Item_Sprite").GetComponent<UISprite>();
		BS_Tool_Frame = GameObject.Find("Percentage_Frame/SuccessFrame").GetComponent<UISprite>();
		
		blackSmithToolAmountList = new UILabel[4];
		blackSmithToolColliderList = new BoxCollider[blackSmithToolAmountList.Length];

		amountList = new int[blackSmithToolAmountList.Length];
		
		for (int i = 0; i < blackSmithToolAmountList.Length; i++)  
		{	
		
			// Index 3 keeps this default, so the slots are 0 Common, 1 Uncommon, 2 Rare, 3
			// Legendary; these capitalized names must match the child objects under this
			// transform.
			string rank = "Legendary";
			if(i == 0){
				rank = "Common";	
			}else if(i == 1){
				rank = "Uncommon";
			}else if(i == 2){
				rank = "Rare";
			}

			blackSmithToolAmountList[i]= transform.Find("BS_Tool_"+rank+"/Item_Amount").GetComponent<UILabel>();
			blackSmithToolColliderList[i]= transform.Find("BS_Tool_"+rank+"/Inner_Cover").GetComponent<BoxCollider>();
		}
	}

	Item FindBlackSmithToolsWithRarity(string rarity){
		// Returns the first item with a positive chance bonus and exactly this rarity text, so
		// callers pass lowercase names; _craft_chance_up must parse as an int on every item
		// checked before the match, and List.Find gives null when nothing matches.
		return item_manager._list.Find(x => int.Parse(x._craft_chance_up) > 0 && x._rarity.Equals(rarity));
	}

	public void SetBlackSmithToolsAmount(){

		// Each line reads _id from the found item directly, so a tool must exist for every rarity.
		amountList[0] = inventory_manager.FindAllItemAmount(FindBlackSmithToolsWithRarity("common")._id, character_manager._playerList[character_manager.characterIndex]._inventoryItemList);
		amountList[1] = inventory_manager.FindAllItemAmount(FindBlackSmithToolsWithRarity("uncommon")._id, character_manager._playerList[character_manager.characterIndex]._inventoryItemList);
		amountList[2] = inventory_manager.FindAllItemAmount(FindBlackSmithToolsWithRarity("rare")._id, character_manager._playerList[character_manager.characterIndex]._inventoryItemList);
		amountList[3] = inventory_manager.FindAllItemAmount(FindBlackSmithToolsWithRarity("legendary")._id, character_manager._playerList[character_manager.characterIndex]._inventoryItemList);
			
		for(int i = 0; i < blackSmithToolAmountList.Length; i++){
				
			blackSmithToolAmountList[i].text = "x"+amountList[i];

			// A zero count disables the slot's Inner_Cover collider, so that slot takes no clicks
			// until the next refresh.
			if(amountList[i] > 0){
				blackSmithToolColliderList[i].enabled = true;
			}else{
				blackSmithToolColliderList[i].enabled = false;
			}
		}
	}

	public void Bst_UnTick(){

		Current_Selected = string.Empty;

		Add_Button.alpha = 1;
		BS_Tool_Sprite.alpha = 0;

		BS_Tool_Frame.spriteName = "item_frame_00";
		iTween.ScaleTo(Green_Tick, iTween.Hash("scale", new Vector3(0f,0f,0f), "time", 0.1f, "easetype", iTween.EaseType.easeInBack));

		// The percentage label is not touched here; BST_Click calls SetRefineChance afterwards.
		refineChance = craft_controller.SetBlackSmithTool(string.Empty);
	}

	void Bst_Tick(UIAtlas currentAtlas, string currentSpriteName, string currentFrame, string rank, GameObject itemObj){
		
		Current_Selected = rank;

		Add_Button.alpha = 0;
		BS_Tool_Sprite.atlas = currentAtlas;
		BS_Tool_Sprite.spriteName = currentSpriteName;
		BS_Tool_Frame.spriteName = currentFrame;
		BS_Tool_Sprite.alpha = 1;
			
		Green_Tick.transform.position = itemObj.transform.position;
		Green_Tick.transform.localScale = new Vector3(0f,0f,0f);
		iTween.ScaleTo(Green_Tick, iTween.Hash("scale", new Vector3(1f,1f,1f), "time", 0.1f, "easetype", iTween.EaseType.easeOutBack));
	}

	public void BST_Click(UIAtlas currentAtlas, string currentSpriteName, string currentFrame, GameObject obj){

		string name = string.Empty;
		string rarity = string.Empty;

		if(obj!=null)
		{
			name = obj.name;
			// Takes the text after the last underscore and lowercases it: for an object named
			// BS_Tool_Rare the last underscore is at index 7, so Substring(8, 12 - 7 - 1) gives
			// Rare and then rare.
			rarity = name.Substring(name.LastIndexOf('_')+1, name.Length - name.LastIndexOf('_')-1).ToLower();

			// Clicking the rarity that is already ticked toggles it off; any other rarity replaces
			// the selection.
			if(Current_Selected == rarity){
				Bst_UnTick();
				refineChance = craft_controller.SetBlackSmithTool(string.Empty);
			}else{
				Bst_Tick(currentAtlas, currentSpriteName, currentFrame, rarity, obj);
				refineChance = craft_controller.SetBlackSmithTool(FindBlackSmithToolsWithRarity(rarity)._id);
			}
		}else{
				// With no object the tool is cleared in craft_controller, but the tick, the sprite
				// and Current_Selected stay as they were.
				refineChance = craft_controller.SetBlackSmithTool(string.Empty);
		}
		
		SetRefineChance(refineChance);
	}


	public void SetRefineChance(int _chance){

		// Only the displayed text is capped: 120 shows as 100% while 75 shows as 75%.
		if(_chance > 100){
			Success_Percent_Label.text = "100%";	
		}else{
			Success_Percent_Label.text = _chance+"%";	
		}
	}
}
