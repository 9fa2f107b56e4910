/*
 * Handles clicks on the character select screen, where each button picks an action with ButtonNum.
 * The actions are select, cancel, open or leave character creation, play, return to camp and
 * delete, and they drive the scene's HomeCameraController. Selecting copies this button's
 * character data and index into that controller and dims the other character models. Playing or
 * deleting either acts locally, when GAME_MODE is "CLIENT" or unset, or goes through
 * CharacterSystem_Service. Models and UI objects are found by name in the scene, and the model
 * lookups are cached per button.
 */
using UnityEngine;
using System.Collections;

public class HomeButtonController : MonoBehaviour {

	public PlayerCharacter characterData;
	public int characterIndex;
	public int ButtonNum;
	public float posX;
	public float posY;
	private HomeCameraController HMController;
	private GameObject[] CharacterModel;
	private Game_Sound_Manager SoundManager;

	void Start() {
		HMController = GameObject.Find ("MainCamera").GetComponent<HomeCameraController> ();
		SoundManager = GameObject.Find ("Game_Sound_Manager").GetComponent<Game_Sound_Manager> ();
		// The cache holds four slots, filled lazily by name as "Character1" to "Character4" the
		// first time a loop reaches them. A slot stays null and is retried while that model is
		// absent.
		CharacterModel = new GameObject[4];
	}

