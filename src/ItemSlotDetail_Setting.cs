/*
 * Fills one item slot's icon, frame, class badge, name and amount from an item id and an amount
 * string, resolving sprites through the atlas controller passed in. Callers use SetItemSlot, or
 * SetBannerItemInPackSlotWithItemDetail to also wire a click that opens the item in a detail
 * panel. The icon atlas is loaded by a coroutine, so the icon sprite name is set only after that
 * finishes, while the other fields are set at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemSlotDetail_Setting : MonoBehaviour
{
	//===== Public =====
	public UISprite iconSprite;
	public UISprite frameSprite;
	public UISprite elementSprite;
	public UISprite classSprite;

	public UILabel nameLabel;
	public UILabel amountLabel;

	public UIEventTrigger eventTrigger;

	//===== Private =====
	private Atlas_ItemIcon_Controller atlasItem_controller;
	private string itemId;
	private string itemAmount;

	//===== Public =====
	public void SetItemSlot(string newItemId,string newItemAmount,Atlas_ItemIcon_Controller atlas_controller)
	{
		itemId = newItemId;
		itemAmount = newItemAmount;

		atlasItem_controller = atlas_controller;

		Set_SlotDetail();
	}

	public void SetBannerItemInPackSlotWithItemDetail(string newItemId,string newItemAmount,Atlas_ItemIcon_Controller atlas_controller,ItemDetail_Setting newItemDetail)
	{
		itemId = newItemId;
		itemAmount = newItemAmount;

		atlasItem_controller = atlas_controller;

		SetCallItemDetailTrigger(newItemDetail);
		Set_SlotDetail();
	}

	//===== Private =====
	void Set_SlotDetail()
	{
		// The five currency ids are not looked up as items: they get no class badge and use the
		// normal wording table instead of item localization.
		if(itemId != "gold" && itemId != "gem" && itemId != "energy" && itemId != "medal" && itemId != "diamond")
		{
			Item _item = atlasItem_controller.Get_ItemWithItemId(itemId);

			transform.name = "Item_" + _item._name;

			classSprite.spriteName = atlasItem_controller.Get_ItemTypeIconSpriteName(_item);
			classSprite.alpha = 1f;

			if(nameLabel != null)
				nameLabel.text = GameWordingUtility.Get_ItemLocalize(_item._name,_item._lv);
		}
		else
		{
			transform.name = "Item_" + itemId;

			classSprite.alpha = 0f;

			if(nameLabel != null)
				nameLabel.text = GameWordingUtility.Get_NormalLocalize(itemId);
		}

		StartCoroutine(SetItemSprite());
		frameSprite.spriteName = atlasItem_controller.Get_ChoiceItemSlotSpritemName(itemId);

		// An amount of "0" hides the label; any other string, such as "5", is shown as "x5".
		if(itemAmount == "0")
			amountLabel.alpha = 0f;
		else
		{
			amountLabel.text = "x" + itemAmount;
			amountLabel.alpha = 1f;
		}

		elementSprite.transform.parent.gameObject.SetActive(false);
	}

	IEnumerator SetItemSprite()
	{
		yield return StartCoroutine(atlasItem_controller.SelectChoiceIconAtlas(itemId,(atlas)=>
			{
				iconSprite.atlas = atlas;
			})
		);

		// This runs after the atlas callback so the sprite name is resolved in the newly assigned
		// atlas.
		iconSprite.spriteName = atlasItem_controller.SelectChoiceIconSpriteName(itemId);

		GameConstantUtility.GetSpriteSizeAndScaleFormType(itemId,iconSprite);
	}

	void SetCallItemDetailTrigger(ItemDetail_Setting itemDetail)
	{
		// Clearing first keeps repeated calls from stacking click handlers.
		if(eventTrigger.onClick.Count > 0) eventTrigger.onClick.Clear();

		if(itemDetail != null)
		{
			EventDelegate.Add(eventTrigger.onClick
				,()=>
				{
					itemDetail.Set_ItemDetailWithItemId(itemId);
				}
			);

			EventDelegate.Add(eventTrigger.onClick
				,()=>
				{
					TweenPosition.Begin(itemDetail.gameObject,0.01f,new Vector3(0f,-25f));
				}
			);
		}
	}
}
