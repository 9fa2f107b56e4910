/*
 * Runs a scripted battle tutorial as a numbered sequence of steps. TutorialStage is a coroutine
 * that increments tutorialNum and runs the one branch matching the new value. That branch moves
 * the text frame, pointer arrow, swipe hints and cover panels, pauses or resumes Time.timeScale,
 * and can make the boss attack. Each step is then advanced in one of two ways: by a tap, when the
 * step sets isClickEnable, or by Update seeing a game condition tied to that step number, such as
 * sphere count, attacking, blocking, mana or skill use. ChangeText animates each text swap. Start
 * sets the player, sphere panel and buff manager references, and the first advancing tap sets the
 * boss reference.
 */
using UnityEngine;
using System.Collections;

public class Tutorial : MonoBehaviour {
	/// <summary>
	/// Steps place this object to point at targets and park it at (-1000, -1000) to hide it. It is
	/// reparented to the shield button and the Skill3 slot, so its local position is then relative
	/// to those objects.
	/// </summary>
	public GameObject ArrowPos;
	public GameObject Arrow;
	/// <summary>
	/// Dialogue frame, hidden by scaling to 0 and shown by scaling to 1. Steps also slide it to a
	/// local y of 0, 150 or 200.
	/// </summary>
	public GameObject Text_Frame;
	public UILabel Tutorial_Text;
	/// <summary>
	/// Set by a step that expects a tap. Update clears it on the next mouse-down before advancing,
	/// so one tap moves exactly one step.
	/// </summary>
	public bool isClickEnable;
	public bool isGetMana;
	/// <summary>
	/// Current step, 0 before TutorialStage first runs. Update compares it against fixed values to
	/// choose which game event advances the sequence.
	/// </summary>
	public int tutorialNum;
	UISprite sprite;
	Character_Action Player;
	Monster_Action TheBoss;
	GenSphere SpherePlate;
	AddBuff_Manual add_buff;
	float waitCD;
	/// <summary>
	/// Makes the boss lookup in Update happen only once, on the first tap that advances a step.
	/// </summary>
	bool getboss;
	SwipeFinger Swipe_Tutorial_Left;
	SwipeFinger Swipe_Tutorial_Right;
	/// <summary>
	/// A stored Tutorial value of 0 deactivates the parent object so none of the tutorial runs, and
	/// GetInt also returns 0 when the key is absent. Any other value stores Dungeon_number 5 and
	/// Stage_number 1 instead.
	/// </summary>
	void Awake(){
		if (PlayerPrefs.GetInt ("Tutorial") == 0) {
			transform.parent.gameObject.SetActive(false);
			return;
		} else {
			PlayerPrefs.SetInt("Dungeon_number",5);
			PlayerPrefs.SetInt("Stage_number",1);
		}
	}
	// Use this for initialization
	void Start () {
		// The coroutine runs synchronously up to its first yield. Step 1 therefore sets
		// tutorialNum to 1 and starts its 17-second wait before the lookups below run, and it uses
		// SpherePlate only after that wait, when the reference is already set.
		StartCoroutine (TutorialStage ());
		Player = (Character_Action)GameObject.Find ("MainCharacter").GetComponent ("Character_Action");
		SpherePlate = (GenSphere)GameObject.Find ("Sphere_Panel").GetComponent ("GenSphere");
		add_buff = GameObject.Find ("Game_System_Manager").GetComponent<AddBuff_Manual> ();
		// Mana starts at 1. Step 30 waits in Update until it reaches 3.
		Player.currentManaPoint = 1;
		// Arrow starts fully transparent and is faded in by the steps that point at something.
		TweenAlpha.Begin (Arrow, 0.0f, 0.0f);
		// Both loops ignore time scale, so the arrow keeps bobbing and squashing while steps
		// freeze the game with Time.timeScale = 0.
		iTween.MoveBy (Arrow, iTween.Hash ("y", -0.08f, "time", 0.3f, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInQuint, "ignoretimescale", true));
		iTween.ScaleBy (Arrow, iTween.Hash ("amount", new Vector3 (1.2f, 0.8f, 1.0f), "time", 0.3f, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutQuad, "ignoretimescale", true));
		GameObject.Find ("Next_Sphere_Panel/Menu").SetActive (false);
		GameObject.Find ("Next_Sphere_Panel/Reset_Sphere").SetActive (false);
		// The covers are parked off-screen rather than deactivated because GameObject.Find only
		// returns active objects, and later steps look them up by name.
		GameObject.Find ("Skill_Cover_Tutorial").transform.localPosition = new Vector3 (-1000.0f, -1000.0f, 0.0f);
		GameObject.Find ("Mana_Cover_Tutorial").transform.localPosition = new Vector3 (-1000.0f, -1000.0f, 0.0f);
	}
	
