using UnityEngine;

/// <summary>
/// The continue button of the battle result (Result_Panel/UI_Panel/Item_Loot_Panel/Continue_Button),
/// and the treasure button a boss win's result shows (Result_Panel/ToTreasureButton).
/// The first click hides the result, opening the treasure chests after a boss win (result step 1);
/// the next one leaves the battle for sceneName (result step 2).
/// </summary>
public class ClickAndChangeScene : MonoBehaviour {

	public string sceneName = "Dungeon";
	private int resultStep = 0;

	void OnClick () {
		if (resultStep == 0) {
			HideResult();
		}
		else if (resultStep == 1) {
			resultStep = 2;
			GameSceneUtility.LoadSceneWithLoading(sceneName);
		}
	}

	public int Get_ResultStep () {
		return resultStep;
	}

	public void HideResult () {
		resultStep = 1;
		Battle_Result_Controller result_controller = GameObject.Find("UI/Camera/Anchor/Result_Panel").GetComponent<Battle_Result_Controller>();
		Character_Action player = GameObject.Find("MainCharacter").GetComponent<Character_Action>();
		// Only a boss win has chests (its result shows the treasure button); once they are up, or
		// after any other win, the result is only hidden.
		if ((player.Boss_Type == "boss" || player.Boss_Type == "special_boss") && !player.treasureChestBattleController.gameObject.activeSelf) {
			result_controller.Start_Treasure_Flow();
		}
		else {
			TweenAlpha.Begin(result_controller.gameObject, 0f, 0f);
		}
	}
}
