/*
 * Switches the status screen between its Status, Inventory, Storage and Skill views. It does this
 * by moving panels and the character model into view or far off screen (offsets of 1000). Every
 * click first closes all item detail panels, parks them at x=1000, returns the first three to
 * inventory mode and clears the selected equipment. Only then does it set up the chosen view.
 * Costly list setup runs once per button instance, guarded by the first-time flags.
 */
using UnityEngine;

public class StatusMainButton : MonoBehaviour {
	public enum Button {
		Status,
		Inventory,
		Storage,
		Skill
	}
	public Button Type;
	public ItemDetail_Setting[] detailPanel;
	public All_Inventory_Controller all_inventory;
	public All_Equipment_Controller all_equipment;
	public GameObject all_status;
	public UILabel Header;

	LoadCharacterStatusMenu characterStatus;

	/// <summary>
	/// Set after the first Inventory click, so SetAllEquipment runs only once.
	/// </summary>
	bool isFirstTime;
	/// <summary>
	/// Set after the first Storage click, so the grid and the storage list are built only once.
	/// </summary>
	bool isFirstStorageTime;
	
	void Start() {
	}
	
	void OnClick() {
		for (int i = 0; i < detailPanel.Length; i++) {
			detailPanel[i].ClosePanel();
			detailPanel[i].transform.localPosition = new Vector3(1000, 0, 0);
			// Only the first three panels have an inventory or storage mode.
			if (i < 3) {
				detailPanel[i].SetPanelToInventoryMode();
			}
		}
		all_equipment.selectEquipmentItem = null;
		
		if (Type == Button.Status) {
			if (characterStatus == null) {
				characterStatus = GameObject.Find("Camera").GetComponent<LoadCharacterStatusMenu>();
			}
			characterStatus.UpdateStatus();
			Header.text = Localization.Get("label_status");
			all_status.transform.localPosition = new Vector3(0, 0, 0);
			all_inventory.transform.localPosition = new Vector3(0, 1000, 0);

			GameObject.Find("Character").transform.position = new Vector3(-0.5f, -0.96f, 1);
		} else if (Type == Button.Inventory) {
			Header.text = Localization.Get("label_inventory");
			GameObject.Find("Character").transform.position = new Vector3(1000, 1000, 1000);
			all_status.transform.localPosition = new Vector3(0, 1000, 0);
			all_inventory.transform.localPosition = new Vector3(0, 0, 0);
			all_inventory.categoryTab = All_Inventory_Controller.CategoryTab.inventory;
			all_inventory.SetFilter(string.Empty);
			all_inventory.AddItemFromInventoryToGrid();
			
			if (!isFirstTime) {
				all_equipment.SetAllEquipment();
				isFirstTime = true;
			}
		} else if (Type == Button.Storage) {
			Header.text = Localization.Get("label_storage");
			GameObject.Find("Character").transform.position = new Vector3(1000, 1000, 1000);
			all_status.transform.localPosition = new Vector3(0, 1000, 0);
			all_inventory.transform.localPosition = new Vector3(0, 0, 0);
			all_inventory.categoryTab = All_Inventory_Controller.CategoryTab.storage;
			
			// This runs after the reset loop, so panels 0 and 1 end up in storage mode while panel
			// 2 stays in inventory mode.
			detailPanel[0].SetPanelToStorageMode();
			detailPanel[1].SetPanelToStorageMode();
			
			if (!isFirstStorageTime) {
				all_inventory.AddItemFromInventoryToGrid();
				GameObject.Find("Storage_Item_Panel").GetComponent<All_Storage_Controller>().SetStorageList();
				isFirstStorageTime = true;
			}
		} else if (Type == Button.Skill) {
			Header.text = Localization.Get("label_skill");
			all_status.transform.localPosition = new Vector3(0, 1000, 0);
			all_inventory.transform.localPosition = new Vector3(0, 1000, 0);
			GameObject.Find("Character").transform.position = new Vector3(1000, 1000, 1000);
		}
	}
}
