/*
 * Fills the status screen for the currently selected player character and shows a 3D model of it.
 * UpdateStatus writes the name, levels, experience bars and combat stats into the assigned labels.
 * UpdateModel rebuilds the model only when the equipped costume changes, then attaches equipment
 * through UpdateWeapon. Both public updates fetch their managers lazily on first use, so either
 * can run first; Start calls both.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadCharacterStatusMenu : MonoBehaviour 
{
    private GameInstantiateUtility gameInstantiateUtility;
	private CharacterManager character_manager;
	
	//Right Label
	public UILabel Label_Name;
	public UILabel Label_Level;
	public UILabel Label_Level_EXP;
	public UILabel Label_Job_Level;
	public UILabel Label_Job_EXP;
	public UILabel Label_Hitpoint;
	public UILabel Label_Manapoint;
	public UILabel Label_Attack;
	public UILabel Label_Defence;
	public UILabel Label_Critical_chance;
	public UILabel Label_Critical_damage;
	public UILabel Label_Fire_Chance;
	public UILabel Label_Water_Chance;
	public UILabel Label_Wind_Chance;
	public UILabel Label_Earth_Chance;
	public UILabel Label_Light_Chance;
	public UILabel Label_Dark_Chance;
	public UILabel Label_Fire_DMG;
	public UILabel Label_Water_DMG;
	public UILabel Label_Wind_DMG;
	public UILabel Label_Earth_DMG;
	public UILabel Label_Light_DMG;
	public UILabel Label_Dark_DMG;	
	public UILabel Label_Fire_DEF;
	public UILabel Label_Water_DEF;
	public UILabel Label_Wind_DEF;
	public UILabel Label_Earth_DEF;
	public UILabel Label_Light_DEF;
	public UILabel Label_Dark_DEF;
	public UILabel Label_Poison_Resist;
	public UILabel Label_Stun_Resist;
	public UILabel Label_Silent_Resist;
	public UILabel Label_Sleep_Resist;
	public UILabel Label_WBreak_Resist;
	public UILabel Label_GBreak_Resist;
	public UILabel Label_Heart_Rate;
	public UILabel Label_Heart_Amount;
	public UILabel Label_Mana_Rate;
	public UILabel Label_Mana_Amount;
	
	/// <summary>
	/// Fill sprites for the two experience bars. UpdateStatus sets fillAmount to 0 or to the
	/// current-to-required ratio.
	/// </summary>
	public UISprite Level_EXP_Guage;
	public UISprite Job_EXP_Guage;
	
	/// <summary>
	/// The model currently on screen, replaced whenever the costume changes.
	/// </summary>
	private GameObject characterModel;
	/// <summary>
	/// Costume item id that characterModel was built for, or "Basic" when no costume is equipped.
	/// It is null until the first build, so the first UpdateModel always creates a model.
	/// </summary>
	private string modelName;
	/// <summary>
	/// Set once GetAllComponent has run, so later calls skip the scene lookups.
	/// </summary>
	private bool isGetComplete;
	
	/// <summary>
	/// Stats are written first; the model build runs as a coroutine and may finish later.
	/// </summary>
	void Start () 
	{                
		UpdateStatus();
		StartCoroutine(UpdateModel());				
	}
	
	/// <summary>
	/// Marks the lookup as done, then resolves the utility and the character manager by scene path.
	/// </summary>
	private void GetAllComponent(){
		isGetComplete = true;		
		gameInstantiateUtility = GameObject.Find("Game_System_Manager").GetComponent<GameInstantiateUtility>();
		character_manager = GameObject.Find("Game_System_Manager/CharacterManager").GetComponent<CharacterManager>();
	}
	
	/// <summary>
	/// Rebuilds the model from the current character only when the costume key differs from
	/// modelName; an unchanged costume leaves the model and its position untouched. With
	/// isUpdatePos false the model is placed at (1000, 1000, 1000) instead of its screen position.
	/// </summary>
	public IEnumerator UpdateModel(bool isUpdatePos = true)
	{										
		if(!isGetComplete){
			GetAllComponent();
		}
		string tempName = "Basic";
		Item currentCostum = character_manager.Get_EquipmentItemofCurrentCharacter("costume");
		if(currentCostum != null){
			tempName = currentCostum._id;
		}
		if(modelName != tempName){
			
			modelName = tempName;
			// The old model is destroyed before the new one is requested, so only one model exists
			// at a time.
			if(characterModel != null){
				Destroy(characterModel);					
			}			
			
			//Create
			yield return StartCoroutine(gameInstantiateUtility.CreateCharacterWithDataAnyType(character_manager.GetCurrentPlayerCharacter(), GameInstantiateUtility.CreateCharacterType.Status, delegate(GameObject obj){			
				characterModel = obj;
			}));					
			
			characterModel.GetComponent<Animation>().Play("Idle");
			characterModel.name = "Character";
			// The model is scaled ninefold and turned 180 degrees about the Y axis.
			characterModel.transform.localScale = new Vector3(9f, 9f, 9f);
			characterModel.transform.localEulerAngles = new Vector3(0, 180f, 0);

			if(isUpdatePos){
				characterModel.transform.position = new Vector3(-0.5f, -0.96f, 1f);
			}else{
				characterModel.transform.position = new Vector3(1000f, 1000f, 1000f);
			}

            // Equipment is attached to each newly built model.
            UpdateWeapon();
		}
	}

    /// <summary>
    /// Attaches the current character's equipment to characterModel, so a model must already have
    /// been built by UpdateModel.
    /// </summary>
    public void UpdateWeapon()
    {
        gameInstantiateUtility.CreateEquipmentAtSpecificCharacter(character_manager.GetCurrentPlayerCharacter(), characterModel);
    }
			
	/// <summary>
	/// Offline (GAME_MODE "CLIENT" or empty) the status is first recomputed with equipment;
	/// otherwise the status already stored on the character is shown.
	/// </summary>
	public void UpdateStatus()
	{
		if(!isGetComplete){
			GetAllComponent();
		}
		if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty){
			character_manager.CalculateStatusWithEquipment();
		}
		Label_Name.text = character_manager.GetCurrentPlayerCharacter()._name;
		Label_Level.text = Localization.Get("label_lv") + " " + int.Parse(character_manager.GetCurrentPlayerCharacter()._lv);
		Label_Job_Level.text = Localization.Get("label_skilllv") + " " + int.Parse(character_manager.GetCurrentPlayerCharacter()._lv_job);
		Label_Hitpoint.text = character_manager.GetCurrentPlayerCharacter()._status._hp;//HP
		// MP is shown as the stored value times 100, so 5 displays as 500.
		Label_Manapoint.text = (int.Parse(character_manager.GetCurrentPlayerCharacter()._status._mp)*100).ToString();//MP
		Label_Attack.text = character_manager.GetCurrentPlayerCharacter()._status._atk_min;//ATK
		Label_Defence.text = character_manager.GetCurrentPlayerCharacter()._status._def;//DEF
		// Critical values are parsed as floats and rounded to whole percent, so "12.6" shows 13%.
		Label_Critical_chance.text = Mathf.RoundToInt(float.Parse(character_manager.GetCurrentPlayerCharacter()._status._cri_chance)) + "%";//Critical Chance
		Label_Critical_damage.text = Mathf.RoundToInt(float.Parse(character_manager.GetCurrentPlayerCharacter()._status._cri_dmg)) + "%";//Critical Damage
		Label_Heart_Rate.text = character_manager.GetCurrentPlayerCharacter()._status._hp_drop_rate;
		Label_Heart_Amount.text = character_manager.GetCurrentPlayerCharacter()._status._hp_drop_amount;
		Label_Mana_Rate.text = character_manager.GetCurrentPlayerCharacter()._status._mp_drop_rate;
		Label_Mana_Amount.text = character_manager.GetCurrentPlayerCharacter()._status._mp_drop_amount;
		Label_Fire_Chance.text = character_manager.GetCurrentPlayerCharacter()._status._fire_chance;//Fire Chance
		Label_Fire_DMG.text = character_manager.GetCurrentPlayerCharacter()._status._fire_damage + "%";//Fire DMG
		Label_Fire_DEF.text = character_manager.GetCurrentPlayerCharacter()._status._fire_defence + "%";//Fire Def
		Label_Water_Chance.text = character_manager.GetCurrentPlayerCharacter()._status._water_chance;//Water Chance
		Label_Water_DMG.text = character_manager.GetCurrentPlayerCharacter()._status._water_damage + "%";//Water DMG
		Label_Water_DEF.text = character_manager.GetCurrentPlayerCharacter()._status._water_defence + "%";//Water Def
		Label_Wind_Chance.text = character_manager.GetCurrentPlayerCharacter()._status._wind_chance;//Wind Chance
		Label_Wind_DMG.text = character_manager.GetCurrentPlayerCharacter()._status._wind_damage + "%";//Wind DMG
		Label_Wind_DEF.text = character_manager.GetCurrentPlayerCharacter()._status._wind_defence + "%";//Wind Def
		Label_Earth_Chance.text = character_manager.GetCurrentPlayerCharacter()._status._earth_chance;//Earth Chance
		Label_Earth_DMG.text = character_manager.GetCurrentPlayerCharacter()._status._earth_damage + "%";//Earth DMG
		Label_Earth_DEF.text = character_manager.GetCurrentPlayerCharacter()._status._earth_defence + "%";//Earth Def
		Label_Light_Chance.text = character_manager.GetCurrentPlayerCharacter()._status._light_chance;//Light Chance
		Label_Light_DMG.text = character_manager.GetCurrentPlayerCharacter()._status._light_damage + "%";//Light DMG
		Label_Light_DEF.text = character_manager.GetCurrentPlayerCharacter()._status._light_defence + "%";//Light Def
		Label_Dark_Chance.text = character_manager.GetCurrentPlayerCharacter()._status._dark_chance;//Dark Chance
		Label_Dark_DMG.text = character_manager.GetCurrentPlayerCharacter()._status._dark_damage + "%";//Dark DMG
		Label_Dark_DEF.text = character_manager.GetCurrentPlayerCharacter()._status._dark_defence + "%";//Dark Def
		Label_Poison_Resist.text = character_manager.GetCurrentPlayerCharacter()._status._poison_resis + "%";//Poison Resist
		Label_Stun_Resist.text = character_manager.GetCurrentPlayerCharacter()._status._stun_resis + "%";//Stun Resist
		Label_Silent_Resist.text = character_manager.GetCurrentPlayerCharacter()._status._silent_resis + "%";//Silent Resist
		Label_Sleep_Resist.text = character_manager.GetCurrentPlayerCharacter()._status._sleep_resis + "%";//Sleep Resist
		Label_WBreak_Resist.text = character_manager.GetCurrentPlayerCharacter()._status._weapon_break_resis + "%";//WeaponBreak Resist
		Label_GBreak_Resist.text = character_manager.GetCurrentPlayerCharacter()._status._shield_break_resis + "%";//GuardBreak Resist
		
		
		//EXP
		int lv = int.Parse(character_manager.GetCurrentPlayerCharacter()._lv);
		int lv_job = int.Parse(character_manager.GetCurrentPlayerCharacter()._lv_job);
		int currentEXP = int.Parse(character_manager.GetCurrentPlayerCharacter()._exp);
		int currentEXP_Job = int.Parse(character_manager.GetCurrentPlayerCharacter()._exp_job);
		// The tables are indexed by level minus one and give the experience needed for the next
		// level.
		int nextEXP = GameEXPTableUtility.GET_EXPCHARACTER(lv - 1);
		int nextEXP_Job = GameEXPTableUtility.GET_EXPJOB(lv_job - 1);
		
		// At max level the label shows the max text and the bar is emptied.
		if(GameEXPTableUtility.CheckMaxLevel(lv)){
			Label_Level_EXP.text = "" + Localization.Get("label_max");
			Level_EXP_Guage.fillAmount = 0;
		}else{
			// For example, with a requirement of 1000 and 250 experience the label shows 750 and
			// the bar fills to 0.25.
			Label_Level_EXP.text = Localization.Get("label_next") + " "+ (nextEXP - currentEXP);
			// Zero experience gives an empty bar without dividing.
			if(currentEXP == 0){
				Level_EXP_Guage.fillAmount = 0f;
			}else{
				Level_EXP_Guage.fillAmount = (float)currentEXP/(float)nextEXP;
			}
		}
		
		// Job experience follows the same rules, using the job table and job level.
		if(GameEXPTableUtility.CheckMaxJobLevel(lv_job)){
			Label_Job_EXP.text = "" + Localization.Get("label_max");
			Job_EXP_Guage.fillAmount = 0;
		}else{
			Label_Job_EXP.text = Localization.Get("label_next") + " "+ (nextEXP_Job - currentEXP_Job);
			if(currentEXP_Job == 0){
				Job_EXP_Guage.fillAmount = 0f;
			}else{
				Job_EXP_Guage.fillAmount = (float)currentEXP_Job/(float)nextEXP_Job;
			}			
		}
	}	
}
