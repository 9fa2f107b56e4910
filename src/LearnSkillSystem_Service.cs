/*
 * Sends skill-learning, combo-upgrade, talent-upgrade and skill-reset requests for the current
 * player character through the skill system handler, then applies the server's replies when the
 * listener calls back. Each send shows the loading overlay and each reply handler hides it again.
 * Reply handlers use the shared skillController set by the most recent UI-driven send, so a reply
 * goes to whichever controller made the last request. The isLearnSkill flag marks the automatic
 * path started by CheckLearnSkill, which makes the learn reply update the character data directly
 * instead of driving a controller.
 */
using UnityEngine;
using System.Collections;
using com.pelroFen.chaosSphere.client;
using com.pelroFen.chaosSphere.common.networkObject;
using com.pelroFen.chaosSphere.client.messageHandler;
using com.pelroFen.chaosSphere.client.messageHandler.skillSystem;

public class LearnSkillSystem_Service : MonoBehaviour {
	SkillSystemHandler ssh;
	SkillSystemListener ssl;
	NetworkManager nwMgr;
	LearnSkill_Controller skillController;

	/// <summary>
	/// Cleared while a learn request is outstanding and set again when its reply arrives; other
	/// components read it through Get_FinishLearnSkill.
	/// </summary>
	bool finishSendLearnSkill;
	/// <summary>
	/// Cleared when a talent upgrade is sent and set only by a successful reply, so it stays false
	/// after a failed one.
	/// </summary>
	bool finishSendUpgradeTalent;
	/// <summary>
	/// True only between sendLearnSkill and the next learn reply, which resets it.
	/// </summary>
	bool isLearnSkill;

	public CharacterManager character_manager;

	void Start(){

		initialize ();
	}

	/// <summary>
	/// Must run before any send, because it fetches the handler and binds the five reply callbacks;
	/// MainSystem_Service calls it again after a forced restart so the callbacks are bound on the
	/// new listener.
	/// </summary>
	public void initialize(){
		nwMgr = NetworkManager.getSingleton ();
		ssh = (SkillSystemHandler) nwMgr.getSystemHandler (SystemHandlerType.SKILL_SYSTEM_HANDLER);

		ssl = (SkillSystemListener) nwMgr.getSystemListener (SystemListenerType.SKILL_SYSTEM_LISTENER);
		ssl.setOnLearnComboRs (new SkillSystemListener.OnLearnComboRs (OnLearnComboRs));
		ssl.setOnUpgradeComboRs (new SkillSystemListener.OnUpgradeComboRs (OnUpgradeComboRs));
		ssl.setOnUpgradeTalentRs (new SkillSystemListener.OnUpgradeTalentRs (OnUpgradeTalentRs));
		ssl.setOnUpgradeComboWithGemRs (new SkillSystemListener.OnUpgradeComboRs (OnUpgradeComboWithGemRs));
		ssl.setOnResetSkill (new SkillSystemListener.OnResetSkillRs (OnResetSkillRs));
	}

	/// <summary>
	/// A value of 1 shows the loading overlay; any other value hides it.
	/// </summary>
	void Loading(int value){
		GameSceneUtility.CallLoading((value == 1), true);
	}

	public void Set_FinishLearnSkill(bool newValue){
		finishSendLearnSkill = newValue;
	}
	public bool Get_FinishLearnSkill(){
		return finishSendLearnSkill;
	}

	public bool Get_FinishUpgradeTalent(){
		return finishSendUpgradeTalent;
	}

	/// <summary>
	/// Builds a skill group id from the job and job level, then asks the server to learn it if the
	/// character doesn't already have it. Any job other than the three named ones adds "4". For a
	/// mage at level 12 the id is "2" + "2" + "021", giving "22021". The flag is set true first, so
	/// it stays true when nothing needs sending.
	/// </summary>
	public void CheckLearnSkill(){
		finishSendLearnSkill = true;
		string skillGroupId = "2";

		// Check Job
		if(character_manager.GetCurrentPlayerCharacter()._job == "warrior"){skillGroupId += "1";}
		else if(character_manager.GetCurrentPlayerCharacter()._job == "mage"){skillGroupId += "2";}
		else if(character_manager.GetCurrentPlayerCharacter()._job == "thief"){skillGroupId += "3";}
		else {skillGroupId += "4";}

		// Check Lv
		int lv = int.Parse(character_manager.GetCurrentPlayerCharacter()._lv_job);
		// Thresholds are checked from the highest down, so level 15 or more takes "031" and only
		// levels 10 to 14 take "021"; _lv_job must parse as an integer or int.Parse throws.
		if(lv >= 15){skillGroupId += "031";}
		else if(lv >= 10){skillGroupId += "021";}
		else {skillGroupId += "011";}
		
		// Send Learn Skill

		if (character_manager.GetCurrentPlayerCharacter()._learnSkillList.FindIndex(x => x._skill_group_id == skillGroupId) == -1) {
			sendLearnSkill (skillGroupId);
		}
	}

