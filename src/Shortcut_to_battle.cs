/*
 * Starts a battle straight from a shortcut panel. ShortcutTrigger reads character, stage, boss and
 * place from four labels, saves them to PlayerPrefs under the short_* keys, writes them into the
 * chosen character's entry in CharacterManager and loads the Battle scene behind a loading screen.
 * ResetTrigger runs the same setup from those saved keys instead of the labels, so ShortcutTrigger
 * must have stored them first.
 */
using UnityEngine;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;

public class Shortcut_to_battle : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{	
	
	}

	public void ShortcutTrigger()
	{
		string charText = GameObject.Find("ShortCutBattle_Panel/Frame01/char_label").GetComponent<UILabel>().text;
		string stageText = GameObject.Find("ShortCutBattle_Panel/Frame02/stage_label").GetComponent<UILabel>().text;
		string bossText = GameObject.Find("ShortCutBattle_Panel/Frame03/boss_label").GetComponent<UILabel>().text;
		string placeText = GameObject.Find("ShortCutBattle_Panel/Frame04/place_label").GetComponent<UILabel>().text;
		
		// Saved before any parsing, so ResetTrigger can rebuild the same battle later without the
		// panel.
		PlayerPrefs.SetString("short_char", charText);
		PlayerPrefs.SetString("short_stage", stageText);
		PlayerPrefs.SetString("short_boss", bossText);
		PlayerPrefs.SetString("short_place", placeText);
		
		CharacterManager charManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
		
		// The character label must hold a whole number that is a valid index into _playerList;
		// int.Parse throws otherwise.
		charManager.characterIndex = int.Parse(charText);
				
		PlayerPrefs.SetString("Period", "D");
		PlayerPrefs.SetString("Place_name", ""+placeText);
		
		// The stage text must be at least seven characters long or Substring throws; for
		// abcdefghij the dungeon becomes abc, the stage abcdefg and the sub-stage the whole text.
		charManager._playerList[charManager.characterIndex]._currentDungeon = ""+stageText.Substring(0,3);
		charManager._playerList[charManager.characterIndex]._currentStage = ""+stageText.Substring(0,7);
		charManager._playerList[charManager.characterIndex]._currentSubStage = ""+stageText;
		charManager._playerList[charManager.characterIndex]._currentPlayMode = "";
		charManager._playerList[charManager.characterIndex]._tutorialProgress = "";
		charManager._playerList[charManager.characterIndex]._currentBattleType = ""+bossText;
		// Hit points and both mana fields get fixed string values, whatever the character held
		// before.
		charManager._playerList[charManager.characterIndex]._currentHitpoint = "20000";
		charManager._playerList[charManager.characterIndex]._currentManaGuage = "3";
		charManager._playerList[charManager.characterIndex]._currentManaPoint = "3";
		
		// Rebuilt from scratch with one UsedSkillCount per learned skill, built from its parsed
		// group id and a zero; three learned skills give three entries in the same order.
		charManager._playerList[charManager.characterIndex]._learnSkillCountList = new List<UsedSkillCount>();
		for(int i=0; i<charManager._playerList[charManager.characterIndex]._learnSkillList.Count;i++)
		{
			UsedSkillCount usedSkillCount = new UsedSkillCount(int.Parse(charManager._playerList[charManager.characterIndex]._learnSkillList[i]._skill_group_id),0);
			charManager._playerList[charManager.characterIndex]._learnSkillCountList.Add(usedSkillCount);
		}
		
		charManager.ClearPlayerCharacterCollectedInStage();	
		GameSceneUtility.LoadSceneWithLoading("Battle");
	}
	
	public void ResetTrigger()
	{
		CharacterManager charManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
		
		// Mirrors ShortcutTrigger step for step but reads the short_* keys, so a change to one
		// method needs the same change in the other.
		charManager.characterIndex = int.Parse(PlayerPrefs.GetString("short_char"));
				
		PlayerPrefs.SetString("Period", "D");
		PlayerPrefs.SetString("Place_name", ""+PlayerPrefs.GetString("short_place"));
		
		charManager._playerList[charManager.characterIndex]._currentDungeon = ""+PlayerPrefs.GetString("short_stage").Substring(0,3);
		charManager._playerList[charManager.characterIndex]._currentStage = ""+PlayerPrefs.GetString("short_stage").Substring(0,7);
		charManager._playerList[charManager.characterIndex]._currentSubStage = ""+PlayerPrefs.GetString("short_stage");
		charManager._playerList[charManager.characterIndex]._currentPlayMode = "";
		charManager._playerList[charManager.characterIndex]._tutorialProgress = "";
		charManager._playerList[charManager.characterIndex]._currentBattleType = ""+PlayerPrefs.GetString("short_boss");
		charManager._playerList[charManager.characterIndex]._currentHitpoint = "20000";
		charManager._playerList[charManager.characterIndex]._currentManaGuage = "3";
		charManager._playerList[charManager.characterIndex]._currentManaPoint = "3";
		
		charManager._playerList[charManager.characterIndex]._learnSkillCountList = new List<UsedSkillCount>();
		for(int i=0; i<charManager._playerList[charManager.characterIndex]._learnSkillList.Count;i++)
		{
			UsedSkillCount usedSkillCount = new UsedSkillCount(int.Parse(charManager._playerList[charManager.characterIndex]._learnSkillList[i]._skill_group_id),0);
			charManager._playerList[charManager.characterIndex]._learnSkillCountList.Add(usedSkillCount);
		}
		
		charManager.ClearPlayerCharacterCollectedInStage();	
		GameSceneUtility.LoadSceneWithLoading("Battle");
	}
	
}
