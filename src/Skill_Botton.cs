/*
 * A skill button: when clicked, it checks the player's state, mana and cooldown, then starts a
 * skill chosen by class and slot through the player and runs a two-stage cooldown. Pre_Cooldown
 * first blocks the button for the skill's running time, then CountDownSkill shows a countdown by
 * tweening the cooldown sprite and updating the label until skillCooldown reaches zero.
 * CheckUseSkillCondition sets the mana flag and brightens or dims the icon. OnClick reads that
 * cached flag and does not recompute it. GetAllComponent caches its lookups lazily, so these
 * methods can run before Start.
 */
using UnityEngine;
using System.Collections;

public class Skill_Botton : MonoBehaviour {
	public UISprite Skill_Sprite;
  /// <summary>
  /// Serves both as the slot (1 to 3, skills A to C) and as the minimum mana points needed, so slot
  /// 3 needs at least 3 points.
  /// </summary>
  public int skill_num;
  
  private Character_Action Player;
  public Attack_Controller attack_controller;
  
  #region Skill A cooldown
  private UILabel Skill_A_CD_Label;
  private UISprite Skill_A_CD_Sprite;
  
  private TweenFill currentTweenFill;
  
  /// <summary>
  /// Seconds left in the visible countdown; DecreaseCooldown lowers it each frame, and
  /// CountDownSkill ends once it is zero or below.
  /// </summary>
  private float skillCooldown;
  
  private bool skillActive_mana;
  /// <summary>
  /// Cleared when a skill is used and set again only at the end of CountDownSkill, so the button
  /// stays blocked through skill time plus cooldown.
  /// </summary>
  private bool skillActive_cooldown;
  
  #endregion
  
  #region Active color
  private Color activeColor = new Color(1f, 1f, 1f, 1f);
  private Color inActiveColor = new Color(0.2f, 0.2f, 0.2f, 1f);
  #endregion
  
  private bool isGetComponent;
  
	// Use this for initialization
	void Start () {
    GetAllComponent();
	}
  
  void GetAllComponent () {
    // The guard makes the lookups run once, however many times this is called.
    if (!isGetComponent) {
      attack_controller = GameObject.Find("UI/Camera").GetComponent<Attack_Controller>();
      
      Skill_A_CD_Label = transform.Find("Coondown_Label").GetComponent<UILabel>();
      Skill_A_CD_Sprite = transform.Find("Cooldown_Sprite").GetComponent<UISprite>();

      skillActive_cooldown = true;

      isGetComponent = true;
    }
  }
  
  public void SetAllComponent(Character_Action newPlayer) {
	Player = newPlayer;

  }
  
  public void CheckUseSkillCondition() {
    GetAllComponent();
        
    // Both the mana count and the buff controller must allow the skill, or the flag is false.
    if (Player.currentManaPoint >= skill_num && Player.buff_controller.CanUseSkill()) {
    	skillActive_mana = true;
    }
    else {
      skillActive_mana = false;
    }
    
    if (skillActive_mana) {
      if (Skill_Sprite.color != activeColor) { // prevent excessive processor use
        Skill_Sprite.color = activeColor;
      }
    }
    else {
      if (Skill_Sprite.color != inActiveColor) { // prevent excessive processor use
        Skill_Sprite.color = inActiveColor;
      }
    }
  }
  
  /// <summary>
  /// Decreases the cooldown.
  /// </summary>
  /// <returns>
  /// <c>true</c>, if cooldown was decreased, <c>false</c> otherwise.
  /// </returns>
  private bool DecreaseCooldown() {
    // The counter pauses unless the fight is running and the player is neither dead nor winning;
    // the label still refreshes every frame.
    if (Player.isMonsterStart && !Player.isDead && !Player.isWinning)
      skillCooldown -= Time.deltaTime;
    // Rounded up, so 0.2 seconds left shows as 1.
    Skill_A_CD_Label.text = string.Empty + Mathf.CeilToInt(skillCooldown);
    return skillCooldown <= 0;
  }
  /// <summary>
  /// Countdowns the skill.
  /// </summary>
  /// <returns>
  /// The skill.
  /// </returns>
  /// <param name='cooldown'>
  /// Cooldown.
  /// </param>
  IEnumerator CountDownSkill (float cooldown)
  {
    CheckUseSkillCondition();
    skillCooldown = cooldown;
    Skill_A_CD_Sprite.fillAmount = 1f;
    // The fill tween runs for the full cooldown on its own and does not pause with the counter in
    // DecreaseCooldown.
    currentTweenFill = TweenFill.Begin(Skill_A_CD_Sprite.gameObject, skillCooldown, 0f);
    currentTweenFill.ignoreTimeScale = false;
    // WaitUntil evaluates the lambda once per frame, so DecreaseCooldown acts as the per-frame
    // tick.
    yield return new WaitUntil(() => DecreaseCooldown());
    Skill_A_CD_Label.text = string.Empty;
    skillActive_cooldown = true;
    CheckUseSkillCondition();
  }
	
