/*
 * Plays scripted story events on the dungeon map as per-frame state machines. ActivateSpecialEvent
 * picks an event by its id, hides the side UI, sets isActivateEvent and puts event_stepId at 1.
 * Update then moves each event forward one step at a time. A step either waits on a timer set by
 * SetDelay or polls dialog.dialogue_num until the dialogue reaches a given line. An event ends in
 * one of three ways: it restores the UI and calls player.FinishEvent, it shows a stage-clear
 * prefab and loads the Map scene, or it writes boss flags to PlayerPrefs and starts a boss fight.
 */
using UnityEngine;

public class Special_Event_Control : MonoBehaviour {
	
	/// <summary>
	/// Assigned only inside SetDialogPanel, so that method has to run before any event step shows
	/// or hides the dialog.
	/// </summary>
	private UIPanel dialog_panel;
	private UIPanel player_panel;
	private UISprite NPC1_sprite;
	private UISprite NPC2_sprite;
	
	
	/// <summary>
	/// Steps set dialogue_scene to pick a scene, or -1 to end it, and read dialogue_num to see how
	/// far the scene has gone.
	/// </summary>
	private Dialogue dialog;
	private Player_Moving player;
	private Camera cam;
	
	private string eventId;
	private bool isActivateEvent;
	private bool isDelay;
	/// <summary>
	/// Step counter of the current event. The last step of each event sets it one past its final
	/// branch, so no branch matches again.
	/// </summary>
	public int event_stepId;
	/// <summary>
	/// Timer pair for SetDelay: Update adds frame time to currentTime until it reaches delayTime.
	/// </summary>
	private float currentTime;
	private float delayTime;
	
	private int dungeon_num;
	private int stage_num;
	
	private GameObject NPC1;	//Special event D2
	private GameObject NPC2;
	
	public bool isStartAtBegin;
	
	// Use this for initialization
	void Awake()
	{
		// Read in Awake so the values are ready when Start branches on them.
		dungeon_num = PlayerPrefs.GetInt ("Dungeon_number");
		stage_num = PlayerPrefs.GetInt ("Stage_number");
	}
	
