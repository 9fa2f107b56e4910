/*
 * Drives the post-battle result screen: Start gathers the scene widgets once, then one of three
 * public entry points fills labels, digit sprites and gauges from the main character's battle
 * totals and plays timed reveals. Normal battles show the dropped items and then the Continue
 * button. Boss battles first commit the final levels and experience, then animate both experience
 * gauges through iTween callbacks, chaining level-ups until the leftover experience fits within a
 * level, and finally reveal the treasure button and any unlocked combo or skill. Outside client
 * mode, the item path hands the reward step to a battle service and finishes in
 * EndPickRewardResult. The coroutines coordinate through the LootCount counter and the isFinishEXP
 * flag, and Player must be assigned by SetCurrentData before any loot or experience method runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic; 

public class Battle_Result_Controller : MonoBehaviour
{
	/// <summary>
	/// Parallel drop lists: index i of the ID, name, sprite and amount lists all describe the same
	/// item. SetLootData points ListItemID and ListItemAmount at the player's own drop lists rather
	/// than copying them, and SetLootName rebuilds the name and sprite lists.
	/// </summary>
	public List<string> ListItemID;
	public List<string> ListItemName;
	public List<string> ListItemSprite;
	public List<int> ListItemAmount;
	
	/// <summary>
	/// Found once in Start. item_manager is instead found lazily in SetLootName, and
	/// CalculatePlayerEXP looks character_manager up again if it is still null.
	/// </summary>
	private Game_Analytic_Manager Analytic_Controller;
	private CharacterManager character_manager;
	private ItemManager item_manager;
	private ShowIconPanelController showIconPanelController;
	
	/// <summary>
	/// Main character whose battle totals feed every label and gauge. It is assigned only in
	/// SetCurrentData, and every method that reads Player relies on that call having run first.
	/// </summary>
	private Character_Action Player;
	
	private UILabel Header_Text_Label;
	
	private UILabel Gold_Earn_Label;
	
	//EXP Report
	private UILabel Character_Next_EXP_Label;
	private UILabel Character_EXP_Gain_Label;
	private UILabel Skill_Next_EXP_Label;
	private UILabel Skill_EXP_Gain_Label;
	private UILabel Unlock_Combo_Name_Label;
	private UILabel Unlock_Combo_Header;
	
	//EXP Bar
	private UISprite CLV_Current_Bar;
	private UISprite CLV_Gain_Bar;
	private UISprite CLV_Digit_1;
	private UISprite CLV_Digit_2;
	
	private UISprite SLV_Current_Bar;
	private UISprite SLV_Gain_Bar;
	private UISprite SLV_Digit_1;
	private UISprite SLV_Digit_2;
	
	private UISprite Unlock_Combo_Icon;
	
	private Collider ContinueButtonCollider;
	private Collider ToTreasureButtonCollider;
	
	private GameObject Item_Loot_Panel;
	private GameObject EXP_Panel;
	private GameObject Unlock_Combo_Panel;
	private GameObject Gold_Earn_Panel;
	private GameObject ContinueButton;
	private GameObject ToTreasureButton;
	
	private GameObject Get_SP_Popup;
	
	/// <summary>
	/// Shared progress counter. AddLootToPanel uses it as the index while creating item frames,
	/// ShowItemLoot resets it and advances it once per revealed item, and the result coroutines
	/// wait until it equals Player.LootCount.
	/// </summary>
	private int LootCount = 0;
	/// <summary>
	/// Holds 0 while a boss result is starting and 1 once Play_Boss_Battle_Result has faded the
	/// panels in; read through Get_ResultStep.
	/// </summary>
	private int resultStep = 0;
  
	/// <summary>
	/// Set by to_Treasure_Button_Appear when the last character gauge pass finishes. Every
	/// UnlockNewCombo coroutine waits on it before showing anything.
	/// </summary>
	private bool isFinishEXP = false;
	/// <summary>
	/// Set when the job level reached is in the unlock list; decides whether UnlockNewCombo slides
	/// the unlock panel in.
	/// </summary>
	private bool isNewComboUnlock = false;
	
	// Use this for initialization
	void Start ()
	{
		// Every widget is looked up by hierarchy path, so renaming or moving any of these objects
		// breaks the lookup when the scene starts.
		Analytic_Controller = GameObject.Find("Game_Analytics_Manager").GetComponent<Game_Analytic_Manager>();
		character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
		showIconPanelController = GameObject.Find ("UI/Camera/Anchor/Stage_Clear_Panel").GetComponent<ShowIconPanelController>();
			 
		Item_Loot_Panel = GameObject.Find("Result_Panel/UI_Panel/Item_Loot_Panel");
		EXP_Panel = GameObject.Find("Result_Panel/UI_Panel/EXP_Panel");
		Unlock_Combo_Panel = GameObject.Find("Result_Panel/UI_Panel/Unlock_Combo_Panel");
		Gold_Earn_Panel = GameObject.Find("Anchor/Gold_Earn_Panel/Gold_Icon");
		ContinueButton = GameObject.Find("Continue_Button");
		ToTreasureButton = GameObject.Find("ToTreasureButton");
		ContinueButtonCollider = ContinueButton.GetComponent<Collider>();
		ToTreasureButtonCollider = ToTreasureButton.GetComponent<Collider>();
			
		// The colliders stay off until ContinueButton_Appear or to_Treasure_Button_Appear runs, so
		// neither button can be pressed during the animations.
		ContinueButtonCollider.enabled = false;
		ToTreasureButtonCollider.enabled = false;

		// A duration of 0 applies alpha 0 at once, which keeps these hidden until the Play
		// coroutines fade them in.
		TweenAlpha.Begin(ToTreasureButton, 0f, 0f);
		TweenAlpha.Begin(ContinueButton, 0f, 0f);
		TweenAlpha.Begin(Item_Loot_Panel, 0f, 0f);
		TweenAlpha.Begin(EXP_Panel, 0f, 0f);
		TweenAlpha.Begin(Unlock_Combo_Panel, 0f, 0f);
		TweenAlpha.Begin(Gold_Earn_Panel, 0f, 0f);

		Header_Text_Label = GameObject.Find("Result_Panel/UI_Panel/Header").GetComponent<UILabel>();
			 
		Character_Next_EXP_Label = GameObject.Find("Result_Panel/UI_Panel/EXP_Panel/Base_EXP_Outer_Frame/Base_Remain_EXP").GetComponent<UILabel>();
		Character_EXP_Gain_Label = GameObject.Find("Result_Panel/UI_Panel/EXP_Panel/Base_EXP_Outer_Frame/Base_EXP_earn_label").GetComponent<UILabel>();
		Skill_Next_EXP_Label = GameObject.Find("Result_Panel/UI_Panel/EXP_Panel/Job_EXP_Outer_Frame/Job_Remain_EXP").GetComponent<UILabel>();
		Skill_EXP_Gain_Label = GameObject.Find("Result_Panel/UI_Panel/EXP_Panel/Job_EXP_Outer_Frame/Job_EXP_earn_label").GetComponent<UILabel>();
		Unlock_Combo_Name_Label = GameObject.Find("Result_Panel/UI_Panel/Unlock_Combo_Panel/Combo_Name").GetComponent<UILabel>();
    		Unlock_Combo_Header = GameObject.Find("Result_Panel/UI_Panel/Unlock_Combo_Panel/Header").GetComponent<UILabel>();

		Gold_Earn_Label = GameObject.Find("Camera/Anchor/Gold_Earn_Panel/Gold_Icon/Money_earn_Label").GetComponent<UILabel>();
			 
		CLV_Current_Bar = GameObject.Find("Result_Panel/UI_Panel/EXP_Panel/Base_EXP_Outer_Frame/Base_EXP_Guage").GetComponent<UISprite>();
		CLV_Gain_Bar = GameObject.Find("Result_Panel/UI_Panel/EXP_Panel/Base_EXP_Outer_Frame/Base_EXP_Guage_Gain").GetComponent<UISprite>();
		CLV_Digit_1 = GameObject.Find("Result_Panel/UI_Panel/EXP_Panel/Base_EXP_Outer_Frame/Char_Level_Digit_1").GetComponent<UISprite>();
		CLV_Digit_2 = GameObject.Find("Result_Panel/UI_Panel/EXP_Panel/Base_EXP_Outer_Frame/Char_Level_Digit_2").GetComponent<UISprite>();
			 
		SLV_Current_Bar = GameObject.Find("Result_Panel/UI_Panel/EXP_Panel/Job_EXP_Outer_Frame/Job_EXP_Guage").GetComponent<UISprite>();
		SLV_Gain_Bar = GameObject.Find("Result_Panel/UI_Panel/EXP_Panel/Job_EXP_Outer_Frame/Job_EXP_Guage_Gain").GetComponent<UISprite>();
		SLV_Digit_1 = GameObject.Find("Result_Panel/UI_Panel/EXP_Panel/Job_EXP_Outer_Frame/Skill_Level_Digit_1").GetComponent<UISprite>();
		SLV_Digit_2 = GameObject.Find("Result_Panel/UI_Panel/EXP_Panel/Job_EXP_Outer_Frame/Skill_Level_Digit_2").GetComponent<UISprite>();
			 
    	Unlock_Combo_Icon = GameObject.Find("Result_Panel/UI_Panel/Unlock_Combo_Panel/Combo_Icon").GetComponent<UISprite>();

        Get_SP_Popup = GameObject.Find("Result_Panel/UI_Panel/EXP_Panel/Get_SP");
	}
	
	/// <summary>
	/// Shows the state before this battle's experience is added. The level is drawn as digit
	/// sprites, and each gauge is filled to the experience held divided by the requirement, which
	/// the table returns for level minus one.
	/// </summary>
	void SetCurrentData()
	{
		Player = GameObject.Find("MainCharacter").GetComponent<Character_Action>();
		
		//CLV Update//
		if(Player.Stat_Level < 10)
		{
			// Levels 1 to 9 use only the first digit sprite and hide the second.
			CLV_Digit_1.spriteName = "Digit_" + Player.Stat_Level;
			CLV_Digit_1.alpha = 1f;
			CLV_Digit_2.alpha = 0f;
		}
		else if(Player.Stat_Level < 100)
		{
			// From 10 to 99 the tens go to the first sprite and the units to the second; for
			// example, level 23 gives Digit_2 and Digit_3. A level of 100 or more changes neither
			// sprite.
			CLV_Digit_1.spriteName = "Digit_" + Mathf.Floor(Player.Stat_Level / 10);
			CLV_Digit_2.spriteName = "Digit_" + Player.Stat_Level % 10;
			CLV_Digit_1.alpha = 1f;
			CLV_Digit_2.alpha = 1f;
		}
		
		// Remaining experience to the next level. For example, a requirement of 100 with 40 held
		// shows 60 and fills both gauges to 0.4. Both gauges start equal so that the gain gauge
		// can visibly grow past the current one during the animation.
		Character_Next_EXP_Label.text = Localization.Get("label_next") + " " + ((GameEXPTableUtility.GET_EXPCHARACTER(Player.Stat_Level - 1) - Player.Stat_CurrentExp));
		Character_EXP_Gain_Label.text = "+" + Player.exp_earned;
		CLV_Current_Bar.fillAmount = (float) Player.Stat_CurrentExp / (float) GameEXPTableUtility.GET_EXPCHARACTER(Player.Stat_Level - 1);
		CLV_Gain_Bar.fillAmount = (float) Player.Stat_CurrentExp / (float) GameEXPTableUtility.GET_EXPCHARACTER(Player.Stat_Level - 1);
		
		//SLV Update//
		if(Player.Stat_Job_level < 10)
		{
			SLV_Digit_1.spriteName = "Digit_" + Player.Stat_Job_level;
			SLV_Digit_1.alpha = 1f;
			SLV_Digit_2.alpha = 0f;
		}
		else if(Player.Stat_Job_level < 100)
		{
			SLV_Digit_1.spriteName = "Digit_" + Mathf.Floor(Player.Stat_Job_level / 10);
			SLV_Digit_2.spriteName = "Digit_" + Player.Stat_Job_level % 10;
			SLV_Digit_1.alpha = 1f;
			SLV_Digit_2.alpha = 1f;
		}
		
		// Mirrors the character section above, using the job table, the job level and the job
		// experience.
		Skill_Next_EXP_Label.text = Localization.Get("label_next") + " " + (GameEXPTableUtility.GET_EXPJOB(Player.Stat_Job_level - 1) - Player.Stat_CurrentJobExp);
		Skill_EXP_Gain_Label.text = "+" + Player.job_exp_earned;
		SLV_Current_Bar.fillAmount = (float) Player.Stat_CurrentJobExp / (float) GameEXPTableUtility.GET_EXPJOB(Player.Stat_Job_level - 1);
		SLV_Gain_Bar.fillAmount = (float) Player.Stat_CurrentJobExp / (float) GameEXPTableUtility.GET_EXPJOB(Player.Stat_Job_level - 1);
		
		//Gold Update//
		Gold_Earn_Label.text = "" + Player.money_earned +" "+ Localization.Get("label_Gold");

		// Carries the end-of-battle hit points, mana and shield gauge into the character record as
		// strings; the gauge is stored multiplied by 100.
		character_manager.GetCurrentPlayerCharacter()._currentHitpoint = Player.currentHitPoint.ToString();
		character_manager.GetCurrentPlayerCharacter()._currentManaPoint = Player.currentManaPoint.ToString();

		character_manager.GetCurrentPlayerCharacter()._currentManaGuage = (Player.shield_guage.guage * 100).ToString();
      
	}
	
	/// <summary>
	/// SetCurrentData must run before the coroutine starts, because the coroutine calls
	/// SetLootData, which reads Player, before its first wait.
	/// </summary>
	public void Show_Normal_Battle_Result()
	{
		SetCurrentData();
		
		StartCoroutine(Play_Normal_Battle_Result());
	}
	
	public void Show_Boss_Battle_Result()
	{
		// Resets the step so that Get_ResultStep reads 0 until the fade-in coroutine finishes.
		resultStep = 0;
		SetCurrentData(); 
		// Order matters here. CalculatePlayerEXP reads the untouched exp_earned and levels to
		// compute the final values, and only afterwards do the gauge methods start subtracting
		// from exp_earned and raising levels through their callbacks. The gauge tweens start at
		// once, while the panel fades in 0.1 seconds later.
		CalculatePlayerEXP();
		StartCoroutine(Play_Boss_Battle_Result());
		Update_Character_EXP_Bar();
		Update_Skill_EXP_Bar();
	}
   
   public void Show_Item_Result()
   {
		// Runs first so that this battle's drops are handed to the character manager's
		// collected-item list before the loop below reads that list. Player must already be set by
		// an earlier SetCurrentData.
		SetLootData(); 
		// Rewards are applied locally in client mode, or when GAME_MODE is empty, as it is when
		// the pref was never saved. Otherwise the battle service is asked to end the reward pick,
		// and the display steps happen in EndPickRewardResult.
		if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
		{
			UserDataManager userDataManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<UserDataManager>();
			userDataManager.AddGem(character_manager.GetCurrentPlayerCharacter()._currentGemInStage);

			// _gold is kept as a string, so it is parsed, increased by this stage's gold and
			// written back. A non-numeric stored value throws here.
			character_manager.GetCurrentPlayerCharacter()._gold = (int.Parse(character_manager.GetCurrentPlayerCharacter()._gold) + character_manager.GetCurrentPlayerCharacter()._currentGoldInStage).ToString();

			List<string> idList = new List<string>();
			List<int> amountList = new List<int>();
			
			// Flattens the collected items into parallel ID and amount lists for the inventory
			// call.
			for (int i = 0; i < character_manager.GetCurrentPlayerCharacter()._collectedItem.Count; i++) 
			{

				com.pelroFen.chaosSphere.common.networkObject.ItemAmount itemAmount = character_manager.GetCurrentPlayerCharacter()._collectedItem [i];
				idList.Add (itemAmount.getItemId().ToString());
				amountList.Add(itemAmount.getAmount());
			}
			
			InventoryManager inventoryManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<InventoryManager>();       	
			inventoryManager.addItem(idList, amountList);
			        
			// Both coroutines run side by side, so the item reveal does not wait for any story
			// scene to finish.
			StartCoroutine(ShowStory(character_manager.GetCurrentPlayerCharacter()._currentStage));
			StartCoroutine(Play_Item_Result());

			showIconPanelController.SetItemList (character_manager.GetCurrentPlayerCharacter()._collectedItem, character_manager.GetCurrentPlayerCharacter()._currentGoldInStage);
			showIconPanelController.Show_ItemIcon();
		} 
		else 
		{
			BattleSystem_Service battleSystem_Service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<BattleSystem_Service> ();
			battleSystem_Service.sendEndPickReward();
		}
   }
	
	/// <summary>
	/// Closes the treasure picker: shrinks it to zero scale, disables its three buttons so further
	/// taps do nothing, and fades its panel out. It then plays the same story, item reveal and icon
	/// panel steps as the client branch of Show_Item_Result, but grants no gems, gold or inventory
	/// itself.
	/// </summary>
	public void EndPickRewardResult(){
			
			iTween.ScaleTo(GameObject.Find("Pick_treasure"),iTween.Hash("scale",new Vector3(0f,0f,0f),"time",0.3f,"easetype", iTween.EaseType.easeInBack,"islocal", true));
			
			GameObject.Find ("TakeItem").GetComponent<Collider>().enabled=false;
			GameObject.Find ("OpenMore").GetComponent<Collider>().enabled=false;
			GameObject.Find ("Gems").GetComponent<Collider>().enabled=false;	
			
			TweenAlpha.Begin(GameObject.Find("TreasureButtonPanel"),0.2f,0f);
		
			StartCoroutine(ShowStory(character_manager.GetCurrentPlayerCharacter()._currentStage));
			StartCoroutine(Play_Item_Result());

			showIconPanelController.SetItemList (character_manager.GetCurrentPlayerCharacter()._collectedItem, character_manager.GetCurrentPlayerCharacter()._currentGoldInStage);
			showIconPanelController.Show_ItemIcon();
	}
	
	/// <summary>
	/// Animates the character gauge one level at a time. If the earned experience covers the
	/// remaining requirement, the label counts down to 0, the gain gauge fills to 1, and
	/// Character_Level_Up runs on completion and calls this method again. Otherwise the label
	/// counts down by the earned amount, the gauge grows by earned over requirement, and the pass
	/// ends in to_Treasure_Button_Appear. Example: with a requirement of 100, 40 held and 150
	/// earned, 60 is consumed and 90 carries into the next level.
	/// </summary>
	void Update_Character_EXP_Bar()
	{
		// iTween speed is in units per second, so counting down a full requirement takes about two
		// seconds whatever its size. The gauge tweens use 0.5 per second, which is also two
		// seconds for a full bar.
		float speed = GameEXPTableUtility.GET_EXPCHARACTER(Player.Stat_Level - 1) * 0.5f;
		if(Player.exp_earned >= (GameEXPTableUtility.GET_EXPCHARACTER(Player.Stat_Level - 1) - Player.Stat_CurrentExp))
		{			
			iTween.ValueTo(gameObject, iTween.Hash(
									"from", (GameEXPTableUtility.GET_EXPCHARACTER(Player.Stat_Level - 1) - Player.Stat_CurrentExp),
									"to", 0,
									"speed", speed,
									"onUpdate", "UpdateExpValue",
									"easetype", iTween.EaseType.linear,
									"oncomplete", "Character_Level_Up"));
									
			iTween.ValueTo(gameObject, iTween.Hash(
									"from", CLV_Gain_Bar.fillAmount,
									"to", 1,
									"speed", 0.5f,
									"onUpdate", "UpdateExpValueGauge",
									"easetype", iTween.EaseType.linear));
									
			// Subtracted while the tween is still running; Character_Level_Up relies on exp_earned
			// already holding only the leftover when it calls this method again.
			Player.exp_earned -= ((GameEXPTableUtility.GET_EXPCHARACTER(Player.Stat_Level - 1) - Player.Stat_CurrentExp));
		}
		else if(Player.exp_earned < (GameEXPTableUtility.GET_EXPCHARACTER(Player.Stat_Level - 1) - Player.Stat_CurrentExp))
		{
			// Example: with a requirement of 200 and 90 earned, the gain gauge grows by 0.45 and
			// the label counts down by 90 from the remaining amount.
			float barFill = (float) Player.exp_earned / GameEXPTableUtility.GET_EXPCHARACTER(Player.Stat_Level - 1);
			int exp_val_old = (GameEXPTableUtility.GET_EXPCHARACTER(Player.Stat_Level - 1) - Player.Stat_CurrentExp);
			int exp_val_new = exp_val_old - Player.exp_earned;
			
			iTween.ValueTo(gameObject, iTween.Hash(
									"from", exp_val_old,
									"to", exp_val_new,
									"speed", speed,
									"onUpdate", "UpdateExpValue",
									"easetype", iTween.EaseType.linear,
									"oncomplete", "to_Treasure_Button_Appear"));
									
			iTween.ValueTo(gameObject, iTween.Hash(
			  						"from", CLV_Gain_Bar.fillAmount,
									"to", CLV_Gain_Bar.fillAmount+barFill,
									"speed", 0.5f,
									"onUpdate", "UpdateExpValueGauge",
									"easetype", iTween.EaseType.linear));
		}
	}
	/// <summary>
	/// Job gauge version of Update_Character_EXP_Bar. Its final branch has no completion callback,
	/// so only the character gauge reveals the treasure button and releases UnlockNewCombo.
	/// </summary>
	void Update_Skill_EXP_Bar()
	{
		float speed = GameEXPTableUtility.GET_EXPJOB(Player.Stat_Job_level - 1) * 0.5f;
		if(Player.job_exp_earned >= (GameEXPTableUtility.GET_EXPJOB(Player.Stat_Job_level - 1) - Player.Stat_CurrentJobExp))
		{			
			iTween.ValueTo(gameObject, iTween.Hash(
									"from", (GameEXPTableUtility.GET_EXPJOB(Player.Stat_Job_level - 1) - Player.Stat_CurrentJobExp),
									"to", 0,
									"speed", speed,
									"onUpdate", "UpdateJobExpValue",
									"easetype", iTween.EaseType.linear,
									"oncomplete", "Skill_Level_Up"));
									
			iTween.ValueTo(gameObject, iTween.Hash(
									"from", SLV_Gain_Bar.fillAmount,
									"to", 1,
									"speed", 0.5f,
									"onUpdate", "UpdateJobExpValueGauge",
									"easetype", iTween.EaseType.linear));
									
			Player.job_exp_earned -= ((GameEXPTableUtility.GET_EXPJOB(Player.Stat_Job_level - 1) - Player.Stat_CurrentJobExp));
		}
		else if(Player.job_exp_earned < (GameEXPTableUtility.GET_EXPJOB(Player.Stat_Job_level - 1) - Player.Stat_CurrentJobExp))
		{
			float barFill = (float) Player.job_exp_earned / GameEXPTableUtility.GET_EXPJOB(Player.Stat_Job_level - 1);
			int exp_val_old = (GameEXPTableUtility.GET_EXPJOB(Player.Stat_Job_level - 1) - Player.Stat_CurrentJobExp);
			int exp_val_new = exp_val_old - Player.job_exp_earned;
			
			iTween.ValueTo(gameObject, iTween.Hash(
									"from", exp_val_old,
									"to", exp_val_new,
									"speed", speed,
									"onUpdate", "UpdateJobExpValue",
									"easetype", iTween.EaseType.linear));
									
			iTween.ValueTo(gameObject, iTween.Hash(
			  						"from", SLV_Gain_Bar.fillAmount,
									"to", SLV_Gain_Bar.fillAmount + barFill,
									"speed", 0.5f,
									"onUpdate", "UpdateJobExpValueGauge",
									"easetype", iTween.EaseType.linear));
		}
	}
	
	/// <summary>
	/// iTween onUpdate target, called by name with each tweened value. Renaming this or the other
	/// three update methods silently stops its label or gauge from moving.
	/// </summary>
	void UpdateExpValue(int Value)
	{
		Character_Next_EXP_Label.text = Localization.Get("label_next") + " " + Value;
	}
	
	void UpdateJobExpValue(int Value)
	{
		Skill_Next_EXP_Label.text = Localization.Get("label_next") + " " + Value;
	}
	
	/// <summary>
	/// Receives the gain gauge fill from the tweens in Update_Character_EXP_Bar.
	/// </summary>
	void UpdateExpValueGauge(float Value)
	{
		CLV_Gain_Bar.fillAmount = Value;
	}
	
	void UpdateJobExpValueGauge(float Value)
	{
		SLV_Gain_Bar.fillAmount = Value;
	}
	
	/// <summary>
	/// Completion callback for a filled character gauge. It plays the level-up effect, empties both
	/// gauges, sets the held experience to 0, raises the level by one and redraws the digits with
	/// the same rule as SetCurrentData. It then starts the next gauge pass with the leftover held
	/// in exp_earned. These changes affect only Player, since CalculatePlayerEXP has already
	/// written the record.
	/// </summary>
	void Character_Level_Up()
	{
		// The effect is loaded from Resources each time and parented to Result_Panel at a fixed
		// local position beside the character gauge.
		GameObject LevelUPPrefab = (GameObject) Instantiate(Resources.Load("Prefabs/Effect/LevelUP"));
		LevelUPPrefab.transform.parent = GameObject.Find("Result_Panel").transform;
		LevelUPPrefab.transform.localPosition = new Vector3(-188f, -193f, 1f);
		
		
		CLV_Current_Bar.fillAmount = 0f;
		CLV_Gain_Bar.fillAmount = 0f;
		Player.Stat_CurrentExp = 0;
		Player.Stat_Level += 1;
		
		if(Player.Stat_Level < 10)
		{
			CLV_Digit_1.spriteName = "Digit_" + Player.Stat_Level;
			CLV_Digit_1.alpha = 1f;
			CLV_Digit_2.alpha = 0f;
		}
		else if(Player.Stat_Level < 100)
		{
			CLV_Digit_1.spriteName = "Digit_" + Mathf.Floor(Player.Stat_Level / 10);
			CLV_Digit_2.spriteName = "Digit_" + Player.Stat_Level % 10;
			CLV_Digit_1.alpha = 1f;
			CLV_Digit_2.alpha = 1f;
		}
		
		Update_Character_EXP_Bar();
	}
	
	/// <summary>
	/// Same as Character_Level_Up for the job gauge, with the effect placed lower. It also starts
	/// an UnlockNewCombo coroutine for the job level just reached.
	/// </summary>
	void Skill_Level_Up()
	{
		GameObject LevelUPPrefab = (GameObject) Instantiate(Resources.Load("Prefabs/Effect/LevelUP"));
		LevelUPPrefab.transform.parent = GameObject.Find("Result_Panel").transform;
		LevelUPPrefab.transform.localPosition = new Vector3(-188f, -245f, 1f);
		
		
		SLV_Current_Bar.fillAmount = 0f;
		SLV_Gain_Bar.fillAmount = 0f;
		Player.Stat_CurrentJobExp = 0;
		Player.Stat_Job_level += 1;

		// Started before the digits are redrawn, but UnlockNewCombo reads Stat_Job_level itself,
		// which has already been raised above.
		StartCoroutine(UnlockNewCombo(Player.Stat_Level));
		
		if(Player.Stat_Job_level < 10)
		{
			SLV_Digit_1.spriteName = "Digit_" + Player.Stat_Job_level;
			SLV_Digit_1.alpha = 1f;
			SLV_Digit_2.alpha = 0f;
		}
		else if(Player.Stat_Job_level < 100)
		{
			SLV_Digit_1.spriteName = "Digit_" + Mathf.Floor(Player.Stat_Job_level / 10);
			SLV_Digit_2.spriteName = "Digit_" + Player.Stat_Job_level % 10;
			SLV_Digit_1.alpha = 1f;
			SLV_Digit_2.alpha = 1f;
		}
		
		
		
		Update_Skill_EXP_Bar();
	}
   
   /// <summary>
   /// Runs the level-up loop on plain numbers to find the final levels and leftover experience
   /// without any animation. Example: at level 3 holding 40 and earning 150, with requirements of
   /// 100 and then 200, the total of 190 passes the first level leaving 90. Since 90 is below 200,
   /// the result is level 4 with 90 held. This must run before the gauge methods change exp_earned
   /// and the levels.
   /// </summary>
   public void CalculatePlayerEXP(){
	  
      if(character_manager == null){
         character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>(); 
      }
      
      int totalExp = Player.Stat_CurrentExp;
      int totalJobExp = Player.Stat_CurrentJobExp;
      int total_level = Player.Stat_Level;
      int total_job_level = Player.Stat_Job_level;

      int new_total_exp = Player.exp_earned + totalExp;
      int new_total_jobExp = Player.job_exp_earned + totalJobExp; 
      while(new_total_exp >= GameEXPTableUtility.GET_EXPCHARACTER(total_level - 1))
      {
         new_total_exp -= GameEXPTableUtility.GET_EXPCHARACTER(total_level - 1);
         total_level += 1;
      }
      
      totalExp = new_total_exp;
      
      while(new_total_jobExp >= GameEXPTableUtility.GET_EXPJOB(total_job_level - 1))
      {
         new_total_jobExp -= GameEXPTableUtility.GET_EXPJOB(total_job_level - 1);
         total_job_level += 1;
      }
      
      totalJobExp = new_total_jobExp;
		
		// The shield gauge is saved in every mode, but levels and experience reach the character
		// record only in client mode or when GAME_MODE is empty.
		PlayerPrefs.SetFloat("ShieldGuage", Player.shield_guage.guage);

		if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
		{
			character_manager.GetCurrentPlayerCharacter()._lv = total_level.ToString();
			character_manager.GetCurrentPlayerCharacter()._lv_job = total_job_level.ToString();
			character_manager.GetCurrentPlayerCharacter()._exp = totalExp.ToString();
			character_manager.GetCurrentPlayerCharacter()._exp_job = totalJobExp.ToString();			
		}
    }
	
	/// <summary>
	/// Boss reveal. After 0.1 seconds it moves the panel to its local origin and fades in the
	/// panel, the gold panel and the experience panel; 0.1 seconds later it sets resultStep to 1.
	/// The only button here is the treasure button, which the character gauge reveals.
	/// </summary>
	IEnumerator Play_Boss_Battle_Result()
	{
		yield return new WaitForSeconds(0.1f);
		
		gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);

		TweenAlpha.Begin(gameObject, 0.3f, 1f);
		TweenAlpha.Begin(Gold_Earn_Panel, 0.1f, 1f);
		TweenAlpha.Begin(EXP_Panel, 0.1f, 1f);
		
		yield return new WaitForSeconds(0.1f);
		
		resultStep = 1;
	}
	
	/// <summary>
	/// SetLootData runs synchronously inside the StartCoroutine call, before the first wait. The
	/// coroutine then fades in the gold and loot panels, reveals the items one by one and shows
	/// Continue once all of them are out.
	/// </summary>
	IEnumerator Play_Normal_Battle_Result()
	{
	   SetLootData(); 
		yield return new WaitForSeconds(0.1f);
		
		gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);

		TweenAlpha.Begin(gameObject, 0.3f, 1f);
		TweenAlpha.Begin(Gold_Earn_Panel, 0.1f, 1f);
		TweenAlpha.Begin(Item_Loot_Panel, 0.1f, 1f);
		
		StartCoroutine(ShowItemLoot());

		// With no drops this wait passes on its first check, and Continue appears right away.
		yield return new WaitUntil(() => LootCount == Player.LootCount );
		
		ContinueButton_Appear();
	}
	
	/// <summary>
	/// Same as the normal reveal, except that it sets the stage-clear header, leaves the gold panel
	/// hidden and does not call SetLootData itself, relying on its caller having done so.
	/// </summary>
	IEnumerator Play_Item_Result()
	{
		yield return new WaitForSeconds(0.1f);
		
		gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		
		Header_Text_Label.text = "" + Localization.Get ("label_stageclear");

		TweenAlpha.Begin(gameObject, 0.3f, 1f);
		TweenAlpha.Begin(Item_Loot_Panel, 0.1f, 1f);
		
		StartCoroutine(ShowItemLoot());
		
		yield return new WaitUntil(() => LootCount == Player.LootCount );

		ContinueButton_Appear();
	}
  
	
	/// <summary>
	/// Reveals items one at a time, 0.15 seconds apart. It looks each one up by the name "Item"
	/// plus its index, which AddLootToPanel assigns, and resets LootCount before its first wait
	/// because AddLootToPanel leaves it at the total, which the callers' wait would take as done.
	/// </summary>
	IEnumerator ShowItemLoot()
	{
		LootCount = 0;

		yield return new WaitForSeconds(0.5f);

		while(LootCount < Player.LootCount)
		{	

			iTween.ScaleTo(GameObject.Find("Item_Loot_Panel/Item" + LootCount), iTween.Hash("scale",new Vector3(1f, 1f, 1f),
																				 "time", 0.3f,
																				"easetype", iTween.EaseType.easeOutBack));
			
			// Frames are created at y = -80, so each item rises to y 0 while it scales up and
			// fades in.
			iTween.MoveTo(GameObject.Find("Item_Loot_Panel/Item" + LootCount), iTween.Hash("y",0,
																				 "time", 0.4f,
																				"easetype", iTween.EaseType.easeOutBack,
																				"islocal",true));
			
			TweenAlpha.Begin(GameObject.Find("Item_Loot_Panel/Item" + LootCount), 0.4f, 1f);
			
			yield return new WaitForSeconds(0.15f);
			LootCount++;
		}
	}
	
	/// <summary>
	/// Picks the icon atlas for an unlock. Job levels 10 and 15 use the shared skill icon atlas
	/// regardless of class. Other levels use the class combo atlas, and any class string other than
	/// warrior, mage or thief falls through to the ranger atlas.
	/// </summary>
	UIAtlas SelectAtlas(string job, int level)
	{
		if(level == 15 || level == 10)
		  return Resources.Load("Texture/Skill_Icon/Skill_Icon", typeof(UIAtlas)) as UIAtlas;
		if(job == "warrior")
		  return Resources.Load("Texture/Combo_Icon/Warrior/Combo_Sphere_Warrior", typeof(UIAtlas)) as UIAtlas;
		else if(job == "mage")
		  return Resources.Load("Texture/Combo_Icon/Mage/Combo_Sphere_Mage", typeof(UIAtlas)) as UIAtlas;
		else if(job == "thief")
		  return Resources.Load("Texture/Combo_Icon/Thief/Combo_Sphere_Thief", typeof(UIAtlas)) as UIAtlas;
		 else
		   return Resources.Load("Texture/Combo_Icon/Ranger/Combo_Sphere_Ranger", typeof(UIAtlas)) as UIAtlas;
	}
	
	/// <summary>
	/// Prepares and then shows the unlock panel for the job level just reached. Only levels 2, 5,
	/// 9, 10, 13, 15 and 17 match; 10 and 15 show a skill with a Skill_ sprite and the new-skill
	/// header, and the rest show a combo. The icon and labels are set at once, but the panel waits
	/// for isFinishEXP. When several job levels are gained, each level-up starts its own copy, so
	/// the text left showing comes from the last matching level.
	/// </summary>
	IEnumerator UnlockNewCombo(int level)
	{
		// Hides the name label at once so that it can scale and fade in later.
		TweenAlpha.Begin(Unlock_Combo_Name_Label.gameObject, 0f, 0f);
		
		int checkLevel = Player.Stat_Job_level;
		
		if(checkLevel == 2 || checkLevel == 5 || checkLevel == 9 || checkLevel == 10 || checkLevel == 13 || checkLevel == 15 || checkLevel == 17)
		{
		   isNewComboUnlock = true;

		   // Class names are compared in lowercase. A class outside the four branches below gets
		   // the ranger atlas but keeps whatever sprite and text were already set.
		   Unlock_Combo_Icon.atlas = SelectAtlas(Player.Stat_Class.ToLower(), checkLevel);
		   if(Player.Stat_Class.ToLower() == "warrior")
		   {
			  if(checkLevel == 2)
			  {
			  	Unlock_Combo_Icon.spriteName = "3101";
		   	  	Unlock_Combo_Name_Label.text = "" + Localization.Get ("label_unlock_dashingattack");
				Unlock_Combo_Header.text = "" + Localization.Get("label_unlocknewcombo");
			  }
			  else if(checkLevel == 5)
			  {
			    Unlock_Combo_Icon.spriteName = "3102";
		   	    Unlock_Combo_Name_Label.text = "" + Localization.Get ("label_unlock_impenetrablewall");
			  	Unlock_Combo_Header.text = "" + Localization.Get("label_unlocknewcombo");
			  }
			  else if(checkLevel == 10)
			  {
			    Unlock_Combo_Icon.spriteName = "Skill_2102";
		   	    Unlock_Combo_Name_Label.text = "" + Localization.Get ("label_unlock_burstingblaze");
			  	Unlock_Combo_Header.text = "" + Localization.Get("label_unlocknewskill");
			  }
			  else if(checkLevel == 9)
			  {
			  	Unlock_Combo_Icon.spriteName = "3103";
		   	  	Unlock_Combo_Name_Label.text = "" + Localization.Get ("label_unlock_titanslash");
			  	Unlock_Combo_Header.text = "" + Localization.Get("label_unlocknewcombo");
			  }
			  else if(checkLevel == 13)
			  {
			    Unlock_Combo_Icon.spriteName = "3104";
		   	    Unlock_Combo_Name_Label.text = "" + Localization.Get ("label_unlock_bravesacrifice");
			  	Unlock_Combo_Header.text = "" + Localization.Get("label_unlocknewcombo");
			  }
			  else if(checkLevel == 15)
			  { 
			    Unlock_Combo_Icon.spriteName = "Skill_2103";
		   	    Unlock_Combo_Name_Label.text = "" + Localization.Get ("label_unlock_finaljudgement");
			  	Unlock_Combo_Header.text = "" + Localization.Get("label_unlocknewskill");
			  }
			  else if(checkLevel == 17)
			  {
			  	Unlock_Combo_Icon.spriteName = "3105";
		   	    Unlock_Combo_Name_Label.text = "" + Localization.Get ("label_unlock_ragingbull");
			  	Unlock_Combo_Header.text = "" + Localization.Get("label_unlocknewcombo");
			  }
		   }
		   else if(Player.Stat_Class.ToLower() == "mage")
		   {
			  if(checkLevel == 2)
			  {
			  	Unlock_Combo_Icon.spriteName = "3201";
		   	    Unlock_Combo_Name_Label.text = "" + Localization.Get ("label_unlock_manaimpact");
			  	Unlock_Combo_Header.text = "" + Localization.Get("label_unlocknewcombo");
			  }
			  else if(checkLevel == 5)
			  {
			     Unlock_Combo_Icon.spriteName = "3202";
		   	     Unlock_Combo_Name_Label.text = "" + Localization.Get ("label_unlock_manashield");
			  	Unlock_Combo_Header.text = "" + Localization.Get("label_unlocknewcombo");
			  }
			  else if(checkLevel == 10)
			  {
			  	Unlock_Combo_Icon.spriteName = "Skill_2202";
		   	  	Unlock_Combo_Name_Label.text = "" + Localization.Get ("label_unlock_cataclysm");
			  	Unlock_Combo_Header.text = "" + Localization.Get("label_unlocknewskill");
			  }
			  else if(checkLevel == 9)
			  {
			  	Unlock_Combo_Icon.spriteName = "3203";
		   	  	Unlock_Combo_Name_Label.text = "" + Localization.Get ("label_unlock_elementalburst");
			  	Unlock_Combo_Header.text = "" + Localization.Get("label_unlocknewcombo");
			  }
			  else if(checkLevel == 13)
			  {
			  	Unlock_Combo_Icon.spriteName = "3204";
		   	    Unlock_Combo_Name_Label.text = "" + Localization.Get ("label_unlock_darkritual");
			  	Unlock_Combo_Header.text = "" + Localization.Get("label_unlocknewcombo");
			  }
			  else if(checkLevel == 15)
			  {
			  	Unlock_Combo_Icon.spriteName = "Skill_2203";
		   	    Unlock_Combo_Name_Label.text = "" + Localization.Get ("label_unlock_astralstorm"); 
			  	Unlock_Combo_Header.text = "" + Localization.Get("label_unlocknewskill");
			  }
			  else if(checkLevel == 17)
			  {
			  	Unlock_Combo_Icon.spriteName = "3205";
		   	    Unlock_Combo_Name_Label.text = "" + Localization.Get ("label_unlock_amplifydamage"); 
			  	Unlock_Combo_Header.text = "" + Localization.Get("label_unlocknewcombo");
			  }
		   }
		   else if(Player.Stat_Class.ToLower() == "thief")
		   {
			  if(checkLevel == 2)
			  {
			  	Unlock_Combo_Icon.spriteName = "3301";
		   	    Unlock_Combo_Name_Label.text = "" + Localization.Get ("label_unlock_bladedance"); 
			  	Unlock_Combo_Header.text = "" + Localization.Get("label_unlocknewcombo");
			  }
			  else if(checkLevel == 5)
			  {
			  	Unlock_Combo_Icon.spriteName = "3302";
		   	    Unlock_Combo_Name_Label.text = "" + Localization.Get ("label_unlock_concentration"); 
			  	Unlock_Combo_Header.text = "" + Localization.Get("label_unlocknewcombo");
			  }
			  else if(checkLevel == 10)
			  {
			  	Unlock_Combo_Icon.spriteName = "Skill_2302";
		   	    Unlock_Combo_Name_Label.text = "" + Localization.Get ("label_unlock_phantomstrike"); 
			  	Unlock_Combo_Header.text = "" + Localization.Get("label_unlocknewskill");
			  }
			  else if(checkLevel == 9)
			  {
			  	Unlock_Combo_Icon.spriteName = "3303";
		   	    Unlock_Combo_Name_Label.text = "" + Localization.Get ("label_unlock_venomdart");
			  	Unlock_Combo_Header.text = "" + Localization.Get("label_unlocknewcombo");
			  }
			  else if(checkLevel == 13)
			  {
			  	Unlock_Combo_Icon.spriteName = "3304";
		   	    Unlock_Combo_Name_Label.text = "" + Localization.Get ("label_unlock_armorpierce");
			  	Unlock_Combo_Header.text = "" + Localization.Get("label_unlocknewcombo");
			  }
			  else if(checkLevel == 15)
			  {
			  	Unlock_Combo_Icon.spriteName = "Skill_2303";
		   	    Unlock_Combo_Name_Label.text = "" + Localization.Get ("label_unlock_vanishingassult"); 
			  	Unlock_Combo_Header.text = "" + Localization.Get("label_unlocknewskill");
			  }
			  else if(checkLevel == 17)
			  {
			  	Unlock_Combo_Icon.spriteName = "3305";
		   	    Unlock_Combo_Name_Label.text = "" + Localization.Get ("label_unlock_shadowstep"); 
			  	Unlock_Combo_Header.text = "" + Localization.Get("label_unlocknewcombo");
			  }
		   }
		   else if(Player.Stat_Class.ToLower() == "ranger")
		   {
			  if(checkLevel == 2)
			  {
			  	Unlock_Combo_Icon.spriteName = "3401";
		   	    Unlock_Combo_Name_Label.text = "" + Localization.Get ("label_unlock_deadlycrop"); 
			  	Unlock_Combo_Header.text = "" + Localization.Get("label_unlocknewcombo");
			  }
			  else if(checkLevel == 5)
			  {
			  	Unlock_Combo_Icon.spriteName = "3402";
		   	    Unlock_Combo_Name_Label.text = "" + Localization.Get ("label_unlock_healingwind"); 
			  	Unlock_Combo_Header.text = "" + Localization.Get("label_unlocknewcombo");
			  }
			  else if(checkLevel == 10)
			  {
			  	Unlock_Combo_Icon.spriteName = "Skill_2402";
		   	    Unlock_Combo_Name_Label.text = "" + Localization.Get ("label_unlock_littlecompanion"); 
			  	Unlock_Combo_Header.text = "" + Localization.Get("label_unlocknewskill");
			  }
			  else if(checkLevel == 9)
			  {
			  	Unlock_Combo_Icon.spriteName = "3403";
		   	    Unlock_Combo_Name_Label.text = "" + Localization.Get ("label_unlock_skyshooter"); 
			  	Unlock_Combo_Header.text = "" + Localization.Get("label_unlocknewcombo");
			  }
			  else if(checkLevel == 13)
			  {
			  	Unlock_Combo_Icon.spriteName = "3404";
		   	    Unlock_Combo_Name_Label.text = "" + Localization.Get ("label_unlock_elementalfury"); 
			  	Unlock_Combo_Header.text = "" + Localization.Get("label_unlocknewcombo");
			  }
			  else if(checkLevel == 15)
			  {
			  	Unlock_Combo_Icon.spriteName = "Skill_2403";
		   	    Unlock_Combo_Name_Label.text = "" + Localization.Get ("label_unlock_wildguardian"); 
			  	Unlock_Combo_Header.text = "" + Localization.Get("label_unlocknewskill");
			  }
			  else if(checkLevel == 17)
			  {
			  	Unlock_Combo_Icon.spriteName = "3405";
		   	    Unlock_Combo_Name_Label.text = "" + Localization.Get ("label_unlock_empowershot");
			  	Unlock_Combo_Header.text = "" + Localization.Get("label_unlocknewcombo");
			  }
		   }

		}

		yield return new WaitUntil(() => isFinishEXP);

		if(isNewComboUnlock)
		{
			// Slides the panel to a fixed local position while fading it in. After 0.3 seconds,
			// the name label starts at 2.5 times its scale and shrinks to normal over one second
			// as it fades in.
			iTween.MoveTo(Unlock_Combo_Panel,iTween.Hash("position",new Vector3(165f, -70f, 1f),
												 "time", 0.4f,
												"easetype", iTween.EaseType.easeOutQuad,
												"islocal",true));
		
			TweenAlpha.Begin(Unlock_Combo_Panel, 0.2f, 1f);
		
			yield return new WaitForSeconds(0.3f);
		
			Unlock_Combo_Name_Label.transform.localScale = new Vector3(2.5f, 2.5f, 1f);
			iTween.ScaleTo(Unlock_Combo_Name_Label.gameObject, iTween.Hash(
											"scale", new Vector3(1f, 1f, 1f),
											"time", 1f,
											"easetype", iTween.EaseType.easeInExpo));
		
		
			TweenAlpha.Begin(Unlock_Combo_Name_Label.gameObject, 0.5f, 1f);
       }
			
       // The SP popup scales in for every copy of this coroutine, whether or not an unlock
       // matched.
       iTween.ScaleTo (Get_SP_Popup, iTween.Hash(
									"scale", new Vector3(1f, 1f, 1f),
									"time", 0.5f,
									"easetype", iTween.EaseType.easeOutBack));
	}
	
	/// <summary>
	/// Completion callback of the final character gauge pass. It makes the treasure button
	/// clickable and visible, then sets isFinishEXP, which releases every waiting UnlockNewCombo.
	/// </summary>
	void to_Treasure_Button_Appear()
	{
		ToTreasureButtonCollider.enabled = true;
		TweenAlpha.Begin(ToTreasureButton, 0.1f, 1f);

		isFinishEXP = true;
	}
	
	/// <summary>
	/// Called by the normal and item reveals once every loot item has been shown.
	/// </summary>
	void ContinueButton_Appear()
	{
		ContinueButtonCollider.enabled = true;
		TweenAlpha.Begin(ContinueButton, 0.1f, 1f);
	}
	
	/// <summary>
	/// Starts the treasure sequence: moves matching monsters far out of view, hides the result
	/// panels instantly and hands control to the player's treasure chest controller.
	/// </summary>
	public void Start_Treasure_Flow()
	{
		foreach(Monster_Action monster in Player.AllMonster)
		{
			// The ID is compared without its last two characters, so for example "2000601" matches
			// "20006".
			if(monster.Monster_ID.Substring(0, monster.Monster_ID.Length - 2) == "20006")
			{
				monster.transform.position = new Vector3(1000f, 1000f, 1000f);
			};
		}
		
		TweenAlpha.Begin(gameObject, 0f, 0f);
		TweenAlpha.Begin(EXP_Panel, 0f, 0f);
		TweenAlpha.Begin(Gold_Earn_Panel, 0f, 0f);
		TweenAlpha.Begin(Unlock_Combo_Panel, 0f, 0f);
		// Runs on this MonoBehaviour, so the treasure coroutine stops if this object is
		// deactivated or destroyed.
		StartCoroutine(Player.treasureChestBattleController.TreasureChest_Flow());
	}
	
	/// <summary>
	/// Loads this battle's drops. The order matters: SetLootName fills the name and sprite lists
	/// that AddLootToPanel indexes, and AddLootToPanel uses LootCount as its index starting from 0.
	/// </summary>
	public void SetLootData()
	{
		ListItemID = Player.dropListItemID;
		ListItemAmount = Player.dropListAmount;
		
		LootCount = 0;
		
		AddItemToCollectedItemList();
		
		SetLootName();
		AddLootToPanel();
	}
   
	/// <summary>
	/// Resolves each drop ID against the item manager's list to get a localized name, and uses the
	/// ID itself as the sprite name. Both lists are recreated, so repeated calls do not accumulate
	/// entries.
	/// </summary>
	void SetLootName()
	{
		
		if(item_manager == null){
         item_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<ItemManager>(); 
      }
		
		ListItemName = new List<string>();
		ListItemSprite = new List<string>();
		
		for(int i = 0; i < ListItemID.Count; i++)
		{
			Item itemObj = item_manager._list.Find(x => x._id.Equals(ListItemID[i]));
			ListItemSprite.Add (itemObj._id);
			ListItemName.Add (GameWordingUtility.Get_ItemLocalize(itemObj._name,itemObj._lv));
		}
	}
   
	/// <summary>
	/// Creates one hidden frame per drop, named "Item" plus its index for ShowItemLoot, and reports
	/// each item to analytics. A single drop sits at x 0. Several drops are spaced 120 apart and
	/// centered, with x = 120 × index − 60 × (count − 1), so three drops sit at −120, 0 and 120.
	/// With no drops, nothing is created.
	/// </summary>
	void AddLootToPanel()
	{
		//Add to panel
		if(Player.LootCount == 1)
		{
			// This single frame keeps its prefab scale and does not advance LootCount, unlike the
			// frames below, which start at zero scale.
			ItemDrop_Battle Loot = (ItemDrop_Battle) Instantiate(Resources.Load("Prefabs/Battle/Icon/Item_Frame", typeof(ItemDrop_Battle)));
			Loot.transform.parent = GameObject.Find("Result_Panel/UI_Panel/Item_Loot_Panel").transform;
			Loot.transform.localPosition = new Vector3(0f, -80f, 0f);
			TweenAlpha.Begin(Loot.gameObject, 0f, 0f);
			Loot.name = "Item" + 0;
			Loot.SetItemAndFrame(ListItemID[LootCount], ListItemAmount[LootCount], ListItemName[LootCount], ListItemSprite[LootCount]);
		 
			Analytic_Controller.GetItem(GameWordingUtility.Get_NormalLocalize(ListItemName[LootCount]), ListItemAmount[LootCount]);
		}
		else if(Player.LootCount > 1)
		{
			while(LootCount < Player.LootCount)
	   		{
	  			if(LootCount == 0)
				{
					ItemDrop_Battle Loot = (ItemDrop_Battle) Instantiate(Resources.Load("Prefabs/Battle/Icon/Item_Frame", typeof(ItemDrop_Battle)));
					Loot.transform.parent = GameObject.Find("Result_Panel/UI_Panel/Item_Loot_Panel").transform;
					// For index 0 this gives the same value as the general formula below, 60 × (1
					// − count); for example, −120 for three drops.
					Loot.transform.localPosition = new Vector3(60 * (LootCount + 1 - Player.LootCount), -80f, 0f);
					TweenAlpha.Begin(Loot.gameObject, 0f, 0f);
					Loot.transform.localScale = new Vector3(0f, 0f, 1f);
					Loot.name = "Item" + LootCount;
					Loot.SetItemAndFrame(ListItemID[LootCount], ListItemAmount[LootCount], ListItemName[LootCount], ListItemSprite[LootCount]);
		 			
					Analytic_Controller.GetItem(GameWordingUtility.Get_NormalLocalize(ListItemName[LootCount]), ListItemAmount[LootCount]);
				}
				else
				{
					ItemDrop_Battle Loot = (ItemDrop_Battle) Instantiate(Resources.Load("Prefabs/Battle/Icon/Item_Frame", typeof(ItemDrop_Battle)));
					Loot.transform.parent = GameObject.Find("Result_Panel/UI_Panel/Item_Loot_Panel").transform;
					Loot.transform.localPosition = new Vector3((60 * LootCount) - (60 * (Player.LootCount - (LootCount + 1))), -80f, 0f);
					Loot.transform.localScale = new Vector3(0f, 0f, 1f);
					TweenAlpha.Begin(Loot.gameObject, 0f, 0f);
					Loot.name = "Item" + LootCount;
					Loot.SetItemAndFrame(ListItemID[LootCount], ListItemAmount[LootCount], ListItemName[LootCount], ListItemSprite[LootCount]);
		 			
					Analytic_Controller.GetItem(GameWordingUtility.Get_NormalLocalize(ListItemName[LootCount]), ListItemAmount[LootCount]);
				}
				
				LootCount++;
	   		}
   		}
	}
	
	/// <summary>
	/// Wraps each drop as an item-amount object with its ID parsed to an int and passes the whole
	/// list to the character manager. A non-numeric ID throws FormatException before anything is
	/// passed on.
	/// </summary>
	void AddItemToCollectedItemList()
	{	

		System.Collections.ArrayList arrayItemAmount = new System.Collections.ArrayList ();
		for(int i = 0;i<ListItemID.Count;i++)
		{
			com.pelroFen.chaosSphere.common.networkObject.ItemAmount itemAmount =  new com.pelroFen.chaosSphere.common.networkObject.ItemAmount(int.Parse(ListItemID[i]),ListItemAmount[i]);
			arrayItemAmount.Add (itemAmount);
		}
		character_manager.editPlayerCharacterCollectedItemWithItemList (arrayItemAmount, false);
	}

	/// <summary>
	/// Plays after-stage story scenes. The stage ID must start with '1' and have '0' at index 5,
	/// its ID without the last character must differ from 101000, and the character manager must
	/// report the stage as not cleared both day and night. Example: "1020301" gives story
	/// "0203_after", chapter story "0203_ch_after" and popup "Completed_Chapter02". Each scene
	/// plays only if the story manager has it. After the chapter scene, the popup loads from an
	/// asset bundle and the shop-unlock pref is set to 1.
	/// </summary>
	public IEnumerator ShowStory(string stageId){
		
		if(stageId.Substring(0, stageId.Length - 1) != "101000" && stageId[0] == '1' && stageId[5] == '0' && !character_manager.CheckClearStageBothDayAndNight(stageId))
		{
			//Show StoryAfter
			string storyId = stageId.Substring(1, 4) + "_after";
			StoryManager storyManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<StoryManager>();
			if(storyManager.HaveSceneId(storyId))
			{		
				storyManager.CreateStoryObject(storyId);
				// Waits until CheckStoryFinish returns false before moving on to the chapter
				// scene.
				yield return new WaitUntil(() => !storyManager.CheckStoryFinish());

			}
			
			string chapterStoryId = stageId.Substring(1, 4) + "_ch_after";
			if(storyManager.HaveSceneId(chapterStoryId))
			{
				storyManager.CreateStoryObject(chapterStoryId);
				yield return new WaitUntil(() => !storyManager.CheckStoryFinish());
				
				//			CompletedAChapterObject resource
				GameInstantiateUtility gameInstantiateUtility = GameObject.Find("Game_System_Manager").GetComponent<GameInstantiateUtility>();
				GameObject completedChapter = null;
				
				// Yielding on the nested coroutine holds this one until the bundle load has
				// finished and the callback has run.
				yield return StartCoroutine(gameInstantiateUtility.CreateObjectWithParentFromAssetbundle("popupui_prefab_bundle", "Completed_Chapter"+stageId.Substring(1, 2),
				                                                                                         GameObject.Find("Camera/Anchor"), delegate(GameObject obj) {
					completedChapter = obj;
				}));
				PlayerPrefs.SetInt("unlocknewshop",1);
			}
		}
		// This final wait runs on every path, including when no story plays.
		yield return new WaitForSeconds(0.1f);
	}

	/// <summary>
	/// Returns 0 from Show_Boss_Battle_Result until its fade-in finishes, then 1; the other result
	/// paths never change this value.
	/// </summary>
	public int Get_ResultStep()
	{
		return resultStep;
	}
}
