/*
 * Runs a character-creation screen. It tracks the chosen job (1–4) and sex (1 male, 2 female),
 * builds the eight preview models through GameInstantiateUtility, and shows only the model for the
 * current choice while parking the rest at x = -1000. IntroCharacter fades the panels in. On its
 * first run it also starts all eight builds and waits until the shared createCount reaches 8, then
 * calls SelectCharacter; buttons elsewhere change Current_Select_Job or Current_Sex and call
 * SelectCharacter again. Start must run before the other methods, because it fills every UI
 * reference they use. CreateCharacter_Flow and BacktoCharacterCreate_Flow switch between the
 * option panels and the name frame.
 */
using UnityEngine;
using System.Collections;

public class Character_Custom_Manager : MonoBehaviour
{
	/// <summary>
	/// 1 warrior, 2 mage, 3 ranger, 4 thief, as CreateCharacterModel and GET_JobString map them;
	/// for any other value SelectCharacter places no model and changes no labels.
	/// </summary>
	public int Current_Select_Job;
	/// <summary>
	/// Only 1 counts as male; CreateCharacterModel, CheckCharacter, SelectCharacter and
	/// GET_SexString treat every other value as female.
	/// </summary>
	public int Current_Sex;

	public string Name;			// 플레이어 이름

	private GameInstantiateUtility	gameInstantiateUtility;
	/// <summary>
	/// The eight model fields stay null until CreateCharacterModel assigns them, and AdjustPosition
	/// and CheckCharacter read null as "not built yet".
	/// </summary>
	private GameObject Male_Warrior;
	private GameObject Female_Warrior;
	private GameObject Male_Mage;
	private GameObject Female_Mage;
	private GameObject Male_Ranger;
	private GameObject Female_Ranger;
	private GameObject Male_Thief;
	private GameObject Female_Thief;
	private UISprite Malebody,Maleleg;
	private UISprite Femalebody,Femaleleg;
	private UISprite Gender_icon;
	private GameObject Character_Profile_Panel;
	private GameObject Create_Char_Panel;
	private GameObject PlayerNameFrame;
	private GameObject Back_Button;
	private GameObject cover;

	private UILabel Character_name;
	private UILabel Character_detail;
	/// <summary>
	/// Counts finished CreateCharacterModel runs, including runs whose prefab came back null.
	/// PreCreateCharacter waits for it to equal 8, and IntroCharacter skips prebuilding whenever it
	/// is nonzero.
	/// </summary>
	private int createCount;

	public Character_Custom_Manager ()
	{
	}

	void Start()
	{
		// Defaults to male warrior, which matches the warrior labels Custom_Char_Button sets in
		// its Start.
		Current_Select_Job = 1;
		Current_Sex = 1;

		gameInstantiateUtility = GameObject.Find("Game_System_Manager").GetComponent<GameInstantiateUtility>();

		// These lookups use scene paths, so renaming or moving these objects in the hierarchy
		// breaks them.
		Character_name = GameObject.Find ("Create_Character_Panel/Character_Profile_Panel/Character_name").GetComponent<UILabel>();
		Character_detail = GameObject.Find ("Create_Character_Panel/Character_Profile_Panel/detail").GetComponent<UILabel>();

		// The remaining references are found with Transform.Find relative to this panel, so their
		// paths are child paths under it.
		Transform anchorTransform = GameObject.Find ("Camera/Anchor/Create_Character_Panel").transform;
		Malebody = anchorTransform.Find ("Male_portrait").GetComponent<UISprite> ();
		Maleleg = anchorTransform.Find ("Male_portrait/Leg").GetComponent<UISprite> ();
		Femalebody = anchorTransform.Find ("Female_portrait").GetComponent<UISprite> ();
		Femaleleg = anchorTransform.Find ("Female_portrait/Leg").GetComponent<UISprite> ();
		Gender_icon = anchorTransform.Find ("Character_Profile_Panel/Character_Profile/Gender_icon").GetComponent<UISprite> ();
		Character_Profile_Panel = anchorTransform.Find ("Character_Profile_Panel").gameObject;
		Create_Char_Panel = anchorTransform.Find ("Create_Char_Option_Panel").gameObject;
		PlayerNameFrame = anchorTransform.Find ("PlayerNameFrame").gameObject;
		Back_Button = anchorTransform.Find ("Create_Char_Option_Panel/Back").gameObject;
		cover = anchorTransform.Find ("Create_Char_Option_Panel/Cover").gameObject;
	}

