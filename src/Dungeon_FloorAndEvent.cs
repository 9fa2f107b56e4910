/*
 * Holds one dungeon tile's links to the next floors and directions, plus its event type and
 * values. In the Dungeon scene, Start finds the event sprite for tiles hidden as mystery. For
 * condition_door tiles it builds a turn counter from value1, which Update refreshes as the
 * player's moveTurn grows until the door locks. In other scenes isDungeon stays false, so Update
 * does nothing. The private Edit and Remove helpers rewrite tile fields, child names and sprite
 * depths.
 */
using UnityEngine;
using System.Collections.Generic;

public class Dungeon_FloorAndEvent : MonoBehaviour {
	public List<string> nextFloor;
	public List<string> nextDirection;
	public string eventType, eventCondition, eventHide, value1, value2;
	public bool isLock, isChooseWay, isPass, isDungeon;
	public int own_depth;
	private Player_Moving player;
	private UISprite eventSprite;
	private int remainTurn, oldMoveTurn;
	private GameObject BLOCK_COUNT;
	private UISprite BLOCK_NUM_0, BLOCK_NUM_1, BLOCK_NUM_2;

	// Use this for initialization
	void Start () {
		if (GameSceneUtility.GetCurrentSceneName() == "Dungeon") {
			isDungeon = true;
			if (eventType != "none" && eventType != string.Empty && eventHide == "mystery") {
				// The child is found by event type plus the name's suffix from '(' on, so the name
				// must contain '('. For example, "Floor (12)" with eventType battle finds
				// "battle(12)".
				eventSprite = transform.Find(eventType + name.Substring(name.IndexOf('('), name.Length - name.IndexOf('('))).GetComponent<UISprite>();
			}
			if (eventType == "condition_door") {
				if (player == null) {
					player = GameObject.Find("DungeonRoot/Player_Panel/Player").GetComponent<Player_Moving>();
				}
				oldMoveTurn = 0;
				// value1 is the turn limit; int.Parse throws if it is not numeric.
				remainTurn = int.Parse(value1);
				BLOCK_COUNT = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Dungeon/Block_Turn_Count", typeof(GameObject)));
				BLOCK_COUNT.transform.parent = gameObject.transform;
				BLOCK_COUNT.transform.localScale = new Vector3(1, -1, 1);
				BLOCK_COUNT.transform.localPosition = new Vector3(0, 0, 0);
				BLOCK_NUM_0 = BLOCK_COUNT.transform.Find("Num_0").GetComponent<UISprite>();
				BLOCK_NUM_1 = BLOCK_COUNT.transform.Find("Num_1").GetComponent<UISprite>();
				BLOCK_NUM_2 = BLOCK_COUNT.transform.Find("Num_2").GetComponent<UISprite>();
				// The counter draws 2 above the tile, with its digit children stacked above it in
				// transform order.
				SetDepthSprite(BLOCK_COUNT.GetComponent<UISprite>(), transform.GetComponent<UISprite>().depth + 2, true);
				SetRemainTurnSprite();
				// If the player has already passed this sub-stage, the door locks at once.
				if (player.CheckPassedSubStage()) {
					Turn_Condition_Door_Event_Passed();
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (!isLock && !isPass && isDungeon) {
			if (eventType == "condition_door")
				Turn_Condition_Door_Event();
		} 
	}

	public void PassThisEvent () {
		isPass = true;
		if (eventType == "condition_door") {
			BLOCK_COUNT.SetActive (false);
		}
	}

	private void Turn_Condition_Door_Event () {
		if (player == null) {
			player = GameObject.Find("DungeonRoot/Player_Panel/Player").GetComponent<Player_Moving>();
		}
		// Recomputes only when moveTurn has advanced. For example, with value1 "5", moveTurn 3
		// leaves 2. At 5 the door locks, hides the counter and shows the golem sprite.
		if (oldMoveTurn < player.moveTurn) {
			oldMoveTurn = player.moveTurn;
			remainTurn = int.Parse(value1) - oldMoveTurn;
			SetRemainTurnSprite();
			if (remainTurn <= 0) {
				remainTurn = 0;
				isLock = true;
				BLOCK_COUNT.SetActive(false);
				transform.GetChild(0).GetComponent<UISprite>().spriteName = "Trans_golemblock_on";
			}
		}
	}

	private void Turn_Condition_Door_Event_Passed () {
		remainTurn = 0;
		if (remainTurn <= 0) {
			remainTurn = 0;
			isLock = true;
			BLOCK_COUNT.SetActive(false);
			transform.GetChild(0).GetComponent<UISprite>().spriteName = "Trans_golemblock_on";
		}
	}

	private void SetRemainTurnSprite () {
		// One digit uses Num_0 alone. Two digits use Num_1 for tens and Num_2 for units, so 23
		// shows Digit_2 and Digit_3. Values of 100 or more leave the sprites unchanged.
		if (remainTurn < 10) {
			BLOCK_NUM_0.spriteName = "Digit_" + remainTurn;
			BLOCK_NUM_0.alpha = 1;
			BLOCK_NUM_1.alpha = 0;
			BLOCK_NUM_2.alpha = 0;
		} else if (remainTurn >= 10 && remainTurn < 100) {
			BLOCK_NUM_0.alpha = 0;
			BLOCK_NUM_1.alpha = 1;
			BLOCK_NUM_2.alpha = 1;
			BLOCK_NUM_1.spriteName = "Digit_" + remainTurn / 10;
			BLOCK_NUM_2.spriteName = "Digit_" + remainTurn % 10;
		}
	}
	
	private void SetDepthSprite (UISprite mainSprite, int newDepth, bool child) {
		int num = 0;
		// The post-increment gives the main sprite newDepth and each child newDepth+1, +2 and so
		// on. Every child must carry a UISprite.
		mainSprite.depth = newDepth + num++;
		if (child) {
			foreach (Transform children in mainSprite.transform) {
				children.GetComponent<UISprite>().depth = newDepth + num++;
			}
		}
	}
    
	public void SetSpriteWithEventType (string _event) {
		// Chest sprites take their tier from value1, so "rare" gives Item_chest_rare.
		if (_event == "treasure_chest") {
			eventSprite.spriteName = "Item_chest_" + value1;
		} else {
			eventSprite.spriteName = _event;
		}
	}
	
	public void RemoveSpriteAnimation () {
		eventSprite.transform.GetComponent<Animator>().enabled = false;
	}
	
	private void EditDungeon () {
		EditPassageDepth();
	}

	private void RemoveJunkScript () {
		// Removes only this component from tiles with no event type or with "dec" in the name.
		if ( eventType == string.Empty || gameObject.name.Contains("dec")) {
			Destroy(this);
		}
	}

	private void RemoveJunkConditionBLock () {
		if(eventType == "condition_door") {
			Destroy(transform.Find("Block_Turn_Count(Clone)").gameObject);
		}
	}

	private void EditCrossroadToFixCrossroad () {
		// A crossroad with a single exit becomes fix_crossroad, and child names are renamed to
		// match. EditFixCrossroadEventType then sets its condition to pass.
		if (eventType.ToLower() == "crossroad" && nextDirection.Count == 1) {
			eventType = "fix_crossroad";
			for ( int i=0; i<transform.childCount; i++ ) {
				GameObject child = transform.GetChild(i).gameObject;
				if (child.name.Contains("crossroad")) {
					child.name = child.name.Replace("crossroad", "fix_crossroad");
				}
			}
		}
	}

	private void ChangeLevelSubstageId () {
		if (eventType.ToLower() == "change_level" && value2.Length > 2) {
			Debug.Log(name);
			// Keeps the last two characters, so "0103" becomes "03".
			value2 = value2.Substring(value2.Length-2, 2);
		}
	}

	private void EditSpriteNameTreasureChest(){
		if (eventType.ToLower() == "treasure_chest") {
			// Maps the numeric tiers 1, 2 and 3 to names; any other value is kept and used in the
			// sprite name as is.
			if ( value1 == "1" ) {
				value1 = "common";
			} else if ( value1 == "2" ) {
				value1 = "uncommon";
			} else if ( value1 == "3" ) {
				value1 = "rare";
			}
			UISprite eventSprite = transform.GetChild(0).GetComponentInChildren<UISprite>();
			eventSprite.spriteName = "Item_chest_"+value1;
		}
	}

	private void EditFixCrossroadEventType () {
		if (eventType.ToLower() == "fix_crossroad"){
			eventCondition = "pass";
		}
	}

	private void EditPassageDepth () {
		if (eventType.ToLower () == "change_level") {
			UISprite eventSprite = transform.GetChild(0).GetComponentInChildren<UISprite>();
			UISprite floorSprite = GetComponent<UISprite>();
			if (eventSprite.spriteName.ToLower().Contains("passage_b")) {
				// Logs the tile and its great-grandparent when the depth differs, then forces the
				// passage_b sprite to floor depth plus 4.
				if (eventSprite.depth != floorSprite.depth + 4) {
					Debug.Log(floorSprite.name + " " + floorSprite.transform.parent.parent.parent.name);
				}
				eventSprite.depth = floorSprite.depth + 4;
			}
		}
	}
}
