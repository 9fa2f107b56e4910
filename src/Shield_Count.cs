using UnityEngine;

/// <summary>
/// Tracks the player's skill points as up to five shield icons plus one partial gauge sprite;
/// StartShield must run before AddGuage or UseMana, since character is only set there.
/// </summary>
public class Shield_Count : MonoBehaviour {
  private Character_Action character;
  
  /// <summary>
  /// how much guage it is refilled from last mana point, lies in 0 to 1 inclusively. 
  /// </summary>
  public float guage;
  public UISprite[] Guage_power = new UISprite[5];
  public GameObject[] Shield = new GameObject[5];
  public UISprite Shield_guage;
  
  /// <summary>
  /// The sound of the manager.
  /// </summary>
  private Game_Sound_Manager SoundManager;
  private int stat_mana;
  
  private GameObject ManaCap02;
  private GameObject ManaCap03;
  private GameObject ManaCap04;
  private GameObject ManaCap05;
  
  void Start() {
    SoundManager = GameObject.Find("Game_Sound_Manager").GetComponent<Game_Sound_Manager>();
    
    ManaCap02 = GameObject.Find ("Shield_Panel/SP02_Cap");
    ManaCap03 = GameObject.Find ("Shield_Panel/SP03_Cap");
    ManaCap04 = GameObject.Find ("Shield_Panel/SP04_Cap");
    ManaCap05 = GameObject.Find ("Shield_Panel/SP05_Cap");
  }

  /// <summary>
  /// per is a fraction of one point, e.g. 0.035 adds 3.5%. Nothing is added once mana is at
  /// Stat_Manapoint, so the gauge freezes at a full cap.
  /// </summary>
  public void AddGuage (float per) {
    if (character.currentManaPoint < character.Stat_Manapoint) {
      guage += per;
      // On reaching 1 the overflow is dropped, not carried: 0.98 + 0.035 yields one point and a
      // gauge of 0, not 0.015.
      if (guage >= 1) {
        if (character.currentManaPoint < character.Stat_Manapoint) {
          guage = 0;
          SetManaPoint();
        }
        else {
          guage = 0;
        }
      }
      // UpdateGuage is found by name through SendMessage, so renaming it silently stops the bar
      // animation.
      iTween.ValueTo (gameObject, iTween.Hash("from", Shield_guage.fillAmount, "to", guage, "time", 0.2f, "onUpdate", "UpdateGuage", "easetype", iTween.EaseType.easeOutCubic));
    }
  }
  
  /// <summary>
  /// Updates the bar fill amount.
  /// </summary>
  /// <param name='newValue'>
  /// New value.
  /// </param>
  void UpdateGuage (float newValue) {
    Shield_guage.fillAmount = newValue;
  }
  
  /// <summary>
  /// Raises the mana point event.
  /// </summary>
  void SetManaPoint() {
    character.currentManaPoint++;
    SoundManager.PlaySFX_Skill (Game_Sound_Manager.AudioIndex.GET_SP);
    // The clamp comes after the increment and the sound, so the sound plays even when the point is
    // capped.
    if (character.currentManaPoint > character.Stat_Manapoint) {
      character.currentManaPoint = character.Stat_Manapoint;
    }
    
    SettingGuage_ManaChange(character.currentManaPoint, true);

    // Shield is indexed by count minus one, so point 3 lights Shield[2].
    Shield[character.currentManaPoint-1].SetActive (true);
  }
  
  /// <summary>
  /// Uses the mana.
  /// </summary>
  /// <param name='amount'>
  /// Amount.
  /// </param>
  public void UseMana(int amount) {
    // Each step hides the top icon before decrementing; amount above currentManaPoint would index
    // Shield[-1].
    for (int i = amount; i > 0; i--)
    {
      Shield [character.currentManaPoint-1].SetActive(false);
      SettingGuage_ManaChange(--character.currentManaPoint, false);
    }
  }

  /// <summary>
  /// Uses the mana by percent.
  /// </summary>
  /// <returns>
  /// The mana by percent.
  /// </returns>
  /// <param name='amount'>
  /// Amount.
  /// </param>
  public int UseManaByPercent(int amount) {
    // Works in hundredths: each whole point is 100 and the partial gauge adds its fill times 100.
    // The return value is what was actually spent, which can be less than amount.
    int outcome_amount = amount;
    // if amount more than existing guage of Shield
    if (amount > character.currentManaPoint * 100 + (int)(Shield_guage.fillAmount * 100)) {
      outcome_amount = character.currentManaPoint * 100 + (int)(Shield_guage.fillAmount * 100); // reset out going amount use all guage point.
      UseMana(character.currentManaPoint); // use all mana point of Shield.
      // create move bar transition for Shield filamount from current amount to 0.
      iTween.ValueTo (gameObject, iTween.Hash("from", Shield_guage.fillAmount, "to", 0, "time", 0.2f, "onUpdate", "UpdateGuage", "easetype", iTween.EaseType.easeOutCubic));
      guage = 0;
    }
    // else if amount more than existing guage of Shield
    else if (amount > (int)(Shield_guage.fillAmount * 100)) {
      // Borrows one whole point: fill 0.3 and amount 70 give (130 - 70) / 100 = 0.6 left on the
      // gauge.
      float amt = Shield_guage.fillAmount * 100 + 100;
      UseMana(1); // use one Shield
      // create move bar transition for Shield filamount from current amount to ((amt - amount)/100) 
      iTween.ValueTo (gameObject, iTween.Hash("from", Shield_guage.fillAmount, "to", ((amt - amount)/100), "time", 0.2f, "onUpdate", "UpdateGuage", "easetype", iTween.EaseType.easeOutCubic));
      guage = (amt - amount)/100;
    }
    else {
      float amt = Shield_guage.fillAmount * 100;
      // create move bar transition for Shield filamount from current amount to ((amt - amount)/100) 
      iTween.ValueTo (gameObject, iTween.Hash("from", Shield_guage.fillAmount, "to", ((amt - amount)/100), "time", 0.2f, "onUpdate", "UpdateGuage", "easetype", iTween.EaseType.easeOutCubic));
      guage = (amt - amount)/100;
    }
    
    return outcome_amount;
  }
  
