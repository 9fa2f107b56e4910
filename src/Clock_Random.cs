/*
 * Spins a six-segment dial with iTween and turns its final z angle into a dice value from 1 to 6
 * that drives the player's move. Start_Clock rolls a local random rotation. Start_Clock_Server
 * shows the dial and passes this component to the dungeon service's sendRandomWalkStep.
 * Start_FixClock rotates so the dial lands on a given step. Each spin names Check_Number as its
 * oncomplete; Check_Number reads the angle, sets Player_Moving.remainMove and starts its Moving
 * coroutine. Update clears dice and isSpin once remainMove falls to 0 after a roll.
 */
using UnityEngine;
using System.Collections;

public class Clock_Random : MonoBehaviour {
	private DungeonSystem_Service dungeon_service;
	private Player_Moving movePlayer;
	private GameObject clock_panel, Effect_Walk_Glow;
	private Game_Sound_Manager SoundManager;
	
	public int dice;
	public bool isSpin;
	public bool isShowClock = false;
	public bool isSilentWalk = false;

	// Use this for initialization
	void Start () {
		SoundManager = GameObject.Find("Game_Sound_Manager").GetComponent<Game_Sound_Manager>();	
		Effect_Walk_Glow = GameObject.Find("UI_Panel/RightSide_UI_Panel/GO_Button/GO/Effect_Walk_Glow");
		dungeon_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<DungeonSystem_Service>();
		movePlayer = GameObject.Find("Player_Panel/Player").GetComponent<Player_Moving>();
		clock_panel = GameObject.Find("Clock_Panel");
		// -1 means no roll is pending; Update only resets once dice holds a real value.
		dice = -1;
	}
	
	// Update is called once per frame
	void Update () {
		if (isSpin) {
			if (movePlayer.remainMove == 0 && dice != -1) {
				dice = -1;
				isSpin = false;
			}
		}
	}

    /*
     * This Method is executing at local-session ONLY.
     * DO NOT USE WITH DATABASE-VERSIOn
    */
	public void Start_Clock () {
		isShowClock = true;
		movePlayer.FadeOutUI();
		Effect_Walk_Glow.SetActive(false);
		if(!movePlayer.isEvent && !movePlayer.isMoving){
			isSpin = true;
			TweenAlpha.Begin(clock_panel, 0.2f, 1.0f);
			TweenScale.Begin(clock_panel, 0.2f, new Vector3(1.0f, 1.0f, 1.0f));
			if(movePlayer.isSlow) {
				int slowCircle = 2;
				// Random.Range(0, 2) on ints yields 0 or 1, so the offset is 0 or 60 degrees and a
				// slow spin turns 720 or 660 degrees in total.
				float randomOffset = Random.Range(0, 2) * 60;
				gameObject.transform.eulerAngles = Vector3.zero;
				// Multiplying by 0.002778 (about 1/360) turns degrees into the full-turn amount
				// that iTween RotateBy takes, so 660 degrees becomes about 1.83 turns.
				iTween.RotateBy(gameObject, iTween.Hash("z", (slowCircle * 360 - randomOffset) * 0.002778f, 
					"speed", 600, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "Check_Number"));
			} else {
				SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.DUNGEON_ROLLING_DICE);
				// The int overload excludes the max, giving 1440 to 2159. For example, 1900 gives
				// fullCircle 5, and 1900 % 360 = 100 floors to one 60-degree step, so the dial
				// turns 1860 degrees and rests at 60, which Check_Number reads as 6.
				float randomDegree = Random.Range(1440, 2160);
				int fullCircle = Mathf.FloorToInt(randomDegree / 360);
				float stepDegree = Mathf.Floor(randomDegree % 360 / 60) * 60;
				gameObject.transform.eulerAngles = Vector3.zero;
				iTween.RotateBy(gameObject, iTween.Hash("z", (fullCircle * 360 + stepDegree) * 0.002778f, "speed", 1000, 
					"easetype", iTween.EaseType.easeOutSine, "oncomplete", "Check_Number"));
			}
		}
	}

    /*
     * This Method is executing at database session ONLY.
     * DO NOT USE WITH local-VERSIOn
    */
	public void Start_Clock_Server () {
		isShowClock = true;
		movePlayer.FadeOutUI();
		Effect_Walk_Glow.SetActive(false);
		if(!movePlayer.isEvent && !movePlayer.isMoving){
			isSpin = true;
			TweenAlpha.Begin(clock_panel, 0.2f, 1.0f);
			TweenScale.Begin(clock_panel, 0.2f, new Vector3(1.0f, 1.0f, 1.0f));
			dungeon_service.sendRandomWalkStep(this);
		}
	}
   
	public void Start_FixClock (int randomStep) {
		if(!movePlayer.isEvent && !movePlayer.isMoving){
			int circle = Random.Range(3, 6);
			int OneStepDegree = 360/6;
			// Subtracting the dial's current z makes the end angle independent of where it rests.
			// For randomStep 3 with no jitter, the end is circle*360 - 120, which is 240 mod 360,
			// and that reads as 3.
			float currentStep = (randomStep-1)*OneStepDegree;
			// The int range gives -15 to 14. This stays inside each segment's 30-degree
			// half-width, so the jittered stop still reads as randomStep.
			float difrenceDegree = Random.Range(-15, 15);
			float totalDegree = (circle*360) - currentStep - gameObject.transform.localEulerAngles.z - difrenceDegree;
			if (!isSilentWalk) {
				SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.DUNGEON_ROLLING_DICE);
			}
			iTween.RotateBy(gameObject, iTween.Hash("z", (totalDegree)*0.002778f, "speed", 1000, 
				"easetype", iTween.EaseType.easeOutSine, "oncomplete", "Check_Number"));
		}
	}

	/// <summary>
	/// Waits 0.6 s, hides the dial, then maps the angle in 60-degree bands. Both 330 to 360 and 0
	/// to 30 give 1, and each lower band adds one, down to 30 to 90 giving 6.
	/// </summary>
	private IEnumerator Check_Number () {
		yield return new WaitForSeconds(0.6f);
		isShowClock = false;
		TweenAlpha.Begin(clock_panel, 0.2f, 0);
		TweenScale.Begin(clock_panel, 0.2f, new Vector3(1.1f, 1.1f, 1.0f));
		if (transform.eulerAngles.z > 330f){
			dice = 1;
		}
		else if (transform.eulerAngles.z > 270f){
			dice = 2;
		}
		else if (transform.eulerAngles.z > 210f){
			dice = 3;
		}
		else if (transform.eulerAngles.z > 150f){
			dice = 4;
		}
		else if (transform.eulerAngles.z > 90f){
			dice = 5;
		}
		else if (transform.eulerAngles.z > 30f){
			dice = 6;
		} else {
			dice = 1;
		}		
		// Update watches this remainMove to clear the roll when movement ends.
		movePlayer.remainMove = dice;
	  	StartCoroutine(movePlayer.Moving());
	}

   public void Set_SilentWalk (bool value) {
      isSilentWalk = value;
   }
}