	/// <summary>
	/// Parks every built model at (-1000, -0.62, 1). The null checks let it run before all eight
	/// exist, and SelectCharacter calls it first so that only the chosen model is then moved to its
	/// display spot.
	/// </summary>
	public void AdjustPosition()
	{
		if(Male_Warrior != null) Male_Warrior.transform.position = new Vector3(-1000, -0.62f, 1);
		if(Female_Warrior != null) Female_Warrior.transform.position = new Vector3(-1000, -0.62f, 1);
		if(Female_Mage != null) Female_Mage.transform.position = new Vector3(-1000, -0.62f, 1);
		if(Male_Ranger != null) Male_Ranger.transform.position = new Vector3(-1000, -0.62f, 1);
		if(Female_Thief != null) Female_Thief.transform.position = new Vector3(-1000, -0.62f, 1);
		if(Male_Thief != null) Male_Thief.transform.position = new Vector3(-1000, -0.62f, 1);
		if(Male_Mage != null) Male_Mage.transform.position = new Vector3(-1000, -0.62f, 1);
		if(Female_Ranger != null) Female_Ranger.transform.position = new Vector3(-1000, -0.62f, 1);
	}

	public IEnumerator IntroCharacter()
	{
		// The cover stays at full scale for the whole intro and is shrunk to zero once
		// SelectCharacter has finished.
		cover.transform.localScale = Vector3.one;
		yield return new WaitForSeconds(0.9f);
		TweenAlpha.Begin(Character_Profile_Panel, 0.2f, 1.0f);
		TweenAlpha.Begin(Create_Char_Panel, 0.2f, 1.0f);

		// The portrait of the selected sex fades to alpha 1 and the other to 0.65.
		if(Current_Sex == 1)
		{
			TweenAlpha.Begin(Malebody.gameObject, 0.2f,1.0f);
			TweenAlpha.Begin(Femalebody.gameObject, 0.2f,0.65f);
		}
		else
		{
			TweenAlpha.Begin(Femalebody.gameObject, 0.2f,1.0f);
			TweenAlpha.Begin(Malebody.gameObject, 0.2f,0.65f);
		}

		yield return new WaitForSeconds(0.15f);
		// Only the first intro prebuilds all models; later intros go straight to SelectCharacter,
		// which builds a missing model on demand.
		if(createCount == 0)
		{
			yield return this.StartCoroutine(this.PreCreateCharacter());
		}

		yield return this.StartCoroutine(this.SelectCharacter());

		cover.transform.localScale = Vector3.zero;
	}

	/// <summary>
	/// After 0.1 s it parks all models and fades both portraits and both panels to alpha 0.
	/// </summary>
	public IEnumerator OutroCharacter()
	{
		yield return new WaitForSeconds(0.1f);
		AdjustPosition();
		TweenAlpha.Begin(Malebody.gameObject, 0.2f,0);
		TweenAlpha.Begin(Femalebody.gameObject, 0.2f,0);
		TweenAlpha.Begin(Character_Profile_Panel, 0.2f, 0);
		TweenAlpha.Begin(Create_Char_Panel, 0.2f, 0);
	}

	/// <summary>
	/// Starts the eight builds (2 sexes × 4 jobs) without waiting for each one, so they run side by
	/// side. The WaitUntil then checks each frame until all eight have incremented createCount;
	/// there is no timeout, so a build that never finishes keeps this waiting.
	/// </summary>
	IEnumerator PreCreateCharacter()
	{
		for (int genderIdx=1; genderIdx<=2; ++genderIdx) 
		{
			for (int jobIdx=1; jobIdx<=4; ++jobIdx) 
			{
				this.StartCoroutine(this.CreateCharacterModel(genderIdx, jobIdx));
			}
		}

		yield return new WaitUntil (() => {return this.createCount == 8;});
	}

