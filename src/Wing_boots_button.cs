/*
 * Drives a movement-item button: button n moves the player exactly n steps by spending one
 * matching item instead of spinning the clock. Start caches the scene components and shows the
 * item count. In client or empty game mode, a press spends the item locally and starts moving. In
 * server mode, it sends a request, and UseBootResult later starts the same move.
 */
using UnityEngine;

public class Wing_boots_button : MonoBehaviour {
	private CharacterManager characterManager;
	private InventoryManager inventoryManager;
	private DungeonSystem_Service dungeon_service;
	
	private InventoryItem moveToken;	// item
	
	private Player_Moving movePlayer;
	private Clock_Random clock;
	private UILabel item_amount;
	
	private string itemId;
	private int itemAmount;
	public int buttonNum;
	
	// Use this for initialization
	void Start () {
		inventoryManager = GameObject.Find ("Game_System_Manager").GetComponentInChildren<InventoryManager> ();
		characterManager = GameObject.Find ("Game_System_Manager").GetComponentInChildren<CharacterManager> ();
		dungeon_service = GameObject.Find ("Game_Service_Manager").GetComponentInChildren<DungeonSystem_Service> ();
		
		movePlayer = GameObject.Find ("Player_Panel/Player").GetComponent<Player_Moving>();
		clock = (Clock_Random)GameObject.Find ("Pivot_compass").GetComponent ("Clock_Random");
		
		item_amount = transform.Find ("amount").GetComponent<UILabel> ();
		
		CheckValue ();
		updateItemAmount ();
	}
	
	void OnClick(){
		// A press is accepted only while the player is idle, the clock is still and no event is
		// running, and at least one item is owned.
		if (!movePlayer.isMoving && !clock.isSpin && !movePlayer.isEvent && itemAmount > 0) {
			UseBoots();
		}
	}
	
	public void UseBoots(){
		movePlayer.FadeOutUI ();	// make can't see walkback and findway button bug
		
		// single/client
		if (PlayerPrefs.GetString ("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString ("GAME_MODE") == string.Empty) {
			// Setting isSpin makes the OnClick guard reject further presses until it is cleared.
			clock.isSpin = true;
			clock.dice = buttonNum;
			movePlayer.remainMove = buttonNum;
			
			// Only the first stack that CheckValue found with a positive amount is reduced; the
			// amount is stored as a string.
			moveToken._amount = (int.Parse (moveToken._amount) - 1).ToString ();	// amount -1
			// The total is re-read across all stacks of the item, and a non-empty stack is picked for the next use.
			CheckValue ();
			updateItemAmount ();	// update Item
			
			StartCoroutine (movePlayer.Moving ());
		} else {
			// server
			clock.isSpin = true;
			// The server path spends nothing locally; the count is re-read in UseBootResult.
			dungeon_service.sendForceWalkStep (int.Parse (itemId), this);
		}
	}
	
	public void UseBootResult(){
		clock.isSpin = true;
		clock.dice = buttonNum;
		movePlayer.remainMove = buttonNum;
		
		// Sets the dice and step count like the client path but does not reduce any stack, so the
		// count reflects whatever the inventory holds when it is re-read.
		CheckValue ();
		updateItemAmount ();	// update Item
		
		StartCoroutine (movePlayer.Moving ());
	}
	
	public void updateItemAmount(){
		item_amount.text = itemAmount.ToString ();
	}
	
	private void CheckValue(){
		// Buttons 1–6 each map to one item id; any other buttonNum keeps the previous itemId.
		if (buttonNum == 1) {
			itemId = "8900400";
		} else if (buttonNum == 2) {
			itemId = "8900500";
		} else if (buttonNum == 3) {
			itemId = "8900600";
		} else if (buttonNum == 4) {
			itemId = "8900700";
		} else if (buttonNum == 5) {
			itemId = "8900800";
		} else if (buttonNum == 6) {
			itemId = "8900900";
		}
		// Picks the first stack of this item with a positive amount; the shown total comes from
		// FindAllItemAmount, and it is 0 when no such stack exists.
		moveToken = characterManager.GetCurrentPlayerCharacter()._inventoryItemList.Find (x => x._item_id.Equals (itemId) && int.Parse (x._amount) > 0);
		
		if (moveToken != null) {
			itemAmount = inventoryManager.FindAllItemAmount (itemId, characterManager.GetCurrentPlayerCharacter()._inventoryItemList);
		}else{
			itemAmount = 0;
		}
	}
}
