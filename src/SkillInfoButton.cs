/*
 * Drives one icon button in the skill panel for a skill, combo or talent. SetSkillData looks up
 * the item through the shared Atlas_SkillIcon_Controller, sets the icon and lock overlay, works
 * out canUpgrade from gold, skill points and learn conditions, then picks a particle aura through
 * SetParticleEffect. CreateParticleEffect reuses the current effect when its name matches and
 * otherwise spawns a prefab from Resources under this button, layered above the icon once the icon
 * has a draw call. A click forwards the stored state to the SkillInfoDetail panel and records this
 * button as the controller's selected one.
 */
using UnityEngine;
using System.Collections;

public class SkillInfoButton : MonoBehaviour {

	public enum Type 
	{
		skill,
		combo,
		talent
	}

	public Type type;
	public bool isUnlock;
	public bool canUpgrade;

	CharacterManager	character_manager;
	ConditionManager  	condition_manager;

	Atlas_SkillIcon_Controller	atlas_controller;

	SkillInfoDetail     skillDetail;
	LearnSkill_Controller skillController;

	UIButton			skillButton;
	UISprite			skillSprite;
	UISprite			lockSprite;
	UILabel				skillLevel;
	GameObject			particleEffect;

	string				selectedSkillGroupId;
	string				particleEffectPath;

	bool				isGetComponent = false;

	/// <summary>
	/// Caches references once, and the isGetComponent flag turns later calls into no-ops. The
	/// Level_Ring label is therefore looked up only if type is talent on the first call.
	/// </summary>
	void GetAllComponent()
	{
		if(!isGetComponent)
		{
			isGetComponent = true;
			particleEffectPath = "Prefabs/Effect/Skill_Combo_Talent_Upgrade/";
			if(type == Type.talent)
			  skillLevel      = transform.Find("Level_Ring/Label").GetComponent<UILabel>();
			skillButton     = this.GetComponent<UIButton>();
			skillSprite 	= this.GetComponent<UISprite>();
			lockSprite 	    = transform.Find("Lock").GetComponent<UISprite>();
			atlas_controller= GameObject.Find("UI Root/Camera/Skill_Panel").GetComponent<Atlas_SkillIcon_Controller>();
			condition_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<ConditionManager>();
			character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
		}
	}

	public void SetSkillData(Type _type,string skillGroupId,bool unlock,LearnSkill_Controller skill_controller)
	{
		skillController    = skill_controller;
		// type is assigned before GetAllComponent so that a talent button fetches its level label
		// on its first setup.
		type               = _type;
		GetAllComponent();
		selectedSkillGroupId  = skillGroupId;
		isUnlock              = unlock;

		// For plain skills canUpgrade is not touched here and keeps whatever value it already had;
		// only combos compute it in this branch.
		if(type == Type.combo || type == Type.skill)
		{
            Skill skillItem         = atlas_controller.Get_SkillWithSkillGroupId(skillGroupId);

			this.skillSprite.atlas   = atlas_controller.SelectSkillIconAtlas(skillItem);
			string spriteName        = atlas_controller.SelectSkillSpriteName(skillItem);
			this.skillSprite.spriteName  = spriteName;
			skillButton.normalSprite = spriteName;
			if(type == Type.combo)
			{
				// An unlocked combo is upgradable only when a next level exists, that level's gold
				// price (parsed as int) is affordable, and its learn conditions return "success".
				if(isUnlock)
				{
					if(skillItem._next_lv_id != string.Empty)
					{
						Skill _nextskillItem = atlas_controller.Get_SkillWithSkillGroupId(skillItem._next_lv_id);
						if(character_manager.CanMinusGold(int.Parse(_nextskillItem._gold_price)) == true)
						{
							if(condition_manager.CheckAllConditionGroup(_nextskillItem._learn_condition_list) == "success")
								canUpgrade = true;
							else
								canUpgrade = false;
						}else
						   canUpgrade = false;
					}
					else
						canUpgrade = false;
				}else
               {
					// A locked combo costs one skill point to learn and checks its own learn
					// conditions rather than those of a next level.
					if(character_manager.CanUseSkillPoint(1))
					{
						if(condition_manager.CheckAllConditionGroup(skillItem._learn_condition_list) == "success")
								canUpgrade = true;
						else
								canUpgrade = false;
					}
					else
						canUpgrade = false;
				}
			}
		}else
		{
            Talent talentItem      = atlas_controller.Get_TalentWithTalentGroupId(skillGroupId);
			
			this.skillSprite.atlas   = atlas_controller.SelectTalentIconAtlas(talentItem);
			string spriteName        = atlas_controller.SelectTalentSpriteName(talentItem);
			this.skillSprite.spriteName  = spriteName;
			skillButton.normalSprite = spriteName;

			//Label
            skillLevel.text          = talentItem._level;

			// Unlocked talents fade in the level ring. Upgrading needs a next level, one skill
			// point and that next level's conditions, while locked talents never report
			// canUpgrade.
			if(isUnlock)
			{
				TweenAlpha.Begin((skillLevel.transform.parent.gameObject),0.0f,1.0f);
				if(talentItem._next_lv_id != string.Empty)
				{
					if(character_manager.CanUseSkillPoint(1))
					{
						Talent _nextTalentItem = atlas_controller.Get_TalentWithTalentGroupId(talentItem._next_lv_id);
						if(condition_manager.CheckAllConditionGroup(_nextTalentItem._learn_condition_list) == "success")
							canUpgrade = true;
						else
							canUpgrade = false;						
					}
					else
						canUpgrade = false;
				}
				else
					canUpgrade = false;
			}
			else
			  canUpgrade = false;
		}

		//Lock  Icon
		if(isUnlock)
		  lockSprite.gameObject.SetActive(false);
		else
		  lockSprite.gameObject.SetActive(true);
		// Runs last because the choice of effect reads both isUnlock and canUpgrade as just
		// computed.
		SetParticleEffect();
	}