	/// <summary>
	/// Maps the numbers to the strings the factory expects. For example, (2, 3) gives "female" and
	/// "ranger" and names the object "female_ranger"; a gender other than 2 falls back to "male"
	/// and a job outside 2–4 to "warrior".
	/// </summary>
	private IEnumerator CreateCharacterModel(int genderNum, int jobNum)
	{
		string gender = "male";
		string job = "warrior";
		if (genderNum == 2)
		{
			gender = "female";
		}
		if (jobNum == 2)
		{
			job = "mage";
		}
		else if (jobNum == 3)
		{
			job = "ranger";
		}
		else if (jobNum == 4)
		{
			job = "thief";
		}

		GameObject prefab = null;
		// The callback stores the created object in the local variable, and yielding on the nested
		// coroutine ensures it has finished before prefab is read.
		yield return this.StartCoroutine(this.gameInstantiateUtility.CreateCharacterAnyType (gender, job, 0, GameInstantiateUtility.CreateCharacterType.Status,  (x) =>
		{
			prefab = x;
		}));

		if(prefab != null)
		{
			prefab.transform.name = gender + "_" + job;
			prefab.transform.localScale = new Vector3(5f, 5f, 5f);
			// A job outside 1–4 still builds and names an object, but stores it in no field.
			if (genderNum == 1)
			{
				if (jobNum == 1)
				{
					Male_Warrior = prefab;
				}
				else if (jobNum == 2)
				{
					Male_Mage = prefab;
				}
				else if (jobNum == 3)
				{
					Male_Ranger = prefab;
				}
				else if (jobNum == 4)
				{
					Male_Thief = prefab;
				}
			}
			else
			{
				if (jobNum == 1)
				{
					Female_Warrior = prefab;
				}
				else if (jobNum == 2)
				{
					Female_Mage = prefab;
				}
				else if (jobNum == 3)
				{
					Female_Ranger = prefab;
				}
				else if (jobNum == 4)
				{
					Female_Thief = prefab;
				}
			}
		}

		// Incremented even when no prefab arrived, so the wait in PreCreateCharacter still reaches
		// 8.
		++createCount;
	}

	/// <summary>
	/// Returns true when the model for this sex/job pair has not been built, and also for a job
	/// outside 1–4, so callers treat that as "needs building".
	/// </summary>
	private bool CheckCharacter(int genderNum, int jobNum)
	{
		if (genderNum == 1)
		{
			if (jobNum == 1)
			{
				return Male_Warrior == null ? true : false;
			}
			else if (jobNum == 2)
			{
				return Male_Mage == null ? true : false;
			}
			else if (jobNum == 3)
			{
				return Male_Ranger == null ? true : false;
			}
			else if (jobNum == 4)
			{
				return Male_Thief == null ? true : false;
			}
		}
		else
		{
			if (jobNum == 1)
			{
				return Female_Warrior == null ? true : false;
			}
			else if (jobNum == 2)
			{
				return Female_Mage == null ? true : false;
			}
			else if (jobNum == 3)
			{
				return Female_Ranger == null ? true : false;
			}
			else if (jobNum == 4)
			{
				return Female_Thief == null ? true : false;
			}
		}

		return true;
	}

