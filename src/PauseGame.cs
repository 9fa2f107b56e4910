using UnityEngine;

/// <summary>
/// The battle menu button (UI/Camera/Anchor/Right_Panel/Menu/Background): a click stops the game
/// clock and shows the pause panel, resume gives the battle its speed back. It can't be used while
/// a tutorial runs.
/// </summary>
public class PauseGame : MonoBehaviour {

	public GameObject pausePanel;
	public bool canPause = true;
	private bool isPause = false;

	public void CheckButtonCondition () {
		TutorialController tutorialController = GameObject.Find("Game_System_Manager").GetComponent<TutorialController>();
		canPause = !tutorialController.isActiveTutorial;
		TweenAlpha.Begin(gameObject, 0.0f, canPause ? 1.0f : 0.0f);
	}

	void OnClick () {
		if (!canPause || isPause) {
			return;
		}
		isPause = true;
		GameTimeUtility.SetTimeScale(0.0f);
		if (pausePanel != null) {
			pausePanel.SetActive(true);
		}
	}

	public void Resume () {
		isPause = false;
		float battleTime = GameTimeUtility.GetBattleTimeScale();
		GameTimeUtility.SetTimeScale(battleTime > 0.0f ? battleTime : GameTimeUtility.DEFAULTBATTLETIME);
		if (pausePanel != null) {
			pausePanel.SetActive(false);
		}
	}
}
