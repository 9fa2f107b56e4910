using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The status effects of one fighter (on its StatusEffectList object). _buffDataList is the
/// owner's own list: the current player character's, or the monster's (made here when the monster
/// has none). Stun and sleep stop attacks, blocks, combos and skills; a broken shield stops
/// blocks, a broken combo stops combos, silence stops skills. A hit wakes a sleeper; a wall
/// (remaining_dmg) takes a blocked hit whole. Timed effects run out here; effects that count in
/// battles are cleared at the end of the battle. Each buff icon shows once, with its count.
/// </summary>
public class BuffData_Controller : MonoBehaviour {

	public List<BuffData> _buffDataList;
	public int countBadCondition = 0;
	public Transform iconParent;
	public string buffParticlePath = "Prefabs/Effect/Buff/";

	private Character_Action player;
	private Monster_Action monster;
	private Dictionary<string, UISprite> buffIconList = new Dictionary<string, UISprite>();

	private static readonly List<string> BAD_CONDITION_LIST = new List<string>() {
		"poison", "stun", "sleep", "silence", "silent", "weapon_break", "shield_break", "combo_break"
	};
	// Combo buff lists: 1 the amplified damage, 2 its stacks.
	private static readonly List<string> BUFFDATA_LIST_1 = new List<string>() { "dmg", "all_dmg" };
	private static readonly List<string> BUFFDATA_LIST_2 = new List<string>() { "stack" };

	public void SetPlayerData (Character_Action newPlayer) {
		player = newPlayer;
		CharacterManager character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
		_buffDataList = character_manager.GetCurrentPlayerCharacter()._buffDataList;
	}

	public void SetMonsterData (Monster_Action newMonster, Character_Action newPlayer) {
		monster = newMonster;
		player = newPlayer;
		if (monster._buffDataList == null) {
			monster._buffDataList = new List<BuffData>();
		}
		_buffDataList = monster._buffDataList;
	}

	void Update () {
		if (_buffDataList == null) {
			return;
		}
		for (int i = _buffDataList.Count - 1; i >= 0; i--) {
			BuffData buffData = _buffDataList[i];
			if (buffData._permanent || buffData._life_time <= 0.0f) {
				continue;
			}
			buffData._life_time -= Time.deltaTime;
			if (buffData._life_time <= 0.0f) {
				RemoveBuffData(i);
			}
		}
	}

	// ***** Conditions *****
	private bool HasBuff (params string[] buffTypes) {
		return _buffDataList != null && _buffDataList.Exists(x => System.Array.IndexOf(buffTypes, x._buffType) != -1);
	}

	public bool CanAttack () {
		return !HasBuff("stun", "sleep");
	}

	public bool CanDefend () {
		return !HasBuff("stun", "sleep", "shield_break");
	}

	public bool CanUseCombo () {
		return !HasBuff("stun", "sleep", "combo_break");
	}

	public bool CanUseSkill () {
		return !HasBuff("stun", "sleep", "silence", "silent");
	}

	/// <summary>
	/// A blocked hit: a wall takes it whole and spends one use; otherwise the damage is returned
	/// unchanged (the caller halves it).
	/// </summary>
	public int CheckConditionWhenDefend (int dmg) {
		int wallIndex = FindBuffDataType("remaining_dmg");
		if (wallIndex == -1) {
			return dmg;
		}
		UseBuffData(wallIndex);
		return 0;
	}

	/// <summary>
	/// A hit taken: it wakes a sleeper; a wall takes it whole (-9999: nothing lands). The damage
	/// is returned unchanged otherwise.
	/// </summary>
	public int CheckConditionWhenHit (int dmg, string attackId, bool isPlayer, Monster_Action attacker) {
		int sleepIndex = FindBuffDataType("sleep");
		while (sleepIndex != -1) {
			RemoveBuffData(sleepIndex);
			sleepIndex = FindBuffDataType("sleep");
		}
		int wallIndex = FindBuffDataType("remaining_dmg");
		if (wallIndex != -1) {
			UseBuffData(wallIndex);
			return -9999;
		}
		return dmg;
	}

	private void UseBuffData (int index) {
		_buffDataList[index]._times_remain -= 1;
		if (_buffDataList[index]._times_remain <= 0) {
			RemoveBuffData(index);
		}
	}