	/// <summary>
	/// Builds the chosen model if missing, parks all models, then places the chosen one at (-4.86,
	/// 6.45, -0.3) facing 170°, plays its "Create" animation, and fills the name and detail labels
	/// from Localization. The portrait sprites depend only on the job and set both sexes together,
	/// while the name keys depend on both sex and job.
	/// </summary>
	public IEnumerator SelectCharacter()	// 선택시 정보 뿌리고 캐릭터 움직이기
	{
		if (CheckCharacter(Current_Sex, Current_Select_Job))
		{
			yield return this.StartCoroutine(this.CreateCharacterModel(Current_Sex, Current_Select_Job));
		}

		if (Current_Sex == 1)
		{
			// Called after any build, so a model just created at its spawn point is also parked
			// before the selected one moves.
			AdjustPosition();

			if (Current_Select_Job == 1)
			{
				// The 170° yaw matches the starting angle Rotate_Char keeps for drag rotation.
				Male_Warrior.transform.localEulerAngles = new Vector3(0, 170, 0);
				Male_Warrior.transform.position = new Vector3(-4.86f, 6.45f, -0.3f);
				Male_Warrior.GetComponent<Animation>().Play("Create");
				Malebody.spriteName = "MC_WM_Magnus";
				Maleleg.spriteName ="MC_WM_Magnus_Legs";
				Femalebody.spriteName ="MC_WF_Leonia";
				Femaleleg.spriteName ="MC_WF_Leonia_Legs";
				Character_name.text = Localization.Get("n_magnus");
				Character_detail.text = Localization.Get("detail_magnus");
			}
			else if(Current_Select_Job == 2)
			{
				Male_Mage.transform.localEulerAngles = new Vector3(0, 170, 0);
				Male_Mage.transform.position =  new Vector3(-4.86f, 6.45f, -0.3f);
				Male_Mage.GetComponent<Animation>().Play("Create");
				Malebody.spriteName ="MC_MM_Oswin";
				Maleleg.spriteName ="MC_MM_Oswin_Legs";
				Femalebody.spriteName ="MC_MF_Charlotte";
				Femaleleg.spriteName ="MC_MF_Charlotte_Legs";
				Character_name.text = Localization.Get("n_oswin");
				Character_detail.text = Localization.Get("detail_oswin");
			}
			else if(Current_Select_Job == 3)
			{
				Male_Ranger.transform.localEulerAngles = new Vector3(0, 170, 0);
				Male_Ranger.transform.position = new Vector3(-4.86f, 6.45f, -0.3f);
				Male_Ranger.GetComponent<Animation>().Play("Create");
				Malebody.spriteName ="MC_RM_Wolfram";
				Maleleg.spriteName ="MC_RM_Wolfram_Legs";
				Femalebody.spriteName ="MC_RF_Esmeralda";
				Femaleleg.spriteName ="MC_RF_Esmeralda_Legs";
				Character_name.text = Localization.Get("n_wolfram");
				Character_detail.text = Localization.Get("detail_wolfram");
			}
			else if(Current_Select_Job == 4)
			{
				Male_Thief.transform.localEulerAngles = new Vector3(0, 170, 0);
				Male_Thief.transform.position = new Vector3(-4.86f, 6.45f, -0.3f);
				Male_Thief.GetComponent<Animation>().Play("Create");
				Malebody.spriteName ="MC_AM_Gai";
				Maleleg.spriteName ="MC_AM_Gai_Legs";
				Femalebody.spriteName ="MC_AF_Frey";
				Femaleleg.spriteName ="MC_AF_Frey_Legs";
				Character_name.text = Localization.Get("n_gai");
				Character_detail.text = Localization.Get("detail_gai");
			}
		}
		else
		{
			AdjustPosition();

			if(Current_Select_Job == 1)
			{
				Female_Warrior.transform.localEulerAngles = new Vector3(0, 170, 0);
				Female_Warrior.transform.position = new Vector3(-4.86f, 6.45f, -0.3f);
				Female_Warrior.GetComponent<Animation>().Play("Create");
				Malebody.spriteName ="MC_WM_Magnus";
				Maleleg.spriteName ="MC_WM_Magnus_Legs";
				Femalebody.spriteName ="MC_WF_Leonia";
				Femaleleg.spriteName ="MC_WF_Leonia_Legs";
				Character_name.text =Localization.Get("n_leonia");
				Character_detail.text = Localization.Get("detail_leonia");
			}
			else if(Current_Select_Job == 2)
			{
				Female_Mage.transform.localEulerAngles = new Vector3(0, 170, 0);
				Female_Mage.transform.position = new Vector3(-4.86f, 6.45f, -0.3f);
				Female_Mage.GetComponent<Animation>().Play("Create");
				Malebody.spriteName ="MC_MM_Oswin";
				Maleleg.spriteName ="MC_MM_Oswin_Legs";
				Femalebody.spriteName ="MC_MF_Charlotte";
				Femaleleg.spriteName ="MC_MF_Charlotte_Legs";
				Character_name.text =Localization.Get("n_charlotte");
				Character_detail.text = Localization.Get("detail_charlotte");
			}
			else if(Current_Select_Job == 3)
			{
				Female_Ranger.transform.localEulerAngles = new Vector3(0, 170, 0);
				Female_Ranger.transform.position = new Vector3(-4.86f, 6.45f, -0.3f);
				Female_Ranger.GetComponent<Animation>().Play("Create");
				Malebody.spriteName ="MC_RM_Wolfram";
				Maleleg.spriteName ="MC_RM_Wolfram_Legs";
				Femalebody.spriteName ="MC_RF_Esmeralda";
				Femaleleg.spriteName ="MC_RF_Esmeralda_Legs";
				Character_name.text =Localization.Get("n_esmeralda");
				Character_detail.text = Localization.Get("detail_esmeralda");
			}
			else if(Current_Select_Job == 4)
			{
				Female_Thief.transform.localEulerAngles = new Vector3(0, 170, 0);
				Female_Thief.transform.position = new Vector3(-4.86f, 6.45f, -0.3f);
				Female_Thief.GetComponent<Animation>().Play("Create");
				Malebody.spriteName ="MC_AM_Gai";
				Maleleg.spriteName ="MC_AM_Gai_Legs";
				Femalebody.spriteName ="MC_AF_Frey";
				Femaleleg.spriteName ="MC_AF_Frey_Legs";
				Character_name.text = Localization.Get("n_frey");
				Character_detail.text = Localization.Get("detail_frey");
			}
		}
	}

