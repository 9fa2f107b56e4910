/*
 * Fills a label with the current player character's name, or with "Lv." plus its level, once
 * Player_Moving has a character manager; isName wins over isLevel, and with neither set the label
 * is left unchanged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Player_Stats_Show : MonoBehaviour {

	private UILabel stat_label;
	public Player_Moving character_act;
	public bool isName;
	public bool isLevel;

	// Use this for initialization
	void Start () {
		character_act = GameObject.Find ("Player_Panel/Player").GetComponent<Player_Moving>();
		stat_label = (UILabel)gameObject.GetComponent ("UILabel");
		StartCoroutine (ShowUI());
	}
	
	IEnumerator ShowUI(){
		// Polls each frame, because the character manager may be assigned after this Start runs.
		yield return new WaitUntil (()=>{return character_act.characterManager != null; });
		if(isName){
			stat_label.text = character_act.characterManager._playerList[character_act.characterManager.characterIndex]._name;
		}else if (isLevel){
			stat_label.text = "Lv."+character_act.characterManager._playerList[character_act.characterManager.characterIndex]._lv;
		}
	}
}
