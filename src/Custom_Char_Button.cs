/*
 * Handles one job or sex button on the creation screen. A click writes button_num into the
 * manager's job or sex and reruns SelectCharacter. Job buttons also relabel the class and
 * description, while sex buttons rearrange the portraits.
 */
using UnityEngine;

public class Custom_Char_Button : MonoBehaviour
{
	Character_Custom_Manager Manager;

	public bool isSexButton;
	public int button_num;
	public string Habit;
	public string Class;
	public string Explain;
	public UISprite Femalebody,Malebody;

	private UILabel Text_Habit;
	private UILabel Text_Class;
	private UILabel Text_Explain;
	private UISprite JobIcon;

	void Start ()
	{
		// The manager is expected on the object named "Camera".
		Manager = (Character_Custom_Manager)GameObject.Find("Camera").GetComponent("Character_Custom_Manager");
		Text_Class 	 = (UILabel)GameObject.Find("Create_Char_Option_Panel/Class_Label").GetComponent("UILabel");
		Text_Explain = (UILabel)GameObject.Find("Create_Char_Option_Panel/Explain_Label").GetComponent("UILabel");

		// The initial text matches the manager's default job 1.
		Text_Class.text = Localization.Get("bt_warrior");
		Text_Explain.text = Localization.Get("label_home_wr_desc");
	}

	void Update()
	{

	}

	void OnClick()
	{
		if(!isSexButton)
		{
			Manager.Current_Select_Job = button_num;
			StartCoroutine (Manager.SelectCharacter());
			Text_Class.text = Localization.Get("bt_" + Class);
			// Keys are built from the inspector strings; for example, Explain "wr" gives
			// "label_home_wr_desc", the key Start uses.
			Text_Explain.text = Localization.Get("label_home_" + Explain + "_desc");
		}
		else
		{
			Manager.Current_Sex = button_num;
			StartCoroutine (Manager.SelectCharacter());
			// Called after SelectCharacter is started, so the portraits slide while the model is
			// being placed.
			Manager.ShowCharacterPortrait();
		}
	}

	private void ChangeHairButtonTexture()
	{
		for(int i = 1; i<=4; i++)
		{
			string temp = "m";
			if (Manager.Current_Sex == 2)
			{
				temp = "f";
			}

			UISprite Title = GameObject.Find("Hair_Panel/Button"+i).GetComponentInChildren<UISprite>() as UISprite;
			Title.spriteName = "Hair_button_" + temp +"_0" + i;
		}
	}
}
