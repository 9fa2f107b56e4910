/*
 * Fills the skill detail panel for whichever button was clicked. SetSkillInfoDetail caches child
 * references once and stores the passed type, id, unlock and upgrade state in public fields. It
 * then looks up the skill or talent through Atlas_SkillIcon_Controller to set the localized name,
 * description and icon. Combos also show a command sample picture, highlight one sphere in
 * Command_Sphere, and show the cost and button for upgrading with gold or learning with a skill
 * point; talents show the cost frame only when unlocked and upgradable. A '#' in the description
 * marks where requirement text begins: it is stripped in some unlocked cases and used as a cut
 * point for locked items.
 */
using UnityEngine;

public class SkillInfoDetail : MonoBehaviour {

	Atlas_SkillIcon_Controller	atlas_controller;

	UILabel				skillName;
	UILabel				skillDesc;

	UILabel				upgradeCostText;
	UILabel				upgradeButtonText;

	UISprite			skillSprite;

	UISprite			upgradeCostIcon;

	ConditionManager    condition_manager;
	
	GameObject			upgradeFrame;
	
	GameObject			Command_Panel;

	UISprite			samplePic;

	/// <summary>
	/// Indexed by temp_arraynum, which is computed from the combo sprite name, so it needs an entry
	/// for every index that formula can produce.
	/// </summary>
	public GameObject[] Command_Sphere;

	public UIAtlas		Warrior_Sample;
	public UIAtlas		Mage_Sample;
	public UIAtlas		Thief_Sample;
	public UIAtlas		Ranger_Sample;

	bool				isGetComponent = false;

	public SkillInfoButton.Type currentType;
	public string selectedSkillGroupId;
	public bool isUnlock;
	public bool canUpgrade;

	string Level_Require;

	/// <summary>
	/// Index of the sphere currently shown, kept between calls so the previous sphere can be hidden
	/// before the next is shown; it starts at 0.
	/// </summary>
	int temp_arraynum;

	/// <summary>
	/// Caches child references once and also hides Command_Panel on first setup, so the panel
	/// appears only when a combo turns it on.
	/// </summary>
	void GetAllComponent()
	{
		if(!isGetComponent)
		{
			isGetComponent = true;
		    skillName      = transform.Find("Header/Name").GetComponent<UILabel>();
		    skillDesc      = transform.Find("Label_Desc").GetComponent<UILabel>();

			upgradeCostText   = transform.Find("UpgradeFrame/Label").GetComponent<UILabel>();
            upgradeButtonText = transform.Find("UpgradeFrame/UpgradeButton/Label").GetComponent<UILabel>();

			skillSprite    = transform.Find("ImageFrame/ComboSphere").GetComponent<UISprite>();

			upgradeCostIcon   = transform.Find("UpgradeFrame/Icon").GetComponent<UISprite>();

			upgradeFrame   = transform.Find("UpgradeFrame").gameObject;

			Command_Panel  = transform.Find("Command_Panel").gameObject;

			samplePic      = transform.Find("Command_Panel/Sample/Sprite").GetComponent<UISprite>();

            atlas_controller  = GameObject.Find("UI Root/Camera/Skill_Panel").GetComponent<Atlas_SkillIcon_Controller>();
			condition_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<ConditionManager>();

			Command_Panel.SetActive(false);

		}
	}

