using UnityEngine;

/// <summary>
/// A tab button of the inventory (Button_Equipment, Button_Consumable, Button_Sphere, Button_Misc): a
/// click switches the inventory to the tab named after it. tab_Item is the tab that holds the
/// equipment.
/// </summary>
public class Tab_InventorySetting : MonoBehaviour {

	public static All_Inventory_Controller.InventoryTab tab_Item = All_Inventory_Controller.InventoryTab.equipment;

	public All_Inventory_Controller all_inventory_controller;

	void OnClick () {
		all_inventory_controller.Set_InventoryTab(gameObject.name);
	}
}