	/// <summary>
	/// Picks an aura by type and state. A skill gets the gain aura only when unlocked. A combo gets
	/// gain when unlocked, ready-unlock when it can be learned, and otherwise none. A talent gets
	/// ready-upgrade or gain when unlocked, and ready-unlock when it is locked but can be learned.
	/// </summary>
	void SetParticleEffect()
	{
		if(type == Type.skill)
		{
			if(isUnlock)
			{
				particleEffect = CreateParticleEffect("Effect_Skill_Gain_Aura",true);
			}
			else
			{
				particleEffect = null;
			}
		}else if(type == Type.combo)
		{
			if(isUnlock)
			{
				particleEffect = CreateParticleEffect("Effect_Combo_Gain_Aura",true);
			}
			else if(canUpgrade)
			{	
			    particleEffect = CreateParticleEffect("Effect_Combo_Ready_Unlock",true);
			}
			else
			{
				particleEffect = null;
			}
		}else if(type == Type.talent)
		{
			if(isUnlock)
			{
				if(canUpgrade)
				{
					particleEffect = CreateParticleEffect("Effect_Talent_Ready_Upgrade",true);

				}else
				{
					particleEffect = CreateParticleEffect("Effect_Talent_Gain_Aura",true);

				}
			}
		   else
			{
				if(canUpgrade)
				{
					particleEffect = CreateParticleEffect("Effect_Talent_Ready_Unlock",true);
				}
				else
				{
				particleEffect = null;

				}
			}
		}
	}

	/// <summary>
	/// Returns true when the current effect's name contains the requested name; for example, a
	/// spawned "Effect_Combo_Gain_Aura(Clone)" matches "Effect_Combo_Gain_Aura". Otherwise it hides
	/// the old effect and returns false so that a new one gets spawned.
	/// </summary>
	bool CheckParticleEffect(string particleEffectName)
	{
		if(particleEffect != null)
		{
			if(particleEffect.name.Contains(particleEffectName))
			{
				return true;
			}
			else
			{
				particleEffect.SetActive(false);
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// The local variable shadows the field, and callers store the returned object back into
	/// particleEffect. Passing checkParticle as false always instantiates a new effect and leaves
	/// the existing one as it is.
	/// </summary>
	public GameObject CreateParticleEffect(string particleEffectName,bool checkParticle)
	{
		GameObject particleEffect = null;

		if(checkParticle)
		  checkParticle = CheckParticleEffect(particleEffectName);

		if(checkParticle == false)
		{
			// The prefab path is particleEffectPath plus the name, so GetAllComponent must already
			// have run to set the folder.
			particleEffect 	       = Instantiate(Resources.Load(particleEffectPath+particleEffectName)) as GameObject;
			particleEffect.transform.parent     = this.transform;
			particleEffect.transform.localPosition = Vector3.zero;
			SetRenderQueue renderQ     = particleEffect.GetComponent<SetRenderQueue>();
			if(renderQ != null)
			{
				// The render queue is set later by a coroutine, while the sorting layer is applied
				// right away.
				StartCoroutine(SetRenderQ(particleEffect,renderQ));
				SetSortingLayer(particleEffect,renderQ,SortingLayer.NameToID("Particles"));
			}
		}else
		{
			particleEffect = this.particleEffect;
		}
		return particleEffect;
	}

	/// <summary>
	/// Waits until the icon sprite has a drawCall, then puts the effect and all its children one
	/// render queue above the icon so the effect draws on top of it.
	/// </summary>
	IEnumerator SetRenderQ(GameObject _particleEffect,SetRenderQueue renderQ)
	{
		yield return new WaitUntil(() => skillSprite.drawCall != null);
		renderQ.SetRenderQueueWithAllChild_New(_particleEffect.transform, skillSprite.drawCall.renderQueue + 1);
	}

	void SetSortingLayer(GameObject _particleEffect,SetRenderQueue renderQ,int sortingLayerId)
	{
		renderQ.SetLayerIdWithAllChild_New(_particleEffect.transform, sortingLayerId);
	}

	/// <summary>
	/// Finds the detail panel on the first click only, shows this item's stored state there, and
	/// registers this button as the controller's selection.
	/// </summary>
	void OnClick()
	{
		if(skillDetail == null)
			skillDetail = GameObject.Find("UI Root/Camera/Info_Skill_Panel").GetComponent<SkillInfoDetail>();
		
		skillDetail.SetSkillInfoDetail (type,selectedSkillGroupId,isUnlock,canUpgrade);
		skillController.selectButton = this;
	}
}