	// Update is called once per frame
	void Update () {
		// Each check below is tied to one step number and starts the next step once the player
		// does what that step asked. TutorialStage increments tutorialNum before its first yield,
		// so the match fails on the very next frame and a condition that stays true does not
		// trigger again.
		if (tutorialNum == 3) {
			if(SpherePlate.currentSphereNum == 1){
				StartCoroutine(TutorialStage ());
			}
		}
		if (tutorialNum == 4) {
			if(Player.isAttacking){
				StartCoroutine(TutorialStage ());
			}
		}
		if (tutorialNum == 7) {
			if(SpherePlate.currentSphereNum == 5){
				StartCoroutine(TutorialStage ());
			}
		}
		if (tutorialNum == 9) {
			if(Player.isAttacking){
				StartCoroutine(TutorialStage ());
			}
		}
		if (tutorialNum == 11) {
			if(Player.isBlock){
				StartCoroutine(TutorialStage ());
			}
		}
		if (tutorialNum == 14) {
			if(Player.isBlock){
				StartCoroutine(TutorialStage ());
			}
		}
		// Steps 18 to 21 form a chain: each sphere count (1, 2, 3, 4) advances one step, and each
		// step moves the combo highlight one slot along.
		if (tutorialNum == 18) {
			if(SpherePlate.currentSphereNum == 1){
				StartCoroutine(TutorialStage ());
			}
		}
		if (tutorialNum == 19) {
			if(SpherePlate.currentSphereNum == 2){
				StartCoroutine(TutorialStage ());
			}
		}
		if (tutorialNum == 20) {
			if(SpherePlate.currentSphereNum == 3){
				StartCoroutine(TutorialStage ());
			}
		}
		if (tutorialNum == 21) {
			if(SpherePlate.currentSphereNum == 4){
				StartCoroutine(TutorialStage ());
			}
		}
		// Requires both a combo selection and an attack, so a plain attack does not pass this
		// step.
		if (tutorialNum == 23) {
			if(SpherePlate.isUseCombo && Player.isAttacking){
				StartCoroutine(TutorialStage ());
			}
		}
		if (tutorialNum == 30) {
			if(Player.currentManaPoint == 3){
				StartCoroutine(TutorialStage ());
			}
		}
		if (tutorialNum == 34) {
			if(Player.isSkilling){
				StartCoroutine(TutorialStage ());
			}
		}
		// The flag is cleared before the step starts, so a second tap during the step's waits is
		// ignored until the step enables taps again.
		if (Input.GetMouseButtonDown (0)) {
			if(isClickEnable){
				// The boss is found by name on the first tap and stopped from attacking on its
				// own. Step 11 re-enables it, and from then on the tutorial triggers its attacks
				// directly.
				if(!getboss){
					TheBoss = (Monster_Action)GameObject.Find ("Monster1").GetComponent ("Monster_Action");
					TheBoss.canActtack_Manual = false;
					getboss = true;
				}
				isClickEnable = false;
				StartCoroutine(TutorialStage ());
			}
		}
	}