	private void ResetHair(string sex) // 헤어 삭제하기
	{
		Destroy(GameObject.Find(sex + "_Character_Head"));
	}

	private void SetHair(string path, GameObject head, string sex) // 선택된 헤어 보이게 하기
	{
		GameObject tempobj = (GameObject)Instantiate(head);
		tempobj.name = sex + "_Character_Head";
		GameObject Character = GameObject.Find(path);
		tempobj.transform.parent = Character.transform;
		tempobj.transform.localScale = new Vector3(1f,1f,1f);
		tempobj.transform.localEulerAngles = new Vector3(0f,0f,0f);
		if(sex == "Female")
		{
			if(path=="Female")
			{
				Animation Anim = GameObject.Find(sex).GetComponent<Animation>();
				Anim.Stop();
				tempobj.transform.localPosition = new Vector3(0f,0f,0f);
				Anim.Play("Idle");
			}
			else
			{
				tempobj.transform.localPosition = new Vector3(-1000f,-0.125f,0f);
			}
		}
		else
		{
			tempobj.transform.localPosition = new Vector3(-1000f,-0.13f,0f);
		}
	}

	private void SetStartScene()
	{
		Male_Warrior.transform.position = new Vector3(-1000,-0.62f,1);
		Female_Mage.transform.position = new Vector3(-1000,-0.62f,-1);
	}

	/// <summary>
	/// Returns the same job strings CreateCharacterModel uses, or an empty string for a value
	/// outside 1–4.
	/// </summary>
	public string GET_JobString()
	{
		string temp = string.Empty;

		if(Current_Select_Job == 1)
		{
			temp = "warrior";
		}
		else if(Current_Select_Job == 2)
		{
			temp = "mage";
		}
		else if(Current_Select_Job == 3)
		{
			temp = "ranger";
		}
		else if(Current_Select_Job == 4)
		{
			temp = "thief";
		}
		else
		{
			temp = string.Empty;
		}
		return temp;
	}

	/// <summary>
	/// Returns "female" only for 2 and "male" for every other value.
	/// </summary>
	public string GET_SexString()
	{
		string temp = "male";

		if(Current_Sex == 2)
		{
			temp = "female";
		}
		return temp;
	}

	/// <summary>
	/// The selected portrait slides to local (-235, 60) at scale 1, alpha 1 and depth 13. The other
	/// goes to (-380, 140) at scale 0.8, alpha 0.7 and depth 11, so it draws behind. Leg sprites
	/// take the same depth as their body.
	/// </summary>
	public void ShowCharacterPortrait()
	{
		if(Current_Sex == 1)
		{
			iTween.MoveTo(Malebody.gameObject, iTween.Hash("position", new Vector3(-235f, 60f, 0f),"time",0.3f,"islocal",true,"easetype",iTween.EaseType.easeOutQuad));
			iTween.MoveTo(Femalebody.gameObject, iTween.Hash("position", new Vector3(-380f, 140f, 0f),"time",0.3f,"islocal",true,"easetype",iTween.EaseType.easeOutQuad));
			iTween.ScaleTo(Malebody.gameObject, iTween.Hash("scale", new Vector3(1f,1f,1f),"time",0.3f,"easetype",iTween.EaseType.easeOutQuad));
			iTween.ScaleTo(Femalebody.gameObject, iTween.Hash("scale", new Vector3(0.8f,0.8f,1f),"time",0.3f,"easetype",iTween.EaseType.easeOutQuad));
			TweenAlpha.Begin(Malebody.gameObject, 0.2f,1f);
			TweenAlpha.Begin(Femalebody.gameObject, 0.2f,0.7f);
			Malebody.depth = 13;
			Maleleg.depth = 13;
			Femalebody.depth = 11;
			Femaleleg.depth = 11;
			Gender_icon.spriteName = "sex_male";
		}
		else
		{
			iTween.MoveTo(Femalebody.gameObject, iTween.Hash("position", new Vector3(-235f, 60f, 0f),"time",0.3f,"islocal",true,"easetype",iTween.EaseType.easeOutQuad));
			iTween.MoveTo(Malebody.gameObject, iTween.Hash("position", new Vector3(-380f, 140f, 0f),"time",0.3f,"islocal",true,"easetype",iTween.EaseType.easeOutQuad));
			iTween.ScaleTo(Femalebody.gameObject, iTween.Hash("scale", new Vector3(1f,1f,1f),"time",0.3f,"easetype",iTween.EaseType.easeOutQuad));
			iTween.ScaleTo(Malebody.gameObject, iTween.Hash("scale", new Vector3(0.8f,0.8f,1f),"time",0.3f,"easetype",iTween.EaseType.easeOutQuad));
			TweenAlpha.Begin(Malebody.gameObject, 0.2f,0.7f);
			TweenAlpha.Begin(Femalebody.gameObject, 0.2f,1f);
			Malebody.depth = 11;
			Maleleg.depth = 11;
			Femalebody.depth = 13;
			Femaleleg.depth = 13;
			Gender_icon.spriteName = "sex_female";
		}
	}

