/*
 * Handles a tab click by dropping a marker flag onto the tab and hiding the detail panels that tab
 * makes irrelevant. The flag is placed 10 units above the target and tweened 20 units down over
 * 0.1 seconds. For example, a tab at (100, 50) places the flag at (102, 60) and tweens it to (102,
 * 40).
 */
using UnityEngine;

public class StatusTabController : MonoBehaviour {
	public enum Type {
		Status,
		Inventory,
		EquipSlot,
		ConsumeSlot
	}
	public Type ButtonType;
	public GameObject FlagObj;
	public GameObject ButtonObj;
	public GameObject[] CharacterDetailPanel;
	public GameObject[] InventoryDetailPanel;
	
	void Start() {
	}
	
	void OnClick() {
		// Status only moves the flag and hides no panel.
		if (ButtonType == Type.Status) {
			FlagObj.transform.localPosition = new Vector3(transform.localPosition.x + 2, transform.localPosition.y + 10, 0);
			TweenPosition.Begin(FlagObj, 0.1f, new Vector3(transform.localPosition.x + 2, transform.localPosition.y - 10, 0));
		} else if (ButtonType == Type.Inventory) {
			FlagObj.transform.localPosition = new Vector3(transform.localPosition.x + 2, transform.localPosition.y + 10, 0);
			TweenPosition.Begin(FlagObj, 0.1f, new Vector3(transform.localPosition.x + 2, transform.localPosition.y - 10, 0));
			
			// Requires at least two entries in each panel array.
			InventoryDetailPanel[0].transform.localPosition = new Vector3(1000, 0, 0);
			InventoryDetailPanel[1].transform.localPosition = new Vector3(1000, 0, 0);
			CharacterDetailPanel[1].transform.localPosition = new Vector3(1000, 0, 0);
		} else if (ButtonType == Type.EquipSlot || ButtonType == Type.ConsumeSlot) {
			// Slot tabs use ButtonObj's position instead of this object's position, and they hide
			// both character detail panels.
			FlagObj.transform.localPosition = new Vector3(ButtonObj.transform.localPosition.x + 2, ButtonObj.transform.localPosition.y + 10, 0);
			TweenPosition.Begin(FlagObj, 0.1f, new Vector3(ButtonObj.transform.localPosition.x + 2, ButtonObj.transform.localPosition.y - 10, 0));
			
			InventoryDetailPanel[0].transform.localPosition = new Vector3(1000, 0, 0);
			InventoryDetailPanel[1].transform.localPosition = new Vector3(1000, 0, 0);
			CharacterDetailPanel[0].transform.localPosition = new Vector3(1000, 0, 0);
			CharacterDetailPanel[1].transform.localPosition = new Vector3(1000, 0, 0);
		}
	}
}
