/*
 * Swaps this sprite to the defeat text once the main character is dead, checking every frame and
 * acting only once through setDone.
 */
using UnityEngine;

public class UI_Result_Text : MonoBehaviour
{
	private UISprite sprite;
	private Character_Action Player;
	private bool setDone = false;
	
	void Start ()
	{
		sprite = GetComponent<UISprite>();
		Player = (Character_Action)GameObject.Find("MainCharacter").GetComponent("Character_Action");
	}
	
	void Update () {
		if(Player.isDead && !setDone){
			sprite.spriteName = "Defeat_Text";
			sprite.MakePixelPerfect();
			
			setDone = true;
		}
	}

}
