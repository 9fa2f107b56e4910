/*
 * Sets up the stage select header from the character's current dungeon. Start tints the background
 * and picks the day or night icon and label from Game_Time_Manager. It shows a localized name for
 * known dungeon ids and hides the mode switch outside the 1xx dungeons.
 */
using UnityEngine;

public class Stage_select_controller : MonoBehaviour {
	private UISprite BG_Tint;
	private UISprite Time_Icon;
	private UILabel Time_Label;
	private UILabel Stage_Header;

	private CharacterManager character_manager;
	private string current_dungeon;


	void Start () {
		character_manager = GameObject.Find("Game_System_Manager").
			GetComponentInChildren<CharacterManager>();
		
		// Reads the dungeon through the character list at characterIndex, so the current character
		// index must already be valid.
		current_dungeon = character_manager._playerList[character_manager.characterIndex]._currentDungeon;
					
		BG_Tint = GameObject.Find("Anchor/BG_Panel/Gradient").GetComponent<UISprite>();
		Time_Icon = GameObject.Find("UI_Panel(Left side)/Time_Icon").GetComponent<UISprite>();
		Time_Label = GameObject.Find("UI_Panel(Left side)/Time_Icon/Label").GetComponent<UILabel>();
		Stage_Header = GameObject.Find("UI_Panel(Left side)/Header").GetComponent<UILabel>();

		Game_Time_Manager game_time_manager = GameObject.Find("Game_System_Manager").GetComponent<Game_Time_Manager>();
		if(game_time_manager.IsDayTime()){
			BG_Tint.color = new Color(1, 1, 1, 1);
			Time_Icon.spriteName = "Daynight_icon_01day";
			Time_Label.text = ""+Localization.Get("label_day");
		}else{
			// Night uses a dark blue tint; day leaves the gradient white.
			BG_Tint.color = new Color(0.060f, 0.231f, 0.420f, 1);
			Time_Icon.spriteName = "Daynight_icon_02night";
			Time_Label.text = ""+Localization.Get("label_night");
		}

		// Ids not listed here leave the header text unchanged.
		if(current_dungeon == "101"){
			Stage_Header.text = ""+Localization.Get("label_orgahill");
		}else if(current_dungeon == "102"){
			Stage_Header.text = ""+Localization.Get("label_venusforest");
		}else if(current_dungeon == "103"){
			Stage_Header.text = ""+Localization.Get("label_epataros");
		}else if(current_dungeon == "104"){
			Stage_Header.text = ""+Localization.Get("label_goblinlair");
		}else if(current_dungeon == "401"){
			Stage_Header.text = ""+Localization.Get("label_tombofgreed");
		}else if(current_dungeon == "402"){
			Stage_Header.text = ""+Localization.Get("label_diggerarea");
		}else if(current_dungeon == "403"){
			Stage_Header.text = ""+Localization.Get("label_flavourhunt");
		}else if(current_dungeon == "404"){
			Stage_Header.text = ""+Localization.Get("label_meatfest");
		}else if(current_dungeon == "405"){
			Stage_Header.text = ""+Localization.Get("label_golemorigin");
		}else if(current_dungeon == "406"){
			Stage_Header.text = ""+Localization.Get("label_fairytreasure");
		}

		//데일리 던전에서는 모드 스위치 숨김
		if(current_dungeon.Substring(0,1) != "1"){
			TweenAlpha.Begin(GameObject.Find("Mode_Selection"),0f,0f);
		}


	}
}
