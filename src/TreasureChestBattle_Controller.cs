/*
 * Runs the boss treasure scene. Setting_Treasure fills eight reward slots, GetAllComponent gathers
 * the eight chests and panel sprites, and the TreasureChest_Flow coroutine poses this object,
 * drops the chests in and opens the reward panel. HideItem then passes through iTween callbacks to
 * TreasureEffectToChest and TreasureAllowOpen, after which the chests take clicks. A clicked chest
 * locks the others and calls ShowChestButton.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TreasureChestBattle_Controller : MonoBehaviour
{
	/// <summary>
	/// One entry per chest slot, 0 to 7, filled by Setting_Treasure; the chest with boxID n reads
	/// entry n-1.
	/// </summary>
	public List<string> itemIDList;
	public List<int> itemAmountList;
	private CharacterManager character_manager;
	private Treasure_chest_battle[] chests;
	private UISprite[] items;
	private Item_Chest_Boss[] item_sets;
	private string Place_name;
	private bool isShowButton;
	
	/// <summary>
	/// Both arrays hold eight entries matched by index to Treasure_Chest_01 to _08 and Treasure1 to
	/// Treasure8; the chests start hidden until the flow reveals them.
	/// </summary>
	public void GetAllComponent ()
	{

		items = new UISprite[8];
		chests = new Treasure_chest_battle[8];

		for (int i = 1; i<=chests.Length; i++) {
			chests[i-1] = GameObject.Find ("Treasure_Chest_0"+i).GetComponent<Treasure_chest_battle> ();
			items[i-1] = GameObject.Find ("Treasure Panel/Treasure"+i).GetComponent<UISprite>();
			chests[i-1].gameObject.SetActive(false);
		}
		Place_name = PlayerPrefs.GetString("Place_name");
		
	}
	
	/// <summary>
	/// Needs GetAllComponent and Setting_Treasure to have run first: the chest array comes from the
	/// first, and itemIDList and character_manager from the second. The dungeon checks below read
	/// character_manager whenever the place is not "Cave".
	/// </summary>
	public IEnumerator TreasureChest_Flow (){
		GameObject tempcam = GameObject.Find("Main Camera");
		// Both rendering and input on the main camera are turned off for the scene.
		tempcam.GetComponent<UICamera>().enabled = false;
		tempcam.GetComponent<Camera>().enabled = false;

		gameObject.SetActive(true);
		GameObject.Find("MainCharacter").transform.position = new Vector3(1000, 1000, 1000);
		
		TweenAlpha.Begin (GameObject.Find ("Victory"), 0f, 0f);

		// Each place name or current dungeon id picks a fixed position with a 30 degree x
		// rotation. A dungeon id from 101 to 104 is checked before the "Daily" place name, and if
		// nothing matches, the transform is left unchanged.
		if(Place_name == "Cave"){
			transform.position = new Vector3(9.6f,8.6f,-28);
			transform.eulerAngles = new Vector3(30,0,0);
		}else if(character_manager._playerList[character_manager.characterIndex]._currentDungeon == "101" || Place_name == "Chapter01"){
			
			transform.position = new Vector3(-2f,6.6f,-22);
			transform.eulerAngles = new Vector3(30,0,0);
			
		}else if(character_manager._playerList[character_manager.characterIndex]._currentDungeon == "102" || Place_name == "Chapter02"){
			
			transform.position = new Vector3(1.83f,6.79f,-25.12f);
			transform.eulerAngles = new Vector3(30,0,0);
			
		}else if(character_manager._playerList[character_manager.characterIndex]._currentDungeon == "103" || Place_name == "Chapter03"){
			
			transform.position = new Vector3(5f,6.8f,-23f);
			transform.eulerAngles = new Vector3(30,0,0);
			
		}else if(character_manager._playerList[character_manager.characterIndex]._currentDungeon == "104" || Place_name == "Chapter04"){
			
			transform.position = new Vector3(3.9f,6.8f,-24f);
			transform.eulerAngles = new Vector3(30,0,0);
			
		}else if(Place_name == "Daily"){
			
			transform.position = new Vector3(-8.85f,7f,-28f);
			transform.eulerAngles = new Vector3(30,0,0);
			
		}

		GameObject smoke = (GameObject)Resources.Load("Prefabs/Effect/TreasureDropSmoke", typeof(GameObject));

		// The reveal order is fixed: chestNumber is 2 for i = 0, then the branches give 7, 3, 1,
		// 4, 0, 6 and 5. Each of the eight chests is shown exactly once, a quarter second apart.
		int chestNumber = 2;

		for(int i =0 ;i<chests.Length;i++){

			if (i == 1) {
				chestNumber = 7;	
			}else if (i == 2) {
				
				chestNumber = 3;
				
			}else if (i == 3) {
				
				chestNumber = 1;
				
			}else if (i == 4) {
				
				chestNumber = 4;
				
			}else if (i == 5) {
				
				chestNumber = 0;
				
			}else if (i == 6) {
				chestNumber = 6;
			}else if (i == 7) {
				chestNumber = 5;
			}

			yield return new WaitForSeconds(0.25f);

			// The chest's itemID comes from the same slot index, so all eight entries must already
			// be filled.
			chests[chestNumber].itemID = itemIDList[chestNumber];
			chests[chestNumber].gameObject.SetActive(true);
			chests[chestNumber].gameObject.GetComponent<Animation>().Play("Intro");
			// The smoke spawns 1.2 above and 1 unit toward negative z from the chest, in world
			// space.
			Instantiate(smoke, new Vector3(chests[chestNumber].gameObject.transform.position.x +0.01f, chests[chestNumber].gameObject.transform.position.y+1.2f, chests[chestNumber].gameObject.transform.position.z - 1f), Quaternion.identity);
		}

		yield return new WaitForSeconds(1f);
		ShowItem();

	}

	private void ShowItem(){

		// Each sprite tweens out from the panel's local origin to where it already sits, and the
		// list scales up from zero.
		GameObject.Find ("Treasure Panel").transform.localPosition = new Vector3 (0f, 0f, 400f);

		for(int i=0;i<items.Length;i++){
			iTween.MoveFrom(items[i].gameObject, iTween.Hash("position", new Vector3(0f, 0f, 0f), "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "islocal", true));	
		}

		iTween.ScaleFrom(GameObject.Find("List_treasure"), iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "islocal", true));

		TweenAlpha.Begin(GameObject.Find("ListBlackFade"), 0.2f, 0.8f);

	}

	/// <summary>
	/// Sprites slide back to the local origin. When the list has scaled to zero, iTween's
	/// oncomplete calls TreasureEffectToChest by name on this object, which is how that private
	/// method is reached.
	/// </summary>
	public void HideItem(){

		isShowButton = false;

		for(int i=0;i<items.Length;i++){
			iTween.MoveTo(items[i].gameObject, iTween.Hash("position", new Vector3(0f, 0f, 0f), "time", 0.5f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
		}
		
		iTween.ScaleTo(GameObject.Find("List_treasure"), iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "islocal", true, "oncomplete", "TreasureEffectToChest", "oncompletetarget", gameObject));

		TweenAlpha.Begin(GameObject.Find("ListBlackFade"), 0.2f, 0);
		GameObject.Find("ListBlackFade").GetComponent<Collider>().enabled = false;

	}

	/// <summary>
	/// A separator is spawned for each chest at local (0, 0, 5) under this object. After a one
	/// second delay, each one flies to its chest over one second. All share the same timing, so
	/// only the last one's oncomplete calls TreasureAllowOpen, once, as they land.
	/// </summary>
	private void TreasureEffectToChest(){

		for (int i = 0; i<items.Length; i++) {

			items[i].gameObject.SetActive(false);
		}

		TweenAlpha.Begin (GameObject.Find ("Pick_treasure"), 0f, 1f);
		iTween.ScaleFrom (GameObject.Find ("Pick_treasure"), iTween.Hash ("scale", new Vector3 (0f, 0f, 0f), "time", 0.5f, "delay", 2, "easetype", iTween.EaseType.easeOutBack, "islocal", true));
		
		GameObject seperate = (GameObject)Resources.Load("Prefabs/Treasure/treasure_seperate", typeof(GameObject));
		
		for (int i = 0; i<chests.Length; i++) {
			
			GameObject sep = Instantiate(seperate) as GameObject;
			sep.transform.parent = transform;
			sep.transform.localPosition = new Vector3(0, 0, 5);
			
			if(i == chests.Length - 1){
				iTween.MoveTo(sep, iTween.Hash("position", chests[i].transform.position , "delay", 1, "time", 1, "easetype", iTween.EaseType.easeInQuart, "oncomplete", "TreasureAllowOpen", "oncompletetarget", gameObject));
			}else{
				iTween.MoveTo(sep, iTween.Hash("position", chests[i].transform.position, "delay", 1, "time", 1, "easetype", iTween.EaseType.easeInQuart));
			}
			
		}
		
		// After two seconds this object shakes, and the shake's onstart spawns the treasure text
		// at Pick_treasure.
		iTween.ShakePosition(gameObject, iTween.Hash("amount", new Vector3(0.4f,0.4f,0.4f), "time" , 0.25f, "delay" ,2, "onstart", "TreasureEffectText", "onstarttarget", gameObject));
		
	}
	
	private void TreasureEffectText(){
		
		Instantiate(Resources.Load("Prefabs/Treasure/treasure_text", typeof(GameObject)), GameObject.Find("Pick_treasure").transform.position, Quaternion.identity);
		
	}
	
	/// <summary>
	/// Opens every chest for picking, and through Repick each chest still closed plays its shake.
	/// Called when the separators land and again by the open-more button.
	/// </summary>
	public void TreasureAllowOpen(){
		
		for(int i =0 ;i<chests.Length;i++){
			chests[i].isAllowedOpen = true;
			chests[i].Repick();
		}
		
	}
	
	/// <summary>
	/// Called by the chest that was clicked, so only one chest opens per round until
	/// TreasureAllowOpen runs again.
	/// </summary>
	public void TreasureNotAllowOpen(){
		
		for(int i =0 ;i<chests.Length;i++){
			chests[i].isAllowedOpen = false;
		}
		
	}
	
	/// <summary>
	/// The open-more check passes false, so only the reopen limit counts here; gems are checked on
	/// the click.
	/// </summary>
	public void ShowChestButton(){

		GameObject.Find("TreasureButtonPanel").transform.localScale = new Vector3(1f, 1f, 1f);
		TweenAlpha.Begin(GameObject.Find("TreasureButtonPanel"), 0.2f, 1f);
		
		GameObject.Find("TakeItem").GetComponent<Collider>().enabled = true;

		Treasure_Continue_pick openMoreButton = GameObject.Find("OpenMore").GetComponent<Treasure_Continue_pick>();
		if (openMoreButton.CanOpenTreasureMore (false) == "success") {
			GameObject openMoreAmountLabelGameObj = GameObject.Find ("OpenMore/Amount");
			// The label shows the next price, count times OPENMORECHESTPRICE, so with count 2 it
			// is twice the constant.
			openMoreAmountLabelGameObj.GetComponent<UILabel> ().text = string.Empty + (openMoreButton.count * GameConstantUtility.OPENMORECHESTPRICE);
			GameObject.Find("OpenMore").GetComponent<Collider>().enabled = true;

			TweenColor.Begin (GameObject.Find ("OpenMore/Background"), 0f, new Color (1f, 1f, 1f, 1f));
			TweenColor.Begin (openMoreAmountLabelGameObj , 0f, new Color (1f, 1f, 1f, 1f));
		} else {

			TweenColor.Begin (GameObject.Find ("OpenMore/Background"), 0f, new Color (0.3f, 0.3f, 0.3f, 1f));
			TweenColor.Begin (GameObject.Find ("OpenMore/Amount"), 0f, new Color (0.3f, 0.3f, 0.3f, 1f));

			GameObject.Find ("OpenMore").GetComponent<Collider> ().enabled = false;
			GameObject.Find ("OpenMore").transform.localScale = Vector3.zero;
		}

		
		isShowButton = true;
		
	}
	
	/// <summary>
	/// CLIENT or an empty game mode rolls the rewards here, and any other mode copies them from the
	/// player's _bossTreasure list. Each slot is then pushed into its Treasure panel object.
	/// </summary>
	public void Setting_Treasure(){

		if (character_manager == null) {
			// character_manager is only assigned here, found by path on the first call.
			character_manager = GameObject.Find ("Game_System_Manager/CharacterManager").GetComponent<CharacterManager>();
		}

		itemIDList = new List<string> ();
		itemAmountList = new List<int> ();
		if (PlayerPrefs.GetString ("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString ("GAME_MODE") == string.Empty) {
			string tempDungeon = character_manager._playerList [character_manager.characterIndex]._currentDungeon; 
			string tempStage = character_manager._playerList [character_manager.characterIndex]._currentStage; 
			TreasureManager tManager = GameObject.Find ("Game_System_Manager").GetComponentInChildren<TreasureManager> ();
			DungeonManager dManager = GameObject.Find ("Game_System_Manager").GetComponentInChildren<DungeonManager> ();
			Dungeon currentDungeon = dManager._list.Find (x => x._id.Equals (tempDungeon));
			Stage currentStage = currentDungeon._stage_list.Find (x => x._id.Equals (tempStage));
			Treasure treasure = null;
			// The first stage treasure id whose entry has type boss_treasure is used.
			for (int i=0; i<currentStage._treasure_id_list.Count; i++) {
					treasure = tManager._list.Find (x => x._id.Equals (currentStage._treasure_id_list [i]) && x._type.Equals ("boss_treasure"));
					if (treasure != null) {
						break;
				}
			}

			float totalProbability = 0;
			for (int i = 0; i<treasure._item_weight.Count; i++) {
				totalProbability += treasure._item_weight [i];	
			}
			totalProbability += float.Parse (treasure._gold_weight);
			totalProbability += float.Parse (treasure._gem_weight);
			// Item weights, gold weight and gem weight form one pool, walked in that order,
			// subtracting each weight passed. With items 30 and 20, gold 40 and gem 10, the total
			// is 100. A roll of 45 becomes 15 and lands on the second item. A roll of 75 becomes
			// 25 and lands on gold. A roll of 95 becomes 5 after gold, giving gem.
			for (int j = 0; j<8; j++) {
				float randomNumber = Random.Range (0, totalProbability);
				
				for (int i = 0; i<treasure._item_weight.Count; i++) {
					if (randomNumber < treasure._item_weight [i]) {
						itemIDList.Add (treasure._item_id [i]);
						itemAmountList.Add (treasure._item_amount [i]);
						// Zeroing the roll keeps the gold and gem checks from adding a second
						// entry for this slot.
						randomNumber = 0;
						break;
					} else {
						randomNumber -= treasure._item_weight [i];
					}
				}
				if (randomNumber > 0) {
					
					if (randomNumber < float.Parse (treasure._gold_weight)) {
						itemIDList.Add ("gold");
						itemAmountList.Add (int.Parse (treasure._gold));
					}
					randomNumber -= float.Parse (treasure._gold_weight);
				}
				if (randomNumber > 0) {
					itemIDList.Add ("gem");
					itemAmountList.Add (int.Parse (treasure._gem));	
				}
			}
		} else {
			// Each server entry counts as gold if positive, else gem if positive, else its item
			// id. Slots past the list's end get an empty id and 0, so both lists still hold eight.
			for (int i=0; i<8; i++) {
				if (i < character_manager._playerList [character_manager.characterIndex]._bossTreasure.Count) {
					if (character_manager._playerList [character_manager.characterIndex]._bossTreasure [i].getGold () > 0) {
						itemIDList.Add ("gold");
						itemAmountList.Add (character_manager._playerList [character_manager.characterIndex]._bossTreasure [i].getGold ());
					} else if (character_manager._playerList [character_manager.characterIndex]._bossTreasure [i].getGem () > 0) {
						itemIDList.Add ("gem");
						itemAmountList.Add (character_manager._playerList [character_manager.characterIndex]._bossTreasure [i].getGem ());
					} else {
						itemIDList.Add (character_manager._playerList [character_manager.characterIndex]._bossTreasure [i].getItemId () + "");
						itemAmountList.Add (character_manager._playerList [character_manager.characterIndex]._bossTreasure [i].getAmount ());
					}
				} else {
					itemIDList.Add (string.Empty);
					itemAmountList.Add (0);
				}
			}
		}

		item_sets = new Item_Chest_Boss[8];

		for(int i = 1; i<=8 ; i++){
			item_sets[i-1] = GameObject.Find ("Treasure Panel/Treasure"+i).GetComponent<Item_Chest_Boss>();
			item_sets[i-1].SetupItem(itemIDList[i-1], itemAmountList[i-1]);
		}
	
	}
	
	public bool Get_ShowButton(){
		
		return isShowButton;
		
	}
}
