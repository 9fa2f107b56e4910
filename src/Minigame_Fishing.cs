/*
 * Runs a four-round timing minigame. Each round shows one to three trigger buttons and a ring that
 * shrinks, sometimes jumping between buttons, and a press scores only while the ring's scale is in
 * a narrow window and the pressed button is the one the ring ends on. Setup_Tutorial resets state,
 * and PreStartGame starts the first StartNewPhase, which lays out buttons and starts a ring
 * coroutine. PressTrigger judges the press and runs GetFish or FailState, each of which starts the
 * next round until phase 4, then FinishGame. Shared fields phase, FishSlot, CurrentTriggerPos and
 * the catch flags carry progress between these coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// MonoBehaviour that drives the minigame through coroutines. Its public entry points are
/// Setup_Tutorial, ClickStartGame, PreStartGame, PressTrigger, PostEndGame and SetSpriteAndAtlas,
/// and each relies on Start having already cached the scene references it uses.
/// </summary>
public class Minigame_Fishing : MonoBehaviour 
{
	/// <summary>
	/// Button that closes the result screen. FinishGame makes it invisible and disables its
	/// collider while rewards and slot reveals play, and restores both only after the last slot has
	/// been revealed.
	/// </summary>
	public Collider resultButtonCollider;
	public UISprite resultButtonSprite;

	// Service
	DungeonSystem_Service dungeon_service;
	/// <summary>
	/// In client mode GetReward hands it the locally rolled reward list through
	/// editPlayerCharacterCollectedItemWithItemList.
	/// </summary>
	CharacterManager character_manager;
	/// <summary>
	/// Not set in Start; SetSpriteAndAtlas looks it up the first time it runs and reuses it
	/// afterwards.
	/// </summary>
	Atlas_ItemIcon_Controller atlas_controller;
	// Tutorial
	Fishing_Tutorial_Flow	  TutorialController; 
	// Sprite/Label
	UILabel[] labelNameReward;
	/// <summary>
	/// Result icons for Item_Result_1..4, stored at index 0..3; SetSpriteAndAtlas writes slot N
	/// into index N-1, and the labels array uses the same indexing.
	/// </summary>
	UISprite[] spriteReward;
	UISprite PhaseNumSprite;
	/// <summary>
	/// Net-bag sprites of the four slots. FinishGame fades each one out and switches it to the
	/// second net-bag sprite while revealing results, and Setup_Tutorial switches all four back by
	/// path lookup.
	/// </summary>
	UISprite		spriteNetSack01;
	UISprite		spriteNetSack02;
	UISprite		spriteNetSack03;
	UISprite		spriteNetSack04;
	// Animator
	Animator		NetSack01;
	Animator		NetSack02;
	Animator		NetSack03;
	Animator		NetSack04;
	// GamObject
	GameObject Trigger_Button_1,Trigger_Button_2,Trigger_Button_3;
	/// <summary>
	/// Rope sprites over the three button positions. They fade in at the start of every round, and
	/// GetFish hides the caught rope instantly.
	/// </summary>
	GameObject Fishing_Rope_1,Fishing_Rope_2,Fishing_Rope_3;
	/// <summary>
	/// Ripples are switched on each round and off in FinishGame; the two water effects are only
	/// switched off, in FinishGame.
	/// </summary>
	GameObject RippleEffect01,RippleEffect02,RippleEffect03;
	GameObject Water_Effect01,Water_Effect02;
	/// <summary>
	/// GET_TEXT is the popup placed above the caught button. Trigger_Ring is the shrinking ring
	/// whose localScale.x decides a hit in PressTrigger.
	/// </summary>
	GameObject GET_TEXT,Trigger_Ring;
	// SoundMangager
	Game_Sound_Manager				SoundManager;

	// Var
	bool		isTrigger_01_Ready   = false;
	bool		isTrigger_02_Ready   = false;
	bool		isTrigger_03_Ready   = false;
	bool		isCatch01 = false;
	bool		isCatch02 = false;
	bool		isCatch03 = false;
	bool		isCatch04 = false;
	/// <summary>
	/// Gate for PressTrigger. The ring coroutines set it true and the first press sets it false, so
	/// each round judges at most one press.
	/// </summary>
	bool		isTriggerActive = false; 
	/// <summary>
	/// GetReward sets it false and SetSpriteAndAtlas sets it true when done; GetReward waits on it
	/// before FinishGame continues.
	/// </summary>
	bool		isFinishSetSprite;
	/// <summary>
	/// Roll that picks the round's layout in StartNewPhase: below 50 one button, 50 to 80 two
	/// buttons, 81 to 100 three buttons.
	/// </summary>
	int			TriggerButtonAmount;
	/// <summary>
	/// Button number, 1 to 3, that the ring finishes on. PressTrigger compares the pressed number
	/// with it, and GetFish uses it to place the rope, popup and net effects.
	/// </summary>
	int			CurrentTriggerPos;
	/// <summary>
	/// Round counter. Setup_Tutorial zeroes it and StartNewPhase increments it before choosing a
	/// layout, so rounds run 1 to 4 and GetFish or FailState end the game once it reaches 4.
	/// </summary>
	int			phase = 0;
	/// <summary>
	/// Count of finished rounds, advanced by both GetFish and FailState, so it names the Item_N or
	/// Fail_N slot the current round fills.
	/// </summary>
	int			FishSlot = 0 ;
	/// <summary>
	/// Number of catch flags set. GetReward counts it and, in client mode, rolls that many rewards.
	/// </summary>
	int			getFishAmount;
	/// <summary>
	/// Local x positions of buttons in the order the ring visits them. A two-button round uses
	/// PosX1 then PosX2, and a three-button round uses PosX1, PosX2 and PosX3; the ring always ends
	/// on the button numbered CurrentTriggerPos.
	/// </summary>
	float		PosX1, PosX2, PosX3;   
	float 		temp_timeScale;
	// Function Start & Update


	void Start () 
	{
		// findComponent System
		dungeon_service			 = GameObject.Find("Game_Service_Manager").GetComponentInChildren<DungeonSystem_Service>();
		// Every reference is found by hierarchy path. If an object is renamed or moved in the
		// scene, GameObject.Find returns null and the GetComponent call on it throws.
		character_manager		 = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
		// Tutorial
		TutorialController 		= GameObject.Find("MiniGame_Fishing/Tutorial_Panel").GetComponent<Fishing_Tutorial_Flow>();
		SoundManager			= GameObject.Find("Game_Sound_Manager").GetComponent<Game_Sound_Manager>();
		// Main
		Trigger_Button_1 		= GameObject.Find("MiniGame_Fishing/UI_Panel/Trigger_Ring_1");
		Trigger_Button_2 		= GameObject.Find("MiniGame_Fishing/UI_Panel/Trigger_Ring_2");
		Trigger_Button_3 		= GameObject.Find("MiniGame_Fishing/UI_Panel/Trigger_Ring_3");
		Fishing_Rope_1			= GameObject.Find("MiniGame_Fishing/UI_Panel/Fishing_Rope01/Fishing_Rope/Sprite");
		Fishing_Rope_2			= GameObject.Find("MiniGame_Fishing/UI_Panel/Fishing_Rope02/Fishing_Rope/Sprite");
		Fishing_Rope_3			= GameObject.Find("MiniGame_Fishing/UI_Panel/Fishing_Rope03/Fishing_Rope/Sprite");
		// Buttons start fully transparent; the SETUP_TB coroutines fade each one back in when a
		// round uses it.
		TweenAlpha.Begin(Trigger_Button_1 ,0 ,0);
		TweenAlpha.Begin(Trigger_Button_2 ,0 ,0);
		TweenAlpha.Begin(Trigger_Button_3 ,0 ,0);
		Trigger_Ring = GameObject.Find("MiniGame_Fishing/UI_Panel/Trigger_Circle");
		// Sprite/Label
		PhaseNumSprite		 = GameObject.Find("MiniGame_Fishing/Phase_Panel/Phase/Num").GetComponent<UISprite>();
		NetSack01			 = GameObject.Find("MiniGame_Fishing/UI_Panel/Item_1/Net_Sack").GetComponent<Animator>();
		NetSack02			 = GameObject.Find("MiniGame_Fishing/UI_Panel/Item_2/Net_Sack").GetComponent<Animator>();
		NetSack03			 = GameObject.Find("MiniGame_Fishing/UI_Panel/Item_3/Net_Sack").GetComponent<Animator>();
		NetSack04			 = GameObject.Find("MiniGame_Fishing/UI_Panel/Item_4/Net_Sack").GetComponent<Animator>();
		RippleEffect01 		 = GameObject.Find("MiniGame_Fishing/UI_Panel/Fishing_Rope01/fishing_ripple");
		RippleEffect02		 = GameObject.Find("MiniGame_Fishing/UI_Panel/Fishing_Rope02/fishing_ripple");
		RippleEffect03		 = GameObject.Find("MiniGame_Fishing/UI_Panel/Fishing_Rope03/fishing_ripple");
		Water_Effect01		 = GameObject.Find("MiniGame_Fishing/fishing_water_1");
		Water_Effect02		 = GameObject.Find("MiniGame_Fishing/fishing_water_2");
		GET_TEXT			 = GameObject.Find("MiniGame_Fishing/UI_Panel/Get_TEXT");
		spriteNetSack01		 = GameObject.Find("MiniGame_Fishing/UI_Panel/Item_1/Net_Sack/Sprite").GetComponent<UISprite>();
		spriteNetSack02		 = GameObject.Find("MiniGame_Fishing/UI_Panel/Item_2/Net_Sack/Sprite").GetComponent<UISprite>();
		spriteNetSack03		 = GameObject.Find("MiniGame_Fishing/UI_Panel/Item_3/Net_Sack/Sprite").GetComponent<UISprite>();
		spriteNetSack04		 = GameObject.Find("MiniGame_Fishing/UI_Panel/Item_4/Net_Sack/Sprite").GetComponent<UISprite>();

		// Sprite/Label Result
		spriteReward			= new UISprite[4];
		labelNameReward			= new UILabel[4];
		// The loop counts 1 to 4 to match the 1-based object names while filling the 0-based
		// arrays.
		for ( int i = 1 ; i <= 4 ; i++ )
		{
			spriteReward[i-1]		= GameObject.Find("MiniGame_Fishing/UI_Panel/Item_Result_" + i + "/Sprite").GetComponent<UISprite>();
			labelNameReward[i-1]    = GameObject.Find("MiniGame_Fishing/UI_Panel/Item_Result_" + i + "/Detail_Panel/Text").GetComponent<UILabel>();
		}
	}

	void Update () 
	{
	}
		
	// Function Main
	public IEnumerator Setup_Tutorial()
	{
		// Forces a time scale of 1 for the minigame; PostEndGame later restores the dungeon's
		// scale.
		GameTimeUtility.SetTimeScale(1);
		// StartNewPhase increments phase first, so resetting it to 0 makes the first round phase
		// 1, and resetting FishSlot makes its result land in slot 1. Clearing the catch flags
		// keeps a replay from showing the previous game's catches.
		phase 		 = 0;
		FishSlot	 = 0;
		isCatch01    = false;
		isCatch02    = false;
		isCatch03    = false;
		isCatch04    = false;
		// Puts the play panel back at normal scale and position and collapses the result panel to
		// zero scale, undoing the zoom that FinishGame applies.
		TweenScale.Begin(GameObject.Find("MiniGame_Fishing/UI_Panel"),0,new Vector3(1,1,1));
		TweenPosition.Begin(GameObject.Find("MiniGame_Fishing/UI_Panel"),0,new Vector3(0,-223,0));
		TweenScale.Begin(GameObject.Find("MiniGame_Fishing/Result_Panel"),0,new Vector3(0,0,0));
		for ( int i = 1 ; i <= 4 ; i++ )
		{
			// For each slot, restores the first net-bag sprite, shows the frame, and hides the
			// fail marker and result panel that the previous game's FailState and FinishGame
			// revealed.
			GameObject.Find("MiniGame_Fishing/UI_Panel/Item_"+ i +"/Net_Sack/Sprite").GetComponent<UISprite>().spriteName = "fishing_netbag_1";
			TweenAlpha.Begin(GameObject.Find("MiniGame_Fishing/UI_Panel/Item_Frame"+ i),0,1);
			TweenAlpha.Begin(GameObject.Find("MiniGame_Fishing/UI_Panel/Fail_"+ i ),0,0);
			TweenAlpha.Begin(spriteReward[i-1].transform.parent.gameObject,0,0);
		}
		// Moves the minigame onto the camera's local position before fading it in; PostEndGame
		// moves it away again.
		gameObject.transform.localPosition = GameObject.Find("Camera").transform.localPosition;
		TweenAlpha.Begin(gameObject,0.3f,1);

		yield return new WaitForSeconds(0.6f);
		TweenAlpha.Begin(GameObject.Find("MiniGame_Fishing/Tutorial_Panel"),0.2f,1);
		yield return new WaitForSeconds(0.2f);
		// Hands control to the tutorial flow, and this coroutine ends here.
		StartCoroutine(TutorialController.Fishing_Tutorial_flow());
	}
	/// <summary>
	/// Hides the tutorial and plays the start banner, which pops in, grows to 3.5 while fading out
	/// over 0.5 s, then fades in the play panel and starts round one.
	/// </summary>
	public IEnumerator PreStartGame()
	{
		TweenAlpha.Begin(GameObject.Find("MiniGame_Fishing/Tutorial_Panel"),0,0);
		SoundManager.PlaySFX_Slash ( Game_Sound_Manager.AudioIndex.MINI_FISHING_START );
		yield return new WaitForSeconds(0.1f);
		TweenAlpha.Begin(GameObject.Find("MiniGame_Fishing/Phase_Panel/Start_Text"),0,1);
		yield return new WaitForSeconds(0.3f);
		iTween.ScaleTo(GameObject.Find("MiniGame_Fishing/Phase_Panel/Start_Text"), iTween.Hash("scale", new Vector3(3.5f,3.5f,1),
			"time", 0.5f,
			"easetype", iTween.EaseType.easeOutQuart));
		TweenAlpha.Begin(GameObject.Find("MiniGame_Fishing/Phase_Panel/Start_Text"),0.5f,0);
		yield return new WaitForSeconds(0.35f);
		TweenAlpha.Begin(GameObject.Find("MiniGame_Fishing/UI_Panel"),0.2f,1);
		StartCoroutine(StartNewPhase());
	}
	/// <summary>
	/// Runs one round. It swings the three ropes in a staggered order, advances phase, shows the
	/// phase banner for about 1.3 s, then picks a button layout from TriggerButtonAmount and starts
	/// the ring coroutine that arms PressTrigger.
	/// </summary>
	IEnumerator StartNewPhase()
	{
		// Reset
		StartCoroutine ( SoundManager.PlaySFX_Bot_Atk_WithDelay ( Game_Sound_Manager.AudioIndex.MINI_FISHING_NEXTPHASE , 0.3f ) );
		GameObject.Find("MiniGame_Fishing/UI_Panel/Fishing_Rope01/Fishing_Rope").GetComponent<Animator>().Play("Rope_Swing01");
		yield return new WaitForSeconds(0.1f);
		GameObject.Find("MiniGame_Fishing/UI_Panel/Fishing_Rope02/Fishing_Rope").GetComponent<Animator>().Play("Rope_Swing02");
		yield return new WaitForSeconds(0.3f);
		GameObject.Find("MiniGame_Fishing/UI_Panel/Fishing_Rope03/Fishing_Rope").GetComponent<Animator>().Play("Rope_Swing01");
		// The banner sprite name is built from the new phase; round 3, for example, shows "num_3".
		phase++;
		PhaseNumSprite.spriteName 		= "num_" + phase;
		gameObject.transform.localPosition = GameObject.Find("Camera").transform.localPosition;
		TweenAlpha.Begin(Fishing_Rope_1 ,0.15f, 1);
		TweenAlpha.Begin(Fishing_Rope_2 ,0.15f, 1);
		TweenAlpha.Begin(Fishing_Rope_3 ,0.15f, 1);
		RippleEffect01.SetActive(true);
		RippleEffect02.SetActive(true);
		RippleEffect03.SetActive(true);
		// Every round begins with the ring at scale 8, far above the hit window, so a press made
		// before the shrink has run is judged a miss.
		Trigger_Ring.transform.localScale = new Vector3(8,8,8);
		TweenScale.Begin(GameObject.Find("MiniGame_Fishing/Phase_Panel/Black_Tab"),0.15f,new Vector3(1,1,1));
		iTween.MoveTo(GameObject.Find("MiniGame_Fishing/Phase_Panel/Phase"), iTween.Hash("time",0.15f,
			"position",new Vector3(30,0,0),
			"islocal",true,
			"easetype", iTween.EaseType.easeOutQuart 
		));
		yield return new WaitForSeconds(0.15f);
		// Animation
		iTween.ScaleFrom(GameObject.Find("MiniGame_Fishing/Phase_Panel/Phase/Num"), iTween.Hash("time",0.4f,
			"scale",new Vector3(7,7,1) 
		));
		TweenAlpha.Begin(GameObject.Find("MiniGame_Fishing/Phase_Panel/Phase/Num"),0.3f,1);
		// The number drifts from x 30 to x -30 over 1 s, then exits to -700 and is parked at 700,
		// so the next round's banner slides in from the right.
		iTween.MoveTo(GameObject.Find("MiniGame_Fishing/Phase_Panel/Phase"), iTween.Hash("time",1,
			"position",new Vector3(-30,0,0),
			"islocal",true,
			"easetype", iTween.EaseType.linear 
		));
		yield return new WaitForSeconds(1f);	
		TweenScale.Begin(GameObject.Find("MiniGame_Fishing/Phase_Panel/Black_Tab"),0.15f,new Vector3(1,0,1));
		iTween.MoveTo(GameObject.Find("MiniGame_Fishing/Phase_Panel/Phase"), iTween.Hash("time",0.15f,
			"position",new Vector3(-700,0,0),
			"islocal",true,
			"easetype", iTween.EaseType.easeInQuart 
		));
		yield return new WaitForSeconds(0.2f);
		GameObject.Find("MiniGame_Fishing/Phase_Panel/Phase").transform.localPosition = new Vector3(700,0,0);
		TweenAlpha.Begin(GameObject.Find("MiniGame_Fishing/Phase_Panel/Phase/Num"),0,0);
		// TriggerButton Pattern
		// 1 Btn (Close)
		if ( phase == 1 ) {
			TriggerButtonAmount = 1;
		}
		// 1 Btn / 2 Btn (Medium)
		else if ( phase == 2 ) {
			TriggerButtonAmount = UnityEngine.Random.Range(30,81);
		}
		// 2 Btn / 3 Btn (Slow)
		else if ( phase == 3 ) {
			TriggerButtonAmount = UnityEngine.Random.Range(51,90);
		}
		// 3 Btn (Worst)
		else if ( phase == 4 ) {
			TriggerButtonAmount = UnityEngine.Random.Range(82,100);
		}
		// Set Btn
		// 1 Btn (Random),, RandomSpeedRing,, 3 Phase
		if  ( TriggerButtonAmount < 50 ) 
		{
			int TriggerPos = UnityEngine.Random.Range(0,3);
			if ( TriggerPos == 0 ) {
				StartCoroutine( SETUP_TB_01() ); // Pos = 1
				CurrentTriggerPos = 1;
			} else if ( TriggerPos == 1) {
				StartCoroutine( SETUP_TB_02() ); // Pos = 2
				CurrentTriggerPos = 2;
			}else if ( TriggerPos == 2 ) {
				StartCoroutine( SETUP_TB_03() ); // Pos = 3
				CurrentTriggerPos = 3;
			}
			yield return new WaitForSeconds (0.5f);
			int RandomScaleSpeed = UnityEngine.Random.Range(0,101);
			StartCoroutine( ScaleTriggerRing(RandomScaleSpeed) );

		} 
		// 2 Btn (Random),, RandomShiftScaleSpeed,, More 2 Phase
		else if ( TriggerButtonAmount <= 80 ) 
		{
			int TriggerPos = UnityEngine.Random.Range(0,3);
			// Set Pos for Comparison
			if ( TriggerPos == 0 ) {
				int rng = UnityEngine.Random.Range(0,2);
				if ( rng == 0 ) {
					StartCoroutine( SETUP_TB_01() ); // Pos = 1
					StartCoroutine( SETUP_TB_02() ); // Pos = 2
					// The x values are read right after the setup coroutines start. Those
					// coroutines change only alpha and scale, so the values are the buttons' fixed
					// positions.
					PosX1 = Trigger_Button_1.transform.localPosition.x;
					PosX2 = Trigger_Button_2.transform.localPosition.x;
					CurrentTriggerPos = 2;
				} else if ( rng == 1 ) {
					StartCoroutine( SETUP_TB_02() ); // Pos = 2
					StartCoroutine( SETUP_TB_01() ); // Pos = 1
					PosX1 = Trigger_Button_2.transform.localPosition.x;
					PosX2 = Trigger_Button_1.transform.localPosition.x;
					CurrentTriggerPos = 1;
				}
			} else if ( TriggerPos == 1 ) {
				int rng = UnityEngine.Random.Range(0,2);
				if ( rng == 0 ) {
					StartCoroutine( SETUP_TB_02() ); // Pos = 2
					StartCoroutine( SETUP_TB_03() ); // Pos = 3
					PosX1 = Trigger_Button_2.transform.localPosition.x;
					PosX2 = Trigger_Button_3.transform.localPosition.x;
					CurrentTriggerPos = 3;
				}else if ( rng == 1 ) {
					StartCoroutine( SETUP_TB_03() ); // Pos = 3
					StartCoroutine( SETUP_TB_02() ); // Pos = 2
					PosX1 = Trigger_Button_3.transform.localPosition.x;
					PosX2 = Trigger_Button_2.transform.localPosition.x;
					CurrentTriggerPos = 2;
				}
			} else if ( TriggerPos == 2 ) {
				int rng = UnityEngine.Random.Range(0,2);
				if ( rng == 0 ) {
					StartCoroutine( SETUP_TB_01()); // Pos = 01
					StartCoroutine( SETUP_TB_03() ); // Pos = 3
					PosX1 = Trigger_Button_1.transform.localPosition.x;
					PosX2 = Trigger_Button_3.transform.localPosition.x;
					CurrentTriggerPos = 3;
				}else if ( rng == 1 ) {
					StartCoroutine( SETUP_TB_03() ); // Pos = 3
					StartCoroutine( SETUP_TB_01() ); // Pos = 1
					PosX1 = Trigger_Button_3.transform.localPosition.x;
					PosX2 = Trigger_Button_1.transform.localPosition.x;
					CurrentTriggerPos = 1;
				}
			}
			// TriggerRing Shift
			// C# = 60 Normal Ring,, C# = 40 Shift Ring,,
			yield return new WaitForSeconds (0.5f);
			// Values 0..60, 61 of the 101 possible, give a plain shrink on PosX2; 61..100 start
			// the ring on PosX1 and jump it to PosX2. Both end over the target button.
			int PatternNum = UnityEngine.Random.Range(0,101);
			// No Shift
			if ( PatternNum <= 60 ) {
				int RandomScaleSpeed = UnityEngine.Random.Range(0,101);
				Trigger_Ring.transform.localPosition = new Vector3(PosX2,260,0);
				Debug.Log("No-Shift");
				StartCoroutine( ScaleTriggerRing( RandomScaleSpeed ) );
			}
			// Shift
			else 
			{
				int RandomShiftSpeed = UnityEngine.Random.Range(0 , 60 );
				// The ring starts on the non-target button, and ShiftTriggerRing later moves it to
				// X2.
				Trigger_Ring.transform.localPosition = new Vector3(PosX1,260,0);
				Debug.Log("Shift");
				StartCoroutine( ShiftTriggerRing( RandomShiftSpeed , PosX1 , PosX2 ) );
			}
		} 
		// 3 Btn (Slow),, RandomShiftScaleSpeed,, More 3 Phase
		else if  ( TriggerButtonAmount <= 100 )
		{
			// Set Btn Pos.
			StartCoroutine(SETUP_TB_01());
			StartCoroutine(SETUP_TB_02());
			StartCoroutine(SETUP_TB_03());
			int RanShiftPhase = UnityEngine.Random.Range(0,5); // <- Random PosBtn
			// Set Pos for Comparison
			if ( RanShiftPhase == 0 )
			{
				PosX1 = Trigger_Button_1.transform.localPosition.x;
				PosX2 = Trigger_Button_2.transform.localPosition.x;
				PosX3 = Trigger_Button_3.transform.localPosition.x;
				CurrentTriggerPos = 3;
			} else if ( RanShiftPhase == 1 )
			{
				PosX1 = Trigger_Button_1.transform.localPosition.x;
				PosX2 = Trigger_Button_3.transform.localPosition.x;
				PosX3 = Trigger_Button_2.transform.localPosition.x;
				CurrentTriggerPos = 2;
			} else if ( RanShiftPhase == 2 )
			{
				PosX1 = Trigger_Button_2.transform.localPosition.x;
				PosX2 = Trigger_Button_1.transform.localPosition.x;
				PosX3 = Trigger_Button_3.transform.localPosition.x;
				CurrentTriggerPos = 3;
			}  else if ( RanShiftPhase == 3 )
			{
				PosX1 = Trigger_Button_2.transform.localPosition.x;
				PosX2 = Trigger_Button_3.transform.localPosition.x;
				PosX3 = Trigger_Button_1.transform.localPosition.x;
				CurrentTriggerPos = 1;
			} else if ( RanShiftPhase == 4 )
			{
				PosX1 = Trigger_Button_3.transform.localPosition.x;
				PosX2 = Trigger_Button_1.transform.localPosition.x;
				PosX3 = Trigger_Button_2.transform.localPosition.x;
				CurrentTriggerPos = 2;
			} else if ( RanShiftPhase == 5 )
			{
				PosX1 = Trigger_Button_3.transform.localPosition.x;
				PosX2 = Trigger_Button_2.transform.localPosition.x;
				PosX3 = Trigger_Button_1.transform.localPosition.x;
				CurrentTriggerPos = 1;
			}
			// TriggerRing Shift
			// C# = 20 Normal Ring,, C# = 35 One Shift Ring,, C# = 45 Two Shift Ring,,
			yield return new WaitForSeconds (0.5f);
			// Values 0..20 give a plain shrink on PosX3, 21..55 one jump from PosX2 to PosX3, and
			// 56..100 two jumps from PosX1 through PosX2 to PosX3. Every pattern ends over the
			// target button.
			int PatternNum = UnityEngine.Random.Range(0,101);
			if ( PatternNum <= 20 ) {
				int RandomScaleSpeed = UnityEngine.Random.Range(0,101);
				Trigger_Ring.transform.localPosition = new Vector3(PosX3,260,0);
				Debug.Log("1 Shift");
				StartCoroutine( ScaleTriggerRing( RandomScaleSpeed ) );
			} else if ( PatternNum <=  55 ) {
				int RandomShiftSpeed = UnityEngine.Random.Range(0,60);
				Trigger_Ring.transform.localPosition = new Vector3(PosX2,260,0);
				Debug.Log("2 Shift");
				StartCoroutine( ShiftTriggerRing( RandomShiftSpeed , PosX2 , PosX3 ) );
			} else if ( PatternNum <= 100 ) {
				int RandomShiftSpeed = UnityEngine.Random.Range(0,60);
				Trigger_Ring.transform.localPosition = new Vector3(PosX1,260,0);
				Debug.Log("3 Shift");
				StartCoroutine( ShiftTriggerRing2( RandomShiftSpeed , PosX1 , PosX2 , PosX3  ) );
			}
		}
	}
	IEnumerator FinishGame()
	{
		// The result button stays hidden and unclickable until the reveal sequence below has
		// finished.
		resultButtonSprite.alpha = 0f;
		resultButtonCollider.enabled = false;
		// Clear Ground
		yield return StartCoroutine(GetReward());
		TweenAlpha.Begin(Fishing_Rope_1 		,0.15f,0);
		TweenAlpha.Begin(Fishing_Rope_2			,0.15f,0);
		TweenAlpha.Begin(Fishing_Rope_3  		,0.15f,0);
		RippleEffect01.SetActive(false) ;
		RippleEffect02.SetActive(false) ;
		RippleEffect03.SetActive(false) ;
		yield return new WaitForSeconds(0.5f);
		Water_Effect01.SetActive(false);
		Water_Effect02.SetActive(false);
		SoundManager.PlaySFX_Skill ( Game_Sound_Manager.AudioIndex.MINI_FISHING_FINISH );
		iTween.ScaleFrom(GameObject.Find("MiniGame_Fishing/UI_Panel/Finish_Text"),iTween.Hash("scale",new Vector3(4,4,4),"time",0.35f,"easetype",iTween.EaseType.easeInBack));
		TweenAlpha.Begin(GameObject.Find("MiniGame_Fishing/UI_Panel/Finish_Text"),0.35f,1);
		yield return new WaitForSeconds(2f);
		TweenAlpha.Begin(GameObject.Find("MiniGame_Fishing/UI_Panel/Finish_Text"),0.3f,0);
		yield return new WaitForSeconds(0.5f);
		// Recentres the play panel, zooms it to 1.5x, opens the result panel and fades out the
		// four slot frames.
		TweenPosition.Begin(GameObject.Find("MiniGame_Fishing/UI_Panel"),0.3f,new Vector3(0,0,0));
		TweenScale.Begin(GameObject.Find("MiniGame_Fishing/UI_Panel"),0.3f,new Vector3(1.5f,1.5f,1));
		TweenScale.Begin(GameObject.Find("MiniGame_Fishing/Result_Panel"),0.3f,new Vector3(1,1,1));
		TweenAlpha.Begin(GameObject.Find("MiniGame_Fishing/UI_Panel/Item_Frame1"),0.3f,0);
		TweenAlpha.Begin(GameObject.Find("MiniGame_Fishing/UI_Panel/Item_Frame2"),0.3f,0);
		TweenAlpha.Begin(GameObject.Find("MiniGame_Fishing/UI_Panel/Item_Frame3"),0.3f,0);
		TweenAlpha.Begin(GameObject.Find("MiniGame_Fishing/UI_Panel/Item_Frame4"),0.3f,0);
		yield return new WaitForSeconds(0.5f);
		// Result
		// SLot 1
		if ( isCatch01) {
			GameObject.Find("MiniGame_Fishing/UI_Panel/Item_1/Net_Sack").GetComponent<Animator>().Play("Show_Result");
			SoundManager.PlaySFX_Blunt ( Game_Sound_Manager.AudioIndex.MINI_FISHING_SHOWITEM );
		}
		yield return new WaitForSeconds (1.1f);
		if ( isCatch01 ) {
			var EFFECT = (GameObject)Instantiate(Resources.Load ("Prefabs/Effect/Minigame/fishing_splash_result", typeof(GameObject)));
			// Each splash spawns 0.5 world units below its net sack.
			EFFECT.transform.position = new Vector3(NetSack01.transform.position.x , NetSack01.transform.position.y - 0.5f , NetSack01.transform.position.z );
		}
		TweenAlpha.Begin(spriteNetSack01.gameObject,0.35f,0);
		spriteNetSack01.spriteName = "fishing_netbag_2";
		// SLot 2
		if ( isCatch02 ) {
			GameObject.Find("MiniGame_Fishing/UI_Panel/Item_2/Net_Sack").GetComponent<Animator>().Play("Show_Result");
			SoundManager.PlaySFX_Skill ( Game_Sound_Manager.AudioIndex.MINI_FISHING_SHOWITEM );
		}
		yield return new WaitForSeconds (0.15f);
		if ( isCatch01 ) {
			TweenAlpha.Begin(GameObject.Find("MiniGame_Fishing/UI_Panel/Item_Result_1"),0.15f,1);
		}
		yield return new WaitForSeconds (0.95f);
		if ( isCatch02 ) {
			var EFFECT = (GameObject)Instantiate(Resources.Load ("Prefabs/Effect/Minigame/fishing_splash_result", typeof(GameObject)));
			EFFECT.transform.position = new Vector3(NetSack02.transform.position.x , NetSack02.transform.position.y - 0.5f , NetSack02.transform.position.z );
		}
		TweenAlpha.Begin(spriteNetSack02.gameObject,0.35f,0);
		spriteNetSack02.spriteName = "fishing_netbag_2";
		// SLot 3
		if ( isCatch03 ) {
			GameObject.Find("MiniGame_Fishing/UI_Panel/Item_3/Net_Sack").GetComponent<Animator>().Play("Show_Result");
			SoundManager.PlaySFX_Claw ( Game_Sound_Manager.AudioIndex.MINI_FISHING_SHOWITEM );
		}
		yield return new WaitForSeconds (0.15f);
		if ( isCatch02 ) {
			TweenAlpha.Begin(GameObject.Find("MiniGame_Fishing/UI_Panel/Item_Result_2"),0.15f,1);
		}
		yield return new WaitForSeconds (0.95f);
		if ( isCatch03 ) {
			var EFFECT = (GameObject)Instantiate(Resources.Load ("Prefabs/Effect/Minigame/fishing_splash_result", typeof(GameObject)));
			EFFECT.transform.position = new Vector3(NetSack03.transform.position.x , NetSack03.transform.position.y - 0.5f , NetSack03.transform.position.z );
		}
		TweenAlpha.Begin(spriteNetSack03.gameObject,0.35f,0);
		spriteNetSack03.spriteName = "fishing_netbag_2";
		// SLot 4
		if ( isCatch04 ) {
			GameObject.Find("MiniGame_Fishing/UI_Panel/Item_4/Net_Sack").GetComponent<Animator>().Play("Show_Result");
			SoundManager.PlaySFX_Exclaimation ( Game_Sound_Manager.AudioIndex.MINI_FISHING_SHOWITEM );
		}
		yield return new WaitForSeconds (0.15f);
		if ( isCatch03 ) {
			TweenAlpha.Begin(GameObject.Find("MiniGame_Fishing/UI_Panel/Item_Result_3"),0.15f,1);
		}
		yield return new WaitForSeconds (0.95f);
		TweenAlpha.Begin(spriteNetSack04.gameObject,0.35f,0);
		if ( isCatch04 ) {
			var EFFECT = (GameObject)Instantiate(Resources.Load ("Prefabs/Effect/Minigame/fishing_splash_result", typeof(GameObject)));
			EFFECT.transform.position = new Vector3(NetSack04.transform.position.x , NetSack04.transform.position.y - 0.5f , NetSack04.transform.position.z );
		}
		spriteNetSack04.spriteName = "fishing_netbag_2";
		yield return new WaitForSeconds (0.15f);
		if ( isCatch04 ) {
			TweenAlpha.Begin(GameObject.Find("MiniGame_Fishing/UI_Panel/Item_Result_4"),0.15f,1);
		}
		yield return new WaitForSeconds(0.1f);
		resultButtonSprite.alpha = 1f;
		resultButtonCollider.enabled = true;
	}
	// Function Сlick
	public void ClickStartGame ()
	{
		// A GAME_MODE of "CLIENT", or no value, runs the game locally. Any other value only sends
		// a start request for "fishing_game" to the dungeon service, and this method starts
		// nothing itself.
		if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty){
			StartCoroutine(PreStartGame());
		}
		else {
			dungeon_service.sendStartPlayMiniGame("fishing_game");
		}
	}
	/// <summary>
	/// Called with a button number from 1 to 3, and ignored unless a ring coroutine has armed it. A
	/// hit needs ring scale x strictly between 0.95 and 1.6 and num equal to CurrentTriggerPos;
	/// anything else, including the right button at the wrong scale, starts FailState. With
	/// CurrentTriggerPos 2, pressing button 2 at scale 1.2 scores, while scale 1.7 or 0.9 misses.
	/// </summary>
	public void PressTrigger ( int num ) 
	{
		if ( isTriggerActive == true )
		{
			Debug.Log ("Button num :" + num ) ;
			Debug.Log ("Trigger num :" + CurrentTriggerPos ) ;
			// Halts any iTween animation on the ring before its scale is read.
			iTween.Stop(Trigger_Ring);

			if ( Trigger_Ring.transform.localScale.x < 1.6f )
			{
				if( Trigger_Ring.transform.localScale.x > 0.95f )
				{
					if ( num == CurrentTriggerPos )
					{
						StartCoroutine(GetFish());
						Debug.Log ("GET ! = " + Trigger_Ring.transform.localScale.x);
					}
					else
					{
						StartCoroutine(FailState());
						Debug.Log ("MISS ! = " + Trigger_Ring.transform.localScale.x);
					}
				}
				else 
				{
					StartCoroutine(FailState ());
					Debug.Log ("MISS ! = " + Trigger_Ring.transform.localScale.x);
				}
			}
			else
			{
				StartCoroutine (FailState ());
				Debug.Log ("MISS ! = " + Trigger_Ring.transform.localScale.x);
			}
			// Disarms after any press, so a second press in the same round is ignored until the
			// next ring coroutine arms it again.
			isTriggerActive = false;
		}
	}
	// Function SubMAin
	IEnumerator GetFish ()
	{
		TweenAlpha.Begin(Trigger_Ring,0.1f,0);
		SoundManager.PlaySFX_Slash ( Game_Sound_Manager.AudioIndex.MINI_FISHING_GET );
		// Every button collapses to zero scale; the caught one is then set back to 1 and grows to
		// 1.5 while fading out.
		Trigger_Button_1.transform.localScale = new Vector3(0,0,0);
		Trigger_Button_2.transform.localScale = new Vector3(0,0,0);
		Trigger_Button_3.transform.localScale = new Vector3(0,0,0);
		if ( CurrentTriggerPos == 1 ) {
			TweenAlpha.Begin (Fishing_Rope_1	, 0, 0);
			Trigger_Button_1.transform.localScale = new Vector3(1,1,1);
			iTween.ScaleTo(Trigger_Button_1, iTween.Hash("scale", new Vector3(1.5f,1.5f,1),
				"time", 0.2f,
				"easetype", iTween.EaseType.linear,
				"islocal",true));
			TweenAlpha.Begin(Trigger_Button_1 ,0.2f,0);
		} else if ( CurrentTriggerPos == 2 ) {
			TweenAlpha.Begin (Fishing_Rope_2	, 0, 0);
			Trigger_Button_2.transform.localScale = new Vector3(1,1,1);
			iTween.ScaleTo(Trigger_Button_2, iTween.Hash("scale", new Vector3(1.5f,1.5f,1),
				"time", 0.2f,
				"easetype", iTween.EaseType.linear,
				"islocal",true));
			TweenAlpha.Begin(Trigger_Button_2 ,0.2f,0);
		} else if ( CurrentTriggerPos == 3 ) {
			TweenAlpha.Begin (Fishing_Rope_3	, 0, 0);
			Trigger_Button_3.transform.localScale = new Vector3(1,1,1);
			iTween.ScaleTo(Trigger_Button_3, iTween.Hash("scale", new Vector3(1.5f,1.5f,1),
				"time", 0.2f,
				"easetype", iTween.EaseType.linear,
				"islocal",true));
			TweenAlpha.Begin(Trigger_Button_3 ,0.2f,0);
		}
		// Advanced before the effects run, so the Item_N animation and the catch flag below both
		// use this round's slot.
		FishSlot++;
		if (  CurrentTriggerPos == 1 ) {
			var TRIGGER_EFFECT = (GameObject)Instantiate(Resources.Load ("Prefabs/Effect/Minigame/fishing_trigger", typeof(GameObject)));
			TRIGGER_EFFECT.transform.position  = Trigger_Button_1.transform.position;
			// The popup appears at y 340 above the button, rises to 370 in 0.2 s, then bounces
			// down to 250 over 0.5 s.
			GET_TEXT.transform.localScale = new Vector3(1.25f,1.25f,1);
			GET_TEXT.transform.localPosition = new Vector3(Trigger_Button_1.transform.localPosition.x,340,1);
			iTween.MoveTo(GET_TEXT, iTween.Hash(
				"y", 		370,
				"time", 	0.2f,
				"easetype", iTween.EaseType.easeOutQuad,
				"islocal", 	true));
			iTween.ScaleFrom(GET_TEXT, iTween.Hash("scale", new Vector3(4,4,1),
				"time",  0.15f,
				"easetype", iTween.EaseType.linear));
			TweenAlpha.Begin(GET_TEXT,0,1);
			yield return new WaitForSeconds(0.2f);
			iTween.MoveTo(GET_TEXT, iTween.Hash(
				"y", 		250,
				"time", 	0.5f,
				"easetype", iTween.EaseType.easeOutBounce ,
				"islocal", 	true));
			var TIMETEXT = (GameObject)Instantiate(Resources.Load ("Prefabs/Minigame/Fish_Net", typeof(GameObject)));
			TIMETEXT.transform.parent = GameObject.Find("MiniGame_Fishing/Fishnet_Panel").transform;
			TIMETEXT.transform.localScale = new Vector3(1,1,1);
			if ( CurrentTriggerPos == 1 ) {
				TIMETEXT.transform.localPosition = new Vector3(-300,0,0);
			} else if ( CurrentTriggerPos == 2 ) {
				TIMETEXT.transform.localPosition = new Vector3(0,0,0);
			} else if ( CurrentTriggerPos == 3 ) {
				TIMETEXT.transform.localPosition = new Vector3(300,0,0);
			}
			GameObject.Find("MiniGame_Fishing/UI_Panel/Item_" + FishSlot + "/Net_Sack").GetComponent<Animator>().Play("Get_Fish");
			TweenAlpha.Begin(GameObject.Find("MiniGame_Fishing/UI_Panel/Item_" + FishSlot + "/Net_Sack/Sprite"),1,1);
			var TIMETEXT2 = (GameObject)Instantiate(Resources.Load ("Prefabs/Effect/Minigame/fishing_splash", typeof(GameObject)));
			TIMETEXT2.transform.position = TIMETEXT.transform.position;
			yield return new WaitForSeconds(0.2f);
			var TIMETEXT3 = (GameObject)Instantiate(Resources.Load ("Prefabs/Effect/Minigame/Minigame_text_flash_get", typeof(GameObject)));
			TIMETEXT3.transform.position = GET_TEXT.transform.position;
			yield return new WaitForSeconds(0.8f);
			var TIMETEXT4 = (GameObject)Instantiate(Resources.Load ("Prefabs/Effect/Minigame/fishing_get", typeof(GameObject)));
			TIMETEXT4.transform.position = GET_TEXT.transform.position;
			TweenAlpha.Begin(GET_TEXT,0.2f,0);
		} else if ( CurrentTriggerPos == 2 ) {
			var TRIGGER_EFFECT = (GameObject)Instantiate(Resources.Load ("Prefabs/Effect/Minigame/fishing_trigger", typeof(GameObject)));
			TRIGGER_EFFECT.transform.position  = Trigger_Button_2.transform.position;
			GET_TEXT.transform.localScale = new Vector3(1.25f,1.25f,1);
			GET_TEXT.transform.localPosition = new Vector3(Trigger_Button_2.transform.localPosition.x,340,1);
			iTween.MoveTo(GET_TEXT, iTween.Hash(
				"y", 		370,
				"time", 	0.2f,
				"easetype", iTween.EaseType.easeOutQuad,
				"islocal", 	true));
			iTween.ScaleFrom(GET_TEXT, iTween.Hash("scale", new Vector3(4,4,1),
				"time",  0.15f,
				"easetype", iTween.EaseType.linear));
			TweenAlpha.Begin(GET_TEXT,0,1);
			yield return new WaitForSeconds(0.2f);
			iTween.MoveTo(GET_TEXT, iTween.Hash(
				"y", 		250,
				"time", 	0.5f,
				"easetype", iTween.EaseType.easeOutBounce ,
				"islocal", 	true));
			var TIMETEXT = (GameObject)Instantiate(Resources.Load ("Prefabs/Minigame/Fish_Net", typeof(GameObject)));
			TIMETEXT.transform.parent = GameObject.Find("MiniGame_Fishing/Fishnet_Panel").transform;
			TIMETEXT.transform.localScale = new Vector3(1,1,1);
			if ( CurrentTriggerPos == 1 ) {
				TIMETEXT.transform.localPosition = new Vector3(-300,0,0);
			} else if ( CurrentTriggerPos == 2 ) {
				TIMETEXT.transform.localPosition = new Vector3(0,0,0);
			} else if ( CurrentTriggerPos == 3 ) {
				TIMETEXT.transform.localPosition = new Vector3(300,0,0);
			}
			GameObject.Find("MiniGame_Fishing/UI_Panel/Item_" + FishSlot + "/Net_Sack").GetComponent<Animator>().Play("Get_Fish");
			TweenAlpha.Begin(GameObject.Find("MiniGame_Fishing/UI_Panel/Item_" + FishSlot + "/Net_Sack/Sprite"),1,1);
			var TIMETEXT2 = (GameObject)Instantiate(Resources.Load ("Prefabs/Effect/Minigame/fishing_splash", typeof(GameObject)));
			TIMETEXT2.transform.position = TIMETEXT.transform.position;
			yield return new WaitForSeconds(0.2f);
			var TIMETEXT3 = (GameObject)Instantiate(Resources.Load ("Prefabs/Effect/Minigame/Minigame_text_flash_get", typeof(GameObject)));
			TIMETEXT3.transform.position = GET_TEXT.transform.position;
			yield return new WaitForSeconds(0.8f);
			var TIMETEXT4 = (GameObject)Instantiate(Resources.Load ("Prefabs/Effect/Minigame/fishing_get", typeof(GameObject)));
			TIMETEXT4.transform.position = GET_TEXT.transform.position;
			TweenAlpha.Begin(GET_TEXT,0.2f,0);
		} else if ( CurrentTriggerPos == 3 ) {
			var TRIGGER_EFFECT = (GameObject)Instantiate(Resources.Load ("Prefabs/Effect/Minigame/fishing_trigger", typeof(GameObject)));
			TRIGGER_EFFECT.transform.position  = Trigger_Button_3.transform.position;
			GET_TEXT.transform.localScale = new Vector3(1.25f,1.25f,1);
			GET_TEXT.transform.localPosition = new Vector3(Trigger_Button_3.transform.localPosition.x,340,1);
			iTween.MoveTo(GET_TEXT, iTween.Hash(
				"y", 		370,
				"time", 	0.2f,
				"easetype", iTween.EaseType.easeOutQuad,
				"islocal", 	true));
			iTween.ScaleFrom(GET_TEXT, iTween.Hash("scale", new Vector3(4,4,1),
				"time",  0.15f,
				"easetype", iTween.EaseType.linear));
			TweenAlpha.Begin(GET_TEXT,0,1);
			yield return new WaitForSeconds(0.2f);
			iTween.MoveTo(GET_TEXT, iTween.Hash(
				"y", 		250,
				"time", 	0.5f,
				"easetype", iTween.EaseType.easeOutBounce ,
				"islocal", 	true));
			var TIMETEXT = (GameObject)Instantiate(Resources.Load ("Prefabs/Minigame/Fish_Net", typeof(GameObject)));
			TIMETEXT.transform.parent = GameObject.Find("MiniGame_Fishing/Fishnet_Panel").transform;
			TIMETEXT.transform.localScale = new Vector3(1,1,1);
			if ( CurrentTriggerPos == 1 ) {
				TIMETEXT.transform.localPosition = new Vector3(-300,0,0);
			} else if ( CurrentTriggerPos == 2 ) {
				TIMETEXT.transform.localPosition = new Vector3(0,0,0);
			} else if ( CurrentTriggerPos == 3 ) {
				TIMETEXT.transform.localPosition = new Vector3(300,0,0);
			}
			GameObject.Find("MiniGame_Fishing/UI_Panel/Item_" + FishSlot + "/Net_Sack").GetComponent<Animator>().Play("Get_Fish");
			TweenAlpha.Begin(GameObject.Find("MiniGame_Fishing/UI_Panel/Item_" + FishSlot + "/Net_Sack/Sprite"),1,1);
			var TIMETEXT2 = (GameObject)Instantiate(Resources.Load ("Prefabs/Effect/Minigame/fishing_splash", typeof(GameObject)));
			TIMETEXT2.transform.position = TIMETEXT.transform.position;
			yield return new WaitForSeconds(0.2f);
			var TIMETEXT3 = (GameObject)Instantiate(Resources.Load ("Prefabs/Effect/Minigame/Minigame_text_flash_get", typeof(GameObject)));
			TIMETEXT3.transform.position = GET_TEXT.transform.position;
			yield return new WaitForSeconds(0.8f);
			var TIMETEXT4 = (GameObject)Instantiate(Resources.Load ("Prefabs/Effect/Minigame/fishing_get", typeof(GameObject)));
			TIMETEXT4.transform.position = GET_TEXT.transform.position;
			TweenAlpha.Begin(GET_TEXT,0.2f,0);
		}
		// Show Result
		if ( FishSlot == 1 ) {
			isCatch01 = true;
		} else if ( FishSlot == 2 ) {
			isCatch02 = true;
		} else if ( FishSlot == 3 ) {
			isCatch03 = true;
		} else if ( FishSlot == 4 ) {
			isCatch04 = true;
		}
		// Next Phase
		yield return new WaitForSeconds(2);
		Trigger_Button_1.transform.localScale = new Vector3(0,0,0);
		Trigger_Button_2.transform.localScale = new Vector3(0,0,0);
		Trigger_Button_3.transform.localScale = new Vector3(0,0,0);
		SoundManager.PlaySFX_Blunt ( Game_Sound_Manager.AudioIndex.MINI_FISHING_KEEP );
		if ( phase < 4  ) {
			StartCoroutine ( StartNewPhase () );
		} else {
			StartCoroutine ( FinishGame () );
		}
	}
	/// <summary>
	/// The miss counterpart of GetFish. It hides the buttons and ring, advances FishSlot without
	/// setting a catch flag, shows that slot's Fail marker and the shaking miss cross, then starts
	/// the next round, or FinishGame, after about 1.8 s.
	/// </summary>
	IEnumerator FailState () 
	{
		Debug.Log("No Click");
		SoundManager.PlaySFX_Exclaimation ( Game_Sound_Manager.AudioIndex.MINI_FISHING_MISS ) ;
		TweenAlpha.Begin(Trigger_Ring,0.1f,0);
		Trigger_Button_1.transform.localScale = new Vector3(0,0,0);
		Trigger_Button_2.transform.localScale = new Vector3(0,0,0);
		Trigger_Button_3.transform.localScale = new Vector3(0,0,0);
		// Advancing on a miss keeps slot numbers aligned with rounds. A miss in round 2 leaves
		// isCatch02 false, and a hit in round 3 still fills slot 3.
		FishSlot++;
		Debug.Log("Fish Slot " + FishSlot);
		iTween.ScaleFrom(GameObject.Find("MiniGame_Fishing/UI_Panel/Fail_"+ FishSlot ),iTween.Hash("scale",new Vector3(1.5f,1.5f,1),"time",0.25f,"easetype",iTween.EaseType.linear,"islocal",true));
		TweenAlpha.Begin(GameObject.Find("MiniGame_Fishing/UI_Panel/Fail_"+ FishSlot),0.25f,1);
		iTween.ScaleFrom(GameObject.Find("MiniGame_Fishing/UI_Panel/Miss_Cross"),iTween.Hash("scale",new Vector3(6,6,6),"time",0.25f,"easetype",iTween.EaseType.linear));
		TweenAlpha.Begin(GameObject.Find("MiniGame_Fishing/UI_Panel/Miss_Cross"),0.25f,1);
		yield return new WaitForSeconds(0.3f);
		iTween.ShakePosition(GameObject.Find("MiniGame_Fishing/UI_Panel/Miss_Cross/Miss"),new Vector3 (0.1f,0.1f,0),0.3f);
		TweenAlpha.Begin(GameObject.Find("MiniGame_Fishing/UI_Panel/Miss_Cross/Miss"),0,1);
		yield return new WaitForSeconds(1f);
		TweenAlpha.Begin(GameObject.Find("MiniGame_Fishing/UI_Panel/Miss_Cross"),0.1f,0);
		TweenAlpha.Begin(GameObject.Find("MiniGame_Fishing/UI_Panel/Miss_Cross/Miss"),0.1f,0);
		yield return new WaitForSeconds(0.5f);
		// Fail than ShowResult and Next Phase
		if ( phase < 4 ) {
			StartCoroutine ( StartNewPhase () );
		}
		else {
			StartCoroutine ( FinishGame () );
		}
	}
	/// <summary>
	/// Fades button 1 in, pops its scale to 1 and snaps the ring onto it. When several of these
	/// coroutines start together, the one started last decides where the ring sits.
	/// </summary>
	IEnumerator SETUP_TB_01 () 
	{
		TweenAlpha.Begin(Trigger_Button_1,0.2f,1);
		iTween.ScaleTo(Trigger_Button_1,iTween.Hash("scale",new Vector3(1,1,1),"time",0.4f,"easetype",iTween.EaseType.easeOutBack));
		Trigger_Ring.transform.position = Trigger_Button_1.transform.position ; 
		yield return new WaitForSeconds (0.1f);
	}
	IEnumerator SETUP_TB_02 ()
	{
		TweenAlpha.Begin(Trigger_Button_2,0.2f,1);
		iTween.ScaleTo(Trigger_Button_2,iTween.Hash("scale",new Vector3(1,1,1),"time",0.4f,"easetype",iTween.EaseType.easeOutBack));
		Trigger_Ring.transform.position = Trigger_Button_2.transform.position ; 
		yield return new WaitForSeconds (0.1f);
	}
	IEnumerator SETUP_TB_03 ()
	{ 
		TweenAlpha.Begin(Trigger_Button_3,0.2f,1);
		iTween.ScaleTo(Trigger_Button_3,iTween.Hash("scale",new Vector3(1,1,1),"time",0.4f,"easetype",iTween.EaseType.easeOutBack));
		Trigger_Ring.transform.position = Trigger_Button_3.transform.position ; 
		yield return new WaitForSeconds (0.1f);
	}
	/// <summary>
	/// Arms PressTrigger, shows the ring and shrinks it to 0.9, just below the 0.95 lower edge of
	/// the hit window, so a press made too late misses. Percentage sets the speed: below 40 takes
	/// 2.5 s, 40..59 takes 2 s, 60..79 takes 1.5 s and 80..89 takes 1 s. From 90..94 the ring first
	/// grows to 3 over 1 s, and from 95..100 it grows to 5 over 2 s, before shrinking. A roll of
	/// 72, for example, shrinks the ring from 8 to 0.9 in 1.5 s.
	/// </summary>
	IEnumerator ScaleTriggerRing ( int Percentage) 
	{
		isTriggerActive = true;
		TweenAlpha.Begin(Trigger_Ring,0.1f,1);
		SoundManager.PlaySFX_Blunt ( Game_Sound_Manager.AudioIndex.MINI_FISHING_RING );
		if ( Percentage < 40 ) {
			TweenScale.Begin(Trigger_Ring,2.5f,new Vector3(0.9f,0.9f,1));
		} else if ( Percentage < 60 ) {
			TweenScale.Begin(Trigger_Ring,2f,new Vector3(0.9f,0.9f,1));
		} else if ( Percentage < 80 ) {
			TweenScale.Begin(Trigger_Ring,1.5f,new Vector3(0.9f,0.9f,1));
		} else if ( Percentage < 90 ) {
			TweenScale.Begin(Trigger_Ring,1f,new Vector3(0.9f,0.9f,1));
		} else if ( Percentage < 95 ) {	
			TweenScale.Begin(Trigger_Ring,1f,new Vector3(3,3,1));
			yield return new WaitForSeconds(1f);
			TweenScale.Begin(Trigger_Ring,1.5f,new Vector3(0.9f,0.9f,1));
		} else if ( Percentage <= 100 ) { // long time
			TweenScale.Begin(Trigger_Ring,2f,new Vector3(5,5,1));
			yield return new WaitForSeconds(2f);
			TweenScale.Begin(Trigger_Ring,1f,new Vector3(0.9f,0.9f,1));
		}
		yield return new WaitForSeconds(0.1f);	
	}
	/// <summary>
	/// Arms PressTrigger and runs a decoy shrink at the current position, then fades the ring out,
	/// stops it, moves it to X2 at scale 6, fades it back in and shrinks it to 0.9. Percentage
	/// 0..40 uses a 2 s decoy cut after 0.75 s, and 41..60 uses a 1.5 s decoy cut after 0.5 s.
	/// </summary>
	IEnumerator ShiftTriggerRing ( int Percentage , float X1 , float X2)
	{	
		isTriggerActive = true;
		TweenAlpha.Begin(Trigger_Ring,0.1f,1);
		SoundManager.PlaySFX_Blunt ( Game_Sound_Manager.AudioIndex.MINI_FISHING_RING );
		if ( Percentage <= 40 ) {
			int TypeNumber = UnityEngine.Random.Range(0,101); 
			// TypeNumber 0..50 finishes the last shrink in 1 s, 51..80 in 0.75 s and 81..100 in
			// 0.5 s.
			if ( TypeNumber <= 50 ) {
				Debug.Log("A-1");
				// The ring starts at scale 8. A linear 2 s shrink toward 0.9 that is stopped 0.85
				// s in is still near 8 - 7.1 × 0.425 ≈ 5.0, so any press during the decoy fails
				// the 1.6 check.
				iTween.ScaleTo(Trigger_Ring,iTween.Hash("time",2f,"scale",new Vector3(0.9f,0.9f,1),"easetype",iTween.EaseType.linear));
				yield return new WaitForSeconds(0.75f);
				TweenAlpha.Begin(Trigger_Ring,0.1f,0);
				yield return new WaitForSeconds(0.1f);
				// Stopping iTween before the jump prevents the decoy shrink from overwriting the
				// scale that the next lines set.
				iTween.Stop(Trigger_Ring);
				Trigger_Ring.transform.localPosition = new Vector3(X2,260,0);
				Trigger_Ring.transform.localScale = new Vector3(6,6,1);
				yield return new WaitForSeconds(0.1f);
				TweenAlpha.Begin(Trigger_Ring,0.1f,1);
				TweenScale.Begin(Trigger_Ring,1f,new Vector3(0.9f,0.9f,1));
			} else if ( TypeNumber <= 80 ) {
				Debug.Log("A-2");
				iTween.ScaleTo(Trigger_Ring,iTween.Hash("time",2f,"scale",new Vector3(0.9f,0.9f,1),"easetype",iTween.EaseType.linear));
				yield return new WaitForSeconds(0.75f);
				TweenAlpha.Begin(Trigger_Ring,0.1f,0);
				yield return new WaitForSeconds(0.1f);
				iTween.Stop(Trigger_Ring);
				Trigger_Ring.transform.localPosition = new Vector3(X2,260,0);
				Trigger_Ring.transform.localScale = new Vector3(6,6,1);
				yield return new WaitForSeconds(0.1f);
				TweenAlpha.Begin(Trigger_Ring,0.1f,1);
				TweenScale.Begin(Trigger_Ring,0.75f,new Vector3(0.9f,0.9f,1));
			} else if ( TypeNumber <= 100 ) {
				Debug.Log("A-3");
				iTween.ScaleTo(Trigger_Ring,iTween.Hash("time",2f,"scale",new Vector3(0.9f,0.9f,1),"easetype",iTween.EaseType.linear));
				yield return new WaitForSeconds(0.75f);
				TweenAlpha.Begin(Trigger_Ring,0.1f,0);
				yield return new WaitForSeconds(0.1f);
				iTween.Stop(Trigger_Ring);
				Trigger_Ring.transform.localPosition = new Vector3(X2,260,0);
				Trigger_Ring.transform.localScale = new Vector3(6,6,1);
				yield return new WaitForSeconds(0.1f);
				TweenAlpha.Begin(Trigger_Ring,0.1f,1);
				TweenScale.Begin(Trigger_Ring,0.5f,new Vector3(0.9f,0.9f,1));
			}
		} else if ( Percentage <= 60 ) {
			int TypeNumber = UnityEngine.Random.Range(0,101); 
			// Here the decoy lasts 0.6 s of a 1.5 s shrink and ends near scale 5.2. The final
			// iTween shrink then takes 1.5 s for 0..50, 1 s for 51..80 and 0.75 s for 81..100.
			if ( TypeNumber <= 50 ) {
				Debug.Log("B-1");
				iTween.ScaleTo(Trigger_Ring,iTween.Hash("time",1.5f,"scale",new Vector3(0.9f,0.9f,1),"easetype",iTween.EaseType.linear));
				yield return new WaitForSeconds(0.5f);
				TweenAlpha.Begin(Trigger_Ring,0.1f,0);
				yield return new WaitForSeconds(0.1f);
				iTween.Stop(Trigger_Ring);
				Trigger_Ring.transform.localPosition = new Vector3(X2,260,0);
				Trigger_Ring.transform.localScale = new Vector3(6,6,1);
				yield return new WaitForSeconds(0.1f);
				TweenAlpha.Begin(Trigger_Ring,0.1f,1);
				iTween.ScaleTo(Trigger_Ring,iTween.Hash("time",1.5f,"scale",new Vector3(0.9f,0.9f,1),"easetype",iTween.EaseType.linear));
			} else if ( TypeNumber <= 80 ) {
				Debug.Log("B-2");
				iTween.ScaleTo(Trigger_Ring,iTween.Hash("time",1.5f,"scale",new Vector3(0.9f,0.9f,1),"easetype",iTween.EaseType.linear));
				yield return new WaitForSeconds(0.5f);
				TweenAlpha.Begin(Trigger_Ring,0.1f,0);
				yield return new WaitForSeconds(0.1f);
				iTween.Stop(Trigger_Ring);
				Trigger_Ring.transform.localPosition = new Vector3(X2,260,0);
				Trigger_Ring.transform.localScale = new Vector3(6,6,1);
				yield return new WaitForSeconds(0.1f);
				TweenAlpha.Begin(Trigger_Ring,0.1f,1);
				iTween.ScaleTo(Trigger_Ring,iTween.Hash("time",1f,"scale",new Vector3(0.9f,0.9f,1),"easetype",iTween.EaseType.linear));
			} else if ( TypeNumber <= 100 ) {
				Debug.Log("B-3");
				iTween.ScaleTo(Trigger_Ring,iTween.Hash("time",1.5f,"scale",new Vector3(0.9f,0.9f,1),"easetype",iTween.EaseType.linear));
				yield return new WaitForSeconds(0.5f);
				TweenAlpha.Begin(Trigger_Ring,0.1f,0);
				yield return new WaitForSeconds(0.1f);
				iTween.Stop(Trigger_Ring);
				Trigger_Ring.transform.localPosition = new Vector3(X2,260,0);
				Trigger_Ring.transform.localScale = new Vector3(6,6,1);
				yield return new WaitForSeconds(0.1f);
				TweenAlpha.Begin(Trigger_Ring,0.1f,1);
				iTween.ScaleTo(Trigger_Ring,iTween.Hash("time",0.75f,"scale",new Vector3(0.9f,0.9f,1),"easetype",iTween.EaseType.linear));
			}
		} else if ( Percentage <= 80 ) {
			int TypeNumber = UnityEngine.Random.Range(0,101); 
			if ( TypeNumber <= 50 ) {
			} else if ( TypeNumber <= 80 ) {
			} else if ( TypeNumber <= 100 ) {
			}
		} else if ( Percentage <= 100 ) {
			int TypeNumber = UnityEngine.Random.Range(0,101); 
			if ( TypeNumber <= 50 ) {
			} else if ( TypeNumber <= 80 ) {
			} else if ( TypeNumber <= 100 ) {
			}
		}
	}
	/// <summary>
	/// Two jumps. After a 0.1 s delay it arms PressTrigger and shrinks on the first position, jumps
	/// to X2 at scale 8, then to X3 at scale 5 for a final 0.9 s linear shrink to 0.9. The two
	/// decoy stages are cut near scale 5.6 and 4.8, so only the last stage can score. That stage
	/// passes 1.6 after about 0.75 s and 0.95 after about 0.89 s, which leaves roughly a 0.14 s
	/// window.
	/// </summary>
	IEnumerator ShiftTriggerRing2 ( int Percentage , float X1 , float X2 , float X3) 
	{
		yield return new WaitForSeconds(0.1f);
		TweenAlpha.Begin(Trigger_Ring,0.1f,1);
		isTriggerActive = true;
		SoundManager.PlaySFX_Blunt ( Game_Sound_Manager.AudioIndex.MINI_FISHING_RING );
		iTween.ScaleTo(Trigger_Ring,iTween.Hash("time",1.5f,"scale",new Vector3(0.9f,0.9f,1),"easetype",iTween.EaseType.linear));
		yield return new WaitForSeconds(0.4f);
		TweenAlpha.Begin(Trigger_Ring,0.1f,0);
		yield return new WaitForSeconds(0.1f);
		iTween.Stop(Trigger_Ring);
		Trigger_Ring.transform.localPosition = new Vector3(X2,260,0);
		Trigger_Ring.transform.localScale = new Vector3(8,8,1);
		yield return new WaitForSeconds(0.1f);
		TweenAlpha.Begin(Trigger_Ring,0.1f,1);
		iTween.ScaleTo(Trigger_Ring,iTween.Hash("time",0.9f,"scale",new Vector3(0.9f,0.9f,1),"easetype",iTween.EaseType.linear));
		yield return new WaitForSeconds(0.3f);
		TweenAlpha.Begin(Trigger_Ring,0.1f,0);
		yield return new WaitForSeconds(0.1f);
		iTween.Stop(Trigger_Ring);
		Trigger_Ring.transform.localPosition = new Vector3(X3,260,0);
		Trigger_Ring.transform.localScale = new Vector3(5,5,1);
		yield return new WaitForSeconds(0.1f);
		TweenAlpha.Begin(Trigger_Ring,0.1f,1);
		iTween.ScaleTo(Trigger_Ring,iTween.Hash("time",0.9f,"scale",new Vector3(0.9f,0.9f,1),"easetype",iTween.EaseType.linear));
	}
	/// <summary>
	/// Restores the dungeon's time scale, fades the minigame out over 0.3 s and moves it to (0,
	/// 2000, 0); Setup_Tutorial moves it back onto the camera next time.
	/// </summary>
	public IEnumerator	PostEndGame ()
	{
		GameTimeUtility.SetTimeScale(GameTimeUtility.GetDungeonTimeScale());
		TweenAlpha.Begin(gameObject ,0.3f ,0 );
		yield return new WaitForSeconds(0.3f);
		gameObject.transform.localPosition = new Vector3(0 ,2000 , 0);
	}
	/// <summary>
	/// Counts the catches. In client mode, where GAME_MODE is "CLIENT" or unset, it rolls one item
	/// per catch, fills the result icons and adds the items to the character; otherwise it sends
	/// the four catch flags to the dungeon service. In both cases it returns only once
	/// isFinishSetSprite is true.
	/// </summary>
	IEnumerator GetReward ()
	{
		// Set Value Events
		getFishAmount = 0;
		isFinishSetSprite = false;
		if ( isCatch01 ) {
			getFishAmount += 1;
		}
		if ( isCatch02 ) {
			getFishAmount += 1;
		}
		if ( isCatch03 ) {
			getFishAmount += 1;
		}
		if ( isCatch04 ) {
			getFishAmount += 1;
		}
		// Send Add Item and Set Sprite UI Result
		if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty){
			System.Collections.ArrayList itemList = new System.Collections.ArrayList();
			for ( int i = 0 ; i < getFishAmount ; i ++ )
			{
				int ItemIDTemp= 8301100;
				// Random.Range(0,3) gives 0, 1 or 2, and each value picks one of three item ids
				// with one unit each; 0 keeps the default id.
				int Rarity = UnityEngine.Random.Range(0 ,3);
				if ( Rarity == 1)
				{
					ItemIDTemp = 8303900;
				}
				else if ( Rarity == 2 )
				{
					ItemIDTemp = 8301300;
				}

				com.pelroFen.chaosSphere.common.networkObject.ItemAmount itemAmount = new com.pelroFen.chaosSphere.common.networkObject.ItemAmount(ItemIDTemp,1);
				itemList.Add(itemAmount);
			}
			// The icons are filled from the same list before that list is handed to the character
			// manager.
			yield return StartCoroutine(SetSpriteAndAtlas(itemList));
			character_manager.editPlayerCharacterCollectedItemWithItemList(itemList, false);
		}
		else {
			// Flags are sent in slot order 1 to 4.
			bool[] isCatch = { isCatch01, isCatch02, isCatch03, isCatch04 };
			dungeon_service.sendEndPlayMiniGame("fishing_game" , isCatch );

		}
		// In the server branch nothing in this class sets isFinishSetSprite, so this wait lasts
		// until SetSpriteAndAtlas is run from outside.
		yield return new WaitUntil(() => isFinishSetSprite == true);
	}
	/// <summary>
	/// Flattens the list into one id per unit, so an ItemAmount of 3 adds its id three times. It
	/// then gives each id to the next caught slot in order, skipping uncaught ones, and ignores ids
	/// left over once slot 4 is filled. It sets isFinishSetSprite at the end, which releases
	/// GetReward.
	/// </summary>
	public IEnumerator SetSpriteAndAtlas(System.Collections.ArrayList itemList)
	{
		if ( atlas_controller == null ) {
			atlas_controller = GameObject.Find("DungeonSetting").GetComponent<Atlas_ItemIcon_Controller>();
		}

		int checkNumber = 0;
		List<int> realItemList = new List<int> ();
		foreach ( com.pelroFen.chaosSphere.common.networkObject.ItemAmount item in itemList ) {
			for ( int i = 0 ; i < item.getAmount() ; i++ ) {
				realItemList.Add (item.getItemId ());
			}
		}

		for(int i = 0 ; i < realItemList.Count; i ++)
		{
			Item tempItem = atlas_controller.Get_ItemWithItemId(realItemList[i].ToString());
			bool isSet = false;
			// checkNumber is the last slot filled, and each branch takes the lowest caught slot
			// above it. For catches in slots 2 and 4 with two ids, the first id goes to slot 2 (0
			// ≤ 1). The second fails the slot-2 test (2 ≤ 1), skips uncaught slot 3 and lands in
			// slot 4.
			if ( isCatch01 && checkNumber == 0 ) {
				isSet = true;
				checkNumber = 1;
			}else if ( isCatch02 && checkNumber <= 1 ) {
				isSet = true;
				checkNumber = 2 ;
			}
			else if ( isCatch03 && checkNumber <= 2 ) {
				isSet = true;
				checkNumber = 3 ;
			}
			else if ( isCatch04 && checkNumber <= 3 ) {
				isSet = true;
				checkNumber = 4 ;
			}
			if ( isSet == true ) 
			{
				// The atlas arrives through the callback. checkNumber does not change until that
				// coroutine has finished, so the callback writes into this slot's icon.
				yield return StartCoroutine(atlas_controller.SelectItemIconAtlasFromAssetBundle(tempItem, delegate (UIAtlas x) {
					spriteReward[checkNumber - 1].atlas = x;
				}));
				spriteReward[checkNumber - 1].spriteName = atlas_controller.SelectItemIconSpriteName(tempItem);
				// The name label shows the localized item name for the same slot as the icon.
				labelNameReward[checkNumber- 1 ].text = "" + GameWordingUtility.Get_NormalLocalize(tempItem._name);
			}
		}
		isFinishSetSprite = true;
	}
}
