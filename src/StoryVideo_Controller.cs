using UnityEngine;
using System.Collections;

/// <summary>
/// The Movie scene: plays the story video once (PlayerPrefs "StoryVideo" holds how far the player
/// got: before or after it), then the tutorial reports the first battle's end and enters its first
/// stage. A tap on skip ends it early.
/// </summary>
public class StoryVideo_Controller : MonoBehaviour {

	public enum StoryTime {
		before,
		after
	}

	public float videoLength = 60.0f;

	private bool isEnd = false;

	void Start () {
		PlayerPrefs.SetInt("StoryVideo", (int)StoryTime.before);
		StartCoroutine(PlayVideo());
	}

	private IEnumerator PlayVideo () {
		float endTime = Time.time + videoLength;
		yield return new WaitUntil(() => isEnd || Time.time >= endTime);
		PlayerPrefs.SetInt("StoryVideo", (int)StoryTime.after);
		TutorialController tutorialController = GameObject.Find("Game_System_Manager").GetComponent<TutorialController>();
		yield return tutorialController.End_Belphegor();
		tutorialController.StartCoroutine(tutorialController.Enter_Stage());
	}

	public void OnClickSkip () {
		isEnd = true;
	}
}
