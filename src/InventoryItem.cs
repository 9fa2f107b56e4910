using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One slot of a character's inventory, equipment or bag (and the base of BagItem); every value is
/// held as text as the server or the tables give it.
/// </summary>
public class InventoryItem : MonoBehaviour
{
	public string _item_id = string.Empty;
	public string _slot_id = string.Empty;
	public string _upgrade_id = string.Empty;
	public string _expiry_date = string.Empty;
	public string _amount = "0";
	public bool _equipStatus;
	public List<string> _extension_SlotList = new List<string>();
}
