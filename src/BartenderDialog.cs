using UnityEngine;

public class BartenderDialog : MonoBehaviour {

	public int BartenderNum;	//Set in UnityEditor!

	GameObject DialogPanel;
	UILabel DialogText;

	string LocalizeKey;			//Bartender_1-2

	// Use this for initialization
	void Start () {
		DialogPanel = GameObject.Find ("Dialog_Panel");
		DialogText = GameObject.Find ("Dialogue_Text").GetComponent<UILabel> ();

		// BartenderNum 3 gives the key "Bartender_3-1" or "Bartender_3-2".
		LocalizeKey = "Bartender_" + BartenderNum + "-";

		// Random.Range with ints excludes the upper bound, so x is only 1 or 2.
		int x = UnityEngine.Random.Range (1, 3);
		LocalizeKey = "" + LocalizeKey + x;		//x can be 1-2

		Debug.Log (""+LocalizeKey);
		DialogText.text = Localization.Get (""+LocalizeKey);
	}

	void OnClick()
	{
		TweenAlpha.Begin(DialogPanel, 0.2f, 0).delay = 0f; 

		TweenScale.Begin (GameObject.Find ("Quest_Select_Panel"), 0.1f, new Vector3(1,1,1));
	}

	// Update is called once per frame
	void Update () {
	
	}
}
