/*
 * Runs a two-tap treasure chest. The first tap picks the reward, sets the reward icon and plays
 * the opening animation. Once that finishes, a second tap fades the chest out, hands control back
 * to the player through Player_Moving and destroys the chest object. The reward comes from a local
 * weighted roll over the current stage's treasure table when GAME_MODE is "CLIENT" or empty, and
 * otherwise from gold, gem or item values already held by Player_Moving. itemID and itemAmount
 * carry the pick from the setup step to the icon and collection steps, and SetComponent must be
 * called before any tap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;

public class Dungeon_Treasure_Controller : MonoBehaviour 
{
	private CharacterManager character_manager;
	private Atlas_ItemIcon_Controller atlas_controller;
	private Player_Moving movePlayer;

	private string itemID;
	private int itemAmount;

	public bool isChestOpen;
	public bool canTakeItem;

	void Start ()
	{
	}

	void OnClick ()	{
		SelectChest();
	}

	public void SetComponent (Player_Moving newPlayer){
		movePlayer = newPlayer;
	}

	/// <summary>
	/// isChestOpen and canTakeItem gate the two taps: canTakeItem only turns true at the end of
	/// OpenChest, about 1.4 s after the first tap, and it is cleared at once so the take runs a
	/// single time.
	/// </summary>
	public void SelectChest (){

		if(!isChestOpen){
			if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty){
				Setting_Treasure();
			}else{
				SettingTreasureFromServer();
			}
			// Reads itemID, so it must follow the reward choice above.
			SetSpriteAndAtlas();

			StartCoroutine(OpenChest());
			isChestOpen = true;
		}
		else{
			if (canTakeItem){
				StartCoroutine(TakeItem());
				canTakeItem = false;
			}
		}
	}

	IEnumerator OpenChest (){
		Transform ChestBox = GameObject.Find("Dungeon_Chest").transform.Find("Box");
		ChestBox.GetComponent<Animation>().Play("Open");

		movePlayer.SoundManager.PlaySFX_Claw(Game_Sound_Manager.AudioIndex.DUNGEON_CHEST);	

		yield return new WaitForSeconds(0.4f);

		TweenAlpha.Begin (GameObject.Find("Dungeon_Chest/ChestTapPanel/Finger"), 0.3f, 0.01f);
		TweenAlpha.Begin (GameObject.Find("Dungeon_Chest/ChestItemPanel"), 0.6f, 1f);
		iTween.MoveTo (GameObject.Find("Dungeon_Chest/ChestItemPanel"), iTween.Hash("y", 0.18f, "islocal", true, "easetype", iTween.EaseType.easeOutQuart, "time", 0.6f));
		
		TweenScale.Begin (GameObject.Find("Dungeon_Chest/ChestItemPanel"), 0.45f, new Vector3(0.001f, 0.001f, 1f));
		
		yield return new WaitForSeconds (1f);

		canTakeItem = true;
	}

	IEnumerator TakeItem (){
		if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty){
			AddItemToCollectedItemList();		
		}

		TweenAlpha.Begin (GameObject.Find("Dungeon_Chest/ChestItemPanel"), 0.3f, 0f);
		TweenAlpha.Begin (GameObject.Find("Dungeon_Chest/ChestTapPanel"), 0.3f, 0f);

		yield return new WaitForSeconds (0.3f);

		iTween.ScaleTo(GameObject.Find("Dungeon_Chest/Box"), iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 0.3f, "easetype", iTween.EaseType.easeInBack));
		
		// Gives the player back movement and event control before the chest disappears.
		movePlayer.FinishMoving();
		movePlayer.FinishEvent();

		// The 0.3 s delay matches the time of the box's scale-down tween.
		Destroy(GameObject.Find("Dungeon_Chest"), 0.3f);
	}

	void SetSpriteAndAtlas()
	{
		UISprite itemSprite = transform.parent.parent.Find("ChestItemPanel/Item").GetComponent<UISprite>();
		UISprite frameSprite = transform.parent.parent.Find("ChestItemPanel/Frame").GetComponent<UISprite>();

		// Looked up on first use and cached for later calls.
		if(atlas_controller == null){
			atlas_controller = GameObject.Find("DungeonSetting").GetComponent<Atlas_ItemIcon_Controller>();
		}
		
		// The atlas arrives later through the coroutine's callback, while the sprite names below
		// are set right away.
		StartCoroutine(atlas_controller.SelectChoiceIconAtlas(itemID, delegate(UIAtlas x){
			itemSprite.atlas = x;
		}));
		
		itemSprite.spriteName = atlas_controller.SelectChoiceIconSpriteName(itemID);
		frameSprite.spriteName = atlas_controller.Get_ChoiceItemSlotSpritemName(itemID);
	}

	void Setting_Treasure (){
		character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
		TreasureManager tr_manager = GameObject.Find("Game_System_Manager/TreasureManager").GetComponent<TreasureManager>();
		DungeonManager dgn_manager = GameObject.Find("Game_System_Manager/DungeonManager").GetComponent<DungeonManager>();
				
		Stage currentStage = dgn_manager._list.Find(delegate(Dungeon x){ 
			return x._id.Equals(character_manager.GetCurrentPlayerCharacter()._currentDungeon); 
		})._stage_list.Find(delegate(Stage x){ 
			return x._id.Contains(character_manager.GetCurrentPlayerCharacter()._currentStage); 
		});

		// The chest tier comes from the grandparent object's name: Chest_B is uncommon, Chest_C is
		// rare, and any other name is common.
		string type = transform.parent.parent.gameObject.name;

		Treasure currentTreasure = null;
		string rarity = "common";

		if (type == "Chest_B")
			rarity = "uncommon";
		else if (type == "Chest_C")
			rarity = "rare";
		
		// Picks the first treasure_chest entry of that rarity whose id is listed by the current
		// stage.
		currentTreasure = tr_manager._list.Find(delegate(Treasure x){ 
			return x._type.Equals("treasure_chest") && x._value.Equals(rarity) && currentStage._treasure_id_list.Contains(x._id);			
		});

		float totalweight = 0f;

		for (int i = 0; i < currentTreasure._item_weight.Count; i ++){
			totalweight += currentTreasure._item_weight[i];
		}
		totalweight += float.Parse(currentTreasure._gold_weight);
		totalweight += float.Parse(currentTreasure._gem_weight);

		// Weighted pick over the items, then gold, then gem. With item weights 10 and 30, gold 20
		// and gem 40 (total 100), a roll of 45 passes both items (45-10-30=5) and lands in gold; a
		// roll of 75 leaves 15 after gold and becomes gem.
		float randomNumber = UnityEngine.Random.Range(0f, totalweight);

		for (int i = 0; i < currentTreasure._item_weight.Count; i ++){
			if (randomNumber < currentTreasure._item_weight[i]){
				itemID = currentTreasure._item_id[i];
				itemAmount = currentTreasure._item_amount[i];
				// Zeroing the roll makes the gold and gem checks below skip.
				randomNumber = 0;
				break;
			}
			else{
				randomNumber -= currentTreasure._item_weight[i];
			}
		}

		if (randomNumber > 0){			
			if (randomNumber < float.Parse(currentTreasure._gold_weight)){
				itemID = "gold";
				itemAmount = int.Parse(currentTreasure._gold);
			}
			randomNumber -= float.Parse(currentTreasure._gold_weight);
		}
		if (randomNumber > 0){
			itemID = "gem";
			itemAmount = int.Parse(currentTreasure._gem);
		}		
	}

	/// <summary>
	/// Server rewards are taken in priority order: any gold first, else any gem, else the first
	/// entry in itemReward.
	/// </summary>
	void SettingTreasureFromServer() {
		if(movePlayer.gold > 0){
			itemID = "gold";
			itemAmount = (int)movePlayer.gold;
		}else if(movePlayer.gem > 0){
			itemID = "gem";
			itemAmount = (int)movePlayer.gem;
		}else{
			ItemAmount reward = (ItemAmount)movePlayer.itemReward[0];
			itemID = reward.getItemId().ToString();
			itemAmount = reward.getAmount();
		}
	}

	void AddItemToCollectedItemList(){
		if(character_manager == null){
			character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
		}

		int parsedItemID;
		// "gold" and "gem" don't parse as numbers, so those rewards return here.
		if(!int.TryParse(itemID, out parsedItemID)){
			return;
		}
		ItemAmount item = new ItemAmount(parsedItemID, itemAmount);
		ArrayList itemAmountArray = new ArrayList();
		itemAmountArray.Add (item);
	}

	void SaveCharacterData(){
	}
}
