/*
 * Runs the opening camera sequence of a battle and then hands control to the sphere generator.
 * Start reads the current player's dungeon, stage, sub-stage and battle type, then starts a
 * coroutine that waits for SetCreateCharacter. That coroutine picks one intro: the Belphegor play
 * mode, a boss stage matched by stage or detail id, or else a generic engage or stage-boss intro.
 * Each intro hides the battle UI and parents the main camera to an animated point. It then calls
 * Back_to_Parent to re-attach the camera to the pivot at resetPosition, resetRotation and FOV,
 * fades the UI back in and calls beginGenSphere. Belphegor Part1 does not finish the intro itself;
 * the public Part2 carries the rest.
 */
using System;
using System.Collections;
using UnityEngine;

public class CameraController : MonoBehaviour
{
	/// <summary>
	/// Used by beginGenSphere to start play, and by the monster-count lookup through
	/// generator.Character.genMon.
	/// </summary>
	public GenSphere generator;

	/// <summary>
	/// Its collider is enabled while an intro plays and disabled once the battle UI fades back in.
	/// </summary>
	public GameObject UI_Camera;

	/// <summary>
	/// Local position applied under "Middle_point/Pivot" after each intro. SetBattleCameraPosition
	/// fills it, and most boss intros overwrite it with their own end pose.
	/// </summary>
	public Vector3 resetPosition;

	public Vector3 resetRotation;

	/// <summary>
	/// Public, but Start overwrites this and the next two fields from the current player character.
	/// </summary>
	public string Dungeon_num;

	public string Stage_num;

	public string Stage_sub;

	public string Place_name;

	/// <summary>
	/// Detail id of the current stage. It stays unset when the dungeon or the stage id is not found
	/// in the dungeon list.
	/// </summary>
	public string Stage_detail;

	private CharacterManager characterManager;

	private DungeonManager dungeonManager;

	private GameInstantiateUtility gameInstantiateUtility;

	private Game_Sound_Manager SoundManager;

	private GameObject characterObject;

	/// <summary>
	/// Scratch pose values written by SetBattleCameraPosition and the Elora intro. When no branch
	/// assigns them they keep their previous values, which start at zero.
	/// </summary>
	private float posX;

	private float posY;

	private float posZ;

	private float rotX;

	private float rotY;

	private float rotZ;

	/// <summary>
	/// Field of view restored by Back_to_Parent at the end of every intro.
	/// </summary>
	private float FOV;

	/// <summary>
	/// Compared against "boss" and "special_boss"; an empty value means a normal stage.
	/// </summary>
	private string Boss_Type;

	/// <summary>
	/// Guards beginGenSphere so the sphere is created and the game started only once.
	/// </summary>
	private bool genSphere;

	/// <summary>
	/// Set through SetCreateCharacter; CheckBeforePlayCamera waits until it becomes true.
	/// </summary>
	private bool isCreateCharacter;

	/// <summary>
	/// Lead time between starting the engage camera animation and starting the character's Engage
	/// animation.
	/// </summary>
	private float DELAY_CAMERAWITHCHARACTER = 0.05f;

	private void Start()
	{
		// All four managers are looked up by object name, so those scene objects must exist before
		// Start runs.
		characterManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
		dungeonManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<DungeonManager>();
		gameInstantiateUtility = GameObject.Find("Game_System_Manager").GetComponent<GameInstantiateUtility>();
		SoundManager = GameObject.Find("Game_Sound_Manager").GetComponent<Game_Sound_Manager>();
		Dungeon_num = characterManager.GetCurrentPlayerCharacter()._currentDungeon;
		Stage_num = characterManager.GetCurrentPlayerCharacter()._currentStage;
		Stage_sub = characterManager.GetCurrentPlayerCharacter()._currentSubStage;
		Boss_Type = characterManager.GetCurrentPlayerCharacter()._currentBattleType;
		Place_name = PlayerPrefs.GetString("Place_name");
		// List.Find returns the first dungeon whose _id matches, or null. The stage lookup below
		// works the same way.
		Dungeon dungeon = dungeonManager._list.Find((Dungeon x) => x._id == Dungeon_num);
		if (dungeon != null)
		{
			Stage stage = dungeon._stage_list.Find((Stage x) => x._id == Stage_num);
			if (stage != null)
			{
				Stage_detail = stage._detailId;
			}
		}
		// The camera choice is deferred to a coroutine so it can wait for the player character to
		// be created.
		StartCoroutine(CheckBeforePlayCamera());
	}

