/*
 * Makes one of the eight boss chests clickable. On a permitted first click it opens, locks the
 * other chests, shows the result buttons and records its reward in the main character's loot.
 * boxID, from 1 to 8, ties the chest to reward slot boxID - 1 and to a fixed spot for its reward
 * pop-up.
 */
using UnityEngine;
using com.pelroFen.chaosSphere.common.networkObject;

public class Treasure_chest_battle : MonoBehaviour
{
	
	#region Fields

	/// <summary>
	/// Set for every chest by TreasureChestBattle_Controller.TreasureAllowOpen and cleared by
	/// TreasureNotAllowOpen.
	/// </summary>
	public bool isAllowedOpen;
	public string itemID;
	public int boxID;
	public int item_amount;


	private Game_Sound_Manager SoundManager;
	/// <summary>
	/// Stays true once the chest has opened, so later clicks and Repick shakes skip it.
	/// </summary>
	private bool isOpen;
	
	#endregion

	#region MonoBehaviour

	void Start()
	{
		SoundManager = GameObject.Find ("Game_Sound_Manager").GetComponent<Game_Sound_Manager>();
	}
	
	void OnClick(){
		
		// isOpen is set before anything else, so a chest opens at most once even when picking is
		// reopened.
		if (isAllowedOpen && !isOpen) {
			isOpen = true;
			string tempItem;
			int pickedAmount;
			TreasureChestBattle_Controller treasure = GameObject.Find ("Treasure_Chest_Camera").GetComponent<TreasureChestBattle_Controller> ();
			Character_Action Player = GameObject.Find ("MainCharacter").GetComponent<Character_Action> ();
			// Locking every chest first means only this one opens in the current round.
			treasure.TreasureNotAllowOpen ();
			treasure.ShowChestButton ();
			gameObject.GetComponent<Animation> ().Play ("Open");
			SoundManager.PlaySFX_Blunt (Game_Sound_Manager.AudioIndex.DUNGEON_CHEST);
			// The color (4, 4, 4) flashes the chest bright for 0.3 seconds; the second tween,
			// delayed by 0.3, returns it to white.
			iTween.ColorTo (gameObject, iTween.Hash ("color", new Color (4f, 4f, 4f, 1f), "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad));
			iTween.ColorTo (gameObject, iTween.Hash ("color", new Color (1f, 1f, 1f, 1f), "time", 0.3f, "delay", 0.3f, "easetype", iTween.EaseType.easeInQuad));
		
		
			GameObject open = (GameObject)Instantiate (Resources.Load ("Prefabs/Treasure/treasure_open", typeof(GameObject)));
			open.transform.position = gameObject.transform.position;
		
			// With no server pick set, the reward comes from the chest's own slot; otherwise the
			// server's picked reward is shown instead, read as gold if positive, else gem if
			// positive, else an item, as the chest slots are.
			ChoosableItem pick = Player.character_manager.GetCurrentPlayerCharacter ()._currentPickTreasure;
			if (pick == null) {
				tempItem = treasure.itemIDList[boxID - 1];
				pickedAmount = treasure.itemAmountList[boxID - 1];
			} else if (pick.getGold () > 0) {
				tempItem = "gold";
				pickedAmount = pick.getGold ();
			} else if (pick.getGem () > 0) {
				tempItem = "gem";
				pickedAmount = pick.getGem ();
			} else {
				tempItem = pick.getItemId () + "";
				pickedAmount = pick.getAmount ();
			}
			// Gold and gem picks join the stage's collected currency; picks of the same item id
			// are merged into one loot entry by summing amounts.
			int Indextemp = Player.dropListItemID.FindIndex (x => x.Equals (tempItem));
			if (tempItem == "gold" || tempItem == "gem") {
				Player.character_manager.editPlayerCharacterCollectedCurrencyInStage (tempItem == "gold" ? pickedAmount : 0, tempItem == "gem" ? pickedAmount : 0);
			} else if (Indextemp == -1) {
				Player.dropListItemID.Add (tempItem);
				Player.dropListAmount.Add (pickedAmount);
			} else {
				Player.dropListAmount [Indextemp] += pickedAmount;
			}
			// LootCount counts distinct item ids; gold and gem never enter the drop list.
			Player.LootCount = Player.dropListItemID.Count;
			
			GameObject getItem = Instantiate(Resources.Load("Prefabs/Battle/ItemGet", typeof(GameObject))) as GameObject;
			getItem.transform.parent = GameObject.Find("Camera/Anchor/Treasure Panel").transform;
			getItem.transform.localScale = new Vector3(1f, 1f, 1f);
			
			Atlas_ItemIcon_Controller atlasController = GameObject.Find ("Character").GetComponent<Atlas_ItemIcon_Controller> ();
			
				UISprite itemSprite = getItem.transform.Find("Item").GetComponent<UISprite> ();
				// The icon's atlas is set when the coroutine's callback runs, while the sprite
				// name is set at once.
				StartCoroutine (atlasController.SelectChoiceIconAtlas (tempItem, delegate(UIAtlas atlas) {
				itemSprite.atlas = atlas;
			}));
				itemSprite.spriteName = atlasController.SelectChoiceIconSpriteName (tempItem);
			
			UILabel name = getItem.transform.Find ("Detail_Panel/Text").GetComponent<UILabel> ();
			name.text = atlasController.selectChoiceItemName (tempItem);
			UISprite framePanel = getItem.transform.Find ("Frame").GetComponent<UISprite> ();
			
			framePanel.spriteName = atlasController.Get_ChoiceItemSlotSpritemName (tempItem);
			
			// Boxes 1 to 4 pop up at local y 180 and rise to 200, and boxes 5 to 8 start at y 0
			// and rise to 20. The columns sit at x -345, -115, 125 and 355. Any other boxID leaves
			// the pop-up where it was created.
			if (boxID == 1) {
				getItem.transform.localPosition = new Vector3 (-345f, 180f, 0f);
				iTween.MoveTo (getItem, iTween.Hash ("position", new Vector3 (-345f, 200f, 0f), "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad, "islocal", true));
			} else if (boxID == 2) {
				getItem.transform.localPosition = new Vector3 (-115f, 180f, 0f);
				iTween.MoveTo (getItem, iTween.Hash ("position", new Vector3 (-115f, 200f, 0f), "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad, "islocal", true));
			} else if (boxID == 3) {
				getItem.transform.localPosition = new Vector3 (125f, 180f, 0f);
				iTween.MoveTo (getItem, iTween.Hash ("position", new Vector3 (125f, 200f, 0f), "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad, "islocal", true));
			} else if (boxID == 4) {
				getItem.transform.localPosition = new Vector3 (355f, 180f, 0f);
				iTween.MoveTo (getItem, iTween.Hash ("position", new Vector3 (355f, 200f, 0f), "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad, "islocal", true));
			} else if (boxID == 5) {
				getItem.transform.localPosition = new Vector3 (-345f, 0f, 0f);
				iTween.MoveTo (getItem, iTween.Hash ("position", new Vector3 (-345f, 20f, 0f), "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad, "islocal", true));
			} else if (boxID == 6) {
				getItem.transform.localPosition = new Vector3 (-115f, 0f, 0f);
				iTween.MoveTo (getItem, iTween.Hash ("position", new Vector3 (-115f, 20f, 0f), "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad, "islocal", true));
			} else if (boxID == 7) {
				getItem.transform.localPosition = new Vector3 (125f, 0f, 0f);
				iTween.MoveTo (getItem, iTween.Hash ("position", new Vector3 (125f, 20f, 0f), "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad, "islocal", true));
			} else if (boxID == 8) {
				getItem.transform.localPosition = new Vector3 (355f, 0f, 0f);
				iTween.MoveTo (getItem, iTween.Hash ("position", new Vector3 (355f, 20f, 0f), "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad, "islocal", true));
			}
		}
		
	}
	
	/// <summary>
	/// Only chests not yet opened shake, so opened chests stay still.
	/// </summary>
	public void Repick(){
		
		if(!isOpen)
			gameObject.GetComponent<Animation>().Play("Shake");
		
	}
	
	#endregion

}