	public void SetSkillInfoDetail(SkillInfoButton.Type type,string skillGroupId,bool unlock,bool _canUpgrade)
	{
		GetAllComponent();
		currentType = type;
		isUnlock    = unlock;
		canUpgrade  = _canUpgrade;
		selectedSkillGroupId  = skillGroupId;

		if(type == SkillInfoButton.Type.skill)
		{
            Skill skillItem = atlas_controller.Get_SkillWithSkillGroupId(skillGroupId);

			skillName.text         = GameWordingUtility.Get_NormalLocalize(skillItem._name);
			// Turns literal backslash-n sequences in the localized text into real line breaks;
			// plain skills then drop every '#'.
			skillDesc.text         = GameWordingUtility.Get_NormalLocalize(skillItem._desc).Replace("\\n","\n");
            skillDesc.text         = skillDesc.text.Replace("#","");
			skillSprite.atlas      = atlas_controller.SelectSkillIconAtlas(skillItem);
			skillSprite.spriteName = atlas_controller.SelectSkillSpriteName(skillItem);

			upgradeFrame.SetActive(false);
			Command_Panel.SetActive(false);
		}else if(type == SkillInfoButton.Type.combo)
		{
            Skill skillItem = atlas_controller.Get_SkillWithSkillGroupId(skillGroupId);

			upgradeFrame.SetActive(true);
			Command_Panel.SetActive(true);
			// Shows the button again in case an earlier locked combo that could not be learned had
			// hidden it.
			upgradeButtonText.transform.parent.gameObject.SetActive(true);
			skillName.text         = GameWordingUtility.Get_NormalLocalize(skillItem._name);
			skillDesc.text         = GameWordingUtility.Get_NormalLocalize(skillItem._desc).Replace("\\n","\n");
			skillSprite.atlas      = atlas_controller.SelectSkillIconAtlas(skillItem);
			skillSprite.spriteName = atlas_controller.SelectSkillSpriteName(skillItem);

			// The first two characters of the sprite name choose the sample atlas, and any other
			// prefix keeps the atlas from the previous call.
			switch(skillSprite.spriteName.Substring(0,2))
			{
			case "31":
				samplePic.atlas = Warrior_Sample;
				break;
			case "32":
				samplePic.atlas = Mage_Sample;
				break;
			case "33":
				samplePic.atlas = Thief_Sample;
				break;
			case "34":
				samplePic.atlas = Ranger_Sample;
				break;
			}

			samplePic.spriteName   = skillSprite.spriteName;


			// Hides the previously highlighted sphere before the new index is computed.
			Command_Sphere[temp_arraynum].SetActive(false);

			// Uses the digits at positions 1 and 3 of the sprite name; for example, "3214" gives
			// (2-1)*5 + 4-1 = 8. A non-digit character in either position makes int.Parse throw.
			temp_arraynum = (int.Parse(skillSprite.spriteName.Substring(1,1)) - 1) * 5 + int.Parse(skillSprite.spriteName.Substring(3,1)) - 1;

			Command_Sphere[temp_arraynum].SetActive(true);

			// An unlocked combo shows the next level's gold price, and with no next level the
			// whole cost frame is hidden.
			if(unlock)
			{
				if(skillItem._next_lv_id != string.Empty)
				{
					Skill _nextSkillItem = atlas_controller.Get_SkillWithSkillGroupId(skillItem._next_lv_id);
					upgradeCostIcon.spriteName = "icon_money";
					upgradeCostText.text       = _nextSkillItem._gold_price + " " +  Localization.Get("label_gold");
					upgradeButtonText.text     = "" + Localization.Get("bt_upgrade");
            		skillDesc.text         = skillDesc.text.Replace("#","");

				}
				else
				{
					upgradeFrame.SetActive(false);
				}
			}else
			{
             	// A locked combo's description is cut at the first '#', if there is one, and a
             	// bold requirement line is appended with the job level read from the learn
             	// conditions; "Slash#x" becomes "Slash", a blank line, then the requirement.
             	Level_Require = condition_manager.Get_RequireJobLevelOfItem(skillItem._learn_condition_list);

				if( skillDesc.text.IndexOf("#")!=-1 )
				{
						skillDesc.text         = "" + skillDesc.text.Substring(0,skillDesc.text.IndexOf("#")) + "\n\n[b](" + Localization.Get("label_require") + " Skill Lv." + Level_Require + ")[/b]";
				}
				else
				{
						skillDesc.text         = "" + skillDesc.text + "\n\n[b](" + Localization.Get("label_require") + " Skill Lv." + Level_Require + ")[/b]";
				}
				upgradeCostIcon.spriteName = "skill_point_icon";
				upgradeCostText.text       = "" + Localization.Get("label_reqskillpoint");
				upgradeButtonText.text     = "" + Localization.Get("bt_learn");

				// The learn button is hidden when the clicked button reported the combo cannot be
				// learned, while the cost text stays visible.
				if(_canUpgrade == false)
				   upgradeButtonText.transform.parent.gameObject.SetActive(false);
			}
		}else
		{
            // A talent's cost frame starts hidden and is shown only when the talent is unlocked
            // and upgradable, with a skill point as the cost.
            Talent talentItem = atlas_controller.Get_TalentWithTalentGroupId(skillGroupId);

			upgradeFrame.SetActive(false);
			Command_Panel.SetActive(false);
			skillName.text         = GameWordingUtility.Get_NormalLocalize(talentItem._name);
            skillDesc.text         = GameWordingUtility.Get_NormalLocalize(talentItem._desc).Replace("\\n","\n");
			skillSprite.atlas      = atlas_controller.SelectTalentIconAtlas(talentItem);
			skillSprite.spriteName = atlas_controller.SelectTalentSpriteName(talentItem);

			if(unlock)
			{
                skillDesc.text = skillDesc.text.Replace("#","");
				if(_canUpgrade)
				{
					upgradeFrame.SetActive(true);
					upgradeButtonText.transform.parent.gameObject.SetActive(true);
					upgradeCostIcon.spriteName = "skill_point_icon";
				    upgradeCostText.text       = "" + Localization.Get("label_reqskillpoint");
                    upgradeButtonText.text     = "" + Localization.Get("bt_upgrade");

				}
			}else
			{
				// Locked talents keep only the part of the description before the first '#'.
				if(skillDesc.text.IndexOf("#")!=-1)
				   skillDesc.text         = "" + skillDesc.text.Substring(0,skillDesc.text.IndexOf("#"));
			}
		}

	}
}
