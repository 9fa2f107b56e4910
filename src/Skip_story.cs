/*
 * Once clicked, finds the Dialog_Panel object's Dialogue component, then on every later frame
 * advances its story flow and re-enables touch.
 */
using UnityEngine;

public class Skip_story : MonoBehaviour {

	private bool IsSkip;
	private Dialogue dialog;
	
	void Start () {
	
	}
	
	void Update () {
	if(IsSkip)
	{
		dialog.StoryFlow();
		dialog.isTouchAlllowed = true;
	}
	
	}
	void OnClick()
	{
		dialog = (Dialogue)GameObject.Find("Dialog_Panel").GetComponent("Dialogue");
		IsSkip = true;
		
	}
}