	void Start () {
		player = GameObject.Find("Player_Panel/Player").GetComponent<Player_Moving>();
		
		// NPC1 and NPC2 are looked up only in dungeon 2, stages 10 and 15, and stay null anywhere
		// else. Events 020701 and 020703 use them, so they rely on running in those stages.
		if ( dungeon_num == 2 )
		{
			if ( stage_num == 10 || stage_num == 15 )
			{
				NPC1 = GameObject.Find("Fairy_Object");
				NPC2 = GameObject.Find("Elora_Object");
				
				// A value of 1 is written by event 020701, so the fairy stays hidden on later
				// loads of the stage.
				if (PlayerPrefs.GetInt("D2metFairy") == 1)
				{
					DisableNPC1();
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// The flag clears on the first frame that finds currentTime already at or past delayTime.
		// The real wait is therefore about one frame longer than asked, and SetDelay(0) lasts
		// exactly one frame. This check runs before the event block, so a step can see the cleared
		// flag in the same frame.
		if ( isDelay == true )
		{
			if ( currentTime < delayTime )
			{
				currentTime += Time.deltaTime;
			}
			else
			{
				isDelay = false;
			}
		}
		
		if ( isActivateEvent == true )
		{
			if ( eventId == "010301" )
			{
				if ( event_stepId == 1 )
				{
					// Waits until the three moves started by ActivateSpecialEvent are used up.
					if ( player.remainMove == 0 )
					{	
						SetDelay(1);
						event_stepId = 2;
					}
				}
				else if ( event_stepId == 2 )
				{
					if ( !isDelay )
					{
						// Same opening as the other events: show the dialog panel, hide its
						// Blackfade, then wait 0.1 s before starting the scene.
						dialog_panel.gameObject.SetActive(true);
						dialog.Blackfade.SetActive(false);
						
						SetDelay(0.1f);
						event_stepId = 3;
					}
				}
				else if ( event_stepId == 3 )
				{
					if ( !isDelay )
					{
						dialog.dialogue_scene = 1;
						dialog.InitiateScene();
						
						event_stepId = 4;
					}
				}
				else if ( event_stepId == 4 )
				{
					if ( dialog.dialogue_num == 19 )
					{
						SetDelay (0.5f);
						event_stepId = 5;
					}
				}
				else if ( event_stepId == 5 )
				{
					if ( !isDelay )
					{
						dialog.dialogue_scene = -1;
						
						dialog_panel.gameObject.SetActive(false);
						// Fades the side UI back in; ActivateSpecialEvent faded it out at the
						// start.
						FadeUIPanel(1,0.5f);
						
						SetDelay(0.5f);
						event_stepId = 6;
					}
				}
				else if ( event_stepId == 6 )
				{
					// Returns control to the player. Step 7 has no branch, so the event stays
					// idle.
					player.FinishEvent();
					isActivateEvent = false;
					
					event_stepId = 7;
				}
			}	//End D1-3-1
			else if ( eventId == "010500" )
			{
				if ( event_stepId == 1 )
				{
					if ( !isDelay )
					{
						dialog_panel.gameObject.SetActive(true);
						dialog.Blackfade.SetActive(false);
						
						SetDelay (0.1f);
						event_stepId = 2;
					}
				}
				else if ( event_stepId == 2 )
				{
					if ( !isDelay )
					{
						dialog.dialogue_scene = 2;
						dialog.InitiateScene();
						event_stepId=3;
					}
				}
				else if ( event_stepId == 3 )
				{
					if ( dialog.dialogue_num == 3 )
					{
						// The reference is kept here because GameObject.Find cannot find the panel
						// once it is inactive, and step 7 needs it to turn the panel back on.
						player_panel = GameObject.Find ("Player_Panel").GetComponent<UIPanel>();
						player_panel.gameObject.SetActive(false);
						
						cam = GameObject.Find("Camera").GetComponent<Camera>();
						Vector3 sleep_pos = GameObject.Find("Bruno_sleep").transform.position;
						// Pans the camera to the sleeping figure over 1.5 s and keeps the camera's
						// own z, so only x and y change.
						iTween.MoveTo(cam.gameObject, iTween.Hash("position", new Vector3(sleep_pos.x, sleep_pos.y, cam.transform.position.z), "easetype", iTween.EaseType.easeInOutQuad, "time", 1.5f));
						
						SetDelay(1.5f);
						event_stepId = 4;
					}
				}
				else if ( event_stepId == 4 )
				{
					if ( !isDelay )
					{
						SetDelay(3.5f);
						event_stepId = 5;
					}
				}
				else if ( event_stepId == 5 )
				{
					if ( dialog.dialogue_num == 9 )
					{
						dialog.dialogue_scene = -1;
						
						SetDelay(0.5f);
						event_stepId = 6;
					}
				}
				else if ( event_stepId == 6 )
				{
					if ( !isDelay )
					{
						dialog_panel.gameObject.SetActive(false);
						
						// Uses the position of the player's parent object as the pan target for
						// the return.
						Vector3 player_pos = player.transform.parent.position;
						iTween.MoveTo(cam.gameObject, iTween.Hash("position", new Vector3(player_pos.x, player_pos.y, cam.transform.position.z), "easetype", iTween.EaseType.easeInOutQuad, "time", 1.5f));
						
						SetDelay(1.5f);
						event_stepId = 7;
					}
				}
				else if ( event_stepId == 7 )
				{
					if ( !isDelay )
					{
						player_panel.gameObject.SetActive(true);
						FadeUIPanel(1,0.5f);
						
						SetDelay (0.5f);
						event_stepId = 8;
					}
				}
				else if ( event_stepId == 8 )
				{
					player.FinishEvent();
					isActivateEvent = false;
					
					event_stepId = 9;
				}
			}	//End D1-F5
			else if ( eventId == "010501" )
			{
				if ( event_stepId == 1 )
				{
					if ( !isDelay )
					{
						UISprite bruno_sleep = GameObject.Find("Bruno_sleep").GetComponent<UISprite>();
						// MakePixelPerfect resizes the widget to the new sprite before it is
						// placed at a fixed local position.
						bruno_sleep.spriteName = "Boss_figure_bruno_front";
						bruno_sleep.MakePixelPerfect();
						bruno_sleep.transform.localPosition = new Vector3(1390f,1627f,0);
						SetDelay(1f);
						event_stepId = 2;
					}
				}
				else if ( event_stepId == 2 )
				{
					if ( !isDelay )
					{
						dialog_panel.gameObject.SetActive(true);
						dialog.Blackfade.SetActive(false);
						
						SetDelay (0.1f);
						event_stepId = 3;
					}
				}
				else if ( event_stepId == 3 )
				{
					if ( !isDelay )
					{
						dialog.dialogue_scene = 3;
						dialog.InitiateScene();
						event_stepId=4;
					}
				}
				else if ( event_stepId == 4 )
				{
					if ( dialog.dialogue_num == 11 )
					{
						SetDelay(0.5f);
						event_stepId = 5;
					}
				}
				else if ( event_stepId == 5 )
				{
					if ( !isDelay )
					{
						// Writes the flags that the boss fight reads: no moves left, current stage
						// backed up, battle number 1, boss type 1.
						PlayerPrefs.SetInt("RemainMove", 0);
						PlayerPrefs.SetInt("Backup_Stage_number", PlayerPrefs.GetInt ("Stage_number"));
						PlayerPrefs.SetInt("Battle_number",1);
						PlayerPrefs.SetInt("Fight_Boss", 1);
						PlayerPrefs.SetInt("Boss_Type", 1);
						
						//---Transition fade---
						TweenPosition.Begin(GameObject.Find("Transition_fade_Panel"),0.7f, new Vector3(0,0,-300));
						// A y factor of 1 leaves the camera's scale as it is. The 0.7 s tween
						// mainly triggers PlaySFXTransition on the Camera object when it
						// completes.
						iTween.ScaleBy(GameObject.Find("Camera"),iTween.Hash("y",1,"time",0.7f,"oncomplete","PlaySFXTransition"));
						
						SetDelay(2f);
						event_stepId=6;
						
					}
				}	//End D1-4
				else if ( event_stepId == 6 )
				{
					if ( !isDelay )
					{					
						// Step and flag change before Boss_Event so that Update does nothing more
						// for this event.
						event_stepId = 7;
						isActivateEvent = false;
						
						player.Boss_Event();
					}
				}
			}	//End D1-E1
			
			else if ( eventId == "010502" )
			{
				if ( event_stepId == 1 )
				{
					// Step 1 here has no delay guard, so it runs on the first frame after
					// activation.
					UISprite bruno_sleep = GameObject.Find("Bruno_sleep").GetComponent<UISprite>();
					bruno_sleep.spriteName = "Boss_figure_bruno_front";
					bruno_sleep.MakePixelPerfect();
					bruno_sleep.transform.localPosition = new Vector3(1390f,1627f,0);
					SetDelay(1f);
					event_stepId = 2;
				}
				else if ( event_stepId == 2 )
				{
					if ( !isDelay )
					{
						dialog_panel.gameObject.SetActive(true);
						dialog.Blackfade.SetActive(false);
						
						SetDelay (0.1f);
						event_stepId = 3;
					}
				}
				else if ( event_stepId == 3 )
				{
					if ( !isDelay )
					{
						dialog.dialogue_scene = 4;
						dialog.InitiateScene();
						
						event_stepId = 4;
					}
				}
				else if ( event_stepId == 4 )
				{
					if ( dialog.dialogue_num == 9 )
					{
						UISprite bruno_sleep = GameObject.Find("Bruno_sleep").GetComponent<UISprite>();
						bruno_sleep.spriteName = "Boss_figure_bruno_back";
						bruno_sleep.MakePixelPerfect();
						// The figure turns, fades to zero alpha over 0.5 s and drifts to local y
						// 1720 over 1.5 s, all at once.
						TweenAlpha.Begin(bruno_sleep.gameObject,0.5f,0);
						iTween.MoveTo(bruno_sleep.gameObject,iTween.Hash("y",1720,"time",1.5f,"islocal",true,"easetype",iTween.EaseType.linear));
						
						SetDelay (0.5f);
						event_stepId = 5;
					}
				}
				else if ( event_stepId == 5 )
				{
					if ( !isDelay )
					{
						event_stepId = 6;
					}
				}
				else if ( event_stepId == 6 )
				{
					if ( dialog.dialogue_num == 20 )
					{
						SetDelay (0.5f);
						event_stepId = 7;
					}
				}
				else if ( event_stepId == 7 )
				{
					if ( !isDelay )
					{
						dialog.dialogue_scene = -1;
						
						dialog_panel.gameObject.SetActive(false);
						FadeUIPanel(1,0.5f);
						
						SetDelay(0.5f);
						event_stepId = 8;
					}
				}
				else if ( event_stepId == 8 )
				{
					player.isEvent = false;	//gather wind when get to stage_clear
					SetDelay(1f);
					event_stepId = 9;
				}
				else if ( event_stepId == 9 )
				{
					// Goes on only when the delay is over and player.isEvent is still false.
					if (!isDelay && player.isEvent == false)
					{
						GameObject stage_clear_prefab = (GameObject)Resources.Load("Prefabs/Dungeon/Stage_Clear",typeof(GameObject));
						GameObject cam_temp = GameObject.Find("MainCamAnchor");
						// The stage-clear prefab is added under MainCamAnchor at local z -1 so it
						// follows the camera.
						GameObject stage_clear_prefab_object = NGUITools.AddChild(cam_temp, stage_clear_prefab);
						stage_clear_prefab_object.transform.localPosition = new Vector3(0f,0f,-1f);
						
						
						SetDelay(3f);
						event_stepId+=1;
						// Set back to true after the prefab appears. The next step loads Map after
						// 3 s.
						player.isEvent = true;
					}
				}
				else if ( event_stepId == 10 )
				{
					if ( !isDelay )
					{
						isActivateEvent = false;
						event_stepId = 11;
						GameSceneUtility.LoadScene("Map");
					}
				}
			}	//End D1-6-1
			
			else if (eventId == "020101")
			{
				if ( event_stepId == 1 )
				{
					if ( !isDelay )
					{
						dialog_panel.gameObject.SetActive(true);
						dialog.Blackfade.SetActive(false);
						
						cam = GameObject.Find("Camera").GetComponent<Camera>();
						Vector3 new_cam_pos = new Vector3(0,0,0);
						cam.transform.localPosition = new Vector3(cam.transform.localPosition.x+new_cam_pos.x, cam.transform.localPosition.y+new_cam_pos.y, cam.transform.localPosition.z);
						
						// A zero delay holds the event for exactly one frame.
						SetDelay(0);
						event_stepId = 2;
					}
				}
				else if ( event_stepId == 2 )
				{
					if ( !isDelay )
					{
						dialog.dialogue_scene = 5;
						dialog.InitiateScene();
						event_stepId = 3;
					}
				}
				else if ( event_stepId == 3 )
				{
					if ( dialog.dialogue_num == 11 )
					{
						SetDelay(0.5f);
						event_stepId = 4;
					}
				}
				else if ( event_stepId == 4 )
				{
					if ( !isDelay )
					{
						dialog.dialogue_scene = -1;
						
						dialog_panel.gameObject.SetActive(false);
						FadeUIPanel(1,0.5f);
						
						SetDelay(0.5f);
						event_stepId = 5;
					}
				}
				else if ( event_stepId == 5 )
				{
					player.FinishEvent();
					isActivateEvent = false;
					event_stepId = 6;
				}
			}
			else if ( eventId == "020301" )
			{
				if ( event_stepId == 1 )
				{
					// Step 1 has no delay guard and does not open the dialog panel; it moves
					// straight into the 0.5 s wait.
					cam = GameObject.Find("Camera").GetComponent<Camera>();
					Vector3 new_cam_pos = new Vector3(0,0,0);
					cam.transform.localPosition = new Vector3(cam.transform.localPosition.x+new_cam_pos.x, cam.transform.localPosition.y+new_cam_pos.y, cam.transform.localPosition.z);
					
					SetDelay(0.5f);
					event_stepId = 2;
				}
				else if ( event_stepId == 2 )
				{
					if ( !isDelay )
					{
						dialog.dialogue_scene = 8;
						dialog.InitiateScene();
						event_stepId = 3;
					}
				}
				else if ( event_stepId == 3 )
				{
					if ( dialog.dialogue_num == 12 )
					{
						SetDelay (0.5f);
						event_stepId = 4;
					}
				}
				else if ( event_stepId == 4 )
				{
					if ( !isDelay )
					{				
						dialog.dialogue_scene = -1;
						
						dialog_panel.gameObject.SetActive(false);
						FadeUIPanel(1,0.5f);
						
						SetDelay(0.5f);
						event_stepId = 5;
					}
				}
				else if ( event_stepId == 5 )
				{
					player.FinishEvent();
					isActivateEvent = false;
					event_stepId = 6;
				}
			}	//End D2-F3
			
			else if ( eventId == "020501" )
			{
				if ( event_stepId == 1 )
				{
					SetDelay(2f);
					event_stepId = 2;
				}
				else if ( event_stepId == 2 )
				{
					if ( !isDelay )
					{
						// Unlike the other boss events, this one uses boss type 2 and loads the
						// CutSceneBoss scene instead of calling Boss_Event.
						PlayerPrefs.SetInt("Boss_Type", 2);
						PlayerPrefs.SetInt("Backup_Stage_number", PlayerPrefs.GetInt ("Stage_number"));
						PlayerPrefs.SetInt("Battle_number",1);
						PlayerPrefs.SetInt("Fight_Boss", 1);
						
						GameSceneUtility.LoadScene("CutSceneBoss");
					}
				}
			}	//End D2-4
			else if ( eventId == "020701" )
			{
				if ( event_stepId == 1 )
				{
					if ( !isDelay )
					{
						dialog_panel.gameObject.SetActive(true);
						dialog.Blackfade.SetActive(false);
						
						SetDelay (0.1f);
						event_stepId = 2;
					}
				}
				else if ( event_stepId == 2 )
				{
					if ( !isDelay )
					{
						dialog.dialogue_scene = 6;
						dialog.InitiateScene();
						event_stepId = 3;
					}
				}
				else if ( event_stepId == 3 )
				{
					if ( dialog.dialogue_num == 22 )
					{
						SetDelay(0.5f);
						event_stepId = 4;
					}
				}
				else if ( event_stepId == 4 )
				{
					if ( !isDelay )
					{
						dialog.dialogue_scene = -1;
						
						dialog_panel.gameObject.SetActive(false);
						FadeUIPanel(1,0.5f);
						
						SetDelay(0.5f);
						event_stepId = 5;
					}
				}
				else if ( event_stepId == 5 )
				{
					// Remembers the meeting, so Start hides the fairy the next time this stage
					// loads.
					PlayerPrefs.SetInt("D2metFairy", 1);
					
					NPC1.transform.localScale = new Vector3(-1f, 1f, 1f);
					// The fairy is mirrored to face its path, walks to a fixed local point over 5
					// s, and iTween then calls DisableNPC1 on this object.
					iTween.MoveTo(NPC1, iTween.Hash("position", new Vector3(1875f, 1205f, 0), "islocal", true, "easetype", "linear", "time", 5, "oncomplete", "DisableNPC1", "oncompletetarget",gameObject));
					
					player.FinishEvent();
					player.isStop = false;
					isActivateEvent = false;
					event_stepId = 6;
				}				
			}	//End
			else if ( eventId == "020702" )
			{
				if ( event_stepId == 1 )
				{
					if ( !isDelay )
					{
						dialog_panel.gameObject.SetActive(true);
						dialog.Blackfade.SetActive(false);
						
						SetDelay (0.1f);
						event_stepId = 2;
					}
				}
				else if ( event_stepId == 2 )
				{
					if ( !isDelay )
					{
						dialog.dialogue_num = 0;
						dialog.dialogue_scene = 14;
						dialog.InitiateScene();
						
						event_stepId = 3;
					}
				}
				else if ( event_stepId == 3 )
				{
					if ( dialog.dialogue_num == 7 )
					{
						SetDelay(0.5f);
						event_stepId = 4;
					}
				}
				else if ( event_stepId == 4 )
				{
					// Stopped the moving of the player and forcibly changed the scene as the Boss Battle
					PlayerPrefs.SetInt("RemainMove", 0);
					// The current stage number is copied before the battle switches scenes.
					PlayerPrefs.SetInt("Backup_Stage_number", PlayerPrefs.GetInt ("Stage_number"));
					PlayerPrefs.SetInt("Battle_number",1);
					PlayerPrefs.SetInt("Fight_Boss", 1);
					PlayerPrefs.SetInt("Boss_Type", 1);
					
					//---Transition fade---
					TweenPosition.Begin(GameObject.Find("Transition_fade_Panel"),0.7f, new Vector3(0,0,-300));
					iTween.ScaleBy(GameObject.Find("Camera"),iTween.Hash("y",1,"time",0.7f,"oncomplete","PlaySFXTransition"));
					
					SetDelay(2f);
					event_stepId = 5;
				}
				else if ( event_stepId == 5 )
				{
					if ( !isDelay )
					{
						event_stepId = 6;
						isActivateEvent = false;
						
						// The meeting flag goes back to 0, so Start no longer hides the fairy on a
						// later load.
						PlayerPrefs.SetInt("D2metFairy", 0);
						
						player.Boss_Event();
					}
				}
			}	//End D2-3-T event
			else if ( eventId == "020703" )
			{
				if ( event_stepId == 1 )
				{
					NPC2.SetActive(true);
					// The Elora object is turned on and its EloraTween is marked dead before the
					// dialogue.
					NPC2.GetComponent<EloraTween>().isDead = true;
					
					UISprite elora_sprite = GameObject.Find("Elora_Object/Elora").GetComponent<UISprite>();
					elora_sprite.spriteName = "Boss_figure_Elora_front";
					// Negating the x scale mirrors the sprite and keeps y and z as they are.
					elora_sprite.transform.localScale = new Vector3(elora_sprite.transform.localScale.x*-1f, elora_sprite.transform.localScale.y, elora_sprite.transform.localScale.z);
					
					SetDelay(1f);
					event_stepId = 2;
				}
				else if ( event_stepId == 2 )
				{
					if ( !isDelay )
					{
						dialog_panel.gameObject.SetActive(true);
						dialog.Blackfade.SetActive(false);
						
						SetDelay (0.1f);
						event_stepId = 3;
					}
				}
				else if ( event_stepId == 3 )
				{
					if ( !isDelay )
					{
						dialog.dialogue_scene = 15;
						dialog.InitiateScene();
						
						event_stepId = 4;
					}
				}
				else if ( event_stepId == 4 )
				{
					if ( dialog.dialogue_num == 29 )
					{
						SetDelay(0.5f);
						event_stepId = 5;
					}
				}
				else if ( event_stepId == 5 )
				{
					if ( !isDelay )
					{
						dialog.dialogue_scene = -1;
						
						dialog_panel.gameObject.SetActive(false);
						FadeUIPanel(1,0.5f);
						
						SetDelay(0.5f);
						event_stepId = 6;
					}
				}
				else if ( event_stepId == 6 )
				{
					player.isEvent = false;	//gather wind when get to stage_clear
					
					SetDelay(1f);
					event_stepId = 7;
				}
				else if ( event_stepId == 7 )
				{
					if (!isDelay && player.isEvent == false)
					{
						GameObject stage_clear_prefab = (GameObject)Resources.Load("Prefabs/Dungeon/Stage_Clear",typeof(GameObject));
						GameObject cam_temp = GameObject.Find("MainCamAnchor");
						GameObject stage_clear_prefab_object = NGUITools.AddChild(cam_temp, stage_clear_prefab);
						stage_clear_prefab_object.transform.localPosition = new Vector3(0f,0f,-1f);
						
						
						SetDelay(3f);
						event_stepId+=1;
						player.isEvent = true;
					}
				}
				else if ( event_stepId == 8 )
				{
					if ( !isDelay )
					{
						isActivateEvent = false;
						event_stepId = 9;
						GameSceneUtility.LoadScene("Map");
					}
				}
			}	//End D2-6-T
			
			else if ( eventId == "031002" )
			{
				if ( event_stepId == 1 )
				{
					SetDelay(2f);
					event_stepId = 2;
				}
				else if ( event_stepId == 2 )
				{
					if ( !isDelay )
					{
						// Boss type 1 and the same stage backup as the other boss events, but this
						// event has no transition fade.
						PlayerPrefs.SetInt("Boss_Type", 1);
						PlayerPrefs.SetInt("Backup_Stage_number", PlayerPrefs.GetInt ("Stage_number"));
						PlayerPrefs.SetInt("Battle_number",1);
						PlayerPrefs.SetInt("Fight_Boss", 1);
						
						event_stepId = 3;
						isActivateEvent = false;
						
						player.Boss_Event();
					}
				}
			}	//End D3-10-2
			
		}
	}
	
	/// <summary>
	/// Sets up an event by id: resets whatever the event depends on, fades the side UI out over
	/// 0.25 s, then sets isActivateEvent and event_stepId to 1. Some events also set a 1 s delay,
	/// which their first step waits out. Ids with no branch here, 031002 among them, only replace
	/// eventId; isActivateEvent and event_stepId keep their values.
	/// </summary>
	public void ActivateSpecialEvent(string id)
	{
		eventId = id;
		
		if ( id == "010301" )
		{
			// Lets the player move three spaces by starting the Moving coroutine; step 1 waits
			// until remainMove reaches zero.
			player.isStop = false;
			player.remainMove = 3;
			StartCoroutine(player.Moving());
			
			FadeUIPanel(0, 0.25f);
			
			isActivateEvent = true;
			
			event_stepId = 1;
		}
		else if ( id == "010500" )
		{
			player.remainMove = 0;
			FadeUIPanel(0, 0.25f);
			
			isActivateEvent = true;	
			SetDelay(1f);
			event_stepId = 1;
		}
		else if ( id == "010501" )
		{
			// dialogue_num is reset so the later checks for a line number start from zero.
			dialog.dialogue_num = 0;
			FadeUIPanel(0, 0.25f);
			
			isActivateEvent = true;
			SetDelay(1f);
			event_stepId = 1;
		}
		else if ( id == "010502" )
		{
			dialog.dialogue_num = 0;
			
			FadeUIPanel(0, 0.25f);
			
			isActivateEvent = true;
			event_stepId = 1;
		}
		else if ( id == "020101" )
		{
			player.isStop = false;
			FadeUIPanel(0, 0.25f);
			
			isActivateEvent = true;
			SetDelay(1f);
			event_stepId = 1;
		}
		else if ( id == "020301" )
		{
			player.isStop = false;
			FadeUIPanel(0, 0.25f);
			
			isActivateEvent = true;
			event_stepId = 1;
		}
		
		else if ( id == "020501" )
		{
			player.isStop = false;
			FadeUIPanel(0, 0.25f);
			
			isActivateEvent = true;
			SetDelay(1f);
			event_stepId = 1;
		}
		else if ( id == "020701" )
		{
			player.isStop = false;
			FadeUIPanel(0, 0.25f);
			
			isActivateEvent = true;
			SetDelay(1f);
			event_stepId = 1;
		}
		else if ( id == "020702" )
		{
			dialog.dialogue_num = 0;
			FadeUIPanel(0, 0.25f);
			SetDelay(1f);
			event_stepId = 1;
			
			player.isStop = false;
			isActivateEvent = true;
		}
		else if ( id == "020703" )
		{
			dialog.dialogue_num = 0;
			FadeUIPanel(0, 0.25f);
			
			isActivateEvent = true;
			event_stepId = 1;
		}
		
	}
	
	/// <summary>
	/// Tweens the alpha of the side UI panel and the exit button together. Events pass 0 when they
	/// start and 1 when they end.
	/// </summary>
	private void FadeUIPanel(float alpha, float time)
	{
		TweenAlpha.Begin(GameObject.Find("LeftSide_UI_Panel"),time,alpha);
		TweenAlpha.Begin(GameObject.Find("Exit_Button"),time,alpha);
	}
	
	/// <summary>
	/// Called from Start, and by iTween by method name when the fairy's walk ends in event 020701.
	/// </summary>
	private void DisableNPC1()
	{
		NPC1.SetActive(false);
	}
	
	/// <summary>
	/// Starts a new wait and drops any wait still running; Update clears isDelay once the time is
	/// up.
	/// </summary>
	private void SetDelay(float duration)
	{
		isDelay = true;
		delayTime = duration;
		currentTime = 0f;
	}
	
	void OnClick()
	{
	}
	
	/// <summary>
	/// The panel is looked up only on the first call. GameObject.Find sees only active objects, so
	/// that first call must happen while Dialog_Panel is active; the kept reference works after
	/// that.
	/// </summary>
	public void SetDialogPanel( bool value )
	{
		if ( dialog_panel == null )
		{
			dialog_panel = GameObject.Find("Dialog_Panel").GetComponent<UIPanel>();
		}
		
		dialog_panel.gameObject.SetActive(value);
	}
}