	void OnClick() {

		if(ButtonNum == 1) //เลือกตัวละคร
		{
			// Selection writes the chosen index straight into the character manager here. Play
			// then copies it again from select_characterIndex.
			HMController.select_characterData = characterData;
			HMController.select_characterIndex = characterIndex;
			HMController.character_manager.characterIndex = characterIndex;
			SetSelectCharacterPanel ();
			HMController.ShowSelectCharPopUI ();

			HMController.SetSpawnCollider (false);

			for(int i = 0; i < HMController.playerAmount; i++)
			{
				if (CharacterModel [i] == null) {
					CharacterModel [i] = GameObject.Find ("Character" + (i + 1));
				}
				if (CharacterModel [i] != null) {
					// A zero duration makes the grey tint instant. The selected model is then
					// pushed slightly above white, 1.1, so it stands out.
					iTween.ColorTo (CharacterModel [i], new Color (0.5f, 0.5f, 0.5f), 0.0f);
				}
			}

			//Make selected model color normal;
			iTween.ColorTo (this.gameObject, new Color(1.1f, 1.1f, 1.1f), 0.0f);

			//Move Paticle Effect
			GameObject.Find ("Paticle_Select_Char").transform.position = this.gameObject.transform.position;

			//Sound Effect
			SoundManager.PlaySFX_Claw(Game_Sound_Manager.AudioIndex.SELECT);
		}

		else if(ButtonNum == 2) //ยกเลิก เลือกตัวละคร
		{
			HMController.HideSelectCharPopUI ();

			HMController.SetSpawnCollider (true);

			for(int i = 0; i < HMController.playerAmount; i++)
			{
				if (CharacterModel [i] == null) {
					CharacterModel [i] = GameObject.Find ("Character" + (i + 1));
				}
				if (CharacterModel [i] != null) {
					iTween.ColorTo (CharacterModel [i], new Color (1.0f, 1.0f, 1.0f), 0.0f);
				}
			}

			//Move Paticle Effect
			GameObject.Find ("Paticle_Select_Char").transform.position = new Vector3 (-1000.0f, 1000.0f, 1000.0f);
		}

		else if(ButtonNum == 3) //กดแสดงหน้าแต่งตัวละคร
		{
			HMController.TransitionToCreateCharacter ();
			HMController.SetSpawnCollider (false);
		}

		else if(ButtonNum == 4) //กดกลับจากหน้าแต่งตัวละคร
		{
			HMController.TransitionToCampFromCC ();
		}

		else if(ButtonNum == 5) //เล่น Home
		{
			// Local mode only sets the index and runs the home transition. Any other mode asks the
			// server to choose the character by the numeric _id of the selected player entry.
			if (PlayerPrefs.GetString ("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString ("GAME_MODE") == string.Empty) {
				SetSelectCharacterData ();
				StartCoroutine (HMController.TransitionToHome ());
				iTween.ScaleTo (GameObject.Find ("Select_Character_Panel"), iTween.Hash ("scale", new Vector3 (0.0f, 0.0f, 1.0f), "time", 0.3f, "easetype", iTween.EaseType.easeInBack));
				iTween.ScaleTo (GameObject.Find ("Delete_Button"), iTween.Hash ("scale", new Vector3 (0.0f, 0.0f, 1.0f), "time", 0.3f, "easetype", iTween.EaseType.easeInBack));

				// The panel shrinks over 0.3 seconds, and the model colours and particle are reset
				// one second later.
				StartCoroutine (RemoveEffect (1.0f));
			} else {

				HMController.character_manager.characterIndex = HMController.select_characterIndex;

				iTween.ScaleTo (GameObject.Find ("Select_Character_Panel"), iTween.Hash ("scale", new Vector3 (0.0f, 0.0f, 1.0f), "time", 0.3f, "easetype", iTween.EaseType.easeInBack));
				iTween.ScaleTo (GameObject.Find ("Delete_Button"), iTween.Hash ("scale", new Vector3 (0.0f, 0.0f, 1.0f), "time", 0.3f, "easetype", iTween.EaseType.easeInBack));

				StartCoroutine (RemoveEffect (1.0f));

				CharacterSystem_Service cs = GameObject.Find ("Game_Service_Manager").GetComponentInChildren<CharacterSystem_Service> ();
				// int.Parse throws if the stored _id is not a plain integer.
				cs.sendChooseCharacter (int.Parse (HMController.character_manager._playerList [HMController.character_manager.characterIndex]._id));
			}
			HMController.SetSpawnCollider (false);
		}

		else if(ButtonNum == 6) //เล่น Camp
		{
			HMController.TransitionToCampFromHome ();
		}

		else if(ButtonNum == 7) //ลบตัวละคร
		{

			if (PlayerPrefs.GetString ("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString ("GAME_MODE") == string.Empty) {
				HMController.HideSelectCharPopUI();
				HMController.RemoveCharacter ();
			} else {
			
				// The delete confirmation text is read from a sibling Frame/Textbox input under
				// this button's parent and passed to DeleteCharacter.
				UIInput input = this.transform.parent.Find("Frame/Textbox").GetComponent<UIInput>();

				HMController.DeleteCharacter (input.value);
			}
		}
	}

	IEnumerator RemoveEffect(float delay)
	{
		// The wait lets the play transition and panel shrink run before the models lose their
		// selection tint.
		yield return new WaitForSeconds (delay);

		for(int i = 0; i < HMController.playerAmount; i++)
		{
			if (CharacterModel [i] == null) {
				CharacterModel [i] = GameObject.Find ("Character" + (i + 1));
			}
			if (CharacterModel [i] != null) {
				iTween.ColorTo (CharacterModel [i], new Color (1.0f, 1.0f, 1.0f), 0.0f);
			}
		}

		//Move Paticle Effect
		GameObject.Find ("Paticle_Select_Char").transform.position = new Vector3 (-1000.0f, 1000.0f, 1000.0f);
	}

	void SetSelectCharacterPanel () {
		GameObject SelectCharacterUI = GameObject.Find ("Select_Character_Panel");
		SelectCharacterUI.transform.localPosition = new Vector3 (posX, posY);
		// For level 12 the label reads "LV 12 " plus the name. A job "Warrior" picks the sprite
		// "class_icon_warrior".
		SelectCharacterUI.transform.Find ("Name_Button").GetComponentInChildren<UILabel>().text = "LV " + characterData._lv + " " + characterData._name;
		SelectCharacterUI.transform.Find ("Job_Icon").GetComponentInChildren<UISprite>().spriteName = "class_icon_" + characterData._job.ToLower ();
	}

	void SetSelectCharacterData () {
		HMController.character_manager.characterIndex = HMController.select_characterIndex;
	}
}