	private IEnumerator CheckBeforePlayCamera()
	{
		// Blocks until SetCreateCharacter passes isFinish true, because several intros animate
		// characterObject.
		yield return new WaitUntil(() => isCreateCharacter);
		yield return new WaitForSeconds(0.1f);
		// Checks run in order, so the Belphegor play mode wins over any stage match. Stage ids are
		// matched with Contains, so any id containing "10109" selects the Bruno intro. Djinn is
		// matched by the stage detail id instead.
		if (characterManager.GetCurrentPlayerCharacter()._currentPlayMode == "belphegor")
		{
			StartCoroutine(Boss_Belphegor_Camera_Part1());
		}
		else if (Stage_num.Contains("10109") && Boss_Type == "boss")
		{
			StartCoroutine(Boss_Bruno_Camera());
		}
		else if (Stage_num.Contains("10213") && Boss_Type == "boss")
		{
			StartCoroutine(Boss_Elora_Camera());
		}
		else if (Stage_num.Contains("10313") && Boss_Type == "boss")
		{
			StartCoroutine(Boss_Doble_Camera());
		}
		else if (Stage_num.Contains("10413") && Boss_Type == "boss")
		{
			StartCoroutine(Boss_Kallikantzaros_Camera());
		}
		else if (Stage_detail.Equals("20201") && Boss_Type == "boss")
		{
			StartCoroutine(Boss_Djinn_Camera());
		}
		else
		{
			// Fallback path. The UI is hidden and the reset pose is computed before the intro,
			// which reads resetPosition at its end.
			FadeOutBattleUI();
			SetBattleCameraPosition();
			// An empty battle type gives the plain engage intro; any other value, including
			// "special_boss", gives the stage-boss intro.
			if (Boss_Type == string.Empty)
			{
				StartCoroutine(EngageCamera());
			}
			else
			{
				StartCoroutine(StageBossAppear());
			}
		}
	}

	/// <summary>
	/// Passing isFinish false stores the character but leaves the intro waiting.
	/// </summary>
	public void SetCreateCharacter(GameObject newCharacter, bool isFinish = true)
	{
		characterObject = newCharacter;
		isCreateCharacter = isFinish;
	}