	/// <summary>
	/// Automatic path: marks the request so that OnLearnComboRs updates the character data instead
	/// of calling a controller.
	/// </summary>
	public void sendLearnSkill(string skillGroupId){
		Loading (1);
		isLearnSkill = true;
		finishSendLearnSkill = false;
		ssh.sendLearnCombo (int.Parse (character_manager.GetCurrentPlayerCharacter ()._id), int.Parse (skillGroupId));
	}

	/// <summary>
	/// UI path: leaves isLearnSkill false, so the reply is routed to this controller's LearnCombo
	/// coroutine or to its popup.
	/// </summary>
	public void sendlearnCombo(string skillGroupId, LearnSkill_Controller learnSkill_controller){
		Loading (1);
		finishSendLearnSkill = false;
		skillController = learnSkill_controller;
		ssh.sendLearnCombo (int.Parse (character_manager.GetCurrentPlayerCharacter()._id), int.Parse (skillGroupId));
	}

	public void sendUpgradeCombo(string skillGroupId, LearnSkill_Controller learnSkill_controller){
		Loading (1);
		skillController = learnSkill_controller;
		ssh.sendUpgradeCombo (int.Parse (character_manager.GetCurrentPlayerCharacter()._id), int.Parse (skillGroupId));	
	}

	public void sendUpgradeComboWithGem(string skillGroupId, LearnSkill_Controller learnSkill_controller){
		Loading (1);
		skillController = learnSkill_controller;
		ssh.sendUpgradeComboWithGem (int.Parse (character_manager.GetCurrentPlayerCharacter()._id), int.Parse (skillGroupId));
	}

	public void sendUpgradeTalent(string talentGroupId, LearnSkill_Controller learnSkill_controller){
		Loading (1);
		finishSendUpgradeTalent = false;
		skillController = learnSkill_controller;
		ssh.sendUpgradeTalent (int.Parse (character_manager.GetCurrentPlayerCharacter()._id), int.Parse (talentGroupId));	
	}
	
	public void sendResetskill(LearnSkill_Controller learnSkill_controller){
		Loading (1);
		skillController = learnSkill_controller;
		ssh.sendResetskill (int.Parse (character_manager.GetCurrentPlayerCharacter()._id));	
	}

	/// <summary>
	/// On success the returned job points become the skill point count, and then either the
	/// controller's learn step runs (UI path) or the learned group is recorded on the character
	/// (automatic path). A failure shows a popup only on the UI path; the automatic path stays
	/// silent.
	/// </summary>
	private void OnLearnComboRs (bool result, string description, int skillId, int jobPoint){
		finishSendLearnSkill = true;

		if(result){
			character_manager.GetCurrentPlayerCharacter()._skill_point = jobPoint.ToString();
			if(!isLearnSkill){
				StartCoroutine(skillController.LearnCombo (skillId.ToString()));
			}else{
				character_manager.editPlayerCharacterLearnedSkillAndTalentByLearnSkillWithLearnSkillGroupId(skillId.ToString());
			}
		}else if(!isLearnSkill){
			skillController.ShowPopupMessageFromServer(description);
		}
		// Reset on every reply so the next UI-driven learn isn't treated as automatic.
		isLearnSkill = false;
		
		Loading(0);
	}
	
	private void OnUpgradeComboRs(bool result, string description, int skillId, int currentGold){
		if(result){
			character_manager.GetCurrentPlayerCharacter()._gold = currentGold.ToString();
			StartCoroutine(skillController.UpgradeCombo(skillId.ToString(), false));
		}else{
			skillController.ShowPopupMessageFromServer(description);
		}
		
		Loading(0);
	}

	/// <summary>
	/// A gem upgrade updates the gem total through the UserDataManager found under
	/// Game_System_Manager rather than on the character, and passes true to UpgradeCombo to mark
	/// the gem variant.
	/// </summary>
	private void OnUpgradeComboWithGemRs(bool result, string description, int skillId, int currentGem){
		if(result){
			UserDataManager playerData = GameObject.Find("Game_System_Manager").GetComponentInChildren<UserDataManager> ();
			playerData.editGemAmount(currentGem);
			StartCoroutine(skillController.UpgradeCombo(skillId.ToString(), true));
		}else{
			skillController.ShowPopupMessageFromServer(description);
		}
		
		Loading(0);
	}
	
	private void OnUpgradeTalentRs(bool result, string description, int talentId, int jobPoint){
		if (result) {
			finishSendUpgradeTalent = true;
			character_manager.GetCurrentPlayerCharacter()._skill_point = jobPoint.ToString();
			StartCoroutine(skillController.UpgradeTalent(talentId.ToString()));
		}else{
			skillController.ShowPopupMessageFromServer(description);
		}

		Loading(0);
	}

	/// <summary>
	/// The refunded points replace the skill point count, and the returned inventory is applied as
	/// a one-item change list before the controller is told.
	/// </summary>
	private void OnResetSkillRs(bool result, string description, Inventory newInventory, int refundSkillPoint){
		if (result) {
			character_manager.GetCurrentPlayerCharacter()._skill_point = refundSkillPoint.ToString();
			character_manager.editPlayerCharacterInventoryWithChangedInventoryList(new System.Collections.ArrayList { newInventory });
			skillController.ResetSkillResult ();
		}else{
			skillController.ShowPopupMessageFromServer(description);
		}

		Loading(0);
	}



}
