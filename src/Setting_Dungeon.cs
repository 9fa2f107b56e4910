/*
 * Loads a dungeon prefab from an asset bundle for a stage and sub-stage id, places it under
 * DungeonRoot, stores its numbers and place names in PlayerPrefs, and hands the instance to the
 * caller's callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Setting_Dungeon : MonoBehaviour {
	public GameObject UI;

	public IEnumerator Create_Dungeon(String stageId, String subStageId, Action<GameObject> newAction){
		GameInstantiateUtility gameInstantiateUtility = GameObject.Find("Game_System_Manager").GetComponent<GameInstantiateUtility>();
		string assetBundleName = "dungeonstage_prefab_bundle";
		string assetName = string.Empty;
		GameObject tempDungeon = null;
		
		Debug.Log(stageId + " " + subStageId);
		DungeonManager dungeon_manager = GameObject.Find ("Game_System_Manager").GetComponentInChildren<DungeonManager> ();
		// The first three characters of stageId pick the dungeon; the full stageId picks the stage
		// within it.
		Dungeon findDundgeon = dungeon_manager._list.Find (x => x._id == stageId.Substring(0,3));
		Stage findStage =  findDundgeon._stage_list.Find (x => x._id == stageId);
		// The asset stageId is the stage's _detailId plus the original character at index 5;
		// subStageId is that value, then "0", then characters 7–8 of the original subStageId.
		stageId = findStage._detailId + stageId.Substring (5,1);
		subStageId = stageId + "0" + subStageId.Substring (7,2);

		assetName = "Dungeon_" + stageId + "_" + subStageId;
		
		// A trailing "1" marks a mob variant; if no asset exists under that name, the boss variant
		// is loaded instead.
		if(stageId.Substring(stageId.Length - 1, 1) == "1"){	//mob dungeon
			yield return StartCoroutine(gameInstantiateUtility.LoadObjectFromAssetbundle(assetBundleName, assetName, x =>{tempDungeon = x;}));
			if(tempDungeon == null){	// boss
				stageId = stageId.Substring(0, stageId.Length - 1) + "0";
				subStageId = subStageId.Substring(0, 5) + "00" + subStageId.Substring(7,2);
				assetName = "Dungeon_" + stageId + "_" + subStageId;
				yield return StartCoroutine(gameInstantiateUtility.LoadObjectFromAssetbundle(assetBundleName, assetName, x =>{tempDungeon = x;}));
			}
		}else{	// boss
			// The boss variant ends stageId with "0" and puts "00" at indices 5–6 of subStageId,
			// keeping its other characters.
			stageId = stageId.Substring(0, stageId.Length - 1) + "0";
			subStageId = subStageId.Substring(0, 5) + "00" + subStageId.Substring(7,2);
			assetName = "Dungeon_" + stageId + "_" + subStageId;
			yield return StartCoroutine(gameInstantiateUtility.LoadObjectFromAssetbundle(assetBundleName, assetName, x =>{tempDungeon = x;}));
		}

		GameObject dungeon = Instantiate (tempDungeon);
		dungeon.name = "Dungeon_"+stageId+"_"+subStageId;
		dungeon.transform.parent = GameObject.Find ("DungeonRoot").transform;
		Dungeon_Data dungeon_data = dungeon.GetComponent<Dungeon_Data> ();
		
		//set data
		PlayerPrefs.SetInt ("Dungeon_number",Int32.Parse(stageId));
		// Both ids must be numeric and fit in an int, or Int32.Parse throws.
		PlayerPrefs.SetInt ("Stage_number", Int32.Parse (subStageId));
		PlayerPrefs.SetString ("Period", "D");
		PlayerPrefs.SetString ("Place_name", dungeon_data.dungeon_placeName);
		
		// An empty battle place name falls back to the place name.
		if (dungeon_data.dungeon_battlePlaceName == string.Empty) {
			PlayerPrefs.SetString ("BattlePlace_name", dungeon_data.dungeon_placeName);
		}else{
			PlayerPrefs.SetString ("BattlePlace_name", dungeon_data.dungeon_battlePlaceName);
		}
		newAction (dungeon);
	}
}
