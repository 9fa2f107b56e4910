/*
 * Checks and carries out a crafting recipe. CanAlchemy returns a status key, and
 * AlchemyItemProcess rolls for the result, adds it on success and takes materials and gold either
 * way. The three managers are looked up under Game_System_Manager in Start, so neither method
 * works before Start has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class AlchemyAndFusion_Manager : MonoBehaviour {

	InventoryManager inventory_manager;
	ConditionManager condition_manager;
	CharacterManager character_manager;

	void Start () {
		inventory_manager = GameObject.Find ("Game_System_Manager").GetComponentInChildren<InventoryManager> ();
		character_manager = GameObject.Find ("Game_System_Manager").GetComponentInChildren<CharacterManager> ();
		condition_manager = GameObject.Find ("Game_System_Manager").GetComponentInChildren<ConditionManager> ();
	}

	/// <summary>
	/// Checks run in order: free inventory slot, then gold for the price, then the recipe's
	/// condition groups. The first failure's key is returned, and the condition manager's own
	/// string is passed back as is, so callers compare the result with "success".
	/// </summary>
	public string CanAlchemy (CraftItem alchemyModel) {
		string message = "success";

		if (message == "success") {
			if (!inventory_manager.canAddItem ()) {
				message = "inventorySlotNotEnought";
			} else if (!character_manager.CanMinusGold (alchemyModel._price)) {
				message = "moneyNotEnought";
			} else {
				message = condition_manager.CheckAllConditionGroup (alchemyModel.craft_condition_list);
			}
		}

		return message;
	}

	public bool AlchemyItemProcess (CraftItem alchemyModel) {
		List<Condition> groupCondition = condition_manager.Get_CraftMaterialByConditionGroupList (alchemyModel.craft_condition_list , true);

		List<string> idList = new List<string> ();
		List<int> amountList = new List<int> ();
		foreach (Condition con in groupCondition) {
			idList.Add (con._value);
			amountList.Add (int.Parse(con._amount));
		}
		bool result = false;
		int chance = alchemyModel._chance;
		// Random.Range with ints excludes the top, giving 0 to 99, so _chance acts as a
		// percentage: with 30, rolls 0 to 29 succeed, which is 30 chances in 100.
		int random = Random.Range (0, 100);
		if (random < chance) {
			result = true;
			// The +1 is needed because the int range excludes its top; min 1 and max 3 yield 1, 2
			// or 3.
			int amount = Random.Range (alchemyModel._min_amount, alchemyModel._max_amount+1);
			Debug.Log("Craft result = " + alchemyModel._result_item_id + " amount = " + amount);
			List<string> tempIdList = new List<string>{alchemyModel._result_item_id};
			List<int> tempAmountList = new List<int>{amount};
			inventory_manager.addItem (tempIdList, tempAmountList);
		}

		// Materials and price are taken after the roll whether it succeeded or not.
		inventory_manager.removeItem (idList, amountList);
		character_manager.MinusGoldProcess (alchemyModel._price);
		return result;
	}

	public int GET_InvItemAmount(string itemID) {
		return inventory_manager.FindAllItemAmountWithNotEquip (itemID, character_manager.GetCurrentPlayerCharacter()._inventoryItemList);
	} 
	
}