	// ***** Find *****
	public int FindBuffDataType (string buffType) {
		return _buffDataList == null ? -1 : _buffDataList.FindIndex(x => x._buffType == buffType);
	}

	private List<string> Get_BuffDataList (int listNumber) {
		return listNumber == 1 ? BUFFDATA_LIST_1 : BUFFDATA_LIST_2;
	}

	public int FindBuffDataWithList (int listNumber) {
		List<string> list = Get_BuffDataList(listNumber);
		return _buffDataList.FindIndex(x => list.Contains(x._buffType));
	}

	public int GetBuffDataCountWithList (int listNumber) {
		List<string> list = Get_BuffDataList(listNumber);
		return _buffDataList.FindAll(x => list.Contains(x._buffType)).Count;
	}

	// ***** Remove *****
	public void RemoveBuffData (int index) {
		BuffData buffData = _buffDataList[index];
		_buffDataList.RemoveAt(index);
		if (BAD_CONDITION_LIST.Contains(buffData._buffType) && !_buffDataList.Exists(x => x._buffIconName == buffData._buffIconName)) {
			countBadCondition = System.Math.Max(0, countBadCondition - 1);
		}
		RefreshBuffIcon(buffData._buffIconName);
		Destroy(buffData.gameObject);
		if (player != null && monster == null) {
			player.CheckSkill();
		}
	}

	private void RemoveAll (System.Predicate<BuffData> match) {
		for (int i = _buffDataList.Count - 1; i >= 0; i--) {
			if (match(_buffDataList[i])) {
				RemoveBuffData(i);
			}
		}
	}

	public void ClearBuffAfterEndBattle () {
		if (_buffDataList == null) {
			return;
		}
		RemoveAll(x => !x._permanent);
		countBadCondition = 0;
	}

	public void ClearBuffAfterRevive () {
		if (_buffDataList == null) {
			return;
		}
		RemoveAll(x => BAD_CONDITION_LIST.Contains(x._buffType));
		countBadCondition = 0;
	}

	// ***** Show *****
	private UISprite Get_BuffIcon (string iconName) {
		if (!buffIconList.ContainsKey(iconName) || buffIconList[iconName] == null) {
			GameObject iconObject = new GameObject("Icon-" + iconName);
			iconObject.transform.parent = iconParent != null ? iconParent : transform;
			iconObject.transform.localPosition = new Vector3(40.0f * buffIconList.Count, 0.0f, 0.0f);
			UISprite icon = iconObject.AddComponent<UISprite>();
			icon.spriteName = iconName;
			GameObject textObject = new GameObject("Label");
			textObject.transform.parent = iconObject.transform;
			textObject.AddComponent<UILabel>();
			buffIconList[iconName] = icon;
		}
		return buffIconList[iconName];
	}

	public void SetBuffIcon (string iconName) {
		Get_BuffIcon(iconName).gameObject.SetActive(true);
	}

	public void SetBuffIcon_Enemy (string iconName) {
		SetBuffIcon(iconName);
	}

	public void SetBuffText (string iconName) {
		int count = _buffDataList.FindAll(x => x._buffIconName == iconName).Count;
		Get_BuffIcon(iconName).GetComponentInChildren<UILabel>(true).text = count > 1 ? count.ToString() : string.Empty;
	}

	private void RefreshBuffIcon (string iconName) {
		if (!buffIconList.ContainsKey(iconName) || buffIconList[iconName] == null) {
			return;
		}
		buffIconList[iconName].gameObject.SetActive(_buffDataList.Exists(x => x._buffIconName == iconName));
		SetBuffText(iconName);
	}

	/// <summary>
	/// The effect of a buff plays on its owner for as long as the buff lasts.
	/// </summary>
	public void SetBuffParticle (string iconName, GameObject buffObject, GameObject parent) {
		GameObject particlePrefab = Resources.Load(buffParticlePath + iconName, typeof(GameObject)) as GameObject;
		if (particlePrefab == null) {
			return;
		}
		GameObject particle = (GameObject)Instantiate(particlePrefab, parent.transform.position, Quaternion.identity);
		particle.transform.parent = buffObject.transform;
	}
}
