/*
 * Lays out reward slots made from a prefab in a grid and reuses slots left from earlier calls.
 * Set_RewardList supplies parallel lists of IDs and amounts. Up to 5 rewards go in one column at
 * scale 0.7, and more go in two columns at scale 0.6. Slots beyond the current count are
 * deactivated, not destroyed. Start must run first, since it loads the prefab and creates the
 * lists.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This Script use for show Rewards and Button-Label
/// </summary>

public class QuestRewardUIController : MonoBehaviour {

	UILabel				buttonLabel;
	GameObject			REWARDSLOT;
	
	// Reward Grid
	List<string>		rewardIdList;
	/// <summary>
	/// Parallel to rewardIdList: entry i is the amount for ID i, so it must be at least as long.
	/// </summary>
	List<string>		rewardAmountList;
	List<RewardDetailSetting> rewardListInGrid;

    /// <summary>
    /// The next slot to fill; after a layout it equals the number of rewards shown.
    /// </summary>
    public int          rewardListInGridIndex = 0;

	public int			maxIconInRow = 1;
	public int			maxRow = 5;
	public float   	    size;
	
	public float		startPosX = -260.00f;
	public float		startPosY = 110.00f;
	public float		gapX = 300f;
	public float		gapY = 60f;
    
	
	void Start () {

		REWARDSLOT = (GameObject)Resources.Load("Prefabs/UI/RewardItemInList",typeof(GameObject));
		rewardListInGrid = new List<RewardDetailSetting>();
		rewardIdList = new List<string>();
		rewardAmountList = new List<string>();
	}

	public void Set_RewardList(List<string> newRewardIdList, List<string> newRewardAmountList)
	{
		rewardIdList = newRewardIdList;
		rewardAmountList = newRewardAmountList;

		UpdateItemInList();
	}

	private void UpdateItemInList()
	{
        rewardListInGridIndex = 0;
        // Five or fewer rewards fit one column; more switch to two smaller columns starting
        // further left.
        if(rewardIdList.Count <= 5)
        {
            size = 0.7f;
            maxIconInRow = 1;
            startPosX = -260.00f;
        }
        else
        {
            size = 0.6f;
            maxIconInRow = 2;
            startPosX = -330.00f;
        }

		for (int i = 0; i < rewardIdList.Count; i++)
		{
            RewardDetailSetting newSlotSetting = this.AddItemToListAndGrid(rewardIdList[i]);
            newSlotSetting.Set_QuestReward(rewardIdList[i],rewardAmountList[i]);
            newSlotSetting.transform.localScale = new Vector3(size,size,size);
		}

        // Hides leftover slots; if a previous list had 6 rewards and this one has 3, slots 3 to 5
        // are hidden.
        for (int i = rewardListInGridIndex; i < rewardListInGrid.Count; i++)
		{
			rewardListInGrid[i].gameObject.SetActive(false);
		}
	}
	private RewardDetailSetting AddItemToListAndGrid(string rewardId)
	{
		// Reuses an existing slot when there is one, renaming it, moving it and reactivating it.
		if(rewardListInGridIndex < rewardListInGrid.Count)
        {
			rewardListInGrid[rewardListInGridIndex].gameObject.name = "RewardSlot" + rewardListInGridIndex + "-" + rewardId;
			SetItemIconPosition(rewardListInGrid[rewardListInGridIndex].gameObject,rewardListInGridIndex);
			rewardListInGrid[rewardListInGridIndex].gameObject.SetActive(true);
            
			// The post-increment returns the current slot and then advances the index.
			return rewardListInGrid[rewardListInGridIndex++];
		}
		else
		{
			GameObject	newReward = NGUITools.AddChild(gameObject,REWARDSLOT);
			// The caller overwrites this scale with size right after the slot is returned.
			newReward.transform.localScale = new Vector3(0.7f,0.7f,1f);
			SetItemIconPosition(newReward.gameObject,rewardListInGridIndex);
			newReward.name = "RewardSlot" + rewardListInGridIndex++ + "-" + rewardId;
			RewardDetailSetting newSlotSetting = newReward.GetComponent<RewardDetailSetting>();
			rewardListInGrid.Add(newSlotSetting);

			return newSlotSetting;
		}
	}

	private void SetItemIconPosition(GameObject currentIcon,int index)
	{
		// Only indices below maxIconInRow*maxRow (5 or 10 here) are placed; later slots keep
		// whatever position they already have.
		if(index < maxIconInRow * maxRow)
		{
			// With two columns, index 3 gives x = -330 + (3 % 2) * 300 = -30 and y = 110 - 60 * (3
			// / 2) = 110 - 60 = 50, since 3 / 2 is integer division.
			currentIcon.transform.localPosition = new Vector3(startPosX + ((index % maxIconInRow) * gapX), startPosY - (gapY * Mathf.FloorToInt(index / maxIconInRow)),0);
		}
	}
	
	public void SetButtonLabel(string text)
	{

		if(buttonLabel == null)
            buttonLabel = transform.Find("Close_Button/Label").GetComponent<UILabel>();
		
		// The text is turned into a localization key with the "bt_" prefix, for example
		// "bt_close".
		buttonLabel.text = Localization.Get("bt_"+text);    //close, OK, ..., etc.
	}

	
	public void ClosePanel()
	{
        // Hides the panel by scaling it to zero.
        TweenScale.Begin(gameObject,0.05f,Vector3.zero);
	}

}