	void OnClick(){
	}
	/// <summary>
	/// Each call handles exactly one step: it increments tutorialNum, then runs only the matching
	/// branch. WaitForSeconds uses scaled time, so steps that follow a pause set Time.timeScale
	/// back to 1 before waiting. No branch matches values above 34, so a call after step 34 only
	/// increments the counter.
	/// </summary>
	IEnumerator TutorialStage(){
		tutorialNum++;
		//0
		if (tutorialNum == 1) {
			// Long delay before the first message. Taps are enabled only after the 0.15 s frame
			// grow has finished.
			yield return new WaitForSeconds(17.0f);
			Tutorial_Text.text = "Quick! Brave one. Help me defeat this devil. I will guide you how to fight.";
			iTween.ScaleTo(Text_Frame,iTween.Hash("x",1,"y",1,"time",0.15f,"easetype", iTween.EaseType.easeOutQuad));
			// Sphere creation is switched off for the intro dialogue and switched back on in step
			// 3.
			SpherePlate.setIsCreate(false);
			yield return new WaitForSeconds(0.15f);
			isClickEnable = true;
		}
		//1
		else if (tutorialNum == 2) {
			StartCoroutine(ChangeText ("Now let’s start with how to attack an enemy."));
			yield return new WaitForSeconds(0.15f);
			isClickEnable = true;
		}
		//2
		else if (tutorialNum == 3) {
			// Hides the frame, fades in the tutorial cover, points the arrow at (-90, -250) and
			// re-enables sphere creation. Update then advances once one sphere is selected.
			iTween.ScaleTo(Text_Frame,iTween.Hash("x",0,"y",0,"time",0.15f,"easetype", iTween.EaseType.easeInQuad));
			yield return new WaitForSeconds(0.2f);
			TweenAlpha.Begin (GameObject.Find ("Cover_For_Tutorial"), 0.2f, 1.0f);
			ArrowPos.transform.localPosition = new Vector3 (-90.0f, -250.0f, 0.0f);
			TweenAlpha.Begin (Arrow, 0.2f, 1.0f);

			StartCoroutine(ChangeText ("This is a sphere, the energy source of the attack. Tap the sphere to select it."));
			yield return new WaitForSeconds(0.15f);
			SpherePlate.setIsCreate(true);
		}
		//3
		else if (tutorialNum == 4) {
			// Raises the text above the board and spawns the right-swipe hint under
			// Tutorial_Panel. Steps 9 and 23 reuse the same instance by moving it back to (0,
			// -100).
			TweenPosition.Begin(Text_Frame,0.3f,new Vector3(0,150,0));
			StartCoroutine(ChangeText ("Excellent! Now swipe right to use a sphere power to perform Attack Action."));
			ArrowPos.transform.localPosition = new Vector3 (-1000.0f, -1000.0f, 0.0f);
			add_buff.Remove_BuffFromPlayer ("SESP002");
			Swipe_Tutorial_Right = Instantiate (Resources.Load ("Prefabs/Battle/Swipe_Arrow_Right", typeof(SwipeFinger))) as SwipeFinger;
			Swipe_Tutorial_Right.transform.parent = GameObject.Find ("Tutorial_Panel").transform;
			Swipe_Tutorial_Right.transform.localScale = new Vector3 (1, 1, 1);
			Swipe_Tutorial_Right.transform.localPosition = new Vector3 (0, -100, 0);
		}
		//4
		else if (tutorialNum == 5) {
			iTween.ScaleTo(Text_Frame,iTween.Hash("x",0,"y",0,"time",0.15f,"easetype", iTween.EaseType.easeInQuad));
			Swipe_Tutorial_Right.transform.localPosition = new Vector3 (-1000.0f, -1000.0f, 0.0f);
			// The cover fades over 0.2 s and is moved off-screen only after the fade completes.
			TweenAlpha.Begin (GameObject.Find ("Cover_For_Tutorial"), 0.2f, 0.0f);
			yield return new WaitForSeconds(0.2f);
			GameObject.Find ("Cover_For_Tutorial").transform.localPosition = new Vector3 (-1000.0f, -1000.0f, 0.0f);
			yield return new WaitForSeconds(2.0f);
			TweenPosition.Begin(Text_Frame,0.3f,new Vector3(0,200,0));
			Text_Frame.transform.localPosition = new Vector3 (0,0,0);
			StartCoroutine(ChangeText ("Every time you hit an enemy, it will drop Mana Crystal and/or Heart Crystal."));
			iTween.ScaleTo(GameObject.Find ("Crystal_Tutorial"),iTween.Hash("x",1,"y",1,"time",0.15f,"easetype", iTween.EaseType.easeInQuad));
			yield return new WaitForSeconds(0.4f);
			// Freezes gameplay while the crystal message is shown. The text was already swapped
			// during the 0.4 s wait, and the tap that advances to step 6 restores time scale.
			Time.timeScale = 0.0f;
			isClickEnable = true;
		}
		//5
		else if (tutorialNum == 6) {
			Time.timeScale = 1.0f;
			StartCoroutine(ChangeText ("Mana Crystal refills your mana gauge. Hearth Crystal restores your hit point."));
			yield return new WaitForSeconds(0.15f);
			isClickEnable = true;
		}
		//6
		else if (tutorialNum == 7) {
			iTween.ScaleTo(GameObject.Find ("Crystal_Tutorial"),iTween.Hash("x",0,"y",0,"time",0.15f,"easetype", iTween.EaseType.easeOutQuad));
			TweenPosition.Begin(Text_Frame,0.3f,new Vector3(0,0,0));
			StartCoroutine(ChangeText ("Now try selecting all the same color spheres."));
			yield return new WaitForSeconds(0.3f);
			SpherePlate.setIsCreate(true);
			// Snaps the arrow to transparent, then fades it in over 0.3 s, so the fade restarts
			// even if the arrow was already visible.
			TweenAlpha.Begin(ArrowPos,0.0f,0.0f);
			TweenAlpha.Begin(ArrowPos,0.3f,1.0f);
			// Points at (60, -250). Update advances when five spheres are selected, matching the
			// x5 message of step 8.
			ArrowPos.transform.localPosition = new Vector3(60.0f,-250.0f,0.0f);

		}
		//7
		else if (tutorialNum == 8) {
			ArrowPos.transform.localPosition = new Vector3(-1000.0f,-1000.0f,0.0f);
			StartCoroutine(ChangeText ("See that x5 symbol? It is mean the more of the same color spheres, the more power of your attack! Awesome, right?"));
			yield return new WaitForSeconds(0.15f);
			isClickEnable = true;
		}
		//8
		else if (tutorialNum == 9) {
			TweenPosition.Begin(Text_Frame,0.3f,new Vector3(0,150,0));
			StartCoroutine(ChangeText ("Now swipe right to perform a stronger Attack Action."));
			yield return new WaitForSeconds(0.3f);
			// Reuses the right-swipe hint from step 4. Update advances on the next attack.
			TweenAlpha.Begin(Swipe_Tutorial_Right.gameObject,0.0f,0.0f);
			TweenAlpha.Begin(Swipe_Tutorial_Right.gameObject,0.3f,1.0f);
			Swipe_Tutorial_Right.transform.localPosition = new Vector3 (0, -100, 0);
			add_buff.Remove_BuffFromPlayer ("SESP002");
		}
		//9
		else if (tutorialNum == 10) {
			iTween.ScaleTo(Text_Frame,iTween.Hash("x",0,"y",0,"time",0.15f,"easetype", iTween.EaseType.easeInQuad));
			Swipe_Tutorial_Right.transform.localPosition = new Vector3 (-1000.0f, -1000.0f, 0.0f);
			yield return new WaitForSeconds(2.0f);
			Text_Frame.transform.localPosition = new Vector3 (0,0,0);
			StartCoroutine(ChangeText ("What a powerful attack!"));
			yield return new WaitForSeconds(0.15f);
			isClickEnable = true;
		}
		//10
		else if (tutorialNum == 11) {
			iTween.ScaleTo(Text_Frame,iTween.Hash("x",0,"y",0,"time",0.15f,"easetype", iTween.EaseType.easeInQuad));
			yield return new WaitForSeconds(1.0f);
			// Re-enables the boss, sets Attack_Timer to Attack_Cooldown and fixes attack_random to
			// 0 before calling Attack, so it attacks at this moment. Step 14 repeats this with
			// attack_random set to 1.
			TheBoss.canActtack_Manual = true;
			TheBoss.Attack_Timer = TheBoss.Attack_Cooldown;
			TheBoss.attack_random = 0;
			TheBoss.Attack ();
			yield return new WaitForSeconds(1.0f);
			// The left-swipe hint is created once here and reused in step 14.
			Swipe_Tutorial_Left = Instantiate (Resources.Load ("Prefabs/Battle/Swipe_Arrow_Left", typeof(SwipeFinger))) as SwipeFinger;
			Swipe_Tutorial_Left.transform.parent = GameObject.Find ("Tutorial_Panel").transform;
			Swipe_Tutorial_Left.transform.localScale = new Vector3 (1, 1, 1);
			Swipe_Tutorial_Left.transform.localPosition = new Vector3 (0, -100, 0);
			TweenPosition.Begin(Text_Frame,0.3f,new Vector3(0,150,0));
			StartCoroutine(ChangeText ("The enemy is about to attack. Quick! Swipe left to perform Defense Action!"));
			yield return new WaitForSeconds(0.4f);
			add_buff.Remove_BuffFromPlayer ("SESP001");
			// The game stays frozen until Update sees Player.isBlock. That starts step 12, which
			// restores time scale.
			Time.timeScale = 0.0f;
		}
		//11
		else if (tutorialNum == 12) {
			iTween.ScaleTo(Text_Frame,iTween.Hash("x",0,"y",0,"time",0.15f,"easetype", iTween.EaseType.easeInQuad));
			Swipe_Tutorial_Left.transform.localPosition = new Vector3 (-1000.0f, -1000.0f, 0.0f);
			Time.timeScale = 1.0f;
			yield return new WaitForSeconds(1.0f);
			TweenAlpha.Begin(ArrowPos,0.0f,0.0f);
			TweenAlpha.Begin(ArrowPos,0.3f,1.0f);
			GameObject Shield = GameObject.Find("Shield_Button");
			// Reparenting to the shield button makes (50, 0) relative to the button, and the -90
			// degree roll turns the arrow. Step 13 moves it back under Tutorial_Panel, and step 18
			// resets the roll.
			ArrowPos.transform.parent = Shield.transform;
			ArrowPos.transform.localPosition = new Vector3(50.0f,0.0f,0.0f);
			ArrowPos.transform.localEulerAngles = new Vector3(0.0f, 0.0f, -90.0f);
			TweenPosition.Begin(Text_Frame,0.3f,new Vector3(0,0,0));
			StartCoroutine(ChangeText ("Every time you perform Defense Action, Cooldown has to be completed then you can perform it again. Remember that."));
			yield return new WaitForSeconds(0.3f);
			// Pauses again with taps enabled. The tap to step 13 resumes play.
			Time.timeScale = 0.0f;
			isClickEnable = true;
		}
		//12
		else if (tutorialNum == 13) {
			iTween.ScaleTo(Text_Frame,iTween.Hash("x",0,"y",0,"time",0.15f,"easetype", iTween.EaseType.easeInQuad));
			ArrowPos.transform.parent = GameObject.Find ("Tutorial_Panel").transform;
			ArrowPos.transform.localPosition = new Vector3(-1000.0f,-1000.0f,0.0f);
			Time.timeScale = 1.0f;
			yield return new WaitForSeconds(2.0f);
			StartCoroutine (ChangeText ("A successful Defense Action can block incoming damage by 70%"));
			yield return new WaitForSeconds(0.15f);
			isClickEnable = true;
		}
		//13
		else if (tutorialNum == 14) {
			iTween.ScaleTo(Text_Frame,iTween.Hash("x",0,"y",0,"time",0.15f,"easetype", iTween.EaseType.easeInQuad));
			// Forces a second boss attack the same way as step 11, with attack_random 1, then
			// reshows the left-swipe hint. Update advances on the next block.
			TheBoss.Attack_Timer = TheBoss.Attack_Cooldown;
			TheBoss.attack_random = 1;
			TheBoss.Attack ();
			yield return new WaitForSeconds(2.0f);

			TweenPosition.Begin(Text_Frame,0.3f,new Vector3(0,150,0));//ทำให้  text frame เลื่อนขึ้น (150 ในแนวแกน Y)
			StartCoroutine (ChangeText ("I can feel the intense power from this devil. It is about to attack! But do not worry, perform Defense Action!"));
			yield return new WaitForSeconds(0.15f);
			TweenAlpha.Begin(Swipe_Tutorial_Left.gameObject,0.0f,0.0f);
			TweenAlpha.Begin(Swipe_Tutorial_Left.gameObject,0.3f,1.0f);
			Swipe_Tutorial_Left.transform.localPosition = new Vector3 (0, -100, 0);
			yield return new WaitForSeconds(0.3f);
			add_buff.Remove_BuffFromPlayer ("SESP001");
			Time.timeScale = 0;
		}
		//14
		else if (tutorialNum == 15) {
			Time.timeScale = 1;
			Swipe_Tutorial_Left.transform.localPosition = new Vector3 (-1000.0f, -1000.0f, 0.0f);
			iTween.ScaleTo(Text_Frame,iTween.Hash("x",0,"y",0,"time",0.15f,"easetype", iTween.EaseType.easeInQuad));
			// Waits 2.9 s with the game running, then shows the message and pauses again. The tap
			// to step 16 resumes.
			yield return new WaitForSeconds(2.90f);
			TweenPosition.Begin(Text_Frame,0.3f,new Vector3(0,0,0));
			StartCoroutine (ChangeText ("Oops… I believe our defense was too soon. Enemy sometimes performs a long casting attack. We must face what is coming. Look out!"));
			yield return new WaitForSeconds(0.15f);
			isClickEnable = true;
			Time.timeScale = 0;
		}

		else if (tutorialNum == 16) {
			Time.timeScale = 1;
			iTween.ScaleTo(Text_Frame,iTween.Hash("x",0,"y",0,"time",0.15f,"easetype", iTween.EaseType.easeInQuad));
			yield return new WaitForSeconds(2.0f);
			StartCoroutine (ChangeText ("Oh no… I am seriously injured."));
			yield return new WaitForSeconds(0.15f);
			isClickEnable = true;
		}
		else if (tutorialNum == 17) {
			StartCoroutine( ChangeText("Do not be alarmed. I will teach you the Combo system to mend this situation."));
			yield return new WaitForSeconds(0.15f);
			// Removes SESP003 from the player before the combo lesson begins.
			add_buff.Remove_BuffFromPlayer ("SESP003");
			isClickEnable = true;
		}
		else if (tutorialNum == 18) {
			// Brings the cover back on-screen after step 5 parked it off-screen. Also resets the
			// arrow roll that step 12 left at -90.
			GameObject.Find ("Cover_For_Tutorial").transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
			TweenAlpha.Begin(GameObject.Find ("Cover_For_Tutorial"),0.2f,1.0f);
			ArrowPos.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			ArrowPos.transform.localPosition = new Vector3 (-90.0f, -250.0f, 0.0f);
			TweenAlpha.Begin (Arrow, 0.2f, 1.0f);
			StartCoroutine(ChangeText ("You can select spheres in certain combination to perform various Combos. Try tapping the first sphere."));
			SpherePlate.setIsCreate(true);
		}
		else if (tutorialNum == 19) {
			TweenAlpha.Begin(GameObject.Find ("Cover_For_Tutorial"),0.2f,0.0f);
			ArrowPos.transform.localPosition = new Vector3(-1000.0f,-1000.0f,0.0f);
			yield return new WaitForSeconds(0.2f);
			// RIGHT moves 85 units for each selected sphere: 475 here, 560 at step 20 and 645 at
			// step 21.
			GameObject.Find("Cover_For_Tutorial/RIGHT").transform.localPosition = new Vector3(475.0f,-295.0f,0.0f);
			StartCoroutine(ChangeText ("A combo list will show up base on the first sphere you have selected. Try the following combo."));
			yield return new WaitForSeconds(0.15f);
		}
		else if (tutorialNum == 20) {
			GameObject.Find("Cover_For_Tutorial/RIGHT").transform.localPosition = new Vector3(560.0f,-295.0f,0.0f);
		}
		else if (tutorialNum == 21) {
			GameObject.Find("Cover_For_Tutorial/RIGHT").transform.localPosition = new Vector3(645.0f,-295.0f,0.0f);
		}
		else if (tutorialNum == 22) {
			StartCoroutine (ChangeText ("Great! You have created a combo called Raging Bull!!"));
			yield return new WaitForSeconds(0.15f);
			isClickEnable = true;
		}
		else if (tutorialNum == 23) {
			TweenPosition.Begin(Text_Frame,0.3f,new Vector3(0,150,0));//ทำให้  text frame เลื่อนขึ้น (150 ในแนวแกน Y)
			StartCoroutine (ChangeText ("Swipe right to perform this combo!"));
			yield return new WaitForSeconds(0.3f);
			TweenAlpha.Begin(Swipe_Tutorial_Right.gameObject,0.0f,0.0f);
			TweenAlpha.Begin(Swipe_Tutorial_Right.gameObject,0.3f,1.0f);
			Swipe_Tutorial_Right.transform.localPosition = new Vector3 (0, -100, 0);
			add_buff.Remove_BuffFromPlayer ("SESP002");
		}
		else if (tutorialNum == 24) {
			// Hides the cover and the swipe hint, then waits 3 s for the combo attack to play out.
			GameObject.Find("Cover_For_Tutorial").transform.localPosition = new Vector3 (-1000.0f, -1000.0f, 0.0f);
			Swipe_Tutorial_Right.transform.localPosition = new Vector3 (-1000.0f, -1000.0f, 0.0f);
			iTween.ScaleTo(Text_Frame,iTween.Hash("x",0,"y",0,"time",0.15f,"easetype", iTween.EaseType.easeInQuad));
			yield return new WaitForSeconds(3.0f);
			TweenAlpha.Begin (ArrowPos, 0.0f, 0.0f);
			TweenAlpha.Begin (ArrowPos, 0.3f, 1.0f);
			GameObject Shield = GameObject.Find("Shield_Button");
			// The arrow goes back under the shield button, this time at (-40, -75). The mana cover
			// is moved on-screen alongside the status-icon message.
			ArrowPos.transform.parent = Shield.transform;
			ArrowPos.transform.localPosition = new Vector3(-40.0f,-75.0f,0.0f);
			ArrowPos.transform.localEulerAngles = new Vector3(0.0f, 0.0f, -90.0f);
			GameObject.Find ("Mana_Cover_Tutorial").transform.localPosition = new Vector3 (0, 0, 0);
			TweenPosition.Begin(Text_Frame,0.3f,new Vector3(0,0,0));
			StartCoroutine(ChangeText("See these icons? Sometime when you perform combos, they give you abnormal status."));
			yield return new WaitForSeconds(0.15f);
			isClickEnable = true;
		}
		else if (tutorialNum == 25) {
			StartCoroutine(ChangeText("In this case you got a ATTACK UP , DEFENSE DOWN , SHIELD BREAK , COMBO BREAK effects which means that you can only perform attack command right now"));
			yield return new WaitForSeconds(0.15f);
			isClickEnable = true;
		}
		else if (tutorialNum == 26) {
			// Hides the arrow, which stays parented to the shield button until step 33 reparents
			// it.
			ArrowPos.transform.localPosition = new Vector3(-1000.0f,-1000.0f,0.0f);
			StartCoroutine(ChangeText ("There is another thing I want to teach you, The Element."));
			yield return new WaitForSeconds(0.15f);
			isClickEnable = true;
		}
		else if (tutorialNum == 27) {
			TweenPosition.Begin (Text_Frame, 0.3f, new Vector3 (0, 200, 0));
			StartCoroutine (ChangeText ("Remember to attack an enemy with the advantage element to increase your attack power. If you forgot the element priority, tap the menu button to see elements detail."));
			// The element panel is scaled in here and scaled out again in step 28.
			iTween.ScaleTo (GameObject.Find ("Element_Tutorial"), iTween.Hash ("x", 1, "y", 1, "time", 0.15f, "easetype", iTween.EaseType.easeInQuad));
			yield return new WaitForSeconds (0.15f);
			isClickEnable = true;
		} 
		else if (tutorialNum == 28) {
			TweenPosition.Begin (Text_Frame, 0.3f, new Vector3 (0, 0, 0));
			iTween.ScaleTo (GameObject.Find ("Element_Tutorial"), iTween.Hash ("x", 0, "y", 0, "time", 0.15f, "easetype", iTween.EaseType.easeInQuad));
			StartCoroutine (ChangeText ("Try collecting mana crystal until you fill three mana gauges. And I will show you something really cool."));
			TweenAlpha.Begin (GameObject.Find ("Mana_Cover_Tutorial"), 0.3f, 1.0f);
			yield return new WaitForSeconds (0.15f);
			isClickEnable = true;
		}
		else if (tutorialNum == 29) {
			TweenAlpha.Begin (GameObject.Find ("Mana_Cover_Tutorial"), 0.3f, 0.0f);
			// Destroy is delayed by 0.3 s to match the fade. No later step looks this object up.
			Destroy (GameObject.Find ("Mana_Cover_Tutorial"), 0.3f);
			StartCoroutine(ChangeText("Alright, I will let you fight by yourself!"));
			yield return new WaitForSeconds (0.15f);
			isClickEnable = true;
			// Re-enables sphere creation. The next tap moves to step 30, which waits in Update for
			// three mana.
			SpherePlate.setIsCreate (true);
		}
		else if (tutorialNum == 30) {
			iTween.ScaleTo(Text_Frame,iTween.Hash("x",0,"y",0,"time",0.15f,"easetype", iTween.EaseType.easeInQuad));
			add_buff.Remove_BuffFromPlayer ("SESP002");
		}
		else if (tutorialNum == 31) {
			StartCoroutine(ChangeText ("Excellent! You have collected three mana gauges. Now we are ready."));
			yield return new WaitForSeconds(2.15f);
			// After the message has shown for 2.15 s, spheres are returned and creation is
			// switched off. No later step switches it on again.
			SpherePlate.ReturnSphere ();
			SpherePlate.setIsCreate(false);
			isClickEnable = true;
		}
		else if (tutorialNum == 32) {
			TweenAlpha.Begin (GameObject.Find ("Skill_Panel"), 0.3f, 1.0f);
			TweenAlpha.Begin (GameObject.Find ("Skill_Cover_Tutorial"), 0.3f, 1.0f);
			// The skill cover was parked off-screen in Start and is brought back here while it
			// fades in.
			GameObject.Find ("Skill_Cover_Tutorial").transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
			StartCoroutine(ChangeText ("These are Ultimate Skills. Each Skill required different amount of mana"));
			yield return new WaitForSeconds(0.15f);
			isClickEnable = true;
		}
		else if (tutorialNum == 33) {
			TweenAlpha.Begin (GameObject.Find ("Skill_Cover_Tutorial"), 0.3f, 0.0f);
			StartCoroutine(ChangeText ("Use the third Skill to end this devil once and for all!"));
			yield return new WaitForSeconds(0.3f);
			// Destroy waits for the 0.3 s fade to finish. The arrow is then parented to Skill3 and
			// placed at (60, 10) relative to it.
			Destroy(GameObject.Find ("Skill_Cover_Tutorial"));
			ArrowPos.transform.parent = GameObject.Find ("Skill_Panel/Skill3").transform;
			ArrowPos.transform.localPosition = new Vector3(60.0f,10.0f,0.0f);
			isClickEnable = true;
		}
		else if (tutorialNum == 34) {
			// Reached by the tap after step 33. It hides the frame and arrow; the isSkilling check
			// in Update then moves the counter to 35, where the sequence stops.
			add_buff.Remove_BuffFromPlayer ("SESP004");
			add_buff.Remove_BuffFromPlayer ("SEPL045");
			iTween.ScaleTo(Text_Frame,iTween.Hash("x",0,"y",0,"time",0.15f,"easetype", iTween.EaseType.easeInQuad));
			ArrowPos.transform.localPosition = new Vector3(-1000.0f,-1000.0f,0.0f);
		}
	}


	/// <summary>
	/// Shrinks the frame to zero over 0.15 s, swaps the text while it is invisible, then grows the
	/// frame back, so the wording never changes on screen. Steps that start this and enable taps
	/// wait at least 0.15 s before doing so.
	/// </summary>
	IEnumerator ChangeText(string Text){
		iTween.ScaleTo(Text_Frame,iTween.Hash("x",0,"y",0,"time",0.15f,"easetype", iTween.EaseType.easeInQuad,"ignoretimescale",true));
		yield return new WaitForSeconds(0.15f);
		Tutorial_Text.text = Text;
		iTween.ScaleTo(Text_Frame,iTween.Hash("x",1,"y",1,"time",0.15f,"easetype", iTween.EaseType.easeOutQuad,"ignoretimescale",true));
	}
}
