using UnityEngine;

/// <summary>
/// A home button that goes to another scene (Map, PVP, Tower, the event dungeon...) with the
/// loading screen. Event buttons are locked while their event isn't running: the lock sprite shows
/// and a click tells why instead of going.
/// </summary>
public class Back_to_map : MonoBehaviour {

	public string sceneName = "Map";
	public GameObject lockObject;
	public bool isLock = false;
	private string lockMessage = string.Empty;

	public void SetLock (bool newLock, string message) {
		isLock = newLock;
		lockMessage = message;
		if (lockObject != null) {
			lockObject.SetActive(isLock);
		}
	}

	void OnClick () {
		if (isLock) {
			if (lockMessage != string.Empty) {
				PopupPanel_Setting popup = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
				popup.SettingPopup(string.Empty, lockMessage, false, false);
				popup.PlayTweenScale(true);
			}
			return;
		}
		GameSceneUtility.LoadSceneWithLoadingAndPreviousScene(sceneName, GameSceneUtility.GetCurrentSceneName());
	}
}
