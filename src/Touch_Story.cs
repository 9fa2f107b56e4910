/*
 * Advances the dialogue on Dialog_Panel whenever this object is clicked.
 */
using UnityEngine;

public class Touch_Story : MonoBehaviour {
	Dialogue story;

	void Start () {
		story = GameObject.Find("Dialog_Panel").GetComponent<Dialogue>();
	}
	
	void Update () {
	
	}

	void OnClick () {
		story.StoryFlow();
	}
}
