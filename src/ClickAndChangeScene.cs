using UnityEngine;

/// <summary>
/// The continue button of the battle result (Result_Panel/UI_Panel/Item_Loot_Panel/Continue_Button).
/// The first click hides the result and opens the treasure chests (result step 1); the next one
/// leaves the battle for sceneName (result step 2).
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
		result_controller.Start_Treasure_Flow();
	}
}
