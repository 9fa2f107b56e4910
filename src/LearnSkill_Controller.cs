/*
 * Drives the skill panel where the current character learns combos, upgrades combos and talents,
 * and resets them. Start caches the managers and button references, then SetAllPanel fills each
 * button from the manager lists, filtered by the character's job digit. SelectPopupMsg stores the
 * chosen group id and a LearnType and opens a confirmation popup. SelectLearnSkill then acts on
 * that pair. When GAME_MODE is "CLIENT" or empty it runs the matching coroutine directly;
 * otherwise it sends the request through LearnSkillSystem_Service, passing this controller. Each
 * coroutine updates the character data, plays an effect and sound, and redraws all panels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class LearnSkill_Controller : MonoBehaviour {    
	/// <summary>
	/// Set by SelectPopupMsg and read by SelectLearnSkill to decide which action the confirmation
	/// performs.
	/// </summary>
	private enum LearnType{	learnCombo, upgradeCombo, upgradeComboWithGem, upgradeTalent};
    /// <summary>
    /// Inventory item id whose total amount SetAllPanel shows in itemResetSkillAmountLabel.
    /// </summary>
    private const string ITEMRESETSKILLID = "8903600";
	
	private LearnType learnType;
	private CharacterManager character_manager;
	private InventoryManager inventory_manager;
	private SkillManager skill_manager;
	private TalentManager talent_manager;
	private UserDataManager user_manager;
	private Game_Sound_Manager SoundManager;
	private LearnSkillSystem_Service learnSkill_service;
	private PopupPanel_Setting learnSkillPopup;
	private ShowMoneyAndDiamond diamondAmount;
	private ShowMoneyAndDiamond goldAmount;
	private UILabel skillPointLabel;
	private UISprite jobSprite;
	/// <summary>
	/// Group id last passed to SelectPopupMsg. The offline coroutines read it to find the entry to
	/// act on, and UpgradeCombo and UpgradeTalent use it in every mode as the entry being replaced,
	/// so it must stay unchanged until the action completes.
	/// </summary>
	private string selectSkillGroupId;
	
	/// <summary>
	/// Start refills these arrays by path lookup, replacing any Inspector assignment. Their lengths
	/// 3, 5 and 12 set how many skill, combo and talent buttons the panels can address.
	/// </summary>
	public SkillInfoButton[] skillButtonList;	
	public SkillInfoButton[] comboButtonList;	
	public SkillInfoButton[] talentButtonList;
	/// <summary>
	/// The coroutines create their particle effects on this button.
	/// </summary>
	public SkillInfoButton selectButton;
	public UILabel skillPointNoticeLabel;
    public UILabel itemResetSkillAmountLabel;
	/// <summary>
	/// Enabled when an effect coroutine starts and disabled after the redraw, so the panel is
	/// covered for that interval.
	/// </summary>
	public Collider learnSkillCover;
	
	void Start () {
		user_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<UserDataManager>();
		character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
		inventory_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<InventoryManager>();
		skill_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<SkillManager>();
		talent_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<TalentManager>();
		SoundManager = GameObject.Find("Game_Sound_Manager").GetComponent<Game_Sound_Manager>();		
		// The service is only used for online requests, so it is looked up only in "SERVER" mode.
		if(PlayerPrefs.GetString("GAME_MODE") == "SERVER"){
			learnSkill_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<LearnSkillSystem_Service>();
		}		
		
		learnSkillPopup = GameObject.Find("UI Root/Camera/LearnSkill_Popup_Panel").GetComponent<PopupPanel_Setting>();
		skillPointLabel = GameObject.Find("Skill_Point_Tab/Label").GetComponent<UILabel>();
		jobSprite = GameObject.Find("UI Root/Camera/Skill_Panel/Drag_Scroll_View/Class_Icon").GetComponent<UISprite>();
		diamondAmount = GameObject.Find("UI Root/Camera/Left_UI_Panel/Diamond_Tab").GetComponent<ShowMoneyAndDiamond>();
		goldAmount = GameObject.Find("UI Root/Camera/Left_UI_Panel/Money_Tab").GetComponent<ShowMoneyAndDiamond>();
		
		skillButtonList = new SkillInfoButton[3];
		comboButtonList = new SkillInfoButton[5];
		talentButtonList = new SkillInfoButton[ 12 ];
		
		for(int i = 0 ; i < skillButtonList.Length; i++){
			skillButtonList[i] = transform.Find ("Drag_Scroll_View/Skill_" + (i + 1)).GetComponent<SkillInfoButton>();
		}	
		for(int i = 0 ; i < comboButtonList.Length; i++){
			comboButtonList[i] = transform.Find ("Drag_Scroll_View/Combo_" + (i + 1)).GetComponent<SkillInfoButton>();
		}
		// The first six talent buttons form rows 1-3 with two columns, and the last six form rows
		// 4-5 with three columns. For example, i = 3 gives Talent_2-2 and i = 8 gives Talent_4-3.
		// Get_TalentIndexByGroupId has to produce the same indices.
		for(int i = 0 ; i < talentButtonList.Length; i++){
			if(i < 6){
				talentButtonList[i] = transform.Find ("Drag_Scroll_View/Talent_" + (Mathf.Floor(i / 2) + 1) + "-" + (i % 2 + 1)).GetComponent<SkillInfoButton>();
			}else{
				talentButtonList[i] = transform.Find ("Drag_Scroll_View/Talent_" + (Mathf.Floor((i-6)/ 3) + 4) + "-" + ((i-6) % 3 + 1)).GetComponent<SkillInfoButton>();
			}
		}
		// Panels are drawn only after every button reference is resolved, because SetAllPanel
		// indexes these arrays.
		SetAllPanel();
	}
	
	/// <summary>
	/// Records the selection and opens the confirmation popup with a message for the chosen action.
	/// A talent is always upgraded and a locked combo is learned. An unlocked combo upgrades with
	/// gold when canUpgrade is true, otherwise with gems.
	/// </summary>
	public void SelectPopupMsg(SkillInfoButton.Type type, string skillGroupId, bool unlock, bool canUpgrade){		
		selectSkillGroupId = skillGroupId;
		if(type == SkillInfoButton.Type.talent){
			learnType = LearnType.upgradeTalent;			
			learnSkillPopup.SettingPopup(string.Empty,Localization.Get("label_msg_learnSkillPopUp01"),true,false);
			learnSkillPopup.SetLocalPosition(Vector3.zero);
			learnSkillPopup.PlayTweenScale(false);
		}else if(unlock){
			if(canUpgrade){
				learnType = LearnType.upgradeCombo;
				learnSkillPopup.SettingPopup(string.Empty,Localization.Get("label_msg_learnSkillPopUp02"),true,false);
				learnSkillPopup.SetLocalPosition(Vector3.zero);
				learnSkillPopup.PlayTweenScale(false);
			}else{
				learnType = LearnType.upgradeComboWithGem;

				// On the gem path the price depends on the next level's entry, reached through the
				// current entry's _next_lv_id.
				Skill currentSkill = skill_manager._list.Find( x => x._skill_group_id.Equals(skillGroupId));
				Skill nextSkill = skill_manager._list.Find( x => x._skill_group_id.Equals(currentSkill._next_lv_id));				
				learnSkillPopup.SetLocalPosition(Vector3.zero);
				learnSkillPopup.PlayTweenScale(false);
				// Both branches quote the same diamond price; only the lead-in text changes,
				// depending on whether the next level's gold price is affordable. For example, a
				// next level of "3" quotes 300.
				if(character_manager.CanMinusGold(int.Parse(nextSkill._gold_price))){
					learnSkillPopup.SettingPopup(string.Empty, Localization.Get("label_msg_learnSkillPopUp03")+ Get_DiamondAmountforUpgradeCombo(nextSkill._level) + Localization.Get("label_msg_learnSkillPopUp04") ,true,false);
				}else{	
					learnSkillPopup.SettingPopup(string.Empty, Localization.Get("label_msg_learnSkillPopUp05") + (Get_DiamondAmountforUpgradeCombo(nextSkill._level)) + Localization.Get("label_msg_learnSkillPopUp04") ,true,false);					
				}
			}
		}else{		
			learnType = LearnType.learnCombo;
			learnSkillPopup.SettingPopup(string.Empty,Localization.Get("label_msg_learnSkillPopUp06"),true,false);
			learnSkillPopup.SetLocalPosition(Vector3.zero);
			learnSkillPopup.PlayTweenScale(false);
		}		
	}
	
	/// <summary>
	/// Acts on the stored learnType and selectSkillGroupId. Offline, the coroutine starts with an
	/// empty id because it resolves ids itself. Online, the service receives the target id and this
	/// controller; the target is the next level's id for upgrades and the selected id for learning.
	/// </summary>
	public void SelectLearnSkill(){
		if(learnType == LearnType.learnCombo){
			if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty){
				StartCoroutine(LearnCombo(string.Empty));
			}else{
				learnSkill_service.sendlearnCombo(selectSkillGroupId,this);
			}			
		}else if(learnType == LearnType.upgradeCombo){
			if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty){
				StartCoroutine(UpgradeCombo(string.Empty,false));				
			}else{
				Skill currentSkill = skill_manager._list.Find( x => x._skill_group_id.Equals(selectSkillGroupId));
				string targetComboId = currentSkill._next_lv_id;
				learnSkill_service.sendUpgradeCombo(targetComboId,this);
			}	
		}else if(learnType == LearnType.upgradeComboWithGem){
			if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty){
				StartCoroutine(UpgradeCombo(string.Empty,true));
			}else{
				Skill currentSkill = skill_manager._list.Find( x => x._skill_group_id.Equals(selectSkillGroupId));
				string targetComboId = currentSkill._next_lv_id;
				learnSkill_service.sendUpgradeComboWithGem(targetComboId,this);
			}
		}else if(learnType == LearnType.upgradeTalent){
			if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty){
				StartCoroutine(UpgradeTalent(string.Empty));				
			}else{
				Talent currentTalent = talent_manager._list.Find( x => x._talent_group_id.Equals(selectSkillGroupId));
				string nextTalentGroupId = currentTalent._next_lv_id;
				learnSkill_service.sendUpgradeTalent(nextTalentGroupId,this);
			}
		}
	}
	
	/// <summary>
	/// Offline it learns the selected group and spends one skill point; otherwise it applies
	/// skillGroupId as given. The data changes before the one-second wait and the redraw comes
	/// after it, so the buttons refresh once the effect has played.
	/// </summary>
	public IEnumerator LearnCombo(string skillGroupId){
		string learnSkillGroupId;
		
		if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty){
			learnSkillGroupId = selectSkillGroupId;
			character_manager.UseSkillPoint(1);			
		}else{
			learnSkillGroupId = skillGroupId;
		}
		learnSkillCover.enabled = true;
		SoundManager.PlaySFX_Blunt(Game_Sound_Manager.AudioIndex.UPGRADE_COMBO_UNLOCK);
		var fxCombo = selectButton.CreateParticleEffect("Effect_Combo_Unlock_Explosion", false);
		// The effect object is destroyed after five seconds, which outlasts the coroutine's wait.
		Destroy(fxCombo, 5.0F);
		character_manager.editPlayerCharacterLearnedSkillAndTalentByLearnSkillWithLearnSkillGroupId(learnSkillGroupId);
		yield return new WaitForSeconds(1f);
		SetAllPanel();		
		learnSkillCover.enabled = false;
	}
	
	/// <summary>
	/// Offline it finds the next level from the selected entry and charges either gems or gold.
	/// Gems cost the target level times 100, so level "4" costs 400; gold costs the target's gold
	/// price. Online, skillGroupId is already the next level. In both modes the character's entry
	/// is swapped from selectSkillGroupId to the next id, and the panels redraw after two seconds.
	/// </summary>
	public IEnumerator UpgradeCombo(string skillGroupId, bool useGem){
		string nextSkillGroupId;
		if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty){
			Skill currentSkill = skill_manager._list.Find( x => x._skill_group_id.Equals(selectSkillGroupId));			
			nextSkillGroupId = currentSkill._next_lv_id;
			Skill targetSkill = skill_manager._list.Find( x => x._skill_group_id.Equals(nextSkillGroupId));
			if(useGem){
				user_manager.MinusGem( int.Parse(targetSkill._level) * 100 );
			}else{
				character_manager.MinusGoldProcess( int.Parse(targetSkill._gold_price) );
			}
		}else{
			nextSkillGroupId = skillGroupId;
		}
		learnSkillCover.enabled = true;
		var fxCombo = selectButton.CreateParticleEffect("Effect_Combo_Upgrade_Wink", false);				
		Destroy(fxCombo, 5.0F);
		SoundManager.PlaySFX_Blunt(Game_Sound_Manager.AudioIndex.UPGRADE_COMBO_UP);
		character_manager.editPlayerCharacterLearnedSkillByUpgradeSkillWithSkillGroupId(selectSkillGroupId,nextSkillGroupId);
		yield return new WaitForSeconds(2f);
		SetAllPanel();	
		learnSkillCover.enabled = false;
	}
	
	/// <summary>
	/// Works like UpgradeCombo for talents, except that offline each upgrade costs one skill point
	/// instead of gold or gems.
	/// </summary>
	public IEnumerator UpgradeTalent(string talentGroupId){
		string nextTalentGroupId;
		if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty){
			Talent currentTalent = talent_manager._list.Find( x => x._talent_group_id.Equals(selectSkillGroupId));
			nextTalentGroupId = currentTalent._next_lv_id;						
			character_manager.UseSkillPoint(1);
		}else{
			nextTalentGroupId = talentGroupId;
		}
		learnSkillCover.enabled = true;
		var fxCombo = selectButton.CreateParticleEffect("Effect_Talent_Upgrade_Wink", false);				
		Destroy(fxCombo, 5.0F);		
		SoundManager.PlaySFX_Blunt(Game_Sound_Manager.AudioIndex.UPGRADE_TALENT_UP);
		character_manager.editPlayerCharacterLearnedTalentByUpgradeTalentWithTalentGroupId(selectSkillGroupId,nextTalentGroupId);		
		yield return new WaitForSeconds(2f);
		SetAllPanel();
		learnSkillCover.enabled = false;
	}
	
	/// <summary>
	/// Asks for confirmation in the shared message popup rather than the learn popup.
	/// </summary>
	public void ResetSkill(){
		PopupPanel_Setting popup = GameObject.Find ("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
		popup.SettingPopup(string.Empty, GameWordingUtility.Get_NormalLocalize("label_resetSkillPoint"), true, false);
		popup.PlayTweenScale(true);
		// The reset runs only when the player confirms the popup; offline it is applied here, each
		// learned combo and talent level giving back the skill point it cost.
		popup.SettingOKButton_OnClickEvent( delegate(){
			if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty){
				PlayerCharacter player = character_manager.GetCurrentPlayerCharacter();
				// For example, two learned combos plus talents at levels 1 and 3 return 2 + 4 = 6
				// points, passed as UseSkillPoint(-6).
				character_manager.UseSkillPoint(-(player._learnSkillList.FindAll( x => x._type == "player_combo").Count + player._learnTalentList.Sum( x => int.Parse(x._level))));
				ResetSkillResult();
			}else{
				learnSkill_service.sendResetskill(this);
			}
		});
	}
	
	/// <summary>
	/// Drops every learned combo and talent from the current character, then redraws. Entries of
	/// other types, such as plain skills, stay. Offline it runs after the refund in ResetSkill.
	/// </summary>
	public void ResetSkillResult(){
		//Remove All Combo
		character_manager.GetCurrentPlayerCharacter()._learnSkillList.RemoveAll( x => x._type == "player_combo");
		//Remove All Talent
		character_manager.GetCurrentPlayerCharacter()._learnTalentList.Clear();
		
		SetAllPanel();
	}
	
	 
	/// <summary>
	/// Shows text supplied by the caller in the learn popup, passing false as the third setting
	/// where the confirmation popups pass true.
	/// </summary>
	public void ShowPopupMessageFromServer(string msg){
		learnSkillPopup.SettingPopup(string.Empty, msg ,false,false);		
		learnSkillPopup.SetLocalPosition(Vector3.zero);
		learnSkillPopup.PlayTweenScale(false);
	}
	
	/// <summary>
	/// Redraws all buttons plus the class icon, skill point label, currency tabs, notice badge and
	/// reset-item count, all from the current character. Each coroutine and ResetSkillResult end by
	/// calling it.
	/// </summary>
	public void SetAllPanel(){		
		SetSkillPanel();		
		SetComboPanel();
		SetTalentPanel();		
		// The sprite name is "class_icon_" plus the job in lower case, for example
		// "class_icon_mage".
		jobSprite.spriteName = "class_icon_"+ character_manager._playerList[character_manager.characterIndex]._job.ToLower();
		skillPointLabel.text = Localization.Get("label_skillpoint") + " " + character_manager._playerList[character_manager.characterIndex]._skill_point;
		diamondAmount.SetValue();
		goldAmount.SetValue();
		int skillPoint = int.Parse(character_manager.GetCurrentPlayerCharacter()._skill_point);
		// The badge's parent object is shown only for a positive point count; zero or a negative
		// value hides it.
		if(skillPoint > 0){
			skillPointNoticeLabel.text = skillPoint.ToString();
			skillPointNoticeLabel.transform.parent.gameObject.SetActive(true);
		}else{
			skillPointNoticeLabel.transform.parent.gameObject.SetActive(false);
		}
        int currentResetSkillAmount = inventory_manager.FindAllItemAmount(ITEMRESETSKILLID, character_manager.GetCurrentPlayerCharacter()._inventoryItemList);
        itemResetSkillAmountLabel.text = currentResetSkillAmount.ToString();
	}
	
	/// <summary>
	/// Each group fills the button at the last digit of its group id minus one, so a group ending
	/// in "2" fills skillButtonList[1]. An unlearned group shows the group id with "1" appended and
	/// passes false; a learned group shows its current entry's id and passes true.
	/// </summary>
	private void SetSkillPanel(){
		List<string> skillGroupList = Get_SkillList();	
		foreach(string groupId in skillGroupList){
			Skill learnSkill = character_manager._playerList[character_manager.characterIndex]._learnSkillList.Find( x => x._group_id.Equals(groupId));
			if(learnSkill == null){				
				skillButtonList[int.Parse(groupId.Substring(groupId.Length - 1, 1)) - 1].SetSkillData(SkillInfoButton.Type.skill,groupId + "1", false, this);
			}else{
				skillButtonList[int.Parse(groupId.Substring(groupId.Length - 1, 1)) - 1].SetSkillData(SkillInfoButton.Type.skill,learnSkill._skill_group_id, true, this);
			}
		}
	}
	
	/// <summary>
	/// Same scheme as SetSkillPanel for combo groups, so the last digit of each combo group id must
	/// lie between 1 and 5.
	/// </summary>
	private void SetComboPanel(){
		List<string> skillGroupList = Get_ComboList();	
		foreach(string groupId in skillGroupList){
			Skill learnSkill = character_manager._playerList[character_manager.characterIndex]._learnSkillList.Find( x => x._group_id.Equals(groupId));
			if(learnSkill == null){				
				comboButtonList[int.Parse(groupId.Substring(groupId.Length - 1, 1)) - 1].SetSkillData(SkillInfoButton.Type.combo,groupId + "1", false, this);                
			}else{
				comboButtonList[int.Parse(groupId.Substring(groupId.Length - 1, 1)) - 1].SetSkillData(SkillInfoButton.Type.combo,learnSkill._skill_group_id, true, this);
			}
		}
	}
			
	/// <summary>
	/// Talents reach their buttons through Get_TalentIndexByGroupId. An unlearned talent shows its
	/// group id with "0" appended rather than "1".
	/// </summary>
	private void SetTalentPanel(){
		List<string> skillGroupList = Get_TalentList();	
		foreach(string groupId in skillGroupList){
			Talent learnTalent = character_manager._playerList[character_manager.characterIndex]._learnTalentList.Find( x => x._group_id.Equals(groupId));
			if(learnTalent == null){				
				talentButtonList[Get_TalentIndexByGroupId(groupId)].SetSkillData(SkillInfoButton.Type.talent,groupId+"0", false, this);
			}else{
				talentButtonList[Get_TalentIndexByGroupId(groupId)].SetSkillData(SkillInfoButton.Type.talent, learnTalent._talent_group_id, true, this);
			}
		}
	}
	
	/// <summary>
	/// Returns each distinct group id whose first two characters are "2" followed by the job digit,
	/// for example "21" for a warrior. Distinct keeps one id per group because several entries can
	/// share a group.
	/// </summary>
	private List<string> Get_SkillList(){
		List<Skill> skillList = skill_manager._list.FindAll ( x => x._group_id.Substring(0,2).Equals("2" + Get_NumberByJob(character_manager._playerList[character_manager.characterIndex]._job)));
		
		List<string> groupList = new List<string>();
		foreach(Skill skill in skillList){
			groupList.Add(skill._group_id); 
		}		
		return groupList.Distinct().ToList();
	}
	
	/// <summary>
	/// Same as Get_SkillList but with prefix "3", for example "32" for a mage.
	/// </summary>
	private List<string> Get_ComboList(){
		List<Skill> skillList = skill_manager._list.FindAll ( x => x._group_id.Substring(0,2).Equals("3" + Get_NumberByJob(character_manager._playerList[character_manager.characterIndex]._job)));
		
		List<string> groupList = new List<string>();
		foreach(Skill skill in skillList){
			groupList.Add(skill._group_id); 
		}		
		return groupList.Distinct().ToList();
	}
	
	/// <summary>
	/// Talent groups are matched on their first character alone, which must equal the job digit.
	/// </summary>
	private List<string> Get_TalentList (){
		List<Talent> talentList = talent_manager._list.FindAll ( x => x._group_id.Substring(0,1).Equals(Get_NumberByJob(character_manager._playerList[character_manager.characterIndex]._job)));
		
		List<string> groupList = new List<string>();
		foreach(Talent talent in talentList){
			groupList.Add(talent._group_id); 
		}		
		return groupList.Distinct().ToList();
	}
	
	/// <summary>
	/// Maps the job name, ignoring case, to its digit: warrior 1, mage 2, thief 3, ranger 4, and
	/// any other name "0".
	/// </summary>
	private string Get_NumberByJob(string job){
		string result = "0";
		
		if(job.ToLower() == "warrior"){
			result = "1";
		}else if(job.ToLower() == "mage"){
			result = "2";
		}else if(job.ToLower() == "thief"){
			result = "3";
		}else if(job.ToLower() == "ranger"){
			result = "4";
		}		
		
		return result;
	}
	
	/// <summary>
	/// Reads the third and fourth characters of the group id as row and column and reproduces the
	/// button order set in Start, where rows 1-3 hold two buttons each and later rows three. For
	/// example, row 2 column 2 gives 3, and row 5 column 1 gives 3 + 6 + 0 = 9.
	/// </summary>
	private int Get_TalentIndexByGroupId(string groupId){
		int result = 0;
		
		int classNumber = int.Parse(groupId.Substring(2, 1));
		int levelNumber = int.Parse(groupId.Substring(3, 1));
		
		if(classNumber < 4){
			result = (classNumber - 1) * 2 + levelNumber - 1;
		}else{
			result = (classNumber - 4) * 3 + 6 + levelNumber - 1;
		}
		return result;
	}
	
	/// <summary>
	/// Diamond price quoted for a combo upgrade by target level: levels 2 to 5 give 200 to 500, and
	/// any other level gives "0". It is returned as a string because it is joined into the popup
	/// text.
	/// </summary>
	private string Get_DiamondAmountforUpgradeCombo(string comboLevel){
		string diamondAmount = "0";
		if(comboLevel == "2"){
			diamondAmount = "200";
		}else if(comboLevel == "3"){
			diamondAmount = "300";
		}else if(comboLevel == "4"){
			diamondAmount = "400";
		}else if(comboLevel == "5"){
			diamondAmount = "500";
		}
		
		return diamondAmount;
	}
}
