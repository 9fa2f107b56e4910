/*
 * Runs the PVP battle result screen. EndBattle registers this controller with the event or friend
 * service and sends the battle result. Result_Flow takes the score before the match and the score
 * change, shows victory or defeat, and counts the score. In ranked play it may also run ShowRank
 * and wait until SetFinishRankup sets isRankupFinish. oldRank is read in EndBattle before the
 * result is sent, so IsRankUp and ShowRank compare the badge from before the match with the
 * current one. VisitCharacter either calls VisitCharacterResult directly or requests the
 * opponent's character data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PVP_Result_Controller : MonoBehaviour
{
	private EventSystem_Service event_service;
	private FriendSystem_Service friend_service;

	public GameObject Header_Victory;
	public GameObject Header_Defeat;
	public GameObject Button_Panel;
	public GameObject Rankup_RankName;
	public GameObject Rankup_Continue;
	public GameObject Rankup_Effect;
	public GameObject Rankup_Panel;
	public UILabel Total_Score_Label;
	public UILabel Add_Score_Label;
	public UILabel Total_Score_Text;
	public UILabel Rankup_RankLabel;
	public UILabel Rankup_Header;
	public UISprite Rankup_Badge;
	public bool isWinner;
	public bool isRankupFinish;

	/// <summary>
	/// Rank before the end-of-battle request. It must be set by EndBattle before Result_Flow runs,
	/// or the comparison uses the default 0.
	/// </summary>
	private int oldRank;
	private Game_Sound_Manager SoundManager;
	private GameObject rankUpEffect;


    void Start ()
    {
    	event_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<EventSystem_Service>();
		friend_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<FriendSystem_Service>();
		// Looked up only if not already assigned.
		if (SoundManager == null)
		SoundManager = GameObject.Find("Game_Sound_Manager").GetComponent<Game_Sound_Manager>();
    }

    public void EndBattle(string result, bool isRankPvp)
    {
    	if (isRankPvp)
    	{
	    	// Read before sendEndPvPBattle, so it holds the rank from before this match. IsRankUp
	    	// reads the current rank later.
	    	oldRank = event_service.GetCurrentPVPRank();
	    	event_service.SetPvpController(this);
			friend_service.SetPvpController(this);
	    	event_service.sendEndPvPBattle(result);
    	}
    	else
    	{
    		// No Ranking
    		friend_service.SetPvpController(this);
    		friend_service.sendEndBattlePvpFriend(result);
    	}
    }

	public IEnumerator Result_Flow(int Total_Score, int Add_Score, bool isWin, bool isRankPvp)
	{
		isWinner = isWin;
		if (isRankPvp)
		{
	    	// Starts at the score before the match, then is animated up to Total_Score+Add_Score.
	    	Total_Score_Label.text = "" + Total_Score;
			if (isWinner)
			{
				TweenAlpha.Begin(Header_Victory, 0, 1);
				TweenAlpha.Begin(Header_Defeat, 0, 0);
				Add_Score_Label.gradientBottom = new Color(0/255f, 255/255f, 0/255f);
				Add_Score_Label.text = "+"+Add_Score;
			}
			else
			{
				TweenAlpha.Begin(Header_Victory, 0, 0);
				TweenAlpha.Begin(Header_Defeat, 0, 1);
				Add_Score_Label.gradientBottom = new Color(255/255f, 0, 0/255f);
				// No sign is added for a loss, so the text relies on Add_Score's own sign, e.g.
				// -15 shows "-15".
				Add_Score_Label.text = ""+Add_Score;
			}
			TweenAlpha.Begin(this.gameObject, 0.2f, 1);
			yield return new WaitForSeconds(1.2f);
			// Two 0.8 s linear tweens run at once. With Total_Score 1000 and Add_Score 25, the
			// total counts 1000→1025 through UpdateScoreValue while the bonus counts 25→0 through
			// UpdateScoreBonus. The 1.2 s wait that follows lets both finish.
			iTween.ValueTo(this.gameObject, iTween.Hash("from", Total_Score, "to", Total_Score+Add_Score, "time", 0.8f, "onUpdate", "UpdateScoreValue", "easetype", iTween.EaseType.linear));
			iTween.ValueTo(this.gameObject, iTween.Hash("from", Add_Score, "to", 0, "time", 0.8f, "onUpdate", "UpdateScoreBonus", "easetype", iTween.EaseType.linear));

			yield return new WaitForSeconds(1.2f);
			TweenAlpha.Begin(Add_Score_Label.gameObject, 0.2f, 0);
			yield return new WaitForSeconds(0.2f);
			// Compares badge sprites rather than raw scores, so only a badge change opens the rank
			// panel.
			if (IsRankUp(Total_Score, (Total_Score+Add_Score)))
			{
				isRankupFinish = false;
				StartCoroutine(ShowRank(Total_Score, (Total_Score+Add_Score)));
				// ShowRank never sets this flag itself. Result_Flow waits here until
				// SetFinishRankup is called, and only then are the buttons shown.
				yield return new WaitUntil(()=>isRankupFinish == true);
				TweenScale.Begin(Rankup_Panel, 0.05f, new Vector3(1, 0, 1));
			}
		}
		else
		{
			// Friendly matches hide all score labels.
			Total_Score_Text.alpha = 0;
			Total_Score_Label.alpha = 0;
			Add_Score_Label.alpha = 0;
			if (isWinner)
			{
				TweenAlpha.Begin(Header_Victory, 0, 1);
				TweenAlpha.Begin(Header_Defeat, 0, 0);
			}
			else
			{
				TweenAlpha.Begin(Header_Victory, 0, 0);
				TweenAlpha.Begin(Header_Defeat, 0, 1);
			}
			TweenAlpha.Begin(this.gameObject, 0.2f, 1);
			yield return new WaitForSeconds(1f);
		}

		yield return new WaitForSeconds(0.2f);
		// Slides the button panel up from 300 units below its local position.
		iTween.MoveFrom(Button_Panel, iTween.Hash("position", new Vector3(0,-300,0), "time", 0.3f, "easetype", iTween.EaseType.easeOutBack, "islocal", true));
		TweenAlpha.Begin(Button_Panel.gameObject, 0.2f, 1);
	}

	public void VisitCharacter()
	{
		// When GAME_MODE is "CLIENT" or unset, no request is sent and the Visit scene loads as
		// non-ranked.
		if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
		{
			// Mock PVP
			VisitCharacterResult(false);
		}
		else
		{
			CharacterManager character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
			// Ranked matches visit the PVP enemy; other matches visit the current friend.
			if (character_manager.GetCurrentPlayerCharacter().isRankPvp)
			friend_service.sendGetFriendCharacterData(event_service.GetPvpEnemyId());
			else
			friend_service.sendGetFriendCharacterData(friend_service.GetCurrentFriendId());
		}
	}

	public void VisitCharacterResult(bool isRankPvp)
	{
		PlayerPrefs.SetString("LoadResourceType", "clearCharacterBattleEffect,clearPvpCharacterBattleEffect");
		// The previous scene is "PVP" for ranked play and "Class_select" otherwise.
		if (isRankPvp)
		GameSceneUtility.LoadSceneWithLoadingAndPreviousScene("Visit", "PVP");
		else
		GameSceneUtility.LoadSceneWithLoadingAndPreviousScene("Visit", "Class_select");
		
	}

    void UpdateScoreValue(int Value)
	{
		Total_Score_Label.text = "" + Value;
	}

	void UpdateScoreBonus(int Value)
	{
		if (isWinner)
		Add_Score_Label.text = "+"+Value;
		else
		Add_Score_Label.text = ""+Value;
	}

	/// <summary>
	/// Returns true whenever the badge differs, which includes a drop as well as a rise.
	/// </summary>
	bool IsRankUp(int oldScore, int newScore)
	{
		bool result = false;
		int newRank = event_service.GetCurrentPVPRank();
		string oldBadge = GameWordingUtility.Get_BadgeSprite(oldRank, oldScore);
		string newBadge = GameWordingUtility.Get_BadgeSprite(newRank, newScore);
		if (oldBadge != newBadge)
		result = true;
		return result;
	}

	IEnumerator ShowRank(int oldScore, int newScore)
	{
		int currentRank = event_service.GetCurrentPVPRank();
		string oldBadge = GameWordingUtility.Get_BadgeSprite(oldRank, oldScore);
		string newBadge = GameWordingUtility.Get_BadgeSprite(currentRank, newScore);
		string OldBadgeName = GameWordingUtility.Get_BadgeName(oldRank, oldScore);
		string newBadgeName = GameWordingUtility.Get_BadgeName(currentRank, newScore);

		string affixWord = "UP";
		// Chooses the header text from the score direction, so a negative Add_Score shows "RANK
		// DOWN".
		if (oldScore > newScore)
		affixWord = "DOWN";

        Rankup_Header.text = "RANK " + affixWord;
		Rankup_Badge.spriteName = oldBadge;
		Rankup_RankLabel.text = OldBadgeName;

		TweenAlpha.Begin(Rankup_Panel, 0.1f, 1);
		yield return new WaitForSeconds(0.1f);
		TweenAlpha.Begin(Rankup_Header.gameObject, 0.3f, 1);
		TweenAlpha.Begin(Rankup_Badge.gameObject, 0.3f, 1);

		yield return new WaitForSeconds(1.5f);
		// If the player already called SetFinishRankup during the 1.6 s of waiting, the effect and
		// the sound are skipped.
		if (!isRankupFinish)
		{
			rankUpEffect = Instantiate(Rankup_Effect, Rankup_Badge.transform.position, Quaternion.identity);
			yield return new WaitForSeconds(0.2f);
			if (isWinner)
			SoundManager.PlaySFX_Exclaimation(Game_Sound_Manager.AudioIndex.PVP_RANK_UP);
			else
			SoundManager.PlaySFX_Exclaimation(Game_Sound_Manager.AudioIndex.PVP_RANK_DOWN);
		}

		iTween.ShakePosition(Rankup_Badge.gameObject, new Vector3(0.11f, 0.11f, 1), 1.6f);
		TweenScale.Begin(Rankup_Badge.gameObject, 1.6f, new Vector3(2, 2, 1));

		yield return new WaitForSeconds(1.41f);
		Rankup_Badge.spriteName = newBadge;
		// An empty sprite name for the new badge is shown as "NO RANK".
		if (newBadge == string.Empty)
		Rankup_RankLabel.text = "NO RANK";
		else
		Rankup_RankLabel.text = newBadgeName;
		iTween.ScaleTo(Rankup_Badge.gameObject, iTween.Hash("time", 0.15f, "scale", new Vector3(2.5f, 2.5f, 1), "easetype", iTween.EaseType.easeOutBack));
		iTween.ScaleTo(Rankup_RankName, iTween.Hash("time", 0.15f, "scale", new Vector3(1, 1, 1), "easetype", iTween.EaseType.easeOutBack));

		yield return new WaitForSeconds(1f);
		TweenScale.Begin(Rankup_Continue, 0.1f, new Vector3(1, 1, 1));
	}

	/// <summary>
	/// Releases Result_Flow's wait and destroys the spawned effect if there is one. ShowRank's
	/// remaining steps keep running.
	/// </summary>
	public void SetFinishRankup()
	{
		isRankupFinish = true;
		if (rankUpEffect != null)
		Destroy(rankUpEffect);
	}
}
