/*
 * Inventory item type for bag entries; it adds no members to InventoryItem.
 */
using UnityEngine;

public class BagItem : InventoryItem
{    
}
