/*
 * Fills one ranking row with rank, level, name, score, a player icon built from gender and job, a
 * medal icon for the rank tier, and a marker shown only for the current character. Child widgets
 * and the character manager are found on the first SetSlotDetail call and cached.
 */
using UnityEngine;

public class RankingSlotDetail_Setting : MonoBehaviour {

	private CharacterManager characterManager;
	
	private UILabel playerRank;
	private UILabel playerLv;
	private UILabel playerName;
	private UILabel playerScore;
	
	private UISprite rankingIcon;
	private UISprite playerIcon;

	private GameObject yourRankObj;
	
	private bool isGetComponent;
	
	// Use this for initialization
	
	void Start () {
	}

	public void SetSlotDetail(string characterId, int rank, int lv, string name, int score, string job, string gender) 
	{
		GetAllComponent();
	    playerRank.text = rank.ToString();
		playerLv.text = "Lv. " + lv.ToString();
		playerName.text = name;
		playerScore.text = score.ToString();
		
		// For example, a female mage gives "Player_icon_female_mage".
		playerIcon.spriteName = "Player_icon_" + gender + "_" + job;
	    
		// Rank 1 is platinum, 2 to 4 gold, 5 to 10 silver and 11 to 20 bronze; any rank above 20
		// clears the icon.
		if(rank == 1)
		{
			rankingIcon.spriteName = "Rank04_Platinum";
		}
		else if(rank < 5)
		{
			rankingIcon.spriteName = "Rank03_Gold";
		}
		else if(rank < 11)
		{
			rankingIcon.spriteName = "Rank02_Silver";
		}
		else if(rank < 21)
		{
			rankingIcon.spriteName = "Rank01_Bronze";
		}
		else
		{
			rankingIcon.spriteName = "";
		}
		
		// Ids are compared as strings against whichever character is selected at the moment the
		// row is filled.
		if(characterId.ToString() == characterManager._playerList[characterManager.characterIndex]._id)
		{
			yourRankObj.SetActive(true);
		}
		else
		{
			yourRankObj.SetActive(false);
		}
	}
	
	private void GetAllComponent()
	{
		if(!isGetComponent)
		{
			playerRank = transform.Find("Rank_icon/label_rank").GetComponent<UILabel>();
			playerLv = transform.Find("Inner_Frame/label_player_level").GetComponent<UILabel>();
			playerName = transform.Find("Inner_Frame/label_player_name").GetComponent<UILabel>();
			playerScore = transform.Find("Inner_Frame/label_score").GetComponent<UILabel>();
			
			playerIcon = transform.Find("Player_icon_frame/Player_Icon").GetComponent<UISprite>();
			rankingIcon = transform.Find("Rank_icon").GetComponent<UISprite>();
			yourRankObj = transform.Find("Your_rank_base").gameObject;
			characterManager = UnityEngine.GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
			
			isGetComponent = true;
		}
	}
}
