using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sits on the battle character. Works out what a character's worn items (the spheres set in them
/// included) and learned talents add to its status: the status of each of their lasting
/// ("always") effects. Effects that act in battle (on hit, timed, once) are left to
/// Calculate_Damage.
/// </summary>
public class Character_Stat_Calculate : MonoBehaviour
{
	public static void Plus_EquipmentAndTalentStatus(Status status, PlayerCharacter character, ItemManager item_manager, StatusEffectManager statusEffect_manager)
	{
		List<string> statusEffectIdList = new List<string>();
		foreach (InventoryItem inventoryItem in character._equipmentItemList)
		{
			Item item = item_manager.Find_Item(inventoryItem._item_id);
			if (item != null)
			{
				statusEffectIdList.AddRange(item._statusEffectList);
			}
		}
		foreach (Talent talent in character._learnTalentList)
		{
			statusEffectIdList.AddRange(talent._status_effect_list);
		}
		foreach (string statusEffectId in statusEffectIdList)
		{
			StatusEffect statusEffect = statusEffect_manager.Find_StatusEffect(statusEffectId);
			if (statusEffect != null && statusEffect._duration_type == "always")
			{
				status.PlusNewStatus(statusEffect._status);
			}
		}
	}
}
