/*
 * Drives a paged battle tutorial. Picking a page number from the contents switches to the body
 * view and shows that page's sprite, and Next and Previous step through the pages. Each frame,
 * Update greys out and disables the Next button on page 9 and the Previous button on page 1, which
 * keeps stepping within 1 to 9.
 */
using UnityEngine;

public class Tutorial_Battle_Controller : MonoBehaviour {
	public UISprite Body_Page;
	/// <summary>
	/// Shared by the click handlers and Update, and appended to the sprite name as its page digit.
	/// </summary>
	int current_Page_Num;
	public GameObject Content_Button_Panel;
	public GameObject Body_Button_Panel;
	public GameObject Next_Button, Previous_Button;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Check for Next Button Appear or Not
		if(current_Page_Num == 9){
			Next_Button.GetComponent<Collider>().enabled = false;
			Previous_Button.GetComponent<Collider>().enabled = true;
			TweenColor.Begin(Next_Button, 0, new Color(0.5f, 0.5f, 0.5f, 0.8f));
			TweenColor.Begin(Previous_Button, 0, new Color(1, 1, 1, 1));

		}else if(current_Page_Num == 1){
			Next_Button.GetComponent<Collider>().enabled = true;
			Previous_Button.GetComponent<Collider>().enabled = false;
			TweenColor.Begin(Next_Button, 0, new Color(1, 1, 1, 1));
			TweenColor.Begin(Previous_Button, 0, new Color(0.5f, 0.5f, 0.5f, 0.8f));
		}else{
			Next_Button.GetComponent<Collider>().enabled = true;
			Previous_Button.GetComponent<Collider>().enabled = true;
			TweenColor.Begin(Previous_Button, 0, new Color(1, 1, 1, 1));
			TweenColor.Begin(Next_Button, 0, new Color(1, 1, 1, 1));
		}
	}

	/// <summary>
	/// Zero-duration alpha tweens hide the contents panel and show the body panel and page at once.
	/// </summary>
	void Swith_to_Body(){
		TweenAlpha.Begin(Content_Button_Panel, 0, 0);
		TweenAlpha.Begin(Body_Button_Panel, 0, 1);
		TweenAlpha.Begin(Body_Page.gameObject, 0, 1);
	}
	
	void Swith_to_Content(){
		TweenAlpha.Begin(Content_Button_Panel, 0, 1);
		TweenAlpha.Begin(Body_Button_Panel, 0, 0);
		TweenAlpha.Begin(Body_Page.gameObject, 0, 0);
	}

	public void Click_Page_Num(GameObject button){
		Swith_to_Body();

		// Reads the sixth character of the button's name as a single digit, so a button named
		// Page_3 gives page 3 and sprite Tutorial_Battle_03.
		current_Page_Num = int.Parse(button.name.Substring(5,1));
		Body_Page.spriteName = "Tutorial_Battle_0" + current_Page_Num;
	}

	public void Content_Button(){
		Swith_to_Content();
	}

	public void Next_Button_press(){
		current_Page_Num++;
		Body_Page.spriteName = "Tutorial_Battle_0" + current_Page_Num;
	}
	
	public void Previous_Button_press(){
		current_Page_Num--;
		Body_Page.spriteName = "Tutorial_Battle_0" + current_Page_Num;
	}	

	public void CloseButton_press(){
		Destroy(gameObject);		
	}
}