	void OnClick () {
		// temporary measure for finding player
		if (Player == null) Player = GameObject.Find ("MainCharacter").GetComponent<Character_Action>();

    // skillActive_mana is whatever CheckUseSkillCondition last set; the mana count itself is also
    // checked directly here.
    if (
      !Player.isAttacking && 
      Player.isMonsterStart && 
      !Player.isDead &&
      !Player.isWinning &&
      Player.remainingMonsters > 0 &&
      Player.buff_controller.CanUseSkill() && 
      skillActive_cooldown &&
      skillActive_mana &&
      Player.currentManaPoint >= skill_num
    )
		{
      attack_controller.ResetSphere();
      attack_controller.HideCombGuide(); // Hides combo indicator for single hit attack
			
			if (skill_num == 1) // skill A
      {
        // Class names are compared case-insensitively, but Stat_Sex is compared exactly.
        if (Player.Stat_Class.ToLower() == "warrior")
        {
        	// For "Legend" this slot uses a different skill id and starts no Pre_Cooldown, so the
        	// cooldown flag stays true.
        	if (Player.Stat_Sex != "Legend") {
        		Player.SkillSetup("2101011", skill_num); // Mind Link
          	// For example, the button is blocked for 13 seconds, then a 40-second countdown runs,
          	// 53 seconds in all.
          	StartCoroutine(Pre_Cooldown("A", 13f, 40f));
        	}
        	else {
        		Player.SkillSetup("2102011", skill_num); // Wide Impact
        	}
        }
        else if (Player.Stat_Class.ToLower() == "mage")
        {
          Player.SkillSetup("2201011", skill_num);
          StartCoroutine(Pre_Cooldown("A", 8.33f, 40f));
        }
        else if (Player.Stat_Class.ToLower() == "thief")
        {
          Player.SkillSetup("2301011", skill_num);
          StartCoroutine(Pre_Cooldown("A", 7.2f, 40f));
        }
        else if (Player.Stat_Class.ToLower() == "ranger")
        {
          Player.SkillSetup("2401011", skill_num);
          StartCoroutine(Pre_Cooldown("A", 10.95f, 40f));
        }
      }
      else if (skill_num == 2) // skill B
      {
        if (Player.Stat_Class.ToLower() == "warrior")
        {
          Player.SkillSetup("2102011", skill_num);
          StartCoroutine(Pre_Cooldown("B", 10.95f, 80f));
        }
        else if (Player.Stat_Class.ToLower() == "mage")
        {
          Player.SkillSetup("2202011", skill_num);
          StartCoroutine(Pre_Cooldown("B", 10.95f, 80f));
        }
        else if (Player.Stat_Class.ToLower() == "thief")
        {
          Player.SkillSetup("2302011", skill_num);
          StartCoroutine(Pre_Cooldown("B", 10.95f, 80f));
        }
        else if (Player.Stat_Class.ToLower() == "ranger")
        {
          Player.SkillSetup("2402011", skill_num);
          StartCoroutine(Pre_Cooldown("B", 10.95f, 40f));
        }
      }
      else if (skill_num == 3) // skill C
      {
        if (Player.Stat_Class.ToLower() == "warrior")
        {
          Player.SkillSetup("2103011", skill_num);
          StartCoroutine(Pre_Cooldown("C", 10.95f, 80f));
        }
        else if (Player.Stat_Class.ToLower() == "mage")
        {
          Player.SkillSetup("2203011", skill_num);
          StartCoroutine(Pre_Cooldown("C", 10.95f, 80f));
        }
        else if (Player.Stat_Class.ToLower() == "thief")
        {
          Player.SkillSetup("2303011", skill_num);
          StartCoroutine(Pre_Cooldown("C", 10.95f, 80f));
        }
        else if (Player.Stat_Class.ToLower() == "ranger")
        {
          Player.SkillSetup("2403011", skill_num);
          StartCoroutine(Pre_Cooldown("C", 10.95f, 40f));
        }
      }
		}
	}
	
	/// <summary>
	/// Blocks the button at once, waits Skill_Time seconds of scaled time, then starts the visible
	/// countdown.
	/// </summary>
	IEnumerator Pre_Cooldown(string Skill_Level, float Skill_Time, float Skill_Cooldown)
	{
    Debug.Log("Pre Cooldown");
    skillActive_cooldown = false;
		yield return new WaitForSeconds(Skill_Time);
		StartCoroutine(CountDownSkill(Skill_Cooldown));
	}
  
  /// <summary>
  /// Clears the cooldown.
  /// </summary>
  public void ClearCooldown() {
    // Zero makes DecreaseCooldown return true on its next frame, which ends the countdown. If this
    // is called during Pre_Cooldown, the countdown still starts afterwards.
    skillCooldown = 0;
    if (Skill_A_CD_Sprite != null) Skill_A_CD_Sprite.fillAmount = 0;
    if (currentTweenFill != null) currentTweenFill.enabled = false;
  }
}
