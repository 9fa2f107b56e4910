/*
 * Fills a label with the main character's or its monster's name, level or class, picked by
 * inspector flags. The coroutine waits for an object named MainCharacter and for its
 * Character_Action to report components ready, then writes the text once.
 */
using UnityEngine;
using System.Collections;

public class Monster_Name : MonoBehaviour {

	UILabel name_label;
	public Character_Action character_act;
	public bool isMonster = false;
	public bool isName = false;
	public bool isLevel = false;
	public bool isClass = false;
	public bool isIcon = false;

	// Use this for initialization
	void Start () {
		StartCoroutine (GetAllComponent ());
	}

	IEnumerator GetAllComponent(){
		yield return new WaitUntil(() => GameObject.Find("MainCharacter") != null);
		character_act = GameObject.Find ("MainCharacter").GetComponent<Character_Action> ();
        name_label = gameObject.GetComponent<UILabel>();

        yield return new WaitUntil (() => character_act.isGetComponent);
        ShowMonsterData ();
	}

	void ShowMonsterData(){
		// Flags are checked as name, then level, then class, so only the first set one counts;
		// class ignores isMonster.
		if (isName == true) {
			if(isMonster == true){
				name_label.text = GameWordingUtility.Get_NormalLocalize(character_act.Monster.Monster_name);
			}else{
				name_label.text = character_act.character_manager._playerList[character_act.character_manager.characterIndex]._name;
			}
		}
		else if (isLevel == true){
			if(isMonster == true){
				name_label.text = "Lv. " + character_act.Monster.Level;
			}else{
				name_label.text = "Lv. " + character_act.Stat_Level;
			}
		}
		else if(isClass == true){
			name_label.text = "" + character_act.Stat_Class;
		}
	}
}