	/// <summary>
	/// Wraps the coroutine so a UI event can start it with a plain method call.
	/// </summary>
	public void CreateCharacter()
	{
		StartCoroutine (CreateCharacter_Flow ());
	}

	/// <summary>
	/// Fades out the option panels and back button, slides the selected portrait to (-300, 60) and
	/// fades the other out; after 0.1 s it parks the models and fades in the name frame.
	/// </summary>
	public IEnumerator CreateCharacter_Flow()
	{
		TweenAlpha.Begin(Character_Profile_Panel, 0.2f, 0.0f);
		TweenAlpha.Begin(Create_Char_Panel, 0.2f, 0.0f);
		TweenAlpha.Begin(Back_Button, 0.2f, 0.0f);

		if(Current_Sex == 1)
		{
			iTween.MoveTo(Malebody.gameObject, iTween.Hash("position", new Vector3(-300f, 60f, 0f),"time",0.3f,"islocal",true,"easetype",iTween.EaseType.easeOutQuad));
			TweenAlpha.Begin(Femalebody.gameObject, 0.2f,0.0f);
		}
		else
		{
			iTween.MoveTo(Femalebody.gameObject, iTween.Hash("position", new Vector3(-300f, 60f, 0f),"time",0.3f,"islocal",true,"easetype",iTween.EaseType.easeOutQuad));
			TweenAlpha.Begin(Malebody.gameObject, 0.2f,0.0f);
		}

		yield return new WaitForSeconds (0.1f);

		AdjustPosition();
		TweenAlpha.Begin(PlayerNameFrame, 0.2f, 1.0f);
	}

	public void BacktoCharacterCreate()
	{
		StartCoroutine (BacktoCharacterCreate_Flow ());
	}

	/// <summary>
	/// Reverses CreateCharacter_Flow. The final SelectCharacter re-places the model that
	/// CreateCharacter_Flow parked.
	/// </summary>
	public IEnumerator BacktoCharacterCreate_Flow()
	{
		TweenAlpha.Begin(PlayerNameFrame, 0.2f, 0.0f);

		if(Current_Sex == 1)
		{
			iTween.MoveTo(Malebody.gameObject, iTween.Hash("position", new Vector3(-235f, 60f, 0f),"time",0.3f,"islocal",true,"easetype",iTween.EaseType.easeOutQuad));
			TweenAlpha.Begin(Femalebody.gameObject, 0.2f,0.7f);
		}
		else
		{
			iTween.MoveTo(Femalebody.gameObject, iTween.Hash("position", new Vector3(-235f, 60f, 0f),"time",0.3f,"islocal",true,"easetype",iTween.EaseType.easeOutQuad));
			TweenAlpha.Begin(Malebody.gameObject, 0.2f,0.7f);
		}

		yield return new WaitForSeconds (0.1f);

		TweenAlpha.Begin(Character_Profile_Panel, 0.2f, 1.0f);
		TweenAlpha.Begin(Create_Char_Panel, 0.2f, 1.0f);
		TweenAlpha.Begin(Back_Button, 0.2f, 1.0f);

		yield return this.StartCoroutine (SelectCharacter ());
	}
}
