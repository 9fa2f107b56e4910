/*
 * Applies a stored graphics preset and is also a settings button that changes it: each preset sets
 * a resolution and a quality level. The instance marked as menu, on Start, saves the screen size
 * as a baseline, reapplies the saved preset, sets the UI language and raises the NPC reset flags.
 * Other instances only read the baseline back, so the buttons need a menu instance to have stored
 * it first.
 */
using UnityEngine;

public class GameQualitySetting : MonoBehaviour {

	public enum Button_Type
	{
		High,
		Normal,
		Low
	}

	public Button_Type Type;
	private int ScreenWidth;
	private int ScreenHeight;

	private int CurrentQualitySetting;
	public bool isMenu;

	void Start() {
		if (isMenu) {
			// The saved size wins over the current screen size, which is used only when nothing is
			// saved yet. Writing it back at once keeps a later halved resolution from becoming the
			// new baseline.
			ScreenWidth = PlayerPrefs.GetInt ("OriginalScreenWidth", Screen.width);
			ScreenHeight = PlayerPrefs.GetInt ("OriginalScreenHeight", Screen.height);
			// Records the first-seen screen size as the full-resolution baseline that every other
			// instance reads back.
			Application.targetFrameRate = 60;

			PlayerPrefs.SetInt ("OriginalScreenWidth", ScreenWidth);
			PlayerPrefs.SetInt ("OriginalScreenHeight", ScreenHeight);

			// A missing key reads as 0 and is treated like High. Any value other than 0 to 3
			// leaves resolution and quality unchanged.
			CurrentQualitySetting = PlayerPrefs.GetInt ("CurrentQualitySetting");
			if(CurrentQualitySetting == 1 || CurrentQualitySetting == 0)
			{
				Screen.SetResolution (ScreenWidth, ScreenHeight, true);
				QualitySettings.SetQualityLevel (6, true);
			}
			else if(CurrentQualitySetting == 2)
			{
				Screen.SetResolution (ScreenWidth, ScreenHeight, true);
				QualitySettings.SetQualityLevel (7, true);
			}
			else if(CurrentQualitySetting == 3)
			{
				Screen.SetResolution(ScreenWidth / 2, ScreenHeight / 2, true);
				QualitySettings.SetQualityLevel (8, true);
			}

			// Set langauge
			if (PlayerPrefs.GetString ("option_localize") == "thai" || PlayerPrefs.GetString ("option_localize") == string.Empty) {
				Localization.language = "THAI";
			} else if (PlayerPrefs.GetString ("option_localize") == "eng") {
				Localization.language = "ENGLISH";
			}

			PlayerPrefs.SetString ("Reset_NPC_SHOP", "true");
			PlayerPrefs.SetString ("Reset_NPC_BLACKSMITH", "true");
			PlayerPrefs.SetString ("Reset_NPC_ALCHEMY", "true");
			PlayerPrefs.SetString ("Reset_NPC_PVP", "true");
			PlayerPrefs.SetString ("Reset_NPC_COSTUME", "true");
		}
		else
		{
			// With no default given, these read 0 if no menu instance has saved the baseline yet.
			ScreenWidth = PlayerPrefs.GetInt ("OriginalScreenWidth");
			ScreenHeight = PlayerPrefs.GetInt ("OriginalScreenHeight");
		}
	}

	void OnClick() {
		if(Type == Button_Type.High)
		{
			PlayerPrefs.SetInt ("CurrentQualitySetting", 1);
			Screen.SetResolution (ScreenWidth, ScreenHeight, true);
			QualitySettings.SetQualityLevel (6, true);
			Debug.Log ("High");
		}
		else if(Type == Button_Type.Normal)
		{
			PlayerPrefs.SetInt ("CurrentQualitySetting", 2);
			Screen.SetResolution (ScreenWidth, ScreenHeight, true);
			QualitySettings.SetQualityLevel (7, true);
			Debug.Log ("Normal");
		}
		else if(Type == Button_Type.Low)
		{
			PlayerPrefs.SetInt ("CurrentQualitySetting", 3);
			// Low halves each side with integer division, so 1920x1080 becomes 960x540.
			Screen.SetResolution(ScreenWidth / 2, ScreenHeight / 2, true);
			QualitySettings.SetQualityLevel (8, true);
			Debug.Log ("Low");
		}
	}
}
