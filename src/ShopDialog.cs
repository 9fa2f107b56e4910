/*
 * Shows a localized shop greeting when the scene starts. Clicking this object fades the dialog
 * panel out over 0.2 seconds and fades the item, UI and left panels in over 0.1 seconds.
 */
using UnityEngine;

public class ShopDialog : MonoBehaviour {
	public int NPCNum;
	GameObject DialogPanel;
	UILabel DialogText;
	string LocalizeKey;
	
	// Use this for initialization
	void Start () {
		DialogPanel = GameObject.Find("Dialog_Panel");
		DialogText = (UILabel)GameObject.Find("Dialogue_Text").GetComponent("UILabel");
		DialogText.text =  Localization.Get ("What are you buying?");
	}
	
	void OnClick(){
        TweenAlpha.Begin(this.DialogPanel, 0.2f, 0).delay = 0;
        TweenAlpha.Begin(GameObject.Find("Item_Panel"), 0.1f, 1);
        TweenAlpha.Begin(GameObject.Find("UI_Panel"), 0.1f, 1);
        TweenAlpha.Begin(GameObject.Find("Left_Panel"), 0.1f, 1);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
