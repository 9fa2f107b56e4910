/*
 * Fills one quest-reward entry with an icon and a text label. Set_QuestReward stores the reward id
 * and amount, then Set_RewardDetail caches the needed components on first use. It then starts a
 * coroutine that loads the icon atlas and sprite, and writes a label made of a name, " x" and the
 * amount.
 */
#pragma warning disable 618
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RewardDetailSetting : MonoBehaviour
{
    /// Atlas
    private Atlas_ItemIcon_Controller atlas_controller;

    /// UI component
	private UISprite itemSprite;
    private UILabel itemName;
	
    // Quest reward 
    private string currentRewardId;
    private string currentRewardAmount;
	
    //interlock Bool
    private bool isGetcomponent = false;

    private void GetAllComponent()
    {
        // Uses the object named MainCamera when it exists, else the one named Camera, to reach the
        // icon atlas controller.
        if (GameObject.Find("MainCamera") == null)
        {
            atlas_controller = GameObject.Find("Camera").GetComponent<Atlas_ItemIcon_Controller>();
        }
        else
        {
            atlas_controller = GameObject.Find("MainCamera").GetComponent<Atlas_ItemIcon_Controller>();
        }
		
        itemSprite = GetComponent<UISprite>();
		itemName = this.transform.Find("Label").GetComponent<UILabel>();

        isGetcomponent = true;
    }
	
	private void Set_RewardDetail()
	{
		// Components are looked up once; the flag keeps later calls from repeating the scene
		// searches.
		if(!isGetcomponent)
		GetAllComponent();
		
		StartCoroutine(SetItemSprite());
	    // Four ids get fixed labels; e.g. id gold with amount 500 gives the localized gold label
	    // followed by " x500". Any other id is treated as an item id.
	    if(currentRewardId == "gold")
		{
		itemName.text = Localization.Get("label_Gold")+" x"+currentRewardAmount;
		}
		else if(currentRewardId == "gem")
		{
		itemName.text = Localization.Get("label_Diamond")+" x"+currentRewardAmount;		
		}
        else if (currentRewardId == "energy")
        {
		itemName.text = "Energy"+" x"+currentRewardAmount;
        }
        else if (currentRewardId == "medal")
        {
        itemName.text = "Medal"+" x"+currentRewardAmount;
        }
        else
		{
		Item item = atlas_controller.Get_ItemWithItemId(currentRewardId);
        // An id with no matching item leaves the label text as it was.
        if (item != null)
        {
			itemName.text = GameWordingUtility.Get_ItemLocalize(item._name,item._lv)+" x"+currentRewardAmount;
        }
		}
	}

    IEnumerator SetItemSprite()
    {
		// Waits until the callback has assigned the atlas, so the sprite name and size are then
		// set against the new atlas.
		yield return StartCoroutine(atlas_controller.SelectChoiceIconAtlas(currentRewardId, x => {itemSprite.atlas = x;}));
		itemSprite.spriteName = atlas_controller.SelectChoiceIconSpriteName(currentRewardId);
		GameConstantUtility.GetSpriteSizeFormType(currentRewardId,itemSprite);
		
		itemSprite.transform.localScale = new Vector3(0.7f,0.7f,0.7f);
    }

	public void Set_QuestReward(string newRewardId,string newRewardAmount)
	{
        currentRewardId = newRewardId;
		currentRewardAmount = newRewardAmount;
		Set_RewardDetail();
	}
}
