/*
 * Switches the map between normal and hard difficulty, restyles the difficulty label, and has
 * Setup_Map re-check its stages after each switch. CheckMode waits for Setup_Map to finish
 * creating stages, then reads the character's "_difficulty" pref. Coming from the Daily_Dungeon
 * scene forces normal; otherwise an empty or "Normal" value selects normal and "Elite" selects
 * hard. isFinishSetMode turns true after that first choice. Set_StagelColor paints a stage's
 * scroll sprite and label in the colours of the current game_mode.
 */
using UnityEngine;
using System.Collections;

public class Map_Difficulty_Controller : MonoBehaviour {
	public enum Game_Mode{
		Normal,
		Hard
	}

	public Map_Difficulty_Controller.Game_Mode game_mode;
	public UILabel Difficulty_Font;
	public Color Normal_Top_Gradient;
	public Color Normal_Bot_Gradient;
	public Color Hard_Top_Gradient;
	public Color Hard_Bot_Gradient;
	public UISprite Stage_Scroll;
	public Color Scroll_Hard_Color;
	public UILabel Stage_Label;
	public Color Label_Hard_Top_Gradient;
	public Color Label_Hard_Bot_Gradient;
	public bool isFinishSetMode = false;

	private string Diffuculty;
	private Setup_Map setupMap;

	void Start () {
		setupMap = GameObject.Find ("Setup_Map").GetComponent<Setup_Map> ();
		StartCoroutine (CheckMode ());
	}
		
	/// <summary>
	/// The parameters hide the fields of the same name, so the widgets passed in are coloured, not
	/// the inspector ones.
	/// </summary>
	public void Set_StagelColor(UISprite Stage_Scroll, UILabel Stage_Label){
		if (game_mode == Map_Difficulty_Controller.Game_Mode.Normal) {
			Stage_Scroll.color = new Color (1f, 1f, 1f, 1f);
			Stage_Label.color = new Color(0f,0f,0f,1f);
			Stage_Label.gradientBottom = new Color(0f,0f,0f,1f);
			Stage_Label.gradientTop = new Color(0f,0f,0f,1f);
		} else {
			Stage_Scroll.color = Scroll_Hard_Color;
			Stage_Label.color = new Color(1f,1f,1f,1f);
			Stage_Label.gradientBottom = Label_Hard_Bot_Gradient;
			Stage_Label.gradientTop = Label_Hard_Top_Gradient;
		}
	}

	private IEnumerator CheckMode(){
		yield return new WaitUntil (() => setupMap.Get_FishishCreateStage());
		Diffuculty = PlayerPrefs.GetString (setupMap.character_manager.GetCurrentPlayerCharacter ()._id + "_difficulty");
		if (PlayerPrefs.GetString ("LastScene") == "Daily_Dungeon") {
			Set_To_DailyNormal();
		}else if (Diffuculty == string.Empty || Diffuculty == "Normal") {
			Set_To_Normal ();
		} else if (Diffuculty == "Elite") {
			Set_To_Hard ();
		}
		isFinishSetMode = true;
	}

	/// <summary>
	/// Differs from Set_To_Normal only in not saving the choice, so the character's stored
	/// difficulty is kept after a daily visit.
	/// </summary>
	public void Set_To_DailyNormal(){
		Difficulty_Font.text = string.Empty + Localization.Get ("label_normal");
		Difficulty_Font.gradientTop = Normal_Top_Gradient;
		Difficulty_Font.gradientBottom = Normal_Bot_Gradient;
		game_mode = Map_Difficulty_Controller.Game_Mode.Normal;
		setupMap.CheckStage ();
	}

	public void Set_To_Normal(){
		Difficulty_Font.text = string.Empty + Localization.Get ("label_normal");
		Difficulty_Font.gradientTop = Normal_Top_Gradient;
		Difficulty_Font.gradientBottom = Normal_Bot_Gradient;
		game_mode = Map_Difficulty_Controller.Game_Mode.Normal;
		PlayerPrefs.SetString(setupMap.character_manager.GetCurrentPlayerCharacter()._id+"_difficulty", "Normal");
		setupMap.CheckStage ();
	}

	public void Set_To_Hard(){
		Difficulty_Font.text = string.Empty +Localization.Get ("label_hard");
		Difficulty_Font.gradientTop = Hard_Top_Gradient;
		Difficulty_Font.gradientBottom = Hard_Bot_Gradient;
		game_mode = Map_Difficulty_Controller.Game_Mode.Hard;
		// Hard mode is stored as "Elite", the value CheckMode reads back.
		PlayerPrefs.SetString(setupMap.character_manager.GetCurrentPlayerCharacter()._id+"_difficulty", "Elite");
		setupMap.CheckStage ();
	}
}