  /// <summary>
  /// Gets the mana.
  /// </summary>
  /// <returns>
  /// The mana.
  /// </returns>
  public int getMana() {
    return character.currentManaPoint;
  }
  
  /// <summary>
  /// Starts the Shield.
  /// </summary>
  public void StartShield(Character_Action currentCharater) {
    character = currentCharater;
    // set all guage to false
    for (int i = 1; i <= 5; i++)
    {
    	Guage_power[i-1].gameObject.SetActive(false);
    }
    // set sheild depend on character properties
		for (int i = 5; i > character.currentManaPoint; i--)
		{
			Shield[i-1].SetActive(false);
		}

    // set guage and active depend on character current manapoint.
    if (character.currentManaPoint < 5) Guage_power[character.currentManaPoint].gameObject.SetActive(true);
    SettingGuage (character.currentManaPoint);
    // The saved gauge string is parsed as a percentage; a non-numeric value makes float.Parse
    // throw here.
    AddGuage (float.Parse(character.character_manager._playerList[character.character_manager.characterIndex]._currentManaGuage) / 100f);
    
    // Hides the cap sprites from SP02 up to the character's own maximum; other maximums leave
    // every cap visible.
    if (character.Stat_Manapoint == 2)
    {
      ManaCap02.SetActive(false);
    }
    else if (character.Stat_Manapoint == 3)
    {
      ManaCap02.SetActive(false);
      ManaCap03.SetActive(false);
    }
    else if (character.Stat_Manapoint == 4)
    {
      ManaCap02.SetActive(false);
      ManaCap03.SetActive(false);
      ManaCap04.SetActive(false);
    }
    else if (character.Stat_Manapoint == 5)
    {
      ManaCap02.SetActive(false);
      ManaCap03.SetActive(false);
      ManaCap04.SetActive(false);
      ManaCap05.SetActive(false);
    }
  }

  /// <summary>
  /// Settings the guage.
  /// </summary>
  /// <param name='index'>
  /// Index.
  /// </param>
  void SettingGuage (int index) {
    // Index is the number of full points, so the active gauge sprite is the next slot; at 5 points
    // it stays on the last slot.
    if (index < 5 && index > 0) {
      Guage_power[index - 1].gameObject.SetActive(false);
      Guage_power [index].gameObject.SetActive (true);
      Shield_guage = Guage_power [index];
    }
    else if (index == 0) {
      Guage_power [0].gameObject.SetActive (true);
      Shield_guage = Guage_power [index];
    }
    else {
      Shield_guage = Guage_power [4];
    }
  }

  /// <summary>
  /// Settings the guage_ mana change.
  /// </summary>
  /// <param name='mana'>
  /// Mana.
  /// </param>
  void SettingGuage_ManaChange (int mana, bool isIncrease) {
    int index = mana - 1; 
    if (isIncrease) {
      // At five points there is no next slot, so the last sprite is emptied and hidden.
      if (index > 3) {
        Guage_power[4].fillAmount = 0;
        Guage_power[4].gameObject.SetActive(false);
        Shield_guage = Guage_power [4];
      } else {
        float guageT = guage;
        Guage_power[index].fillAmount = 0;
        Guage_power[index].gameObject.SetActive(false);
        Guage_power[index+1].gameObject.SetActive(true);
        Guage_power[index+1].fillAmount = guageT;
        Shield_guage = Guage_power [index + 1];
      }
    } else {
      // mana here is already decremented; when it reaches 4, slot 4 becomes the active empty
      // gauge.
      if (index > 2) {
        Guage_power[4].gameObject.SetActive(true);
        Guage_power[4].fillAmount = 0;
        Shield_guage = Guage_power [4];
      } else {
        float guageT = guage;
        Guage_power[index + 2].fillAmount = 0;
        Guage_power[index + 2].gameObject.SetActive(false);
        Guage_power[index+1].gameObject.SetActive(true);
        Guage_power[index+1].fillAmount = guageT;
        Shield_guage = Guage_power [index + 1];
      }
    }
  }

}
