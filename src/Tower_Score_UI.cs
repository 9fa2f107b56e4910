/*
 * Runs the tower mode's score display for each wave and the result screen at the end of a run.
 * Each wave starts at the top rank with a full time gauge. A countdown coroutine drains the gauge,
 * Update sees it empty and lowers the rank, and a transition coroutine swaps the rank badge and
 * restarts the countdown until the lowest rank is reached. When a wave ends, the caller stops the
 * countdown and runs Finish_Wave, which adds the wave's base score plus the bonus for the rank
 * held and records both for that wave. Show_Result later fills the result rows from those records
 * and adds the run total to the character's stored tower score; SetStartData must run first, since
 * it builds the score tables.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tower_Score_UI : MonoBehaviour {

	/// <summary>
	/// Rank badges, from highest to lowest. Throughout the code, rank index 5 is S and rank index 0
	/// is E.
	/// </summary>
	public GameObject Rank_S, Rank_A, Rank_B, Rank_C, Rank_D, Rank_E;
	public GameObject Hurry_Label;
	public GameObject rankDown_Label;
	public GameObject Result_Panel;
	public GameObject Result_Wave_Cleared;
	public GameObject Result_Score;
	public GameObject Result_total_score;
	public GameObject Continue_Button;

	public UILabel 	Wave_Num; 
	public UILabel 	Total_Score_Num;
	public UILabel	Bonus_Score;
	public UILabel 	Result_Score_Wave_01; 
	public UILabel 	Result_Score_Wave_02; 
	public UILabel 	Result_Score_Wave_03;
	public UILabel 	Result_Score_Wave_04; 
	public UILabel 	Result_Score_Wave_05;
	public UILabel 	Result_Score_Wave_06; 
	public UILabel 	Result_Score_Wave_07; 
	public UILabel 	Result_Score_Wave_08; 
	public UILabel 	Result_Score_Wave_09; 
	public UILabel 	Result_Score_Wave_10; 
	public UISprite Time_Guage;

	public bool 	isFinishWave;
	public bool 	isFinishCalScore;

	/// <summary>
	/// Seconds the gauge takes to drain from full to empty for one rank. It is copied into
	/// time_per_rank on first setup.
	/// </summary>
	private int MAXTIMEPERRANK = 30;
	private int MAXWAVE = 10;
	/// <summary>
	/// Number of ranks, so ranks are indices 0 to 5. Each wave starts at the top index, MAXRANK -
	/// 1.
	/// </summary>
	private int MAXRANK = 6;

	/// <summary>
	/// Bonus points indexed [wave, rank]. Rank 0 gives 0 in every row, so a wave finished at E
	/// earns only its base score.
	/// </summary>
	private int[,]	Wave_bonus_Score;
	/// <summary>
	/// Result_wave_score and Result_wave_rank hold, per wave index, the points earned and the rank
	/// held when Finish_Wave ran. Show_Result reads only the entries for waves before current_wave,
	/// or all ten when current_wave is 10.
	/// </summary>
	private int[]	Result_wave_score;
	private int[]	Result_wave_rank;
	/// <summary>
	/// Base points per wave index, granted whatever the rank.
	/// </summary>
	private int[] 	Wave_Score; 
	private int 	total_score;
	private int 	current_score_rank;
	private int 	current_wave;
	private float 	time_per_rank; 
	private float 	Time_Count_Down;

	/// <summary>
	/// Guards the one-time table setup, so later runs reuse the same arrays.
	/// </summary>
	bool isInitial = false;

	Game_Analytic_Manager  Analytic_Controller;
	/// <summary>
	/// Handles to the running countdown and rank transition. They let each be stopped before a new
	/// one starts or when the wave ends; without them, two coroutines could drain the gauge at
	/// once.
	/// </summary>
	IEnumerator currentCooldown;
	IEnumerator currentTransition;
	/// <summary>
	/// Empty. Setup happens in InitialData, reached through SetStartData.
	/// </summary>
	void Start() {
		
	}

	/// <summary>
	/// Builds the per-wave tables and finds the analytics component by object name. If no object
	/// named Game_Analytics_Manager exists, GameObject.Find returns null and the GetComponent call
	/// throws.
	/// </summary>
	void InitialData() {
		Hurry_Label.SetActive(false);
		Analytic_Controller = GameObject.Find("Game_Analytics_Manager").GetComponent<Game_Analytic_Manager>();

		time_per_rank = MAXTIMEPERRANK;
		Result_wave_score = new int[MAXWAVE];
		Result_wave_rank = new int[MAXWAVE];
		Wave_Score = new int[MAXWAVE];
		Wave_bonus_Score = new int[MAXWAVE, MAXRANK];
		// Each row sets the wave's base score, then its bonus from S (5) down to E (0). For
		// example, wave index 3 finished at rank B (3) earns 35 + 11 = 46 points.
		Wave_Score[0] = 10; Wave_bonus_Score[0, 5] = 5; Wave_bonus_Score[0, 4] = 4; Wave_bonus_Score[0, 3] = 3; Wave_bonus_Score[0, 2] = 2; Wave_bonus_Score[0, 1] =  1; Wave_bonus_Score[0, 0] = 0;
		Wave_Score[1] = 15; Wave_bonus_Score[1, 5] = 7; Wave_bonus_Score[1, 4] = 6; Wave_bonus_Score[1, 3] = 4; Wave_bonus_Score[1, 2] = 3; Wave_bonus_Score[1, 1] =  1; Wave_bonus_Score[1, 0] = 0;
		Wave_Score[2] = 20; Wave_bonus_Score[2, 5] =10; Wave_bonus_Score[2, 4] = 8; Wave_bonus_Score[2, 3] = 6; Wave_bonus_Score[2, 2] = 4; Wave_bonus_Score[2, 1] =  2; Wave_bonus_Score[2, 0] = 0;
		Wave_Score[3] = 35; Wave_bonus_Score[3, 5] =18; Wave_bonus_Score[3, 4] =14; Wave_bonus_Score[3, 3] =11; Wave_bonus_Score[3, 2] = 7; Wave_bonus_Score[3, 1] =  4; Wave_bonus_Score[3, 0] = 0;
		Wave_Score[4] = 50; Wave_bonus_Score[4, 5] =25; Wave_bonus_Score[4, 4] =20; Wave_bonus_Score[4, 3] =15; Wave_bonus_Score[4, 2] =10; Wave_bonus_Score[4, 1] =  5; Wave_bonus_Score[4, 0] = 0;
		Wave_Score[5] = 75; Wave_bonus_Score[5, 5] =38; Wave_bonus_Score[5, 4] =30; Wave_bonus_Score[5, 3] =23; Wave_bonus_Score[5, 2] =15; Wave_bonus_Score[5, 1] =  8; Wave_bonus_Score[5, 0] = 0;
		Wave_Score[6] =110; Wave_bonus_Score[6, 5] =55; Wave_bonus_Score[6, 4] =44; Wave_bonus_Score[6, 3] =33; Wave_bonus_Score[6, 2] =22; Wave_bonus_Score[6, 1] = 11; Wave_bonus_Score[6, 0] = 0;
		Wave_Score[7] =170; Wave_bonus_Score[7, 5] =85; Wave_bonus_Score[7, 4] =68; Wave_bonus_Score[7, 3] =51; Wave_bonus_Score[7, 2] =34; Wave_bonus_Score[7, 1] = 17; Wave_bonus_Score[7, 0] = 0;
		Wave_Score[8] =250; Wave_bonus_Score[8, 5] =125; Wave_bonus_Score[8, 4] =100; Wave_bonus_Score[8, 3] = 75; Wave_bonus_Score[8, 2] = 50; Wave_bonus_Score[8, 1] = 25; Wave_bonus_Score[8, 0] = 0;
		Wave_Score[9] =400; Wave_bonus_Score[9, 5] =200; Wave_bonus_Score[9, 4] =160; Wave_bonus_Score[9, 3] =120; Wave_bonus_Score[9, 2] = 80; Wave_bonus_Score[9, 1] = 40; Wave_bonus_Score[9, 0] = 0;

		isInitial = true;
	}

	/// <summary>
	/// Resets the run totals. Call it once per run before the first SetStartWave; the tables are
	/// built only on the first call.
	/// </summary>
	public void SetStartData() {
		if(!isInitial) {
			InitialData();
		}
		total_score = 0;
		current_wave = 0;
	}
	/// <summary>
	/// Shows the wave number counted from 1 and restores rank S. The gauge and badges are reset
	/// separately, by ResetRank and StartCountdown.
	/// </summary>
	public void SetStartWave() {
		Wave_Num.text = (current_wave+1).ToString();
		current_score_rank = MAXRANK -1;
	}
	/// <summary>
	/// For example, current_wave 9 at rank 3 gives 400 + 120 = 520. Both tables have ten rows, so
	/// this is valid only while current_wave is below 10.
	/// </summary>
	public int GetCurrentWaveScore() {
		return Wave_Score[current_wave] + Wave_bonus_Score[current_wave, current_score_rank];
	}
	public int GetScore() {
		return total_score ;
	}
	/// <summary>
	/// Takes a wave index counted from 0. GetWave returns the same wave counted from 1.
	/// </summary>
	public void SetWave(int wave) {
		current_wave = wave;
	}
	public int GetWave() {
		return current_wave+1;
	}

	/// <summary>
	/// True for indices 0 through 9. Once the caller moves current_wave to 10, the run has no wave
	/// left.
	/// </summary>
	public bool haveNextWave() {
		return (current_wave < MAXWAVE);
	}

	/// <summary>
	/// A zero duration makes the alpha change immediate. Only visibility changes here; the
	/// countdown is untouched.
	/// </summary>
	public void Pause() {
		TweenAlpha.Begin (this.gameObject, 0f, 0f);
	}
	public void Resume() {
		TweenAlpha.Begin (this.gameObject, 0f, 1f);
	}

	void Update () {
		// Rank drop trigger. It fires on a frame where the countdown is live, the gauge reads
		// exactly 0 and a lower rank exists. StartCoroutine runs Transition_Rank up to its first
		// yield at once, so for new ranks 4 to 1 the gauge is refilled in this same frame and the
		// condition is false on the next. At rank 0 the gauge stays empty, and the rank check
		// stops any further drop.
		if(!isFinishWave && Time_Guage.fillAmount == 0 && current_score_rank > 0) {
			current_score_rank--;
			StartTransitionRank ();
		}
	}
	/// <summary>
	/// Wave scoring animation, run as a coroutine after Stop_Countdown. Callers can poll
	/// isFinishCalScore, which stays false until the score is committed at the end, about 2.5
	/// seconds later (0.5 + 0.5 + 1.5).
	/// </summary>
	public IEnumerator Finish_Wave() {
		isFinishCalScore = false;

		yield return new WaitForSeconds (0.5f);
		// Only on the first wave is the label text written before the fade-in. On later waves the
		// label keeps its earlier text until the count-down tween below rewrites it.
		if(current_wave == 0) {
			Bonus_Score.text = "+"+(Wave_Score[current_wave] + Wave_bonus_Score[current_wave, current_score_rank]);
		}
		TweenAlpha.Begin (Bonus_Score.gameObject, 0.3f, 1f); 
		// Slides the label in from local x 318 to its placed position.
		iTween.MoveFrom  (Bonus_Score.gameObject, iTween.Hash("position", new Vector3(318, 0, 1), "easetype", iTween.EaseType.easeOutBack, "time", 0.25f, "islocal", true));

		yield return new WaitForSeconds (0.5f);
		// The rank is read after a second of waiting. It must already be frozen by then, which
		// isFinishWave, set by Stop_Countdown, ensures by gating Update.
		int total_bonus_score = (Wave_Score[current_wave] + Wave_bonus_Score[current_wave, current_score_rank]);
		// Two 0.8 s tweens run together: the total counts up from the old total while the bonus
		// label counts down to 0. iTween calls UpdateScoreValue and UpdateScoreBonus on this
		// object by name at each step, so those methods must keep their names.
		iTween.ValueTo (gameObject, iTween.Hash("from", total_score, "to", total_score + total_bonus_score, "time",  0.8f, "onUpdate", "UpdateScoreValue",  "easetype", iTween.EaseType.linear));
		iTween.ValueTo (gameObject, iTween.Hash("from", total_bonus_score, "to", 0, "time",  0.8f, "onUpdate", "UpdateScoreBonus",  "easetype", iTween.EaseType.linear));

		yield return new WaitForSeconds (1.5f);
		TweenAlpha.Begin (Bonus_Score.gameObject, 0.25f, 0f);

		// The stored total changes only here, after the display tweens. GetScore therefore returns
		// the old total while the animation plays.
		total_score += total_bonus_score;
		Result_wave_score[current_wave] = total_bonus_score;
		Result_wave_rank[current_wave] = current_score_rank;

		isFinishCalScore = true;

	}

	/// <summary>
	/// Drains the gauge by one frame's share and tells WaitUntil whether the gauge has reached
	/// checkValue. At timeScale 0 nothing drains.
	/// </summary>
	bool DecreaseCooldown(float checkValue) {
		
		if(Time.timeScale > 0) {
			
			if(Time.timeScale == GameTimeUtility.DEFAULTBATTLETIME) {
				// Time.deltaTime is already multiplied by timeScale, so dividing by timeScale
				// again cancels it. For example, with timeScale 2 and a real frame of 1/60 s,
				// deltaTime is 1/30. This branch, taken when 2 is the default scale, subtracts
				// (1/30)/(2*30) = 1/1800, so a full gauge lasts 30 real seconds. The other branch
				// subtracts 1/900, so a full gauge lasts 15 real seconds.
				Time_Guage.fillAmount -= Time.deltaTime / (Time.timeScale * time_per_rank);
			} else {
				Time_Guage.fillAmount -= Time.deltaTime / time_per_rank;
			}
			
		}
		return (Time_Guage.fillAmount <= checkValue);
	}
	/// <summary>
	/// Restarts the countdown. Stopping the old one first keeps a single coroutine draining the
	/// gauge.
	/// </summary>
	public void StartCountdown() {
		
		if (currentCooldown != null) {
			StopCoroutine (currentCooldown);
		}
		currentCooldown = Start_Countdown();
		StartCoroutine (currentCooldown);
	}
	/// <summary>
	/// Runs in three stages. From full to 0.3 the gauge drains normally; then it changes to the
	/// warning color, the hurry label appears and the current badge shakes for 30 s. At 0.15 the
	/// gauge turns red, and at 0 the coroutine ends and Update takes over the rank drop.
	/// isFinishWave is cleared first so that Update may act.
	/// </summary>
	private IEnumerator Start_Countdown() {
		isFinishWave = false;
		Time_Guage.fillAmount = 1.0f;
		yield return new WaitUntil (() => DecreaseCooldown(0.3f));
		Time_Guage.color = new Color(1f, 0.588f, 1f);
		Hurry_Label.SetActive(true);
		
		// Rank 0 (E) has no case here, so the lowest badge never shakes.
		if(current_score_rank == 5) 
			iTween.ShakePosition( Rank_S , new Vector3(0.005f, 0.005f, 0), 30);
		else if(current_score_rank == 4) 
			iTween.ShakePosition( Rank_A , new Vector3(0.005f, 0.005f, 0), 30);
		else if(current_score_rank == 3) 
			iTween.ShakePosition( Rank_B , new Vector3(0.005f, 0.005f, 0), 30);
		else if(current_score_rank == 2) 
			iTween.ShakePosition( Rank_C , new Vector3(0.005f, 0.005f, 0), 30);
		else if(current_score_rank == 1) 
			iTween.ShakePosition( Rank_D , new Vector3(0.005f, 0.005f, 0), 30);

		yield return new WaitUntil (() => DecreaseCooldown(0.15f));
		Time_Guage.color = new Color(1, 0.24f, 0.24f);
		yield return new WaitUntil (() => DecreaseCooldown(0));
	}
	/// <summary>
	/// Ends the wave's timing. isFinishWave blocks Update from lowering the rank, both coroutines
	/// are halted, and every shake or scale tween on the badges is stopped. Badge scale is restored
	/// to a fixed value, since a ScaleFrom halted midway leaves a badge at an in-between size;
	/// positions are not restored here.
	/// </summary>
	public void Stop_Countdown() {
		isFinishWave = true;
		if (currentCooldown != null) {
			StopCoroutine (currentCooldown);
		}
		if (currentTransition != null) {
			StopCoroutine (currentTransition);
		}

		iTween.Stop(Rank_S);
		iTween.Stop(Rank_A);
		iTween.Stop(Rank_B);
		iTween.Stop(Rank_C);
		iTween.Stop(Rank_D);
		iTween.Stop(Rank_E);
		Rank_S.transform.localScale = new Vector3(1.243809f, 1.243809f, 1.243809f);
		Rank_A.transform.localScale = new Vector3(1.243809f, 1.243809f, 1.243809f);
		Rank_B.transform.localScale = new Vector3(1.243809f, 1.243809f, 1.243809f);
		Rank_C.transform.localScale = new Vector3(1.243809f, 1.243809f, 1.243809f);
		Rank_D.transform.localScale = new Vector3(1.243809f, 1.243809f, 1.243809f);
		Rank_E.transform.localScale = new Vector3(1.243809f, 1.243809f, 1.243809f);

		Hurry_Label.SetActive(false);
	}

	/// <summary>
	/// Instantly shows only the S badge and hides the other badges and the rank-down label. It
	/// matches the top rank that SetStartWave sets.
	/// </summary>
	public void ResetRank() {
		TweenAlpha.Begin (Rank_S, 0f, 1f);
		TweenAlpha.Begin (Rank_A, 0f, 0f);
		TweenAlpha.Begin (Rank_B, 0f, 0f);
		TweenAlpha.Begin (Rank_C, 0f, 0f);
		TweenAlpha.Begin (Rank_D, 0f, 0f);
		TweenAlpha.Begin (Rank_E, 0f, 0f);
		TweenAlpha.Begin (rankDown_Label, 0f, 0f);
		Time_Guage.color = new Color(0.476f, 0.950f, 1f);
	}
	/// <summary>
	/// Same single-instance pattern as StartCountdown.
	/// </summary>
	void StartTransitionRank() {
		if (currentTransition != null) {
			StopCoroutine (currentTransition);
		}
		currentTransition = Transition_Rank();
		StartCoroutine (currentTransition);
	}
	/// <summary>
	/// Runs after Update has already lowered current_score_rank. Each branch hides the badge one
	/// rank up and shows the new one with a pop that scales from 3x, plus the sliding rank-down
	/// label. Ranks 4 to 1 refill the gauge and start a fresh countdown before the 1 s wait; rank 0
	/// does neither, so the gauge stays empty for the rest of the wave.
	/// </summary>
	IEnumerator Transition_Rank() {
		
		Hurry_Label.SetActive(false);
		// Restores the gauge color that the countdown changed to the warning color and then red.
		Time_Guage.color = new Color (0.478f, 0.956f, 1f);

		if (current_score_rank == 4) {
			Time_Guage.fillAmount = 1.0f;
			iTween.Stop (Rank_S);
			TweenAlpha.Begin (Rank_S, 0f, 0f);

			TweenAlpha.Begin (Rank_A, 0.3f, 1f);
			iTween.ScaleFrom (Rank_A, iTween.Hash ("scale", new Vector3 (3, 3, 1), "time", 0.2f, "easetype", iTween.EaseType.easeInBack));

			TweenAlpha.Begin (rankDown_Label, 0.25f, 1f);
			iTween.MoveFrom (rankDown_Label, iTween.Hash ("position", new Vector3 (115, -17.5f, 1), "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad, "islocal", true));

			// The new countdown sets isFinishWave to false and the fill to 1 again, then starts
			// draining for the new rank.
			StartCountdown ();
			yield return new WaitForSeconds (1f);
			TweenAlpha.Begin (rankDown_Label, 0.3f, 0f);
		} else if (current_score_rank == 3) {
			Time_Guage.fillAmount = 1.0f;
			iTween.Stop (Rank_A);
			TweenAlpha.Begin (Rank_A, 0f, 0f);

			TweenAlpha.Begin (Rank_B, 0.3f, 1f);
			iTween.ScaleFrom (Rank_B, iTween.Hash ("scale", new Vector3 (3, 3, 1), "time", 0.2f, "easetype", iTween.EaseType.easeInBack));
			
			TweenAlpha.Begin (rankDown_Label, 0.25f, 1f);
			iTween.MoveFrom (rankDown_Label, iTween.Hash ("position", new Vector3 (115, -17.5f, 1), "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad, "islocal", true));

			StartCountdown ();
			yield return new WaitForSeconds (1f);
			TweenAlpha.Begin (rankDown_Label, 0.3f, 0f);
		} else if (current_score_rank == 2) {
			Time_Guage.fillAmount = 1.0f;
			iTween.Stop (Rank_B);
			TweenAlpha.Begin (Rank_B, 0f, 0f);

			TweenAlpha.Begin (Rank_C, 0.3f, 1f);
			iTween.ScaleFrom (Rank_C, iTween.Hash ("scale", new Vector3 (3, 3, 1), "time", 0.2f, "easetype", iTween.EaseType.easeInBack));
			
			TweenAlpha.Begin (rankDown_Label, 0.25f, 1f);
			iTween.MoveFrom (rankDown_Label, iTween.Hash ("position", new Vector3 (115, -17.5f, 1), "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad, "islocal", true));

			StartCountdown ();
			yield return new WaitForSeconds (1f);
			TweenAlpha.Begin (rankDown_Label, 0.3f, 0f);
		} else if (current_score_rank == 1) {
			Time_Guage.fillAmount = 1.0f;
			iTween.Stop (Rank_C);
			TweenAlpha.Begin (Rank_C, 0f, 0f);

			TweenAlpha.Begin (Rank_D, 0.3f, 1f);
			iTween.ScaleFrom (Rank_D, iTween.Hash ("scale", new Vector3 (3, 3, 1), "time", 0.2f, "easetype", iTween.EaseType.easeInBack));
			
			TweenAlpha.Begin (rankDown_Label, 0.25f, 1f);
			iTween.MoveFrom (rankDown_Label, iTween.Hash ("position", new Vector3 (115, -17.5f, 1), "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad, "islocal", true));

			StartCountdown ();
			yield return new WaitForSeconds (1f);
			TweenAlpha.Begin (rankDown_Label, 0.3f, 0f);
		} 
		else if (current_score_rank == 0) {

			// Rank E: the gauge is not refilled and no countdown starts.
			iTween.Stop (Rank_D);
			TweenAlpha.Begin (Rank_D, 0f, 0f);

			TweenAlpha.Begin (Rank_E, 0.3f, 1f);
			iTween.ScaleFrom (Rank_E, iTween.Hash ("scale", new Vector3 (3, 3, 1), "time", 0.2f, "easetype", iTween.EaseType.easeInBack));
			
			TweenAlpha.Begin (rankDown_Label, 0.25f, 1f);
			iTween.MoveFrom (rankDown_Label, iTween.Hash ("position", new Vector3 (115, -17.5f, 1), "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad, "islocal", true));

			yield return new WaitForSeconds (1f);
			TweenAlpha.Begin (rankDown_Label, 0.3f, 0f);
		}
	}

	/// <summary>
	/// Builds the result screen when the run ends, reading current_wave as the number of waves
	/// cleared. Rows before it get their score and a rank badge, the row at it reads DEFEATED, and
	/// rows after it keep their current text. At 10, all ten rows get scores. The rows then slide
	/// in 0.065 s apart, followed by the summary values and the continue button.
	/// </summary>
	public IEnumerator Show_Result() {
		isFinishWave = true;

		// Finds the character manager by object name. _towerScore is held as a string, so it is
		// parsed, increased by this run's total and written back; int.Parse throws if the string
		// isn't a whole number.
		CharacterManager character_manager = GameObject.Find ("Game_System_Manager").GetComponentInChildren<CharacterManager>();

		character_manager.GetCurrentPlayerCharacter()._towerScore = (int.Parse(character_manager.GetCurrentPlayerCharacter()._towerScore) + total_score).ToString();
		Result_total_score.transform.Find("num").GetComponent<UILabel>().text = character_manager.GetCurrentPlayerCharacter()._towerScore;

		Result_Score.transform.Find("num").GetComponent<UILabel>().text = total_score.ToString();
		Result_Wave_Cleared.transform.Find("num").GetComponent<UILabel>().text = current_wave.ToString();
		// Analytics receives the waves-cleared count and the new accumulated tower score, not this
		// run's score alone.
		Analytic_Controller.TowerResult (current_wave.ToString (), character_manager.GetCurrentPlayerCharacter()._towerScore);

		// For example, current_wave 2 shows waves 1 and 2 with points and badges and marks wave 3
		// DEFEATED.
		if(current_wave == 0) {
			Result_Score_Wave_01.text = "DEFEATED";
			// The DEFEATED color has alpha 0. The row's TweenAlpha further down fades it in with
			// the other rows.
			Result_Score_Wave_01.color = new Color(1, 0.2f, 0.2f, 0);
		} else if(current_wave == 1) {
			Result_Score_Wave_01.text = "" + Result_wave_score[0] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_01.gameObject, 0);
			Result_Score_Wave_02.text = "DEFEATED";
			Result_Score_Wave_02.color = new Color(1, 0.2f, 0.2f, 0);
		} else if(current_wave == 2) {
			Result_Score_Wave_01.text = "" + Result_wave_score[0] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_01.gameObject, 0);
			Result_Score_Wave_02.text = "" + Result_wave_score[1] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_02.gameObject, 1);
			Result_Score_Wave_03.text = "DEFEATED";
			Result_Score_Wave_03.color = new Color(1, 0.2f, 0.2f, 0);
		} else if(current_wave == 3) {
			Result_Score_Wave_01.text = "" + Result_wave_score[0] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_01.gameObject, 0);
			Result_Score_Wave_02.text = "" + Result_wave_score[1] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_02.gameObject, 1);
			Result_Score_Wave_03.text = "" + Result_wave_score[2] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_03.gameObject, 2);
			Result_Score_Wave_04.text = "DEFEATED";
			Result_Score_Wave_04.color = new Color(1, 0.2f, 0.2f, 0);
		} else if(current_wave == 4) {
			Result_Score_Wave_01.text = "" + Result_wave_score[0] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_01.gameObject, 0);
			Result_Score_Wave_02.text = "" + Result_wave_score[1] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_02.gameObject, 1);
			Result_Score_Wave_03.text = "" + Result_wave_score[2] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_03.gameObject, 2);
			Result_Score_Wave_04.text = "" + Result_wave_score[3] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_04.gameObject, 3);
			Result_Score_Wave_05.text = "DEFEATED";
			Result_Score_Wave_05.color = new Color(1, 0.2f, 0.2f, 0);
		} else if(current_wave == 5) {
			Result_Score_Wave_01.text = "" + Result_wave_score[0] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_01.gameObject, 0);
			Result_Score_Wave_02.text = "" + Result_wave_score[1] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_02.gameObject, 1);
			Result_Score_Wave_03.text = "" + Result_wave_score[2] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_03.gameObject, 2);
			Result_Score_Wave_04.text = "" + Result_wave_score[3] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_04.gameObject, 3);
			Result_Score_Wave_05.text = "" + Result_wave_score[4] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_05.gameObject, 4);
			Result_Score_Wave_06.text = "DEFEATED";
			Result_Score_Wave_06.color = new Color(1, 0.2f, 0.2f, 0);
		} else if(current_wave == 6) {
			Result_Score_Wave_01.text = "" + Result_wave_score[0] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_01.gameObject, 0);
			Result_Score_Wave_02.text = "" + Result_wave_score[1] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_02.gameObject, 1);
			Result_Score_Wave_03.text = "" + Result_wave_score[2] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_03.gameObject, 2);
			Result_Score_Wave_04.text = "" + Result_wave_score[3] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_04.gameObject, 3);
			Result_Score_Wave_05.text = "" + Result_wave_score[4] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_05.gameObject, 4);
			Result_Score_Wave_06.text = "" + Result_wave_score[5] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_06.gameObject, 5);
			Result_Score_Wave_07.text = "DEFEATED";
			Result_Score_Wave_07.color = new Color(1, 0.2f, 0.2f, 0);
		} else if(current_wave == 7) {
			Result_Score_Wave_01.text = "" + Result_wave_score[0] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_01.gameObject, 0);
			Result_Score_Wave_02.text = "" + Result_wave_score[1] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_02.gameObject, 1);
			Result_Score_Wave_03.text = "" + Result_wave_score[2] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_03.gameObject, 2);
			Result_Score_Wave_04.text = "" + Result_wave_score[3] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_04.gameObject, 3);
			Result_Score_Wave_05.text = "" + Result_wave_score[4] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_05.gameObject, 4);
			Result_Score_Wave_06.text = "" + Result_wave_score[5] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_06.gameObject, 5);
			Result_Score_Wave_07.text = "" + Result_wave_score[6] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_07.gameObject, 6);
			Result_Score_Wave_08.text = "DEFEATED";
			Result_Score_Wave_08.color = new Color(1, 0.2f, 0.2f, 0);
		} else if(current_wave == 8) {
			Result_Score_Wave_01.text = "" + Result_wave_score[0] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_01.gameObject, 0);
			Result_Score_Wave_02.text = "" + Result_wave_score[1] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_02.gameObject, 1);
			Result_Score_Wave_03.text = "" + Result_wave_score[2] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_03.gameObject, 2);
			Result_Score_Wave_04.text = "" + Result_wave_score[3] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_04.gameObject, 3);
			Result_Score_Wave_05.text = "" + Result_wave_score[4] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_05.gameObject, 4);
			Result_Score_Wave_06.text = "" + Result_wave_score[5] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_06.gameObject, 5);
			Result_Score_Wave_07.text = "" + Result_wave_score[6] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_07.gameObject, 6);
			Result_Score_Wave_08.text = "" + Result_wave_score[7] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_08.gameObject, 7);
			Result_Score_Wave_09.text = "DEFEATED";
			Result_Score_Wave_09.color = new Color(1, 0.2f, 0.2f, 0);
		} else if(current_wave == 9) {
			Result_Score_Wave_01.text = "" + Result_wave_score[0] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_01.gameObject, 0);
			Result_Score_Wave_02.text = "" + Result_wave_score[1] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_02.gameObject, 1);
			Result_Score_Wave_03.text = "" + Result_wave_score[2] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_03.gameObject, 2);
			Result_Score_Wave_04.text = "" + Result_wave_score[3] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_04.gameObject, 3);
			Result_Score_Wave_05.text = "" + Result_wave_score[4] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_05.gameObject, 4);
			Result_Score_Wave_06.text = "" + Result_wave_score[5] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_06.gameObject, 5);
			Result_Score_Wave_07.text = "" + Result_wave_score[6] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_07.gameObject, 6);
			Result_Score_Wave_08.text = "" + Result_wave_score[7] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_08.gameObject, 7);
			Result_Score_Wave_09.text = "" + Result_wave_score[8] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_09.gameObject, 8);
			Result_Score_Wave_10.text = "DEFEATED";
			Result_Score_Wave_10.color = new Color(1, 0.2f, 0.2f, 0);
		} else if(current_wave == 10) {
			Result_Score_Wave_01.text = "" + Result_wave_score[0] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_01.gameObject, 0);
			Result_Score_Wave_02.text = "" + Result_wave_score[1] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_02.gameObject, 1);
			Result_Score_Wave_03.text = "" + Result_wave_score[2] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_03.gameObject, 2);
			Result_Score_Wave_04.text = "" + Result_wave_score[3] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_04.gameObject, 3);
			Result_Score_Wave_05.text = "" + Result_wave_score[4] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_05.gameObject, 4);
			Result_Score_Wave_06.text = "" + Result_wave_score[5] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_06.gameObject, 5);
			Result_Score_Wave_07.text = "" + Result_wave_score[6] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_07.gameObject, 6);
			Result_Score_Wave_08.text = "" + Result_wave_score[7] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_08.gameObject, 7);
			Result_Score_Wave_09.text = "" + Result_wave_score[8] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_09.gameObject, 8);
			Result_Score_Wave_10.text = "" + Result_wave_score[9] + " pts";
			Instantiate_Rank_Label (Result_Score_Wave_10.gameObject, 9);
		}

		// Fades out the wave display before fading in the result panel.
		TweenAlpha.Begin (this.gameObject, 0.2f, 0f);
		yield return new WaitForSeconds (0.2f);  
		TweenAlpha.Begin (Result_Panel, 0.2f, 1f);

		yield return new WaitForSeconds (0.065f);  
		// Each row slides in from local x -120 at its own height. Rows that weren't written above
		// still animate in.
		iTween.MoveFrom (Result_Score_Wave_01.gameObject, iTween.Hash("position", new Vector3(-120, Result_Score_Wave_01.transform.localPosition.y, 1), "easetype", iTween.EaseType.easeOutQuad, "time", 0.1f, "islocal", true));
		TweenAlpha.Begin(Result_Score_Wave_01.gameObject, 0.2f, 1f);

		yield return new WaitForSeconds (0.065f);  
		iTween.MoveFrom (Result_Score_Wave_02.gameObject, iTween.Hash("position", new Vector3(-120, Result_Score_Wave_02.transform.localPosition.y, 1), "easetype", iTween.EaseType.easeOutQuad, "time", 0.1f, "islocal", true));
		TweenAlpha.Begin(Result_Score_Wave_02.gameObject, 0.2f, 1f);

		yield return new WaitForSeconds (0.065f);  
		iTween.MoveFrom (Result_Score_Wave_03.gameObject, iTween.Hash("position", new Vector3(-120, Result_Score_Wave_03.transform.localPosition.y, 1), "easetype", iTween.EaseType.easeOutQuad, "time", 0.1f, "islocal", true));
		TweenAlpha.Begin(Result_Score_Wave_03.gameObject, 0.2f, 1f);

		yield return new WaitForSeconds (0.065f);  
		iTween.MoveFrom (Result_Score_Wave_04.gameObject, iTween.Hash("position", new Vector3(-120, Result_Score_Wave_04.transform.localPosition.y, 1), "easetype", iTween.EaseType.easeOutQuad, "time", 0.1f, "islocal", true));
		TweenAlpha.Begin(Result_Score_Wave_04.gameObject, 0.2f, 1f);

		yield return new WaitForSeconds (0.065f);  
		iTween.MoveFrom (Result_Score_Wave_05.gameObject, iTween.Hash("position", new Vector3(-120, Result_Score_Wave_05.transform.localPosition.y, 1), "easetype", iTween.EaseType.easeOutQuad, "time", 0.1f, "islocal", true));
		TweenAlpha.Begin(Result_Score_Wave_05.gameObject, 0.2f, 1f);

		yield return new WaitForSeconds (0.065f);  
		iTween.MoveFrom (Result_Score_Wave_06.gameObject, iTween.Hash("position", new Vector3(-120, Result_Score_Wave_06.transform.localPosition.y, 1), "easetype", iTween.EaseType.easeOutQuad, "time", 0.1f, "islocal", true));
		TweenAlpha.Begin(Result_Score_Wave_06.gameObject, 0.2f, 1f);

		yield return new WaitForSeconds (0.065f);  
		iTween.MoveFrom (Result_Score_Wave_07.gameObject, iTween.Hash("position", new Vector3(-120, Result_Score_Wave_07.transform.localPosition.y, 1), "easetype", iTween.EaseType.easeOutQuad, "time", 0.1f, "islocal", true));
		TweenAlpha.Begin(Result_Score_Wave_07.gameObject, 0.2f, 1f);

		yield return new WaitForSeconds (0.065f);  
		iTween.MoveFrom (Result_Score_Wave_08.gameObject, iTween.Hash("position", new Vector3(-120, Result_Score_Wave_08.transform.localPosition.y, 1), "easetype", iTween.EaseType.easeOutQuad, "time", 0.1f, "islocal", true));
		TweenAlpha.Begin(Result_Score_Wave_08.gameObject, 0.2f, 1f);

		yield return new WaitForSeconds (0.065f);  
		iTween.MoveFrom (Result_Score_Wave_09.gameObject, iTween.Hash("position", new Vector3(-120, Result_Score_Wave_09.transform.localPosition.y, 1), "easetype", iTween.EaseType.easeOutQuad, "time", 0.1f, "islocal", true));
		TweenAlpha.Begin(Result_Score_Wave_09.gameObject, 0.2f, 1f);

		yield return new WaitForSeconds (0.065f);  
		iTween.MoveFrom (Result_Score_Wave_10.gameObject, iTween.Hash("position", new Vector3(-120, Result_Score_Wave_10.transform.localPosition.y, 1), "easetype", iTween.EaseType.easeOutQuad, "time", 0.1f, "islocal", true));
		TweenAlpha.Begin(Result_Score_Wave_10.gameObject, 0.2f, 1f);

		yield return new WaitForSeconds (0.2f);  

		// The summary values slide in from fixed local positions, 0.2 s apart.
		iTween.MoveFrom (Result_Wave_Cleared, iTween.Hash("position", new Vector3(200, 75, 1), "easetype", iTween.EaseType.easeOutQuad, "time", 0.3f, "islocal", true));
		TweenAlpha.Begin (Result_Wave_Cleared, 0.4f, 1f);

		yield return new WaitForSeconds (0.2f);  
		iTween.MoveFrom (Result_Score, iTween.Hash("position", new Vector3(200, -6, 1), "easetype", iTween.EaseType.easeOutQuad, "time", 0.3f, "islocal", true));
		TweenAlpha.Begin (Result_Score, 0.4f, 1f);

		yield return new WaitForSeconds (0.2f);  
		iTween.MoveFrom (Result_total_score, iTween.Hash("position", new Vector3(200, -153, 1), "easetype", iTween.EaseType.easeOutQuad, "time", 0.3f, "islocal", true));
		TweenAlpha.Begin (Result_total_score, 0.4f, 1f);

		yield return new WaitForSeconds (0.2f);  
		// The button scales to its final size while it slides in.
		TweenScale.Begin(Continue_Button.gameObject, 0.2f, new Vector3(0.58f, 0.58f, 0.46f));  
		iTween.MoveFrom (Continue_Button, iTween.Hash("position", new Vector3(200, -242, 1), "easetype", iTween.EaseType.easeOutQuad, "time", 0.15f, "islocal", true));

	}

	/// <summary>
	/// Adds a rank badge to a result row. The int argument is a wave index, used to look up the
	/// rank recorded in Result_wave_rank. That rank picks one of six prefabs, Prefabs/Tower/Rank_0
	/// to Rank_5, from a Resources folder. The copy is created far off-screen, then parented to the
	/// row and given a fixed local offset at half scale.
	/// </summary>
	void  Instantiate_Rank_Label(GameObject obj, int rank) {
		GameObject rank_prefab = (GameObject)Instantiate(Resources.Load("Prefabs/Tower/Rank_"+Result_wave_rank[rank], typeof(GameObject)), new Vector3(-1000,-1000,-1000), new Quaternion(0,0,0,0)); 
		rank_prefab.transform.parent = obj.transform;
		rank_prefab.transform.localPosition = new Vector3(-114,-0.8f,1);
		rank_prefab.transform.localScale = new Vector3(0.5f, 0.5f, 1);
	}

	/// <summary>
	/// Tween update callbacks for Finish_Wave, called by name through iTween's onUpdate.
	/// </summary>
	void UpdateScoreValue(int Value) {
		Total_Score_Num.text = ""+Value;
	}
	void UpdateScoreBonus(int Value) {
		Bonus_Score.text = "+" + Value;
	}
	/// <summary>
	/// Writes the LoadResourceType preference, then loads the Tower scene through GameSceneUtility,
	/// so the value is already stored when the load starts.
	/// </summary>
	public void ExitTower() {
		PlayerPrefs.SetString("LoadResourceType", "clearCharacterBattleEffect");
		GameSceneUtility.LoadSceneWithLoading("Tower");	
	}

	
}
