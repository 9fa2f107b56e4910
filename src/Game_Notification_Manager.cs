using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The announcement ticker on the persistent Game_Notification object: server broadcasts, event
/// news and guild or craft news are queued and shown one after another in announceLabel, each for
/// showTime seconds, with announcePanel faded in while there is something to show.
/// </summary>
public class Game_Notification_Manager : MonoBehaviour {

	public GameObject announcePanel;
	public UILabel announceLabel;
	public float showTime = 8.0f;
	public string oneSignalId = string.Empty;

	private List<string> announceList = new List<string>();
	private bool isShowing = false;

	void Awake () {
		DontDestroyOnLoad(gameObject);
	}

	public void AddAnnounceToList (string message) {
		announceList.Add(message);
		if (!isShowing) {
			StartCoroutine(ShowAnnounce());
		}
	}

	public int Get_AnnounceCount () {
		return announceList.Count;
	}

	private IEnumerator ShowAnnounce () {
		isShowing = true;
		if (announcePanel != null) {
			TweenAlpha.Begin(announcePanel, 0.3f, 1.0f);
		}
		while (announceList.Count > 0) {
			if (announceLabel != null) {
				announceLabel.text = announceList[0];
			}
			yield return new WaitForSecondsRealtime(showTime);
			announceList.RemoveAt(0);
		}
		if (announcePanel != null) {
			TweenAlpha.Begin(announcePanel, 0.3f, 0.0f);
		}
		isShowing = false;
	}

	/// <summary>
	/// Keeps the push id that OneSignal gives this device once it has one.
	/// </summary>
	public void GetOnesignalId () {
		OneSignal.IdsAvailable((playerId, pushToken) => { oneSignalId = playerId; });
	}
}
