/*
 * Shows in a label how many spirit or god stones the current player holds, chosen by isGodStone,
 * either by reading the inventory or from an amount passed in.
 */
using UnityEngine;
using System;

public class ShowOfferingStoneAmount : MonoBehaviour {

	public bool isGodStone = false;

	private CharacterManager characterManager;

	private UILabel amount;
	private bool isGetComponent = false;

    /// <summary>
    /// Finds the label and character manager on first use only, so either setter works without a
    /// Start method.
    /// </summary>
    private void GetAllComponent()
	{
		if(!isGetComponent)
		{
			amount = transform.Find("Currency_Frame/StoneAmount").GetComponent<UILabel> ();
			characterManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
			isGetComponent = true;
		}
	}

	public void SetValue()
	{
		GetAllComponent ();

		// A missing inventory entry is shown as x0.
		if(isGodStone)
		{
            InventoryItem godStoneItem = characterManager.GetCurrentPlayerCharacter()._inventoryItemList.Find(x => x._item_id.Equals("8008500"));
			if(godStoneItem != null)
			{
                amount.text = "Current God Stone x" + godStoneItem._amount;
			}
			else
			{
				amount.text = "Current God Stone x0";
			}

		}
		else
		{
            InventoryItem spriteStoneItem = characterManager.GetCurrentPlayerCharacter()._inventoryItemList.Find(x => x._item_id.Equals("8008400"));
			if(spriteStoneItem != null) 
			{
                amount.text = "Current Spirit Stone x" + spriteStoneItem._amount;
			}
			else
			{
				amount.text = "Current Spirit Stone x0";
			}
		}

	}

	/// <summary>
	/// Writes the given text without checking the inventory.
	/// </summary>
	public void SetValueWithAmount(string newAmount)
	{
		GetAllComponent ();

		if(isGodStone)
		{
			amount.text = "Current God Stone x" + newAmount;
		}
		else
		{
			amount.text = "Current Spirit Stone x" + newAmount;
		}
	}

}
