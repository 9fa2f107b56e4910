/*
 * Runs scripted spotlight tutorials, in which a panel with a hole and a finger sits over one UI
 * element at a time and the game waits for that element to be clicked. Around each prompt the
 * script also changes game state: buffs, attack locks, monster activity, collider sizes and time
 * scale. SetTutorialData picks a tutorial by its number string and sets Step back to 0. Each run
 * of the TutorialProgress coroutine executes only the branch for the current Step, and most
 * branches end by adding to Step or by destroying Panel. All prompts share the pressClick flag:
 * SetOnClickToButton clears it and hooks a one-shot onClick that sets it, and CheckClick waits on
 * it, so every CheckClick needs a fresh hook installed first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;

public class Tutorial_Spot_Guide : MonoBehaviour {

	//======================================================================== Character System  ========================================================================//
	
	private int Step = 0;
	/// <summary>
	/// Shared click latch. PressClick sets it when a hooked button fires, and SetOnClickToButton
	/// clears it when a new hook is added. CheckClick blocks until it is true, so a prompt only
	/// completes on a click that came after its own hook was installed.
	/// </summary>
	private bool pressClick = false;
	/// <summary>
	/// Compared against the fixed strings "001" to "033" in TutorialProgress. A value that matches
	/// none of them makes a run log its start and then end without doing anything else.
	/// </summary>
	private string tutorialNumber = null;

	/// <summary>
	/// Overlay whose alpha is tweened throughout. It is raised to 1 whenever a spot is placed and
	/// dropped to 0 after the click. It is destroyed 0.1 seconds after the last step of most
	/// tutorials.
	/// </summary>
	public GameObject Panel;
	/// <summary>
	/// Spotlight opening. Its local scale is set per target by the tutorial branches, and
	/// SetSpotGuidePosition(string) also overrides it for GO_Button, sphere and combo paths.
	/// </summary>
	public GameObject Hole;
	/// <summary>
	/// Pointer graphic. It is scaled up to 1 or 1.5 for large targets such as popup messages and
	/// the stage map, and back to 0.7 for ordinary buttons.
	/// </summary>
	public GameObject Finger;

	/// <summary>
	/// Looked up by object name in Start. Later code uses only SoundManager, for one combo sound in
	/// tutorial "001".
	/// </summary>
	private Game_Music_Manager MusicManager;
	private Game_Sound_Manager SoundManager;

	//======================================================================== Character System  ========================================================================//

	//======================================================================== System  ========================================================================//

	void Start() {
		// Keeps the guide alive across scene loads. Single tutorials wait for scenes such as Map,
		// Select_Stage, Battle, Status and Dungeon in turn, and Step, pressClick and Panel must
		// survive each load.
		DontDestroyOnLoad(gameObject);
		// Both managers are found by name, so objects with these exact names must exist in the
		// scene where the guide starts.
		MusicManager = GameObject.Find("Game_Music_Manager").GetComponent<Game_Music_Manager>();
		SoundManager = GameObject.Find("Game_Sound_Manager").GetComponent<Game_Sound_Manager>();
	}

	/// <summary>
	/// Gives outside code the index of the branch that the next TutorialProgress run will execute
	/// within the current tutorial.
	/// </summary>
	public int Get_Step() {
		return Step;
	}

	public void SetCurrentCamera(Camera newCamera) {
	}

	/// <summary>
	/// Selects a tutorial and restarts it at its first branch. pressClick is cleared so that a
	/// click left over from an earlier tutorial cannot satisfy the first CheckClick of the new one.
	/// </summary>
	public void SetTutorialData(string newTutorialNumber) {
		tutorialNumber = newTutorialNumber;
		Step = 0;
		pressClick = false;
	}

	//======================================================================== System  ========================================================================//

	//======================================================================== Create Tutorial  ========================================================================//

	public IEnumerator TutorialProgress() {
		// Coroutine body for one step. The outer if-chain picks the tutorial and the inner chain
		// picks the branch for Step. Values declared inside a branch, such as player or
		// addBuffController, do not carry over to the next run, which is why later branches look
		// the same objects up again by name.
		Debug.Log("Start " + tutorialNumber);
		// Two-branch combat tutorial. Step 0 prepares the player, and step 1 scripts the whole
		// first battle. Step 1 only logs its end: it neither advances Step nor destroys Panel.
		if (tutorialNumber == "001") {
			if(Step == 0) {
				GameLogUtility.Log_Tutorial("Start Spot Guide Step " + Step);
				// Panel is faded out while the battle loads, because no spot is placed until step
				// 1.
				TweenAlpha.Begin(Panel, 0.1f, 0f);

				// The player object appears only after the battle scene builds it, so the branch
				// polls every frame until it can be found by name.
				yield return new WaitUntil(() => GameObject.Find("MainCharacter") != null);
				Character_Action player = GameObject.Find("MainCharacter").GetComponent<Character_Action>();
				// Holds the monster idle. Step 1 switches it back on only at the moments it
				// scripts.
				player.isMonsterStart = false;

				AddBuff_Manual addBuffController = GameObject.Find("Game_System_Manager").GetComponent<AddBuff_Manual>();
				// Grants three buffs. Step 1 later removes "430050100" before the first sphere
				// click, removes and re-adds "440050100" around each shield prompt, and removes
				// "420050100" before the skill prompt.
				addBuffController.Add_BuffToPlayer("420050100", "normal", "1", true, false);
				addBuffController.Add_BuffToPlayer("430050100", "normal", "1", true, false);
				addBuffController.Add_BuffToPlayer("440050100", "normal", "1", true, false);

				// Moves on, so the next run takes the Step == 1 branch.
				Step += 1;
			}
			else if(Step == 1) {
				GameLogUtility.Log_Tutorial("Start Spot Guide Step " + Step);
				// Re-found here because the references from step 0 were locals of an earlier
				// coroutine run.
				Character_Action player = GameObject.Find("MainCharacter").GetComponent<Character_Action>();
				AddBuff_Manual addBuffController = GameObject.Find("Game_System_Manager").GetComponent<AddBuff_Manual>();
				Attack_Controller attackController = GameObject.Find("UI/Camera").GetComponent<Attack_Controller>();

				// Waits until the sphere buttons exist, then disables all five (Sphere0 to
				// Sphere4), so only a sphere that is later re-enabled can respond.
				yield return new WaitUntil(() => GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Sphere0") != null);
				for(int i = 0; i < 5; i++) {
					GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Sphere" + i).GetComponent<Button_Action>().canUse = false;
				}

				// A slide is a prefab. Each one is waited on through isFinishSlide before the
				// script continues, and the short pause afterwards lets it clear.
				Tutorial_Slide_Controller SLIDE = CreateSlideShow("TU_SphereCommand", "UI/Camera");
				yield return new WaitUntil(() => SLIDE.isFinishSlide == true);
				yield return new WaitForSeconds(0.2f);

				Transform sphere0 = GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Sphere0").transform;
				// Uses exact float equality, so the script continues only once Sphere0's local x
				// reads exactly 150, that is, once the sphere panel has settled at that spot.
				yield return new WaitUntil(() => sphere0.localPosition.x == 150f);

				// The order matters. The buff is removed, attacks are stopped, and then only
				// Sphere0 is re-enabled before it is spotlit, so the player's first possible input
				// is that one sphere.
				addBuffController.Remove_BuffFromPlayer("430050100");
				attackController.SetStopAttack(true);
				GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Sphere0").GetComponent<Button_Action>().canUse = true;

				SetSpotGuidePosition("UI/Camera/Anchor/Sphere_Panel/Sphere0");
				// SetSpotGuidePosition has already cleared pressClick and hooked Sphere0, so this
				// wait ends on that sphere's click.
				yield return StartCoroutine(CheckClick());
				TweenAlpha.Begin(Panel, 0.1f, 0f);

				attackController.SetStopAttack(false);
				// The Combination spot uses the three-argument overload with addEvent false, so no
				// click hook is added. Instead the script waits for player.isAttacking to turn
				// true and then false.
				Hole.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
				SetSpotGuidePosition("UI/Camera/Anchor/Sphere_Panel/Combination", new Vector3(0.02f, 0.001f, 0f), false);

				yield return new WaitUntil(() => player.isAttacking == true);
				TweenAlpha.Begin(Panel, 0.1f, 0f);

				yield return new WaitUntil(() => player.isAttacking == false);
				
				// After the attack, all spheres are locked and attacking is stopped again so the
				// next slide plays without player input.
				yield return new WaitUntil(() => GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Sphere0") != null);
				for (int i = 0; i < 5; i++) {
					GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Sphere" + i).GetComponent<Button_Action>().canUse = false;
				}
				attackController.SetStopAttack(true);

				yield return new WaitForSeconds(3);
				SLIDE = CreateSlideShow("TU_BonusCrystal", "UI/Camera");
				yield return new WaitUntil(() => SLIDE.isFinishSlide == true);

				// Re-arms the monster: Attack_Timer is set to its Attack_Cooldown value,
				// attack_random is set to 0, and isMonsterStart is switched on. The game is frozen
				// 1.5 seconds later.
				player.Monster.Attack_Timer = player.Monster.Attack_Cooldown;
				player.Monster.attack_random = 0;
				player.isMonsterStart = true;
				yield return new WaitForSeconds(1.5f);
				// Time is frozen for the shield prompt. WaitForSeconds counts scaled time and
				// would never finish at a timeScale of 0, so only per-frame WaitUntil checks
				// appear until the saved scale is restored.
				float tempTimeScale = Time.timeScale;
				Time.timeScale = 0f;
				SLIDE = CreateSlideShow("TU_IncomingAttack", "UI/Camera");
				yield return new WaitUntil(() => SLIDE.isFinishSlide == true);

				// The shield prompt ends when player.isBlock turns true, not through CheckClick,
				// although SetSpotGuidePosition has also hooked the shield button.
				addBuffController.Remove_BuffFromPlayer("440050100");
				SetSpotGuidePosition("UI/Camera/Anchor/Sphere_Panel/Shield_Button");
				yield return new WaitUntil(() => player.isBlock == true);

				TweenAlpha.Begin(Panel, 0.1f, 0f);
				// Restores the scale saved before freezing, so any non-default game speed in use
				// is kept.
				Time.timeScale = tempTimeScale;
				yield return new WaitForSeconds(3);
				// After 3 seconds of running time the monster is stopped again and the shield buff
				// is given back.
				player.isMonsterStart = false;
				addBuffController.Add_BuffToPlayer("440050100", "normal", "1", true, false);

				SLIDE = CreateSlideShow("TU_Guard", "UI/Camera");
				yield return new WaitUntil(() => SLIDE.isFinishSlide == true);
				yield return new WaitForSeconds(0.2f);

				yield return new WaitUntil(() => GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Sphere0") != null);
				// Guided three-sphere combo. Sphere0, Sphere1 and Sphere2 are each enabled just
				// before being spotlit, and each needs its own click before the next is hooked.
				GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Sphere0").GetComponent<Button_Action>().canUse = true;

				SetSpotGuidePosition("UI/Camera/Anchor/Sphere_Panel/Sphere0");
				yield return StartCoroutine(CheckClick());
				TweenAlpha.Begin(Panel, 0.1f, 0f);

				GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Sphere1").GetComponent<Button_Action>().canUse = true;
				SetSpotGuidePosition("UI/Camera/Anchor/Sphere_Panel/Sphere1");
				yield return StartCoroutine(CheckClick());
				TweenAlpha.Begin(Panel, 0.1f, 0f);

				GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Sphere2").GetComponent<Button_Action>().canUse = true;
				SetSpotGuidePosition("UI/Camera/Anchor/Sphere_Panel/Sphere2");
				yield return StartCoroutine(CheckClick());
				TweenAlpha.Begin(Panel, 0.1f, 0f);

				// Attacks are allowed again. The CurrentCombo spot also hooks that element, but
				// the wait is on player.isAttacking.
				attackController.SetStopAttack(false);
				SetSpotGuidePosition("UI/Camera/Anchor/Sphere_Panel/CurrentCombo");
				yield return new WaitUntil(() => player.isAttacking == true);
				TweenAlpha.Begin(Panel, 0.1f, 0f);

				yield return new WaitUntil(() => player.isAttacking == false);

				yield return new WaitUntil(() => GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Sphere0") != null);
				// After the combo, attacks and all five spheres are locked before the next slide.
				attackController.SetStopAttack(true);
				for (int i = 0; i < 5; i++) {
					GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Sphere" + i).GetComponent<Button_Action>().canUse = false;
				}
				yield return new WaitForSeconds(1f);

				SLIDE = CreateSlideShow("TU_EnhancedElementalAttack", "UI/Camera");
				yield return new WaitUntil(() => SLIDE.isFinishSlide == true);

				yield return new WaitForSeconds(2);
				player.Monster.Attack_Timer = player.Monster.Attack_Cooldown;
				// The second monster attack uses attack_random 1 and the same freeze, remove-buff
				// and wait-for-block pattern as the first.
				player.Monster.attack_random = 1;
				player.isMonsterStart = true;
				yield return new WaitForSeconds(1.5f);
				tempTimeScale = Time.timeScale;
				Time.timeScale = 0f;
				addBuffController.Remove_BuffFromPlayer("440050100");
				SetSpotGuidePosition("UI/Camera/Anchor/Sphere_Panel/Shield_Button");
				yield return new WaitUntil(() => player.isBlock == true);
				
				// The combo sound plays as the block registers, just before the panel fades and
				// time resumes.
				SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.BELPHEGORE_CHARGE);
				TweenAlpha.Begin(Panel, 0.1f, 0f);
				Time.timeScale = tempTimeScale;

				addBuffController.Add_BuffToPlayer("440050100", "normal", "1", true, false);
				// The monster keeps running for 8 seconds of scaled time before it is stopped for
				// the next slides.
				yield return new WaitForSeconds(8);
				player.isMonsterStart = false;

				SLIDE = CreateSlideShow("TU_TimingMonsterAttack", "UI/Camera");
				yield return new WaitUntil(() => SLIDE.isFinishSlide == true);
				// The second slide is created as soon as the first finishes, and three AddGuage(1)
				// calls are made while it is showing.
				SLIDE = CreateSlideShow("TU_SpecialPower", "UI/Camera");
				player.shield_guage.AddGuage(1);
				player.shield_guage.AddGuage(1);
				player.shield_guage.AddGuage(1);
				yield return new WaitUntil(() => SLIDE.isFinishSlide == true);

				player.isMonsterStart = true;
				addBuffController.Remove_BuffFromPlayer("420050100");

				player.CheckSkill();
				// Skill1's collider is enlarged to 400 by 400 before it is spotlit, so the click
				// area is larger than the drawn button.
				SetColliderSize("UI/Camera/Anchor/Skill_Panel/Skill1", new Vector3(400, 400, 0f));
				SetSpotGuidePosition("UI/Camera/Anchor/Skill_Panel/Skill1");
				yield return StartCoroutine(CheckClick());
				TweenAlpha.Begin(Panel, 0.1f, 0f);

				// Waits 9 seconds after the skill click and then only logs. Panel stays in place
				// in this tutorial.
				yield return new WaitForSeconds(9);
				GameLogUtility.Log_Tutorial("End Spot Guide");
			}
		}
		else if (tutorialNumber == "002") {
			// Nineteen branches (0 to 18). Steps 0, 1, 5, 6, 9, 10, 11, 13 and 14 spotlight
			// GO_Button and wait for its click. Steps 2, 3 and 8 script battles, step 4 opens and
			// closes the loot sack, step 12 walks through the Cash_4 item, and steps 15 to 18
			// follow the stage result screens.
			GameLogUtility.Log_Tutorial("Start Spot Guide Step " + Step);
			if (Step == 0) {
				// SetSpotGuidePosition(string) detects GO_Button paths. It sets Hole to 0.7 and
				// moves the spot by +0.081 x and -0.012 y, so a button at world (1, 0.5) gets the
				// spot at (1.081, 0.488, -1).
				SetSpotGuidePosition("UI/Camera/MainCamAnchor/UI_Panel/RightSide_UI_Panel/GO_Button");
				yield return StartCoroutine(CheckClick());
				TweenAlpha.Begin(Panel, 0.1f, 0f);
				Step += 1;
			}
			else if (Step == 1) {
				SetSpotGuidePosition("UI/Camera/MainCamAnchor/UI_Panel/RightSide_UI_Panel/GO_Button");
				yield return StartCoroutine(CheckClick());
				TweenAlpha.Begin(Panel, 0.1f, 0f);

				Step += 1;
			}
			else if (Step == 2) {
				// Hole is preset to 0.5 for the battle prompts. Sphere and combo spots will
				// override it with their own sizes.
				Hole.transform.localScale = new Vector3(0.5f, 0.5f, 1f);

				// Waits for the Battle scene, then for the player and each monster by name. Both
				// monster colliders are disabled so they cannot be clicked during the guided
				// combo.
				yield return new WaitUntil(() => GameSceneUtility.GetCurrentSceneName() == "Battle");
				SetCurrentCamera(GameObject.Find("UI/Camera").GetComponent<Camera>());

				yield return new WaitUntil(() => GameObject.Find("MainCharacter") != null);
				Character_Action player = GameObject.Find("MainCharacter").GetComponent<Character_Action>();
				yield return new WaitUntil(() => GameObject.Find("Monster1") != null);
				Monster_Action monster1 = GameObject.Find("Monster1").GetComponent<Monster_Action>();
				monster1.GetComponent<Collider>().enabled = false;
				yield return new WaitUntil(() => GameObject.Find("Monster2") != null);
				Monster_Action monster2 = GameObject.Find("Monster2").GetComponent<Monster_Action>();
				monster2.GetComponent<Collider>().enabled = false;
				AddBuff_Manual addBuffController = GameObject.Find("Game_System_Manager").GetComponent<AddBuff_Manual>();
				Attack_Controller attackController = GameObject.Find("UI/Camera").GetComponent<Attack_Controller>();

				addBuffController.Add_BuffToPlayer("420050100", "normal", "1", true, false);
				addBuffController.Add_BuffToPlayer("440050100", "normal", "1", true, false);
				attackController.SetStopAttack(true);

				// Waits for Sphere4, the last of the five, to exist before locking all spheres, so
				// every lookup in the loop can succeed.
				yield return new WaitUntil(() => GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Sphere4") != null);
				for (int i = 0; i < 5; i++) {
					GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Sphere" + i).GetComponent<Button_Action>().canUse = false;
				}
				yield return new WaitForSeconds(1f);
				player.isMonsterStart = false;

				// Counts down from 4 to 2, so Sphere4, Sphere3 and then Sphere2 are enabled and
				// spotlit in turn, with one click each.
				for (int i = 4; i >= 2; i--) {
					GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Sphere" + i).GetComponent<Button_Action>().canUse = true;
					SetSpotGuidePosition("UI/Camera/Anchor/Sphere_Panel/Sphere" + i);
					yield return StartCoroutine(CheckClick());
				}
					
				// Only one fade-out after the loop. The panel stays up between the three sphere
				// clicks while the spot jumps from sphere to sphere.
				TweenAlpha.Begin(Panel, 0.1f, 0f);

				attackController.SetStopAttack(false);
				Hole.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
				// Same unhooked Combination spot as in tutorial "001". Progress again depends on
				// isAttacking going true and then false.
				SetSpotGuidePosition("UI/Camera/Anchor/Sphere_Panel/Combination", new Vector3(0.02f, 0.001f, 0f), false);

				yield return new WaitUntil(() => player.isAttacking == true);
				TweenAlpha.Begin(Panel, 0.1f, 0f);

				yield return new WaitUntil(() => player.isAttacking == false);

				// After the attack the script waits for Sphere2 to exist, then locks all five
				// spheres and attacks before Step advances.
				yield return new WaitUntil(() => GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Sphere2") != null);
				for (int i = 0; i < 5; i++) {
					GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Sphere" + i).GetComponent<Button_Action>().canUse = false;
				}
				attackController.SetStopAttack(true);
				yield return new WaitForSeconds(0.5f);
				player.isMonsterStart = false;

				Step += 1;
			}
			else if (Step == 3) {
				Character_Action player = GameObject.Find("MainCharacter").GetComponent<Character_Action>();
				Attack_Controller attackController = GameObject.Find("UI/Camera").GetComponent<Attack_Controller>();
				// Step 3 opens with a slide. The later loops then re-enable only the spheres they
				// spotlight.
				Tutorial_Slide_Controller SLIDE = CreateSlideShow("TU_ElementCorrelation", "UI/Camera");

				yield return new WaitUntil(() => SLIDE.isFinishSlide == true);
				yield return new WaitForSeconds(0.5f);

				// Runs for i = 3, 2 and 1, so three clicks on Sphere3, Sphere2 and Sphere1.
				for (int i = 3; i >= 1; i--) {
					GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Sphere" + i).GetComponent<Button_Action>().canUse = true;
					SetSpotGuidePosition("UI/Camera/Anchor/Sphere_Panel/Sphere" + i);
					yield return StartCoroutine(CheckClick());
				}
				TweenAlpha.Begin(Panel, 0.1f, 0f);

				attackController.SetStopAttack(false);
				SetSpotGuidePosition("UI/Camera/Anchor/Sphere_Panel/CurrentCombo");
				yield return new WaitUntil(() => player.isAttacking == true);
				TweenAlpha.Begin(Panel, 0.1f, 0f);

				yield return new WaitUntil(() => player.isAttacking == false);
				
				yield return new WaitUntil(() => GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Sphere1") != null);
				for (int i = 0; i < 5; i++) {
					GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Sphere" + i).GetComponent<Button_Action>().canUse = false;
				}

				attackController.SetStopAttack(true);
				yield return new WaitForSeconds(1f);

				// Runs for i = 4 down to 0, so all five spheres are clicked one by one before the
				// monster is restarted and CurrentCombo is spotlit.
				for (int i = 4; i >= 0; i--) {
					GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Sphere" + i).GetComponent<Button_Action>().canUse = true;
					SetSpotGuidePosition("UI/Camera/Anchor/Sphere_Panel/Sphere" + i);
					yield return StartCoroutine(CheckClick());
				}
				TweenAlpha.Begin(Panel, 0.1f, 0f);

				player.isMonsterStart = true;
				attackController.SetStopAttack(false);
				SetSpotGuidePosition("UI/Camera/Anchor/Sphere_Panel/CurrentCombo");
				yield return new WaitUntil(() => player.isAttacking == true);
				TweenAlpha.Begin(Panel, 0.1f, 0f);

				yield return new WaitUntil(() => player.isAttacking == false);
				
				Step += 1;
			}
			else if (Step == 4) {
				// Loot step. Close_Button is first shrunk to zero so only the enlarged Sack_Button
				// can be hit. After the sack click and a 0.5 second pause, Close_Button is grown
				// to 400 by 400 and becomes the next target.
				Hole.transform.localScale = new Vector3(0.5f, 0.5f, 1f);

				SetColliderSize("UI/Camera/MainCamAnchor/UI_Panel/Loot_Popup_Panel/Close_Button", new Vector3(0, 0, 0));
				SetColliderSize("UI/Camera/MainCamAnchor/UI_Panel/LeftSide_UI_Panel/Sack_Button", new Vector3(400, 400, 0f));
				SetSpotGuidePosition("UI/Camera/MainCamAnchor/UI_Panel/LeftSide_UI_Panel/Sack_Button");
				yield return StartCoroutine(CheckClick());
				TweenAlpha.Begin(Panel, 0.1f, 0f);

				yield return new WaitForSeconds(0.5f);

				SetColliderSize("UI/Camera/MainCamAnchor/UI_Panel/Loot_Popup_Panel/Close_Button", new Vector3(400, 400, 0f));
				SetSpotGuidePosition("UI/Camera/MainCamAnchor/UI_Panel/Loot_Popup_Panel/Close_Button");
				yield return StartCoroutine(CheckClick());
				TweenAlpha.Begin(Panel, 0.1f, 0f);
				Step += 1;
			}
			else if (Step == 5) {
				SetSpotGuidePosition("UI/Camera/MainCamAnchor/UI_Panel/RightSide_UI_Panel/GO_Button");
				yield return StartCoroutine(CheckClick());
				TweenAlpha.Begin(Panel, 0.1f, 0f);
				Step += 1;
			}
			else if (Step == 6) {
				SetSpotGuidePosition("UI/Camera/MainCamAnchor/UI_Panel/RightSide_UI_Panel/GO_Button");
				yield return StartCoroutine(CheckClick());
				TweenAlpha.Begin(Panel, 0.1f, 0f);
				Step += 1;
			}
			else if (Step == 7) {
				Hole.transform.localScale = new Vector3(0.5f, 0.5f, 1f);

				// Step 7 waits for a fresh Battle scene, grants all three buffs and locks the
				// spheres.
				yield return new WaitUntil(() => GameSceneUtility.GetCurrentSceneName() == "Battle");
				SetCurrentCamera(GameObject.Find("UI/Camera").GetComponent<Camera>());

				yield return new WaitUntil(() => GameObject.Find("MainCharacter") != null);
				Character_Action player = GameObject.Find("MainCharacter").GetComponent<Character_Action>();
				AddBuff_Manual addBuffController = GameObject.Find("Game_System_Manager").GetComponent<AddBuff_Manual>();

				addBuffController.Add_BuffToPlayer("420050100", "normal", "1", true, false);
				addBuffController.Add_BuffToPlayer("430050100", "normal", "1", true, false);
				addBuffController.Add_BuffToPlayer("440050100", "normal", "1", true, false);

				yield return new WaitUntil(() => GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Sphere4") != null);
				for (int i = 0; i < 5; i++) {
					GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Sphere" + i).GetComponent<Button_Action>().canUse = false;
				}

				// Waits for the game itself to start the monster and then stops it at once, so
				// step 8 begins with the monster idle.
				yield return new WaitUntil(() => player.isMonsterStart == true);
				player.isMonsterStart = false;

				Step += 1;
			}
			else if (Step == 8) {
				Character_Action player = GameObject.Find("MainCharacter").GetComponent<Character_Action>();
				Attack_Controller attackController = GameObject.Find("UI/Camera").GetComponent<Attack_Controller>();
				AddBuff_Manual addBuffController = GameObject.Find("Game_System_Manager").GetComponent<AddBuff_Manual>();

				// Step 8 waits for Monster2 to exist before stopping the monster again.
				yield return new WaitUntil(() => GameObject.Find("Monster2") != null);
				player.isMonsterStart = false;
				Hole.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
				// The click hook goes on Monster2, while the spot is placed at a fixed world
				// position through the Vector3 overload, which adds no hook. The hook must come
				// first because only SetOnClickToButton clears pressClick.
				SetOnClickToButton("Monster2");
				SetSpotGuidePosition(new Vector3(-999.004f, -1000.15f, 0f));
				yield return StartCoroutine(CheckClick());
				// After Monster2 is clicked, one buff is removed and attacks are stopped while
				// three spheres are guided.
				addBuffController.Remove_BuffFromPlayer("430050100");
				attackController.SetStopAttack(true);

				// Runs for i = 0, 1 and 2: Sphere0, Sphere1 and Sphere2, one click each.
				for (int i = 0; i < 3; i++) {
					GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Sphere" + i).GetComponent<Button_Action>().canUse = true;
					SetSpotGuidePosition("UI/Camera/Anchor/Sphere_Panel/Sphere" + i);
					yield return StartCoroutine(CheckClick());
				}
				TweenAlpha.Begin(Panel, 0.1f, 0f);

				attackController.SetStopAttack(false);
				SetSpotGuidePosition("UI/Camera/Anchor/Sphere_Panel/CurrentCombo");
				yield return new WaitUntil(() => player.isAttacking == true);
				TweenAlpha.Begin(Panel, 0.1f, 0f);

				yield return new WaitUntil(() => player.isAttacking == false);
				yield return new WaitForSeconds(0.5f);
				player.isMonsterStart = true;

				// After the guided attack, all five spheres are re-enabled and the two remaining
				// buffs are removed, so the rest of the fight is left to the player.
				yield return new WaitUntil(() => GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Sphere0") != null);
				for (int i = 0; i < 5; i++) {
					GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Sphere" + i).GetComponent<Button_Action>().canUse = true;
				}
				addBuffController.Remove_BuffFromPlayer("420050100");
				addBuffController.Remove_BuffFromPlayer("440050100");

				yield return new WaitForSeconds(0.5f);
				Step += 1;
			}
			else if (Step == 9) {
				SetSpotGuidePosition("UI/Camera/MainCamAnchor/UI_Panel/RightSide_UI_Panel/GO_Button");
				yield return StartCoroutine(CheckClick());
				TweenAlpha.Begin(Panel, 0.1f, 0f);
				Step += 1;
			}
			else if (Step == 10) {
				SetSpotGuidePosition("UI/Camera/MainCamAnchor/UI_Panel/RightSide_UI_Panel/GO_Button");
				yield return StartCoroutine(CheckClick());
				TweenAlpha.Begin(Panel, 0.1f, 0f);
				Step += 1;
			}
			else if (Step == 11) {
				SetSpotGuidePosition("UI/Camera/MainCamAnchor/UI_Panel/RightSide_UI_Panel/GO_Button");
				yield return StartCoroutine(CheckClick());
				TweenAlpha.Begin(Panel, 0.1f, 0f);
				Step += 1;
			}
			else if (Step == 12) {
				// Cash_Walk_Button's path does not contain "GO_Button", so the string overload
				// keeps the 0.5 Hole set here.
				Hole.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
				SetSpotGuidePosition("UI/Camera/MainCamAnchor/UI_Panel/RightSide_UI_Panel/Cash_Walk_Button");
				yield return StartCoroutine(CheckClick());
				// After the click the spot is parked at world (4, 0, -1). No hook is added there.
				SetSpotGuidePosition(new Vector3(4f, 0f, 0f));

				// Prepares the Cash_4 prompt. GO_Button's collider grows to 500 by 500. The clock
				// panel's parent is moved to local (1000, 1000) and silent walk is switched on.
				// Cash_4's own collider is disabled and its amount label is set to "1".
				BoxCollider walkCollider = GameObject.Find("UI/Camera/MainCamAnchor/UI_Panel/RightSide_UI_Panel/GO_Button").GetComponent<BoxCollider>();
				walkCollider.size = new Vector3(500f, 500f, 0f);
				Clock_Random clockPanel = GameObject.Find("UI/Camera/MainCamAnchor/Clock_Panel/Pivot_compass").GetComponent<Clock_Random>();
				clockPanel.transform.parent.localPosition = new Vector3(1000f, 1000f, 0f);
				clockPanel.Set_SilentWalk(true);
				BoxCollider wingBoots4Collider = GameObject.Find("UI/Camera/MainCamAnchor/UI_Panel/RightSide_UI_Panel/GO_Button/BG_Pivot/Cash_4").GetComponent<BoxCollider>();
				wingBoots4Collider.enabled = false;
				UILabel wingBoots4Amount = GameObject.Find("UI/Camera/MainCamAnchor/UI_Panel/RightSide_UI_Panel/GO_Button/BG_Pivot/Cash_4/amount").GetComponent<UILabel>();
				wingBoots4Amount.text = "1";

				yield return new WaitForSeconds(1.3f);
				Hole.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
				// The hook goes on GO_Button, while the spot is drawn over Cash_4 with a manual
				// offset and addEvent false. The click that ends the wait therefore comes through
				// GO_Button's enlarged collider. This overload skips the string overload's own
				// Cash_4 adjustment, so the 0.4 Hole set just before is kept.
				SetOnClickToButton("UI/Camera/MainCamAnchor/UI_Panel/RightSide_UI_Panel/GO_Button");
				SetSpotGuidePosition("UI/Camera/MainCamAnchor/UI_Panel/RightSide_UI_Panel/GO_Button/BG_Pivot/Cash_4", new Vector3(-0.055f, 0.03f, 0f), false);
				yield return StartCoroutine(CheckClick());
				TweenAlpha.Begin(Panel, 0.1f, 0f);
				Step += 1;
			}
			else if (Step == 13) {
				// Undoes step 12's clock changes: the parent goes back to local (0, 0, 0) and
				// silent walk is switched off.
				Clock_Random clockPanel = GameObject.Find("UI/Camera/MainCamAnchor/Clock_Panel/Pivot_compass").GetComponent<Clock_Random>();
				clockPanel.transform.parent.localPosition = new Vector3(0f, 0f, 0f);
				clockPanel.Set_SilentWalk(false);

				SetSpotGuidePosition("UI/Camera/MainCamAnchor/UI_Panel/RightSide_UI_Panel/GO_Button");
				yield return StartCoroutine(CheckClick());
				TweenAlpha.Begin(Panel, 0.1f, 0f);
				Step += 1;
			}
			else if (Step == 14) {
				SetSpotGuidePosition("UI/Camera/MainCamAnchor/UI_Panel/RightSide_UI_Panel/GO_Button");
				yield return StartCoroutine(CheckClick());
				TweenAlpha.Begin(Panel, 0.1f, 0f);
				Step += 1;
			}
			else if (Step == 15) { // Show Battle Result and See Reward
				// Result phase. The step waits for the battle to be won and for
				// isCanUpdateTutorial.
				Hole.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
				yield return StartCoroutine(WaitToFinishStage_Part1(false));
				// Between the two waits the guide is moved far off to (-1000, -1000, -1) with
				// Panel at 0.01 alpha.
				SetGlobalPositionAndAlphaPanel(new Vector3(-1000, -1000, -1), 0.01f);
				yield return StartCoroutine(WaitToFinishStage_Part1Extra());
				Step += 1;
			}
			else if (Step == 16) {
				Debug.Log("1");
				// Waits for the treasure chest camera. The next step reads its controller.
				yield return new WaitUntil(() => GameObject.Find("Treasure_Chest_Camera") != null);
				Step += 1;
			}
			else if (Step == 17) {
				// Waits until the chest controller reports its button is shown. The OpenMore and
				// Gems buttons are then hidden by scaling them to zero, and the step waits for the
				// result continue button to reach result step 1.
				TreasureChestBattle_Controller treasureChestBattle_Controller = GameObject.Find("Treasure_Chest_Camera").GetComponent<TreasureChestBattle_Controller>();
				yield return new WaitUntil(() => treasureChestBattle_Controller.Get_ShowButton());

				GameObject.Find("UI/Camera/Anchor/Treasure Panel/TreasureButtonPanel/OpenMore").transform.localScale = Vector3.zero;
				GameObject.Find("UI/Camera/Anchor/Treasure Panel/TreasureButtonPanel/Gems").transform.localScale = Vector3.zero;

				ClickAndChangeScene buttonResult = GameObject.Find("UI/Camera/Anchor/Result_Panel/UI_Panel/Item_Loot_Panel/Continue_Button").GetComponent<ClickAndChangeScene>();
				yield return new WaitUntil(() => buttonResult.Get_ResultStep() == 1);
				Step += 1;
			}
			else if (Step == 18) {
				// Final branch. It waits for result step 2, guides the click on the Home button,
				// and destroys Panel.
				yield return StartCoroutine(WaitToFinishStage_Part2());
				yield return StartCoroutine(WaitToFinishStage_Part3());
				GameLogUtility.Log_Tutorial("End Spot Guide");
				Destroy(Panel, 0.1f);
			}
		}
		else if (tutorialNumber == "003") {

			//================================================================ Combat Tutorial ================================================================//
			
			GameLogUtility.Log_Tutorial("Start Spot Guide Step " + Step);
			// Step 0 covers only the map part. withPart2 is false, so the stage itself is picked
			// in step 1.
			if (Step == 0) { // Auto Select Stage 1-1
				yield return StartCoroutine(ForceSelectStoryStage_Part1("Stage_1-1", false));
				Step += 1;
			}
			else if (Step == 1) {
				yield return StartCoroutine(ForceSelectStoryStage_Part2("Stage_1-1"));
				// After the Start button click, the guide is placed at the origin with alpha 0.
				SetGlobalPositionAndAlphaPanel(Vector3.zero, 0f);
				Step += 1;
			}
			else if (Step == 2) {
				yield return StartCoroutine(WaitToFinishStage_Part1(false));
				// Same off-screen, 0.01-alpha placement between the two result waits as tutorial
				// "002" step 15.
				SetGlobalPositionAndAlphaPanel(new Vector3(-1000, -1000, -1), 0.01f);
				yield return StartCoroutine(WaitToFinishStage_Part1Extra());
				Step += 1;
			}
			else if (Step == 3) { // See LVL UP
				// The slide is created first, and the guide is then moved off and hidden before
				// the step waits on the slide.
				Tutorial_Slide_Controller SLIDE = CreateSlideShow("TU_LevelUp", "UI/Camera");
				SetGlobalPositionAndAlphaPanel(new Vector3(-1000, -1000, -1), 0f);

				yield return new WaitUntil(() => SLIDE.isFinishSlide == true);
				yield return StartCoroutine(WaitToFinishStage_Part2());
				yield return StartCoroutine(WaitToFinishStage_Part3());
				GameLogUtility.Log_Tutorial("End Spot Guide");
				Destroy(Panel, 0.1f);
			}

			//================================================================ Combat Tutorial ================================================================//

		}
		else if (tutorialNumber == "004") { // Unlock Quest
			GameLogUtility.Log_Tutorial("Start Spot Guide Step " + Step);
			if (Step == 0) {
				// The whole guide object is scaled along with Hole. Button_Inbox and Button_Friend
				// shrink to zero while Button_Quest grows to 400 by 400, so only Quest can be hit.
				Hole.transform.localScale = new Vector3(0.7f, 0.7f, 1f);

				gameObject.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
				SetColliderSize("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Right_Panel/Button_Inbox", new Vector3(0, 0, 0));
				SetColliderSize("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Right_Panel/Button_Friend", new Vector3(0, 0, 0));
				SetColliderSize("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Right_Panel/Button_Quest", new Vector3(400, 400, 0f));
				SetSpotGuidePosition("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Right_Panel/Button_Quest");
				yield return StartCoroutine(CheckClick());

				// Waits for Quest_Panel to exist, then resizes the guide and Hole for the Story
				// tab.
				yield return new WaitUntil(() => GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Quest_Panel") != null);
				gameObject.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
				Hole.transform.localScale = new Vector3(1f, 0.5f, 1f);
				SetColliderSize("UI_Root/Camera/Anchor/Home_Panel/Quest_Panel/QuestButton_Panel/Story", new Vector3(400, 400, 0f));
				SetSpotGuidePosition("UI_Root/Camera/Anchor/Home_Panel/Quest_Panel/QuestButton_Panel/Story");
				yield return StartCoroutine(CheckClick());

				Transform storyPanel = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Quest_Panel/Story_Quest_Panel").transform;
				// Exact check: the script continues only when Story_Quest_Panel's local x reads
				// exactly 0.
				yield return new WaitUntil(() => storyPanel.localPosition.x == 0f);

				Quest_Tab_Controller questController = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Quest_Panel").GetComponent<Quest_Tab_Controller>();
				// CheckHaveQuest is given the ids 1001 to 1004. If it returns true, the first
				// story quest's Inner_Frame/Progress/Button is enlarged, hooked and spotlit at its
				// world position. If not, no prompt is shown and Set_FinishSendQuest(true) is
				// called on the quest service. Step advances in both cases.
				if (questController.CheckHaveQuest(new List<int>() { 1001, 1002, 1003, 1004 }) == true) {
					GameObject firstObject = questController.Get_FirstStoryQuestObject();
					Transform questButton = firstObject.transform.Find("Inner_Frame/Progress/Button");

					gameObject.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
					Hole.transform.localScale = new Vector3(1f, 0.5f, 1f);
					SetColliderSize(questButton.gameObject, new Vector3(400, 400, 0f));
					SetOnClickToButton(questButton.gameObject);
					SetSpotGuidePosition(questButton.position);
					yield return StartCoroutine(CheckClick());
				}
				else {
					QuestSystem_Service QuestSystemService = GameObject.Find("Game_Service_Manager").GetComponentInChildren<QuestSystem_Service>();
					QuestSystemService.Set_FinishSendQuest(true);
				}
				Step += 1;
			}
			else if (Step == 1) {
				// Resets the guide's scale to 1 and shrinks Hole to 0.35 for the close button.
				// This is the tutorial's last step.
				gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
				Hole.transform.localScale = new Vector3(0.35f, 0.35f, 1f);
				SetSpotGuidePosition("UI_Root/Camera/Anchor/Home_Panel/Quest_Panel/Close_Button");
				yield return StartCoroutine(CheckClick());
				GameLogUtility.Log_Tutorial("End Spot Guide");
				Destroy(Panel, 0.1f);
			}
		}
		else if (tutorialNumber == "005") { // Unlock Inbox
			GameLogUtility.Log_Tutorial("Start Spot Guide Step " + Step);
			if (Step == 0) {
				Hole.transform.localScale = new Vector3(0.7f, 0.7f, 1f);

				gameObject.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
				// Mirrors tutorial "004": Quest and Friend are shrunk to zero and Inbox is
				// enlarged, so only Inbox can be hit.
				SetColliderSize("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Right_Panel/Button_Quest", new Vector3(0, 0, 0));
				SetColliderSize("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Right_Panel/Button_Friend", new Vector3(0, 0, 0));
				SetColliderSize("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Right_Panel/Button_Inbox", new Vector3(400, 400, 0f));

				SetSpotGuidePosition("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Right_Panel/Button_Inbox");
				yield return StartCoroutine(CheckClick());

				yield return new WaitUntil(() => GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Inbox_Panel") != null);
				// Once the inbox panel exists, the inbox button is shrunk to zero.
				SetColliderSize("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Right_Panel/Button_Inbox", new Vector3(0f, 0f, 0f));

				Step += 1;
			}
			else if (Step == 1) {
				// The gift id depends on the character's job. For any job other than the four
				// listed, findItemId stays 0 and the swap below is asked for id 0.
				int findItemId = 0;
				CharacterManager characterManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
				if (characterManager.GetCurrentPlayerCharacter()._job == "warrior") {
					findItemId = 2300103;
				}
				else if (characterManager.GetCurrentPlayerCharacter()._job == "mage") {
					findItemId = 2300203;
				}
				else if (characterManager.GetCurrentPlayerCharacter()._job == "ranger") {
					findItemId = 2300303;
				}
				else if (characterManager.GetCurrentPlayerCharacter()._job == "thief") {
					findItemId = 2300403;
				}
				GiftboxUIController giftController = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Inbox_Panel").GetComponent<GiftboxUIController>();
				// Waits for the gift list to finish updating and pauses 0.5 s.
				// SwapItemToFirstObject then tries to move the gift to the first slot, and the
				// prompt runs only if it returns true.
				yield return new WaitUntil(() => giftController.Get_FinishUpdateItemInList());
				yield return new WaitForSeconds(0.5f);
				bool result = giftController.SwapItemToFirstObject(findItemId);
				if (result == true) {
					GameObject firstItem = giftController.Get_FirstGiftObject();
					Transform giftButton = firstItem.transform.Find("Take_Button");

					// The list updates again after the swap, so the script waits a second time
					// before using the first entry's Take_Button position.
					yield return new WaitUntil(() => giftController.Get_FinishUpdateItemInList());
					gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
					Hole.transform.localScale = new Vector3(1f, 0.3f, 1f);
					SetColliderSize(giftButton.gameObject, new Vector3(400, 400, 0f));
					SetOnClickToButton(giftButton.gameObject);
					SetSpotGuidePosition(giftButton.position);
					yield return StartCoroutine(CheckClick());
				}
				else {
					// No matching gift: the gift service is marked finished directly, and Step
					// still advances.
					GiftSystem_Service GiftSystemService = GameObject.Find("Game_Service_Manager").GetComponentInChildren<GiftSystem_Service>();
					GiftSystemService.Set_FinishTakeGift(true);
				}
				Step += 1;
			}
			else if (Step == 2) {
				gameObject.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
				Hole.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
				// The close button gets a 150 by 150 collider. The last step fades Panel and
				// destroys it 0.1 s later.
				SetColliderSize("UI_Root/Camera/Anchor/Home_Panel/Inbox_Panel/Close_Button", new Vector3(150, 150, 0f));
				SetSpotGuidePosition("UI_Root/Camera/Anchor/Home_Panel/Inbox_Panel/Close_Button");
				yield return StartCoroutine(CheckClick());
				TweenAlpha.Begin(Panel, 0.1f, 0f);
				Destroy(Panel, 0.1f);
			}
		}
		else if (tutorialNumber == "006") { // Equipment & Skills
			GameLogUtility.Log_Tutorial("Start Spot Guide Step " + Step);
			if (Step == 0) {
				// Hides Inbox_Panel only when it exists and is active.
				GameObject inboxPanel = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Inbox_Panel");
				if (inboxPanel != null && inboxPanel.activeSelf) {
					inboxPanel.SetActive(false);
				}
				Hole.transform.localScale = new Vector3(1, 0.4f, 1);
				// Button_Status is enlarged to 200 by 200. The two-argument overload adds the
				// offset (-0.1, 0.02) and hooks the button.
				SetColliderSize("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Bot_Panel/Button_Status", new Vector3(200, 200, 0));

				// Go To Status
				SetSpotGuidePosition("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Bot_Panel/Button_Status", new Vector3(-0.1f, 0.02f, 0f));
				yield return StartCoroutine(CheckClick());
				// The Status scene's paths start at "UI Root" rather than the home scene's
				// "UI_Root", so all following lookups use that root.
				yield return new WaitUntil(() => GameSceneUtility.GetCurrentSceneName() == "Status");
				SetGlobalPositionAndAlphaPanel(Vector3.zero, 0.01f);
				yield return new WaitForSeconds(0.5f);

				// Open Inventory Panel
				SetSpotGuidePosition("UI Root/Camera/Left_UI_Panel/Inventory_Button", new Vector3(0.2f, 0f, 0f));
				gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
				Hole.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
				yield return StartCoroutine(CheckClick());
				SetGlobalPositionAndAlphaPanel(Vector3.zero, 0f);

				// Explain Equipment
				Tutorial_Slide_Controller SLIDE = CreateSlideShow("TU_Equipment", "UI Root/Camera");
				yield return new WaitUntil(() => SLIDE.isFinishSlide == true);

				string findItemId = string.Empty;
				CharacterManager characterManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
				if (characterManager.GetCurrentPlayerCharacter()._job == "warrior") {
					findItemId = "2300103";
				}
				else if (characterManager.GetCurrentPlayerCharacter()._job == "mage") {
					findItemId = "2300203";
				}
				else if (characterManager.GetCurrentPlayerCharacter()._job == "ranger") {
					findItemId = "2300303";
				}
				else if (characterManager.GetCurrentPlayerCharacter()._job == "thief") {
					findItemId = "2300403";
				}
				// The equipment prompt runs only when the job's item is in the character's
				// inventory list and the swap to the first slot succeeds with a non-null first
				// entry. In either failing case Set_FinishEquipItem(true) is called instead, and
				// Step advances regardless.
				if (characterManager.GetCurrentPlayerCharacter()._inventoryItemList.Find(x => x._item_id == findItemId) != null) {
					All_Inventory_Controller inventoryController = GameObject.Find("UI Root/Camera/All_Inventory").GetComponent<All_Inventory_Controller>();
					yield return new WaitUntil(() => inventoryController.Get_FinishUpdateItemInList());
					yield return new WaitForSeconds(0.5f);
					bool result = inventoryController.SwapItemToFirstObject(findItemId);
					GameObject firstItem = inventoryController.Get_FirstInventoryObject();
					if (result == true && firstItem != null) {
						yield return new WaitUntil(() => inventoryController.Get_FinishUpdateItemInList());
						SetColliderSize(firstItem, new Vector3(400f, 400f, 0));
						gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
						SetOnClickToButton(firstItem);
						SetSpotGuidePosition(firstItem.transform.position);
						yield return StartCoroutine(CheckClick());

						Transform equipmentDetailPanel = GameObject.Find("UI Root/Camera/All_Inventory/Inventory_Equipment_Detail_Panel").transform;
						// Waits until the detail panel's local x is exactly 250 before the OK
						// button is enlarged and spotlit.
						yield return new WaitUntil(() => equipmentDetailPanel.localPosition.x == 250f);

						SetColliderSize("UI Root/Camera/All_Inventory/Inventory_Equipment_Detail_Panel/Button_OK", new Vector3(200, 200, 0));
						SetSpotGuidePosition("UI Root/Camera/All_Inventory/Inventory_Equipment_Detail_Panel/Button_OK");
						yield return StartCoroutine(CheckClick());
					}
					else {
						InventorySystem_Service InventorySystemService = GameObject.Find("Game_Service_Manager").GetComponentInChildren<InventorySystem_Service>();
						InventorySystemService.Set_FinishEquipItem(true);
					}
				}
				else {
					InventorySystem_Service InventorySystemService = GameObject.Find("Game_Service_Manager").GetComponentInChildren<InventorySystem_Service>();
					InventorySystemService.Set_FinishEquipItem(true);
				}
				Step += 1;
			}
			// Explain Skill
			else if (Step == 1) {
				SetSpotGuidePosition("UI Root/Camera/Left_UI_Panel/Skills_Button", new Vector3(0.2f, 0f, 0f));
				gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
				yield return StartCoroutine(CheckClick());
				SetGlobalPositionAndAlphaPanel(Vector3.zero, 0f);

				Tutorial_Slide_Controller SLIDE = CreateSlideShow("TU_SkillTree", "UI Root/Camera");
				yield return new WaitUntil(() => SLIDE.isFinishSlide == true);
				// After the slide, the guide is placed at (0, 2, -1) with Panel at 0.01 alpha
				// while the skill panel moves.
				SetGlobalPositionAndAlphaPanel(new Vector3(0, 2, -1), 0.01f);

				yield return new WaitForSeconds(0.3f);
				Transform skillPanel = GameObject.Find("UI Root/Camera/Skill_Panel/Drag_Scroll_View").transform;
				// Waits for the scroll view's local x to be exactly 0. Its parent is then set to
				// local y -250, and the script waits until y reads back as exactly -250 before
				// spotlighting Combo_1.
				yield return new WaitUntil(() => skillPanel.localPosition.x == 0f);

				yield return new WaitForSeconds(0.5f);
				skillPanel.parent.localPosition = new Vector3(skillPanel.parent.localPosition.x, -250f, skillPanel.parent.localPosition.z);
				yield return new WaitUntil(() => skillPanel.parent.localPosition.y == -250f);

				yield return new WaitForSeconds(0.5f);
				SetSpotGuidePosition("UI Root/Camera/Skill_Panel/Drag_Scroll_View/Combo_1");
				yield return StartCoroutine(CheckClick());
				SetGlobalPositionAndAlphaPanel(new Vector3(0, 2, -1), 0.01f);

				Transform skillDetailPanel = GameObject.Find("UI Root/Camera/Info_Skill_Panel").transform;
				yield return new WaitUntil(() => skillDetailPanel.localPosition.x == 0f);
				// Upgrade and then the learn popup's OK. Each is enlarged to 200 by 200 before its
				// prompt, and each needs its own click.
				SetColliderSize("UI Root/Camera/Info_Skill_Panel/UpgradeFrame/UpgradeButton", new Vector3(200, 200, 0));
				SetSpotGuidePosition("UI Root/Camera/Info_Skill_Panel/UpgradeFrame/UpgradeButton");
				yield return StartCoroutine(CheckClick());
				SetColliderSize("UI Root/Camera/LearnSkill_Popup_Panel/Button_OK", new Vector3(200, 200, 0));
				SetSpotGuidePosition("UI Root/Camera/LearnSkill_Popup_Panel/Button_OK");
				yield return StartCoroutine(CheckClick());
				Step += 1;
			}
			else if (Step == 2) {
				// A 4 second wait precedes the back-button prompt. The branch then fades and
				// destroys Panel.
				yield return new WaitForSeconds(4f);
				SetColliderSize("UI Root/Camera/Left_UI_Panel/Button_BACK", new Vector3(200, 200, 0f));
				SetSpotGuidePosition("UI Root/Camera/Left_UI_Panel/Button_BACK");
				yield return StartCoroutine(CheckClick());
				TweenAlpha.Begin(Panel, 0.1f, 0f);
				Destroy(Panel, 0.1f);
			}
		}
		else if (tutorialNumber == "007") {
			GameLogUtility.Log_Tutorial("Start Spot Guide Step " + Step);
			if (Step == 0) {
				// Step 0 waits for the Dungeon scene and for the floor Walkway(-4,-1). That
				// floor's eventCondition is set to "stop" and a halt marker is added before the
				// step waits for Battle.
				yield return new WaitUntil(() => GameSceneUtility.GetCurrentSceneName() == "Dungeon");
				yield return new WaitUntil(() => GameObject.Find("Walkway(-4,-1)") != null);
				Dungeon_FloorAndEvent currentFloor = GameObject.Find("Walkway(-4,-1)").GetComponent<Dungeon_FloorAndEvent>();
				currentFloor.eventCondition = "stop";
				AddHaltToFloor("Walkway(-4,-1)");

				//================================================================ Start Battle ================================================================//

				yield return new WaitUntil(() => GameSceneUtility.GetCurrentSceneName() == "Battle");
				yield return new WaitUntil(() => GameObject.Find("MainCharacter") != null);
				CharacterManager characterManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
				Character_Action player = GameObject.Find("MainCharacter").GetComponent<Character_Action>();
				Attack_Controller attackController = GameObject.Find("UI/Camera").GetComponent<Attack_Controller>();
				AddBuff_Manual addBuffController = GameObject.Find("Game_System_Manager").GetComponent<AddBuff_Manual>();

				// Two buffs are granted and attacks are stopped before the game starts the
				// monster, which the next lines stop again.
				addBuffController.Add_BuffToPlayer("420050100", "normal", "1", true, false);
				addBuffController.Add_BuffToPlayer("440050100", "normal", "1", true, false);
				attackController.SetStopAttack(true);

				yield return new WaitUntil(() => player.isMonsterStart == true);
				player.isMonsterStart = false;

				yield return new WaitUntil(() => GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Sphere4") != null);
				for (int i = 0; i < 5; i++) {
					GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Sphere" + i).GetComponent<Button_Action>().canUse = false;
				}

				// The slide name is built from the job, so a "mage" character loads TU_Combo_mage.
				Tutorial_Slide_Controller SLIDE = CreateSlideShow("TU_Combo_" + characterManager.GetCurrentPlayerCharacter()._job, "UI/Camera");
				yield return new WaitUntil(() => SLIDE.isFinishSlide == true);
				addBuffController.Remove_BuffFromPlayer("420050100");

				yield return new WaitForSeconds(0.2f);
				// Mage gets 2 spheres and every other job 3. The loop spotlights Sphere0 up to
				// Sphere(sphereAmount - 1).
				int sphereAmount = 3;
				if (characterManager.GetCurrentPlayerCharacter()._job == "mage") {
					sphereAmount = 2;
				}
				for (int i = 0; i < sphereAmount; i++) {
					GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Sphere" + i).GetComponent<Button_Action>().canUse = true;
					SetSpotGuidePosition("UI/Camera/Anchor/Sphere_Panel/Sphere" + i);
					yield return StartCoroutine(CheckClick());
				}

				attackController.SetStopAttack(false);
				SetSpotGuidePosition("UI/Camera/Anchor/Sphere_Panel/Combination", new Vector3(0.02f, 0.001f, 0f), false);
				yield return new WaitUntil(() => player.isAttacking == true);
				// Once the attack begins, the guide is reset to the origin with alpha 0.
				SetGlobalPositionAndAlphaPanel(Vector3.zero, 0f);

				yield return new WaitUntil(() => player.isAttacking == false);
				player.isMonsterStart = true;
				addBuffController.Remove_BuffFromPlayer("440050100");

				yield return new WaitUntil(() => GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Sphere0") != null);
				for (int i = 0; i < 5; i++) {
					GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Sphere" + i).GetComponent<Button_Action>().canUse = true;
				}

				// The step ends only when the player wins the battle.
				yield return new WaitUntil(() => player.isWinning == true);
				Step += 1;
			}
			else if (Step == 1) {
				yield return new WaitUntil(() => GameSceneUtility.GetCurrentSceneName() == "Dungeon");
				// Back in the dungeon, the same floor is looked up again and gets the same "stop"
				// condition and halt marker.
				yield return new WaitUntil(() => GameObject.Find("Walkway(-4,-1)") != null);
				Dungeon_FloorAndEvent currentFloor = GameObject.Find("Walkway(-4,-1)").GetComponent<Dungeon_FloorAndEvent>();
				currentFloor.eventCondition = "stop";
				AddHaltToFloor("Walkway(-4,-1)");
				Step += 1;
			}
			else if (Step == 2) {
				UIPanel msgbox = GameObject.Find("Dungeon_PopUp_Panel").GetComponent<UIPanel>();

				// Waits until the dungeon popup reaches a local y scale of exactly 1.125 and a
				// local y position of exactly 0.
				yield return new WaitUntil(() => msgbox.transform.localScale.y == 1.125f && msgbox.transform.localPosition.y == 0);
				SetGlobalPositionAndAlphaPanel(Vector3.zero, 0f);

				Tutorial_Slide_Controller SLIDE = CreateSlideShow("TU_Mining", "UI/Camera");
				yield return new WaitUntil(() => SLIDE.isFinishSlide == true);
				yield return new WaitForSeconds(0.2f);

				// Moves the popup onto the "Tutorial" sorting layer. Its OK button is then
				// enlarged, hooked and spotlit at its world position.
				msgbox.sortingLayerName = "Tutorial";
				Transform msgboxOkButton = msgbox.transform.Find("Button_OK").transform;
				SetColliderSize(msgboxOkButton.gameObject, new Vector3(400, 400, 0f));
				SetOnClickToButton(msgboxOkButton.gameObject);
				SetSpotGuidePosition(msgboxOkButton.position);
				yield return StartCoroutine(CheckClick());
				SetGlobalPositionAndAlphaPanel(Vector3.zero, 0f);
				
				Step += 1;
			}
			else if (Step == 3) { // Show Battle Result and See Reward
				// Result handling as in the other stage tutorials, but without moving the guide
				// between the two waits.
				yield return StartCoroutine(WaitToFinishStage_Part1(false));
				yield return StartCoroutine(WaitToFinishStage_Part1Extra());
				Step += 1;
			}
			else if (Step == 4) {
				yield return StartCoroutine(WaitToFinishStage_Part2());
				yield return StartCoroutine(WaitToFinishStage_Part3());
				GameLogUtility.Log_Tutorial("End Spot Guide");
				Destroy(Panel, 0.1f);
			}
		}
		else if (tutorialNumber == "008") { // Unlock Shop
			GameLogUtility.Log_Tutorial("Start Spot Guide Step " + Step);
			if (Step == 0) {
				// Town_Shop_Button is enlarged and guided. The unlock sequence follows in the shop
				// panel.
				SetColliderSize("UI_Root/Camera/Anchor/Home_Panel/Left_Anchor/Left_Panel/Town_Shop_Button", new Vector3(200, 200, 0));
				SetSpotGuidePosition("UI_Root/Camera/Anchor/Home_Panel/Left_Anchor/Left_Panel/Town_Shop_Button");
				yield return StartCoroutine(CheckClick());

				// The guide is placed at (-5, 8.5, -1) with Panel at 0.01 alpha. After 1 s, the
				// shop lock fades over 1 s and an unlock effect is spawned at the lock's position.
				SetGlobalPositionAndAlphaPanel(new Vector3(-5, 8.5f, -1f), 0.01f);
				yield return new WaitForSeconds(1f);
				TweenAlpha.Begin(GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Town_Shop_Panel/Shop_Button/Lock"), 1f, 0f);
				GameObject Unlock_Effect = Instantiate(Resources.Load("Prefabs/Effect/Home/Unlock_Home_Button", typeof(GameObject))) as GameObject;
				Unlock_Effect.transform.position = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Town_Shop_Panel/Shop_Button/Lock").transform.position;
				yield return new WaitForSeconds(1.5f);

				// The guide is doubled in size for the shop button, and step 1 resets it to 1.
				gameObject.transform.localScale = new Vector3(2f, 2f, 1f);
				SetSpotGuidePosition("UI_Root/Camera/Anchor/Home_Panel/Town_Shop_Panel/Shop_Button");
				yield return StartCoroutine(CheckClick());
				SetGlobalPositionAndAlphaPanel(Vector3.zero, 0f);

				Step += 1;
			}
			else if (Step == 1) {
				gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
				SetSpotGuidePosition("UI Root/Camera/UI_Panel/Button_MISC");
				yield return StartCoroutine(CheckClick());
				SetGlobalPositionAndAlphaPanel(new Vector3(0, 2, -1), 0.01f);

				Shop_Controller shopController = GameObject.Find("UI Root/Camera").GetComponent<Shop_Controller>();
				Transform itemList = GameObject.Find("UI Root/Camera/Item_Panel/ItemList").transform;
				// Waits for the list update and pauses 0.5 s. Item 6000100 is then swapped to the
				// first slot through the integer overload, and the script waits for the list to
				// settle again.
				yield return new WaitUntil(() => shopController.Get_FinishUpdateItemInList());
				yield return new WaitForSeconds(0.5f);
				shopController.SwapItemToFirstObject(6000100);
				yield return new WaitUntil(() => shopController.Get_FinishUpdateItemInList());

				// Waits until ItemList's local x is exactly 200 before touching the first entry.
				yield return new WaitUntil(() => itemList.localPosition.x == 200f);

				GameObject firstObject = shopController.Get_SelectObjectInList(0);
				// Disabling UIDragScrollView stops drags on the first entry from scrolling the
				// list while it is spotlit.
				UIDragScrollView dragObj = firstObject.GetComponent<UIDragScrollView>();
				dragObj.enabled = false;
				Transform itemSprite = firstObject.transform.Find("ItemSprite");

				SetColliderSize(itemSprite.parent.gameObject, new Vector3(500, 200, 0));
				// Both the list price here and the detail panel's price label below are set to the
				// text "0".
				UILabel price = firstObject.transform.Find("GoldIcon/price").GetComponent<UILabel>();
				price.text = "0";
				gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
				// Get_SelectObjectInList(1) may return null. A second entry, if there is one, gets
				// a zero-size collider.
				GameObject secondObject = shopController.Get_SelectObjectInList(1);
				if (secondObject != null) {
					SetColliderSize(secondObject.gameObject, new Vector3(0, 0, 0));
				}
				SetOnClickToButton(itemSprite.parent.gameObject);
				SetSpotGuidePosition(itemSprite.position);
				yield return StartCoroutine(CheckClick());

				ItemDetail_Setting itemPanel = GameObject.Find("UI Root/Camera/Inventory_Misc_Detail_Panel").GetComponent<ItemDetail_Setting>();

				UILabel innerPrice = itemPanel.transform.Find("Cost_Frame/Label").GetComponent<UILabel>();
				innerPrice.text = "0";
				// Close_Button grows to 400 by 800 while Button_OK shrinks to zero. Both get a
				// one-shot hook, from SetOnClickToButton and from SetSpotGuidePosition, but with
				// OK's collider at zero the click that ends the wait comes through Close_Button.
				SetColliderSize("UI Root/Camera/Inventory_Misc_Detail_Panel/Close_Button", new Vector3(400, 800, 0));
				SetColliderSize("UI Root/Camera/Inventory_Misc_Detail_Panel/Button_OK", new Vector3(0, 0, 0));

				SetOnClickToButton("UI Root/Camera/Inventory_Misc_Detail_Panel/Close_Button");
				SetSpotGuidePosition("UI Root/Camera/Inventory_Misc_Detail_Panel/Button_OK");
				yield return StartCoroutine(CheckClick());

				// The detail panel is closed in code after the guided click.
				itemPanel.ClosePanel();

				Step += 1;
			}
			else if (Step == 2) {
				// Shows the localized buy-success message in the shared popup and starts its
				// auto-hide, 0.5 s, as a separate coroutine.
				PopupPanel_Setting popup_setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
				popup_setting.SettingPopup("", "" + Localization.Get("label_msg_buysuccess"), false, false);
				popup_setting.PlayTweenScale(true);
				StartCoroutine(popup_setting.AutoHidePopup(0.5f));

				yield return new WaitForSeconds(0.5f);
				// The guide is hidden at (0, 2, -1) with alpha 0 while the TU_ItemShop slide
				// plays. The back button is spotlit afterwards.
				SetGlobalPositionAndAlphaPanel(new Vector3(0, 2, -1), 0f);
				Tutorial_Slide_Controller SLIDE = CreateSlideShow("TU_ItemShop", "UI Root/Camera");
				yield return new WaitUntil(() => SLIDE.isFinishSlide == true);

				SetSpotGuidePosition("UI Root/Camera/Right_Panel/Button_BACK");
				yield return StartCoroutine(CheckClick());

				GameLogUtility.Log_Tutorial("End Spot Guide");
				Destroy(Panel, 0.1f);
			}
		}
		else if (tutorialNumber == "009") { // Unlock Inventory
			GameLogUtility.Log_Tutorial("Start Spot Guide Step " + Step);
			if(Step == 0) {
				Hole.transform.localScale = new Vector3(1, 0.4f, 1);
				SetColliderSize("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Bot_Panel/Button_Status", new Vector3(200, 200, 0));
				// Go To Status
				SetSpotGuidePosition("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Bot_Panel/Button_Status", new Vector3(-0.1f, 0.02f, 0f));
				yield return StartCoroutine(CheckClick());
				yield return new WaitUntil(() => GameSceneUtility.GetCurrentSceneName() == "Status");
				SetGlobalPositionAndAlphaPanel(new Vector3(0, 2, -1), 0f);
				yield return new WaitForSeconds(0.5f);

				// Open Inventory Panel
				SetSpotGuidePosition("UI Root/Camera/Left_UI_Panel/Inventory_Button", new Vector3(0.2f, 0f, 0f));
				gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
				Hole.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
				yield return StartCoroutine(CheckClick());
				SetGlobalPositionAndAlphaPanel(new Vector3(0, 2, -1), 0f);

				Tutorial_Slide_Controller SLIDE = CreateSlideShow("TU_InsertItemBag", "UI Root/Camera");
				yield return new WaitUntil(() => SLIDE.isFinishSlide == true);

				string potionId = "6000100";
				InventoryManager inventoryManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<InventoryManager>();
				// The bag prompt runs only when canEquipBagItem returns the exact string
				// "success". Any other result calls Set_FinishEquipItem(true) instead.
				string canEquipBagItemResult = inventoryManager.canEquipBagItem(potionId);
				if (canEquipBagItemResult == "success") {
					SetColliderSize("UI Root/Camera/Top_UI_Panel/Inventory_Button/Button_Consumable", new Vector3(200, 200, 0));
					SetSpotGuidePosition("UI Root/Camera/Top_UI_Panel/Inventory_Button/Button_Consumable");
					yield return StartCoroutine(CheckClick());

					Transform allInventory = GameObject.Find("UI Root/Camera/All_Inventory").transform;
					// Waits for All_Inventory's local y to be exactly 0 before reading its
					// controller.
					yield return new WaitUntil(() => allInventory.localPosition.y == 0f);

					All_Inventory_Controller inventoryController = GameObject.Find("UI Root/Camera/All_Inventory").GetComponent<All_Inventory_Controller>();
					yield return new WaitUntil(() => inventoryController.Get_FinishUpdateItemInList());
					yield return new WaitForSeconds(0.5f);
					bool result = inventoryController.SwapItemToFirstObject(potionId);
					GameObject firstItem = inventoryController.Get_FirstInventoryObject();
					if (result == true) {
						yield return new WaitUntil(() => inventoryController.Get_FinishUpdateItemInList());
						SetColliderSize(firstItem, new Vector3(400, 400, 0));
						gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
						SetOnClickToButton(firstItem);
						SetSpotGuidePosition(firstItem.transform.position);
						yield return StartCoroutine(CheckClick());

						Transform miscDetailPanel = GameObject.Find("UI Root/Camera/All_Inventory/Inventory_Misc_Detail_Panel").transform;
						// Waits until the misc detail panel's local x is exactly 250 before
						// prompting its OK button.
						yield return new WaitUntil(() => miscDetailPanel.localPosition.x == 250f);

						SetColliderSize("UI Root/Camera/All_Inventory/Inventory_Misc_Detail_Panel/Button_OK", new Vector3(200, 200, 0));
						SetSpotGuidePosition("UI Root/Camera/All_Inventory/Inventory_Misc_Detail_Panel/Button_OK");
						yield return StartCoroutine(CheckClick());
					}
					else {
						InventorySystem_Service InventorySystemService = GameObject.Find("Game_Service_Manager").GetComponentInChildren<InventorySystem_Service>();
						InventorySystemService.Set_FinishEquipItem(true);
					}
				}
				else {
					InventorySystem_Service InventorySystemService = GameObject.Find("Game_Service_Manager").GetComponentInChildren<InventorySystem_Service>();
					InventorySystemService.Set_FinishEquipItem(true);
				}

				Step += 1;
			}
			else if(Step == 1) {
				SetColliderSize("UI Root/Camera/Left_UI_Panel/Button_BACK", new Vector3(200, 200, 0f));
				SetSpotGuidePosition("UI Root/Camera/Left_UI_Panel/Button_BACK");
				yield return StartCoroutine(CheckClick());
				GameLogUtility.Log_Tutorial("End Spot Guide");
				Destroy(Panel, 0.1f);
			}
		}
		else if (tutorialNumber == "010") {
			GameLogUtility.Log_Tutorial("Start Spot Guide Step " + Step);
			if (Step == 0) {
				// Waits for the dungeon floor Walkway(0,0) to exist before the bag slide.
				yield return new WaitUntil(() => GameObject.Find("Walkway(0,0)") != null);

				SetGlobalPositionAndAlphaPanel(Vector3.zero, 0f);
				Tutorial_Slide_Controller SLIDE = CreateSlideShow("TU_UseBag", "UI/Camera");
				yield return new WaitUntil(() => SLIDE.isFinishSlide == true);

				SetGlobalPositionAndAlphaPanel(new Vector3(0, 2, -1), 0.01f);

				yield return new WaitForSeconds(0.2f);
				// The bag button is enlarged to 400 by 400 for the prompt and set back to 128 by
				// 133 after the click.
				SetColliderSize("UI/Camera/MainCamAnchor/UI_Panel/RightSide_UI_Panel/Bag_Button", new Vector3(400, 400, 1f));
				SetSpotGuidePosition("UI/Camera/MainCamAnchor/UI_Panel/RightSide_UI_Panel/Bag_Button");
				yield return StartCoroutine(CheckClick());
				SetGlobalPositionAndAlphaPanel(Vector3.zero, 0f);

				SetColliderSize("UI/Camera/MainCamAnchor/UI_Panel/RightSide_UI_Panel/Bag_Button", new Vector3(128, 133, 1f));
				Step += 1;
			}

			else if (Step == 1) { // Show Battle Result and See Reward
				yield return StartCoroutine(WaitToFinishStage_Part1(false));
				yield return StartCoroutine(WaitToFinishStage_Part1Extra());
				Step += 1;
			}
			else if (Step == 2) {
				yield return StartCoroutine(WaitToFinishStage_Part2());
				yield return StartCoroutine(WaitToFinishStage_Part3());
				GameLogUtility.Log_Tutorial("End Spot Guide");
				Destroy(Panel, 0.1f);
			}
		}
		else if (tutorialNumber == "011") {
			GameLogUtility.Log_Tutorial("Start Spot Guide Step " + Step);
			if (Step == 0) {
				Hole.transform.localScale = new Vector3(1,0.4f,1);
				SetColliderSize("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Bot_Panel/Button_Status", new Vector3(200, 200, 0));
				// Go To Status
				SetSpotGuidePosition("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Bot_Panel/Button_Status", new Vector3(-0.1f, 0.02f, 0f));
				yield return StartCoroutine(CheckClick());
				yield return new WaitUntil(() => GameSceneUtility.GetCurrentSceneName() == "Status");

				SetSpotGuidePosition("UI Root/Camera/Left_UI_Panel/Skills_Button", new Vector3(0.2f, 0f, 0f));
				gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
				// A 0.5 by 0.4 Hole for the skills button. The guide is then moved to (0, 2, -1)
				// at 0.01 alpha while the skill panel opens.
				Hole.transform.localScale = new Vector3(0.5f, 0.4f, 1f);
				yield return StartCoroutine(CheckClick());
				SetGlobalPositionAndAlphaPanel(new Vector3(0, 2, -1), 0.01f);

				Transform skillPanel = GameObject.Find("UI Root/Camera/Skill_Panel/Drag_Scroll_View").transform;
				yield return new WaitUntil(() => skillPanel.localPosition.x == 0f);

				gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
				// The skill scroll's parent is moved to local y -250, but unlike tutorial "006"
				// the script does not wait for it.
				skillPanel.parent.localPosition = new Vector3(skillPanel.parent.localPosition.x, -250f, skillPanel.parent.localPosition.z);

				SetColliderSize("UI Root/Camera/Skill_Panel/Drag_Scroll_View/Talent_1-1", new Vector3(200, 200, 0));
				SetSpotGuidePosition("UI Root/Camera/Skill_Panel/Drag_Scroll_View/Talent_1-1");
				yield return StartCoroutine(CheckClick());
				SetGlobalPositionAndAlphaPanel(Vector3.zero, 0f);

				Tutorial_Slide_Controller SLIDE = CreateSlideShow("TU_Talent", "UI Root/Camera");
				yield return new WaitUntil(() => SLIDE.isFinishSlide == true);

				gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
				Hole.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
				SetColliderSize("UI Root/Camera/Info_Skill_Panel/Close_Button", new Vector3(400, 400, 1f));
				// Close_Button is enlarged and spotlit, which also hooks it, but the step ends
				// when Info_Skill_Panel's local x is no longer 0 rather than through CheckClick.
				SetSpotGuidePosition("UI Root/Camera/Info_Skill_Panel/Close_Button");
				Transform skillInfoPanel = GameObject.Find("UI Root/Camera/Info_Skill_Panel").transform;
				yield return new WaitUntil(() => skillInfoPanel.localPosition.x != 0f);

				Step += 1;
			}
			else if (Step == 1) {
				SetColliderSize("UI Root/Camera/Left_UI_Panel/Button_BACK", new Vector3(200, 200, 0f));
				SetSpotGuidePosition("UI Root/Camera/Left_UI_Panel/Button_BACK");
				yield return StartCoroutine(CheckClick());
				GameLogUtility.Log_Tutorial("End Spot Guide");
				Destroy(Panel, 0.1f);
			}
		}
		else if(tutorialNumber == "012") {
			GameLogUtility.Log_Tutorial("Start Spot Guide Step " + Step);
			if (Step == 0) {

				// Waits for Walkway(0,0). After 2 s of near-hidden Panel, the TU_Auto slide is
				// shown, and then Auto_Button is spotlit with a wide Hole.
				yield return new WaitUntil(() => GameObject.Find("Walkway(0,0)") != null);
				SetGlobalPositionAndAlphaPanel(new Vector3(0, 2, -1), 0.01f);
				yield return new WaitForSeconds(2f);
				SetGlobalPositionAndAlphaPanel(Vector3.zero, 0f);
				Tutorial_Slide_Controller SLIDE = CreateSlideShow("TU_Auto", "UI/Camera");

				yield return new WaitUntil(() => SLIDE.isFinishSlide == true);
				SetGlobalPositionAndAlphaPanel(new Vector3(0, 2, -1), 0.01f);

				gameObject.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
				Hole.transform.localScale = new Vector3(1f, 0.5f, 1f);
				SetSpotGuidePosition("UI/Camera/MainCamAnchor/AutoPlay_Panel/Auto_Button");
				yield return StartCoroutine(CheckClick());
				GameLogUtility.Log_Tutorial("End Spot Guide");
				Destroy(Panel, 0.1f);
			}
		}
		else if (tutorialNumber == "013") {
			GameLogUtility.Log_Tutorial("Start Spot Guide Step " + Step);

			if (Step == 0) {
				// Reward-panel pattern, also used in "017", "022", "025" and "028" with other
				// prefabs. The panel is parented to the main camera, scaled from 0 to 1 over 0.5 s
				// with easeOutBack, held for 3 s, and shrunk over 0.5 s. Panel is destroyed 0.1 s
				// after a final 0.5 s wait.
				GameObject REWARD = (GameObject)Instantiate(Resources.Load("Prefabs/Tutorial/Reward_Panel", typeof(GameObject)));
				REWARD.name = "TutorialRewardPanel";
				REWARD.transform.parent = Camera.main.transform;
				REWARD.transform.localScale = new Vector3(0, 0, 0);
				REWARD.transform.localPosition = new Vector3(0, -50, -1);
				iTween.ScaleTo(REWARD, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "islocal", true));

				yield return new WaitForSeconds(3);
				iTween.ScaleTo(REWARD, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 0.5f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
				yield return new WaitForSeconds(0.5f);
				GameLogUtility.Log_Tutorial("End Spot Guide");
				Destroy(Panel, 0.1f);
			}
		}
		else if (tutorialNumber == "014") {
			GameLogUtility.Log_Tutorial("Start Spot Guide Step "+ Step);
			if (Step == 0) {
				SetColliderSize("UI_Root/Camera/Anchor/Home_Panel/Left_Anchor/Left_Panel/Town_Shop_Button", new Vector3(200, 200, 0));
				SetSpotGuidePosition("UI_Root/Camera/Anchor/Home_Panel/Left_Anchor/Left_Panel/Town_Shop_Button");
				yield return StartCoroutine(CheckClick());

				SetGlobalPositionAndAlphaPanel(new Vector3(-5, 8.5f, -1f), 0.01f);
				yield return new WaitForSeconds(1f);
				// Same unlock sequence as tutorial "008" but for the Blacksmith button's lock.
				TweenAlpha.Begin(GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Town_Shop_Panel/Blacksmith_Button/Lock"), 1f, 0f);
				GameObject Unlock_Effect = Instantiate(Resources.Load("Prefabs/Effect/Home/Unlock_Home_Button", typeof(GameObject))) as GameObject;
				Unlock_Effect.transform.position = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Town_Shop_Panel/Blacksmith_Button/Lock").transform.position;
				yield return new WaitForSeconds(1.5f);

				gameObject.transform.localScale = new Vector3(2f, 2f, 1f);
				SetSpotGuidePosition("UI_Root/Camera/Anchor/Home_Panel/Town_Shop_Panel/Blacksmith_Button");
				yield return StartCoroutine(CheckClick());
				SetGlobalPositionAndAlphaPanel(Vector3.zero, 0f);
				Step += 1;
			}
			else if (Step == 1) {
				SetGlobalPositionAndAlphaPanel(new Vector3(0, 2, -1), 0.01f);

				// The recipe id is chosen by job. For any other job it stays "0" and is still
				// passed to SwapItemToFirstObject.
				string findItemId = "0";
				CharacterManager characterManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
				if (characterManager.GetCurrentPlayerCharacter()._job == "warrior") {
					findItemId = "5000100";
				}
				else if (characterManager.GetCurrentPlayerCharacter()._job == "mage") {
					findItemId = "5000200";
				}
				else if (characterManager.GetCurrentPlayerCharacter()._job == "ranger") {
					findItemId = "5000300";
				}
				else if (characterManager.GetCurrentPlayerCharacter()._job == "thief") {
					findItemId = "5000400";
				}

				Craft_Controller craftController = GameObject.Find("CraftFunction").GetComponent<Craft_Controller>();
				Transform itemList = GameObject.Find("UI Root/Camera/Item_Panel/ItemList").transform;
				yield return new WaitUntil(() => craftController.Get_FinishUpdateItemInList());
				yield return new WaitForSeconds(0.5f);
				craftController.SwapItemToFirstObject(findItemId);
				yield return new WaitUntil(() => craftController.Get_FinishUpdateItemInList());

				// Waits until ItemList's local x is exactly 200 before the first entry is locked
				// against dragging and enlarged to 500 by 200.
				yield return new WaitUntil(() => itemList.localPosition.x == 200f);

				GameObject firstObject = craftController.Get_SelectObjectInList(0);
				UIDragScrollView dragObj = firstObject.GetComponent<UIDragScrollView>();
				dragObj.enabled = false;
				Transform itemSprite = firstObject.transform.Find("ItemSprite");

				SetColliderSize(itemSprite.parent.gameObject, new Vector3(500, 200, 0));
				gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
				GameObject secondObject = craftController.Get_SelectObjectInList(1);
				if (secondObject != null) {
					SetColliderSize(secondObject.gameObject, new Vector3(0, 0, 0));
				}
				SetOnClickToButton(itemSprite.parent.gameObject);
				SetSpotGuidePosition(itemSprite.position);
				yield return StartCoroutine(CheckClick());

				// The detail panel is found before the OK prompt and closed in code afterwards.
				ItemDetail_Setting itemPanel = GameObject.Find("UI Root/Camera/Inventory_Equipment_Detail_Panel").GetComponent<ItemDetail_Setting>();

				SetColliderSize("UI Root/Camera/Inventory_Equipment_Detail_Panel/Button_OK", new Vector3(200, 200, 0));
				SetSpotGuidePosition("UI Root/Camera/Inventory_Equipment_Detail_Panel/Button_OK");
				yield return StartCoroutine(CheckClick());

				itemPanel.ClosePanel();
				Step += 1;
			}
			else if (Step == 2) {
				SetGlobalPositionAndAlphaPanel(new Vector3(5, 8, -1f), 0.01f);
				// After a 6 s wait, the popup message is spotlit through the two-argument
				// overload, so it is hooked, with offset (0.3, -0.3).
				yield return new WaitForSeconds(6f);
				SetSpotGuidePosition("Camera_BlackSmith/Camera/UI Root/Pop_Up_Message", new Vector3(0.3f, -0.3f, 0));
				Hole.transform.localScale = new Vector3(2, 2, 1);
				Finger.transform.localScale = new Vector3(1f, 1f, 1f);
				// Hole is made fully transparent at once with a zero-length tween, and set back to
				// 0.75 after the click.
				TweenAlpha.Begin(Hole, 0f, 0f);
				yield return StartCoroutine(CheckClick());
				TweenAlpha.Begin(Hole, 0f, 0.75f);
				SetGlobalPositionAndAlphaPanel(new Vector3(0, 2, -1), 0.01f);
				yield return new WaitForSeconds(0.3f);
				// A 0.3 s pause at 0.01 alpha precedes the fully hidden state used during the
				// slide.
				SetGlobalPositionAndAlphaPanel(new Vector3(0, 2, -1), 0f);

				Tutorial_Slide_Controller SLIDE = CreateSlideShow("TU_Blacksmith", "UI Root/Camera");
				yield return new WaitUntil(() => SLIDE.isFinishSlide == true);

				Hole.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
				Finger.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
				SetColliderSize("UI Root/Camera/Right_Panel/Button_BACK", new Vector3(200, 200, 0f));
				SetSpotGuidePosition("UI Root/Camera/Right_Panel/Button_BACK");
				yield return StartCoroutine(CheckClick());
				GameLogUtility.Log_Tutorial("End Spot Guide");
				Destroy(Panel, 0.1f);
			}
		}
		else if (tutorialNumber == "015") {
			GameLogUtility.Log_Tutorial("Start Spot Guide Step " + Step);
			if (Step == 0) {
				Hole.transform.localScale = new Vector3(1, 0.4f, 1);
				SetColliderSize("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Bot_Panel/Button_Status", new Vector3(200, 200, 0));
				SetSpotGuidePosition("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Bot_Panel/Button_Status", new Vector3(-0.1f, 0.02f, 0f));
				yield return StartCoroutine(CheckClick());
				yield return new WaitUntil(() => GameSceneUtility.GetCurrentSceneName() == "Status");
				SetGlobalPositionAndAlphaPanel(Vector3.zero, 0.01f);
				yield return new WaitForSeconds(0.5f);

				// Open Inventory Panel
				SetSpotGuidePosition("UI Root/Camera/Left_UI_Panel/Inventory_Button", new Vector3(0.2f, 0f, 0f));
				gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
				Hole.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
				yield return StartCoroutine(CheckClick());
				SetGlobalPositionAndAlphaPanel(Vector3.zero, 0f);
				Tutorial_Slide_Controller SLIDE = CreateSlideShow("TU_Equipment", "UI Root/Camera");
				yield return new WaitUntil(() => SLIDE.isFinishSlide == true);

				// The equipment id comes from the job. Unlike tutorial "006", there is no
				// inventory check here: the swap result alone decides between the prompt and
				// Set_FinishEquipItem(true).
				string findItemId = string.Empty;
				CharacterManager characterManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
				if (characterManager.GetCurrentPlayerCharacter()._job == "warrior") {
					findItemId = "1300100";
				}
				else if (characterManager.GetCurrentPlayerCharacter()._job == "mage") {
					findItemId = "1300200";
				}
				else if (characterManager.GetCurrentPlayerCharacter()._job == "ranger") {
					findItemId = "1300300";
				}
				else if (characterManager.GetCurrentPlayerCharacter()._job == "thief") {
					findItemId = "1300400";
				}

				All_Inventory_Controller inventoryController = GameObject.Find("UI Root/Camera/All_Inventory").GetComponent<All_Inventory_Controller>();
				yield return new WaitUntil(() => inventoryController.Get_FinishUpdateItemInList());
				yield return new WaitForSeconds(0.5f);
				bool result = inventoryController.SwapItemToFirstObject(findItemId);
				GameObject firstItem = inventoryController.Get_FirstInventoryObject();
				if (result == true) {
					yield return new WaitUntil(() => inventoryController.Get_FinishUpdateItemInList());
					SetColliderSize(firstItem, new Vector3(400, 400, 0));
					gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
					SetOnClickToButton(firstItem);
					SetSpotGuidePosition(firstItem.transform.position);
					yield return StartCoroutine(CheckClick());

					Transform equipmentDetailPanel = GameObject.Find("UI Root/Camera/All_Inventory/Inventory_Equipment_Detail_Panel").transform;
					yield return new WaitUntil(() => equipmentDetailPanel.localPosition.x == 250f);

					SetColliderSize("UI Root/Camera/All_Inventory/Inventory_Equipment_Detail_Panel/Button_OK", new Vector3(200, 200, 0));
					SetSpotGuidePosition("UI Root/Camera/All_Inventory/Inventory_Equipment_Detail_Panel/Button_OK");
					yield return StartCoroutine(CheckClick());
				}
				else {
					InventorySystem_Service InventorySystemService = GameObject.Find("Game_Service_Manager").GetComponentInChildren<InventorySystem_Service>();
					InventorySystemService.Set_FinishEquipItem(true);
				}

				Step += 1;
			}
			else if (Step == 1) {
				SetColliderSize("UI Root/Camera/Left_UI_Panel/Button_BACK", new Vector3(200, 200, 0f));
				SetSpotGuidePosition("UI Root/Camera/Left_UI_Panel/Button_BACK");
				yield return StartCoroutine(CheckClick());
				GameLogUtility.Log_Tutorial("End Spot Guide");
				Destroy(Panel, 0.1f);
				
			}
		}
		else if (tutorialNumber == "016") {
			GameLogUtility.Log_Tutorial("Start Spot Guide Step " + Step);
			if (Step == 0) {
				// Result-only tutorial. It waits for the win and isCanUpdateTutorial, and then for
				// result step 2 and the Home button.
				yield return StartCoroutine(WaitToFinishStage_Part1(false));
				yield return StartCoroutine(WaitToFinishStage_Part1Extra());
				Step += 1;
			}
			else if (Step == 1) {
				yield return StartCoroutine(WaitToFinishStage_Part2());
				yield return StartCoroutine(WaitToFinishStage_Part3());
				GameLogUtility.Log_Tutorial("End Spot Guide");
				Destroy(Panel, 0.1f);
			}
		}
		else if (tutorialNumber == "017") {
			GameLogUtility.Log_Tutorial("Start Spot Guide Step " + Step);
			if(Step == 0) {
				GameObject REWARD = (GameObject)Instantiate(Resources.Load("Prefabs/Tutorial/Reward_Panel02", typeof(GameObject)));
				REWARD.name = "TutorialRewardPanel";
				REWARD.transform.parent = Camera.main.transform;
				REWARD.transform.localScale = new Vector3(0, 0, 0);
				REWARD.transform.localPosition = new Vector3(0, -50, -1);
				
				iTween.ScaleTo(REWARD, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "islocal", true));

				yield return new WaitForSeconds(3);
				iTween.ScaleTo(REWARD, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 0.5f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
				yield return new WaitForSeconds(0.5f);
				GameLogUtility.Log_Tutorial("End Spot Guide");
				Destroy(Panel, 0.1f);
			}
		}
		else if (tutorialNumber == "018") { // Unlock Offering
			GameLogUtility.Log_Tutorial("Start Spot Guide Step " + Step);

			if (Step == 0) {
				// The Offering lock is found under "Home_Panel/..." without the UI_Root prefix
				// used by the collider and spot calls below.
				SetGlobalPositionAndAlphaPanel(new Vector3(-5, 8.5f, -1f), 0.01f);
				TweenAlpha.Begin(GameObject.Find("Home_Panel/Left_Anchor/Top_Panel/Offering_Shop_Button/Lock"), 1f, 0f);
				GameObject Unlock_Effect = Instantiate(Resources.Load("Prefabs/Effect/Home/Unlock_Home_Button", typeof(GameObject))) as GameObject;
				Unlock_Effect.transform.position = GameObject.Find("Home_Panel/Left_Anchor/Top_Panel/Offering_Shop_Button/Lock").transform.position;
				yield return new WaitForSeconds(2f);

				SetColliderSize("UI_Root/Camera/Anchor/Home_Panel/Left_Anchor/Top_Panel/Offering_Shop_Button", new Vector3(200, 200, 0));
				SetSpotGuidePosition("UI_Root/Camera/Anchor/Home_Panel/Left_Anchor/Top_Panel/Offering_Shop_Button");
				yield return StartCoroutine(CheckClick());
				SetGlobalPositionAndAlphaPanel(Vector3.zero, 0f);
				Step += 1;
			}
			else if (Step == 1) {
				// Pass-through branch: it does nothing but advance Step.
				Step += 1;
			}
			else if (Step == 2) {
				ShowOfferingStoneAmount offeringAmount = GameObject.Find("UI Root/Camera/UI_Panel/Offering_Shop/Spirit_Offering_Button").GetComponent<ShowOfferingStoneAmount>();
				CharacterManager characterManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
				// The amount shown is one more than the count held. No stone yields "1", and an
				// _amount of "3" yields "4".
				InventoryItem spriteStone = characterManager.GetCurrentPlayerCharacter()._inventoryItemList.Find(x => x._item_id.Equals("8008400"));
				if (spriteStone == null) {
					offeringAmount.SetValueWithAmount("1");
				}
				else {
					offeringAmount.SetValueWithAmount((int.Parse(spriteStone._amount) + 1).ToString());
				}

				Offering_Stone offering = GameObject.Find("UI Root/Camera/UI_Panel/Offering_Shop/Spirit_Offering_Button").GetComponent<Offering_Stone>();
				// Type is set to Tutorial_Offering only for the guided click and switched to
				// Single_Spirit_Offering afterwards.
				offering.Type = Offering_Stone.OfferingType.Tutorial_Offering;
				Transform offeringPanel = GameObject.Find("UI Root/Camera/UI_Panel/Offering_Shop").transform;
				// Waits until Offering_Shop's local y is exactly 0. The offering button then gets
				// an 800 by 400 collider.
				yield return new WaitUntil(() => offeringPanel.localPosition.y == 0f);
				Hole.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
				SetColliderSize("UI Root/Camera/UI_Panel/Offering_Shop/Spirit_Offering_Button", new Vector3(800, 400, 0));
				SetSpotGuidePosition("UI Root/Camera/UI_Panel/Offering_Shop/Spirit_Offering_Button");
				yield return StartCoroutine(CheckClick());
				offering.Type = Offering_Stone.OfferingType.Single_Spirit_Offering;
				Step += 1;
			}
			else if (Step == 3) {
				// After 6 s, Tap_Continue is spotlit. The guide then moves to (0, 2, -1) and the
				// back button is prompted.
				yield return new WaitForSeconds(6f);
				SetSpotGuidePosition("Offering_Root/Camera_Offering/Tap_Continue");
				yield return StartCoroutine(CheckClick());
				SetGlobalPositionAndAlphaPanel(new Vector3(0, 2, -1), 0.01f);
				yield return new WaitForSeconds(0.2f);
				Hole.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
				SetColliderSize("UI Root/Camera/UI_Panel/Top_Panel/Button_BACK", new Vector3(200, 200, 0f));
				SetSpotGuidePosition("UI Root/Camera/UI_Panel/Top_Panel/Button_BACK");
				yield return StartCoroutine(CheckClick());
				GameLogUtility.Log_Tutorial("End Spot Guide");
				Destroy(Panel, 0.1f);
			}
		}
		else if(tutorialNumber == "019") { // Unlock Equiped
			GameLogUtility.Log_Tutorial("Start Spot Guide Step " + Step);
			if (Step == 0) {
				// Go To Status
				Hole.transform.localScale = new Vector3(1, 0.4f, 1);
				SetColliderSize("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Bot_Panel/Button_Status", new Vector3(200, 200, 0));
				SetSpotGuidePosition("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Bot_Panel/Button_Status", new Vector3(-0.1f, 0.02f, 0f));
				yield return StartCoroutine(CheckClick());
				yield return new WaitUntil(() => GameSceneUtility.GetCurrentSceneName() == "Status");
				SetGlobalPositionAndAlphaPanel(Vector3.zero, 0.01f);
				yield return new WaitForSeconds(0.5f);

				// Open Inventory Panel
				SetSpotGuidePosition("UI Root/Camera/Left_UI_Panel/Inventory_Button", new Vector3(0.2f, 0f, 0f));
				gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
				Hole.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
				yield return StartCoroutine(CheckClick());
				SetGlobalPositionAndAlphaPanel(Vector3.zero, 0f);
				Tutorial_Slide_Controller SLIDE = CreateSlideShow("TU_InsertAbilitySphere", "UI Root/Camera");
				yield return new WaitUntil(() => SLIDE.isFinishSlide == true);

				string sphereId = "7000201";
				CharacterManager characterManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
				InventoryManager inventoryManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<InventoryManager>();
				InventoryItem weaponInvItem = characterManager.Get_EquipmentInvItemofCurrentCharacter("weapon");
				// The result starts at "fail". It takes canEquipSphere's answer only when a weapon
				// is equipped and the sphere item is in the inventory.
				string canEquipSphereResult = "fail";
				if (weaponInvItem != null) {
					InventoryItem findConsistModelby_slot_idisEquipment = characterManager.GetCurrentPlayerCharacter()._inventoryItemList.Find(x => x._item_id == sphereId);
					if (findConsistModelby_slot_idisEquipment != null) {
						canEquipSphereResult = inventoryManager.canEquipSphere(weaponInvItem._slot_id, findConsistModelby_slot_idisEquipment._slot_id);
					}
					else {
						canEquipSphereResult = "fail";
					}
				}
				if (canEquipSphereResult == "success") {
					gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
					SetSpotGuidePosition("UI Root/Camera/Top_UI_Panel/Inventory_Button/Button_Sphere");
					yield return StartCoroutine(CheckClick());

					All_Inventory_Controller inventoryController = GameObject.Find("UI Root/Camera/All_Inventory").GetComponent<All_Inventory_Controller>();
					yield return new WaitUntil(() => inventoryController.Get_FinishUpdateItemInList());
					yield return new WaitForSeconds(0.5f);
					bool result = inventoryController.SwapItemToFirstObject(sphereId);
					GameObject firstItem = inventoryController.Get_FirstInventoryObject();
					if (result == true) {
						yield return new WaitUntil(() => inventoryController.Get_FinishUpdateItemInList());
						gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
						// The weapon slot is clicked first, then the swapped sphere entry, then
						// the detail panel's OK.
						SetSpotGuidePosition("UI Root/Camera/All_Inventory/Character_Equipment_Panel/Weapon_Slot0/EquipmentSlot");
						yield return StartCoroutine(CheckClick());

						SetColliderSize(firstItem, new Vector3(400, 400, 0));
						gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
						SetOnClickToButton(firstItem);
						SetSpotGuidePosition(firstItem.transform.position);
						yield return StartCoroutine(CheckClick());

						Transform equipmentDetailPanel = GameObject.Find("UI Root/Camera/All_Inventory/Inventory_Equipment_Detail_Panel").transform;
						yield return new WaitUntil(() => equipmentDetailPanel.localPosition.x == 250f);

						SetColliderSize("UI Root/Camera/All_Inventory/Inventory_Equipment_Detail_Panel/Button_OK", new Vector3(200, 200, 0));
						SetSpotGuidePosition("UI Root/Camera/All_Inventory/Inventory_Equipment_Detail_Panel/Button_OK");
						yield return StartCoroutine(CheckClick());
						Step += 1;
					}
					else {
						InventorySystem_Service InventorySystemService = GameObject.Find("Game_Service_Manager").GetComponentInChildren<InventorySystem_Service>();
						InventorySystemService.Set_FinishEquipShere(true);
						// Adding 2 skips step 1, the close-detail prompt, which only follows a
						// guided equip, and goes straight to the back button.
						Step += 2;
					}
				}
				else {
					InventorySystem_Service InventorySystemService = GameObject.Find("Game_Service_Manager").GetComponentInChildren<InventorySystem_Service>();
					InventorySystemService.Set_FinishEquipShere(true);
					Step += 2;
				}
			}
			else if(Step == 1) {
				SetColliderSize("UI Root/Camera/All_Inventory/Character_Equipment_Detail_Panel/Close_Button", new Vector3(200, 200, 0));
				SetSpotGuidePosition("UI Root/Camera/All_Inventory/Character_Equipment_Detail_Panel/Close_Button");
				yield return StartCoroutine(CheckClick());
				Step += 1;
			}
			else if (Step == 2) {
				SetColliderSize("UI Root/Camera/Left_UI_Panel/Button_BACK", new Vector3(200, 200, 0f));
				SetSpotGuidePosition("UI Root/Camera/Left_UI_Panel/Button_BACK");
				yield return StartCoroutine(CheckClick());
				GameLogUtility.Log_Tutorial("End Spot Guide");
				Destroy(Panel, 0.1f);
			}
		}
		else if (tutorialNumber == "020") { // Unlock Shop IAP
			// Unlike most tutorials, neither branch here logs its start. Step 0 only plays the
			// costume shop unlock animation.
			if (Step == 0) {
				SetGlobalPositionAndAlphaPanel(new Vector3(-5, 8.5f, -1f), 0.01f);
				TweenAlpha.Begin(GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Left_Anchor/Top_Panel/Costume_Shop_Button/Lock"), 1f, 0f);
				GameObject Unlock_Effect = Instantiate(Resources.Load("Prefabs/Effect/Home/Unlock_Home_Button", typeof(GameObject))) as GameObject;
				Unlock_Effect.transform.position = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Left_Anchor/Top_Panel/Costume_Shop_Button/Lock").transform.position;
				yield return new WaitForSeconds(2f);
				Step += 1;
			}
			else if (Step == 1) {
				// BannerShopButton is enlarged to 200 by 200 and guided, and Panel is removed
				// after the click.
				SetColliderSize("UI_Root/Camera/Anchor/Home_Panel/Left_Anchor/Left_Panel/ItemPackIcon/BannerShopButton", new Vector3(200, 200, 0));
				SetSpotGuidePosition("UI_Root/Camera/Anchor/Home_Panel/Left_Anchor/Left_Panel/ItemPackIcon/BannerShopButton");
				yield return StartCoroutine(CheckClick());
				GameLogUtility.Log_Tutorial("End Spot Guide");
				Destroy(Panel, 0.1f);
			}
		}
		else if (tutorialNumber == "021") {
			GameLogUtility.Log_Tutorial("Start Spot Guide Step " + Step);
			if (Step == 0) {
				yield return StartCoroutine(WaitToFinishStage_Part1(false));
				yield return StartCoroutine(WaitToFinishStage_Part1Extra());
				Step += 1;
			}
			else if (Step == 1) {
				yield return StartCoroutine(WaitToFinishStage_Part2());
				yield return StartCoroutine(WaitToFinishStage_Part3());
				GameLogUtility.Log_Tutorial("End Spot Guide");
				Destroy(Panel, 0.1f);
			}
		}
		else if (tutorialNumber == "022") {
			
			GameLogUtility.Log_Tutorial("Start Spot Guide Step " + Step);

			if (Step == 0) {
				GameObject REWARD = (GameObject)Instantiate(Resources.Load("Prefabs/Tutorial/Reward_Panel03", typeof(GameObject)));
				REWARD.name = "TutorialRewardPanel";
				REWARD.transform.parent = Camera.main.transform;
				REWARD.transform.localScale = new Vector3(0, 0, 0);
				REWARD.transform.localPosition = new Vector3(0, -50, -1);
				
				iTween.ScaleTo(REWARD, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "islocal", true));

				yield return new WaitForSeconds(3);
				iTween.ScaleTo(REWARD, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 0.5f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
				yield return new WaitForSeconds(0.5f);
				GameLogUtility.Log_Tutorial("End Spot Guide");
				Destroy(Panel, 0.1f);
			}
		}
		else if (tutorialNumber == "023") {
			if(Step == 0) {
				SetColliderSize("UI_Root/Camera/Anchor/Home_Panel/Left_Anchor/Left_Panel/Town_Shop_Button", new Vector3(200, 200, 0));
				SetSpotGuidePosition("UI_Root/Camera/Anchor/Home_Panel/Left_Anchor/Left_Panel/Town_Shop_Button");
				yield return StartCoroutine(CheckClick());

				SetGlobalPositionAndAlphaPanel(new Vector3(-5, 8.5f, -1f), 0.01f);
				yield return new WaitForSeconds(0.5f);

				gameObject.transform.localScale = new Vector3(2f, 2f, 1f);
				SetSpotGuidePosition("UI_Root/Camera/Anchor/Home_Panel/Town_Shop_Panel/Blacksmith_Button");
				yield return StartCoroutine(CheckClick());
				SetGlobalPositionAndAlphaPanel(Vector3.zero, 0f);
				Step += 1;
			}
			else if (Step == 1) {
				SetGlobalPositionAndAlphaPanel(new Vector3(0, 2, -1), 0.01f);
				gameObject.transform.localScale = new Vector3(1f, 1f, 1f);

				SetSpotGuidePosition("UI Root/Camera/UI_Panel/Shop_Mode");
				yield return StartCoroutine(CheckClick());
				// Shop_Mode is shrunk to zero once it has been clicked.
				SetColliderSize("UI Root/Camera/UI_Panel/Shop_Mode", Vector3.zero);

				// Try To Refine

				SetGlobalPositionAndAlphaPanel(new Vector3(0, 2, -1), 0f);
				Tutorial_Slide_Controller SLIDE = CreateSlideShow("TU_Refine", "UI Root/Camera");
				yield return new WaitUntil(() => SLIDE.isFinishSlide == true);
				Step += 1;

			}
			else if (Step == 2) {
				Hole.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
				Finger.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
				SetColliderSize("UI Root/Camera/Right_Panel/Button_BACK", new Vector3(200, 200, 0f));
				SetSpotGuidePosition("UI Root/Camera/Right_Panel/Button_BACK");
				yield return StartCoroutine(CheckClick());
				GameLogUtility.Log_Tutorial("End Spot Guide");
				Destroy(Panel, 0.1f);

			}
		}
		else if (tutorialNumber == "024") {
			if (Step == 0) {
				yield return new WaitUntil(() => GameSceneUtility.GetCurrentSceneName() == "Dungeon");
				// Only Walkway(2,-1) is waited on. Walkway(0,-4) is found straight afterwards and
				// gets the same "stop" condition and halt marker.
				yield return new WaitUntil(() => GameObject.Find("Walkway(2,-1)") != null);
				Dungeon_FloorAndEvent currentFloor1 = GameObject.Find("Walkway(2,-1)").GetComponent<Dungeon_FloorAndEvent>();
				currentFloor1.eventCondition = "stop";
				AddHaltToFloor("Walkway(2,-1)");

				Dungeon_FloorAndEvent currentFloor2 = GameObject.Find("Walkway(0,-4)").GetComponent<Dungeon_FloorAndEvent>();
				currentFloor2.eventCondition = "stop";
				AddHaltToFloor("Walkway(0,-4)");
				Step += 1;
			}
			else if(Step == 1) {
				UIPanel msgbox = GameObject.Find("Dungeon_PopUp_Panel").GetComponent<UIPanel>();

				// Same popup wait and sorting-layer change as tutorial "007", but followed by the
				// TU_Fishing slide.
				yield return new WaitUntil(() => msgbox.transform.localScale.y == 1.125f && msgbox.transform.localPosition.y == 0);
				SetGlobalPositionAndAlphaPanel(Vector3.zero, 0f);

				Tutorial_Slide_Controller SLIDE = CreateSlideShow("TU_Fishing", "UI/Camera");
				yield return new WaitUntil(() => SLIDE.isFinishSlide == true);
				yield return new WaitForSeconds(0.2f);

				msgbox.sortingLayerName = "Tutorial";
				Transform msgboxOkButton = msgbox.transform.Find("Button_OK").transform;
				SetColliderSize(msgboxOkButton.gameObject, new Vector3(400, 400, 0f));
				SetOnClickToButton(msgboxOkButton.gameObject);
				SetSpotGuidePosition(msgboxOkButton.position);
				yield return StartCoroutine(CheckClick());
				SetGlobalPositionAndAlphaPanel(Vector3.zero, 0f);
				Step += 1;
			}
			else if (Step == 2) { // Show Battle Result and See Reward
				yield return StartCoroutine(WaitToFinishStage_Part1(false));
				yield return StartCoroutine(WaitToFinishStage_Part1Extra());
				Step += 1;
			}
			else if (Step == 3) {
				yield return StartCoroutine(WaitToFinishStage_Part2());
				yield return StartCoroutine(WaitToFinishStage_Part3());
				GameLogUtility.Log_Tutorial("End Spot Guide");
				Destroy(Panel, 0.1f);
			}
		}
		else if (tutorialNumber == "025") {
			if (Step == 0) {
				GameObject REWARD = (GameObject)Instantiate(Resources.Load("Prefabs/Tutorial/Reward_Panel04", typeof(GameObject)));
				REWARD.name = "TutorialRewardPanel";
				REWARD.transform.parent = Camera.main.transform;
				REWARD.transform.localScale = new Vector3(0, 0, 0);
				REWARD.transform.localPosition = new Vector3(0, -50, -1);

				iTween.ScaleTo(REWARD, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "islocal", true));

				yield return new WaitForSeconds(3);
				iTween.ScaleTo(REWARD, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 0.5f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
				yield return new WaitForSeconds(0.5f);
				GameLogUtility.Log_Tutorial("End Spot Guide");
				Destroy(Panel, 0.1f);
			}
		}
		else if (tutorialNumber == "026") {
			if (Step == 0) {
				SetColliderSize("UI_Root/Camera/Anchor/Home_Panel/Left_Anchor/Left_Panel/Town_Shop_Button", new Vector3(200, 200, 0));
				SetSpotGuidePosition("UI_Root/Camera/Anchor/Home_Panel/Left_Anchor/Left_Panel/Town_Shop_Button");
				yield return StartCoroutine(CheckClick());

				SetGlobalPositionAndAlphaPanel(new Vector3(-5, 8.5f, -1f), 0.01f);
				yield return new WaitForSeconds(1f);
				TweenAlpha.Begin(GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Town_Shop_Panel/Alchemy_Button/Lock"), 1f, 0f);
				GameObject Unlock_Effect = Instantiate(Resources.Load("Prefabs/Effect/Home/Unlock_Home_Button", typeof(GameObject))) as GameObject;
				Unlock_Effect.transform.position = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Town_Shop_Panel/Alchemy_Button/Lock").transform.position;
				yield return new WaitForSeconds(1.5f);

				gameObject.transform.localScale = new Vector3(2f, 2f, 1f);
				SetSpotGuidePosition("UI_Root/Camera/Anchor/Home_Panel/Town_Shop_Panel/Alchemy_Button");
				yield return StartCoroutine(CheckClick());
				SetGlobalPositionAndAlphaPanel(Vector3.zero, 0f);
				Step += 1;
			}
			else if(Step == 1) {
				SetGlobalPositionAndAlphaPanel(new Vector3(0, 2, -1), 0.01f);

				Alchemy_Controller alchemyController = GameObject.Find("AlchemyFunction").GetComponent<Alchemy_Controller>();
				Transform itemList = GameObject.Find("UI Root/Camera/Item_Panel/ItemList").transform;

				string findItemId = "6319500";
				string type = "food_restoration";
				// Waits on Get_FinsihUpdateCraftInList, swaps the craft entry for this id and type
				// "food_restoration", and waits again before reading the list.
				yield return new WaitUntil(() => alchemyController.Get_FinsihUpdateCraftInList() == true);
				yield return new WaitForSeconds(0.5f);
				alchemyController.SwapCraftToFirstObject(findItemId, type);
				yield return new WaitUntil(() => alchemyController.Get_FinsihUpdateCraftInList() == true);

				yield return new WaitUntil(() => itemList.localPosition.x == 200f);

				GameObject firstObject = alchemyController.Get_SelectObjectInList(0);
				UIDragScrollView dragObj = firstObject.GetComponent<UIDragScrollView>();
				dragObj.enabled = false;
				Transform itemSprite = firstObject.transform.Find("ItemSprite");
				SetColliderSize(itemSprite.parent.gameObject, new Vector3(500, 200, 0));
				this.gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
				GameObject secondObject = alchemyController.Get_SelectObjectInList(1);
				if (secondObject != null) {
					SetColliderSize(secondObject.gameObject, new Vector3(0, 0, 0));
				}
				SetOnClickToButton(itemSprite.parent.gameObject);
				SetSpotGuidePosition(itemSprite.position);
				// The list's update flag is cleared before the click prompt.
				alchemyController.Set_FinishUpdateItemInList(false);
				yield return StartCoroutine(CheckClick());

				SetGlobalPositionAndAlphaPanel(new Vector3(0, 2, -1), 0.01f);
				ItemDetail_Setting itemPanel = GameObject.Find("UI Root/Camera/Inventory_Misc_Detail_Panel").GetComponent<ItemDetail_Setting>();
				// Waits until the detail panel's local x is exactly 200, then restores the guide's
				// scale for its OK button.
				yield return new WaitUntil(() => itemPanel.transform.localPosition.x == 200f);
				this.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
				SetColliderSize("UI Root/Camera/Inventory_Misc_Detail_Panel/Button_OK", new Vector3(200f, 200f, 0f));
				SetSpotGuidePosition("UI Root/Camera/Inventory_Misc_Detail_Panel/Button_OK");
				yield return StartCoroutine(CheckClick());

				itemPanel.ClosePanel();
				Step += 1;
			}
			else if (Step == 2) {
				SetGlobalPositionAndAlphaPanel(new Vector3(5, 8, -1f), 0.01f);
				yield return new WaitForSeconds(6f);
				// Same popup prompt and slide pattern as tutorial "014" step 2, but on the alchemy
				// popup path.
				SetSpotGuidePosition("Camera_Alchemy/2DCamera/UI Root/Pop_Up_Message", new Vector3(0.3f, -0.3f, 0));
				Hole.transform.localScale = new Vector3(2f, 2f, 1f);
				Finger.transform.localScale = new Vector3(1f, 1f, 1f);
				TweenAlpha.Begin(Hole, 0f, 0f);
				yield return StartCoroutine(CheckClick());
				TweenAlpha.Begin(Hole, 0f, 0.75f);
				SetGlobalPositionAndAlphaPanel(new Vector3(0, 2, -1), 0.01f);
				yield return new WaitForSeconds(0.3f);
				SetGlobalPositionAndAlphaPanel(new Vector3(0, 2, -1), 0f);
				Tutorial_Slide_Controller SLIDE = CreateSlideShow("TU_Cook", "UI Root/Camera");
				yield return new WaitUntil(() => SLIDE.isFinishSlide == true);

				Hole.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
				Finger.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
				SetColliderSize("UI Root/Camera/UI_Panel/Right_Panel/Button_BACK", new Vector3(200f, 200f, 0f));
				SetSpotGuidePosition("UI Root/Camera/UI_Panel/Right_Panel/Button_BACK");
				yield return StartCoroutine(CheckClick());
				GameLogUtility.Log_Tutorial("End Spot Guide");
				Destroy(Panel, 0.1f);

			}
		}
		else if (tutorialNumber == "027") {
			GameLogUtility.Log_Tutorial("Start Spot Guide Step " + Step);
			if (Step == 0) {
				yield return StartCoroutine(WaitToFinishStage_Part1(false));
				yield return StartCoroutine(WaitToFinishStage_Part1Extra());
				Step += 1;
			}
			else if (Step == 1) {
				yield return StartCoroutine(WaitToFinishStage_Part2());
				yield return StartCoroutine(WaitToFinishStage_Part3());
				GameLogUtility.Log_Tutorial("End Spot Guide");
				Destroy(Panel, 0.1f);
			}
		}
		else if (tutorialNumber == "028") {
			if (Step == 0) {
				GameObject REWARD = (GameObject)Instantiate(Resources.Load("Prefabs/Tutorial/Reward_Panel05", typeof(GameObject)));
				REWARD.name = "TutorialRewardPanel";
				REWARD.transform.parent = Camera.main.transform;
				REWARD.transform.localScale = new Vector3(0, 0, 0);
				REWARD.transform.localPosition = new Vector3(0, -50, -1);

				iTween.ScaleTo(REWARD, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "islocal", true));

				yield return new WaitForSeconds(3);
				iTween.ScaleTo(REWARD, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 0.5f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
				yield return new WaitForSeconds(0.5f);
				GameLogUtility.Log_Tutorial("End Spot Guide");
				Destroy(Panel, 0.1f);
			}
		}
		else if (tutorialNumber == "029") {
			if(Step == 0) {
				SetColliderSize("UI_Root/Camera/Anchor/Home_Panel/Left_Anchor/Left_Panel/Town_Shop_Button", new Vector3(200, 200, 0));
				SetSpotGuidePosition("UI_Root/Camera/Anchor/Home_Panel/Left_Anchor/Left_Panel/Town_Shop_Button");
				yield return StartCoroutine(CheckClick());

				SetGlobalPositionAndAlphaPanel(new Vector3(-5, 8.5f, -1f), 0.01f);
				yield return new WaitForSeconds(0.5f);

				gameObject.transform.localScale = new Vector3(2f, 2f, 1f);
				SetSpotGuidePosition("UI_Root/Camera/Anchor/Home_Panel/Town_Shop_Panel/Alchemy_Button");
				yield return StartCoroutine(CheckClick());
				SetGlobalPositionAndAlphaPanel(Vector3.zero, 0f);
				Step += 1;
			}
			else if (Step == 1) {
				SetGlobalPositionAndAlphaPanel(new Vector3(0, 2, -1), 0.01f);

				gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
				SetSpotGuidePosition("UI Root/Camera/UI_Panel/Alchemy_MODE");
				yield return StartCoroutine(CheckClick());
				// Alchemy_MODE is shrunk to zero after its click. The sphere item is then swapped
				// to the first slot using type "sphere".
				SetColliderSize("UI Root/Camera/UI_Panel/Alchemy_MODE", Vector3.zero);

				string findItemId = "7000201";
				Alchemy_Controller alchemyController = GameObject.Find("AlchemyFunction").GetComponent<Alchemy_Controller>();
				Transform itemList = GameObject.Find("UI Root/Camera/Item_Panel/ItemList").transform;
				yield return new WaitUntil(() => alchemyController.Get_FinishUpdateItemInList());
				yield return new WaitForSeconds(0.5f);
				alchemyController.SwapItemToFirstObject(findItemId, "sphere");
				yield return new WaitUntil(() => alchemyController.Get_FinishUpdateItemInList());

				yield return new WaitUntil(() => itemList.localPosition.x == 200f);

				GameObject firstObject = alchemyController.Get_SelectObjectInList(0);
				UIDragScrollView dragObj = firstObject.GetComponent<UIDragScrollView>();
				dragObj.enabled = false;
				Transform itemSprite = firstObject.transform.Find("ItemSprite");
				SetColliderSize(itemSprite.parent.gameObject, new Vector3(500, 200, 0));
				gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
				GameObject secondObject = alchemyController.Get_SelectObjectInList(1);
				if (secondObject != null) {
					SetColliderSize(secondObject.gameObject, new Vector3(0, 0, 0));
				}
				SetOnClickToButton(itemSprite.parent.gameObject);
				SetSpotGuidePosition(itemSprite.position);
				yield return StartCoroutine(CheckClick());

				ItemDetail_Setting itemPanel = GameObject.Find("UI Root/Camera/Inventory_Equipment_Detail_Panel").GetComponent<ItemDetail_Setting>();
				SetColliderSize("UI Root/Camera/Inventory_Equipment_Detail_Panel/Button_OK", new Vector3(200, 200, 0));
				SetSpotGuidePosition("UI Root/Camera/Inventory_Equipment_Detail_Panel/Button_OK");
				yield return StartCoroutine(CheckClick());

				itemPanel.ClosePanel();
				Step += 1;
			}
			else if (Step == 2) {
				SetGlobalPositionAndAlphaPanel(new Vector3(5, 8, -1f), 0.01f);
				yield return new WaitForSeconds(6f);
				SetSpotGuidePosition("Camera_Alchemy/2DCamera/UI Root/Pop_Up_Message", new Vector3(0.3f, -0.3f, 0));
				Hole.transform.localScale = new Vector3(2f, 2f, 1f);
				Finger.transform.localScale = new Vector3(1f, 1f, 1f);
				TweenAlpha.Begin(Hole, 0f, 0f);
				yield return StartCoroutine(CheckClick());
				TweenAlpha.Begin(Hole, 0f, 0.75f);
				SetGlobalPositionAndAlphaPanel(new Vector3(0, 2, -1), 0.01f);
				yield return new WaitForSeconds(0.3f);
				SetGlobalPositionAndAlphaPanel(new Vector3(0, 2, -1), 0f);

				Tutorial_Slide_Controller SLIDE = CreateSlideShow("TU_Fusion", "UI Root/Camera");
				yield return new WaitUntil(() => SLIDE.isFinishSlide == true);

				Hole.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
				Finger.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
				SetColliderSize("UI Root/Camera/UI_Panel/Right_Panel/Button_BACK", new Vector3(200f, 200f, 0f));
				SetSpotGuidePosition("UI Root/Camera/UI_Panel/Right_Panel/Button_BACK");
				yield return StartCoroutine(CheckClick());
				GameLogUtility.Log_Tutorial("End Spot Guide");
				Destroy(Panel, 0.1f);
			}
		}
		else if (tutorialNumber == "030") {// Unlock Daily Tasks
			if(Step == 0) {
				yield return new WaitForSeconds(0.5f);
				// The Daily lock fades over 1 s with an unlock effect at its position. After 2 s
				// the TU_Daily slide plays and Panel is removed.
				TweenAlpha.Begin(GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Bot_Panel/Button_Daily/Lock"), 1f, 0f);
				GameObject Unlock_Effect = Instantiate(Resources.Load("Prefabs/Effect/Home/Unlock_Home_Button", typeof(GameObject))) as GameObject;
				Unlock_Effect.transform.position = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Bot_Panel/Button_Daily/Lock").transform.position;
				yield return new WaitForSeconds(2f);
				SetGlobalPositionAndAlphaPanel(new Vector3(-5, 8.5f, -1f), 0f);
				Tutorial_Slide_Controller SLIDE = CreateSlideShow("TU_Daily", "UI_Root/Camera");
				yield return new WaitUntil(() => SLIDE.isFinishSlide == true);
				GameLogUtility.Log_Tutorial("End Spot Guide");
				Destroy(Panel, 0.1f);
			}
		}
		else if (tutorialNumber == "031") { // Unlock Tower
			if (Step == 0) {
				yield return new WaitForSeconds(0.5f);
				TweenAlpha.Begin(GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Bot_Panel/Button_Tower/Lock"), 1f, 0f);
				GameObject Unlock_Effect = Instantiate(Resources.Load("Prefabs/Effect/Home/Unlock_Home_Button", typeof(GameObject))) as GameObject;
				Unlock_Effect.transform.position = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Bot_Panel/Button_Tower/Lock").transform.position;
				yield return new WaitForSeconds(2f);
				SetGlobalPositionAndAlphaPanel(new Vector3(-5, 8.5f, -1f), 0f);
				Tutorial_Slide_Controller SLIDE = CreateSlideShow("TU_Tower", "UI_Root/Camera");
				yield return new WaitUntil(() => SLIDE.isFinishSlide == true);

				// Second unlock sequence, for the Guild button, run after the tower slide. The
				// guild slide is created before the guide is hidden.
				SetGlobalPositionAndAlphaPanel(new Vector3(-5, 8.5f, -1f), 0.01f);
				yield return new WaitForSeconds(1f);
				TweenAlpha.Begin(GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Bot_Panel/Button_Guild/Lock"), 1f, 0f);
				GameObject Unlock_Effect2 = Instantiate(Resources.Load("Prefabs/Effect/Home/Unlock_Home_Button", typeof(GameObject))) as GameObject;
				Unlock_Effect2.transform.position = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Bot_Panel/Button_Guild/Lock").transform.position;
				yield return new WaitForSeconds(2f);
				Tutorial_Slide_Controller SLIDE2 = CreateSlideShow("TU_Guild", "UI_Root/Camera");
				SetGlobalPositionAndAlphaPanel(new Vector3(-5, 8.5f, -1f), 0f);
				yield return new WaitUntil(() => SLIDE2.isFinishSlide == true);
				GameLogUtility.Log_Tutorial("End Spot Guide");
				Destroy(Panel, 0.1f);
			}
		}
		else if (tutorialNumber == "032") { // Unlock PVP
			if (Step == 0) {
				yield return new WaitForSeconds(0.5f);
				TweenAlpha.Begin(GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Bot_Panel/Button_PvP/Lock"), 1f, 0f);
				GameObject Unlock_Effect = Instantiate(Resources.Load("Prefabs/Effect/Home/Unlock_Home_Button", typeof(GameObject))) as GameObject;
				Unlock_Effect.transform.position = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Bot_Panel/Button_PvP/Lock").transform.position;
				yield return new WaitForSeconds(2f);
				SetGlobalPositionAndAlphaPanel(new Vector3(-5, 8.5f, -1f), 0f);
				Tutorial_Slide_Controller SLIDE = CreateSlideShow("TU_PVP", "UI_Root/Camera");
				yield return new WaitUntil(() => SLIDE.isFinishSlide == true);
				GameLogUtility.Log_Tutorial("End Spot Guide");
				Destroy(Panel, 0.1f);
			}
		}
		else if (tutorialNumber == "033") { // Unlock Reforge
			if (Step == 0) {
				// No unlock animation: the Reforge branch only hides the guide and shows one
				// slide.
				SetGlobalPositionAndAlphaPanel(new Vector3(-5, 8.5f, -1f), 0f);
				Tutorial_Slide_Controller SLIDE = CreateSlideShow("TU_Reforge", "UI_Root/Camera");
				yield return new WaitUntil(() => SLIDE.isFinishSlide == true);
				GameLogUtility.Log_Tutorial("End Spot Guide");
				Destroy(Panel, 0.1f);
			}
		}
	}

	//======================================================================== Create Tutorial  ========================================================================//

	//======================================================================== Setting Tutorial  ========================================================================//

	public void PressClick(UIButton currentButton) {
		// Called by the one-shot delegate that SetOnClickToButton adds. Setting the flag releases
		// the pending CheckClick.
		pressClick = true;
	}

	/// <summary>
	/// Polls pressClick every frame with no timeout, so a prompt stays open until the hooked
	/// element is clicked.
	/// </summary>
	IEnumerator CheckClick() {
		yield return new WaitUntil(() => pressClick == true);
	}

	Tutorial_Slide_Controller CreateSlideShow(string slideName, string parentPath) {
		// Loads the prefab from Resources under Prefabs/Tutorial/Slide/, so "TU_Guard" resolves to
		// Prefabs/Tutorial/Slide/TU_Guard.
		GameObject tempObject = (GameObject)Instantiate(Resources.Load("Prefabs/Tutorial/Slide/" + slideName, typeof(GameObject)));
		Tutorial_Slide_Controller tempScript = tempObject.GetComponent<Tutorial_Slide_Controller>();
		// An empty parentPath parents the slide to Camera.main. Any other value parents it to the
		// object found at that path.
		if(parentPath == string.Empty) {
			tempScript.transform.parent = Camera.main.transform;
		}
		else {
			tempScript.transform.parent = GameObject.Find(parentPath).transform;
		}
		// Scale and local position are reset after reparenting, to 1 and (0, 0, -1). The slide
		// then fades to alpha 1 over 0.2 s.
		tempScript.transform.localScale = new Vector3(1f, 1f, 1f);
		tempScript.transform.localPosition = new Vector3(0, 0, -1);
		TweenAlpha.Begin(tempScript.gameObject, 0.2f, 1f);
		return tempScript;
	}

	void SetOnClickToButton(GameObject obj) {
		// Clears the latch before hooking, so a click from an earlier prompt cannot finish the
		// next CheckClick.
		pressClick = false;
		UIButton button = obj.GetComponent<UIButton>();
		// Adds a UIButton if the object lacks one and enables it if it is disabled. Plain objects
		// such as Monster2 or list entries can therefore report clicks.
		if (button == null) {
			button = obj.AddComponent<UIButton>();
		}
		if (button.enabled == false) {
			button.enabled = true;
		}
		EventDelegate tutorialClickEvent = new EventDelegate(() => {
			PressClick(button);
		});
		// With oneShot set, NGUI removes the delegate after it runs, so each hook sets pressClick
		// at most once.
		tutorialClickEvent.oneShot = true;
		EventDelegate.Add(button.onClick, tutorialClickEvent);
	}

	/// <summary>
	/// Path form of the hook. It finds the object by name and passes it on.
	/// </summary>
	void SetOnClickToButton(string path) {
		GameObject tableowner = GameObject.Find(path);
		SetOnClickToButton(tableowner);
	}

	/// <summary>
	/// Places the spot on a named object and hooks it. The special cases are tested in order, and
	/// the Cash_4 test must come first because that path also contains "GO_Button". A Cash_4 button
	/// at (1, 0.5) gets Hole 0.5 and the spot at (0.962, 0.525).
	/// </summary>
	void SetSpotGuidePosition(string path) {
		GameObject tableowner = GameObject.Find(path);
		Vector3 currentpos = tableowner.transform.position;
		if (path.Contains("GO_Button/BG_Pivot/Cash_4")) {
			Hole.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
			currentpos = new Vector3(currentpos.x - 0.038f, currentpos.y + 0.025f, currentpos.z);
		}
		else if (path.Contains("GO_Button")) {
			Hole.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
			currentpos = new Vector3(currentpos.x + 0.081f, currentpos.y - 0.012f, currentpos.z);
		}
		else if (path.Contains("Sphere_Panel/Sphere")) {
			Hole.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
		}
		else if (path.Contains("Sphere_Panel/CurrentCombo") || path.Contains("Sphere_Panel/Combination")) {
			Hole.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		}
		// The spot's z is always -1, whatever the target's depth.
		gameObject.transform.position = new Vector3(currentpos.x, currentpos.y, -1.0f);
		TweenAlpha.Begin(Panel, 0.1f, 1f);
		// Hooking comes last, so pressClick is cleared at the moment the spot appears.
		SetOnClickToButton(tableowner);
	}

	/// <summary>
	/// Moves and shows the spot without hooking anything or clearing pressClick. Callers install a
	/// hook with SetOnClickToButton first.
	/// </summary>
	void SetSpotGuidePosition(Vector3 newPos) {
		gameObject.transform.position = new Vector3(newPos.x, newPos.y, -1.0f);
		TweenAlpha.Begin(Panel, 0.1f, 1f);
	}

	/// <summary>
	/// Adds an offset to the target's world x and y. Combination at (0.3, -0.4) with offset (0.02,
	/// 0.001) puts the spot at (0.32, -0.399, -1). None of the Hole special cases of the string
	/// overload apply here.
	/// </summary>
	void SetSpotGuidePosition(string path, Vector3 newPos, bool addEvent) {
		GameObject tableowner = GameObject.Find(path);
		Vector3 currentpos = tableowner.transform.position;
		gameObject.transform.position = new Vector3(currentpos.x + newPos.x, currentpos.y + newPos.y, -1.0f);
		TweenAlpha.Begin(Panel, 0.1f, 1f);
		if (addEvent) {
			SetOnClickToButton(tableowner);
		}
	}

	/// <summary>
	/// Two-argument form: offset placement that always hooks the target.
	/// </summary>
	void SetSpotGuidePosition(string path, Vector3 newPos) {
		SetSpotGuidePosition(path, newPos, true);
	}

	/// <summary>
	/// Expects a BoxCollider on the object. Callers use 400 by 400 or 200 by 200 to enlarge a
	/// target, and zero to shrink a neighbour so it cannot be hit.
	/// </summary>
	void SetColliderSize(string path, Vector3 size) {
		BoxCollider tableownerbox = GameObject.Find(path).GetComponent<BoxCollider>();
		tableownerbox.size = size;
	}

	void SetColliderSize(GameObject obj, Vector3 size) {
		BoxCollider tableownerbox = obj.GetComponent<BoxCollider>();
		tableownerbox.size = size;
	}

	/// <summary>
	/// Waits 0.1 s of scaled time before asking GameSceneUtility to load the named scene.
	/// </summary>
	IEnumerator ChangeScene(string sceneName) {
		yield return new WaitForSeconds(0.1f);
		GameSceneUtility.LoadScene(sceneName);
	}

	/// <summary>
	/// Marks a dungeon floor with a halt block. The event prefab is instantiated as a child of the
	/// floor's sprite, named "halt(Extra)", reset to identity scale, rotation and position, and
	/// given an EventBlock_Setting of type "halt" without particles.
	/// </summary>
	void AddHaltToFloor(string floorName) {
		UISprite current_event = GameObject.Find(floorName).GetComponent<UISprite>();
		GameObject block_event_prefab = (GameObject)Resources.Load("Prefabs/Create_Dungeon/Event", typeof(GameObject));
		GameObject Element_Halt = Instantiate(block_event_prefab) as GameObject;
		Element_Halt.name = "halt(Extra)";
		Element_Halt.transform.parent = current_event.transform;
		Element_Halt.transform.localScale = new Vector3(1f, 1f, 1f);
		Element_Halt.transform.localEulerAngles = Vector3.zero;
		Element_Halt.transform.localPosition = Vector3.zero;
		EventBlock_Setting Element_Halt_script = Element_Halt.AddComponent<EventBlock_Setting>();
		Element_Halt_script.eventType = "halt";
		Element_Halt_script.isCreateParticle = false;
		// The sprite's atlas is applied later by LoadHalt, which runs as its own coroutine.
		StartCoroutine(LoadHalt(Element_Halt, current_event));
	}

	IEnumerator LoadHalt(GameObject block_event_extra, UISprite currentEvent) {
		// Waits for the dungeon atlas controller to hand over the event atlas through the
		// callback, then sets the "halt" sprite.
		Atlas_Dungeon_Controller atlas_controller = GameObject.Find("DungeonSetting").GetComponent<Atlas_Dungeon_Controller>();
		UISprite block_sprite_extra = block_event_extra.GetComponent<UISprite>();
		yield return StartCoroutine(atlas_controller.SelectEventAtlas(delegate (UIAtlas newAtlas) {
			block_sprite_extra.atlas = newAtlas;
		}));
		block_sprite_extra.spriteName = "halt";
		// Depth is one above the floor sprite, so a floor at depth 5 gets a halt sprite at depth
		// 6, drawn above it.
		block_sprite_extra.depth = currentEvent.depth + 1;
	}

	/// <summary>
	/// Waits for the Battle scene, the player and a win, and optionally continues into the result
	/// wait of Part2.
	/// </summary>
	IEnumerator WaitToFinishStage_Part1(bool withPart2) {
		yield return new WaitUntil(() => GameSceneUtility.GetCurrentSceneName() == "Battle");
		yield return new WaitUntil(() => GameObject.Find("MainCharacter") != null);
		Character_Action player = GameObject.Find("MainCharacter").GetComponent<Character_Action>();

		yield return new WaitUntil(() => player.isWinning == true);
		
		if (withPart2) {
			yield return StartCoroutine(WaitToFinishStage_Part2());
		}
	}

	/// <summary>
	/// Looks up the player without waiting, so it must run after Part1 has seen MainCharacter. It
	/// then waits for isCanUpdateTutorial.
	/// </summary>
	IEnumerator WaitToFinishStage_Part1Extra() {
		Character_Action player = GameObject.Find("MainCharacter").GetComponent<Character_Action>();
		yield return new WaitUntil(() => player.isCanUpdateTutorial == true);
	}

	IEnumerator WaitToFinishStage_Part2() {
		// Waits until the result screen's continue button reports result step 2.
		ClickAndChangeScene buttonResult = GameObject.Find("UI/Camera/Anchor/Result_Panel/UI_Panel/Item_Loot_Panel/Continue_Button").GetComponent<ClickAndChangeScene>();
		yield return new WaitUntil(() => buttonResult.Get_ResultStep() == 2);
	}

	IEnumerator WaitToFinishStage_Part3() {
		// Enlarges the stage-clear Home button to 400 by 400, spotlights and hooks it, waits for
		// its click and fades Panel.
		SetColliderSize("UI/Camera/Anchor/Stage_Clear_Panel/Button_Panel/Home_Button", new Vector3(400, 400, 1));
		SetSpotGuidePosition("UI/Camera/Anchor/Stage_Clear_Panel/Button_Panel/Home_Button");
		yield return StartCoroutine(CheckClick());
		TweenAlpha.Begin(Panel, 0.1f, 0f);
	}

	/// <summary>
	/// Moves the whole guide in world space and sets Panel's alpha with a zero-length tween.
	/// Callers use 0 to hide it and 0.01 to leave it faint.
	/// </summary>
	public void SetGlobalPositionAndAlphaPanel(Vector3 newPos, float newAlpha) {
		transform.position = newPos;
		TweenAlpha.Begin(Panel, 0.0f, newAlpha);
	}

	//======================================================================== Setting Tutorial  ========================================================================//

	//======================================================================== Map>Tutorial  ========================================================================//

	IEnumerator ForceSelectStoryStage_Part1(string stageName, bool withPart2) {
		// Guides the click on STAGE_101 in the Map scene. With withPart2 set, it continues
		// straight into stage selection.
		GameLogUtility.Log_Tutorial("Start ForceSelectStoryStage_Part1");
		yield return new WaitUntil(() => GameSceneUtility.GetCurrentSceneName() == "Map");
		SetGlobalPositionAndAlphaPanel(new Vector3(0, 2, -1), 0.01f);

		yield return new WaitUntil(() => GameObject.Find("UI Root (2D)/Camera/Anchor/DungeonSelectPanel/UIGrid/STAGE_101") != null);
		SetSpotGuidePosition("UI Root (2D)/Camera/Anchor/DungeonSelectPanel/UIGrid/STAGE_101");
		// Hole is made almost transparent (0.01) and doubled in size, and Finger is set to 1.5,
		// for the large map target.
		TweenAlpha.Begin(Hole, 0f, 0.01f);
		Hole.transform.localScale = new Vector3(2f, 2f, 1f);
		Finger.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
		yield return StartCoroutine(CheckClick());

		// Waits for the Select_Stage scene, then moves the guide to (0, 2, -1) at 0.01 alpha.
		yield return new WaitUntil(() => GameSceneUtility.GetCurrentSceneName() == "Select_Stage");
		SetGlobalPositionAndAlphaPanel(new Vector3(0, 2, -1), 0.01f);
		if (withPart2) {
			yield return StartCoroutine(ForceSelectStoryStage_Part2(stageName));
		}

		GameLogUtility.Log_Tutorial("End ForceSelectStoryStage");
	}

	IEnumerator ForceSelectStoryStage_Part2(string stageName) {
		GameLogUtility.Log_Tutorial("Start ForceSelectStoryStage_Part2");
		// Waits for the stage map clone to exist before looking up the stage by name under it.
		yield return new WaitUntil(() => GameObject.Find("UI Root (2D)/Camera/Anchor/Stage_Select_Panel/Scroll_Panel/UIGrid/Stage_Map_101(Clone)") != null);

		UIDragScrollView stageDrag = GameObject.Find("UI Root (2D)/Camera/Anchor/Stage_Select_Panel/Scroll_Panel/UIGrid/Stage_Map_101(Clone)/" + stageName).GetComponent<UIDragScrollView>();
		UIDragScrollView bgDrag = stageDrag.transform.parent.GetComponent<UIDragScrollView>();
		// Drag is disabled on both the stage and its parent so the map cannot scroll away from the
		// spot.
		stageDrag.enabled = false;
		bgDrag.enabled = false;

		// The guide is scaled to 1.5 for the stage and back to 1 for the Start button. Hole is set
		// to 0.9 and its alpha restored to 0.75.
		transform.localScale = new Vector3(1.5f, 1.5f, 1f);
		Hole.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
		Finger.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
		TweenAlpha.Begin(Hole, 0f, 0.75f);

		SetSpotGuidePosition("UI Root (2D)/Camera/Anchor/Stage_Select_Panel/Scroll_Panel/UIGrid/Stage_Map_101(Clone)/" + stageName);
		yield return StartCoroutine(CheckClick());

		transform.localScale = new Vector3(1f, 1f, 1f);
		SetSpotGuidePosition("UI Root (2D)/Camera/Anchor/Stage_Info_Panel/Detail_Frame/Start_Button");
		// The Start button is hooked inside SetSpotGuidePosition before its collider grows to 400
		// by 400. The wait still only ends on its click.
		SetColliderSize("UI Root (2D)/Camera/Anchor/Stage_Info_Panel/Detail_Frame/Start_Button", new Vector3(400, 400, 0f));
		yield return StartCoroutine(CheckClick());

		GameLogUtility.Log_Tutorial("End ForceSelectStoryStage_Part2");
	}

	//======================================================================== Map>Tutorial  ========================================================================//

	//======================================================================== Result  ========================================================================//

	IEnumerator ShowCollectItemResultWithGetItemPopup(List<Gift> newCollectItemList, GameObject newParent) {
		// Shows one popup per gift, 1.35 s apart.
		ItemManager item_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<ItemManager>();

		foreach (Gift currentItem in newCollectItemList) {
			// Each gift shows only its first positive value, checked in the order gold, gem,
			// energy, medal. If none is positive, the item is looked up by id, and an unknown item
			// gives no popup but still takes its 1.35 s slot.
			if (currentItem.getGold() > 0) {
				CreateGetItemPopup("label_Gold", "0", currentItem.getGold(), newParent);
			}
			else if (currentItem.getGem() > 0) {
				CreateGetItemPopup("label_Diamond", "0", currentItem.getGem(), newParent);
			}
			else if (currentItem.getEnergy() > 0) {
				CreateGetItemPopup("Energy", "0", currentItem.getEnergy(), newParent);
			}
			else if (currentItem.getMedal() > 0) {
				CreateGetItemPopup("Medal", "0", currentItem.getMedal(), newParent);
			}
			else {
				Item tempItem = item_manager.Find_Item(currentItem.getItemId().ToString());
				if (tempItem != null) {
					CreateGetItemPopup(tempItem._name, tempItem._lv, currentItem.getAmount(), newParent);
				}
			}

			// The spacing matches a popup's lifetime: its fade starts after a 1.2 s delay and
			// lasts 0.15 s, and 1.2 + 0.15 = 1.35.
			yield return new WaitForSeconds(1.35f);
		}

		yield return new WaitForEndOfFrame();
	}

	void CreateGetItemPopup(string itemId, string lv, int amount, GameObject newParent) {
		GameObject popupObjet = (GameObject)Resources.Load("Prefabs/Class_Select_Scene/Get_Item", typeof(GameObject));
		// Added as a child of newParent. It starts at local y 230 with full alpha.
		GameObject newPopup = NGUITools.AddChild(newParent, popupObjet);
		UILabel messageLabel = newPopup.transform.Find("Label").GetComponent<UILabel>();
		UISprite sprite = newPopup.GetComponent<UISprite>();

		newPopup.transform.localPosition = new Vector3(0, 230, 0);
		sprite.alpha = 1;

		// Energy and Medal show their raw name, so 5 energy reads as the localized success text
		// followed by "(Energy x5)". Gold, gem and items go through Get_ItemLocalize with their
		// key and level.
		if (itemId == "Energy" || itemId == "Medal") {
			messageLabel.text = GameWordingUtility.Get_NormalLocalize("label_msg_takegiftsuccess") + " (" + itemId + " x" + amount + ")";
		}
		else {
			messageLabel.text = GameWordingUtility.Get_NormalLocalize("label_msg_takegiftsuccess") + " (" + GameWordingUtility.Get_ItemLocalize(itemId, lv) + " x" + amount + ")";
		}

		// The fade-out is delayed by 1.2 s. Meanwhile the popup moves to local y 250 over 0.35 s,
		// easing out.
		TweenAlpha.Begin(newPopup, 0.15f, 0f).delay = 1.2f;
		TweenPosition.Begin(newPopup, 0.35f, new Vector3(0f, 250f, 0f)).method = UITweener.Method.EaseOut;
	}

	void ShowCollectItemResultWithRewardPanel(List<string> collectItemIdList, List<string> collectItemAmountList, GameObject newParent) {
		// Builds the reward panel from the two parallel lists. It starts at scale 0 under the main
		// camera and grows to full size over 0.05 s.
		GameObject REWARD = (GameObject)Instantiate(Resources.Load("Prefabs/Tutorial/Reward_Panel", typeof(GameObject)));
		REWARD.transform.parent = Camera.main.transform;
		REWARD.transform.localScale = new Vector3(0, 0, 0);
		REWARD.transform.localPosition = new Vector3(0, -50, -1);
		QuestRewardUIController questReward = REWARD.GetComponent<QuestRewardUIController>();
		questReward.Set_RewardList(collectItemIdList, collectItemAmountList);
		TweenScale.Begin(questReward.gameObject, 0.05f, Vector3.one);
	}

	//======================================================================== Result  ========================================================================//
}
