/*
 * Shows the immortal boss total score, eight milestone checkmarks and two ranking lists that share
 * 21 row slots. Start fixes the milestone thresholds and hides every check, and UpdateTotalScore
 * shows the score and reveals each milestone reached. When GAME_MODE is "CLIENT" or unset, the
 * ranking methods fill the lists with random sample players. Otherwise GetAllScore sends requests
 * through the service, and GetAllScoreResult, GetTopRanking and GetNearRanking only store what
 * comes back, so the matching display methods must run afterwards to show it. Slots and the
 * service are looked up once and cached.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using com.pelroFen.chaosSphere.common.networkObject;

public class Immortal_Display_Controller : MonoBehaviour {
	
	public UILabel Total_Score_Front;
	public UILabel Total_Score_Back;
	
	public UILabel MileStone_Score_01;
	public UILabel MileStone_Score_02;
	public UILabel MileStone_Score_03;
	public UILabel MileStone_Score_04;
	public UILabel MileStone_Score_05;
	public UILabel MileStone_Score_06;
	public UILabel MileStone_Score_07;
	public UILabel MileStone_Score_08;

	public UISprite MileStone_Check_01;
	public UISprite MileStone_Check_02;
	public UISprite MileStone_Check_03;
	public UISprite MileStone_Check_04;
	public UISprite MileStone_Check_05;
	public UISprite MileStone_Check_06;
	public UISprite MileStone_Check_07;
	public UISprite MileStone_Check_08;
	
	private List<RankingSlotDetail_Setting> rankingSlotList;
	private List<CharacterScore> topRanking;  
	private List<CharacterScore> nearRanking;
	
	private ImmortalBossSystem_Service immortalBoss_service;
	
	private int TotalScore, Score01, Score02, Score03, Score04; 
	private int Score05, Score06, Score07, Score08; 
	
	private bool isGetComponent;
	
	// Use this for initialization
	void Start () {
		
		GetAllComponent();
		TotalScore = 0;
		
		Score01 = 200000;
		Score02 = 600000;
		Score03 = 1300000;
		Score04 = 2250000;
		Score05 = 3400000;
		Score06 = 4650000;
		Score07 = 6000000;
		Score08 = 7500000;
		
		Total_Score_Front.text = TotalScore + " pts";
		Total_Score_Back.text = TotalScore + " pts";
		
		MileStone_Score_01.text = "" + Score01;
		MileStone_Score_02.text = "" + Score02;
		MileStone_Score_03.text = "" + Score03;
		MileStone_Score_04.text = "" + Score04;
		MileStone_Score_05.text = "" + Score05;
		MileStone_Score_06.text = "" + Score06;
		MileStone_Score_07.text = "" + Score07;
		MileStone_Score_08.text = "" + Score08;
		
		// All checks start hidden, and UpdateTotalScore only ever sets them to 1, so once revealed
		// a check stays visible.
		MileStone_Check_01.alpha = 0f;
		MileStone_Check_02.alpha = 0f;
		MileStone_Check_03.alpha = 0f;
		MileStone_Check_04.alpha = 0f;
		MileStone_Check_05.alpha = 0f;
		MileStone_Check_06.alpha = 0f;
		MileStone_Check_07.alpha = 0f;
		MileStone_Check_08.alpha = 0f;
	}

	public void UpdateTotalScore ()
	{
		Total_Score_Front.text = TotalScore + " pts";
		Total_Score_Back.text = TotalScore + " pts";
		
		// Each threshold is tested on its own, so a total of 1,500,000 reveals checks 01 to 03 and
		// leaves 04 to 08 hidden.
		if( TotalScore >= Score01) MileStone_Check_01.alpha = 1f;
		if( TotalScore >= Score02) MileStone_Check_02.alpha = 1f;
		if( TotalScore >= Score03) MileStone_Check_03.alpha = 1f;
		if( TotalScore >= Score04) MileStone_Check_04.alpha = 1f;
		if( TotalScore >= Score05) MileStone_Check_05.alpha = 1f;
		if( TotalScore >= Score06) MileStone_Check_06.alpha = 1f;
		if( TotalScore >= Score07) MileStone_Check_07.alpha = 1f;
		if( TotalScore >= Score08) MileStone_Check_08.alpha = 1f;
	}
	public void GetAllScore ()
	{
		// An unset GAME_MODE counts as client mode, here and in both ranking methods.
		if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
		{
			UpdateTotalScore();
			Get_ScoreAndRanking();
			Get_NearPlayerScoreAndRanking();
		}
		else
		{
			// Send Data - Total Immortal Boss Score to Server
			immortalBoss_service.sendGetSumScore(this);

			// Send Data - Get Top Ranking
			immortalBoss_service.sendGetTopPlayer();
		
			// Send Data - Get Near Ranking
			immortalBoss_service.sendGetNearPlayerScore();
		}
	}
	public void GetAllScoreResult(int score)
	{
		TotalScore = score;
	}
	public void GetTopRanking(List<CharacterScore> topRankingList)
	{
		topRanking = topRankingList;
	}
	public void GetNearRanking(List<CharacterScore> nearRankingList)
	{
		nearRanking = nearRankingList;
	}
	//DisplayTopRankings
	public void Get_ScoreAndRanking()
	{
		//CLIENT
		if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
		{
			// Client mode builds 10 to 29 sample players, because the int overload of Random.Range
			// excludes its upper bound.
			int TopPlayers = 0;
			TopPlayers = Random.Range(10, 30);
			topRanking = new List<CharacterScore>();

			for (int i = 0; i < TopPlayers; i++)
			{
				string _name = GenName();
				string _gender = GenGender();
				string _job = GenJob();
				int _par_lv = GenLv();
				
				// Entry i gets rank i+1 and score 50000 - i*1000, so the list starts at 50000 for
				// rank 1 and drops 1000 per rank, giving 31000 at rank 20.
				CharacterScore charScore = new CharacterScore(new BriefCharacter(i, _name + (i+1) , _gender, _job, _par_lv), 50000-(i*1000), (i+1));
				topRanking.Add(charScore);
			}
		}
		
		// Outside client mode this shows whatever GetTopRanking last stored; at most 20 rows are
		// filled and the 21st slot is hidden.
		Show_ScoreAndRanking(topRanking, 20);
	}
	
	//Get Player Rank
	public void Get_NearPlayerScoreAndRanking()
	{
		//CLIENT
		if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
		{
			nearRanking = new List<CharacterScore>();
			
			int CurrentPlayerRanking = 0;
			int CurrentPlayerScore = 0;
			
			// The player's rank is 11 to 29, so the 20-entry window from rank-10 to rank+9 never
			// starts below rank 1. For example, rank 15 gives ranks 5 to 24, with the player 11th.
			CurrentPlayerRanking = Random.Range(11, 30);
			CurrentPlayerScore = Random.Range(10000, 30000);
			
			for (int i=CurrentPlayerRanking - 10 ; i < CurrentPlayerRanking + 10 ; i++) 
			{
				if(i == CurrentPlayerRanking) 
				{
					string _name = GenName();
					string _gender = GenGender();
					string _job = GenJob();
					int _par_lv = GenLv();

					// Every entry, the player's included, lowers the running score by 0 to 999, so
					// scores never rise down the list.
					CurrentPlayerScore= CurrentPlayerScore - (Random.Range (0, 1000));
	
					// The player's entry takes the current character's id so its slot shows the
					// your-rank marker; its name, gender, job and level are still random.
					CharacterManager characterManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
					CharacterScore charScore = new CharacterScore(new BriefCharacter(int.Parse(characterManager._playerList[characterManager.characterIndex]._id),
						_name + (i+1), 
						_gender, 
						_job, 
						_par_lv), 
						CurrentPlayerScore, 
						i);
	
					nearRanking.Add(charScore);
				}
				else
				{
					string _name = GenName();
					string _gender = GenGender();
					string _job = GenJob();
					int _par_lv = GenLv();

					CurrentPlayerScore= CurrentPlayerScore - (Random.Range (0, 1000));
					
					// Unlike the top list, the rank here is i itself, while the name suffix is
					// i+1.
					CharacterScore charScore = new CharacterScore(new BriefCharacter(i, _name + (i+1) , _gender, _job, _par_lv), CurrentPlayerScore, i);
					
					nearRanking.Add(charScore);
				}
			}
		}
		
		// Up to 21 rows may be shown, though client mode produces only 20.
		Show_ScoreAndRanking(nearRanking, 21);
	}
	
	//Display Score and Rank, and AccountDetail
	public void Show_ScoreAndRanking(List<CharacterScore> characterScoreList, int maxSlot)
	{
		// Called here too so the slots exist even if this runs before Start.
		GetAllComponent();
		for(int i=1;i <= 21;i++)
		{
			// Slot i shows entry i-1 only when the list has that entry and i is within maxSlot.
			// Every other slot is deactivated, which clears rows left over from a longer previous
			// list.
			if(i <= characterScoreList.Count && i <= maxSlot)
			{
				// _player_level _player_name _score _rank _job _gender
				rankingSlotList[i-1].SetSlotDetail(characterScoreList[i-1].getBriefCharacter().getCharacterId().ToString(), characterScoreList[i-1].getRank(),
					characterScoreList[i-1].getBriefCharacter().getLevel(), characterScoreList[i-1].getBriefCharacter().getName(), characterScoreList[i-1].getScore(),
					characterScoreList[i-1].getBriefCharacter().getJob(), characterScoreList[i-1].getBriefCharacter().getGender());
				rankingSlotList[i-1].gameObject.SetActive(true);
			}
			else
			{
				rankingSlotList[i-1].gameObject.SetActive(false);
			}	
		}
	}
	
	private void GetAllComponent()
	{
		if(!isGetComponent)
		{
			immortalBoss_service = UnityEngine.GameObject.Find("Game_Service_Manager").GetComponentInChildren<ImmortalBossSystem_Service>();
			
			rankingSlotList = new List<RankingSlotDetail_Setting>();
			for(int i=1; i<22 ;i++)
			{
				// Slots are found by the paths Ranking1 to Ranking21, and their order in this list
				// is the row order Show_ScoreAndRanking uses.
				rankingSlotList.Add(transform.Find("Ranking/Ranking_Panel/Scroll View/Ranking"+i).GetComponent<RankingSlotDetail_Setting>());
			}
			isGetComponent = true;
		}
	}

	private string GenName()
	{
		string[] Name = {"Aren", "Bolt", "Cyra","Dax","Eno","Fyn"};	
		int randNum = UnityEngine.Random.Range(0, Name.Length);
		return Name[randNum];
	}
	private string GenGender()
	{
		string[] Gender = {"male", "female"};
		int randNum = UnityEngine.Random.Range(0, Gender.Length);
		return Gender[randNum];
	}
	private string GenJob()
	{
		string[] Job = {"warrior", "mage", "ranger", "thief"};
		int randNum = UnityEngine.Random.Range(0, Job.Length);
		return Job[randNum];
	}
	private int GenLv()
	{
		int randomNumber = UnityEngine.Random.Range(1, 31);
		return randomNumber;
	}
}
