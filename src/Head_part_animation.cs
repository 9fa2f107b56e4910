/*
 * Keeps a separate head model in step with the main character in battle scenes. Start checks the
 * scene and reads gender and class digits from the saved Hair_Number string. Update mirrors the
 * body's current clip onto this object for certain class and gender combinations, then sets the
 * M_Head texture to a hurt, happy or normal face. Outside battle scenes, Update does nothing.
 */
using UnityEngine;


public class Head_part_animation : MonoBehaviour 
{
	Character_Action Main_body;
	
	public Texture hurt_face,happy_face,normal_face;
	
	GameObject Head;
	
	bool isBattleScene;
	bool isWin;
	bool isMale;
	int selected_class;
	// Use this for initialization
	void Start () 
	{
		// Main_body and Head are looked up only for these two scene names, and Update's battle
		// branch relies on both being found.
		if(GameSceneUtility.GetCurrentSceneName() == "Battle(Day)" || GameSceneUtility.GetCurrentSceneName() == "Battle(Night)")
		{
			isBattleScene = true;
			Main_body = (Character_Action)GameObject.Find("MainCharacter").GetComponent("Character_Action");
			Head = GameObject.Find("M_Head");
		}
		
		// Hair_Number needs at least two characters: a first digit where 1 means male, then a
		// class digit, so "12" gives male with class 2. A shorter string makes Substring throw,
		// and a non-digit second character makes int.Parse throw.
		if(PlayerPrefs.GetString("Hair_Number").Substring(0,1) == "1")
		{
			isMale = true;	
		}
		
		selected_class = int.Parse(PlayerPrefs.GetString("Hair_Number").Substring(1,1));

		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
		if(isBattleScene)
		{
			// A male warrior matches this empty branch, so no clip is mirrored in that case.
			if(Main_body.Stat_Class.ToLower() == "warrior" && isMale)
			{
			}
			else if((Main_body.Stat_Class.ToLower() == "mage" && !isMale && selected_class == 1) || (Main_body.Stat_Class.ToLower() == "warrior" && !isMale && selected_class == 2))
			{
				// The checks run in this order and start at most one clip per frame. Testing this
				// object's own IsPlaying keeps a running clip from restarting every frame.
				if(Main_body.GetComponent<Animation>().IsPlaying("Hitted") && !gameObject.GetComponent<Animation>().IsPlaying("Hitted"))
				{
					gameObject.GetComponent<Animation>().Play("Hitted");
				}
				else if(Main_body.GetComponent<Animation>().IsPlaying("Idle") && !gameObject.GetComponent<Animation>().IsPlaying("Idle"))
				{
					gameObject.GetComponent<Animation>().Play("Idle");
				}
				else if(Main_body.GetComponent<Animation>().IsPlaying("Charge") && !gameObject.GetComponent<Animation>().IsPlaying("Charge"))
				{
					gameObject.GetComponent<Animation>().Play("Charge");
				}
				else if(Main_body.GetComponent<Animation>().IsPlaying("Dash") && !gameObject.GetComponent<Animation>().IsPlaying("Dash"))
				{
					gameObject.GetComponent<Animation>().Play("Dash");
				}
				else if(Main_body.GetComponent<Animation>().IsPlaying("Back Dash") && !gameObject.GetComponent<Animation>().IsPlaying("Back Dash"))
				{
					gameObject.GetComponent<Animation>().Play("Back Dash");
				}
				else if(Main_body.GetComponent<Animation>().IsPlaying("Attack1") && !gameObject.GetComponent<Animation>().IsPlaying("Attack1"))
			    {
				    gameObject.GetComponent<Animation>().Play("Attack1");
			    }
                else if(Main_body.GetComponent<Animation>().IsPlaying("Attack2") && !gameObject.GetComponent<Animation>().IsPlaying("Attack2"))
                {
	                gameObject.GetComponent<Animation>().Play("Attack2");
                }
                else if(Main_body.GetComponent<Animation>().IsPlaying("Critical Attack") && !gameObject.GetComponent<Animation>().IsPlaying("Critical Attack"))
                {
	                gameObject.GetComponent<Animation>().Play("Critical Attack");
                }
                else if(Main_body.GetComponent<Animation>().IsPlaying("Danger") && !gameObject.GetComponent<Animation>().IsPlaying("Danger"))
                {
	                gameObject.GetComponent<Animation>().Play("Danger");
                }
                else if(Main_body.GetComponent<Animation>().IsPlaying("Died") && !gameObject.GetComponent<Animation>().IsPlaying("Died"))
                {
	                gameObject.GetComponent<Animation>().Play("Died");
                }
                else if(Main_body.GetComponent<Animation>().IsPlaying("Win pose") && !gameObject.GetComponent<Animation>().IsPlaying("Win pose"))
                {
	                gameObject.GetComponent<Animation>().Play("Win pose");
                }
                else if(Main_body.GetComponent<Animation>().IsPlaying("Block") && !gameObject.GetComponent<Animation>().IsPlaying("Block"))
                {
	                gameObject.GetComponent<Animation>().Play("Block");
                }
                else if(Main_body.GetComponent<Animation>().IsPlaying("Skill1") && !gameObject.GetComponent<Animation>().IsPlaying("Skill1"))
                {
	                gameObject.GetComponent<Animation>().Play("Skill1");
	                // Skill clips also copy the body's playback speed so that head and body run at
	                // the same rate.
	                gameObject.GetComponent<Animation>()["Skill1"].speed = Main_body.GetComponent<Animation>()["Skill1"].speed;
                }
                else if(Main_body.GetComponent<Animation>().IsPlaying("Skill2") && !gameObject.GetComponent<Animation>().IsPlaying("Skill2"))
                {
	                gameObject.GetComponent<Animation>().Play("Skill2");
	                gameObject.GetComponent<Animation>()["Skill2"].speed = Main_body.GetComponent<Animation>()["Skill2"].speed;
                }
                else if(Main_body.GetComponent<Animation>().IsPlaying("Skill3") && !gameObject.GetComponent<Animation>().IsPlaying("Skill3"))
                {
	                gameObject.GetComponent<Animation>().Play("Skill3");
	                gameObject.GetComponent<Animation>()["Skill3"].speed = Main_body.GetComponent<Animation>()["Skill3"].speed;
                }
			}
			
			// The face is chosen for every class, separately from mirroring. Hurt takes priority
			// while Hitted plays.
			if(Main_body.GetComponent<Animation>().IsPlaying("Hitted"))
			{
				Head.transform.GetComponent<Renderer>().material.mainTexture = hurt_face;
				
				
			}
			else if(Main_body.GetComponent<Animation>().IsPlaying("Win pose") || isWin)
			{
				// isWin latches, so once Win pose has played the happy face stays whenever Hitted
				// is not playing.
				isWin = true;
				Head.transform.GetComponent<Renderer>().material.mainTexture = happy_face;
			}
			else
			{
				Head.transform.GetComponent<Renderer>().material.mainTexture = normal_face;
			}
		}
 
	}
}
