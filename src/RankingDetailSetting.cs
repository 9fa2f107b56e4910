/*
 * Fills one row of a ranking list from a CharacterScore. Set_PVPRanking or Set_TowerRanking stores
 * the score, visit callback, mode and own-row flag, then calls Set_RankingDetail to write the
 * labels, sprites and layout. Child widgets are looked up once, on the first fill, and their
 * prefab layout values are captured at that moment so later fills can restore them. The visit
 * button is hidden on the player's own row; on any other row its click list is replaced with the
 * stored callback.
 */
using UnityEngine;
using com.pelroFen.chaosSphere.common.networkObject;

public class RankingDetailSetting : MonoBehaviour
{
    public enum RankingType
    {
		PVP,
        Tower
    }
	
	
	private RankingType rankingType;
	
	private UILabel characterName;
	private UILabel guildName;
	private UILabel rankName;
	private UILabel rankScore;
	private UILabel rankNumer;
	private UILabel bgScore;
	
	private UISprite characterSprite;
	private UISprite rankingSprite;
	
	private UIButton visitButton;
	
	private CharacterScore currentRanking;
	
	private EventDelegate.Callback buttonEvent;
	
	private bool isGetComponent = false;
	private bool isMyRanking = false;
	
	private Vector3 defaultScorePosition;
	private int defaultScoreWidth;
	private int defaultScoreHeight;
	private float defaultBgScoreAlpha;
	private float defaultRankNameAlpha;
	private float defaultBadgeAlpha;
	
	/// <summary>
	/// Finds widgets by fixed child paths under this row. If a path is missing, Find returns null
	/// and the GetComponent call throws.
	/// </summary>
	private void GetAllComponent()
	{
		 characterName = transform.Find("Inner_Frame/Label_Name").GetComponent<UILabel>();
		 guildName = transform.Find("Inner_Frame/Label_Guild").GetComponent<UILabel>();
		 rankName = transform.Find("Inner_Frame/Label_Rank").GetComponent<UILabel>();
		 rankScore = transform.Find("Inner_Frame/Label_Score").GetComponent<UILabel>();
		 rankNumer = transform.Find("Inner_Frame/Label_Num").GetComponent<UILabel>();
		 bgScore = transform.Find("Inner_Frame/BG_Label_Score").GetComponent<UILabel>();
		
		 characterSprite = transform.Find("Picture_Frame/Pic_Sprite").GetComponent<UISprite>();
		 rankingSprite = transform.Find("Inner_Frame/Badge_Sprite").GetComponent<UISprite>();
		
		 visitButton = transform.Find("Visit_Button").GetComponent<UIButton>();
		
		 // These are read before any fill has changed the widgets, so they hold the prefab layout
		 // that both mode branches restore from.
		 defaultScorePosition = rankScore.transform.localPosition;
		 defaultScoreWidth = rankScore.width;
		 defaultScoreHeight = rankScore.height;
		 defaultBgScoreAlpha = bgScore.alpha;
		 defaultRankNameAlpha = rankName.alpha;
		 defaultBadgeAlpha = rankingSprite.alpha;
		
		 isGetComponent = true;
	}
	

	private void Set_RankingDetail()
	{
		if(!isGetComponent) GetAllComponent();
		
		characterName.text = currentRanking.getBriefCharacter().getName();
        // The guild label is always cleared; the score data is not used for it.
        guildName.text = string.Empty;
		// The badge name and the badge sprite both come from the same rank and score pair.
		rankName.text = GameWordingUtility.Get_BadgeName(currentRanking.getRank(), currentRanking.getScore());
		rankScore.text = currentRanking.getScore().ToString();
        rankNumer.text = currentRanking.getRank().ToString();
		// The atlas name is built from the lowercased gender and job, so gender "Male" and job
		// "Knight" give "Player_icon_male_knight".
		characterSprite.spriteName = "Player_icon_" + currentRanking.getBriefCharacter().getGender().ToLower() + "_" + currentRanking.getBriefCharacter().getJob().ToLower();
		rankingSprite.spriteName = GameWordingUtility.Get_BadgeSprite(currentRanking.getRank(), currentRanking.getScore());
		
		// PVP raises the badge alpha and Tower moves the score; each mode restores the prefab
		// values of what the other mode changes, so a reused row shows one layout.
		if(rankingType == RankingType.PVP)
		{
			rankName.alpha = 1f;
			rankingSprite.alpha = 1f;
			rankScore.transform.localPosition = defaultScorePosition;
			rankScore.width = defaultScoreWidth;
			rankScore.height = defaultScoreHeight;
			bgScore.alpha = defaultBgScoreAlpha;
		}
		else if(rankingType == RankingType.Tower)
		{
			// Tower mode moves the score to a fixed spot and size and fully shows the score
			// background.
			rankScore.transform.localPosition = new Vector3(276, -10, 0);
			rankScore.width = 150;
			rankScore.height = 39;
			bgScore.alpha = 1f;
			rankName.alpha = defaultRankNameAlpha;
			rankingSprite.alpha = defaultBadgeAlpha;
		}
		
		if(isMyRanking)
		{
			visitButton.gameObject.SetActive(false);			
		}
		else 
		{
			visitButton.gameObject.SetActive(true);
			Set_ButtonEvent();
		}

		
	}
	
	/// <summary>
	/// Nothing fills the row on its own, so a setter must be called before the row shows data.
	/// </summary>
	public void Set_PVPRanking(CharacterScore newRanking, EventDelegate.Callback newButtonEvent, bool _isMyRanking)
	{
		currentRanking = newRanking;
		buttonEvent = newButtonEvent;
		rankingType = RankingType.PVP;
		isMyRanking = _isMyRanking;
		Set_RankingDetail();
	}
	
	public void Set_TowerRanking(CharacterScore newRanking, EventDelegate.Callback newButtonEvent, bool _isMyRanking)
    {
		currentRanking = newRanking;
		buttonEvent = newButtonEvent;
		rankingType = RankingType.Tower;
		
		isMyRanking = _isMyRanking;
		Set_RankingDetail();
	}
	

	private void Set_ButtonEvent()
	{
		// Clearing first keeps a single callback when a row is refilled; Add alone would stack
		// callbacks from earlier fills.
		visitButton.onClick.Clear();
		EventDelegate.Add(visitButton.onClick, buttonEvent);
	}
	
}