	/// <summary>
	/// Shows the target-lock widget on every call. The sphere creation, the game start and the sway
	/// start only on the first call.
	/// </summary>
	private void beginGenSphere()
	{
		TweenAlpha.Begin(GameObject.Find("UI/Camera/Target_Lock"), 0.1f, 1f);
		if (!genSphere)
		{
			genSphere = true;
			generator.CreateSphere();
			StartCoroutine(generator.StartGameAfterCamera());
			if (characterManager.GetCurrentPlayerCharacter()._currentPlayMode == "belphegor")
			{
				// Endless ping-pong sway of the camera holder along x: 0.1 units over 3 s in
				// Belphegor mode, 0.5 units otherwise.
				iTween.MoveBy(base.gameObject, iTween.Hash("x", 0.1f, "time", 3f, "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.pingPong));
			}
			else
			{
				iTween.MoveBy(base.gameObject, iTween.Hash("x", 0.5f, "time", 3, "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.pingPong));
			}
		}
	}

	/// <summary>
	/// Hides the battle UI instantly (a zero-duration alpha tween to 0) and moves the sphere panel
	/// down to y -500.
	/// </summary>
	private void FadeOutBattleUI()
	{
		UI_Camera.GetComponent<Collider>().enabled = true;
		GameObject.Find("Sphere_Panel").transform.localPosition = new Vector3(0f, -500f, 0f);
		TweenAlpha.Begin(GameObject.Find("Skill_Panel"), 0f, 0f);
		TweenAlpha.Begin(GameObject.Find("Shield_Panel"), 0f, 0f);
		TweenAlpha.Begin(GameObject.Find("Player_HP_Panel"), 0f, 0f);
		TweenAlpha.Begin(GameObject.Find("Monster_HP_Panel"), 0f, 0f);
		TweenAlpha.Begin(GameObject.Find("Anchor/Right_Panel"), 0f, 0f);
	}

	/// <summary>
	/// Reverses FadeOutBattleUI over 0.4 s and returns the sphere panel to y 33. In pvp the skill
	/// panel stays hidden.
	/// </summary>
	private void FadeInBattleUI()
	{
		UI_Camera.GetComponent<Collider>().enabled = false;
		GameObject.Find("Sphere_Panel").transform.localPosition = new Vector3(0f, 33f, 0f);
		if (characterManager.GetCurrentPlayerCharacter()._currentPlayMode != "pvp")
		{
			TweenAlpha.Begin(GameObject.Find("Skill_Panel"), 0.4f, 1f);
		}
		TweenAlpha.Begin(GameObject.Find("Shield_Panel"), 0.4f, 1f);
		TweenAlpha.Begin(GameObject.Find("Player_HP_Panel"), 0.4f, 1f);
		TweenAlpha.Begin(GameObject.Find("Monster_HP_Panel"), 0.4f, 1f);
		TweenAlpha.Begin(GameObject.Find("Anchor/Right_Panel"), 0.4f, 1f);
	}

	/// <summary>
	/// Re-parents the camera to the pivot so that the localPosition and localEulerAngles set
	/// afterwards by callers are relative to the pivot.
	/// </summary>
	private void Back_to_Parent()
	{
		Camera.main.fieldOfView = FOV;
		Camera.main.transform.parent = GameObject.Find("Middle_point/Pivot").transform;
	}

	public void SetBattleCameraPosition()
	{
		// With integer arguments Random.Range excludes the maximum, so this always yields 0. Boss
		// stages then switch it to 2, which makes num 0 for normal stages and 2 for bosses.
		int num = UnityEngine.Random.Range(0, 1);
		if (Boss_Type == "boss" || Boss_Type == "special_boss")
		{
			num = 2;
		}
		// The place name is checked before the play mode, so a named place overrides the toc, pvp,
		// belphegor and guildboss poses. For example, Place_name "Chapter02" with Boss_Type "boss"
		// gives num 2, resetPosition (-6.55, 2.4, -16.99) and FOV 60.
		if (Place_name == "Chapter01")
		{
			if (num == 0)
			{
				posX = -8.43f;
				posY = 0.73f;
				posZ = -17.93f;
				rotX = -3.39f;
				rotY = 62.7f;
				rotZ = 0.12f;
				FOV = 44f;
			}
			else if (num == 2)
			{
				posX = -6.78f;
				posY = 2.65f;
				posZ = -18f;
				rotX = 7.9f;
				rotY = 55.9f;
				rotZ = 7.3f;
				FOV = 55f;
			}
		}
		else if (Place_name == "Chapter02")
		{
			if (num == 0)
			{
				posX = -6.88f;
				posY = 1.49f;
				posZ = -17.38f;
				rotX = -1.38f;
				rotY = 57f;
				rotZ = 1.02f;
				FOV = 56f;
			}
			else if (num == 2)
			{
				posX = -6.55f;
				posY = 2.4f;
				posZ = -16.99f;
				rotX = 7.07f;
				rotY = 60.06f;
				rotZ = 11.09f;
				FOV = 60f;
			}
		}
		else if (Place_name == "Chapter03")
		{
			if (num == 0 || num == 1)
			{
				posX = -7.94f;
				posY = 1.28f;
				posZ = -17.47f;
				rotX = -2.69f;
				rotY = 59.9f;
				rotZ = 0.16f;
				FOV = 50f;
			}
			else if (num == 2)
			{
				posX = -8.27f;
				posY = 1.47f;
				posZ = -18.88f;
				rotX = -1.3f;
				rotY = 58.35f;
				rotZ = 4.28f;
				FOV = 48f;
			}
		}
		else if (Place_name == "Chapter04")
		{
			if (num == 0 || num == 1)
			{
				posX = -6.15f;
				posY = 1.24f;
				posZ = -17.36f;
				rotX = -3.02f;
				rotY = 58.58f;
				rotZ = -0.92f;
				FOV = 63f;
			}
			else if (num == 2)
			{
				posX = -6.57f;
				posY = 2.18f;
				posZ = -17.61f;
				rotX = 4.79f;
				rotY = 57.37f;
				rotZ = 6.05f;
				FOV = 60f;
			}
		}
		else if (Place_name == "Cave")
		{
			if (num == 0)
			{
				posX = -8.09f;
				posY = 1.46f;
				posZ = -17.81f;
				rotX = -1.14f;
				rotY = 59.05f;
				rotZ = 0.07f;
				FOV = 50f;
			}
			else if (num == 2)
			{
				posX = -7.03f;
				posY = 1.9f;
				posZ = -16.25f;
				rotX = 7.61f;
				rotY = 63.98f;
				rotZ = 4.09f;
				FOV = 55f;
			}
		}
		else if (Place_name == "Daily")
		{
			if (num == 0)
			{
				posX = -7.69f;
				posY = 1.34f;
				posZ = -17.14f;
				rotX = 2f;
				rotY = 61.23f;
				rotZ = -0.26f;
				FOV = 52f;
			}
			else if (num == 2)
			{
				posX = -7.74f;
				posY = 1.28f;
				posZ = -16.49f;
				rotX = 1.9f;
				rotY = 66.42f;
				rotZ = -10.75f;
				FOV = 55f;
			}
		}
		else if (characterManager.GetCurrentPlayerCharacter()._currentPlayMode == "toc")
		{
			if (num == 0)
			{
				posX = -7.06f;
				posY = 0.4f;
				posZ = -16.61f;
				rotX = -10.43f;
				rotY = 63.03f;
				rotZ = -2.26f;
				FOV = 60f;
			}
		}
		else if (characterManager.GetCurrentPlayerCharacter()._currentPlayMode == "pvp")
		{
			if (num == 0 || num == 1 || num == 2)
			{
				posX = -5.3f;
				posY = 0.8f;
				posZ = -20.3f;
				rotX = -3.6f;
				rotY = 27.5f;
				rotZ = -0.4f;
				FOV = 40f;
			}
		}
		else if (characterManager.GetCurrentPlayerCharacter()._currentPlayMode == "belphegor")
		{
			if (num == 0 || num == 1 || num == 2)
			{
				posX = -8.6f;
				posY = 0.5f;
				posZ = -17.8f;
				rotX = -5.1f;
				rotY = 66.8f;
				rotZ = -0.32f;
				FOV = 50f;
			}
		}
		else if (characterManager.GetCurrentPlayerCharacter()._currentPlayMode == "guildboss")
		{
			Debug.Log("Guild Cam");
			posX = -7.05f;
			posY = 4.27f;
			posZ = -15.89f;
			rotX = 15.47f;
			rotY = 69.94f;
			rotZ = 4.04f;
			FOV = 85f;
		}
		// Packs the chosen values. If no branch matched, these are the previous or zero values.
		resetPosition = new Vector3(posX, posY, posZ);
		resetRotation = new Vector3(rotX, rotY, rotZ);
	}

	/// <summary>
	/// Generic intro: the camera rides the animated EngageCamera point, then a hand-set slide, then
	/// it settles at the battle pose.
	/// </summary>
	public IEnumerator EngageCamera()
	{
		Camera.main.fieldOfView = 35f;
		Camera.main.transform.parent = GameObject.Find("EngageCamera/Point").transform;
		Camera.main.transform.localPosition = new Vector3(0f, 0f, 0f);
		Camera.main.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
		GameObject.Find("EngageCamera/Point").GetComponent<Animation>().Play("Take01");
		// Gives the camera animation a short lead before the character plays Engage and then
		// queues Idle.
		yield return new WaitForSeconds(DELAY_CAMERAWITHCHARACTER);
		Animation player = characterObject.GetComponent<Animation>();
		player.Play("Engage");
		player.PlayQueued("Idle");
		yield return new WaitForSeconds(1.5f);
		if (characterManager.GetCurrentPlayerCharacter()._currentPlayMode == "pvp")
		{
			// With the parent removed, localPosition is a world position. The 2.5 s slide is cut
			// off by iTween.Stop after 1.5 s.
			Camera.main.transform.parent = null;
			Camera.main.transform.localPosition = new Vector3(-1.6f, 0.85f, -14.1f);
			Camera.main.transform.localEulerAngles = new Vector3(-5.44f, 79.22f, -1.18f);
			iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", new Vector3(-1.7f, 0.85f, -13.9f), "time", 2.5f, "easetype", iTween.EaseType.easeOutQuint));
		}
		else
		{
			Camera.main.fieldOfView = 65f;
			Camera.main.transform.parent = null;
			Camera.main.transform.localPosition = new Vector3(-0.4f, 1.74f, -14.52f);
			Camera.main.transform.localEulerAngles = new Vector3(-5.44f, 79.22f, -1.18f);
			iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", new Vector3(-2.76f, 1.55f, -15.64f), "time", 2.5f, "easetype", iTween.EaseType.easeOutQuint));
		}
		yield return new WaitForSeconds(1.5f);
		iTween.Stop(Camera.main.gameObject);
		// In pvp the field of view stays at 35 until this line restores FOV.
		Camera.main.fieldOfView = FOV;
		Back_to_Parent();
		Camera.main.transform.localPosition = resetPosition;
		Camera.main.transform.localEulerAngles = resetRotation;
		FadeInBattleUI();
		yield return new WaitForSeconds(0.3f);
		beginGenSphere();
	}

	/// <summary>
	/// Stage-boss intro: camera animation, then a boss sign and title text, then the start-of-stage
	/// buffs of every monster, then the battle UI.
	/// </summary>
	private IEnumerator StageBossAppear()
	{
		Camera.main.fieldOfView = 70f;
		Camera.main.transform.parent = GameObject.Find("StageBossCameraAppear/Point").transform;
		Camera.main.transform.localPosition = new Vector3(0f, 0f, 0f);
		Camera.main.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
		GameObject.Find("StageBossCameraAppear/Point").GetComponent<Animation>().Play("Take01");
		// Slides the transition fade panel off-screen to local x 2000 over 0.2 s, revealing the
		// scene.
		iTween.MoveTo(GameObject.Find("Transition_fade_Panel"), iTween.Hash("x", 2000, "time", 0.2f, "easetype", "linear", "islocal", true));
		yield return new WaitForSeconds(1.35f);
		// The boss sign is parented to the camera 2 units in front, so it follows the camera
		// animation.
		GameObject Appear = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Effect/Battle/Interaction/Boss_sign", typeof(GameObject))) as GameObject;
		Appear.transform.parent = Camera.main.transform;
		Appear.transform.localPosition = new Vector3(0f, 0.1f, 2f);
		Appear.transform.localEulerAngles = new Vector3(0f, -90f, 0f);
		GameObject Text = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Effect/Battle/Interaction/Boss_Appear_Text", typeof(GameObject))) as GameObject;
		Text.transform.parent = GameObject.Find("UI/Camera").transform;
		Text.transform.localPosition = new Vector3(0f, 70f, 0f);
		yield return new WaitForSeconds(2.5f);
		TweenAlpha.Begin(Text, 0.7f, 0f);
		yield return new WaitForSeconds(2f);
		// Overridden by Back_to_Parent on the next line, which applies FOV.
		Camera.main.fieldOfView = 50f;
		Back_to_Parent();
		Camera.main.transform.localPosition = resetPosition;
		Camera.main.transform.localEulerAngles = resetRotation;
		int monsterAmount = 0;
		// In server mode the count comes from the character's current monster group. Otherwise the
		// group id is resolved from dungeon, stage and sub-stage and its monster id list is
		// counted.
		if (PlayerPrefs.GetString("GAME_MODE") == "SERVER")
		{
			monsterAmount = characterManager.GetCurrentPlayerCharacter()._currentMonsterGroup.Count;
		}
		else
		{
			string dungeon_id2 = characterManager.GetCurrentPlayerCharacter()._currentDungeon;
			string stage_id2 = characterManager.GetCurrentPlayerCharacter()._currentStage;
			string subStage_id = characterManager.GetCurrentPlayerCharacter()._currentSubStage;
			string monsterGroupId = generator.Character.genMon.FindMonsterGroup(dungeon_id2, stage_id2, subStage_id);
			MonsterGroup monsterGroup = GameObject.Find("Game_System_Manager").GetComponentInChildren<MonsterGroupManager>()._list.Find((MonsterGroup x) => x._id.Equals(monsterGroupId));
			monsterAmount = monsterGroup._monsterIdList.Count;
		}
		// Monsters are found by the names "Monster1" to "MonsterN", waiting for each to appear.
		// Only the last monster's buff coroutine is awaited. With 3 monsters, the buffs of
		// Monster1 and Monster2 run alongside and Monster3's buff is awaited. A count of 0 skips
		// straight to the UI.
		for (int boss_num = 1; boss_num <= monsterAmount; boss_num++)
		{
			yield return new WaitUntil(() => GameObject.Find("Monster" + boss_num) != null);
			Monster_Action boss = GameObject.Find("Monster" + boss_num).GetComponent<Monster_Action>();
			if (boss_num == monsterAmount)
			{
				yield return StartCoroutine(boss.UseBuffWhenStartStage());
			}
			else
			{
				StartCoroutine(boss.UseBuffWhenStartStage());
			}
		}
		FadeInBattleUI();
		yield return new WaitForSeconds(0.3f);
		beginGenSphere();
	}

	/// <summary>
	/// Bruno intro: three queued camera shots with intro audio, then a 3 s tween to a fixed battle
	/// pose.
	/// </summary>
	private IEnumerator Boss_Bruno_Camera()
	{
		FadeOutBattleUI();
		Camera.main.fieldOfView = 32f;
		Camera.main.transform.parent = GameObject.Find("Boss_Bruno_Engage/Point").transform;
		Camera.main.transform.localPosition = new Vector3(0f, 0f, 0f);
		Camera.main.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
		iTween.MoveTo(GameObject.Find("Transition_fade_Panel"), iTween.Hash("x", 2000, "time", 0.2f, "easetype", "linear", "islocal", true));
		yield return new WaitForSeconds(0.1f);
		SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.BRUNO_INTRO);
		GameObject.Find("Boss_Bruno_Engage/Point").GetComponent<Animation>().Play("Bruno_Intro_Shot_01");
		GameObject.Find("Boss_Bruno_Engage/Point").GetComponent<Animation>().PlayQueued("Bruno_Intro_Shot_02");
		GameObject.Find("Boss_Bruno_Engage/Point").GetComponent<Animation>().PlayQueued("Bruno_Intro_Shot_03");
		yield return new WaitForSeconds(7.2f);
		// These move and rotate targets are the same values stored as the reset pose below. FOV 48
		// likewise matches the TweenFOV target.
		iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", new Vector3(-7.1f, 0.13f, -16.4f), "time", 3, "easetype", iTween.EaseType.easeOutQuad));
		iTween.RotateTo(Camera.main.gameObject, iTween.Hash("rotation", new Vector3(-12.26f, 61.8f, -6.68f), "time", 3, "easetype", iTween.EaseType.easeOutQuad));
		TweenFOV.Begin(Camera.main.gameObject, 3f, 48f);
		yield return new WaitForSeconds(3f);
		FOV = 48f;
		resetPosition = new Vector3(-7.1f, 0.13f, -16.4f);
		resetRotation = new Vector3(-12.26f, 61.8f, -6.68f);
		Back_to_Parent();
		FadeInBattleUI();
		Camera.main.transform.localPosition = resetPosition;
		Camera.main.transform.localEulerAngles = resetRotation;
		yield return new WaitForSeconds(0.3f);
		beginGenSphere();
	}

	/// <summary>
	/// Elora intro: the player is hidden while the boss plays its intro. The boss summons its adds
	/// at the end.
	/// </summary>
	private IEnumerator Boss_Elora_Camera()
	{
		FadeOutBattleUI();
		Camera.main.fieldOfView = 32f;
		Camera.main.transform.parent = GameObject.Find("Boss_Elora_Engage/Point").transform;
		Camera.main.transform.localPosition = new Vector3(0f, 0f, 0f);
		Camera.main.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
		iTween.MoveTo(GameObject.Find("Transition_fade_Panel"), iTween.Hash("x", 2000, "time", 0.2f, "easetype", "linear", "islocal", true));
		yield return new WaitForSeconds(0.1f);
		// Unlike the other boss intros, the end pose is stored up front, before the monster
		// exists.
		posX = -13.74f;
		posY = 2.65f;
		posZ = -22f;
		rotX = 0.57f;
		rotY = 58.55f;
		rotZ = 2.26f;
		FOV = 33f;
		resetPosition = new Vector3(posX, posY, posZ);
		resetRotation = new Vector3(rotX, rotY, rotZ);
		yield return new WaitUntil(() => GameObject.Find("Monster1") != null);
		Monster_Action elora = GameObject.Find("Monster1").GetComponent<Monster_Action>();
		Animation MainCharacter = characterObject.GetComponent<Animation>();
		// Moves the player far out of shot; it is brought back to (-4, 0, -13) two seconds later.
		MainCharacter.transform.position = new Vector3(-50f, -50f, -50f);
		GameObject.Find("Boss_Elora_Engage/Point").GetComponent<Animation>().Play("Elora_Intro_Shot_01");
		GameObject.Find("Boss_Elora_Engage/Point").GetComponent<Animation>().PlayQueued("Elora_Intro_Shot_02");
		GameObject.Find("Boss_Elora_Engage/Point").GetComponent<Animation>().PlayQueued("Elora_Intro_Shot_03");
		// monster_form is switched to 1 for the CloseLeaf action, then back to 0 for Idle. So the
		// form value in effect at each SelectActionMode call matters.
		elora.SelectActionMode(0, 0f, "Intro");
		elora.monster_form = 1;
		elora.SelectActionMode(1, 0f, "CloseLeaf");
		elora.monster_form = 0;
		elora.SelectActionMode(1, 0f, "Idle");
		// Disables the boss's attacks and zeroes its timer for the length of the cutscene.
		elora.canActtack_Manual = false;
		elora.Attack_Timer = 0f;
		yield return new WaitForSeconds(2f);
		MainCharacter.transform.position = new Vector3(-4f, 0f, -13f);
		yield return new WaitForSeconds(1.1f);
		MainCharacter.Play("Block");
		MainCharacter.PlayQueued("Idle");
		yield return new WaitForSeconds(7.9f);
		// About 11 s into the shots the seed effect and the add summon start, 3 s before the
		// camera returns.
		StartCoroutine(elora.CreateSeedEffect());
		StartCoroutine(elora.CallNewMonster());
		yield return new WaitForSeconds(3f);
		Back_to_Parent();
		Camera.main.transform.localPosition = resetPosition;
		Camera.main.transform.localEulerAngles = resetRotation;
		FadeInBattleUI();
		yield return new WaitForSeconds(0.3f);
		beginGenSphere();
	}

	/// <summary>
	/// Doble intro: one camera shot with audio for 6 s, then a 2 s tween to the battle pose while
	/// the boss queues Idle.
	/// </summary>
	private IEnumerator Boss_Doble_Camera()
	{
		FadeOutBattleUI();
		Camera.main.fieldOfView = 38f;
		Camera.main.transform.parent = GameObject.Find("Boss_Doble_Engage/Point").transform;
		Camera.main.transform.localPosition = new Vector3(0f, 0f, 0f);
		Camera.main.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
		iTween.MoveTo(GameObject.Find("Transition_fade_Panel"), iTween.Hash("x", 2000, "time", 0.2f, "easetype", "linear", "islocal", true));
		yield return new WaitForSeconds(0.1f);
		SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.DOBLE_INTRO);
		GameObject.Find("Boss_Doble_Engage/Point").GetComponent<Animation>().Play("Doble_Intro_Shot_01");
		yield return new WaitForSeconds(6f);
		iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", new Vector3(-7.69f, 0.63f, -17.65f), "time", 2, "easetype", iTween.EaseType.easeOutQuad));
		iTween.RotateTo(Camera.main.gameObject, iTween.Hash("rotation", new Vector3(-10.24f, 59.14f, 6.36f), "time", 2, "easetype", iTween.EaseType.easeOutQuad));
		TweenFOV.Begin(Camera.main.gameObject, 2f, 44f);
		GameObject.Find("Monster1").GetComponent<Animation>().PlayQueued("Idle");
		yield return new WaitForSeconds(2f);
		FOV = 44f;
		resetPosition = new Vector3(-7.69f, 0.63f, -17.65f);
		resetRotation = new Vector3(-10.24f, 59.14f, 6.36f);
		Back_to_Parent();
		Camera.main.transform.localPosition = resetPosition;
		Camera.main.transform.localEulerAngles = resetRotation;
		FadeInBattleUI();
		yield return new WaitForSeconds(0.3f);
		beginGenSphere();
	}

	/// <summary>
	/// Kallikantzaros intro: the cart is loaded first, then the adds are summoned, then the camera
	/// plays its shots.
	/// </summary>
	private IEnumerator Boss_Kallikantzaros_Camera()
	{
		FadeOutBattleUI();
		GameObject cartObj = null;
		// The callback stores the instantiated cart. Awaiting the coroutine makes cartObj
		// available before it is used below.
		yield return StartCoroutine(gameInstantiateUtility.CreateMonsterFromAssetBundle("Kallikantzaros Cart", delegate(GameObject x)
		{
			cartObj = x;
		}));
		yield return new WaitUntil(() => GameObject.Find("Monster1") != null);
		Monster_Action kallikantzaros = GameObject.Find("Monster1").GetComponent<Monster_Action>();
		StartCoroutine(kallikantzaros.CallNewMonster());
		// Waits until the player side reports 3 remaining monsters, so Monster2 and Monster3 exist
		// before they are looked up.
		yield return new WaitUntil(() => kallikantzaros.Player.remainingMonsters == 3);
		Animation monster2 = GameObject.Find("Monster2").GetComponent<Animation>();
		Animation monster = GameObject.Find("Monster3").GetComponent<Animation>();
		monster2.transform.localScale = new Vector3(18f, 18f, 18f);
		// The negative x scale mirrors Monster3 relative to Monster2.
		monster.transform.localScale = new Vector3(-18f, 18f, 18f);
		monster2.PlayQueued("Idle");
		monster.PlayQueued("Idle");
		Camera.main.fieldOfView = 60f;
		Camera.main.transform.parent = GameObject.Find("Boss_Kalli_Engage/Point").transform;
		Camera.main.transform.localPosition = new Vector3(0f, 0f, 0f);
		Camera.main.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
		iTween.MoveTo(GameObject.Find("Transition_fade_Panel"), iTween.Hash("x", 2000, "time", 0.2f, "easetype", "linear", "islocal", true));
		yield return new WaitForSeconds(0.1f);
		SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.KALI_INTRO);
		GameObject.Find("Boss_Kalli_Engage/Point").GetComponent<Animation>().Play("Kalli_Intro_Shot_01");
		GameObject.Find("Boss_Kalli_Engage/Point").GetComponent<Animation>().PlayQueued("Kalli_Intro_Shot_02");
		GameObject.Find("Boss_Kalli_Engage/Point").GetComponent<Animation>().PlayQueued("Kalli_Intro_Shot_03");
		Animation cart = cartObj.GetComponent<Animation>();
		cart.gameObject.name = "Kallikantzaros Cart";
		// The cart copies the boss's local pose. The boss is then parented to it, and the cart
		// becomes its sub-monster animation.
		cart.transform.localPosition = kallikantzaros.transform.localPosition;
		cart.transform.localEulerAngles = kallikantzaros.transform.localEulerAngles;
		cart.Play("Intro");
		cart.PlayQueued("Idle");
		kallikantzaros.GetComponent<Animation>().Play("Intro");
		kallikantzaros.GetComponent<Animation>().PlayQueued("Idle");
		kallikantzaros.SetSubMonsterAnimation(cart);
		kallikantzaros.KallikantzarosParentToCart();
		yield return new WaitForSeconds(9f);
		FOV = 60f;
		resetPosition = new Vector3(-7.07f, 0.99f, -17.18f);
		resetRotation = new Vector3(-10.58f, 61.96f, 5.03f);
		Back_to_Parent();
		Camera.main.transform.localPosition = resetPosition;
		Camera.main.transform.localEulerAngles = resetRotation;
		yield return new WaitForSeconds(1f);
		// Starts the boss's comeback 1 s after the camera settles. The UI returns 3 s later.
		StartCoroutine(kallikantzaros.KallikantzarosComeback(false));
		yield return new WaitForSeconds(3f);
		FadeInBattleUI();
		yield return new WaitForSeconds(0.3f);
		beginGenSphere();
	}

	/// <summary>
	/// First half of the Belphegor intro. It starts the tutorial if it is not already running,
	/// refreshes the pause button, and parks the camera on the intro point. It does not restore the
	/// camera or start the game.
	/// </summary>
	private IEnumerator Boss_Belphegor_Camera_Part1()
	{
		TutorialController Tutorial_Controller = GameObject.Find("Game_System_Manager").GetComponent<TutorialController>();
		if (!Tutorial_Controller.isActiveTutorial)
		{
			Tutorial_Controller.StartTutorial();
		}
		PauseGame pauseButton = GameObject.Find("UI/Camera/Anchor/Right_Panel/Menu/Background").GetComponent<PauseGame>();
		pauseButton.CheckButtonCondition();
		FadeOutBattleUI();
		GameObject.Find("Boss_Belphegor_Engage/Point").GetComponent<Animation>().Play("Belphegor_Intro_Shot_00");
		Camera.main.fieldOfView = 35f;
		Camera.main.transform.parent = GameObject.Find("Boss_Belphegor_Engage/Point").transform;
		Camera.main.transform.localPosition = new Vector3(0f, 0f, 0f);
		Camera.main.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
		// The transition slide takes 0.3 s here instead of 0.2 s.
		iTween.MoveTo(GameObject.Find("Transition_fade_Panel"), iTween.Hash("x", 2000, "time", 0.3f, "easetype", "linear", "islocal", true));
		yield return new WaitForSeconds(1f);
	}

	/// <summary>
	/// Second half of the Belphegor intro. It is public and must be started after Part1 to finish
	/// the intro and call beginGenSphere.
	/// </summary>
	public IEnumerator Boss_Belphegor_Camera_Part2()
	{
		// A 10 s move and rotate that is still running when the reset pose is sampled about 11 s
		// later (1 + 2 + 4 + 4 s plus the wait for Monster1).
		iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", new Vector3(-10.49f, 0.11f, -18.26f), "time", 10, "easetype", iTween.EaseType.easeOutQuad));
		iTween.RotateTo(Camera.main.gameObject, iTween.Hash("rotation", new Vector3(-10.42f, 66.33f, -8.18f), "time", 10, "easetype", iTween.EaseType.easeOutQuad));
		yield return new WaitForSeconds(1f);
		yield return new WaitUntil(() => GameObject.Find("Monster1") != null);
		GameObject.Find("Monster1").GetComponent<Animation>().Play("Intro");
		GameObject.Find("Monster1").GetComponent<Animation>().CrossFadeQueued("Idle", 0.2f);
		yield return new WaitForSeconds(2f);
		SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.BELPHEGORE_INTRO);
		// Shakes the whole engage rig: 0.25 units for 6 s, then a stronger 0.6 unit shake for 1.5
		// s.
		iTween.ShakePosition(GameObject.Find("Boss_Belphegor_Engage"), new Vector3(0f, 0.25f, 0f), 6f);
		TweenFOV.Begin(Camera.main.gameObject, 6f, 37f);
		characterObject.GetComponent<Animation>().Play("Entrance");
		characterObject.GetComponent<Animation>().PlayQueued("Idle");
		yield return new WaitForSeconds(4f);
		iTween.ShakePosition(GameObject.Find("Boss_Belphegor_Engage"), new Vector3(0f, 0.6f, 0f), 1.5f);
		yield return new WaitForSeconds(4f);
		FOV = 37f;
		// The reset pose is read from the camera's current world position and angles, then applied
		// as local values under the pivot after Back_to_Parent.
		resetPosition = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, Camera.main.transform.position.z);
		resetRotation = new Vector3(Camera.main.transform.eulerAngles.x, Camera.main.transform.eulerAngles.y, Camera.main.transform.eulerAngles.z);
		Debug.Log("pos" + resetPosition);
		Back_to_Parent();
		Camera.main.transform.localPosition = resetPosition;
		Camera.main.transform.localEulerAngles = resetRotation;
		FadeInBattleUI();
		yield return new WaitForSeconds(0.3f);
		beginGenSphere();
	}

	/// <summary>
	/// Djinn intro: the boss intro plays with four queued camera shots, then the monster buffs run
	/// as in StageBossAppear.
	/// </summary>
	private IEnumerator Boss_Djinn_Camera()
	{
		FadeOutBattleUI();
		Camera.main.fieldOfView = 32f;
		Camera.main.transform.parent = GameObject.Find("Boss_Djinn_Engage/Point").transform;
		Camera.main.transform.localPosition = new Vector3(0f, 0f, 0f);
		Camera.main.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
		iTween.MoveTo(GameObject.Find("Transition_fade_Panel"), iTween.Hash("x", 2000, "time", 0.2f, "easetype", "linear", "islocal", true));
		yield return new WaitForSeconds(0.1f);
		yield return new WaitUntil(() => GameObject.Find("Monster1") != null);
		GameObject.Find("Monster1").GetComponent<Animation>().Play("Intro");
		GameObject.Find("Monster1").GetComponent<Animation>().PlayQueued("Idle");
		GameObject.Find("Boss_Djinn_Engage/Point").GetComponent<Animation>().Play("Djinn_Intro_Shot_01");
		GameObject.Find("Boss_Djinn_Engage/Point").GetComponent<Animation>().PlayQueued("Djinn_Intro_Shot_02");
		GameObject.Find("Boss_Djinn_Engage/Point").GetComponent<Animation>().PlayQueued("Djinn_Intro_Shot_03");
		GameObject.Find("Boss_Djinn_Engage/Point").GetComponent<Animation>().PlayQueued("Djinn_Intro_Shot_04");
		// Covers the four queued shots before the camera returns to a fixed pose with FOV 46.3.
		yield return new WaitForSeconds(9.3f);
		FOV = 46.3f;
		resetPosition = new Vector3(-14.54f, 0.56f, -18.2f);
		resetRotation = new Vector3(-13.7f, 76.2f, 0.3f);
		Back_to_Parent();
		Camera.main.transform.localPosition = resetPosition;
		Camera.main.transform.localEulerAngles = resetRotation;
		yield return new WaitForSeconds(0.2f);
		int monsterAmount = 0;
		if (PlayerPrefs.GetString("GAME_MODE") == "SERVER")
		{
			monsterAmount = characterManager.GetCurrentPlayerCharacter()._currentMonsterGroup.Count;
		}
		else
		{
			string dungeon_id = characterManager.GetCurrentPlayerCharacter()._currentDungeon;
			string stage_id = characterManager.GetCurrentPlayerCharacter()._currentStage;
			string subStage_id = characterManager.GetCurrentPlayerCharacter()._currentSubStage;
			string monsterGroupId = generator.Character.genMon.FindMonsterGroup(dungeon_id, stage_id, subStage_id);
			MonsterGroup monsterGroup = GameObject.Find("Game_System_Manager").GetComponentInChildren<MonsterGroupManager>()._list.Find((MonsterGroup x) => x._id.Equals(monsterGroupId));
			monsterAmount = monsterGroup._monsterIdList.Count;
		}
		// Same scheme as StageBossAppear: each monster is waited for by name, and only the last
		// monster's buff is awaited.
		for (int boss_num = 1; boss_num <= monsterAmount; boss_num++)
		{
			yield return new WaitUntil(() => GameObject.Find("Monster" + boss_num) != null);
			Monster_Action boss = GameObject.Find("Monster" + boss_num).GetComponent<Monster_Action>();
			if (boss_num == monsterAmount)
			{
				yield return StartCoroutine(boss.UseBuffWhenStartStage());
			}
			else
			{
				StartCoroutine(boss.UseBuffWhenStartStage());
			}
		}
		// Here the UI fades in after 0.1 s and the sphere starts at once, without the 0.3 s gap
		// used by the other intros.
		yield return new WaitForSeconds(0.1f);
		FadeInBattleUI();
		beginGenSphere();
	}
}
