using UnityEngine;

/// <summary>
/// On Game_System_Manager: puts a status effect on the player by hand (tutorial steps, the Tower
/// roulette) or takes it off again, the way a battle would: the buff joins the player character's
/// list under its Status object, and the player's buff controller shows its icon and effect.
/// </summary>
public class AddBuff_Manual : MonoBehaviour {

	private StatusEffectManager Get_StatusEffectManager () {
		return GameObject.Find("Game_System_Manager").GetComponentInChildren<StatusEffectManager>();
	}

	private Character_Action Get_Player () {
		return GameObject.Find("MainCharacter").GetComponent<Character_Action>();
	}

	/// <summary>
	/// stack is the buff's maximum stack ("" keeps the effect's own); a permanent buff stays past
	/// the end of the battle; isShowEffect plays its effect on the player.
	/// </summary>
	public void Add_BuffToPlayer (string statusEffectId, string buffSource, string stack, bool isPermanent, bool isShowEffect) {
		StatusEffectManager statusEffect_manager = Get_StatusEffectManager();
		StatusEffect statusEffect = statusEffect_manager._list.Find(x => x._id == statusEffectId);
		Character_Action player = Get_Player();

		GameObject buffObject = new GameObject("Buff-" + statusEffectId);
		BuffData buffData = statusEffect_manager.CalculateBuffDataFromStatusEffect(buffObject.AddComponent<BuffData>(), statusEffect, string.Empty, stack, "100");
		buffData._buffSource = buffSource;
		buffData._permanent = isPermanent;
		buffObject.name = "Buff-" + buffData._name;
		buffObject.transform.parent = player.statusEffectList.transform;

		player.buff_controller._buffDataList.Add(buffData);
		if (isShowEffect) {
			player.buff_controller.SetBuffParticle(buffData._buffIconName, buffObject, player.statusEffectObject);
		}
		player.buff_controller.SetBuffIcon(buffData._buffIconName);
		player.buff_controller.SetBuffText(buffData._buffIconName);
		player.CheckSkill();
	}

	/// <summary>
	/// Server mode: the server keeps the buff itself, so only its look is shown.
	/// </summary>
	public void Add_BuffEffectToPlayer (StatusEffect statusEffect) {
		Character_Action player = Get_Player();
		BuffData_Controller buff_controller = player.buff_controller;
		string iconName = statusEffect._type;
		buff_controller.SetBuffParticle(iconName, player.statusEffectObject, player.statusEffectObject);
		buff_controller.SetBuffIcon(iconName);
	}

	public void Remove_BuffFromPlayer (string statusEffectId) {
		BuffData_Controller buff_controller = Get_Player().buff_controller;
		int index = buff_controller._buffDataList.FindIndex(x => x._id == statusEffectId);
		while (index != -1) {
			buff_controller.RemoveBuffData(index);
			index = buff_controller._buffDataList.FindIndex(x => x._id == statusEffectId);
		}
	}
}
