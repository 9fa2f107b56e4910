/*
 * Sets the Name_Button label on Start to the name saved under the PlayerPrefs key "Player_Name",
 * or to "Hero" when that key is absent or empty.
 */
using UnityEngine;

public class Character_Name : MonoBehaviour
{
	private string inputName;
	private bool isOpenKeyboard;
	public UILabel textBox;

	// Use this for initialization
	void Start ()
	{
		if(PlayerPrefs.GetString("Player_Name") != string.Empty)
		{
			GameObject.Find("Name_Button/Label").GetComponent<UILabel>().text = PlayerPrefs.GetString("Player_Name");
		}
		else
		{
			GameObject.Find("Name_Button/Label").GetComponent<UILabel>().text = "Hero";
		}
	}

	void Update ()
	{
	}

	void OnClick()
	{

	}
}
