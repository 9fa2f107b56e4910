/*
 * Runs the dungeon bag button and its slots. A click is accepted only while the player is neither
 * moving nor in an event, the compass is not spinning and no bag animation is running. It tweens
 * the side buttons, fade, sack button and six item slots between the closed and open layouts and
 * flips isOpenBag, after which Update steps the bag icon through its frame sprites.
 * UpdateAllBagItem copies the current character's bag list into the slots. Auto_UsePotion uses the
 * highest-priced healing potion in the bag when hit points fall under a percentage kept in
 * PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bag_Dungeon : MonoBehaviour {

	public bool isOpenBag = false;
	/// <summary>
	/// Set by a click and cleared by Update once the icon frames finish. While true, further clicks
	/// are ignored.
	/// </summary>
	public bool isTranforming = false;

	GameObject Go_Button;
	GameObject Cash_Button;
	GameObject Bag_Button;
	GameObject Bag_Inventory_Panel;
	GameObject Bot_Fade;
	GameObject ItemPopup;
	GameObject SackButton;
	GameObject BagIcon;
	GameObject CloseButton;

	CharacterManager character_manager;
	UISprite sprite;
	List<Dungeon_Bag_Item_Button> Item_Slot;
	List<Dungeon_Bag_Item_Button> potionList;

	Player_Moving player;
	Clock_Random clock ;
	/// <summary>
	/// Seconds the icon waits before changing to its next frame sprite.
	/// </summary>
	float speed;
	float time;
	/// <summary>
	/// Current icon frame. It runs 0 to 3 and maps to sprite names "bag_0" to "bag_3"; it starts at
	/// 0, the closed state.
	/// </summary>
	int form;



	void Start () {
		character_manager = GameObject.Find ("Game_System_Manager").GetComponentInChildren <CharacterManager> ();
		player = GameObject.Find ("DungeonRoot/Player_Panel/Player").GetComponent <Player_Moving> ();
		clock = (Clock_Random)GameObject.Find ("Pivot_compass").GetComponent("Clock_Random") ; 

		sprite = gameObject.transform.Find ("Bag_Icon").GetComponent < UISprite > ();
		speed = 0.0025f;

		Transform RightSide_UI = GameObject.Find ( "UI_Panel/RightSide_UI_Panel" ).transform ;
		SackButton = GameObject.Find ( "UI_Panel/LeftSide_UI_Panel/Sack_Button" ).gameObject ;
		Go_Button = RightSide_UI.Find ( "GO_Button" ).gameObject;
		Cash_Button = RightSide_UI.Find ( "Cash_Walk_Button" ).gameObject;
		Bag_Button = RightSide_UI.Find ( "Bag_Button" ).gameObject;
		Bag_Inventory_Panel = RightSide_UI.Find ( "Bag_Inventory_Panel" ).gameObject;
		BagIcon = Bag_Button.transform.Find ( "Bag_Icon" ).gameObject;
		CloseButton = Bag_Button.transform.Find ( "Close_Button" ).gameObject;

		Item_Slot = new List <Dungeon_Bag_Item_Button> ();
		// Slots are found as Slot_1 to Slot_6, so list index 0 is Slot_1. Every index below
		// assumes exactly six entries.
		for ( int i = 1 ; i <= 6 ; i ++ ) {
			Item_Slot.Add (GameObject.Find ( "UI_Panel/RightSide_UI_Panel/Bag_Inventory_Panel/Slot_" + i ).GetComponent < Dungeon_Bag_Item_Button > ());
		}

		Bot_Fade = GameObject.Find ( "UI_Panel/Fade_Alpha_Bot" );

		// This must come after the slot list is filled, since it writes into Item_Slot.
		UpdateAllBagItem ();
	}
		
	/// <summary>
	/// Each step first adds deltaTime while time is under speed, then advances on a later Update
	/// and resets time. With speed at 0.0025 and a normal frame time, that is one frame change
	/// every two Updates. Opening goes 0 to 3 and stops on the next pass; closing goes back down to
	/// 0.
	/// </summary>
	void Update () {
		if ( isTranforming ) {
			if ( isOpenBag ) {
				if ( form <= 2 && time < speed) time += Time.deltaTime;
				else if ( form <= 2 ) {
					form ++ ;
					sprite.spriteName = ( "bag_" + form ) ;
					time = 0 ;
				}
				else {
					time = 0 ;
					isTranforming = false ;
				}
			}else {
				if ( form >= 1 && time < speed)time += Time.deltaTime;
				else if ( form >= 1 ) {
					form -- ;
					sprite.spriteName = ( "bag_" + form ) ;
					time = 0 ;
				}
				else {
					time = 0 ;
					isTranforming = false ;
				}
			}
		}
	}

	void OnClick () {
		// All four conditions must hold. A click during the icon animation is dropped, not queued.
		if ( ! player.isMoving && ! clock.isSpin && ! player.isEvent && ! isTranforming ) {
		
			if ( ! isOpenBag ) {
				// The open layout pops the icon to 1.2 scale and shifts the three buttons 200
				// units right. It lowers the sack button, fades the bottom overlay to 0.8 and the
				// inventory panel to full, and swaps the bag icon for the close icon.
				iTween.ScaleTo (sprite.gameObject,iTween.Hash (	"scale",new Vector3 (1.2f, 1.2f, 1f),
			                                              "time",0.1f, 
			                                              "easetype", 
			                                              iTween.EaseType.easeOutBack,
			                                              "islocal",true ) );
				iTween.MoveTo ( Go_Button,iTween.Hash ( "position" , new Vector3 ( 60f , -225f , 1f) , 
			  	                                         "time",0.2f, 
			  	                                         "easetype", 
			  	                                         iTween.EaseType.easeOutQuint ,
			                                             "islocal" , true ));
				iTween.MoveTo ( Cash_Button,iTween.Hash ( "position" , new Vector3 ( 100f , -45f , 1f) , 
				              						         "time",0.2f, 
				      										 "easetype", 
				      										 iTween.EaseType.easeOutQuint ,
				                                             "islocal" , true));
				iTween.MoveTo ( Bag_Button,iTween.Hash ( "position" , new Vector3 ( -145f , -273f , 1f) , 
					             						       "time",0.2f, 
					             						       "easetype", 
					            						       iTween.EaseType.easeOutQuint ,
					                                           "islocal" , true));
				TweenAlpha.Begin ( Bot_Fade , 0.2f , 0.8f );
				TweenAlpha.Begin ( Bag_Inventory_Panel , 0.15f , 1f ) ;

				TweenPosition.Begin ( SackButton , 0.2f , new Vector3 ( 65f , -450f , 0f ) ) ;

				TweenAlpha.Begin ( BagIcon , 0.01f , 0f ) ;
				TweenAlpha.Begin ( CloseButton , 0.01f , 1f ) ;

				// Slots fan out to x = -550, -450, and so on up to -50, with durations 0.30 down
				// to 0.20. Later slots arrive sooner, and the last one's open position equals the
				// closed one.
				int x = -550 ;
				float y = 0.3f ;
				foreach (var item in Item_Slot) 
				{
					iTween.MoveTo ( item.gameObject, iTween.Hash( "position" , new Vector3 ( x ,0f , 1f) ,
				               	                                                   "time", y ,
					                                               "easetype", 
					                                               iTween.EaseType.easeOutQuad,
					                                               "islocal" , true) );	
					x += 100 ;
					y -= 0.02f ;
				}

				isOpenBag = true ;
			}
			else {
				isOpenBag = false ;
				iTween.ScaleTo (sprite.gameObject,iTween.Hash (	"scale",new Vector3 (1f, 1f, 1f),
				                                              "time",0.1f, 
				                                              "easetype", 
				                                              iTween.EaseType.easeInBack));
				iTween.MoveTo ( Go_Button,iTween.Hash (	"position",new Vector3 (-140f, -225f, 1f),
				              						     "time",0.2f, 
				              						     "easetype", 
				              						     iTween.EaseType.easeOutQuint ,
				                                         "islocal" , true));
				iTween.MoveTo ( Cash_Button,iTween.Hash (	"position",new Vector3 (-100f, -45f, 1f), 
					                                      "time",0.2f, 
					                                      "easetype", 
					                                      iTween.EaseType.easeOutQuint ,
					                                      "islocal" , true));
				iTween.MoveTo ( Bag_Button,iTween.Hash (	"position",new Vector3 (-345f, -273f, 1f), 
					                                      "time",0.2f, 
					                                      "easetype", 
					                                      iTween.EaseType.easeOutQuint ,
				                                          "islocal" , true));
				TweenAlpha.Begin ( Bot_Fade , 0.2f , 0f );
				TweenAlpha.Begin ( Bag_Inventory_Panel , 0.15f , 0f ) ;

				TweenPosition.Begin ( SackButton , 0.2f , new Vector3 ( 65f , -300f , 0f ) ) ;

				TweenAlpha.Begin ( BagIcon , 0.01f , 1f ) ;
				TweenAlpha.Begin ( CloseButton , 0.01f , 0f ) ;

				// Closing stacks every slot back at x = -50, using the same shrinking durations as
				// opening.
				float y = 0.3f ;
				foreach( var item in Item_Slot ) 
				{
					iTween.MoveTo ( item.gameObject, iTween.Hash(	   "position", new Vector3 ( -50f ,0f , 1f),
						                                               "time", y ,
						                                               "easetype", 
						                                               iTween.EaseType.easeOutQuad,
						                                               "islocal" , true ));
					y -= 0.02f ;
				}
			}

			// Starts the icon frame animation in Update for whichever direction was chosen above.
			isTranforming = true;
		}
	}
	/// <summary>
	/// Fills slots in order from the current character's bag list. Slots past the list's end are
	/// given null, and items past the sixth are not shown.
	/// </summary>
	public void UpdateAllBagItem() {
		for ( int i =0 ; i < 6 ; i ++ ) {
			if (i < character_manager.GetCurrentPlayerCharacter ()._bagItemList.Count) {
					Item_Slot[i].SettingBagItemDetail (character_manager.GetCurrentPlayerCharacter ()._bagItemList [i]);
			} else {
				Item_Slot[i].SettingBagItemDetail (null);
			}
		}
	}

	Dungeon_Bag_Item_Button CheckPotionInBag (){

		// This collects every occupied slot, potion or not; the potion check happens in the loop.
		potionList = Item_Slot.FindAll ( x => x.InventoryItemInSlot != null );

		Dungeon_Bag_Item_Button highestCostPotion = null;
		// Because the best cost starts at 0, a potion priced 0 gold and 0 gems is never picked. On
		// equal cost the earlier slot wins.
		int costInt = 0;

		for (int i = 0; i < potionList.Count; i ++) {

			Item potionItem = player.Get_AtlasItem().Get_ItemWithItemId ( potionList [i].InventoryItemInSlot._item_id );
			
			if ( CheckPotionType ( potionItem ) ) {
				// Gem price is weighted by 100000, so a gem outranks up to 99999 gold. For
				// example, gold "500" gem "0" scores 500, while gold "0" gem "1" scores 100000.
				// int.Parse throws if either price string is not a whole number.
				int currentCost = int.Parse ( potionItem._goldPrice ) + int.Parse ( potionItem._gemPrice ) * 100000;
				if ( currentCost > costInt ) {
					costInt = currentCost;
					highestCostPotion = potionList [i];
				}
			}
		}
			
		return highestCostPotion;
	}

	bool CheckPotionType ( Item checkItem ){
		bool result = false;

		if ( checkItem._subType == "usable_potion" ) {
			// Passes only usable potions with at least one status effect string starting with
			// "11".
			if ( checkItem._statusEffectList.Find ( x => x.StartsWith ("11") ) != null ) {
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns true only when a matching potion slot was found and its use event fired.
	/// </summary>
	public bool Auto_UsePotion (){

		bool result = false;
		int valueAutoPotion = 0;
		// An unset or empty threshold means 50 percent. Any other stored value must parse as an
		// int.
		if (PlayerPrefs.GetString ("autopotion_hp_value") == string.Empty) {
			valueAutoPotion = 50;
		} else {
			valueAutoPotion = int.Parse( PlayerPrefs.GetString ("autopotion_hp_value"));
		}
		Debug.Log (valueAutoPotion);
		// Only "off", as the options store it, disables auto potion; an unset key leaves it on.
		if (PlayerPrefs.GetString ("autopotion") == "off") {
			return result;
		}
		// Dividing by 100f keeps the fraction. A threshold of 50 with _status._hp "800" gives 400,
		// so a current hitpoint of 399 uses a potion and 400 does not.
		if ( int.Parse ( character_manager.GetCurrentPlayerCharacter()._currentHitpoint ) < (( valueAutoPotion / 100f) * int.Parse ( character_manager.GetCurrentPlayerCharacter()._status._hp )) ) {

			Dungeon_Bag_Item_Button potionSlot = CheckPotionInBag ();

			if ( potionSlot != null ) {
				result = true;
				potionSlot.Use_Button_Event();
			}
		}
		return result;
	}
}
