/*
 * Loads scenes, prefabs, character models, weapons and monsters from asset bundles through
 * AssetBundleManager, and also spawns battle particles and bonus spheres. Each loader is a
 * coroutine that passes its result to an Action<GameObject> callback instead of returning it. A
 * higher layer stores that result in a local through a lambda, starts the lower layer with
 * StartCoroutine and waits for it to finish. The chain runs from LoadObjectFromAssetbundle
 * (prefab) to CreateObjectFromAssetbundle (instance) to a character, weapon or monster wrapper
 * that builds the bundle and asset names. Character creation then adds or removes components and
 * sets a transform chosen by CreateCharacterType, while the static CharacterManager is shared by
 * every instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using AssetBundles;
using UnityEngine.SceneManagement;

public class GameInstantiateUtility : MonoBehaviour
{
	/// <summary>
	/// Found by scene path on first use and then reused by every instance because it is static;
	/// Unity's null check treats a destroyed manager as null, so it is looked up again after that.
	/// </summary>
	static CharacterManager characterManager;

	/// <summary>
	/// Loads a scene from a bundle and makes it the active scene; the caller can yield on this
	/// coroutine to resume once the switch is done.
	/// </summary>
	public IEnumerator CreateBattleSceneFromAssetBundle(string sceneAssetBundle, string sceneName, bool isAdditive)
	{
		AssetBundleLoadOperation request = AssetBundleManager.LoadLevelAsync(sceneAssetBundle, sceneName, isAdditive);
		// A null operation means the manager could not start the load, so the coroutine logs and
		// ends without changing the active scene.
		if (request == null)
		{
			Debug.Log("No Scene");
			yield break;
		}

		yield return StartCoroutine(request);

		// The scene is looked up by name only after the load finishes, because SetActiveScene
		// needs a loaded scene.
		Scene newScene = SceneManager.GetSceneByName(sceneName);
		SceneManager.SetActiveScene(newScene);

		yield return new WaitUntil(() => SceneManager.GetActiveScene().name == sceneName);
	}

	/// <summary>
	/// Base loader for every bundle-backed object here: it yields the prefab asset rather than an
	/// instance, and calls newAction exactly once, passing null when no request can be made or no
	/// GameObject asset comes back.
	/// </summary>
	public IEnumerator LoadObjectFromAssetbundle(string assetBundleName, string assetName, Action<GameObject> newAction)
	{
		AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(GameObject));
		if (request == null)
		{
			Debug.Log("No Asset " + assetBundleName + " " + assetName);
			newAction(null);
			yield break;
		}

		yield return StartCoroutine(request);

		GameObject prefab = request.GetAsset<GameObject>();
		if (prefab != null)
		{
			newAction(prefab);
		}
		else
		{
			newAction(null);
		}
	}

	/// <summary>
	/// Same as CreateObjectFromAssetbundle, except that the instance is created as a child of
	/// parent through NGUITools.AddChild rather than at the root.
	/// </summary>
	public IEnumerator CreateObjectWithParentFromAssetbundle(string assetBundleName, string assetName, GameObject parent, Action<GameObject> newAction)
	{
		GameObject prefab = null;
		// The lambda writes into the local prefab, which is read only after the inner coroutine
		// has finished, so it holds the loaded prefab or null.
		yield return StartCoroutine(LoadObjectFromAssetbundle(assetBundleName, assetName, _x => prefab = _x));

		if (prefab != null)
		{
			GameObject newObj = NGUITools.AddChild(parent, prefab);
			newAction(newObj);
		}
		else
		{
			newAction(null);
		}
	}

	/// <summary>
	/// Instantiates the loaded prefab at the scene root and passes the copy, or null if loading
	/// failed, to newAction; the character, weapon and monster loaders all build on it.
	/// </summary>
	public IEnumerator CreateObjectFromAssetbundle(string assetBundleName, string assetName, Action<GameObject> newAction)
	{
		GameObject prefab = null;
		yield return StartCoroutine(LoadObjectFromAssetbundle(assetBundleName, assetName, _x => prefab = _x));

		if (prefab != null)
		{
			GameObject newObj = Instantiate(prefab);

			newAction(newObj);
		}
		else
		{
			newAction(null);
		}
	}

	/// <summary>
	/// Builds the bundle name from gender and job in lowercase, e.g. gender "Male" and job
	/// "Warrior" give "charactermalewarrior_model_bundle", and uses the costume ID as the asset
	/// name inside that bundle.
	/// </summary>
	IEnumerator CreateCharacterFromAssetBundle(string gender, string job, string costumeID, Action<GameObject> newAction)
	{
		// An empty ID and "0" both select the "Basic" asset, so callers can pass either one for no
		// costume.
		if(costumeID == string.Empty || costumeID == "0")
		{
			costumeID = "Basic";
		}

		string assetBundleName = "character" + gender.ToLower() + job.ToLower() + "_model_bundle";
		string assetName = costumeID;

		GameObject prefab = null;
		yield return StartCoroutine(CreateObjectFromAssetbundle(assetBundleName, assetName, _x => prefab = _x));

		newAction(prefab);
	}

	/// <summary>
	/// Gets the equipped costume of characterData through CharacterManager; with no costume item
	/// the "Basic" model is used, otherwise the item's _id becomes the asset name.
	/// </summary>
	IEnumerator CreateCharacterWithDataFromAssetBundle(PlayerCharacter characterData, Action<GameObject> newAction)
	{
		GameObject prefab = null;

		if (characterManager == null)
		{
			characterManager = GameObject.Find("Game_System_Manager/CharacterManager").GetComponent<CharacterManager>();
		}

		Item currentCostume = characterManager.Get_EquipmentItemofSpecificPlayerCharacter("costume", characterData);

		string costumeID = "Basic";
		string gender = characterData._gender.ToLower();
		string job = characterData._job.ToLower();
		if (currentCostume != null)
		{
			costumeID = currentCostume._id;
		}
		yield return StartCoroutine(CreateCharacterFromAssetBundle(gender, job, costumeID, _x => prefab = _x));

		newAction(prefab);
	}

	/// <summary>
	/// Removes the home-button, action and status-effect parts for a lobby display model; Find
	/// returns null when there is no StatusEffectList child, and reading gameObject on that null
	/// then throws.
	/// </summary>
	static void SetPlayerCharacterScriptAtPvPLobby(GameObject characterObj)
	{
		Destroy(characterObj.GetComponent<HomeButtonController>());
		Destroy(characterObj.GetComponent<Character_Action>());
		Destroy(characterObj.GetComponent<Monster_Action>());
		Destroy(characterObj.transform.Find("StatusEffectList").gameObject);
	}

	static void SetPlayerCharacterTranformAtPvPLobby(GameObject characterObj)
	{
		characterObj.transform.position = new Vector3(0, 0, 0);
		characterObj.transform.eulerAngles = new Vector3(0, -180, 0);
		characterObj.transform.localScale = new Vector3(9, 9, 9);
	}

	/// <summary>
	/// Same removals as the PvP lobby setup, plus a Rotate_Char component added to the model.
	/// </summary>
	static void SetPlayerCharacterScriptAtStatus(GameObject characterObj)
	{
		characterObj.AddComponent<Rotate_Char>();
		Destroy(characterObj.GetComponent<HomeButtonController>());
		Destroy(characterObj.GetComponent<Character_Action>());
		Destroy(characterObj.GetComponent<Monster_Action>());
		Destroy(characterObj.transform.Find("StatusEffectList").gameObject);
	}

	/// <summary>
	/// Matches the lobby pose except for a smaller scale, 8.5 instead of 9.
	/// </summary>
	static void SetPlayerCharacterTranformAtStatus(GameObject characterObj)
	{
		characterObj.transform.position = new Vector3(0, 0, 0);
		characterObj.transform.eulerAngles = new Vector3(0, -180, 0);
		characterObj.transform.localScale = new Vector3(8.5f, 8.5f, 8.5f);
	}

	/// <summary>
	/// Turns a player model into a PvP opponent: it gains monster stat and AI components and loses
	/// the home-button, action and face-expression components, while StatusEffectList stays.
	/// </summary>
	static void SetPlayerCharacterScriptPVPEnemy(GameObject characterObj)
	{
		characterObj.AddComponent<Monster_Stat_Calculate>();
		characterObj.AddComponent<Monster_PvPAi>();
		Destroy(characterObj.GetComponent<HomeButtonController>());
		Destroy(characterObj.GetComponent<Character_Action>());
		Destroy(characterObj.GetComponent<Character_Face_Expression>());
	}

	/// <summary>
	/// Same placement as SetPlayerCharacterTranformAtBattle, so the opponent takes the battle
	/// position (-4, 0, -13) with the same yaw and a scale of 14.5.
	/// </summary>
	static void SetPlayerCharacterTranformPVPEnemy(GameObject characterObj)
	{
		characterObj.transform.position = new Vector3(-4, 0, -13);
		characterObj.transform.eulerAngles = new Vector3(0, 90, 0);
		characterObj.transform.localScale = new Vector3(14.5f, 14.5f, 14.5f);
	}

	/// <summary>
	/// Unlike the lobby, status, PvP-enemy and battle setups, this one leaves HomeButtonController
	/// on the model.
	/// </summary>
	static void SetPlayerCharacterScriptAtHome(GameObject characterObj)
	{
		Destroy(characterObj.GetComponent<Character_Action>());
		Destroy(characterObj.GetComponent<Monster_Action>());
		Destroy(characterObj.transform.Find("StatusEffectList").gameObject);
	}

	static void SetPlayerCharacterTranformAtHome(GameObject characterObj)
	{
		characterObj.transform.position = new Vector3(0, 0, 0);
		characterObj.transform.eulerAngles = new Vector3(0, 90, 0);
		characterObj.transform.localScale = new Vector3(9, 9, 9);
	}

	/// <summary>
	/// The battle setup keeps Character_Action and StatusEffectList, adds Character_Stat_Calculate,
	/// and removes the BoxCollider along with the home and monster components.
	/// </summary>
	static void SetPlayerCharacterScriptAtBattle(GameObject characterObj)
	{
		characterObj.AddComponent<Character_Stat_Calculate>();
		Destroy(characterObj.GetComponent<HomeButtonController>());
		Destroy(characterObj.GetComponent<Monster_Action>());
		Destroy(characterObj.GetComponent<BoxCollider>());
	}

	static void SetPlayerCharacterTranformAtBattle(GameObject characterObj)
	{
		characterObj.transform.position = new Vector3(-4, 0, -13);
		characterObj.transform.eulerAngles = new Vector3(0, 90, 0);
		characterObj.transform.localScale = new Vector3(14.5f, 14.5f, 14.5f);
	}

	/// <summary>
	/// Selects both the component setup and the transform used by the two CreateCharacter…AnyType
	/// methods; Player maps to the battle setup.
	/// </summary>
	public enum CreateCharacterType
	{
		PVPEnemy,
		PVPLobby,
		Status,
		Home,
		Player
	};

	/// <summary>
	/// Creates a model from explicit gender, job and costume values, configures it for type, and
	/// hands it or null to newAction once its idle animation is playing.
	/// </summary>
	public IEnumerator CreateCharacterAnyType(string gender, string job, int costumeID, CreateCharacterType type, Action<GameObject> newAction)
	{
		string costumeIdStr = costumeID.ToString();
		// An int ID of 0 becomes an empty string, which CreateCharacterFromAssetBundle then maps
		// to "Basic": 0 → "0" → "" → "Basic".
		if(costumeIdStr == "0")
		{
			costumeIdStr = string.Empty;
		}

		GameObject characterObj = null;
		yield return StartCoroutine(CreateCharacterFromAssetBundle(gender, job, costumeIdStr, _x => characterObj = _x));

		// If loading failed, every setup step is skipped and newAction still receives null.
		if(characterObj != null)
		{
			if(type == CreateCharacterType.PVPEnemy)
			{
				SetPlayerCharacterScriptPVPEnemy(characterObj);
			}
			else if(type == CreateCharacterType.PVPLobby)
			{
				SetPlayerCharacterScriptAtPvPLobby(characterObj);
			}
			else if(type == CreateCharacterType.Status)
			{
				SetPlayerCharacterScriptAtStatus(characterObj);
			}
			else if(type == CreateCharacterType.Home)
			{
				SetPlayerCharacterScriptAtHome(characterObj);
			}
			else if(type == CreateCharacterType.Player)
			{
				SetPlayerCharacterScriptAtBattle(characterObj);
			}

			// The model must have an Animation component with an Idle clip; without that clip Play
			// returns false, IsPlaying never becomes true, the wait never ends and newAction is
			// not called.
			var characterAnimation = characterObj.GetComponent<Animation>();

			characterAnimation.Play("Idle");

			yield return new WaitUntil(() => characterAnimation.IsPlaying("Idle"));

			// Checked again after the wait because Unity's overloaded == reports an object
			// destroyed meanwhile as null, and in that case the transform step is skipped.
			if (characterObj != null)
			{
				if (type == CreateCharacterType.PVPEnemy)
				{
					SetPlayerCharacterTranformPVPEnemy(characterObj);
				}
				else if (type == CreateCharacterType.PVPLobby)
				{
					SetPlayerCharacterTranformAtPvPLobby(characterObj);
				}
				else if (type == CreateCharacterType.Status)
				{
					SetPlayerCharacterTranformAtStatus(characterObj);
				}
				else if (type == CreateCharacterType.Home)
				{
					SetPlayerCharacterTranformAtHome(characterObj);
				}
				else if (type == CreateCharacterType.Player)
				{
					SetPlayerCharacterTranformAtBattle(characterObj);
				}
			}
		}

		newAction(characterObj);
	}

	/// <summary>
	/// Same flow as CreateCharacterAnyType, except that the costume comes from the character's
	/// equipped item through CreateCharacterWithDataFromAssetBundle.
	/// </summary>
	public IEnumerator CreateCharacterWithDataAnyType(PlayerCharacter characterData, CreateCharacterType type, Action<GameObject> newAction)
	{
		GameObject characterObj = null;
		yield return StartCoroutine(CreateCharacterWithDataFromAssetBundle(characterData, _x => characterObj = _x));

		if(characterObj != null)
		{
			if(type == CreateCharacterType.PVPEnemy)
			{
				SetPlayerCharacterScriptPVPEnemy(characterObj);
			}
			else if(type == CreateCharacterType.PVPLobby)
			{
				SetPlayerCharacterScriptAtPvPLobby(characterObj);
			}
			else if(type == CreateCharacterType.Status)
			{
				SetPlayerCharacterScriptAtStatus(characterObj);
			}
			else if(type == CreateCharacterType.Home)
			{
				SetPlayerCharacterScriptAtHome(characterObj);
			}
			else if(type == CreateCharacterType.Player)
			{
				SetPlayerCharacterScriptAtBattle(characterObj);
			}

			var characterAnimation = characterObj.GetComponent<Animation>();

			characterAnimation.Play("Idle");

			yield return new WaitUntil(() => characterAnimation.IsPlaying("Idle"));

			if (characterObj != null)
			{
				if (type == CreateCharacterType.PVPEnemy)
				{
					SetPlayerCharacterTranformPVPEnemy(characterObj);
				}
				else if (type == CreateCharacterType.PVPLobby)
				{
					SetPlayerCharacterTranformAtPvPLobby(characterObj);
				}
				else if (type == CreateCharacterType.Status)
				{
					SetPlayerCharacterTranformAtStatus(characterObj);
				}
				else if (type == CreateCharacterType.Home)
				{
					SetPlayerCharacterTranformAtHome(characterObj);
				}
				else if (type == CreateCharacterType.Player)
				{
					SetPlayerCharacterTranformAtBattle(characterObj);
				}
			}
		}

		newAction(characterObj);
	}

	/// <summary>
	/// Instantiates a piece from the job's weapon bundle, e.g. job "Ranger" reads
	/// "weaponranger_prefab_bundle", with the weapon ID as the asset name.
	/// </summary>
	IEnumerator CreateEquipmentFromAssetBundle(string job, string weaponId, Action<GameObject> newAction)
	{

		string assetBundleName = "weapon" + job.ToLower() + "_prefab_bundle";
		string assetName = weaponId;

		GameObject prefab = null;
		yield return StartCoroutine(CreateObjectFromAssetbundle(assetBundleName, assetName, _x => prefab = _x));

		newAction(prefab);
	}

	/// <summary>
	/// Attaches the main weapon, and for warrior, ranger and thief an off-hand piece, to bone
	/// transforms of characterModel; job is compared exactly, so it must already be lowercase, as
	/// both public callers make sure.
	/// </summary>
	IEnumerator SetEquipmentAtSpecificCharacterFromAssetBundle(string job, string weaponId, int weaponLevel, GameObject characterModel)
	{
		GameObject Weapon = null;

		yield return StartCoroutine(CreateEquipmentFromAssetBundle(job, weaponId, _x => Weapon = _x));

		// If the main weapon fails to load, nothing on the model changes, including any weapon
		// already attached.
		if (Weapon == null)
		{
			yield break;
		}

		// The fixed name lets the next call find and destroy this instance before it attaches a
		// new one.
		Weapon.name = "weapon";

		// Ranger main weapons hang from ShieldJt, and every other job's from WeaponJt.
		if (job == "ranger")
		{ 
			Transform weaponTransform = characterModel.transform.Find("ShieldJt");

			if(weaponTransform.Find("weapon") != null)
			{
				Destroy(weaponTransform.Find("weapon").gameObject);
			}

			// Assigning parent keeps the world pose, which is why the local position, rotation and
			// scale are reset right after.
			Weapon.transform.parent = weaponTransform;
		}
		else
		{
			Transform weaponTransform = characterModel.transform.Find("WeaponJt");

			if(weaponTransform.Find("weapon") != null)
			{
				Destroy(weaponTransform.Find("weapon").gameObject);
			}

			Weapon.transform.parent = weaponTransform;
		}

		Weapon.transform.localPosition = new Vector3(0, 0, 0);
		Weapon.transform.localEulerAngles = new Vector3(0, 0, 0);
		Weapon.transform.localScale = new Vector3(1, 1, 1);

		// The weapon level drives SetTextureOffset's effect when the prefab has that component;
		// prefabs without it are left unchanged.
		var weaponEffect = Weapon.GetComponent<SetTextureOffset>();

		if (weaponEffect != null)
		{
			weaponEffect.SetWeaponEffect(weaponLevel);
		}

		GameObject offHand = null;

		// Off-hand asset IDs add a job suffix to the main ID, SH for warrior, QU for ranger and RH
		// for thief, e.g. "120300" → "120300SH"; other jobs get no off-hand.
		if (job == "warrior")
		{
			Transform offHandTransform = characterModel.transform.Find("ShieldJt");

			if(offHandTransform.Find("offHand") != null)
			{
				Destroy(offHandTransform.Find("offHand").gameObject);
			}

			// The old off-hand is destroyed before this load, so a failed load leaves the slot
			// empty while the new main weapon stays.
			yield return StartCoroutine(CreateEquipmentFromAssetBundle(job, weaponId + "SH", _x => offHand = _x));
			if (offHand == null)
			{
				yield break;
			}

			offHand.name = "offHand";
			offHand.transform.parent = offHandTransform;
			offHand.transform.localPosition = new Vector3(0, 0, 0);
			offHand.transform.localEulerAngles = new Vector3(0, 0, 0);
			offHand.transform.localScale = new Vector3(1, 1, 1);
		}
		else if (job.ToLower() == "ranger")
		{
			Transform offHandTransform = characterModel.transform.Find("RootJt/BodyJt/ChestJt");

			if(offHandTransform.Find("offHand") != null)
			{
				Destroy(offHandTransform.Find("offHand").gameObject);
			}

			yield return StartCoroutine(CreateEquipmentFromAssetBundle(job, weaponId + "QU", _x => offHand = _x));
			if (offHand == null)
			{
				yield break;
			}

			offHand.name = "offHand";
			offHand.transform.parent = offHandTransform;
			offHand.transform.localPosition = new Vector3(0, 0, 0);
			offHand.transform.localEulerAngles = new Vector3(0, 0, 0);
			offHand.transform.localScale = new Vector3(1, 1, 1);
		}
		else if (job.ToLower() == "thief")
		{
			Transform offHandTransform = characterModel.transform.Find("ShieldJt");

			if(offHandTransform.Find("offHand") != null)
			{
				Destroy(offHandTransform.Find("offHand").gameObject);
			}

			GameObject tempOffHand = null;
			yield return StartCoroutine(CreateEquipmentFromAssetBundle(job, weaponId + "RH", _x => tempOffHand = _x));
			// With no RH asset, a thief gets a copy of the main weapon instead, turned 180° about
			// z and flipped on y so that it mirrors into the off hand.
			if (tempOffHand != null)
			{
				offHand = tempOffHand;
				offHand.transform.parent = offHandTransform;
				offHand.transform.localEulerAngles = new Vector3(0, 0, 0);
				offHand.transform.localScale = new Vector3(1, 1, 1);
			}
			else
			{
				offHand = Instantiate(Weapon);
				offHand.transform.parent = offHandTransform;
				offHand.transform.localEulerAngles = new Vector3(0, 0, 180);
				offHand.transform.localScale = new Vector3(1, -1, 1);
			}

			offHand.name = "offHand";
			offHand.transform.localPosition = new Vector3(0, 0, 0);
		}

		// offHand is null here only for jobs without an off-hand branch, because warrior and
		// ranger load failures have already ended the coroutine.
		if (offHand != null)
		{
			var offHandEffect = offHand.GetComponent<SetTextureOffset>();

			if (offHandEffect != null)
			{
				offHandEffect.SetWeaponEffect(weaponLevel);
			}
		}
	}

	/// <summary>
	/// General variant that places the main and off-hand pieces under caller-given parents, local
	/// poses and names instead of character bones.
	/// </summary>
	IEnumerator SetEquipmentAtSpecificObjectFromAssetBundle(string job, string weaponId, int weaponLevel, string offHandId,
		Transform parentM, Transform parentS, Vector3 posM, Vector3 posS, Vector3 eulerM, Vector3 eulerS, Vector3 scaleM, Vector3 scaleS, string nameM, string nameS)
	{
		GameObject Weapon = null;

		yield return StartCoroutine(CreateEquipmentFromAssetBundle(job, weaponId, _x => Weapon = _x));

		if (Weapon == null)
		{
			yield break;
		}

		Weapon.name = nameM;
		Weapon.transform.parent = parentM;
		Weapon.transform.localPosition = posM;
		Weapon.transform.localEulerAngles = eulerM;
		Weapon.transform.localScale = scaleM;

		var weaponEffect = Weapon.GetComponent<SetTextureOffset>();

		if (weaponEffect != null)
		{
			weaponEffect.SetWeaponEffect(weaponLevel);
		}

		GameObject offHand = null;

		// An empty offHandId skips the off-hand load; a thief still gets a copy of the main
		// weapon, and any other job ends with the main weapon alone.
		if (offHandId != string.Empty)
		{
			yield return StartCoroutine(CreateEquipmentFromAssetBundle(job, offHandId, _x => offHand = _x));
		}

		if (job == "thief")
		{
			if(offHand == null)
			{
				offHand = Instantiate(Weapon);
			}
		}
		else if (offHand == null)
		{
			yield break;
		}

		offHand.name = nameS;
		offHand.transform.parent = parentS;
		offHand.transform.localPosition = posS;
		offHand.transform.localEulerAngles = eulerS;
		offHand.transform.localScale = scaleS;

		if (offHand != null)
		{
			var offHandEffect = offHand.GetComponent<SetTextureOffset>();

			if (offHandEffect != null)
			{
				offHandEffect.SetWeaponEffect(weaponLevel);
			}
		}
	}

	/// <summary>
	/// Reads the equipped weapon, replaces the last two ID characters with "00" to get the asset
	/// ID, and starts the attach coroutine without waiting; here the level comes from the item's
	/// _lv, not from the ID.
	/// </summary>
	public void CreateEquipmentAtSpecificCharacter(PlayerCharacter characterData, GameObject characterModel)
	{
		if (characterManager == null)
		{
			characterManager = GameObject.Find("Game_System_Manager/CharacterManager").GetComponent<CharacterManager>();
		}

		Item currentWeapon = characterManager.Get_EquipmentItemofSpecificPlayerCharacter("weapon", characterData);
		// The ID must have at least two characters and _lv must parse as an int, otherwise
		// Substring or int.Parse throws.
		string weaponId = currentWeapon._id;
		weaponId = weaponId.Substring(0, weaponId.Length - 2) + "00";
		int weaponLevel = int.Parse(currentWeapon._lv);

		string job = characterData._job.ToLower();

		StartCoroutine(SetEquipmentAtSpecificCharacterFromAssetBundle(job, weaponId, weaponLevel, characterModel));
	}

	/// <summary>
	/// In this overload the last two decimal digits are the level and are zeroed to form the asset
	/// ID, e.g. 120305 gives asset "120300" and level 5; an ID below 10 makes Substring throw.
	/// </summary>
	public void CreateEquipmentAtSpecificCharacter(string job, int weaponId, GameObject characterModel)
	{
		string weaponIdStr = weaponId.ToString();
		weaponIdStr = weaponIdStr.Substring(0, weaponIdStr.Length - 2) + "00";
		int weaponLevel = weaponId % 100;

		StartCoroutine(SetEquipmentAtSpecificCharacterFromAssetBundle(job.ToLower(), weaponIdStr, weaponLevel, characterModel));
	}

	/// <summary>
	/// Shows a weapon and its off-hand under one parent with a fixed pose for each job; the ID
	/// string gives both the asset ID and the level, e.g. "120307" → "120300" and level 7.
	/// </summary>
	public IEnumerator CreateEquipmentAtBlacksmithCrafting(string job, string weaponId, Transform parent)
	{
		string weaponIdStr = weaponId.Substring(0, weaponId.Length - 2) + "00";
		string offHandStr = weaponIdStr;
		int weaponLevel = int.Parse(weaponId) % 100;

		Vector3 posM = Vector3.zero, scaleM = Vector3.zero, eulerM = Vector3.zero,
			posS = Vector3.zero, scaleS = Vector3.zero, eulerS = Vector3.zero;
		string nameM = "Weapon", nameS = "OffHand";
		// These branches compare job as given while the call below lowers it; a job that matches
		// no branch keeps zero poses and scales and uses the main ID as the off-hand ID.
		if (job == "warrior")
		{
			posM = new Vector3(0.3f, -0.1f, 0);
			eulerM = new Vector3(-45, -90, 90);
			scaleM = new Vector3(5, 5, 5);

			posS = new Vector3(-0.3f, -0.1f, 0);
			eulerS = new Vector3(0, 0, 45);
			scaleS = new Vector3(5, 5, 5);

			offHandStr += "SH";
		}
		else if(job == "mage")
		{
			posM = new Vector3(0, 0, 0);
			eulerM = new Vector3(-45, -90, 90);
			scaleM = new Vector3(5, 5, 5);

			// Mage has no off-hand, so the empty ID makes the placement coroutine stop after the
			// main weapon.
			offHandStr = string.Empty;
		}
		else if (job == "ranger")
		{
			posM = new Vector3(0.1f, 0.15f, 0);
			eulerM = new Vector3(60, 90, -90);
			scaleM = new Vector3(5, 5, 5);

			posS = new Vector3(-0.2f, 0.05f, 0.1f);
			eulerS = new Vector3(0, 0, 0);
			scaleS = new Vector3(5, 5, 5);

			offHandStr += "QU";
		}
		else if (job == "thief")
		{
			posM = new Vector3(-0.09f, 0.18f, -0.028f);
			eulerM = new Vector3(-45, -90, 90);
			scaleM = new Vector3(5, 5, 5);

			posS = new Vector3(0.11f, 0.18f, 0.072f);
			eulerS = new Vector3(-45, 90, 90);
			scaleS = new Vector3(5, 5, 5);

			offHandStr += "RH";
		}

		yield return StartCoroutine(SetEquipmentAtSpecificObjectFromAssetBundle(job.ToLower(), weaponIdStr, weaponLevel, offHandStr, parent, parent, posM, posS, eulerM, eulerS, scaleM, scaleS, nameM, nameS));
	}

	/// <summary>
	/// Every monster comes from one shared bundle, with monsterName as the asset name.
	/// </summary>
	public IEnumerator CreateMonsterFromAssetBundle(string monsterName, Action<GameObject> newAction)
	{
		string assetBundleName = "monster_prefab_bundle";
		string assetName = monsterName;

		GameObject prefab = null;
		yield return StartCoroutine(CreateObjectFromAssetbundle(assetBundleName, assetName, _x => prefab = _x));

		newAction(prefab);
	}

	public IEnumerator CreateMonsterWithDataFromAssetBundle(MonsterCharacter monsterData, Action<GameObject> newAction)
	{
		GameObject prefab = null;

		// The stored name key is turned into the asset name through GameWordingUtility before
		// loading.
		yield return StartCoroutine(CreateMonsterFromAssetBundle(GameWordingUtility.Get_MonsterNameFromMonsterNameKey(monsterData._name), _x => prefab = _x));

		newAction(prefab);
	}

	/// <summary>
	/// Spawns a sphere offset from refPosition: each step of number adds 0.2 on x and z, and the
	/// height rises by |size|/3, e.g. number 2 and size -6 give an offset of (0.4, 2, 0.4).
	/// </summary>
	public static Sphere_Bonus CreateBonusSphere(GameObject sphereObj, string type, Vector3 refPosition, int number, float size)
	{
		GameObject newSphere = Instantiate(sphereObj, new Vector3(refPosition.x + (number) * 0.2f, refPosition.y + Mathf.Abs(size) / 3.0f, refPosition.z + (number) * 0.2f), Quaternion.identity);

		if (type == "Health")
		{
			// The int Random.Range excludes its maximum, so each horizontal part is -2, -1, 0 or 1
			// before it is scaled by 100·√|size|, a factor of 200 for size 4; Health spheres are
			// also turned 90° about z.
			newSphere.GetComponent<Rigidbody>().AddForce(new Vector3(UnityEngine.Random.Range(-2, 2), 0, UnityEngine.Random.Range(-2, 2)) * 100 * Mathf.Sqrt(Mathf.Abs(size)));
			newSphere.transform.eulerAngles = new Vector3(0, 0, 90);
		} else if (type == "Mana") {
			// Mana uses the float overload, so each part lies between -3 and 3, and the sphere is
			// scaled evenly by a random 0.55–1.3; any other type gets no push or change.
			newSphere.GetComponent<Rigidbody>().AddForce(new Vector3(UnityEngine.Random.Range(-3.0f, 3.0f), 0, UnityEngine.Random.Range(-3.0f, 3.0f)) * 100 * Mathf.Sqrt(Mathf.Abs(size)));
			float randomSize = UnityEngine.Random.Range(0.55f, 1.3f);
			newSphere.transform.localScale = new Vector3(newSphere.transform.localScale.x * randomSize, newSphere.transform.localScale.y * randomSize, newSphere.transform.localScale.z * randomSize);
		}

		// Health and Mana need a Rigidbody on the prefab; the method returns the Sphere_Bonus
		// component, or null if the sphere has none.
		return newSphere.GetComponent<Sphere_Bonus>();
	}

	/// <summary>
	/// Vector3.zero means "not given" for every pose argument, so an intended zero position or
	/// angle keeps the prefab's own value instead.
	/// </summary>
	public static GameObject CreateParticleEffectInBattle(string particleName, Vector3 globalPos, Vector3 globalAngles, Transform newParent = null, Vector3 localPos = default(Vector3), Vector3 localAngles = default(Vector3))
	{
		GameObject resultParticleObj = null;

		// The result stays null when no prefab exists at that Resources path.
		GameObject particleObj = (GameObject)Resources.Load("Prefabs/Effect/Battle/" + particleName, typeof(GameObject));
		if (particleObj != null)
		{
			resultParticleObj = Instantiate(particleObj);

			if(newParent != null)
			{
				// The parent is set first so that later local values are relative to it; local
				// values are applied after global ones and override them.
				resultParticleObj.transform.parent = newParent;
			}

			if(globalPos != Vector3.zero)
			{
				resultParticleObj.transform.position = globalPos;
			}

			if(globalAngles != Vector3.zero)
			{
				resultParticleObj.transform.eulerAngles = globalAngles;
			}

			if(localPos != Vector3.zero)
			{
				resultParticleObj.transform.localPosition = localPos;
			}

			if(localAngles != Vector3.zero)
			{
				resultParticleObj.transform.localEulerAngles = localAngles;
			}
		}

		return resultParticleObj;
	}
}
