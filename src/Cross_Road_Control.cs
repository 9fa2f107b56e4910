/*
 * Shows up to four direction buttons at a crossroad and applies the chosen one. Check_Road must
 * run first: it calls Setting to slot the child buttons by name, then enables one button per
 * nextDirection entry. ChooseDirection writes the button's id into Player_Moving.indexNextFloor.
 * It then either resumes movement locally through SetPlayerMove or sends the direction to the
 * dungeon service. ForceChooseWay and RandomChooseDirection choose without a click.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Cross_Road_Control : MonoBehaviour {
	public int wayCount;
	public int onlyWayIndex;
	public bool isClick, isFinish;
	public Cross_Road_Button[] wayList;
	private Player_Moving movePlayer;
	private List<int> wayIndexList;

	// Use this for initialization
	void Start () {
	 	     
	}

	private void Setting () {
		// The array is sized by child count, but the slots are fixed by name: 0 up, 1 bottom, 2
		// right, 3 left.
		wayList = new Cross_Road_Button[transform.childCount];
		wayIndexList = new List<int> ();
		foreach (Cross_Road_Button cb in transform
                       .GetComponentsInChildren<Cross_Road_Button>()) {
			if (cb.gameObject.name.ToLower().Contains("up")) {
				wayList [0] = cb;
			} else if (cb.gameObject.name.ToLower().Contains("bottom")) {
				wayList [1] = cb;
			} else if (cb.gameObject.name.ToLower().Contains("right")) {
				wayList [2] = cb;
			} else if (cb.gameObject.name.ToLower().Contains("left")) {
				wayList [3] = cb;
			}
			cb.gameObject.SetActive (false);
		}
	}

	public void Check_Road (List<string> nextDirection) {
		Setting ();
		for (int i = 0; i < nextDirection.Count; i++) {
			int index = 0;
			if (nextDirection[i] == "top") {
				index = 0;
				wayList [index].direction = "north";
			} else if(nextDirection[i] == "bottom") {
				index = 1;
				wayList [index].direction = "south";
			} else if(nextDirection[i] == "right") {
				index = 2;
				wayList [index].direction = "east";
			} else if(nextDirection[i] == "left") {
				index = 3;
				wayList [index].direction = "west";
			}
			wayList [index].gameObject.SetActive (true);
			// The id is the entry's position in nextDirection, not its slot. For example,
			// ["right","top"] gives the east button id 0 and the north button id 1.
			wayList [index].id = i;
			wayCount++;
			// After the loop this holds the last slot enabled, which is the only way when wayCount
			// is 1; ForceChooseWay relies on it.
			onlyWayIndex = index;
			wayIndexList.Add (index);
		}
	}
	
	/// <summary>
	/// Fades the panel, waits 0.5 s, ends the event and schedules this object's destruction in 5 s.
	/// It then continues with any remaining steps or finishes moving.
	/// </summary>
	public IEnumerator SetPlayerMove () {
		TweenAlpha.Begin(gameObject, 0.2f, 0);
		yield return new WaitForSeconds(0.5f);
		movePlayer.FinishEvent();
		Destroy(gameObject, 5);
		if(movePlayer.remainMove > 0){
			StartCoroutine(movePlayer.Moving());
		} else {
			movePlayer.FinishMoving();
		}
		isFinish = true;          
	}

	public void ChooseDirection (int id, string direction) {
		if(movePlayer == null){
			movePlayer = GameObject.Find("Player_Panel/Player").GetComponent<Player_Moving>();
		}
		movePlayer.indexNextFloor = id;
		movePlayer.ChangeCurrentEventFloor(false);
		// A GAME_MODE of CLIENT, or no value, resolves locally; any other mode hands the direction
		// and this control to the dungeon service.
		if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty) {
			StartCoroutine(SetPlayerMove());
	   	} else {
	   		DungeonSystem_Service dungeon_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<DungeonSystem_Service>();
	      	dungeon_service.sendChooseDirection(direction, this);
      	}
	}

	public void ForceChooseWay () {
		movePlayer = GameObject.Find("Player_Panel/Player").GetComponent<Player_Moving>();
		movePlayer.indexNextFloor = wayList[onlyWayIndex].id;
		movePlayer.ChangeCurrentEventFloor(false);
		StartCoroutine(SetPlayerMove());
	}

	public void RandomChooseDirection () {
		// Picks uniformly among enabled slots and goes through ChooseWay, so the isClick guard
		// still applies.
		wayList[wayIndexList[Random.Range(0,wayIndexList.Count)]].ChooseWay();
	}
}
