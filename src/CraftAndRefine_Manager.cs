/*
 * Checks whether a craft or refine may go ahead and then performs it against the current
 * character's inventory and gold. CanCraft returns a status string, either "success" or the first
 * failing check. CraftItemProcess rolls the outcome and consumes the cost. It does not call
 * CanCraft itself, so callers run the check first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class CraftAndRefine_Manager : MonoBehaviour {
	
	private InventoryManager inventory_manager;
	private ItemManager item_manager;
	private CharacterManager character_manager;
	private ConditionManager condition_manager;
	
	// Use this for initialization
	void Start () {
		inventory_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<InventoryManager>();
		item_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<ItemManager>();
		character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
		condition_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<ConditionManager>();
	}

	public string CanCraft(CraftItem craftModel, string blackSmithToolID, bool isRefine){
		
		// Each later check runs only while the result is still "success", so the returned string
		// names the first failure.
		string canCraftResult = "success";

		if(blackSmithToolID != string.Empty && blackSmithToolID != null){
			// Only the first inventory entry with this id is examined, and its amount must be
			// above zero.
			InventoryItem inventoryItem = character_manager._playerList[character_manager.characterIndex]._inventoryItemList.Find(x => x._item_id.Equals(blackSmithToolID));
			if(inventoryItem == null){
				canCraftResult = "blacksmithToolNotEnought";
			}else if(int.Parse(inventoryItem._amount) <= 0){
				canCraftResult = "blacksmithToolNotEnought";
			}
		}
		
		if(canCraftResult == "success"){
			if(!character_manager.CanMinusGold(craftModel._price)){
				canCraftResult = "moneyNotEnought";
			}else{
				canCraftResult = condition_manager.CheckAllConditionGroup(craftModel.craft_condition_list);
			}
		}

		// A refine must also satisfy the result item's own condition list.
		if(canCraftResult == "success" && isRefine){
			Item resultItem = item_manager.Find_Item(craftModel._result_item_id);
			canCraftResult = condition_manager.CheckAllConditionGroup(resultItem._conditionList);
		}

		return canCraftResult;
	}
	
	public bool CraftItemProcess(CraftItem craftModel, string blackSmithToolID, string selectedSlotId)
	{
		List<Condition> canCraftConditionMaterial = condition_manager.Get_CraftMaterialByConditionGroupList(craftModel.craft_condition_list, true);

		List<string> ingredient_ItemList = new List<string>(); 
		List<int> ingredient_AmountList = new List<int>();

		foreach(Condition cond in canCraftConditionMaterial){
			ingredient_ItemList.Add(cond._value);
			ingredient_AmountList.Add(int.Parse(cond._amount));
		}

		if(blackSmithToolID != string.Empty && blackSmithToolID != null){
			ingredient_ItemList.Add(blackSmithToolID);
			ingredient_AmountList.Add(1);
		}

		// For refine types, weapon, armor and accessory ingredients are dropped from the removal
		// list, and i-- keeps the loop from skipping the element that shifts into the removed
		// index; the selected item is changed in place through upgradeItem instead.
		if(craftModel._type.Contains("refine")){
			for(int i = 0; i < ingredient_ItemList.Count; i++){
				Item tempItem = GET_Item(ingredient_ItemList[i]);
				if(tempItem._type == "weapon" || tempItem._type == "armor" || tempItem._type == "accessory"){
					ingredient_ItemList.RemoveAt(i);	
					ingredient_AmountList.RemoveAt(i);
					i--;
				}
			}
		}

		bool isSuccesss = false;
		int chance = craftModel._chance;

		if(blackSmithToolID != string.Empty && blackSmithToolID != null){
			Item blackSmithToolItem = GET_Item(blackSmithToolID);
			// Example: a base chance of 60 plus a tool bonus of 20 gives 80.
			chance += int.Parse(blackSmithToolItem._craft_chance_up);
		}

		// The int overload excludes the upper bound, so percentage is 0–99; a chance of 80
		// succeeds on 80 of the 100 values, and 100 or more always succeeds.
		int percentage = UnityEngine.Random.Range(0,100);

		if(percentage < chance)
		{
			isSuccesss =  true;
			
			// Adding 1 makes _max_amount itself reachable.
			int result_amount = UnityEngine.Random.Range(craftModel._min_amount, craftModel._max_amount + 1);
			
			List<string> itemList = new List<string>{craftModel._result_item_id};
			List<int> amountList = new List<int> {result_amount};
			
			if(craftModel._type.Contains("refine")){
				inventory_manager.upgradeItem(selectedSlotId, craftModel._result_item_id, result_amount);
			}else{
				inventory_manager.addItem(itemList, amountList);
			}
		}

		// Ingredients, the tool and the price are taken whether or not the roll succeeded.
		inventory_manager.removeItem(ingredient_ItemList, ingredient_AmountList);
		character_manager.MinusGoldProcess(craftModel._price);

		return isSuccesss;
	}
	
	public Item GET_Item(string itemID)
	{
		return item_manager.Find_Item(itemID);
	}

	public int GET_InvItemAmount(string itemID)
	{
		return  inventory_manager.FindAllItemAmountWithNotEquip(itemID, character_manager.GetCurrentPlayerCharacter()._inventoryItemList);
	}
}
